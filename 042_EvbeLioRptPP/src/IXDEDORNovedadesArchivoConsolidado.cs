using System;
using EVROLIN.HG.Comun;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Xml;
using System.Text;

namespace EvbeLio.Rpt.PP
{
	/// <summary>
	/// Componente que genera el archivo plano de IXDEDORNovedades version consolidada
	/// </summary>
	public class IXDEDORNovedadesArchivoConsolidado : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
	{
		private HerramientasReportes prcHerramientas;
		/// <summary>
		/// Kept in a field so the finally block can close it; each Ejecutar call assigns a new
		/// connection.
		/// </summary>
		private IDbConnection cnBD;
		private PeticionBD bdPeticion;
		private UtilHG Funcion;
		private UtilRptBD Util;
		/// <summary>
		/// Every state change is written under this code, which only Inicializar sets.
		/// </summary>
		private long CodPeticion;
		/// <summary>
		/// When true, each finished line goes through ReemplazarCaracteresEspeciales.
		/// </summary>
		private bool bCterEspeciales = false;
		private bool bArchivoBase = false;

		#region Parametros Entrada - Salida
			/// <summary>
			/// XML con Parametros de Entrada
			/// </summary>
			private string  sParamXML ="";    
		#endregion

		public IXDEDORNovedadesArchivoConsolidado(Motor MotorBD) : base(MotorBD)
		{
			prcHerramientas = new HerramientasReportes(Motor);
			bdPeticion = new PeticionBD(Motor);
			Funcion = new UtilHG();
			Util = new UtilRptBD(Motor);
		}      

		/// <summary>
		/// The argument is ignored; this overload only gives the generation a single-object
		/// signature.
		/// </summary>
		public void Ejecutar (Object o)
		{
			Ejecutar();
		}
      
