/*
 * Writes a semicolon-separated file of accumulated employee benefit figures, grouped by cost
 * center, up to a cutoff date, and stores it against a report request. Inicializar stores the
 * parameter XML, request code and flags. Ejecutar then reads five parameters through
 * ResultadoParametro and builds a query whose year-to-cutoff date range is written separately for
 * each database engine. It writes a header line and then one line per row through
 * HerramientasReportes. Each row updates the request's progress state, and the end of the run, or
 * any exception inside the try block, is recorded through PeticionBD.
 */
using System;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;


namespace EvbeLio.Rpt.CL
{
	public class ConsolidacionPrestacionesArchivo : BaseBD, IArchivosPLanos
	{
		#region Variables

		HerramientasReportes prcHerramientas;
		/// <summary>
		/// Assigned by the using statement in Ejecutar and checked again in its finally block,
		/// which closes it only if it is still open.
		/// </summary>
		System.Data.IDbConnection cnBD;
		PeticionBD bdPeticion;

		private long CodPeticion;
		private bool bCterEspeciales;
		private bool bArchivoBase;

		private UtilHG Funcion;

		string sParamXML = "";
		/// <summary>
		/// Used only for the company entry date column; every other value is written with its
		/// default ToString.
		/// </summary>
		string sFormato = "dd/MM/yyyy";
		#endregion


		public ConsolidacionPrestacionesArchivo(EVROLIN.HG.BD.Motor MotorBD)
			: base(MotorBD)
		{
			prcHerramientas = new HerramientasReportes(Motor);
			bdPeticion = new PeticionBD(Motor);
			Funcion = new UtilHG();
		}

		#region IArchivosPLanos Members

		public void Ejecutar(Object o)
		{

			Ejecutar();

		}

