/*
 * Imports position-to-dependency assignments from a delimited text file attached to a request,
 * reporting progress and a per-line log back to that request. Inicializar must run first: it
 * stores the file, separator and request, marks the request as started and downloads the file to
 * disk. Ejecutar then wraps EjecutarImportarDependencia in start and end audit entries. That
 * method reads the file twice, once to count non-empty lines and once to process each line with
 * bProcesarLineaSPImportarDependencia. The per-line method parses fields into instance fields,
 * validates them against the database, then inserts or updates. It reports through the shared
 * sRespuesta field, which ConvertirFecha also writes.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.EO.BD;
using EvbeLio.AH.BD;
using EVROLIN.HG.Proceso;
using System.IO;
using EvbeLio.EO.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.EO.Proceso
{
	/// <summary>
	/// Instances keep per-line parse results in fields, so one instance handles one import at a
	/// time and each line overwrites the previous line's values.
	/// </summary>
	public class ImportarCargoDependenciaPrc
	{
		private EVROLIN.HG.BD.Motor Motor;
		private Int64 CodArchivo;
		private Int64 Peticion;
		/// <summary>
		/// Message for the current line. It is cleared at each line start, set by validation, by
		/// ConvertirFecha on a bad date, or by a caught exception, then written to the log.
		/// </summary>
		String sRespuesta;
		private String ArchivoDescargado;
		String Separador;
		String Accion;
		
		decimal dOcurrenciaCargo;
		decimal dCodDedicacionLaboral;
		/// <summary>
		/// "I" or "U" from the line's first field. It selects insert or update rules and the final
		/// success message.
		/// </summary>
		String sInsertarOActualizar;
		
		/// <summary>
		/// Parsed line values shared between validation and the final insert or update call; the
		/// object-typed ones hold DBNull.Value when a field is empty.
		/// </summary>
		String sCodDependencia;
		String sCodCargoEmpresa;
		DateTime dtFechaIni;
		object oFechafin;
		object oObs;
		object oCodActoAdministrativo; 
		object oActoAdministrativoFecha;
		object oActoAdministrativoNumero;

		public ImportarCargoDependenciaPrc(EVROLIN.HG.BD.Motor Motor)
		{
			this.Motor = Motor;
		}   
		
		/// <summary>
		/// Must be called before Ejecutar, since ArchivoDescargado, Separador, Peticion and Accion
		/// are all set here.
		/// </summary>
		public void Inicializar(Int64 CodArchivo,String Separador, Int64 Peticion, String Accion)
		{
			this.CodArchivo = CodArchivo;
			this.Separador = Separador;
			this.Peticion = Peticion;
			this.Accion = Accion;
			
			// Download folder is an Archivos folder under the application base directory.
			String UbicacionReportes = AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar.ToString() +  
							    "Archivos" 
								+ Path.DirectorySeparatorChar.ToString();	

			using(EVROLIN.HG.BD.PeticionBD oDatos = new EVROLIN.HG.BD.PeticionBD(Motor))
			{
				// The request goes to Proceso with "Iniciando..." before the download, so a
				// failing download leaves it in that state.
				oDatos.CambiarEstado(this.Peticion,EVROLIN.HG.BD.enumPeticionEstado.Proceso,"Iniciando...");
			}

						
			using(EVROLIN.HG.BD.ArchivoBD oDatos = new EVROLIN.HG.BD.ArchivoBD(Motor))
			{
				ArchivoDescargado = oDatos.DescargarArchivoDisco(this.CodArchivo, UbicacionReportes);
			}
		}
	
		/// <summary>
		/// If the import throws, the exception propagates and the closing audit entry is not
		/// written.
		/// </summary>
		public void Ejecutar()
		{
			
			String strLogAuditoria = "";
			strLogAuditoria = String.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}",Peticion,"IMPARCHIVO","Cargo Dependencia");
			Motor.Auditoria.Pista("IMP","Importacion","E",strLogAuditoria);
			
			EjecutarImportarDependencia(ArchivoDescargado,Separador,this.Accion); 
			
			strLogAuditoria = String.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}",Peticion,"IMPARCHIVO","Cargo Dependencia");
			Motor.Auditoria.Pista("IMP","Importacion","E",strLogAuditoria);
		}

		/// <summary>
		/// Runs the file through two passes and stores the resulting log on the request. sCaso is
		/// forwarded to each line but the action actually used comes from each line's first field.
		/// </summary>
		public void EjecutarImportarDependencia(String sArchivo, String sSeparador, String sCaso)
		{
			FileStream oFileStream;
			FileStream oFileStreamLectura;
			StreamReader oStreamReader;
			StreamWriter oStreamWriterLogCargue;
			MemoryStream oMemoryStream = null;
			
			String sLinea, sLineaConteoLog;
			int iContador = 0;
			int iContadorError = 0;
			int iContadorExito = 0;

			oFileStream = File.OpenRead(sArchivo);
			oMemoryStream = new MemoryStream();
			// The log is built in memory and later saved on the request as a TXT file rather than
			// written to disk.
			oStreamWriterLogCargue = new StreamWriter(oMemoryStream); 
			

			// First pass only counts non-empty lines so the second pass can recognise the last
			// line with data.
			int iTotalLineasArchivoConDatos = 0;
			System.IO.StreamReader objArchivo = new System.IO.StreamReader(oFileStream);
			while (objArchivo.Peek() > -1) 
			{
				sLinea = objArchivo.ReadLine();
				if (sLinea != "")
				{
					iTotalLineasArchivoConDatos = iTotalLineasArchivoConDatos + 1;
				}
			}

			
			// Second pass opens the file again from the start for processing.
			oFileStreamLectura = File.OpenRead(sArchivo);
			oStreamReader = new StreamReader(oFileStreamLectura);

			int iLineaConDatos = 0;
			while (oStreamReader.Peek() > -1) 
			{
				sRespuesta= "";
				// iContador counts every line, empty ones included, and is the number used in log
				// entries and the summary.
				iContador = iContador + 1;
				sLinea = oStreamReader.ReadLine();

				if (sLinea != "")
				{
					iLineaConDatos = iLineaConDatos + 1;
					
					// With three non-empty lines, only the third loses a trailing control character, if any.
					if (iTotalLineasArchivoConDatos == iLineaConDatos && char.IsControl(sLinea[sLinea.Length - 1]))
					{
						sLinea = sLinea.Remove(sLinea.Length - 1); //Esto se hace porque a la última línea del archivo le viene un enter...hay que removerlo para poder procesar completo el texto
					}

					// Removes any embedded line feed left in the text before splitting.
					sLinea = sLinea.Replace("\n","");
					
					using(EVROLIN.HG.BD.PeticionBD oDatos = new EVROLIN.HG.BD.PeticionBD(Motor))
					{
						// Status is updated for each processed line so the request shows progress,
						// with one database write per line.
						oDatos.CambiarEstado(Peticion,EVROLIN.HG.BD.enumPeticionEstado.Proceso,"Procesando línea:"+iContador.ToString());
					}
					
					
					// Success and failure both log the line's sRespuesta; only the counters
					// differ.
					if( bProcesarLineaSPImportarDependencia(sLinea, sSeparador, sCaso, Decimal.Parse(iContador.ToString())))
					{
						iContadorExito = iContadorExito + 1;
						sLineaConteoLog = "Linea " + iContador.ToString() + ": " + sRespuesta;
						oStreamWriterLogCargue.WriteLine(sLineaConteoLog);
					}
					else
					{
						sLineaConteoLog = "Linea " + iContador.ToString() + ": " + sRespuesta;
						oStreamWriterLogCargue.WriteLine(sLineaConteoLog);
						iContadorError = iContadorError + 1;
					}
				}
				else
				{
					// An empty line is logged as having no data and counted as rejected.
					sLineaConteoLog = "Linea " + iContador.ToString() + ": no contiene datos";
					oStreamWriterLogCargue.WriteLine(sLineaConteoLog);
					iContadorError = iContadorError + 1;
				}
			}
			oStreamReader.Close();
			// Example: lines "A", "", "B" where A imports and B fails give Procesados 3,
			// Importados 1 and Rechazados 2.
			sLineaConteoLog = "Número registros Procesados:" + iContador.ToString() + " Número registros Importados:" + iContadorExito.ToString() + " Número registros Rechachazados:" + iContadorError.ToString();
			oStreamWriterLogCargue.WriteLine(sLineaConteoLog);
			// Flush pushes buffered text into the MemoryStream before its Length is read and its
			// contents are stored.
			oStreamWriterLogCargue.Flush();
			
			using(EVROLIN.HG.BD.PeticionBD oDatos = new EVROLIN.HG.BD.PeticionBD(Motor))
			{
			
				if (oMemoryStream.Length != 0)
				{
					oDatos.CambiarEstado(Peticion,EVROLIN.HG.BD.enumPeticionEstado.Proceso,"Insertando Archivo");

					using(EVROLIN.HG.Proceso.HerramientasReportes oHerramientasReportes = new EVROLIN.HG.Proceso.HerramientasReportes(Motor) )
					{
						
						// Saves the in-memory log as the request's TXT result file.
						oHerramientasReportes.InsertarArchivo(Peticion, oMemoryStream, "TXT");		
					}

					oDatos.CambiarEstado(Peticion,EVROLIN.HG.BD.enumPeticionEstado.Terminado,"Archivo Procesado");
				}
				else
				{
					oDatos.CambiarEstado(Peticion,EVROLIN.HG.BD.enumPeticionEstado.Terminado,"Archivo Procesado(Sin Datos)");
				}
			}
			// Closing the writer also closes the MemoryStream, so this must stay after
			// InsertarArchivo has used it.
			oStreamWriterLogCargue.Close();
			oFileStream.Close();
			
		}//Fin EjecutarImportarDependencia 
		

		/// <summary>
		/// Returns true after a successful insert or update. On any validation failure it sets
		/// sRespuesta and returns false, and it also catches exceptions, turning them into false
		/// with the exception message.
		/// </summary>
		public bool bProcesarLineaSPImportarDependencia(String sLinea, String sSeparador, String sCaso, decimal dLinea)
		{
			String sCampo = "";
			String[] lsFila;
			int iCampo;
			object oConsecutivoOcurrenciaCargo = DBNull.Value;
			object oFechaIni = DBNull.Value;
			object oDedicacionLaboral = DBNull.Value;

			try
			{
				// Each character of sSeparador acts as a separator on its own.
				lsFila = sLinea.Split(sSeparador.ToCharArray());
				iCampo = lsFila.GetUpperBound(0);

				// Upper bound 10 means exactly 11 fields: action, dependency, position,
				// occurrence, start date, end date, note, act code, act date, act number and
				// dedication code.
				if (iCampo != 10)
				{
					sRespuesta = "La línea del archivo no tiene los campos requeridos.";
					return false;
				}

				sCampo = lsFila[0].ToString();
				// Only upper-case "I" or "U" pass here, so a lower-case action is rejected even
				// though later comparisons ignore case.
				if (!String.IsNullOrWhiteSpace(sCampo) && (sCampo.Equals("I") || sCampo.Equals("U")))
				{
					sInsertarOActualizar = sCampo;
				}
				else
				{
					sRespuesta = "La acción indicada no es válida, deber ser 'I': para insertar o 'U': para actualizar";
					return false;
				}


				
				//Código dependencia
				sCampo = lsFila[1].ToString();
				if (sCampo == "")
				{
					sRespuesta = "Código de dependencia NO válido";
					return false;
				}
				else if(!ExisteDependencia(sCampo))
				{
					// This branch is reached when ExisteDependencia returns false. The code is
					// then accepted only if EstaActivo returns true; when ExisteDependencia
					// returns true the line is rejected.
					using(EOProceso.EstructuraPrc oEstructuraPrc = new EOProceso.EstructuraPrc(Motor))
					{
						if(oEstructuraPrc.EstaActivo(sCampo))
						{
							sCodDependencia = sCampo;
						}
						else
						{
							sRespuesta  = "La dependencia "+sCampo+" se encuentra inactiva";
							return false;
						}
					}
				}
				else
				{
					sRespuesta = "Código de dependencia NO válido";
					return false;
				}
				
				
				//Cargo empresa
				sCampo = lsFila[2].ToString();
				if (sCampo == "")
				{
					sRespuesta = "Cargo empresa NO válido";
					return false;
				}
				else if(ExisteCargo(sCampo)) 
				{
					sCodCargoEmpresa = sCampo;
				}
				else
				{
					sRespuesta = "Cargo empresa NO válido";
					return false;
				}


				// Existence is checked with consecutive 0. "I" is rejected when the pair exists,
				// and "U" when it does not.
				if (ExisteCargoDependencia(sCodDependencia, sCodCargoEmpresa, 0))
				{
					if(sInsertarOActualizar.Equals("I"))
					{
						sRespuesta = "El cargo dependencia ya existe";
						return false;
					}
				}
				else
				{
					if(sInsertarOActualizar.Equals("U"))
					{
						sRespuesta = "El cargo dependencia no existe"; 
						return false;
					}
				}
				
				//Ocurrencia
				sCampo = lsFila[3].ToString();
				if (sCampo != "")
				{
					if(!Validar.EsNumero(sCampo))
					{
						sRespuesta = "Ocurrencia NO válida";
						return false;
					}
					// Stored both as a decimal for insert and boxed for update. For "U" an empty
					// field leaves the boxed value as DBNull.
					oConsecutivoOcurrenciaCargo = dOcurrenciaCargo = Decimal.Parse(sCampo);
				}
				else
				{
					if(sInsertarOActualizar.Equals("I"))
					{
						sRespuesta = "Ocurrencia NO válida";
						return false;
					}
				}


				
				//Fecha inicio
				sCampo = lsFila[4].ToString();
				dtFechaIni = ConvertirFecha(sCampo, "Fecha Inicial");
				// Clears any message ConvertirFecha just set, so a bad start date on "U" becomes
				// DBNull instead of failing the later end-date check.
				sRespuesta = String.Empty;
				// ConvertirFecha returns 1 January 1900 on failure, so a year of 1900 or earlier
				// marks an invalid or missing start date.
				if(sInsertarOActualizar.Equals("I") && dtFechaIni.Year <= 1900)
				{
					sRespuesta = "La Fecha Inicial no es válida";
					return false;
				}
				
				//Si es un año mayor a 1900 se toma como fecha válida, en caso contrario se asigna nulo
				if (dtFechaIni.Year > 1900)
					oFechaIni = dtFechaIni;
				else
					oFechaIni = DBNull.Value;
				
				
				//Fecha final
				sCampo = lsFila[5].ToString();
				if (sCampo == "")
				{
					oFechafin = DBNull.Value;
				}
				else
				{
					// Unlike the start date, a non-empty end date that fails to convert rejects
					// the line for both actions, because sRespuesta was cleared above.
					oFechafin = ConvertirFecha(sCampo, "Fecha Final");
					if(sRespuesta != "")
					{
						return false;
					}
				}
				
				
				//Observación
				sCampo = lsFila[6].ToString();
				if (sCampo == "")
				{
					oObs = DBNull.Value;
				}
				else
					oObs = sCampo;
				
				
				//Acto administrativo
				sCampo = lsFila[7].ToString();
				if (sCampo == "")
				{
					oCodActoAdministrativo = DBNull.Value;
				}
				else
					oCodActoAdministrativo = sCampo;
				
				
				//Acto administrativo fecha
				sCampo = lsFila[8].ToString();
				if (sCampo == "")
				{
					oActoAdministrativoFecha = DBNull.Value;
				}
				else
				{
					// A non-empty act date must convert, with the same rule as the end date.
					oActoAdministrativoFecha = ConvertirFecha(sCampo, "Acto Administrativo Fecha no válida");
					if(sRespuesta != "")
					{
						return false;
					}
				}
				
				
				//Acto administrativo número
				sCampo = lsFila[9].ToString();
				// A non-numeric act number makes Decimal.Parse throw, so the catch below rejects
				// the line with the exception message.
				if (sCampo == "")
				{
					oActoAdministrativoNumero = DBNull.Value;
				}
				else
					oActoAdministrativoNumero = Decimal.Parse(sCampo);
				

				//Código dedicación laboral
				sCampo = lsFila[10].ToString();
				
				// For "I" the dedication code is required and must pass Validar.EsNumero; for "U"
				// an empty code leaves DBNull.
				if(sInsertarOActualizar.Equals("I") && (sCampo == "" || !Validar.EsNumero(sCampo)))
				{
					sRespuesta = "Código dedicación laboral NO válido";
					return false;
				}
				
				// A code that parses must also exist in the database, for either action.
				if(Decimal.TryParse(sCampo, out dCodDedicacionLaboral))
				{
					if (ExisteDedicacionLaboral(dCodDedicacionLaboral))
					{
						oDedicacionLaboral = dCodDedicacionLaboral;
					}
					else
					{
						sRespuesta = "Codigo dedicación laboral NO válido";
						return false;
					}
				}
				else
				{
					if(sInsertarOActualizar.Equals("I"))
					{
						sRespuesta = "Codigo dedicación laboral NO válido";
						return false;
					}
				}

				// Setting 1919 defaults to "N". Only "S" requires an active schedule of type 6
				// before writing.
				int bLiquidacionACargas = Motor.LeerConfiguracion(1919, "N") == "S" ? 1 : 0;
				using(EvbeLio.EO.BD.CargoDependenciaBD oDatos = new EvbeLio.EO.BD.CargoDependenciaBD(Motor))
				{
					using (EvbeLio.AH.BD.CronogramaBD oCronograma = new EvbeLio.AH.BD.CronogramaBD(Motor))
					{
						if(bLiquidacionACargas == 1)
						{
							if (oCronograma.ExisteActivo(6))
							{
								// Insert uses the decimal and DateTime values, while update uses
								// the object values, which may be DBNull for fields the line left
								// empty.
								if(sInsertarOActualizar.Equals("I", StringComparison.OrdinalIgnoreCase))
									oDatos.Insertar(sCodDependencia,sCodCargoEmpresa,0,dOcurrenciaCargo,dCodDedicacionLaboral,dtFechaIni,oFechafin,oObs,oCodActoAdministrativo,oActoAdministrativoFecha,oActoAdministrativoNumero);
								else if(sInsertarOActualizar.Equals("U", StringComparison.OrdinalIgnoreCase))
									oDatos.ActualizarSoloValoresValidos(sCodDependencia,sCodCargoEmpresa,0,oConsecutivoOcurrenciaCargo,oDedicacionLaboral,oFechaIni,oFechafin,oObs,oCodActoAdministrativo,oActoAdministrativoFecha,oActoAdministrativoNumero);
							}
							else
							{
								// Thrown inside the try, so the catch records this message for the
								// line and returns false; later lines still run.
								throw new ApplicationException("No existe un cronograma activo para este tipo de Novedad, sus datos no han sido cargados");
							}
						}
						else
						{
							if(sInsertarOActualizar.Equals("I", StringComparison.OrdinalIgnoreCase))
								oDatos.Insertar(sCodDependencia,sCodCargoEmpresa,0,dOcurrenciaCargo,dCodDedicacionLaboral,dtFechaIni,oFechafin,oObs,oCodActoAdministrativo,oActoAdministrativoFecha,oActoAdministrativoNumero);
							else if(sInsertarOActualizar.Equals("U", StringComparison.OrdinalIgnoreCase))
								oDatos.ActualizarSoloValoresValidos(sCodDependencia,sCodCargoEmpresa,0,oConsecutivoOcurrenciaCargo,oDedicacionLaboral,oFechaIni,oFechafin,oObs,oCodActoAdministrativo,oActoAdministrativoFecha,oActoAdministrativoNumero);
						}
					}
				}

				
			}//Fin Try
			
			catch (Exception ex) 
			{
				// Any exception from validation or the data calls ends the line as rejected with
				// its message.
				sRespuesta = ex.Message;
				return false;
			}
			
			// Success message depends on the action; both comparisons ignore case.
			if(sInsertarOActualizar.Equals("I", StringComparison.OrdinalIgnoreCase))
				sRespuesta = "Registro importado";
			else if (sInsertarOActualizar.Equals("U", StringComparison.OrdinalIgnoreCase))
				sRespuesta = "Registro actualizado";

			return true;
		}

		/// <summary>
		/// Reads a date as fixed positions dd?mm?yyyy, where any character may separate the parts.
		/// For example, "05/03/2020" gives day 5, month 3 and year 2020. On any failure it sets
		/// sRespuesta and returns 1 January 1900.
		/// </summary>
		public DateTime ConvertirFecha(String Dato, String Campo)
		{
			int dia = 0;
			int mes = 0;
			int agno = 0;
			
			try
			{
				// A string shorter than ten characters makes Substring throw, which lands in the
				// catch.
				if (Validar.EsNumero(Dato.Substring(0, 2)))
					dia = int.Parse(Dato.Substring(0, 2));

				if (Validar.EsNumero(Dato.Substring(3, 2)))
					mes  = int.Parse(Dato.Substring(3, 2));

				if (Validar.EsNumero(Dato.Substring(6, 4)))
					agno = int.Parse(Dato.Substring(6, 4));

				// A part that Validar.EsNumero rejects stays 0, and DateTime throws for a zero
				// day, month or year, so such dates also reach the catch.
				DateTime mifecha = new DateTime(agno, mes, dia);
				return mifecha;
			}
			catch
			{
				// Callers test sRespuesta after the call, so this message is how they detect the
				// failure.
				sRespuesta = "La fecha de " + Campo + " no es válida";
				return new DateTime(1900,1,1);
			}
		}

		/// <summary>
		/// Returns the data layer's ValidaDependencia result for the code.
		/// </summary>
		public bool ExisteDependencia(String CodDependencia)
		{
			using(EvbeLio.EO.BD.DependenciaBD oDatos = new EvbeLio.EO.BD.DependenciaBD(Motor))
			{
				return oDatos.ValidaDependencia(CodDependencia);
			}
		}

		public bool ExisteCargo(String CodCargo)
		{
			using(EvbeLio.EO.BD.CargoDependenciaBD oDatos = new EvbeLio.EO.BD.CargoDependenciaBD(Motor))
			{
				return oDatos.ValidarCargo(CodCargo);
			}
		}

		/// <summary>
		/// Counts as existing when the selection for the dependency, position and consecutive
		/// yields at least one row.
		/// </summary>
		public bool ExisteCargoDependencia(String CodDependencia, String CodCargoEmpresa, decimal dConsecutivo)
		{
			using (EvbeLio.EO.BD.CargoDependenciaBD oDatos = new EvbeLio.EO.BD.CargoDependenciaBD(Motor))
			{
				oDatos.Seleccionar(CodDependencia, CodCargoEmpresa, dConsecutivo);
				if(oDatos.DataSource != null && oDatos.DataSource.Rows != null && oDatos.DataSource.Rows.Count > 0)
					return true;
				
				return false;
			}
		}

		/// <summary>
		/// Returns the data layer's check of the dedication code.
		/// </summary>
		public bool ExisteDedicacionLaboral(decimal CodDedicacionLaboral)
		{
			using(EvbeLio.EO.BD.CargoDependenciaBD oDatos = new EvbeLio.EO.BD.CargoDependenciaBD(Motor))
			{
				return oDatos.ValidarDedicacionLaboral(CodDedicacionLaboral);
			}
		}

	}//Fin clase
}