		/// <summary>
		/// Funcion de ejecucion del hilo de generacion del archivo
		/// </summary>
		public void Ejecutar ()
		{          
			string sNombreArchivoFinal, sTipoArchivo;
			sNombreArchivoFinal  = "IXDEDORNovedades";
			sTipoArchivo = "IXDEDORNovedades";
			// A single builder is reused and cleared at the start of each row.
			StringBuilder Linea = new StringBuilder();
			Decimal NumRegistros;
			string sSeparator = ";";
			string Fecha1;
			string Fecha2;
			string Fecha3;
			string FechaCreacion = "";
			string FechaMonitoreo = "";
			string NovedadFechaCreacion;
			string NovedadFechaMonitoreo;

			try
			{
				using (cnBD = Motor.CrearConnection())
				{
					cnBD.Open();
					prcHerramientas.inicializarGeneracionArchivo(sNombreArchivoFinal, sTipoArchivo, bArchivoBase);
					NumRegistros = 0;

					// The period end is moved forward one day, so creation and monitoring
					// timestamps from any hour of the last day fall inside the range.
					DateTime fechafincons = DateTime.Parse(ResultadoParametro(1).ToString()).AddDays(1);
					// Falls back to "0" when the setting is missing; only its first five
					// characters are written on each line.
					string URAFE = Motor.LeerConfiguracion(5009, "0"); // Consulta el CODIGO HABILITACION de la UAFE

					using (IDbCommand cmdConsulta =
						Motor.CrearCommand(cnBD))
					{
						// Column 2 already holds the document type translated by AliasNumero_FRTH.
						// codalterno and zona fall back to the dependency given by
						// DEPENDENCIAPADREXTIPO_FREO when the own dependency has none. CODIGODANE
						// wraps configuration 5027 in commas with spaces removed, so "4, 7"
						// becomes ",4,7,", which matches novelty 7 but not 17. Rows also match
						// when NovedadFechaMonitoreo falls in the period.
						cmdConsulta.CommandText =
							"Select cep.CodDepartamento CodDepartamentoEmpresa, substr(cep.CodCiudad,-3) CodCiudadEmpresa " +
							", " + Motor.Sql.Owner() + " AliasNumero_FRTH('FNPSMTIPDOC', e.CodTipoDocumento) as TipoDocumento" +
							", e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fn.CodNovedad, fn.ActoAdministrativoFecha, fn.ActoAdministrativoNumero, fn.PosesionFecha, fn.EfectosFiscalesFecha, case when fn.codnovedad in (7,13,4) and FN.NUMERODIAS is null then 0 else (FN.NUMERODIAS) end, fn.Grado, fn.cargo, fn.CodDepartamento CodDepartamentoCC, fn.CodCiudad CodCiudadCC, fn.CodCausaRetiro, fn.TipoNombramientoAnterior, fn.TipoNombramientoNuevo, vd.TipoReg, v.NombramientoNumero, v.NombramientoFecha, v.PosesionFecha PosesionFechaNombramiento" +
							", case when dp.codalterno is null then (select codalterno from dependencia_teo where coddependencia = DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1) ) else dp.codalterno end " +
							" codalterno " +
							", (case when eed.zona is null then (select EE1.ZONA " +
							" from ESTABLECIMIENTOEDUCATIVO_TEO EE1 where EE1.CODDEPENDENCIA = DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1))" +
							" else eed.zona end ) zona" +
							", " + Motor.Sql.Owner() + "AliasNumero_FRTH('FNPSMN_NOV',fn.CodNovedad) CodSituacionLaboral " +
							", " + Motor.Sql.Owner() + "AliasNumero_FRTH('FNPSMN_NOV2',v.CODCONTINUIDADMOTIVO) CodSituacionLaboral2 " +
							", fn.NOVEDADID, fn.NOVEDADFECHACREACION, fn.NovedadFechaMonitoreo, CASE WHEN (SELECT ',' " + Motor.Sql.Concat() + " REPLACE(CONFIGURACION, ' ', '') " + Motor.Sql.Concat() + " ',' FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 5027) LIKE '%,' " + Motor.Sql.Concat() + " fn.CodNovedad " + Motor.Sql.Concat() + " ',%' " +
							"OR " + Motor.Sql.Owner() + "AliasNumero_FRTH('FNPSMN_NOV2', v.CODCONTINUIDADMOTIVO) IN(9,10,11,17,19) AND (fn.CodNovedad is not null OR fn.CodNovedad is not null) THEN " +
							" dp.codalterno " +
							" ELSE " +
							" ' ' " +
							" END CODIGODANE " +
							"From " +
							"VinculacionDet_TPP vd " +
							" LEFT JOIN Dependencia_TEO dp ON dp.CodDependencia = vd.CodDependencia " +
							" LEFT JOIN EstablecimientoEducativo_TEO eed ON vd.CodDependencia = eed.CodDependencia, " +
							"Vinculacion_TPP v, Empleado_TPP e, Empresa_TPP ep, Ciudad_TH cep, " +
							"IXDEDORNovedades_VRPP fn " +
							"Where e.CodEmpleado=v.CodEmpleado AND CEP.CODCIUDAD = vd.codciudadubicacionlaboral " +
							"And v.NumVinculacion=fn.NumVinculacion " +
							"And vd.NumVinculacion=v.NumVinculacion AND AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1' " +
							"And ep.CodEmpresa=1 AND vd.TipoReg IN (1, 2) AND (fn.Origen NOT IN (6) OR fn.Origen IS NULL) " +
							"And vd.FechaIni is not null " +
							"And vd.FechaIni=( " +
							" Select Max(vde.FechaIni) From VinculacionDet_TPP vde " +
							" Where vde.NumVinculacion=vd.NumVinculacion " +
							" AND vde.TipoReg IN (1, 2) " +
							" And vde.FechaIni is not null " +
							" And vde.FechaIni <= " + Motor.CrearParam(cmdConsulta, "FechaFin", DbType.Date) + " " +
							" And(vde.FechaCreacion >= " + Motor.CrearParam(cmdConsulta, "FechaIni", DbType.Date) + " Or vde.FechaFin is null) " +
							") " +
							"AND (  (fn.EfectosFiscalesFecha BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.NombreParam("FechaFin") + ")  " +
							" OR (fn.EfectosFiscalesFecha < " + Motor.NombreParam("FechaIni") + " AND fn.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.CrearParam(cmdConsulta, "FechaFinCreacion", DbType.Date) + ")  " +
							" OR (fn.NovedadFechaMonitoreo BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.NombreParam("FechaFinCreacion") + ")" +
							") " +
							"Order by CodNovedad,Apellido1,Apellido2,Nombre1,Nombre2";

						// XML parameter 0 is the period start and parameter 1 the end.
						Motor.ValorParam(cmdConsulta, "FechaIni", this.ResultadoParametro(0));
						Motor.ValorParam(cmdConsulta, "FechaFin", this.ResultadoParametro(1));
						Motor.ValorParam(cmdConsulta, "FechaFinCreacion", fechafincons);

						using (IDataReader drdResultadoConsulta = cmdConsulta.ExecuteReader())
						{
							while (drdResultadoConsulta.Read())

							{
								NumRegistros++;
								// Progress is written on rows 1, 500, 1000 and so on.
								if (NumRegistros == 1 || NumRegistros % 500 == 0)
									bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NumRegistros.ToString());

								// Null dates give empty fields, so every line keeps the same
								// number of fields.
								if (!drdResultadoConsulta.IsDBNull(9))
									Fecha1 = DateTime.Parse(drdResultadoConsulta.GetValue(9).ToString()).ToString("dd/MM/yyyy");
								else
									Fecha1 = "";

								if (!drdResultadoConsulta.IsDBNull(11))
									Fecha2 = DateTime.Parse(drdResultadoConsulta.GetValue(11).ToString()).ToString("dd/MM/yyyy");
								else
									Fecha2 = "";

								if (!drdResultadoConsulta.IsDBNull(12))
									Fecha3 = DateTime.Parse(drdResultadoConsulta.GetValue(12).ToString()).ToString("dd/MM/yyyy");
								else
									Fecha3 = "";


								if (!drdResultadoConsulta.IsDBNull(23))
									FechaCreacion = drdResultadoConsulta.GetDateTime(23).ToString("dd/MM/yyyy");
								else
									FechaCreacion = "";

								if (!drdResultadoConsulta.IsDBNull(24))
									FechaMonitoreo = drdResultadoConsulta.GetDateTime(24).ToString("dd/MM/yyyy");
								else
									FechaMonitoreo = "";

								// Columns 30 and 31 are the novelty's own creation and monitoring
								// dates, written as the last two fields.
								if (!drdResultadoConsulta.IsDBNull(30))
									NovedadFechaCreacion = DateTime.Parse(drdResultadoConsulta.GetValue(30).ToString()).ToString("dd/MM/yyyy");
								else
									NovedadFechaCreacion = String.Empty;


								if (!drdResultadoConsulta.IsDBNull(31))
									NovedadFechaMonitoreo = DateTime.Parse(drdResultadoConsulta.GetValue(31).ToString()).ToString("dd/MM/yyyy");
								else
									NovedadFechaMonitoreo = String.Empty;

								// generar el archivo
								Linea.Clear();
								// Each line holds 27 fields. Name columns 4 to 7, column 21 and
								// columns 27 and 28 are not written.
								Linea.Append(URAFE.Length > 5 ? URAFE.Substring(0, 5) + sSeparator : URAFE + sSeparator);  //5. Codigo de habilitacion  de la  Empresa
								Linea.Append(drdResultadoConsulta.GetValue(0)?.ToString() + sSeparator);  //6. Departamento
								Linea.Append(drdResultadoConsulta.GetValue(1)?.ToString() + sSeparator);  //7. Municipio
								Linea.Append(drdResultadoConsulta.GetValue(2).ToString() + sSeparator);  //8. tipoidentificacion
								Linea.Append(drdResultadoConsulta.GetValue(3)?.ToString() + sSeparator);  //9. Número de Cedula
								Linea.Append(drdResultadoConsulta.GetValue(8)?.ToString() + sSeparator);  //10. código de novedad
								Linea.Append(Fecha1 + sSeparator);  //11. Fecha Actoadministrativo
								Linea.Append(drdResultadoConsulta.GetValue(10)?.ToString() + sSeparator);  //12. Número del acto administrativo

								Linea.Append(Fecha2 + sSeparator);  // 13. Fecha de posesion

								Linea.Append(Fecha3 + sSeparator);  // 14. fecha efectiva

								// Column 13 is the day count as stored, with no increment; for
								// novelty codes 7, 13 and 4 a null count gives 0.
								Linea.Append(drdResultadoConsulta.GetValue(13)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(14)?.ToString() + sSeparator);  //16. grado
								Linea.Append(drdResultadoConsulta.GetValue(15)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(16)?.ToString() + sSeparator);
								// A null city gives an empty field; otherwise it is cut with
								// offset -3.
								Linea.Append((drdResultadoConsulta.IsDBNull(17) ? "" : Funcion.Substr(drdResultadoConsulta.GetValue(17).ToString(), -3)) + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(18).ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(19)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(20)?.ToString() + sSeparator);

								Linea.Append(drdResultadoConsulta.GetValue(22)?.ToString() + sSeparator);

								Linea.Append(FechaCreacion + sSeparator);
								Linea.Append(FechaMonitoreo + sSeparator);
								// Column 32 is the query's CODIGODANE, a single space when the
								// novelty is not in the configured list.
								Linea.Append(drdResultadoConsulta.GetValue(32).ToString() + sSeparator);
								// Zone U is written as 1 and R as 2; any other value, including
								// null (which gives an empty string), is written as 3.
								Linea.Append((drdResultadoConsulta.GetValue(26).ToString() == "U" ? "1"
									: (drdResultadoConsulta.GetValue(26).ToString() == "R" ? "2" : "3")) + sSeparator);
								// NOVEDADID is left-padded with zeros to three characters, e.g. 7
								// becomes 007.
								Linea.Append(Funcion.LPad(drdResultadoConsulta.GetValue(29).ToString(), 3, '0') + sSeparator);
								Linea.Append(NovedadFechaCreacion + sSeparator);
								Linea.Append(NovedadFechaMonitoreo);

								// The replaced builder becomes Linea and is cleared and reused on
								// the next row.
								if (bCterEspeciales)
									Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

								// Must run while the reader is still on the current row.
								prcHerramientas.GenerarNodoGuia(drdResultadoConsulta);
								prcHerramientas.EscribirLinea(Linea, true, false, 0);
							}
						}
					}