		public void Ejecutar()
		{
			string Separador = ";";

			decimal iContador = 0;
			string Between30 ="";
			string BetweenYear="";
			StringBuilder sbLinea;

			System.Data.IDbCommand cm;
			System.Data.IDataReader dr;

			// Parameter 4 is the cutoff date. This call is outside the try block, so a missing or
			// unparsable parameter leaves Ejecutar with an exception instead of an Error state. A
			// type "F" parameter arrives as a DateTime and is turned into a string and parsed
			// back.
			var fecha = DateTime.Parse(this.ResultadoParametro(4).ToString());

			try
			{
				using (cnBD = Motor.CrearConnection())
				{

					prcHerramientas.inicializarGeneracionArchivo("ConsolidacionPrestacionesArchivo", "ConsolidacionPrestaciones", bArchivoBase);

					cnBD.Open();

					using (cm = Motor.CrearCommand(cnBD))
					{

						// Both fragments describe the same range: from January 1 of the cutoff
						// date's year to the cutoff date plus one day. Only the first fragment
						// creates FechaCorte through CrearParam, and the second refers to it by
						// name, so the parameter is added once and both uses share one value. Only
						// Oracle and SqlServer set these fragments.
						if (Motor.Certificado.TipoBD == EnumTipoBD.Oracle)
						{
							Between30 = " BETWEEN to_date(" + Motor.Sql.Year(Motor.CrearParam(cm, "FechaCorte")) + Motor.Sql.Concat() + " '/01/01', 'yyyy/mm/dd') AND " + Motor.Sql.ConvDate(Motor.NombreParam("FechaCorte")) + " + 1";
							BetweenYear = " BETWEEN to_date(" + Motor.Sql.Year(Motor.NombreParam("FechaCorte")) + Motor.Sql.Concat() + " '/01/01', 'yyyy/mm/dd') AND " + Motor.Sql.ConvDate(Motor.NombreParam("FechaCorte")) + " + 1";

						}
						// The SQL Server form builds the range start from the text '01/01/' joined
						// to the year converted with CONVERT, and uses DATEADD for the extra day.
						if (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer)
						{
							Between30 = "BETWEEN CONVERT(DATETIME, '01/01/' " + Motor.Sql.Concat() + " CONVERT(varchar,YEAR(" + Motor.Sql.ConvDate(Motor.CrearParam(cm, "FechaCorte")) + ") ) ) AND DATEADD(day, 1, " + Motor.Sql.ConvDate(Motor.NombreParam("FechaCorte")) + ") ";
							BetweenYear = "BETWEEN CONVERT(DATETIME, '01/01/' " + Motor.Sql.Concat() + " CONVERT(varchar,YEAR(" + Motor.Sql.ConvDate(Motor.NombreParam("FechaCorte")) + ") ) ) AND DATEADD(day, 1, " + Motor.Sql.ConvDate(Motor.NombreParam("FechaCorte")) + ") ";
						}

						// Each amount column calls SUMACOLECCIONXNOMINA_FRCL for the link and its
						// last payroll. The collection code is 'CONS01' to 'CONS09' plus the
						// Prestacion value; with Prestacion "P", CONSOLIDADO uses 'CONS08P'. BASE,
						// CONSOLIDADOMESANTERIOR, PAGOSMES, PROVISION, CONSOLIDADO and
						// TRASLADOFONDOS are 0 unless CODVINCULACIONESTADO is 1. UN takes, per
						// link, the highest payroll code on the latest liquidation date in range
						// whose origin is in the Procedencias group.
						cm.CommandText = " SELECT  CC.CODCENTROCOSTO,  CC.CENTROCOSTO,  E.CODEMPLEADO,  E.EMPLEADO,  V.FECHAINGRESOEMPRESA,  VD.BASICO,  VD.CODESQUEMA,  (SELECT CE.COLECCION FROM COLECCION_TH CE WHERE CE.CODCOLECCION = 'CONS'" + Motor.Sql.Concat() + Motor.CrearParam(cm, "Prestacion") + ") COLECCION, " +
							Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " + Motor.CrearParam(cm, "Procedencias") + ",'CONS01'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) UNIDADES,  CASE V.CODVINCULACIONESTADO WHEN 1 THEN " + Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " + Motor.NombreParam("Procedencias") + " ,'CONS02'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) ELSE 0 END BASE,  " +
							Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " + Motor.NombreParam("Procedencias") + " ,'CONS03'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) CONSOLIDADOANIOANTERIOR,  CASE V.CODVINCULACIONESTADO WHEN 1 THEN " + Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " + Motor.NombreParam("Procedencias") + " ,'CONS04'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) ELSE 0 END CONSOLIDADOMESANTERIOR,  " +
							Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " + Motor.NombreParam("Procedencias") + " ,'CONS05'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) PAGOSANIO, " +
							" CASE V.CODVINCULACIONESTADO WHEN 1 THEN " + Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " + Motor.NombreParam("Procedencias") + " ,'CONS06'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) ELSE 0 END PAGOSMES,  CASE V.CODVINCULACIONESTADO WHEN 1 THEN " + Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " + Motor.NombreParam("Procedencias") + " ,'CONS07'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) ELSE 0 END PROVISION,  CASE V.CODVINCULACIONESTADO WHEN 1 THEN " + Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " +
							Motor.NombreParam("Procedencias") + " ,'CONS08'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) ELSE 0 END CONSOLIDADO,  CASE V.CODVINCULACIONESTADO WHEN 1 THEN " + Motor.Sql.Owner() + "SUMACOLECCIONXNOMINA_FRCL(V.NUMVINCULACION, UN.ULTIMANOMINA, " + Motor.NombreParam("Procedencias") + " ,'CONS09'" + Motor.Sql.Concat() + Motor.NombreParam("Prestacion") + " ) ELSE 0 END TRASLADOFONDOS,  UN.ULTIMANOMINA FROM  " +
							"EMPLEADO_VIPP E, " +
							"VINCULACION_TPP V, VINCULACIONDET_TPP VD, CENTROCOSTO_TPP CC, " +
							"( select l1.numvinculacion, MAX(l1.codnomina) ultimaNomina from liquidacion_tcl l1 WHERE L1.FECHALIQUIDACION = (SELECT MAX(L2.FECHALIQUIDACION) FROM LIQUIDACION_TCL L2 " +
							"                            WHERE L2.NUMVINCULACION = L1.NUMVINCULACION " +
							"                            AND L2.FECHALIQUIDACION " + Between30 +
							"                             AND EXISTS ( " +
							"                             SELECT * FROM GRUPOPROCEDENCIADET_TCL GP " +
							"                              WHERE L2.CODPROCEDENCIA = GP.CODPROCEDENCIA " +
							"                            AND L2.FECHALIQUIDACION " + BetweenYear + " " +
							"                             AND GP.CODGRUPOPROCEDENCIA =  " + Motor.NombreParam("Procedencias") + " " +
							"                                ) " +
							"                          ) group by l1.numvinculacion ) UN WHERE E.CODEMPLEADO = V.CODEMPLEADO AND V.NUMVINCULACION = VD.NUMVINCULACION AND UN.NUMVINCULACION = VD.NUMVINCULACION AND VD.CODCENTROCOSTO = CC.CODCENTROCOSTO AND cc.codcentrocosto " +
							" LIKE  " + Motor.CrearParam(cm, "CentroCosto") + " " + Motor.Sql.Concat() + " '%' AND VD.FECHAINI =(" +
							"         SELECT MAX (VDD.FECHAINI) FROM VINCULACIONDET_TPP VDD " +
							"        WHERE VDD.NUMVINCULACION = VD.NUMVINCULACION " +
							"                ) AND EXISTS ( " +
							" SELECT 'X' FROM ESQUEMAGRUPODET_TCL E " +
							"               WHERE VD.CODESQUEMA = E.CODESQUEMA " +
							"               AND E.CODESQUEMAGRUPO =   " + Motor.CrearParam(cm, "Esquemas") +
							"             ) ORDER BY VD.CODCENTROCOSTO, E.CODEMPLEADO";

