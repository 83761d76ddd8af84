/*
 * Builds a fixed-width text file for one monthly period from payroll form detail rows, one line
 * per employee, and stores it against a report request. Inicializar must run first, because it
 * keeps the parameter XML, request code and flags that Ejecutar reads. Ejecutar reads the period
 * from the first XML parameter through ResultadoParametro, works out the month's first and last
 * day, runs one query, and hands each formatted line to HerramientasReportes. That writer is
 * started before the row loop and is finished and stored after it. Progress, completion and any
 * exception are recorded as request states through PeticionBD.
 */
using System;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;


namespace EvbeLio.Rpt.CL
{
	public class CofremArchivo : BaseBD, IArchivosPLanos
	{
		#region Variables

		HerramientasReportes prcHerramientas;

		/// <summary>
		/// Assigned by the using statement in Ejecutar and checked again in its finally block,
		/// which closes it only if it is still open.
		/// </summary>
		private System.Data.IDbConnection cnBD;
		PeticionBD bdPeticion;
		private UtilHG Funcion;
		private long CodPeticion;
		private bool bCterEspeciales;
		/// <summary>
		/// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so the same
		/// flag governs how the file is started and how it is stored.
		/// </summary>
		private bool bArchivoBase;
		string sParamXML = "";

		#endregion


		public CofremArchivo(EVROLIN.HG.BD.Motor MotorBD)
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
			const string IdentReporte = "CofremArchivo";
			const string TipoArchivo = "CofremArchivo";

			decimal iContReg = 0;
			decimal iContCpt = 0;
			StringBuilder sbLinea = new StringBuilder();
			System.Data.IDbCommand cm;
			System.Data.IDataReader dr;

			string sAnno;
			string sMes, sLinea;
			string sFormatoArchPlano = "yyyy/MM/dd";
			string sTipoNovedad;

