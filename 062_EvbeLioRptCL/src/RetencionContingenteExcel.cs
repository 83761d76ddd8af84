/*
 * Builds a semicolon-separated report of summed concept amounts per employee for a payroll run,
 * then attaches it to a request record as a CSV or an XLSX file. Inicializar must run before
 * Ejecutar: it stores the request XML, the request code and the two flags, and deserializes the
 * PeticionReporte whose Formato picks the output type. Ejecutar writes a header line and runs one
 * parameterized query whose filters ResultadoParametro reads by position from the Params in that
 * XML. It then writes one line per row and updates the request state as it goes. Any exception is
 * caught and recorded as the request's Error state.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using System.Xml;
using EVROLIN.HG.Comun;
using System.Text;
using EVROLIN.HG.Proceso;
using DocumentFormat.OpenXml;

namespace EvbeLio.Rpt.CL {
	public class RetencionContingenteExcel : BaseBD, IArchivosPLanos {
		/// <summary>
		/// The field separator for every line; for XLSX output it goes through Char.Parse, so it
		/// must be exactly one character or the conversion throws.
		/// </summary>
		public string sSeparador = ";";

		HerramientasReportes prcHerramientas;
		IDbConnection cnBD;
		PeticionBD bdPeticion;
		StringBuilder sbLinea;
		/// <summary>
		/// Identifies the request for every status update and file insertion; only Inicializar sets
		/// it.
		/// </summary>
		long CodPeticion;
		bool bCterEspeciales;
		bool bArchivoBase;
		string sParamXML = "";

		UtilHG Funcion;
		PeticionReporte oPeticionReporte;
		/// <summary>
		/// These two fields are touched only by ConteoPorEmpleado; Ejecutar declares its own local
		/// dContador, which shadows this one.
		/// </summary>
		decimal dEmpleadoAnterior = 0;
		decimal dContador = 0;

		/// <summary>
		/// Builds the helpers on the base Motor; Inicializar creates bdPeticion again.
		/// </summary>
		public RetencionContingenteExcel(Motor MotorBD)
			: base(MotorBD) {
			prcHerramientas = new HerramientasReportes(this.Motor);
			bdPeticion = new PeticionBD(Motor);
			Funcion = new UtilHG();
		}

		/// <summary>
		/// Ignores its argument and runs the parameterless overload.
		/// </summary>
		public void Ejecutar(object o) {
			this.Ejecutar();
		}

		public void Ejecutar() {
			// Both constants hold the same text; Nombre is also passed to the XLSX conversion.
			const string Año = "RetencionContingenteExcel";
			const string Nombre = "RetencionContingenteExcel";
			string sFormato = "";
			// Counts rows read; when it stays at zero, no file is finished or attached.
			decimal dContador = 0;
			try {

				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
				
				// The connection is kept in a field so the finally block can reach it. If
				// Inicializar was not called, oPeticionReporte is null, reading Formato throws,
				// and the catch records the error.
				using (cnBD = Motor.CrearConnection()) {
					sFormato = oPeticionReporte.Formato;
					cnBD.Open();
					// Prepares the output file before EscribirLinea writes the header.
					prcHerramientas.inicializarGeneracionArchivo(Nombre, Año, bArchivoBase);
					//Se crean las secciones del archivo (Encabezado)
					sbLinea = new StringBuilder();

					//Se recorren los registros de RetencionFuente mostrando los campos segun el archivo

					//++++++++++++ GENERO ENCABEZADO DEL ARCHIVO ++++++++++++++++++++++ //

					sbLinea.Append("NUMVINCULACION" + sSeparador);
					sbLinea.Append("AREA" + sSeparador);
					sbLinea.Append("ESQUEMAS" + sSeparador);
					sbLinea.Append("NUMDOCUMENTO" + sSeparador);
					sbLinea.Append("NOMBRE1" + sSeparador);
					sbLinea.Append("NOMBRE2" + sSeparador);
					sbLinea.Append("APELLIDO1" + sSeparador);
					sbLinea.Append("APELLIDO2" + sSeparador);
					sbLinea.Append("CODCONCEPTO" + sSeparador);
					sbLinea.Append("CONCEPTO" + sSeparador);
					sbLinea.Append("NIT" + sSeparador);
					sbLinea.Append("TERCERO" + sSeparador);
					sbLinea.Append("VALOR_APORTE" + sSeparador);
					sbLinea.Append("RTFSA_CON_APORTE" + sSeparador);
					sbLinea.Append("RTFSSAC_SIN_APORTE" + sSeparador);
					sbLinea.Append("RTFSAC_CONTINGENTE" + sSeparador);
					sbLinea.Append("OBS" + sSeparador);

					// The header is written even when the query returns no rows.
					prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
					//++++++++++ REALIZO CONSULTA  +++++++++++++++++++++++++ //


					using (IDbCommand cmdTransaccionFuente = Motor.CrearCommand(cnBD)) {

						bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");

						// The inner DISTINCT select yields one row per liquidation line with three
						// FLOAT columns from the alias function, each keyed by alias code,
						// concept, vinculacion and nomina. The outer select sums those per
						// employee, concept and third party.
						cmdTransaccionFuente.CommandText =
						@"SELECT 
                         NUMVINCULACION,
                         AREA,
                         ESQUEMAS,
                         NUMDOCUMENTO,
                         NOMBRE1,
                         NOMBRE2,
                         APELLIDO1,
                         APELLIDO2,
                         CODCONCEPTO,
                         CONCEPTO,
                         NIT,
                         TERCERO,
                         CAST(SUM(VALOR_APORTE) AS FLOAT) VALOR_APORTE,
                         CAST(SUM(RTFSA_CON_APORTE) AS FLOAT) RTFSA_CON_APORTE,
                         CAST(SUM(RTFSSAC_SIN_APORTE) AS FLOAT) RTFSSAC_SIN_APORTE,
                         CAST(SUM(RTFSAC_CONTINGENTE) AS FLOAT) RTFSAC_CONTINGENTE,
                         OBS
                         FROM (SELECT DISTINCT
                         LQ.NUMVINCULACION,
                         AR.AREA AREA,
                         ES.ESQUEMA AS ESQUEMAS,
                         EM.NUMDOCUMENTO,
                         EM.NOMBRE1,
                         EM.NOMBRE2,
                         EM.APELLIDO1,
                         EM.APELLIDO2,
                         LQ.CODCONCEPTO,
                         CO.CONCEPTO,
                         TER.NIT,
                         TER.TERCERO,
                         CAST(LQ.VALOR AS FLOAT) VALOR_APORTE,
                         CAST(" + Motor.Sql.Owner() + "ALIASNUMEROCONCEPTO_FRTH('RETENCONTCONCEPTCB',LQ.CODCONCEPTO,LQ.NUMVINCULACION,LQ.CODNOMINA) AS FLOAT) RTFSA_CON_APORTE," +
						" CAST(" + Motor.Sql.Owner() + "ALIASNUMEROCONCEPTO_FRTH('RETENCONTCONCEPTSB',LQ.CODCONCEPTO,LQ.NUMVINCULACION,LQ.CODNOMINA) AS FLOAT) RTFSSAC_SIN_APORTE," +
						" CAST(" + Motor.Sql.Owner() + "ALIASNUMEROCONCEPTO_FRTH('RETENCONTCONCEPTVA',LQ.CODCONCEPTO,LQ.NUMVINCULACION,LQ.CODNOMINA) AS FLOAT) RTFSAC_CONTINGENTE," +

						@" NP.OBS
                         
                         FROM LIQUIDACION_TCL LQ  
                         INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = LQ.CODEMPLEADO 
                         INNER JOIN CONCEPTO_TCL CO ON CO.CODCONCEPTO = LQ.CODCONCEPTO 
                         INNER JOIN TERCEROS_TCL TER ON TER.CODTERCERO = LQ.CODTERCERO  
                         INNER JOIN VINCULACIONDET_TPP DE ON DE.NUMVINCULACION = LQ.NUMVINCULACION AND DE.VINCULACIONDET = LQ.VINCULACIONDET 
                         INNER JOIN ESQUEMA_TCL ES ON ES.CODESQUEMA = DE.CODESQUEMA" +

						@" INNER JOIN AREA_TPP AR ON AR.CODAREA = DE.CODAREA 
                         INNER JOIN ESQUEMAGRUPODET_TCL ESQ ON ESQ.CODESQUEMA = ES.CODESQUEMA 
                         LEFT JOIN (SELECT COUNT(*) CANTIDAD ,CODSALIDA,CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO IN ('RETENCONTCONCEPTCB','RETENCONTCONCEPTSB','RETENCONTCONCEPTVA') GROUP BY CODSALIDA,CODENTRADA ) CAN ON  CAN.CODENTRADA = LQ.CODCONCEPTO 
                         LEFT JOIN NOVPERIODICA_TCL NP ON LQ.NUMVINCULACION = NP.NUMVINCULACION AND LQ.CODCONCEPTO = NP.CODCONCEPTO AND NP.ESTADO = 'R' AND(LQ.FECHAINI <= NP.FECHAFIN OR NP.FECHAFIN IS NULL)
                         

                         WHERE  

                         LQ.CODNOMINA = " + Motor.CrearParam(cmdTransaccionFuente, "codNomina") +
						" AND ESQ.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdTransaccionFuente, "Esquemas") +
						" AND LQ.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO IN ('RETENCONTCONCEPTCB','RETENCONTCONCEPTSB','RETENCONTCONCEPTVA')) " +
						" AND EXISTS(SELECT 'X' FROM GRUPOPROCEDENCIADET_TCL P WHERE P.CODPROCEDENCIA = LQ.CODPROCEDENCIA AND P.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmdTransaccionFuente, "Procedencias") +
						" ) ";

						// The cost center is the assigned one when present, else
						// DE.CODCENTROCOSTO, matched as a prefix with the parameter plus '%', so
						// "01" matches "0105". An Area of 99 disables the area filter, and the
						// employee range is inclusive at both ends.
						cmdTransaccionFuente.CommandText += " AND(CASE WHEN DE.CODCENTROCOSTOENCARGO IS NULL THEN DE.CODCENTROCOSTO ELSE DE.CODCENTROCOSTOENCARGO END) " +
						" LIKE " + Motor.CrearParam(cmdTransaccionFuente, "CentroCosto") + " " + Motor.Sql.Concat() + " '%'" +
						" AND DE.CODAREA = (CASE WHEN " + Motor.CrearParam(cmdTransaccionFuente, "Area") + @" = 99 
                            THEN DE.CODAREA 
                            ELSE " + Motor.Sql.ConvNumber(Motor.NombreParam("Area")) + " END)" +
						" AND lQ.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmdTransaccionFuente, "CodEmpleadoIni") + " AND " + Motor.CrearParam(cmdTransaccionFuente, "CodEmpleadoFin");

						// Rows whose concept found no match in the LEFT JOIN count subquery get a
						// null CANTIDAD, so this line drops them.
						cmdTransaccionFuente.CommandText += " AND CAN.CANTIDAD IS NOT NULL ";

						// Closes subquery A. OBS is part of the grouping, so different
						// observations for the same employee and concept come out as separate
						// lines.
						cmdTransaccionFuente.CommandText +=				@" ) A
                         GROUP BY NUMVINCULACION,
                         AREA,
                         ESQUEMAS,
                         NUMDOCUMENTO,
                         NOMBRE1,
                         NOMBRE2,
                         APELLIDO1,
                         APELLIDO2,
                         CODCONCEPTO,
                         CONCEPTO,
                         NIT,
                         TERCERO,
                         OBS
                         ORDER BY  
                         NUMDOCUMENTO,  
                         CODCONCEPTO,  
                         NIT";

						//Se obtienen los parámetros desde el XML
						Motor.ValorParam(cmdTransaccionFuente, "Esquemas", ResultadoParametro(0));
						// Params are taken by position: 0 Esquemas, 1 Procedencias, 2 CentroCosto,
						// 3 Area, 4 and 5 the employee range, 6 codNomina. The XML must list them
						// in that order, and each call parses the XML again.
						Motor.ValorParam(cmdTransaccionFuente, "Procedencias", ResultadoParametro(1));
						Motor.ValorParam(cmdTransaccionFuente, "CentroCosto", ResultadoParametro(2));
						Motor.ValorParam(cmdTransaccionFuente, "Area", ResultadoParametro(3));
						Motor.ValorParam(cmdTransaccionFuente, "CodEmpleadoIni", ResultadoParametro(4).ToString());
						Motor.ValorParam(cmdTransaccionFuente, "CodEmpleadoFin", ResultadoParametro(5));
						Motor.ValorParam(cmdTransaccionFuente, "codNomina", ResultadoParametro(6));

						// ADO.NET measures CommandTimeout in seconds.
						cmdTransaccionFuente.CommandTimeout = 10000;
						using (IDataReader dr = cmdTransaccionFuente.ExecuteReader()) {
							while (dr.Read()) {
								// The builder is shared with the header, so it is cleared before
								// each row.
								sbLinea.Clear();
								// The status is refreshed on the first row and every 500th, e.g.
								// rows 1, 500 and 1000.
								dContador++;

								//Validacion para mostrar el conteo de los registros al usuario final
								if (dContador == 1 || dContador % 500 == 0)
									bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + dContador.ToString());

								
								// Columns follow the header order; a DBNull becomes an empty
								// string, which leaves an empty field between separators.
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("NUMVINCULACION")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("AREA")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("ESQUEMAS")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("NUMDOCUMENTO")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("NOMBRE1")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("NOMBRE2")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("APELLIDO1")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("APELLIDO2")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("CODCONCEPTO")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("CONCEPTO")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("NIT")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("TERCERO")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("VALOR_APORTE")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("RTFSA_CON_APORTE")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("RTFSSAC_SIN_APORTE")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("RTFSAC_CONTINGENTE")).ToString() + sSeparador);
								sbLinea.Append(dr.GetValue(dr.GetOrdinal("OBS")).ToString() + sSeparador);

								// The helper returns a builder, which replaces sbLinea before the
								// line is written.
								if (bCterEspeciales)
									sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
								prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
							}//WHILE DATA READER

						}//USING DATAREADER
					}//USING COMMAND
					// With no rows, the file is neither finished nor attached, yet the request is
					// still marked Terminado below.
					if (dContador > 0) {
						prcHerramientas.TerminarGeneracionArchivo();

						// The comparison ignores case; any Formato other than XLSX produces the
						// CSV attachment.
						if (sFormato.ToUpper() == "XLSX")
						{
							char chrSeparador = Char.Parse(sSeparador);

							string sRutaArchivo = null;
							// Turns the written text into a workbook, splitting on the separator,
							// with a sheet named "Datos", and returns the path that gets attached.
							sRutaArchivo = prcHerramientas.TextToExcel(chrSeparador, Nombre, "Datos");
							prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sRutaArchivo);
						}
						else
						{
							prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");
						}
					}
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				}//USING CONNECTION


			} catch (Exception ex) {
				// Logs the exception, then stores its full text as the status message.
				UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
			}//CATCH
			finally {
				// Closes the connection held in the field if it is still open at this point.
				if (this.cnBD != null && this.cnBD.State == ConnectionState.Open)
					this.cnBD.Close();
			}
		}

		/// <summary>
		/// Inicializa
		/// </summary>
		public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
			sParamXML = ParamXML;
			this.CodPeticion = pCodPeticion;
			bCterEspeciales = CterEspeciales;
			bArchivoBase = ArchivoBase;

			// Recreates the request helper on this instance's Motor.
			bdPeticion = new PeticionBD(this.Motor);
			// The same XML is later read node by node in ResultadoParametro; here it only supplies
			// Formato.
			oPeticionReporte = (PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(PeticionReporte), ParamXML);
			// Sets "Iniciando..." here; Ejecutar sets it again when it starts.
			this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

		}

		/// <summary> Obtiene los parámetros definidos en el XML de la petición y los convierte a su tipo correspondiente. </summary>
		/// <param name="iIndex"> Index del parámetro en la colección </param>
		private object ResultadoParametro(int iIndex) {
			decimal CodParam;
			object oValParametro;
			string sDatoParamentro;

			XmlDocument docXML = new XmlDocument();
			// The whole request XML is loaded again on every call, once per parameter.
			docXML.LoadXml(sParamXML);

			// Uses the first PeticionReporte element. An index beyond the number of Param nodes
			// gives a null node, and the next read then throws.
			XmlNode rootNode = docXML.GetElementsByTagName("PeticionReporte")[0];

			XmlNode oParams = rootNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

			// Cod must parse as a decimal, or decimal.Parse throws.
			CodParam = decimal.Parse(oParams.SelectSingleNode("Cod").InnerText);
			sDatoParamentro = oParams.SelectSingleNode("TipoDato").InnerText.ToString();

			// Type "F" values must match "yyyy/MM/dd" exactly and become DateTime; any other type
			// is returned as raw text, and the database converts it.
			if (sDatoParamentro == "F")
				oValParametro = DateTime.ParseExact(oParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				oValParametro = oParams.SelectSingleNode("Valor").InnerText.ToString();
			return oValParametro;
		}

		/// <summary>
		/// Incrementa el contador cuando cambia el empleado
		/// </summary>
		public void ConteoPorEmpleado(decimal EmpleadoActual) {
			// Counts changes of employee between calls: values 5, 5, 7, 5 add 3. Because the
			// previous value starts at 0, a first call with 0 adds nothing.
			if (dEmpleadoAnterior != EmpleadoActual) {
				dEmpleadoAnterior = EmpleadoActual;
				dContador++;
			}
		}
	}//CLASS
}//NAMESPACE