					prcHerramientas.SobreEscribir(1, Funcion.LPad(NumRegistros.ToString(), 6, '0'));
					// With zero rows the file is neither closed through TerminarGeneracionArchivo
					// nor inserted.
					if (NumRegistros > 0)
					{
						bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
						prcHerramientas.TerminarGeneracionArchivo();

						bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
						prcHerramientas.InsertarArchivoPlano(bArchivoBase, this.CodPeticion, "TXT", null);
					}

					// The request is marked Terminado whether or not a file was inserted.
					bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				}
			}
			catch (Exception e)
			{
				UtilHG.EventoCatch(e);
				bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, e.ToString());
			}
			finally
			{
				if (cnBD != null && cnBD.State == ConnectionState.Open)
					cnBD.Close();
			}
		}

		/// <summary>
		/// Writes the message as one line with the same flags as data rows.
		/// </summary>
		public void ErrorControlado (string Mensaje)
		{
			StringBuilder Linea = new StringBuilder(Mensaje);
			prcHerramientas.EscribirLinea(Linea, true, false, 0);
		}

		/// <summary>
		/// Stores the parameter XML and request code that Ejecutar depends on, and records the
		/// Iniciando state.
		/// </summary>
		public void Inicializar (string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
		{
			sParamXML = ParamXML;
			CodPeticion = pCodPeticion;
			CterEspeciales = CterEspeciales;
			ArchivoBase = ArchivoBase;
			bCterEspeciales = CterEspeciales;
			bArchivoBase = ArchivoBase;
			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
		}

		/// <summary>
		/// Splits configuration 5027 (default "0") on commas and compares each entry exactly, with
		/// no trimming; "4,7" matches "7", while "4, 7" yields " 7", which does not.
		/// </summary>
		private bool MostrarCodigoDanePorCodNovedad(string codNovedad)
		{

			string valores = Motor.LeerConfiguracion(5027, "0"); // Codigos de novedad

			string[] arreglo = valores.Split(',');

			for (int aux = 0; aux < arreglo.Length; aux++)
			{
				if (codNovedad.Equals(arreglo[aux]))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Obtiene el Texto enviado en un parametro
		/// </summary>
		/// <param name="iIndex">Posición el parametro para tomar el valor</param>
		private object ResultadoParametro (int iIndex)
		{
			// The XML is parsed again on each call; Ejecutar calls this method three times.
			decimal Cod;
			object Resultado;
			String TipoDato;

			XmlDocument Param = new XmlDocument();
			Param.LoadXml(sParamXML);

			XmlNode Resultados = Param.GetElementsByTagName("PeticionReporte")[0];
			// A missing Params node or an index past the end gives null, and the next access
			// throws; Ejecutar's catch records that as an Error state.
			XmlNode node = Resultados.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			Cod = decimal.Parse(node.SelectSingleNode("Cod").InnerText);
			TipoDato = node.SelectSingleNode("TipoDato").InnerText.ToString();
						
			// Type F values must be four-digit year, month and day separated by slashes; other
			// types come back as the raw text.
			if (TipoDato == "F")
				Resultado = DateTime.ParseExact(node.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				Resultado = node.SelectSingleNode("Valor").InnerText.ToString();
			

			return Resultado;
		}
	}
}
