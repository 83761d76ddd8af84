/*
 * Imports dependencia records from a delimited text file attached to a request. Each non-empty
 * line is split and checked field by field against the database, then inserted or updated. A
 * per-line result log is saved back to the request as a TXT file. Callers build the class with a
 * Motor, then call Inicializar, which records the request, separator and action and downloads the
 * file to disk. They then call Ejecutar, for 17-field lines that start with an I/U action, or
 * EjecutarInsertar, for 16-field insert-only lines. The line processors put parsed values into
 * shared instance fields and report each outcome through sRespuesta, which the file loops copy
 * into the log.
 */
namespace EvbeLio.EO.Proceso
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.EO.BD;
    using System;
    using System.IO;

    /// <summary>
    /// Analizar el archivo de Importar Dependencia
    /// </summary>
    public class ImportarDependenciaPrc
    {
        /// <summary>
        /// Passed to every data-access object this class creates, and also used for the audit trail
        /// (Auditoria) and for LeerConfiguracion.
        /// </summary>
        private Motor Motor;
        private long CodArchivo;
        /// <summary>
        /// Request whose state and progress text are updated throughout the run, and to which the
        /// result log is attached at the end.
        /// </summary>
        private long Peticion;

        /// <summary>
        /// Outcome text for the line being processed. The line processors and ConvertirFecha write
        /// it, and the file loops read it after each call to build the log entry. The loops clear
        /// it before every line.
        /// </summary>
        private string sRespuesta;

        /// <summary>
        /// Local path returned by DescargarArchivoDisco in Inicializar; both Ejecutar methods read
        /// it, so Inicializar must run first.
        /// </summary>
        private string ArchivoDescargado;

        /// <summary>
        /// Each character of this string separates fields on its own, because lines are split with
        /// ToCharArray; a two-character value such as ";," splits on either character.
        /// </summary>
        string Separador;
        string Accion;

        #region Campos

        /// <summary>
        /// Typed values handed to DB.Insertar. These fields persist across lines, so one that is
        /// not assigned on the current line keeps the value left by an earlier line.
        /// </summary>
        decimal dNivel;
        decimal dCodDependenciaTipo;
        decimal dCodActoAdministrativo;
        decimal dCodEmpleadoResponsable;
        string sInsertarOActualizar;
        string sCodDependencia;
        string sDependencia;
        string sCodPadre;
        string sEsGrupo;
        string sCodEstructura;
        string sActiva;
        string sObs;
        string sActoAdministrativoNumero;
        string sCodAlterno;
        DateTime dtFechaIni;
        bool bEsObligatorio;

        /// <summary>
        /// Filled per line, with System.DBNull.Value for an empty optional cell, and passed to both
        /// Insertar and ActualizarSoloValoresValidos.
        /// </summary>
        private Object oFechafin;
        private Object oObs;
        private Object oCodActoAdministrativo;
        private Object oActoAdministrativoFecha;
        private Object oActoAdministrativoNumero;
        private Object oCodAlterno;
        private Object oCodEmpleadoResponsable;

        /// <summary>
        /// Values for the update call, which takes objects: mostly raw cell text, with oFechaIni
        /// holding a DateTime or DBNull.Value.
        /// </summary>
        object oDependencia;
        object oCodPadre;
        object oNivel;
        object oEsGrupo;
        object oCodEstructura;
        object oCodDependenciaTipo;
        object oActiva;
        object oFechaIni;

        #endregion

        /// <summary>
        /// Only stores the engine; no request or file is touched until Inicializar is called.
        /// </summary>
        public ImportarDependenciaPrc(Motor Motor)
        {
            this.Motor = Motor;
        }

        /// <summary>
        /// Records the run parameters, marks the request as Proceso, and downloads the stored file
        /// into an "Archivos" folder under the application base directory. It must be called before
        /// Ejecutar or EjecutarInsertar.
        /// </summary>
        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            this.CodArchivo = CodArchivo;
            this.Separador = Separador;
            this.Peticion = Peticion;
            this.Accion = Accion;

            // Destination folder with a trailing separator, handed to DescargarArchivoDisco as the
            // directory in which to write the file.
            string Archivo = AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar + "Archivos" + Path.DirectorySeparatorChar;

            using (PeticionBD DB = new PeticionBD(Motor))
            {
                // The request is already in Proceso with "Iniciando..." when the download starts,
                // so a failed download leaves it in that state.
                DB.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Iniciando...");
            }

            using (ArchivoBD DBArchivo = new ArchivoBD(Motor))
            {
                // The returned path is the one the import loops later open twice with
                // File.OpenRead.
                ArchivoDescargado = DBArchivo.DescargarArchivoDisco(CodArchivo, Archivo);

            }
        }

        /// <summary>
        /// Ejecutar proceso de importacion de Dependencia
        /// </summary>
        public void Ejecutar()
        {
            // Audit entries bracket the import and differ only in their Inicio/Fin prefix. If
            // EjecutarImportarDependencia throws, the Fin entry is never written.
            string sDescr = String.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}",
                                                    this.Peticion,
                                                   "IMPARCHIVO",
                                                   "Dependencia");

            Motor.Auditoria.Pista("IMP", "Importacion", "E", sDescr);

            EjecutarImportarDependencia(ArchivoDescargado, Separador, Accion);

            sDescr = String.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}",
                                                        this.Peticion,
                                                       "IMPARCHIVO",
                                                       "Dependencia");

            Motor.Auditoria.Pista("IMP", "Importacion", "E", sDescr);

        }

        /// <summary>
        /// Ejecutar proceso de importacion (solo insercion) de Dependencia
        /// </summary>
        public void EjecutarInsertar()
        {
            // The audit texts match those of Ejecutar, so the trail does not tell an insert-only
            // run from a mixed run.
            string sDescr = String.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}",
                                                    this.Peticion,
                                                   "IMPARCHIVO",
                                                   "Dependencia");

            Motor.Auditoria.Pista("IMP", "Importacion", "E", sDescr);

            // Insert-only path, with 16-field lines and no action column.
            EjecutarImportarInsertarDependencia(ArchivoDescargado, Separador, Accion);

            sDescr = String.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}",
                                                        this.Peticion,
                                                       "IMPARCHIVO",
                                                       "Dependencia");

            Motor.Auditoria.Pista("IMP", "Importacion", "E", sDescr);

        }

        /// <summary>
        /// Reads the file twice. The first pass counts non-empty lines. The second sends each
        /// non-empty line to bProcesarLineaSPImportarDependencia and writes "Línea n: message" to
        /// an in-memory log, ending with a summary line. The log is then attached to the request
        /// and the request is set to Terminado. Example: a valid line, an empty line and a rejected
        /// line give Procesados 3, Importados 1, Rechazados 2.
        /// </summary>
        public void EjecutarImportarDependencia(string sArchivo, string sSeparador, string sCaso)
        {
            FileStream excelFile;
            StreamReader excelFileReader;
            StreamWriter oStreamWriter;

            MemoryStream memStream = null;

            string sLinea, sLinea1, sLinea2;
            Int32 lineaRegistro = 0;
            Int32 lineaRegistroError = 0;
            Int32 lineaRegistroBien = 0;


            // This handle is consumed by the counting pass and closed only at the end of the
            // method.
            excelFile = System.IO.File.OpenRead(sArchivo);

            //Preparar StreamWriter para guardar el Archivo de salida (log)
            memStream = new MemoryStream();
            // The writer buffers into memStream, so it has to be flushed before memStream's length
            // is read or the stream is handed on.
            oStreamWriter = new StreamWriter(memStream);

            Int32 iContarLineas = 0;
            // Counting pass: iContarLineas ends as the number of non-empty lines, which is how the
            // processing loop recognises the last one.
            StreamReader oStreamCounter = new StreamReader(excelFile);
            string sLinea4 = null;
            while (oStreamCounter.Peek() > -1)
            {
                sLinea4 = oStreamCounter.ReadLine();
                if (sLinea4 != "")
                {
                    iContarLineas++;
                }
            }
            // A second, independent handle makes processing start at the beginning of the file,
            // since the counting reader is already at its end.
            FileStream excelFile1 = System.IO.File.OpenRead(sArchivo);

            excelFileReader = new StreamReader(excelFile1);
            int iContarLineasTemp = 0;
            while (excelFileReader.Peek() > -1)
            {
                sRespuesta = "";

                // Counts every physical line, empty ones included, so log and progress numbers
                // match line numbers in the file.
                lineaRegistro = lineaRegistro + 1;
                sLinea = excelFileReader.ReadLine();
                // Empty lines are not processed but count as rejected with "no contiene datos".
                // Lines holding only spaces are not empty and go to the processor like any other
                // line.
                if (sLinea != "")
                {
                    iContarLineasTemp = iContarLineasTemp + 1;
                    // The last non-empty line loses a trailing control character, if it has one.
                    // The count from the first pass identifies that line, so both loops must skip
                    // empty lines in the same way.
                    if (iContarLineas == iContarLineasTemp && char.IsControl(sLinea[sLinea.Length - 1]))
                        sLinea = sLinea.Remove(sLinea.Length - 1);

                    sLinea = sLinea.Replace("\n", "");

                    // A new PeticionBD is opened for each line to post progress, which shows the
                    // physical line number.
                    using (PeticionBD DB = new PeticionBD(Motor))
                    {
                        DB.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Procesando línea:" + lineaRegistro.ToString());
                    }

                    // True means the row was inserted or updated. Either way sRespuesta holds the
                    // text that is logged for the line.
                    if (bProcesarLineaSPImportarDependencia(sLinea, sSeparador, sCaso, Convert.ToDecimal(lineaRegistro.ToString())))
                    {
                        lineaRegistroBien = lineaRegistroBien + 1;

                        sLinea2 = "Línea " + lineaRegistro.ToString() + ": " + sRespuesta;
                        oStreamWriter.WriteLine(sLinea2);
                    }
                    else
                    {
                        sLinea2 = "Línea " + lineaRegistro.ToString() + ": " + sRespuesta;
                        oStreamWriter.WriteLine(sLinea2);
                        lineaRegistroError = lineaRegistroError + 1;
                    }
                }
                else
                {
                    sLinea2 = "Línea " + lineaRegistro.ToString() + ": no contiene datos";
                    oStreamWriter.WriteLine(sLinea2);
                    lineaRegistroError = lineaRegistroError + 1;
                }
            }

            excelFileReader.Close();

            // Procesados counts every line read, empty ones included, so it always equals
            // Importados plus Rechazados.
            sLinea1 = "Número registros Procesados:" + lineaRegistro.ToString() + " Número registros Importados:" +
                lineaRegistroBien.ToString() + " Número registros Rechachazados:" + lineaRegistroError.ToString();
            oStreamWriter.WriteLine(sLinea1);
            oStreamWriter.Flush();

            using (PeticionBD DB = new PeticionBD(Motor))
            {
                // Request state ends as Terminado after the log is stored, with an intermediate
                // "Insertando Archivo" message.
                if (memStream.Length > 0)
                {
                    DB.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Insertando Archivo");
                    using (HerramientasReportes Herr = new HerramientasReportes(Motor))
                    {
                        // Stores the log bytes against the request with the type "TXT".
                        Herr.InsertarArchivo(Peticion, memStream, "TXT");
                    }

                    DB.CambiarEstado(Peticion, enumPeticionEstado.Terminado, "Archivo Procesado");
                }
                else
                {
                    DB.CambiarEstado(Peticion, enumPeticionEstado.Terminado, "Archivo Procesado(Sin Datos)");
                }
            }

            // The writer is closed only after the log has been inserted. Closing a StreamWriter
            // also closes the memStream underneath it.
            oStreamWriter.Close();
            excelFile.Close();
        }

        public bool bProcesarLineaSPImportarDependencia(string sLinea, string sSeparador, string sCaso, decimal dLinea)
        {
            string sCampo = "";
            string[] Campos;
            int iCantCampos;
            Decimal dTest;

            try
            {

                // Example with separator ";": "I;001;Name;;1;S;E1;2;01/01/2020;;;;;;;;S" yields 17
                // cells, with the empty cells kept in their positions.
                Campos = sLinea.Split(sSeparador.ToCharArray());
                // GetUpperBound returns the last index, so 16 means exactly 17 cells. A separator
                // character inside a text value shifts the count and rejects the line.
                iCantCampos = (Campos.GetUpperBound(0));
                if (iCantCampos != 16)
                {
                    sRespuesta = "La línea del archivo no tiene los campos requeridos.";
                    return false;
                }

                #region InsertarOActualizar
                sCampo = Campos[0].ToString();
                if (!string.IsNullOrWhiteSpace(sCampo) && (sCampo.Equals("I") || sCampo.Equals("U")))
                {
                    sInsertarOActualizar = sCampo;
                }
                else
                {
                    sRespuesta = "La acción indicada no es válida, deber ser 'I': para insertar o 'U': para actualizar";
                    return false;
                }
                #endregion

                #region CodigoDependencia
                sCampo = Campos[1].ToString();
                if (sCampo == "")
                {
                    sRespuesta = "Código de Dependencia NO válido";
                    return false;
                }
                else
                {
                    using (DependenciaBD DB = new DependenciaBD(Motor))
                    {
                        sCodDependencia = sCampo;
                        // ValidaDependencia is used here so that true means no dependencia with
                        // this code exists. An insert therefore needs true and an update needs
                        // false.
                        if (sInsertarOActualizar.Equals("I") && !DB.ValidaDependencia(sCodDependencia))
                        {
                            sRespuesta = "Ya existe una dependencia con este código";
                            return false;
                        }
                        if (sInsertarOActualizar.Equals("U") && DB.ValidaDependencia(sCodDependencia))
                        {
                            sRespuesta = "No existe una dependencia con este código";
                            return false;
                        }
                    }
                }
                #endregion

                #region Dependencia
                sCampo = Campos[2].ToString();
                // For U an empty name is accepted and passed on as an empty string, not DBNull.
                if (sCampo == "" && sInsertarOActualizar.Equals("I"))
                {
                    sRespuesta = "Dependencia NO válida";
                    return false;
                }
                else
                {
                    sDependencia = sCampo;
                    oDependencia = sDependencia;
                }
                #endregion

                #region CodigoPadre
                sCampo = Campos[3].ToString();
                sCodPadre = sCampo;
                using (DependenciaBD DB = new DependenciaBD(Motor))
                {
                    // A non-blank parent must exist, meaning ValidaDependencia returns false. A
                    // blank parent passes and is stored as its raw text.
                    if (!string.IsNullOrWhiteSpace(sCodPadre) && DB.ValidaDependencia(sCodPadre))
                    {
                        sRespuesta = "La dependencia padre no existe";
                        return false;
                    }
                    else
                    {
                        oCodPadre = sCodPadre;
                    }
                }
                #endregion

                #region Nivel
                sCampo = Campos[4].ToString();
                if ((sCampo == "" || !EVROLIN.HG.Comun.Validar.EsNumero(sCampo)) && sInsertarOActualizar.Equals("I"))
                {
                    sRespuesta = "Nivel NO válido";
                    return false;
                }
                else
                {
                    // dNivel changes only when the text parses, so otherwise it keeps the value
                    // from an earlier line. The update call uses oNivel instead.
                    if (Decimal.TryParse(sCampo, out dTest))
                        dNivel = Decimal.Parse(sCampo);
                    oNivel = sCampo;
                }
                #endregion

                #region EsGrupo
                sCampo = Campos[5].ToString();
                // Any non-empty text is accepted for EsGrupo; its content is not checked.
                if (sCampo == "" && sInsertarOActualizar.Equals("I"))
                {
                    sRespuesta = "Es Grupo NO válido";
                    return false;
                }
                else
                {
                    sEsGrupo = sCampo;
                    oEsGrupo = sEsGrupo;
                }
                #endregion

                #region CodigoEstructura
                sCampo = Campos[6].ToString();
                if (sCampo == "" && sInsertarOActualizar.Equals("I"))
                {
                    sRespuesta = "Código Estructura NO válido";
                    return false;
                }
                else
                {
                    oCodEstructura = sCampo;
                    if (sInsertarOActualizar.Equals("I") && EsEstructuraActiva(sCampo))
                    {
                        sCodEstructura = sCampo;
                    }
                    else if (sInsertarOActualizar.Equals("I"))
                    {
                        sRespuesta = "La Estructura NO se encuentra como Activa";
                        return false;
                    }
                }
                #endregion

                #region DependenciaTipo
                sCampo = Campos[7].ToString();
                // Same rule as Nivel: strict for I, any text for U.
                if ((sCampo == "" || !EVROLIN.HG.Comun.Validar.EsNumero(sCampo)) && sInsertarOActualizar.Equals("I"))
                {
                    sRespuesta = "Código Dependencia Tipo NO válido";
                    return false;
                }
                else
                {
                    // Existence is checked only when the text parses as a decimal. For U with an
                    // empty cell the check is skipped, and dCodDependenciaTipo keeps an earlier
                    // value, which the alternate-code step reads later.
                    if (Decimal.TryParse(sCampo, out dTest))
                    {
                        dCodDependenciaTipo = Decimal.Parse(sCampo);
                        using (DependenciaBD DB = new DependenciaBD(Motor))
                        {
                            if (!DB.ValidaDependenciaTipo(dCodDependenciaTipo))
                            {
                                sRespuesta = "La Dependencia Tipo no existe";
                                return false;
                            }
                        }
                    }
                    oCodDependenciaTipo = sCampo;
                }
                #endregion

                #region FechaIni
                sCampo = Campos[8].ToString();
                // ConvertirFecha returns 1 Jan 1900 on failure. sRespuesta is then cleared, so the
                // year test below is what rejects a bad date here, and later date steps see only
                // their own errors. Example: "31/02/2021" makes DateTime throw, which gives 1900:
                // rejected for I, stored as DBNull for U.
                dtFechaIni = ConvertirFecha(sCampo, "Fecha Inicial");
                sRespuesta = string.Empty;
                if (sInsertarOActualizar.Equals("I") && dtFechaIni.Year <= 1900)
                {
                    sRespuesta = "La Fecha Inicial no es válida";
                    return false;
                }

                // A year of 1900 or earlier, including the failure sentinel, becomes DBNull.Value
                // for the update call.
                if (dtFechaIni.Year > 1900)
                    oFechaIni = dtFechaIni;
                else
                    oFechaIni = DBNull.Value;
                if (sRespuesta != "")
                {
                    return false;
                }
                #endregion

                #region DatoFinal
                sCampo = Campos[9].ToString();
                // An empty end date becomes DBNull. Otherwise a non-empty sRespuesta after
                // ConvertirFecha can only mean this conversion failed, because the previous step
                // cleared it.
                if (sCampo == "")
                {
                    oFechafin = System.DBNull.Value;
                }
                else
                {
                    oFechafin = ConvertirFecha(sCampo, "Fecha Final");
                    if (sRespuesta != "")
                    {
                        return false;
                    }
                }
                #endregion

                #region Obs
                sCampo = Campos[10].ToString();
                // Free text; only emptiness is checked, and an empty cell becomes DBNull.
                if (sCampo == "")
                {
                    oObs = System.DBNull.Value;
                }
                else
                    oObs = sCampo;
                #endregion

                #region CodigoActoAdministrativo

                sCampo = Campos[11].ToString();
                // On this path the code is stored as text without checking that it is numeric or
                // that it exists.
                if (sCampo == "")
                {
                    oCodActoAdministrativo = System.DBNull.Value;
                }
                else
                    oCodActoAdministrativo = sCampo;

                #endregion

                #region ActoAdministrativoFecha
                sCampo = Campos[12].ToString();
                // Same pattern as the end date: an empty cell becomes DBNull, and a failed
                // conversion rejects the line through sRespuesta.
                if (sCampo == "")
                {
                    oActoAdministrativoFecha = System.DBNull.Value;
                }
                else
                {
                    oActoAdministrativoFecha = ConvertirFecha(sCampo, "Acto Administrativo Fecha no válida");
                    if (sRespuesta != "")
                    {
                        return false;
                    }
                }
                #endregion

                #region ActoAdministrativoNumero
                sCampo = Campos[13].ToString();
                // Decimal.Parse throws on non-numeric text. The outer catch turns the exception
                // message into the line's result.
                if (sCampo == "")
                {
                    oActoAdministrativoNumero = System.DBNull.Value;
                }
                else
                    oActoAdministrativoNumero = Decimal.Parse(sCampo);

                #endregion;

                #region CodigoAlterno
                sCampo = Campos[14].ToString();
                // The alternate code is required only when EsEstablecimientooSede is true for
                // dCodDependenciaTipo and EsObligatorio("EOCodAlterno") is also true. In every
                // other case an empty cell becomes DBNull.
                using (DependenciaBD DB = new DependenciaBD(Motor))
                {
                    if (DB.EsEstablecimientooSede(dCodDependenciaTipo))
                    {
                        using (UtilHGBD DBHG = new UtilHGBD(Motor))
                        {
                            // Assigns the configuration result to bEsObligatorio and tests it in
                            // the same expression.
                            if (bEsObligatorio = DBHG.EsObligatorio("EOCodAlterno"))
                            {
                                if (sCampo == "")
                                {
                                    sRespuesta = "El código Alterno NO es válido";
                                    return false;
                                }
                                else
                                {
                                    oCodAlterno = sCampo;
                                }
                            }
                            else
                            {
                                if (sCampo == "")
                                {
                                    oCodAlterno = System.DBNull.Value;
                                }
                                else
                                    oCodAlterno = sCampo;
                            }
                        }
                    }
                    else
                    {
                        if (sCampo == "")
                        {
                            oCodAlterno = System.DBNull.Value;
                        }
                        else
                            oCodAlterno = sCampo;
                    }
                }
                #endregion

                #region CodigoEmpleadoResponsable
                sCampo = Campos[15].ToString();
                // Starts as raw text. It becomes the parsed decimal when the code is valid, or
                // DBNull when the cell is blank.
                oCodEmpleadoResponsable = sCampo;
                if (!string.IsNullOrWhiteSpace(sCampo))
                {
                    // Must parse as a decimal, and Seleccionar must load at least one row.
                    // Example: "1234" with no matching employee row rejects the line.
                    if (Decimal.TryParse(sCampo, out dTest))
                    {
                        using (EvbeLio.PP.BD.EmpleadoBD DB = new EvbeLio.PP.BD.EmpleadoBD(Motor))
                        {
                            oCodEmpleadoResponsable = dTest;
                            DB.Seleccionar(dTest);
                            if (!(DB.DataSource != null && DB.DataSource.Rows != null && DB.DataSource.Rows.Count > 0))
                            {
                                sRespuesta = "El empleado responsable no existe";
                                return false;
                            }
                        }
                    }
                    else
                    {
                        sRespuesta = "El empleado responsable no es válido";
                        return false;
                    }
                }
                else
                {
                    oCodEmpleadoResponsable = System.DBNull.Value;
                }
                #endregion

                #region Activa
                sCampo = Campos[16].ToString();
                if (sCampo == "" && sInsertarOActualizar.Equals("I"))
                {
                    sRespuesta = "Activa NO válido";
                    return false;
                }
                else
                {
                    sActiva = sCampo;
                    oActiva = sActiva;
                }
                #endregion
                Boolean bBanderaNovedadCronograma;

                // Only an exact "S" from configuration 1919, which defaults to "N", enables the
                // cronograma requirement.
                bBanderaNovedadCronograma = Motor.LeerConfiguracion(1919, "N") == "S";
                using (DependenciaBD DB = new DependenciaBD(Motor))
                {
                    using (EvbeLio.AH.BD.CronogramaBD oDBCr = new EvbeLio.AH.BD.CronogramaBD(Motor))
                    {
                        if (bBanderaNovedadCronograma)
                        {
                            // When ExisteActivo(6) is false, the ApplicationException is caught
                            // below, so the line is rejected with that message and nothing is
                            // written.
                            if (oDBCr.ExisteActivo(6))
                            {
                                // Insert passes the typed fields and dtFechaIni, while the update
                                // passes the object fields and oFechaIni.
                                if (sInsertarOActualizar.Equals("I", StringComparison.OrdinalIgnoreCase))
                                    DB.Insertar(
                                        sCodDependencia,
                                        sDependencia,
                                        sCodPadre,
                                        dNivel,
                                        sEsGrupo,
                                        sCodEstructura,
                                        dCodDependenciaTipo,
                                        sActiva,
                                        dtFechaIni,
                                        oFechafin,
                                        oObs,
                                        oCodActoAdministrativo,
                                        oActoAdministrativoFecha,
                                        oActoAdministrativoNumero,
                                        oCodAlterno,
                                        oCodEmpleadoResponsable);
                                else if (sInsertarOActualizar.Equals("U", StringComparison.OrdinalIgnoreCase))
                                    DB.ActualizarSoloValoresValidos(
                                        sCodDependencia,
                                        oDependencia,
                                        oCodPadre,
                                        oNivel,
                                        oEsGrupo,
                                        oCodEstructura,
                                        oCodDependenciaTipo,
                                        oActiva,
                                        oFechaIni,
                                        oFechafin,
                                        oObs,
                                        oCodActoAdministrativo,
                                        oActoAdministrativoFecha,
                                        oActoAdministrativoNumero,
                                        oCodAlterno);
                            }
                            else
                                throw new ApplicationException("No existe un Cronograma Activo para este tipo de Novedad, sus datos no han sido cargados");

                        }
                        else
                        {
                            // Same insert or update calls as above, without the cronograma check.
                            if (sInsertarOActualizar.Equals("I", StringComparison.OrdinalIgnoreCase))
                                DB.Insertar(
                                    sCodDependencia,
                                    sDependencia,
                                    sCodPadre,
                                    dNivel,
                                    sEsGrupo,
                                    sCodEstructura,
                                    dCodDependenciaTipo,
                                    sActiva,
                                    dtFechaIni,
                                    oFechafin,
                                    oObs,
                                    oCodActoAdministrativo,
                                    oActoAdministrativoFecha,
                                    oActoAdministrativoNumero,
                                    oCodAlterno,
                                    oCodEmpleadoResponsable);
                            else if (sInsertarOActualizar.Equals("U", StringComparison.OrdinalIgnoreCase))
                                DB.ActualizarSoloValoresValidos(
                                    sCodDependencia,
                                    oDependencia,
                                    oCodPadre,
                                    oNivel,
                                    oEsGrupo,
                                    oCodEstructura,
                                    oCodDependenciaTipo,
                                    oActiva,
                                    oFechaIni,
                                    oFechafin,
                                    oObs,
                                    oCodActoAdministrativo,
                                    oActoAdministrativoFecha,
                                    oActoAdministrativoNumero,
                                    oCodAlterno);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Every exception raised during checks or database calls becomes this line's
                // result, so the file loop carries on with the next line.
                sRespuesta = error.Message;
                return false;
            }
            // Reached only after a successful write; this message replaces anything left in
            // sRespuesta.
            if (sInsertarOActualizar.Equals("I", StringComparison.OrdinalIgnoreCase))
                sRespuesta = "Registro importado";
            else if (sInsertarOActualizar.Equals("U", StringComparison.OrdinalIgnoreCase))
                sRespuesta = "Registro actualizado";
            return true;
        }



        /// <summary>
        /// Same two-pass structure, counters and log format as EjecutarImportarDependencia, but
        /// each line goes to bProcesarLineaSPImportarInsertarDependencia. Changes to one loop
        /// usually belong in both.
        /// </summary>
        public void EjecutarImportarInsertarDependencia(string sArchivo, string sSeparador, string sCaso)
        {
            FileStream excelFile;
            StreamReader excelFileReader;
            StreamWriter oStreamWriter;

            MemoryStream memStream = null;

            string sLinea, sLinea1, sLinea2;
            Int32 lineaRegistro = 0;
            Int32 lineaRegistroError = 0;
            Int32 lineaRegistroBien = 0;


            // Opened for the counting pass and closed only at the end of the method.
            excelFile = System.IO.File.OpenRead(sArchivo);

            //Preparar StreamWriter para guardar el Archivo de salida (log)
            memStream = new MemoryStream();
            oStreamWriter = new StreamWriter(memStream);

            // Counts the non-empty lines so the processing loop can recognise the last one.
            Int32 iContarLineas = 0;
            StreamReader oStreamCounter = new StreamReader(excelFile);
            string sLinea4 = null;
            while (oStreamCounter.Peek() > -1)
            {
                sLinea4 = oStreamCounter.ReadLine();
                if (sLinea4 != "")
                {
                    iContarLineas++;
                }
            }
            // A fresh handle, because the counting reader has already reached the end of the file.
            FileStream excelFile1 = System.IO.File.OpenRead(sArchivo);

            excelFileReader = new StreamReader(excelFile1);
            int iContarLineasTemp = 0;
            while (excelFileReader.Peek() > -1)
            {
                sRespuesta = "";

                // Counts every physical line, so the log numbers match line numbers in the file.
                lineaRegistro = lineaRegistro + 1;
                sLinea = excelFileReader.ReadLine();
                if (sLinea != "")
                {
                    iContarLineasTemp = iContarLineasTemp + 1;
                    // Same trim of a trailing control character on the last non-empty line, which
                    // relies on both passes skipping empty lines in the same way.
                    if (iContarLineas == iContarLineasTemp && char.IsControl(sLinea[sLinea.Length - 1]))
                        sLinea = sLinea.Remove(sLinea.Length - 1);

                    sLinea = sLinea.Replace("\n", "");

                    using (PeticionBD DB = new PeticionBD(Motor))
                    {
                        DB.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Procesando línea:" + lineaRegistro.ToString());
                    }

                    // True means the row was inserted, and sRespuesta holds "Registro importado".
                    if (bProcesarLineaSPImportarInsertarDependencia(sLinea, sSeparador, sCaso, Convert.ToDecimal(lineaRegistro.ToString())))
                    {
                        lineaRegistroBien = lineaRegistroBien + 1;

                        sLinea2 = "Línea " + lineaRegistro.ToString() + ": " + sRespuesta;
                        oStreamWriter.WriteLine(sLinea2);
                    }
                    else
                    {
                        sLinea2 = "Línea " + lineaRegistro.ToString() + ": " + sRespuesta;
                        oStreamWriter.WriteLine(sLinea2);
                        lineaRegistroError = lineaRegistroError + 1;
                    }
                }
                else
                {
                    sLinea2 = "Línea " + lineaRegistro.ToString() + ": no contiene datos";
                    oStreamWriter.WriteLine(sLinea2);
                    lineaRegistroError = lineaRegistroError + 1;
                }
            }

            excelFileReader.Close();

            // Procesados includes the empty lines, which are also counted as rejected.
            sLinea1 = "Número registros Procesados:" + lineaRegistro.ToString() + " Número registros Importados:" +
                lineaRegistroBien.ToString() + " Número registros Rechachazados:" + lineaRegistroError.ToString();
            oStreamWriter.WriteLine(sLinea1);
            // Flush so the buffered log text is in memStream before it is stored.
            oStreamWriter.Flush();

            using (PeticionBD DB = new PeticionBD(Motor))
            {
                if (memStream.Length > 0)
                {
                    DB.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Insertando Archivo");
                    using (HerramientasReportes Herr = new HerramientasReportes(Motor))
                    {
                        // The log is attached to the request with the type "TXT".
                        Herr.InsertarArchivo(Peticion, memStream, "TXT");
                    }

                    DB.CambiarEstado(Peticion, enumPeticionEstado.Terminado, "Archivo Procesado");
                }
                else
                {
                    DB.CambiarEstado(Peticion, enumPeticionEstado.Terminado, "Archivo Procesado(Sin Datos)");
                }
            }

            // Closing the writer also closes memStream, so this happens only after the insert.
            oStreamWriter.Close();
            excelFile.Close();
        }

        /// <summary>
        /// Insert-only processor for 16-field lines with no action column. Every required field is
        /// checked strictly, the structure must be proyectada rather than active, and an
        /// administrative-act code must be numeric and exist. The row is then inserted, subject to
        /// the cronograma setting.
        /// </summary>
        public bool bProcesarLineaSPImportarInsertarDependencia(string sLinea, string sSeparador, string sCaso, decimal dLinea)
        {
            string sCampo = "";
            string[] Campos;
            int iCantCampos;
            Decimal dTest;

            try
            {

                Campos = sLinea.Split(sSeparador.ToCharArray());
                iCantCampos = (Campos.GetUpperBound(0));
                // An upper bound of 15 means exactly 16 cells.
                if (iCantCampos != 15)
                {
                    sRespuesta = "La línea del archivo no tiene los campos requeridos.";
                    return false;
                }

                #region CodigoDependencia
                sCampo = Campos[0].ToString();
                if (sCampo == "")
                {
                    sRespuesta = "Código de Dependencia NO válido";
                    return false;
                }
                else
                {
                    using (DependenciaBD DB = new DependenciaBD(Motor))
                    {
                        sCodDependencia = sCampo;
                        // A false result from ValidaDependencia means the code already exists, so
                        // the row would be a duplicate.
                        if (!DB.ValidaDependencia(sCodDependencia))
                        {
                            sRespuesta = "Ya existe una dependencia con este código";
                            return false;
                        }
                    }
                }
                #endregion
                #region Dependencia
                sCampo = Campos[1].ToString();
                if (sCampo == "")
                {
                    sRespuesta = "Dependencia NO válida";
                    return false;
                }
                else
                {
                    sDependencia = sCampo;
                    oDependencia = sDependencia;
                }
                #endregion
                #region CodigoPadre
                sCampo = Campos[2].ToString();
                sCodPadre = sCampo;
                using (DependenciaBD DB = new DependenciaBD(Motor))
                {
                    // A non-blank parent must exist; a blank parent passes as empty text.
                    if (!string.IsNullOrWhiteSpace(sCodPadre) && DB.ValidaDependencia(sCodPadre))
                    {
                        sRespuesta = "La dependencia padre no existe";
                        return false;
                    }
                    else
                    {
                        oCodPadre = sCodPadre;
                    }
                }
                #endregion

                #region Nivel
                sCampo = Campos[3].ToString();
                // The level must be non-empty and accepted by EsNumero.
                if (sCampo == "" || !EVROLIN.HG.Comun.Validar.EsNumero(sCampo))
                {
                    sRespuesta = "Nivel NO válido";
                    return false;
                }
                else
                {
                    if (Decimal.TryParse(sCampo, out dTest))
                        dNivel = Decimal.Parse(sCampo);
                    oNivel = sCampo;
                }
                #endregion

                #region EsGrupo
                // Any non-empty text is accepted.
                sCampo = Campos[4].ToString();
                if (sCampo == "")
                {
                    sRespuesta = "Es Grupo NO válido";
                    return false;
                }
                else
                {
                    sEsGrupo = sCampo;
                    oEsGrupo = sEsGrupo;
                }
                #endregion

                #region CodigoEstructura
                sCampo = Campos[5].ToString();
                if (sCampo == "")
                {
                    sRespuesta = "Código Estructura NO válido";
                    return false;
                }
                else
                {
                    oCodEstructura = sCampo;

                    // This path requires EsEstructuraProyectada, while the mixed path requires an
                    // active structure.
                    if (EsEstructuraProyectada(sCampo))
                    {
                        sCodEstructura = sCampo;
                    }
                    else
                    {
                        sRespuesta = "La Estructura NO se encuentra como Proyectada";
                        return false;
                    }
                }
                #endregion

                #region DependenciaTipo
                sCampo = Campos[6].ToString();
                // The type must be non-empty and numeric, and the type must exist according to
                // ValidaDependenciaTipo.
                if (sCampo == "" || !EVROLIN.HG.Comun.Validar.EsNumero(sCampo))
                {
                    sRespuesta = "Código Dependencia Tipo NO válido";
                    return false;
                }
                else
                {
                    if (Decimal.TryParse(sCampo, out dTest))
                    {
                        dCodDependenciaTipo = Decimal.Parse(sCampo);
                        using (DependenciaBD DB = new DependenciaBD(Motor))
                        {
                            if (!DB.ValidaDependenciaTipo(dCodDependenciaTipo))
                            {
                                sRespuesta = "La Dependencia Tipo no existe";
                                return false;
                            }
                        }
                    }
                    oCodDependenciaTipo = sCampo;
                }
                #endregion

                #region FechaIni
                sCampo = Campos[7].ToString();
                // The failure sentinel of 1 Jan 1900, or any real year up to 1900, rejects the
                // line.
                dtFechaIni = ConvertirFecha(sCampo, "Fecha Inicial");
                sRespuesta = string.Empty;
                if (dtFechaIni.Year <= 1900)
                {
                    sRespuesta = "La Fecha Inicial no es válida";
                    return false;
                }

                if (dtFechaIni.Year > 1900)
                    oFechaIni = dtFechaIni;
                else
                    oFechaIni = DBNull.Value;
                if (sRespuesta != "")
                {
                    return false;
                }
                #endregion

                #region DatoFinal
                // An empty cell becomes DBNull; a failed conversion rejects the line through
                // sRespuesta, which was cleared in the previous step.
                sCampo = Campos[8].ToString();
                if (sCampo == "")
                {
                    oFechafin = System.DBNull.Value;
                }
                else
                {
                    oFechafin = ConvertirFecha(sCampo, "Fecha Final");
                    if (sRespuesta != "")
                    {
                        return false;
                    }
                }
                #endregion

                #region Obs
                // Free text; an empty cell becomes DBNull.
                sCampo = Campos[9].ToString();
                if (sCampo == "")
                {
                    oObs = System.DBNull.Value;
                }
                else
                    oObs = sCampo;
                #endregion

                #region CodigoActoAdministrativo

                sCampo = Campos[10].ToString();
                if (sCampo == "")
                {
                    oCodActoAdministrativo = System.DBNull.Value;
                }
                else
                {
                    using (DependenciaBD DB = new DependenciaBD(Motor))
                    {
                        // Because of the short-circuit, Convert.ToDecimal runs only after EsNumero
                        // accepts the text. A failure throws an ApplicationException, whose
                        // message becomes the line's result.
                        if (!EVROLIN.HG.Comun.Validar.EsNumero(sCampo) || !DB.ExisteActoAdministrativo(Convert.ToDecimal(sCampo)))
                            throw new ApplicationException("El código de acto administrativo no es válido");
                    }
                    oCodActoAdministrativo = sCampo;
                }
                #endregion

                #region ActoAdministrativoFecha
                sCampo = Campos[11].ToString();
                if (sCampo == "")
                {
                    oActoAdministrativoFecha = System.DBNull.Value;
                }
                else
                {
                    // A failed conversion sets sRespuesta and rejects the line.
                    oActoAdministrativoFecha = ConvertirFecha(sCampo, "Acto Administrativo Fecha no válida");
                    if (sRespuesta != "")
                    {
                        return false;
                    }
                }
                #endregion

                #region ActoAdministrativoNumero
                // Non-numeric text makes Decimal.Parse throw, and the catch below reports its
                // message.
                sCampo = Campos[12].ToString();
                if (sCampo == "")
                {
                    oActoAdministrativoNumero = System.DBNull.Value;
                }
                else
                    oActoAdministrativoNumero = Decimal.Parse(sCampo);

                #endregion;

                #region CodigoAlterno
                // Required only for types that EsEstablecimientooSede accepts, and only when
                // EsObligatorio("EOCodAlterno") is true; otherwise an empty cell becomes DBNull.
                sCampo = Campos[13].ToString();
                using (DependenciaBD DB = new DependenciaBD(Motor))
                {
                    if (DB.EsEstablecimientooSede(dCodDependenciaTipo))
                    {
                        using (UtilHGBD DBHG = new UtilHGBD(Motor))
                        {
                            if (bEsObligatorio = DBHG.EsObligatorio("EOCodAlterno"))
                            {
                                if (sCampo == "")
                                {
                                    sRespuesta = "El código Alterno NO es válido";
                                    return false;
                                }
                                else
                                {
                                    oCodAlterno = sCampo;
                                }
                            }
                            else
                            {
                                if (sCampo == "")
                                {
                                    oCodAlterno = System.DBNull.Value;
                                }
                                else
                                    oCodAlterno = sCampo;
                            }
                        }
                    }
                    else
                    {
                        if (sCampo == "")
                        {
                            oCodAlterno = System.DBNull.Value;
                        }
                        else
                            oCodAlterno = sCampo;
                    }
                }
                #endregion

                #region CodigoEmpleadoResponsable
                // Blank means DBNull. Otherwise the code must parse as a decimal and match at
                // least one employee row.
                sCampo = Campos[14].ToString();
                oCodEmpleadoResponsable = sCampo;
                if (!string.IsNullOrWhiteSpace(sCampo))
                {
                    if (Decimal.TryParse(sCampo, out dTest))
                    {
                        using (EvbeLio.PP.BD.EmpleadoBD DB = new EvbeLio.PP.BD.EmpleadoBD(Motor))
                        {
                            oCodEmpleadoResponsable = dTest;
                            DB.Seleccionar(dTest);
                            if (!(DB.DataSource != null && DB.DataSource.Rows != null && DB.DataSource.Rows.Count > 0))
                            {
                                sRespuesta = "El empleado responsable no existe";
                                return false;
                            }
                        }
                    }
                    else
                    {
                        sRespuesta = "El empleado responsable no es válido";
                        return false;
                    }
                }
                else
                {
                    oCodEmpleadoResponsable = System.DBNull.Value;
                }
                #endregion

                #region Activa
                sCampo = Campos[15].ToString();
                // Any non-empty text is accepted.
                if (sCampo == "")
                {
                    sRespuesta = "Activa NO válido";
                    return false;
                }
                else
                {
                    sActiva = sCampo;
                    oActiva = sActiva;
                }
                #endregion
                Boolean bBanderaNovedadCronograma;

                // When configuration 1919 is exactly "S", an active cronograma for ExisteActivo(6)
                // is required before the insert.
                bBanderaNovedadCronograma = Motor.LeerConfiguracion(1919, "N") == "S";
                using (DependenciaBD DB = new DependenciaBD(Motor))
                {
                    using (EvbeLio.AH.BD.CronogramaBD oDBCr = new EvbeLio.AH.BD.CronogramaBD(Motor))
                    {
                        if (bBanderaNovedadCronograma)
                        {
                            // Without an active cronograma the exception is caught below and no
                            // row is written.
                            if (oDBCr.ExisteActivo(6))
                            {
                                DB.Insertar(
                                    sCodDependencia,
                                    sDependencia,
                                    sCodPadre,
                                    dNivel,
                                    sEsGrupo,
                                    sCodEstructura,
                                    dCodDependenciaTipo,
                                    sActiva,
                                    dtFechaIni,
                                    oFechafin,
                                    oObs,
                                    oCodActoAdministrativo,
                                    oActoAdministrativoFecha,
                                    oActoAdministrativoNumero,
                                    oCodAlterno,
                                    oCodEmpleadoResponsable);
                            }
                            else
                                throw new ApplicationException("No existe un Cronograma Activo para este tipo de Novedad, sus datos no han sido cargados");

                        }
                        else
                        {
                            DB.Insertar(
                                sCodDependencia,
                                sDependencia,
                                sCodPadre,
                                dNivel,
                                sEsGrupo,
                                sCodEstructura,
                                dCodDependenciaTipo,
                                sActiva,
                                dtFechaIni,
                                oFechafin,
                                oObs,
                                oCodActoAdministrativo,
                                oActoAdministrativoFecha,
                                oActoAdministrativoNumero,
                                oCodAlterno,
                                oCodEmpleadoResponsable);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // The exception message becomes the line's logged result.
                sRespuesta = error.Message;
                return false;
            }
            // Reached only after Insertar returned without throwing.
            sRespuesta = "Registro importado";
            return true;
        }

        /// <summary>
        /// Opens an EstructuraBD just for this one query and disposes it before returning.
        /// </summary>
        public bool EsEstructuraProyectada(string CodEstructura)
        {
            using (EstructuraBD DB = new EstructuraBD(Motor))
            {
                return DB.EsEstructuraProyectada(CodEstructura);
            }
        }

        /// <summary>
        /// Same pattern as EsEstructuraProyectada, but calls the active-structure query.
        /// </summary>
        public bool EsEstructuraActiva(string CodEstructura)
        {
            using (EstructuraBD DB = new EstructuraBD(Motor))
            {
                return DB.EsEstructuraActiva(CodEstructura);
            }
        }

        /// <summary>
        /// Reads a fixed-position date: the day from characters 0–1, the month from 3–4 and the
        /// year from 6–9. Characters 2 and 5 are never examined, so "15/03/2020" and "15-03-2020"
        /// both give 15 March 2020, and anything after the tenth character is ignored.
        /// </summary>
        public System.DateTime ConvertirFecha(string Dato, string Campo)
        {
            Int32 iDia = 0;
            Int32 iMes = 0;
            Int32 iAño = 0;
            try
            {
                // A part that EsNumero rejects stays 0, and the DateTime constructor throws for a
                // zero day, month or year. A string shorter than ten characters makes Substring
                // throw.
                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(0, 2)))
                    iDia = Int32.Parse(Dato.Substring(0, 2));
                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(3, 2)))
                    iMes = Int32.Parse(Dato.Substring(3, 2));
                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(6, 4)))
                    iAño = Int32.Parse(Dato.Substring(6, 4));
                // Impossible dates such as 31/04/2021 also throw here, which leads to the catch
                // below.
                DateTime dt = new DateTime(iAño, iMes, iDia);
                return dt;
            }
            catch
            {
                // Writes the failure into the shared sRespuesta and returns 1 Jan 1900, the value
                // that callers detect through the year test.
                sRespuesta = "La fecha de " + Campo + " no es válida";
                return new DateTime(1900, 1, 1);
            }
        }
    }
}
