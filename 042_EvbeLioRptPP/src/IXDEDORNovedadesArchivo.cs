/*
 * Builds a semicolon-separated flat file of personnel novelties for a date period and stores it
 * against a report request. The caller first runs Inicializar, which keeps the parameter XML and
 * the request code and marks the request as in process. Ejecutar then reads the period start and
 * end from that XML through ResultadoParametro and picks one of two queries from configuration
 * 6424. It streams the rows into lines through HerramientasReportes, closes the file and inserts
 * it as TXT. The request state is updated along the way, and any exception becomes an Error state.
 */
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
	/// Componente que genera el archivo plano de IXDEDORNovedades version puntual
	/// </summary>
	public class IXDEDORNovedadesArchivo : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
	{
		/// <summary>
		/// File writer used by Ejecutar and ErrorControlado; Ejecutar calls
		/// inicializarGeneracionArchivo before any EscribirLinea and TerminarGeneracionArchivo
		/// before InsertarArchivoPlano.
		/// </summary>
		private HerramientasReportes prcHerramientas;
		/// <summary>
		/// Kept in a field so the finally block in Ejecutar can reach it; each Ejecutar call
		/// replaces it with a new connection.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Writes progress and final state for the request in CodPeticion; Inicializar replaces the
		/// instance built in the constructor.
		/// </summary>
		private PeticionBD bdPeticion;
		private UtilHG Funcion;
		private UtilRptBD Util;
		/// <summary>
		/// Set only by Inicializar, and every state change in Ejecutar is recorded under it, so
		/// Inicializar has to run before Ejecutar.
		/// </summary>
		private long CodPeticion;
		/// <summary>
		/// When true, each finished line is passed through ReemplazarCaracteresEspeciales before it
		/// is written.
		/// </summary>
		private bool bCterEspeciales = false;
		/// <summary>
		/// Passed unchanged both when the file is started and when it is inserted, so the two calls
		/// agree on the file kind.
		/// </summary>
		private bool bArchivoBase = false;

		#region Parametros Entrada - Salida
			/// <summary>
			/// XML con Parametros de Entrada
			/// </summary>
			private string  sParamXML ="";    
		#endregion

		public IXDEDORNovedadesArchivo(Motor MotorBD) : base(MotorBD)
		{
			prcHerramientas = new HerramientasReportes(Motor);
			bdPeticion = new PeticionBD(Motor);
			Funcion = new UtilHG();
			Util = new UtilRptBD(Motor);
		}      

		/// <summary>
		/// The argument is ignored; this overload gives the generation a single-object signature,
		/// as thread and thread-pool start delegates need.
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

			StringBuilder Linea;

			Decimal NumRegistros;
			string sSeparator = ";";
			string Fecha1;
			string Fecha2;
			string Fecha3;

			string FechaCreacion = "";
			string FechaMonitoreo = "";

			// Exceptions, including XML or date parse failures from ResultadoParametro, are caught
			// below and stored as the request's Error state with the full exception text; nothing
			// is rethrown to the caller.
			try
			{
				using (cnBD = Motor.CrearConnection())
				{
					cnBD.Open();

					prcHerramientas.inicializarGeneracionArchivo(sNombreArchivoFinal, sTipoArchivo, bArchivoBase);

					NumRegistros = 0;

					// The period end is turned to text and parsed back, then moved one day ahead,
					// so the creation-date range reaches the next midnight and a record created in
					// the afternoon of the end date still matches.
					DateTime fechafincons = DateTime.Parse(ResultadoParametro(1).ToString()).AddDays(1);
					using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
					{
						// With configuration 6424 set to S, the query also inner-joins Docente_TPP
						// and the two regime tables. It then keeps only links that have a teacher
						// row with matching regime codes and adds columns 25 to 27. Both texts
						// return columns 0 to 24 in the same order, so the loop below reads them
						// by the same positions.
						if (Motor.LeerConfiguracion(6424, "N") == "S")
							cmdConsulta.CommandText = "Select cep.CodDepartamento CodDepartamentoEmpresa, substr(cep.CodCiudad,-3) CodCiudadEmpresa, e.CodTipoDocumento, e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fn.CodNovedad, fn.ActoAdministrativoFecha, fn.ActoAdministrativoNumero, fn.PosesionFecha, fn.EfectosFiscalesFecha, case when fn.codnovedad in (7,13,4) and FN.NUMERODIAS is null then 0 else (FN.NUMERODIAS+1) end, fn.Grado, fn.cargo, fn.CodDepartamento CodDepartamentoCC, fn.CodCiudad CodCiudadCC, fn.CodCausaRetiro, fn.TipoNombramientoAnterior, fn.TipoNombramientoNuevo, vd.TipoReg, v.NombramientoNumero, v.NombramientoFecha, v.PosesionFecha PosesionFechaNombramiento, rp.REGIMENPENSIONES,  rc.REGIMENCESANTIASFG,  d.CONPASIVOFMG From VinculacionDet_TPP vd, Vinculacion_TPP v, Docente_TPP d , REGIMENPENSIONES_TPP rp , REGIMENCESANTIASFG_TPP rc,  Empleado_TPP e, Empresa_TPP ep, Ciudad_TH cep, IXDEDORNovedades_VRPP fn Where e.CodEmpleado=v.CodEmpleado AND CEP.CODCIUDAD = vd.codciudadubicacionlaboral " +
								"And v.NumVinculacion=fn.NumVinculacion " +
								"And vd.NumVinculacion=v.NumVinculacion AND AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1' " +
								"AND d.NumVinculacion = v.NumVinculacion " +
								"AND d.CODREGIMENCESANTIASFG = rc.CODREGIMENCESANTIASFG " +
								" AND rp.CODREGIMENPENSIONES = d.REGIMENPENSIONES " +
								"  And ep.CodEmpresa=1 AND vd.TipoReg IN (1, 2) AND (fn.Origen NOT IN (6) OR fn.Origen IS NULL) " +
								"And vd.FechaIni is not null " +
								"And vd.FechaIni=( " +
								" Select Max(vde.FechaIni) From VinculacionDet_TPP vde " +
								" Where vde.NumVinculacion=vd.NumVinculacion " +
								" AND vde.TipoReg IN (1, 2) " +
								" And vde.FechaIni is not null " +
								" And vde.FechaIni <= " + Motor.CrearParam(cmdConsulta, "FechaFin", DbType.Date) + " " +
								" And(vde.FechaFin >= " + Motor.CrearParam(cmdConsulta, "FechaIni", DbType.Date) + " Or vde.FechaFin is null) " +
								") " +
								"AND (  (fn.EfectosFiscalesFecha BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.NombreParam("FechaFin") + ")  " +
								" OR (fn.EfectosFiscalesFecha < " + Motor.NombreParam("FechaIni") + " AND fn.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.CrearParam(cmdConsulta, "FechaFinCreacion", DbType.Date) + ") " +
								") " +
								"Order by CodNovedad,Apellido1,Apellido2,Nombre1,Nombre2";
						else
							cmdConsulta.CommandText = "Select cep.CodDepartamento CodDepartamentoEmpresa, substr(cep.CodCiudad,-3) CodCiudadEmpresa, e.CodTipoDocumento, e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, fn.CodNovedad, fn.ActoAdministrativoFecha, fn.ActoAdministrativoNumero, fn.PosesionFecha, fn.EfectosFiscalesFecha, case when fn.codnovedad in (7,13,4) and FN.NUMERODIAS is null then 0 else (FN.NUMERODIAS+1) end, fn.Grado, fn.cargo, fn.CodDepartamento CodDepartamentoCC, fn.CodCiudad CodCiudadCC, fn.CodCausaRetiro, fn.TipoNombramientoAnterior, fn.TipoNombramientoNuevo, vd.TipoReg, v.NombramientoNumero, v.NombramientoFecha, v.PosesionFecha PosesionFechaNombramiento  From VinculacionDet_TPP vd, Vinculacion_TPP v, Empleado_TPP e, Empresa_TPP ep, Ciudad_TH cep, IXDEDORNovedades_VRPP fn Where e.CodEmpleado=v.CodEmpleado AND CEP.CODCIUDAD = vd.codciudadubicacionlaboral " +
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
								" And(vde.FechaFin >= " + Motor.CrearParam(cmdConsulta, "FechaIni", DbType.Date) + " Or vde.FechaFin is null) " +
								") " +
								"AND (  (fn.EfectosFiscalesFecha BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.NombreParam("FechaFin") + ")  " +
								" OR (fn.EfectosFiscalesFecha < " + Motor.NombreParam("FechaIni") + " AND fn.FechaCreacion BETWEEN " + Motor.NombreParam("FechaIni") + " And " + Motor.CrearParam(cmdConsulta, "FechaFinCreacion", DbType.Date) + ") " +
								") " +
								"Order by CodNovedad,Apellido1,Apellido2,Nombre1,Nombre2";

						// XML parameter 0 is the period start and parameter 1 the end. Each named
						// parameter is created once with CrearParam and referenced again through
						// NombreParam, so one value feeds every place the name appears.
						Motor.ValorParam(cmdConsulta, "FechaIni", this.ResultadoParametro(0));
						Motor.ValorParam(cmdConsulta, "FechaFin", this.ResultadoParametro(1));
						Motor.ValorParam(cmdConsulta, "FechaFinCreacion", fechafincons);

						using (IDataReader drdResultadoConsulta = cmdConsulta.ExecuteReader())
						{
							while (drdResultadoConsulta.Read())
							{
								NumRegistros++;
								// Progress is reported on rows 1, 500, 1000 and so on, which keeps
								// the number of state writes low on large results.
								if (NumRegistros == 1 || NumRegistros % 500 == 0)
									bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NumRegistros.ToString());

								// Columns 9, 11 and 12 hold the act, possession and fiscal-effect
								// dates, reformatted as dd/MM/yyyy; a null gives an empty field,
								// so the field count never changes.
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


								// Columns 23 and 24 are v.NombramientoFecha and v.PosesionFecha,
								// read directly as dates with GetDateTime.
								if (!drdResultadoConsulta.IsDBNull(23))
									FechaCreacion = drdResultadoConsulta.GetDateTime(23).ToString("dd/MM/yyyy");
								else
									FechaCreacion = "";

								if (!drdResultadoConsulta.IsDBNull(24))
									FechaMonitoreo = drdResultadoConsulta.GetDateTime(24).ToString("dd/MM/yyyy");
								else
									FechaMonitoreo = "";

								// Each line holds 24 fields joined by semicolons with no trailing
								// separator. A null column becomes an empty field, because
								// DBNull's ToString returns an empty string. Column 21 is not
								// written.
								Linea = new StringBuilder();
								Linea.Append(drdResultadoConsulta.GetValue(0)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(1)?.ToString() + sSeparator);
								// The document type code is translated through the FNPSMTIPDOC
								// alias before writing, with an empty string as the third
								// argument.
								Linea.Append(Util.AliasNumero("FNPSMTIPDOC", drdResultadoConsulta.GetValue(2).ToString(), "") + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(3)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(4)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(5)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(6)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(7)?.ToString() + sSeparator);

								Linea.Append(drdResultadoConsulta.GetValue(8)?.ToString() + sSeparator);
								Linea.Append(Fecha1 + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(10)?.ToString() + sSeparator);
								Linea.Append(Fecha2 + sSeparator);
								Linea.Append(Fecha3 + sSeparator);


								// Column 13 is the day count plus one, e.g. NUMERODIAS 4 gives 5.
								// For novelty codes 7, 13 and 4, a null count gives 0. For other
								// codes a null count gives an empty field.
								Linea.Append(drdResultadoConsulta.GetValue(13)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(14)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(15)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(16)?.ToString() + sSeparator);
								// A null city gives an empty field; otherwise it is cut with
								// offset -3, the same offset the query's substr uses on the
								// company city code.
								Linea.Append((drdResultadoConsulta.IsDBNull(17) ? "" : Funcion.Substr(drdResultadoConsulta.GetValue(17).ToString(), -3)) + sSeparator);


								Linea.Append(drdResultadoConsulta.GetValue(18)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(19)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(20)?.ToString() + sSeparator);
								Linea.Append(drdResultadoConsulta.GetValue(22)?.ToString() + sSeparator);
								Linea.Append(FechaCreacion + sSeparator);
								Linea.Append(FechaMonitoreo);



								// ReemplazarCaracteresEspeciales returns a builder that takes the
								// place of Linea, and that builder is the one written next.
								if (bCterEspeciales)
									Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

								// Receives the reader while it is still on the current row, so it
								// has to run before the loop calls Read again.
								prcHerramientas.GenerarNodoGuia(drdResultadoConsulta);
								prcHerramientas.EscribirLinea(Linea, true, false, 0);
							}
						}
					}

					// The file is closed before it is inserted, and the request is marked
					// Terminado only after the insert succeeds.
					bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
					prcHerramientas.TerminarGeneracionArchivo();

					bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
					prcHerramientas.InsertarArchivoPlano(bArchivoBase, this.CodPeticion, "TXT", null);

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
				// The using block also disposes the connection; this close only acts when the
				// connection is still open.
				if (cnBD != null && cnBD.State == ConnectionState.Open)
					cnBD.Close();
			}
		}

		/// <summary>
		/// Writes the message as a single line through the same writer and flags that data rows
		/// use.
		/// </summary>
		public void ErrorControlado (string Mensaje)
		{
			StringBuilder Linea = new StringBuilder(Mensaje);
			prcHerramientas.EscribirLinea(Linea, true, false, 0);        
		}

		/// <summary>
		/// Stores the parameter XML and request code that Ejecutar depends on, copies the two flags
		/// into their fields and records the Iniciando state.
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
		/// Obtiene el Texto enviado en un parametro
		/// </summary>
		/// <param name="iIndex">Posición el parametro para tomar el valor</param>
		private object ResultadoParametro (int iIndex)
		{
			decimal Cod;
			object Resultado;
			String TipoDato;

			// The XML is parsed again on every call; Ejecutar calls this method three times.
			XmlDocument Param = new XmlDocument();
			Param.LoadXml(sParamXML);

			// Takes the first PeticionReporte element and the iIndex-th Param under Params. A
			// missing element or an index past the end returns null, and the next member access
			// throws.
			XmlNode Resultados = Param.GetElementsByTagName("PeticionReporte")[0];
			XmlNode node = Resultados.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			// Cod must parse as a decimal, or the call throws.
			Cod = decimal.Parse(node.SelectSingleNode("Cod").InnerText);
			TipoDato = node.SelectSingleNode("TipoDato").InnerText.ToString();
						
			// Type F values are parsed strictly as four-digit year, month and day separated by
			// slashes and returned as DateTime; any other type is returned as the raw text.
			if (TipoDato == "F")
				Resultado = DateTime.ParseExact(node.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
				else
				Resultado = node.SelectSingleNode("Valor").InnerText.ToString();
			

			return Resultado;
		}
	}
}