						// CentroCosto is matched with LIKE against the value plus '%', so it acts
						// as a prefix: "10" matches "10", "105" and "10A". Rows also keep only the
						// newest VINCULACIONDET_TPP entry per link, and their schema must belong
						// to the Esquemas group.
						Motor.ValorParam(cm, "Esquemas", this.ResultadoParametro(0));
						Motor.ValorParam(cm, "Procedencias", this.ResultadoParametro(1));
						Motor.ValorParam(cm, "CentroCosto", this.ResultadoParametro(2));
						Motor.ValorParam(cm, "Prestacion", this.ResultadoParametro(3));
						Motor.ValorParam(cm, "FechaCorte", fecha);

						// Timeout in seconds. The query can call the summing function up to nine
						// times per row.
						cm.CommandTimeout = 2000;

						using (dr = cm.ExecuteReader())
						{
							// Escribe titulos.
							sbLinea = new StringBuilder();
							// Every header name is followed by the separator, including the last
							// one. Data lines put no separator after ULTIMANOMINA, so the header
							// has one more field than the rows.
							sbLinea.Append("CODCENTROCOSTO" + Separador);
							sbLinea.Append("CENTROCOSTO" + Separador);
							sbLinea.Append("CODEMPLEADO" + Separador);
							sbLinea.Append("EMPLEADO" + Separador);
							sbLinea.Append("FECHAINGRESOEMPRESA" + Separador);
							sbLinea.Append("BASICO" + Separador);
							sbLinea.Append("CODESQUEMA" + Separador);
							sbLinea.Append("COLECCION" + Separador);
							sbLinea.Append("UNIDADES" + Separador);
							sbLinea.Append("BASE" + Separador);
							sbLinea.Append("CONSOLIDADOANIOANTERIOR" + Separador);
							sbLinea.Append("CONSOLIDADOMESANTERIOR" + Separador);
							sbLinea.Append("PAGOSMES" + Separador);
							sbLinea.Append("PAGOSANIO" + Separador);
							sbLinea.Append("PROVISION" + Separador);
							sbLinea.Append("CONSOLIDADO" + Separador);
							sbLinea.Append("TRASLADOFONDOS" + Separador);
							sbLinea.Append("ULTIMANOMINA" + Separador);

							if (bCterEspeciales)
								sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

							// Called before the first Read, so the reader has no current row at
							// this point.
							prcHerramientas.GenerarNodoGuia(dr);
							prcHerramientas.EscribirLinea(sbLinea, true, false);


							// Progress is written for every row, so each output line also costs
							// one status update.
							while (dr.Read())
							{

								iContador++;
								bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iContador.ToString());

								// A new builder is created for each row. Values are read by column
								// name, so the SELECT order need not match the file order, and
								// DBNull values print as empty text. Only the entry date is read
								// by position 4 through GetDateTime, so FECHAINGRESOEMPRESA must
								// stay the fifth selected column and must not be null.
								sbLinea = new StringBuilder();
								// 1.	Centro de Costos
								sbLinea.Append(dr["CODCENTROCOSTO"]?.ToString() + Separador);
								// 2.   Centro de Costos Descripcion
								sbLinea.Append(dr["CENTROCOSTO"]?.ToString() + Separador);
								// 3.	Codigo Empleado
								sbLinea.Append(dr["CODEMPLEADO"]?.ToString() + Separador);
								// 4.   Empleado
								sbLinea.Append(dr["EMPLEADO"]?.ToString() + Separador);
								// 5.	Fecha de Ingreso
								sbLinea.Append(dr.GetDateTime(4).ToString(sFormato) + Separador);
								// 6.   Basico
								sbLinea.Append(dr["BASICO"]?.ToString() + Separador);
								// 7.	Codigo Esquema
								sbLinea.Append(dr["CODESQUEMA"]?.ToString() + Separador);
								// 8.	Tipo Prestacion
								sbLinea.Append(dr["COLECCION"]?.ToString() + Separador);
								// 9.   Unidades
								sbLinea.Append(dr["UNIDADES"]?.ToString() + Separador);
								// 10.	Base de Liquidacion
								sbLinea.Append(dr["BASE"]?.ToString() + Separador);
								// 11. Consolidado a Diciembre
								sbLinea.Append(dr["CONSOLIDADOANIOANTERIOR"]?.ToString() + Separador);
								// 12. Consolidado a Ultimo Mes
								sbLinea.Append(dr["CONSOLIDADOMESANTERIOR"]?.ToString() + Separador);
								// 13. Pagos Ultimo Mes
								sbLinea.Append(dr["PAGOSMES"]?.ToString() + Separador);
								// 14. Pagos Año
								sbLinea.Append(dr["PAGOSANIO"]?.ToString() + Separador);
								// 15. Provision Mes
								sbLinea.Append(dr["PROVISION"]?.ToString() + Separador);
								// 16. Consolidado
								sbLinea.Append(dr["CONSOLIDADO"]?.ToString() + Separador);
								// 17. Traslado de Fondos
								sbLinea.Append(dr["TRASLADOFONDOS"]?.ToString() + Separador);
								// 18. Ultima Nomina
								sbLinea.Append(dr["ULTIMANOMINA"]);

								// Applied to the complete line after all eighteen fields are
								// appended.
								if (bCterEspeciales)
									sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

								prcHerramientas.GenerarNodoGuia(dr);
								prcHerramientas.EscribirLinea(sbLinea, true, false);

							}

						}

					}

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

					prcHerramientas.TerminarGeneracionArchivo();

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
					prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

					// Reached only after TerminarGeneracionArchivo and InsertarArchivoPlano have
					// both returned.
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				}

			}
			catch (System.Exception e)
			{
				// The exception goes to EventoCatch and its full text becomes the request's Error
				// message; Ejecutar does not rethrow.
				UtilHG.EventoCatch(e);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
			}
			finally
			{
				if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
					cnBD.Close();
			}


		}


		/// <summary>
		/// Must run before Ejecutar. It stores the parameter XML, the request code and the two
		/// flags Ejecutar reads, then replaces bdPeticion and marks the request as in process.
		/// </summary>
		public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
		{

			sParamXML = ParamXML;
			CodPeticion = pCodPeticion;
			CterEspeciales = CterEspeciales;
			ArchivoBase = ArchivoBase;

			this.bCterEspeciales = CterEspeciales;
			this.bArchivoBase = ArchivoBase;

			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

		}



		#endregion


		#region Metodos Privados

		/// <summary>
		/// Parses the stored XML on every call and returns the Valor of the iIndex-th Param: a
		/// DateTime for TipoDato "F", otherwise a string. Ejecutar uses index 0 for Esquemas, 1 for
		/// Procedencias, 2 for CentroCosto, 3 for Prestacion and 4 for the cutoff date.
		/// </summary>
		private object ResultadoParametro(int iIndex)
		{
			
			XmlDocument pXML = new XmlDocument();
			pXML.LoadXml(sParamXML);

			XmlNode identPetXML = pXML.GetElementsByTagName("PeticionReporte")[0];
			XmlNode paramsXML = identPetXML.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			decimal iCodParam = Decimal.Parse(paramsXML.SelectSingleNode("Cod").InnerText);
			string sTipoDato = paramsXML.SelectSingleNode("TipoDato").InnerText.ToString();

			object Valor;
			if (sTipoDato == "F")
				Valor = DateTime.ParseExact(paramsXML.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				Valor = paramsXML.SelectSingleNode("Valor").InnerText.ToString();

			return Valor;
			
		}


		#endregion
	}
}