			try
			{
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

				using (cnBD = Motor.CrearConnection())
				{
					cnBD.Open();

					prcHerramientas.inicializarGeneracionArchivo(IdentReporte, TipoArchivo, bArchivoBase);

					// The period is expected as yyyyMM: the first four characters become the year
					// and the next two the month. A shorter value makes Substring throw, and the
					// catch records that as an Error state.
					string sPeriodo = this.ResultadoParametro(0).ToString();

					sAnno = sPeriodo.Substring(0, 4);
					sMes = sPeriodo.Substring(4, 2);

					using (cm = Motor.CrearCommand(cnBD))
					{
						// FECHAINI takes the later of the payroll entry date and the first of the
						// month. FECHAFIN is the last of the month unless a retirement date falls
						// inside the month. The subqueries keep only the link with the employee's
						// latest company entry date and, per period and link, the form with the
						// highest SECFORMULARIO. Columns are read by position below, so their
						// order must not change.
						cm.CommandText = "SELECT " +
							"FD.SEC, " +  // Indice archivo
							"E.NITEMPRESA, " + //* id empleador 
							"EV.NUMDOCUMENTO, " +  // id trabajador
							"FD.SALARIOBASICO, " +  // salario 
							"FD.IBCCCF, " + // salario integral
							"case when v.FechaingresoNomina >" + Motor.CrearParam(cm, "FechaIni", System.Data.DbType.DateTime) + " then V.FECHAINGRESONOMINA else " + Motor.NombreParam("FechaIni") + " end FECHAINI, " +  // fecha de inicio
							"CASE WHEN V.RETIROFECHA IS NULL THEN " + Motor.CrearParam(cm, "FechaFin", System.Data.DbType.DateTime) + " ELSE CASE WHEN V.RETIROFECHA between " + Motor.NombreParam("FechaIni") + " and " + Motor.NombreParam("FechaFin") + " THEN V.RETIROFECHA ELSE " + Motor.NombreParam("FechaFin") + " END END FECHAFIN, " +  //fecha final
							"FD.NOVRET RETIRO, " + // retiro 
							"FD.NOVSLN LICENCIA, " +  //suspencion licencia
							"FD.NOVIGE INCAPACIDAD, " +  //incapacidad
							"FD.NOVVAC VACACIONES " +  // vacaciones
							"FROM FIADET_TCL FD, VINCULACION_TPP V, EMPLEADO_VIPP EV, EMPRESA_TPP E " +  
							"WHERE FD.PERIODO = " + Motor.CrearParam(cm, "Periodo") + " " +
							"AND FD.NUMVINCULACION = V.NUMVINCULACION " +
							"AND V.CODEMPLEADO = EV.CODEMPLEADO " +
							"AND FD.CODEMPLEADO = V.CODEMPLEADO " +
							"AND V.FECHAINGRESOEMPRESA = ( " +
							"\tSELECT MAX(V1.FECHAINGRESOEMPRESA) " +
							"\tFROM VINCULACION_TPP V1 " +
							"\tWHERE V1.CODEMPLEADO = V.CODEMPLEADO) " +
							"and FD.SECFORMULARIO = ( " +
							"\tSELECT MAX(FD1.SECFORMULARIO) " +
							"\tFROM FIADET_TCL FD1 " +
							"\tWHERE FD1.PERIODO= FD.PERIODO " +
							"\tAND FD1.NUMVINCULACION= FD.NUMVINCULACION) " +
							"order by fd.sec, EV.NUMDOCUMENTO";
					

						// Values are set only after CommandText is complete, because the
						// CrearParam calls inside that text are what add the three parameters to
						// the command.
						Motor.ValorParam(cm, "Periodo", sPeriodo);

						// Starts at the month's last day and steps back (day - 1) days to reach
						// day 1; for a 30-day month that is day 30 minus 29 days.
						DateTime dFechaIni = Fecha.UltimoDiaMes(int.Parse(sAnno), int.Parse(sMes));
						dFechaIni = dFechaIni.AddDays(-(Fecha.UltimoDiaMes(int.Parse(sAnno), int.Parse(sMes)).Day - 1));

						Motor.ValorParam(cm, "FechaIni", dFechaIni);
						Motor.ValorParam(cm, "FechaFin", Fecha.UltimoDiaMes(int.Parse(sAnno), int.Parse(sMes)));

						using (dr = cm.ExecuteReader())
						{
							while (dr.Read())
							{
								iContReg = iContReg + 1;
								// Reports progress on the first row and then on every 500th row
								// (rows 1, 500, 1000, ...), which limits the number of status
								// writes.
								if (iContReg == 1 || (iContReg % 500) == 0)
								{
									bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iContReg.ToString());
								}

								// Columns 7 to 10 are checked in the order retiro, licencia,
								// incapacidad, vacaciones, and the first one holding "X" wins, so
								// a row marked both retiro and vacaciones gets "R". With none
								// marked the field is empty and the line is one character shorter.
								if (dr.GetValue(7).ToString() == "X") sTipoNovedad = "R";
								else if (dr.GetValue(8).ToString() == "X") sTipoNovedad = "L";
								else if (dr.GetValue(9).ToString() == "X") sTipoNovedad = "I";
								else if (dr.GetValue(10).ToString() == "X") sTipoNovedad = "V";
								else sTipoNovedad = "";

								// The same builder is reused for every row. Both date columns go
								// through GetDateTime, so a null in either would throw and end the
								// run in the catch.
								sbLinea.Clear();
								// Identificacion Empleador
								sbLinea.Append(Funcion.RPad("1" +  dr.GetValue(1).ToString(), 12, ' '));
								// Identificacion Trabajador
								sbLinea.Append(Funcion.RPad(dr.GetValue(2).ToString(), 12, ' '));
								// Salario Basico Mensual 
								sbLinea.Append(Funcion.LPad(dr.GetValue(3).ToString(), 12, ' '));
								// Salario Integral
								sbLinea.Append(Funcion.LPad(dr.GetValue(4).ToString(), 12, ' '));
								//Fecha de Inicio
								sbLinea.Append(dr.GetDateTime(5).ToString(sFormatoArchPlano));
								//Fecha de Fin
								sbLinea.Append(dr.GetDateTime(6).ToString(sFormatoArchPlano));
								//Tipo de Novedad
								sbLinea.Append(sTipoNovedad);

								if (this.bCterEspeciales)
									sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

								prcHerramientas.GenerarNodoGuia(dr);
								prcHerramientas.EscribirLinea(sbLinea, true, false);
							}
						}

					}

					// The file is closed only after the reader is exhausted and is then stored as
					// TXT under the request code. Terminado is set only if both calls succeed.
					prcHerramientas.TerminarGeneracionArchivo();
					prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				}
			}
			catch (System.Exception e)
			{
				// Any failure inside the try, including a bad period parameter, ends here. The
				// exception goes to EventoCatch and its full text becomes the request's Error
				// message, so Ejecutar does not rethrow.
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
		/// flags Ejecutar reads, then replaces bdPeticion with a new PeticionBD and marks the
		/// request as in process.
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
		/// Parses the stored XML on every call and returns the Valor of the iIndex-th Param under
		/// Params in the first PeticionReporte element. TipoDato "F" yields a DateTime parsed
		/// strictly as yyyy/MM/dd; any other type yields the text as a string. An index past the
		/// last Param gives a null node, and the next SelectSingleNode then throws a
		/// NullReferenceException.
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
