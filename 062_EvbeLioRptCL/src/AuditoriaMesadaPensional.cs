/*
 * Builds a comma-separated text report of changes to pension payments (previous and current
 * amount) read from a log table. Inicializar has to run first: it stores the request's XML
 * parameters, request code and flags, and marks the request as in process. Ejecutar then writes a
 * header line, runs the filtered query and writes one line per row, all through the shared
 * HerramientasReportes instance. Finally it stores the file under the request code and marks the
 * request finished, or marks it as failed with the exception text.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Data.SqlTypes;
using System.Xml;
using System.Text;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
	public class AuditoriaMesadaPensional : BaseBD , IArchivosPLanos 
	{
		private HerramientasReportes prcHerramientas;
		/// <summary>
		/// Shared by the using block and the finally clause in Ejecutar, so the connection is
		/// closed however the method exits.
		/// </summary>
		private IDbConnection cnBD;
		private PeticionBD bdPeticion;
		private UtilHG funcion;
		private long CodPeticion ;
		private bool bCterEspeciales;
		private bool bArchivoBase;

		private string sParamXML = "";
		public AuditoriaMesadaPensional(Motor MotorBD) : base(MotorBD)
		{
			prcHerramientas = new HerramientasReportes(this.Motor);
			bdPeticion = new PeticionBD(this.Motor);
			funcion = new UtilHG();
		}

		/// <summary>
		/// Ignores its argument and runs the same work as the parameterless overload.
		/// </summary>
		public void Ejecutar(object o)
		{
			this.Ejecutar();
		}

		public void Ejecutar()
		{
			const string sNomRpt = "AuditoriaMesadasPensionales";
			const string sTipoRpt = "AuditoriaMesadasPensionales";
			const char cSepara = ',';
			StringBuilder sLinea = new StringBuilder();

			try
			{            
				using (cnBD = Motor.CrearConnection())
				{
					cnBD.Open();
					// Must run before any EscribirLinea call, and is matched by
					// TerminarGeneracionArchivo after the connection block.
					prcHerramientas.inicializarGeneracionArchivo(sNomRpt, sTipoRpt, bArchivoBase);
					
					string resultado = "";
					using (IDbCommand cmdEncabezado = Motor.CrearCommand())
					{
						// The header comes back as one concatenated column named Encabezado, so it
						// passes through the same write path as data rows.
						cmdEncabezado.CommandText = "SELECT 'TIDO_DOCUMENTO,' || 'NUMERO_DOCUMENTO,' || 'NOMBRE_PENSIONADO,'" +
							                        " || 'VALOR_MESADA_ANTERIOR,' || 'VALOR_MESADA_ACTUAL,' || 'FECHA_DE_MODICIACION,'" +
							                        " || 'USUARIO'  Encabezado FROM DUAL";
						cmdEncabezado.Connection = cnBD;
						using (IDataReader drEncabezado = cmdEncabezado.ExecuteReader())
						{
							while (drEncabezado.Read())
							{
								// If the header text contains ERROR, resultado blocks the data
								// query below, but the header line is still written.
								if(drEncabezado["Encabezado"].ToString().IndexOf("ERROR") != -1)
								{
									resultado = "ERROR";
								}
								sLinea.Clear();

								sLinea.Append(drEncabezado["Encabezado"]);
								if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea); 
								prcHerramientas.GenerarNodoGuia(drEncabezado);
								prcHerramientas.EscribirLinea(sLinea, true, false, 0);
							}
						}
					}

					if (resultado != "ERROR")
					{
						using (IDbCommand cmdDatos = Motor.CrearCommand())
						{
							#region consulta

					        // A row needs matches in every joined table. The name joins first
					        // name, second name (with its space only when not null) and both
					        // surnames. Rows whose extracted previous amount is the text '0.0' are
					        // left out.
					        cmdDatos.CommandText = @"
                                SELECT 
                                    VD.NUMVINCULACION,
                                    TD.TIPODOCUMENTO,
                                    E.NUMDOCUMENTO,
                                    TRIM(
                                        TRIM(COALESCE(E.NOMBRE1, '')) ||
                                        CASE WHEN E.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(E.NOMBRE2, '')) ELSE '' END || ' ' ||
                                        TRIM(COALESCE(E.APELLIDO1, '')) || ' ' ||
                                        TRIM(COALESCE(E.APELLIDO2, ''))
                                    ) AS NOMBRE_DOCENTE,
                                    EXTRAERVALORJSON_FH(VL.MENSAJE,'MesadaAnterior') vlrMesadAnterior,
                                    EXTRAERVALORJSON_FH(VL.MENSAJE,'Mesada') vlrMesadActual,
                                    VL.FECHA,
                                    VL.USUARIO
                                FROM VINDETLOG_TPP VL
                                INNER JOIN PENSIONADO_TPP PN ON VL.NUMVINCULACION = PN.NUMVINCULACION
                                INNER JOIN VINCULACIONDET_TPP VD ON VL.NUMVINCULACION = VD.NUMVINCULACION
                                INNER JOIN EMPLEADO_TPP E ON PN.CODEMPLEADO = E.CODEMPLEADO
                                INNER JOIN TIPODOCUMENTO_TPP TD ON E.CODTIPODOCUMENTO = TD.CODTIPODOCUMENTO
                                WHERE VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdDatos, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND VD.NUMVINCULACION BETWEEN " + Motor.CrearParam(cmdDatos, "VinculacionInicial") + @" AND " + Motor.CrearParam(cmdDatos, "VinculacionFinal") + @"
                                AND VD.FECHAINI BETWEEN " + Motor.CrearParam(cmdDatos, "FechaIni") + @" AND " + Motor.CrearParam(cmdDatos, "FechaFin") + @" AND EXTRAERVALORJSON_FH(VL.MENSAJE,'MesadaAnterior') != '0.0'";
					        // Parameters are read by position in the XML: 0 is the cost center, 1
					        // and 2 are the linkage-number range, 3 and 4 are the start-date
					        // range.
					        Motor.ValorParam(cmdDatos, "CentroCosto", ResultadoParametro(0)); 
					        Motor.ValorParam(cmdDatos, "VinculacionInicial", ResultadoParametro(1));
					        Motor.ValorParam(cmdDatos, "VinculacionFinal", ResultadoParametro(2));
					        Motor.ValorParam(cmdDatos, "FechaIni", ResultadoParametro(3));
					        Motor.ValorParam(cmdDatos, "FechaFin", ResultadoParametro(4));	

							#endregion
							cmdDatos.Connection = cnBD;
							using (IDataReader drDatos = cmdDatos.ExecuteReader())
							{
								while (drDatos.Read())
								{
							 
									sLinea.Clear();
									
									// Each field is followed by the separator except USUARIO, the
									// last one. This keeps seven columns in line with the header.
									sLinea.Append(drDatos["TIPODOCUMENTO"]?.ToString() + cSepara);
									sLinea.Append(drDatos["NUMDOCUMENTO"]?.ToString() + cSepara);
									sLinea.Append(drDatos["NOMBRE_DOCENTE"]?.ToString() + cSepara);
									sLinea.Append(drDatos["vlrMesadAnterior"]?.ToString() + cSepara);
									sLinea.Append(drDatos["vlrMesadActual"]?.ToString() + cSepara);
									sLinea.Append(drDatos["FECHA"]?.ToString() + cSepara);
									sLinea.Append(drDatos["USUARIO"]);
									
							
									if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
									prcHerramientas.GenerarNodoGuia(drDatos);
									prcHerramientas.EscribirLinea(sLinea, true, false, 0);
								}
							}
						}
					}
				}
				

				// Runs after the connection is disposed. An exception here is also caught and
				// turns the request state to Error.
				prcHerramientas.TerminarGeneracionArchivo();
				prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
			}
			catch (Exception ex)
			{
				// The full exception text, including its stack trace, is saved as the request's
				// state message.
				UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
			}
			finally
			{
				if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
			}
		}        
		public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
		{
			sParamXML = ParamXML; 
			CodPeticion = pCodPeticion;
			CterEspeciales = CterEspeciales;
			ArchivoBase = ArchivoBase;
			bCterEspeciales = CterEspeciales;
			bArchivoBase = ArchivoBase;

			// Replaces the PeticionBD created in the constructor before marking the request as in
			// process.
			bdPeticion = new PeticionBD(this.Motor);
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
			
		}

		/// <summary>
		/// Parses sParamXML on every call, five times per run. It takes the first PeticionReporte
		/// element and the Param at iIndex under Params. If a node is missing or Cod is not a
		/// number, it throws, and Ejecutar records that as an Error state.
		/// </summary>
		private object ResultadoParametro(int iIndex)
		{
			decimal pCodCampo;

			object pValor;
			string sTipoDato;

			XmlDocument dXml = new XmlDocument();
			dXml.XmlResolver = null;
			dXml.LoadXml(sParamXML);
			XmlNode nPeticion = dXml.GetElementsByTagName("PeticionReporte")[0];
			XmlNode nParam = nPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
			pCodCampo = decimal.Parse(nParam.SelectSingleNode("Cod").InnerText);
			sTipoDato = nParam.SelectSingleNode("TipoDato").InnerText.ToString();
			// Type F values are parsed as dates in year/month/day form with slashes. Every other
			// type is returned as the raw text.
			if (sTipoDato == "F")
				pValor = DateTime.ParseExact(nParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				pValor = nParam.SelectSingleNode("Valor").InnerText.ToString();

			return pValor;
		}


	}




}
