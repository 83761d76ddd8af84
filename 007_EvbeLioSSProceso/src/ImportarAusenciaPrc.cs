/*
 * Imports absence records from a delimited text file attached to a processing request. Inicializar
 * downloads the stored file to disk and marks the request as in progress, and Ejecutar then wraps
 * the line-by-line import in start and end audit entries. For each line, ValidarCampos parses the
 * columns, checks them against the database and loads them into instance fields.
 * SeEncuentraNovedadesCruzadas and the schedule check reject overlaps, and AusenciaPrc.Insertar
 * stores the absence. Every outcome is written with its line number into an in-memory report,
 * which is attached to the request as a TXT file. Per-line values live in shared fields, so lines
 * must be processed one after another on one instance.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;


namespace EvbeLio.SS.Proceso
{
    /// <summary>
    /// Funcionalidad de Importacion archivos para Ausencias
    /// </summary>
    public class ImportarAusenciaPrc
    {
        /// <summary>
        /// Database engine received in the constructor and handed to every BD and Prc helper this
        /// class creates, so all queries and inserts go through it.
        /// </summary>
        EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// lCodArchivo, lPeticion, sSeparador and sAccion are only set by Inicializar; Ejecutar
        /// reads them, so Inicializar has to run first.
        /// </summary>
        private long lCodArchivo;
        private long lPeticion;
        /// <summary>
        /// Rejection message for the line being processed. It is reset to "" before each line,
        /// filled by ValidarCampos, ConvertirFecha or a caught exception, and copied into the
        /// report.
        /// </summary>
        private string sRespuesta;
        /// <summary>
        /// Local path returned by DescargarArchivoDisco in Inicializar; it is the file Ejecutar
        /// imports.
        /// </summary>
        private string sArchivoDescargado;
        private string sSeparador;
        private string sAccion;

        /// <summary>
        /// Per-line values loaded by ValidarCampos and read by bProcesarLineaImportarAusencia when
        /// it calls Insertar. The object fields start as DBNull so that absent optional columns
        /// reach the insert as database nulls.
        /// </summary>
        private decimal dCodEmpleado = 0;
        private object oProrrogaSecuencia = System.DBNull.Value;
        private decimal dDiasCalendario = 0;
        private decimal dDiasHabiles = 0;
        private object oCodDiagnosticoTipo = System.DBNull.Value;
       
        private object oRegistroMedico = System.DBNull.Value;
        private object oFechaSolicitudPermiso = System.DBNull.Value;
        private object oMotivoPermiso = System.DBNull.Value;
        private object oCodActoAdministrativo = System.DBNull.Value;
        private object oFechaActoAdministrativo = System.DBNull.Value;
        private object oNumeroActoAdministrativo = System.DBNull.Value;
        
        private object oFechaliquidacion = System.DBNull.Value;
        private object oDiasCosto = System.DBNull.Value;
        private object oCostoDiario = System.DBNull.Value;
        private object oObs = System.DBNull.Value;
        private object oNumeroIncapacidad = System.DBNull.Value;
        private object oEstado = System.DBNull.Value;
        private object oEsProrroga = System.DBNull.Value;
        private object oUsuario = System.DBNull.Value;
        private object oFechaOcurrencia = System.DBNull.Value;
        private object oCodSituacionLaboral = System.DBNull.Value;

        /// <summary>
        /// Absence type, subtype and state codes parsed from columns 1, 2 and 6. They are
        /// overwritten on every line that gets that far.
        /// </summary>
        private decimal dCodAusenciaTipo = 0;
        private decimal dCodAusenciaSubTipo = 0;
        private decimal dCodAusenciaEstado = 0;
        /// <summary>
        /// dtFechaIni comes from column 3. dtFechaFin is derived from it and the calendar days in
        /// column 4 rather than read from the file.
        /// </summary>
        private DateTime dtFechaIni;
        private DateTime dtFechaFin;
        /// <summary>
        /// Active employment number found by ValidarNumeroVinculacion. It is used by the extension,
        /// overlap, schedule and payment-frequency checks and by the insert.
        /// </summary>
        private decimal dNumVinculacion = 0;
        private object oOtraEntidad = System.DBNull.Value;
        private object oCodTipoEntidadExpide = System.DBNull.Value;
        private object oCodExde = System.DBNull.Value;
        private object oCodCiudadEntidad = System.DBNull.Value;
        private object oCodEntidad = System.DBNull.Value;
        private object oTipoEntidad = System.DBNull.Value;
        // Constructor
        public ImportarAusenciaPrc(EVROLIN.HG.BD.Motor Motor)
        {
            this.Motor = Motor;
        }


        /// <summary>
        /// Importar archivo para una vinculacion
        /// </summary>
        public void Ejecutar()
        {
            // Writes a start entry to the audit trail before the import and a matching end entry
            // after it, both tagged with the request number.
            string sMensagePista = string.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}", lPeticion, "IMPARCHIVO", "Ausencias");

            Motor.Auditoria.Pista("IMP", "Importacion", "E", sMensagePista);

            // Uses the file path, separator and action stored by Inicializar.
            this.EjecutarImportarAusencia(sArchivoDescargado, sSeparador, sAccion);

            sMensagePista = string.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}", lPeticion, "IMPARCHIVO", "Ausencias");

            Motor.Auditoria.Pista("IMP", "Importacion", "E", sMensagePista);
        }


        public void EjecutarImportarAusencia(string sArchivo, string sSeparador, string sAccion)
        {

            FileStream fArchivo;
            // This first stream is read only to count lines and is closed when the counting reader
            // is disposed.
            fArchivo = System.IO.File.OpenRead(sArchivo);

            StreamReader srLector;

            StreamWriter swEscritor;

            MemoryStream memoriaW = null;

            string sLinea;
            int iCantLineas = 0;
            int iLineasImportadas = 0;
            int iLineasError = 0;
            int totalLine = 0;
            int actualLine = 0;
            memoriaW = new System.IO.MemoryStream();
            swEscritor = new System.IO.StreamWriter(memoriaW);
            // Leer el total de líneas del archivo
            using (StreamReader readerTotal = new StreamReader(fArchivo))
            {
                // First pass: totalLine counts every non-empty line. The second pass uses it to
                // recognise the line whose position matches the count.
                while (readerTotal.Peek() > -1)
                {
                    sLinea = readerTotal.ReadLine();

                    if (sLinea != "") { totalLine = totalLine + 1; }
                }
            }
            // The file is reopened because disposing readerTotal also closed the first stream.
            fArchivo = System.IO.File.OpenRead(sArchivo);
            srLector = new StreamReader(fArchivo);
            // Mientras no se alcanze el final del flujo hace un ciclo
            while (srLector.Peek() > -1)
            {


                // Toma la fila actual
                sLinea = srLector.ReadLine();


                // Lines of length 0 or 1 are skipped completely, so they add nothing to
                // iCantLineas, the report or the totals.
                if (sLinea.Length > 1)
                {

                    // Clears the previous line's message. ValidarCampos relies on this, because
                    // after each date conversion it treats any non-empty sRespuesta as a failure.
                    sRespuesta = "";
                    iCantLineas = iCantLineas + 1;

                    if (sLinea != "")
                    {
                        // Counts processed non-empty lines so the count can be compared with
                        // totalLine.
                        actualLine = actualLine + 1;

                        // Drops a trailing control character of the line whose position matches
                        // totalLine.
                        // totalLine counts every non-empty line, including the one-character lines
                        // this pass skips.
                        if (totalLine == actualLine && char.IsControl(sLinea[sLinea.Length - 1])) { sLinea = sLinea.Remove(sLinea.Length - 1); }
                        // Removes any line feed left inside the text before it is split into
                        // fields.
                        sLinea = sLinea.Replace("\n", "");
                        // Llama al método que importa la línea verificando que cumpla con las condiciones básicas
                        using (EVROLIN.HG.BD.PeticionBD LocalPeticion = new PeticionBD(Motor))
                        {
                            // Updates the request's progress text for every line, e.g. "Procesando
                            // Linea:3", using a short-lived PeticionBD.
                            LocalPeticion.CambiarEstado(lPeticion, enumPeticionEstado.Proceso, "Procesando Linea:" + iCantLineas);
                        }
                        // Reset so that a line rejected before column 0 is parsed reports employee
                        // 0 instead of the previous line's employee.
                        dCodEmpleado = 0M;
                        // Passes the line number as a decimal. A true result means the absence was
                        // inserted; false leaves the reason in sRespuesta.
                        if (bProcesarLineaImportarAusencia(sLinea, sSeparador, sAccion, decimal.Parse(iCantLineas.ToString())))
                        {
                            // Report entry such as "Linea 3: 1234 ---> Insertada". The employee
                            // code is the one ValidarCampos parsed.
                            sLinea = "Linea " + iCantLineas + ": " + dCodEmpleado + " ---> Insertada";
                            swEscritor.WriteLine(sLinea);
                            iLineasImportadas = iLineasImportadas + 1;
                        }
                        else
                        {
                            // A rejected line is reported with its reason, e.g. "Linea 4: 0 --->
                            // Codigo de Empleado NO valido".
                            sLinea = "Linea " + iCantLineas + ": " + dCodEmpleado + " ---> " + sRespuesta;
                            swEscritor.WriteLine(sLinea);
                            iLineasError = iLineasError + 1;
                        }
                    }
                    else
                    {
                        sLinea = "Linea " + iCantLineas + ": no contiene datos";
                        swEscritor.WriteLine(sLinea);
                        iLineasError = iLineasError + 1;
                    }
                }
            }
            // Closing the reader also closes the second file stream.
            srLector.Close();
            // The summary totals cover only lines longer than one character. Processed equals
            // imported plus rejected.
            sLinea = "Numero registros Procesados:" + iCantLineas + " Numero registros Importados:" + iLineasImportadas + " Numero registros Rechachazados:" + iLineasError;
            swEscritor.WriteLine(sLinea);
            // Flush pushes the writer's buffered text into memoriaW. Without it the length check
            // and InsertarArchivo could see an empty or partial stream.
            swEscritor.Flush();
            using (PeticionBD LocalPeticion = new PeticionBD(Motor))
            {
                // The summary line was just flushed, so the stream holds at least that text at
                // this point.
                if (memoriaW.Length != 0)
                {
                    LocalPeticion.CambiarEstado(lPeticion, enumPeticionEstado.Proceso, "Insertando Archivo");


                    using (HerramientasReportes oArchivos = new HerramientasReportes(Motor))
                    {
                        // Stores the report as a TXT file on the request, then marks the request
                        // finished.
                        oArchivos.InsertarArchivo(lPeticion, memoriaW, "TXT");
                    }


                    LocalPeticion.CambiarEstado(lPeticion, enumPeticionEstado.Terminado, "Archivo Procesado");
                }
                else
                {
                    LocalPeticion.CambiarEstado(lPeticion, enumPeticionEstado.Terminado, "Archivo Procesado(Sin Datos)");
                }
            }
            // The report writer is closed only after InsertarArchivo has used memoriaW.
            swEscritor.Close();
            fArchivo.Close();
        }

        /// <summary>
        /// Importa la linea 
        /// </summary>
        /// <param name="sLinea">Linea a procesar</param>
        /// <param name="sSeparador">El separador de la linea de la línea</param>
        /// <param name="sAccion">Acciono Ejecutar.  Validar </param>
        /// <returns>True o False dependiendo de si se pudo procesar</returns>
        private bool bProcesarLineaImportarAusencia(string sLinea, string sSeparador, string sAccion, decimal dNumLinea)
        {
            // Runs one line through four stages: field count, column validation, overlap and
            // schedule checks, then the insert. It returns false with sRespuesta set on the first
            // failure.
            string[] sLineaSplit;

            try
            {
                // Split with a char array treats each character of the separator text as its own
                // delimiter. For example, ";|" splits on either ';' or '|'.
                sLineaSplit = sLinea.Split(sSeparador.ToCharArray());


                // The upper bound is field count minus one, so only lines with 18 or 19 fields
                // pass. For example, 17 fields gives 16 and is rejected.
                int iUltimo = sLineaSplit.GetUpperBound(0);
                if (iUltimo < 17 || iUltimo > 18)
                {
                    sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                    return false;
                }

                // ValidarCampos fills the instance fields and sets sRespuesta itself when it
                // returns false.
                if (ValidarCampos(sLineaSplit))
                {

                    AusenciaPrc Ausencia = new AusenciaPrc(Motor);
                    try
                    {
                        // Signals every conflict by throwing ApplicationException. The outer catch
                        // turns that into the line's message.
                        SeEncuentraNovedadesCruzadas(dNumVinculacion, dtFechaIni, dtFechaFin, oFechaOcurrencia, oEstado, dDiasCalendario);

                        // Lines whose state (column 17) is H skip the schedule comparison.
                        if (!oEstado.ToString().Equals("H"))
                        {
                            DateTime dtFechaInicialCronograma;
                            Ausencia.ValidarCronograma(dNumVinculacion, dtFechaIni, out dtFechaInicialCronograma);
                            // ValidarCronograma returns the earliest start date allowed by the
                            // schedule. Any difference from the file's start date rejects the line
                            // and names the required date.
                            if (dtFechaInicialCronograma != dtFechaIni)
                            {
                                sRespuesta = "No hay un cronograma vigente para este tipo de novedad. Fecha inicial invalida. Debe ingresar una fecha igual o mayor a " + dtFechaInicialCronograma.ToShortDateString();
                                return false;
                            }
                        }
                        // Inserts the absence with the values ValidarCampos loaded. DBNull fields
                        // pass through as nulls, and the user comes from the connection's
                        // certificate.
                        Ausencia.Insertar(dCodEmpleado, dCodAusenciaTipo, dCodAusenciaSubTipo, dtFechaIni, dtFechaFin,
                                          dDiasCalendario, dDiasHabiles, dCodAusenciaEstado, oEsProrroga.ToString(), oProrrogaSecuencia,
                                          oCodDiagnosticoTipo, oRegistroMedico, oFechaSolicitudPermiso, oMotivoPermiso,
                                          oCodActoAdministrativo, oFechaActoAdministrativo, oNumeroActoAdministrativo,
                                          dNumVinculacion, oFechaliquidacion, oUsuario.ToString(), oDiasCosto, oCostoDiario,
                                          oObs, oNumeroIncapacidad, oFechaOcurrencia, oEstado, oCodSituacionLaboral, System.DBNull.Value,
                                          "I", System.DBNull.Value, true, oCodCiudadEntidad, oCodEntidad, oOtraEntidad, oCodTipoEntidadExpide, null);

                    }
                    finally
                    {
                        // The finally block disposes the AusenciaPrc on the schedule-mismatch
                        // return and when an exception is thrown.
                        if (Ausencia != null) ((System.IDisposable)Ausencia).Dispose();
                    }


                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception becomes the line's message: conflict checks, parse errors in
                // ValidarCampos, or database failures in the insert. The import then continues
                // with the next line.
                sRespuesta = ex.Message;
                return false;
            }
            return true;
        }



        /// <summary>
        /// Metodo que inicializa las variables 
        /// </summary>
        /// <param name="CodArchivo">Codigo del archivo en la base de datos</param>
        /// <param name="Separador">separador del archivo</param>
        /// <param name="Peticion">Numero de la peticion en la tabla Peticion</param>
        /// <param name="Accion">Acciono Ejecutar.  Validar</param>
        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            lCodArchivo = CodArchivo;
            sSeparador = Separador;
            lPeticion = Peticion;
            sAccion = Accion;
            string sTempFolder = AppDomain.CurrentDomain.BaseDirectory;

            // Builds the download folder as an "Archivos" subfolder under the application's base
            // directory.
            string sPath = sTempFolder + Path.DirectorySeparatorChar + "Archivos" + @"" + Path.DirectorySeparatorChar;

            using (EVROLIN.HG.BD.PeticionBD LocalPeticion = new PeticionBD(Motor))
            {
                LocalPeticion.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Iniciando...");
            }

            using (EVROLIN.HG.BD.ArchivoBD LocalArchivo = new ArchivoBD(Motor))
            {
                // The path returned here is what Ejecutar later opens.
                sArchivoDescargado = LocalArchivo.DescargarArchivoDisco(lCodArchivo, sPath);
            }
        }


        /// <summary>
        /// Convierte una cadena de texto en fecha
        /// </summary>
        /// <param name="Dato">Cadena de Fecha</param>
        /// <returns>Objeto DateTime convertido, si no es posible devuelve MinDate</returns>
        public DateTime ConvertirFecha(string Dato, string Campo = "")
        {
            int iDia = 0, iMes = 0, iAno = 0;
            try
            {
                // A non-numeric part leaves that component at 0. A text shorter than 10 characters
                // makes Substring throw.
                if (Validar.EsNumero(Dato.Substring(0, 2)))
                    iDia = int.Parse(Dato.Substring(0, 2));

                if (Validar.EsNumero(Dato.Substring(3, 2)))
                    iMes = int.Parse(Dato.Substring(3, 2));

                if (Validar.EsNumero(Dato.Substring(6, 4)))
                    iAno = int.Parse(Dato.Substring(6, 4));

                // Invalid components, such as a 0 month or day or day 31 in a 30-day month, make
                // the DateTime constructor throw.
                return new DateTime(iAno, iMes, iDia);
            }
            catch (Exception ex)
            {
                // Failure has a side effect: it writes sRespuesta naming the field. Callers detect
                // failure either by the MinValue result or by checking sRespuesta afterwards.
                sRespuesta = "La " + Campo + " no es valida";
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Metodo que valida que el empleado tenga una vinculacion activa para continuar con el proceso
        /// </summary>
        /// <returns></returns>
        public bool ValidarNumeroVinculacion()
        {
            using (VinculacionDetBD LocalVinculacion = new VinculacionDetBD(Motor))
            {
                if (decimal.Parse(Motor.LeerEscalar("Select count(*) From Vinculacion_TPP where CodVinculacionEstado=1 and CodEmpleado=" + dCodEmpleado.ToString(), 0).ToString()) < 1)
                {
                    sRespuesta = "No existe Vinculacion Activa " + dCodEmpleado.ToString();
                    return false;
                }

                // Stores the active employment number in dNumVinculacion, which every later check
                // and the insert use.
                dNumVinculacion = decimal.Parse(Motor.LeerEscalar("Select NumVinculacion From Vinculacion_TPP Where CodVinculacionEstado=1 and CodEmpleado=" + dCodEmpleado.ToString(), 0).ToString());
            }

            return true;
        }

        /// <summary>
        /// Returns the same active-employment count that ValidarNumeroVinculacion tests.
        /// SeEncuentraNovedadesCruzadas uses it to decide whether to run the retirement checks.
        /// </summary>
        public decimal NumeroVinculacionesActivas()
        {
            decimal dNumVinculaciones;
            dNumVinculaciones = 0;
            using (VinculacionDetBD LocalVinculacion = new VinculacionDetBD(Motor))
            {
                dNumVinculaciones = decimal.Parse(Motor.LeerEscalar("Select count(*) From Vinculacion_TPP where CodVinculacionEstado=1 and CodEmpleado=" + dCodEmpleado.ToString(), 0).ToString());
            }
            return dNumVinculaciones;
        }

        /// <summary>
        /// Metodo que valida que no se vayan a cruzar novedades en la insercion o actualizacion
        /// </summary>
        /// <param name="NumVinculacion"> Numero de vinculacion del empleado</param>
        /// <param name="FechaIni"> Fecha inicial de la novedad</param>
        /// <param name="FechaFin">fecha final de la novedad</param>
        private void SeEncuentraNovedadesCruzadas(decimal NumVinculacion, DateTime FechaIni, object FechaFin, object FechaOcurrencia, object Estado, decimal DiasCalendario)
        {
            object oFechaRetiro = System.DBNull.Value;
            using (EvbeLio.PP.BD.ClasesGeneralesBD odatosGenerales = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                // The retirement checks run only when the employee has exactly one active
                // employment.
                if (NumeroVinculacionesActivas() == 1)
                {
                    using (AusenciaPrc Ausencia = new AusenciaPrc(Motor))
                    {

                        // Tests for retirement at the end date when its text is not blank,
                        // otherwise at the start date. The error names the retirement date from
                        // ObtenerFechaRetiro.
                        if (!string.IsNullOrWhiteSpace(FechaFin.ToString()))
                        {
                            if (odatosGenerales.ExisteCausaRetiro2(NumVinculacion, DateTime.Parse(FechaFin.ToString())))
                                throw new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " + Ausencia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString());

                        }
                        else
                        {
                            if (odatosGenerales.ExisteCausaRetiro2(NumVinculacion, FechaIni))
                                throw new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " + Ausencia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString());

                        }
                        // Also rejects the line when a retirement applies at the occurrence date.
                        if (!string.IsNullOrWhiteSpace(FechaOcurrencia.ToString()))
                        {
                            if (odatosGenerales.ExisteCausaRetiro2(NumVinculacion, DateTime.Parse(FechaOcurrencia.ToString())))
                                throw new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " + Ausencia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString());
                        }
                    }
                }

                // Rejects an overlap with another employment-situation event between the start and
                // end dates.
                if (odatosGenerales.ExisteNovSituacionLaboralQueCruza(NumVinculacion, FechaIni, FechaFin))
                    throw new ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario se encuentra en otra novedad en estas fechas");

                // The absence check covers the occurrence date plus calendar days minus one. For
                // example, 3 days starting on day D covers D to D+2. Its last argument is false
                // for states H and A and true for the rest.
                if (odatosGenerales.ExisteNovedadVinculacion(NumVinculacion, DateTime.Parse(FechaOcurrencia.ToString()), DateTime.Parse(FechaOcurrencia.ToString()).AddDays(Int32.Parse(DiasCalendario.ToString()) - 1), (Estado.ToString().Equals("H")||Estado.ToString().Equals("A")) ? false : true))
                    throw new ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario se encuentra en una novedad de Ausencias");

                // Rejects start-to-end ranges that fall in vacations.
                if (odatosGenerales.EsFechaEnVacaciones(NumVinculacion, FechaIni, FechaFin))
                    throw new ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario se encuentra en vacaciones");

                // Checks vacations over the occurrence-based range. ValidaFechaVacacionesCruzadas
                // either throws or returns true, and a true result is rejected here with its own
                // message.
                if (ValidaFechaVacacionesCruzadas(NumVinculacion, DateTime.Parse(FechaOcurrencia.ToString()), DateTime.Parse(FechaOcurrencia.ToString()).AddDays(Int32.Parse(DiasCalendario.ToString()) - 1)))
                    throw new ApplicationException("No se pued ingresar este tipo de  Novedad. La inserción interrumpe vacaciones del Funcionario.  Valide la información e inserte desde la funcionalidad");

                if (odatosGenerales.EsFechaEnVacaciones(NumVinculacion, FechaIni, FechaFin))
                    throw new ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario se encuentra en vacaciones");

                // The payment-frequency check runs only when a state is set and it is not H.
                if (oEstado != null && oEstado != DBNull.Value && !oEstado.ToString().Equals("H"))
                    ValidarFrecuenciaPago(NumVinculacion, FechaIni, FechaFin);
            }
        }

        /// <summary>
        /// Throws when the start date is earlier than the start date of the employment's current
        /// payment frequency. FechaFin is not used.
        /// </summary>
        public void ValidarFrecuenciaPago(decimal NumVinculacion, DateTime FechaIni, object FechaFin)
        {

            using (EvbeLio.PP.BD.ClasesGeneralesBD DatosGenerales = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {

                // Looks up the current employment detail, then the frequency code for that detail.
                decimal dCodVinculacionDet = DatosGenerales.VinculacionDetActual(NumVinculacion);

                decimal dFrecuenciaPago = DatosGenerales.ObtenerCodFrecuencia(NumVinculacion, dCodVinculacionDet);
                // A frequency code of 0 skips the check.
                if (dFrecuenciaPago != 0)
                { //0 si es undefined
                    // The frequency start date comes back as text and is parsed with
                    // DateTime.Parse.
                    if (FechaIni < DateTime.Parse(DatosGenerales.FechaIniFrecuencia_TCL(dFrecuenciaPago)))
                        throw new ApplicationException("No se puede ingresar este tipo de  Novedad. La fecha inicial es menor a la frecuencia de pago");
                }
            }
        }

        /// <summary>
        /// Método de validacion que exige obligatoriamente ciertas columnas del archivo
        /// </summary>
        /// <param name="xSplit"></param>
        /// <returns></returns>
        private bool ValidarCampos(string[] xSplit)
        {
            // Resets the optional values to DBNull so a blank column on this line does not reuse a
            // value left from an earlier line.
            oOtraEntidad = System.DBNull.Value;
            oCodTipoEntidadExpide = System.DBNull.Value;
            oCodCiudadEntidad = System.DBNull.Value;
            oCodEntidad = System.DBNull.Value;
            oTipoEntidad = System.DBNull.Value;
            oCodDiagnosticoTipo = System.DBNull.Value;
            oRegistroMedico = System.DBNull.Value;
            oFechaSolicitudPermiso = System.DBNull.Value;
            oMotivoPermiso = System.DBNull.Value;
            oCodActoAdministrativo = System.DBNull.Value;
            oFechaActoAdministrativo = System.DBNull.Value;
            oNumeroActoAdministrativo = System.DBNull.Value;
            oObs = System.DBNull.Value;
            oNumeroIncapacidad = System.DBNull.Value;
            oCodSituacionLaboral = System.DBNull.Value;


            // Shared helpers for holiday counting and the catalogue lookups below.
            UtilHGBD LocalUtilHG = new UtilHGBD(Motor);
            AusenciaPrc LocalAusencia = new AusenciaPrc(Motor);

            decimal dCantDiasNoHabiles;
            // Country code used when counting non-working days between the start and end dates.
            decimal dCodPais = 1;
            Boolean bResul;
            string sDato = "";


            #region Valida CodEmpleado
            // Column 0: employee code. It must be numeric, appear exactly once in Empleado_TPP and
            // have an active employment.
            sDato = xSplit[0].ToString();
            if (sDato == "" || !Validar.EsNumero(sDato))
            {
                sRespuesta = "Codigo de Empleado NO valido, el codigo no existe en la base de datos";
                return false;
            }

            dCodEmpleado = decimal.Parse(sDato);

            if (decimal.Parse(Motor.LeerEscalar("Select Count(*) From Empleado_TPP Where CodEmpleado =" + dCodEmpleado.ToString(), 0).ToString()) != 1)
            {
                sRespuesta = "Codigo de Empleado NO valido";
                return false;
            }

            // Also loads dNumVinculacion, which the extension and overlap checks below need.
            if (!ValidarNumeroVinculacion())
            {
                return false;
            }
            #endregion

            #region Valida si es valido el Campo CodAusenciaTipo
            // Column 1: absence type code. It must be numeric and exist in the type catalogue.
            sDato = xSplit[1].ToString();
            if (sDato == "" || !Validar.EsNumero(sDato))
            {
                sRespuesta = "Codigo del tipo de ausencia NO es valido";
                return false;
            }

            dCodAusenciaTipo = decimal.Parse(sDato);

            if (!LocalAusencia.ExisteAusenciaTipo(dCodAusenciaTipo))
            {
                sRespuesta = "Codigo del tipo de ausencia NO es valido, el codigo no existe en la base de datos";
                return false;
            }
            #endregion

            #region Valida si es valido el subtipo del tipo de ausencia
            // Column 2: subtype code. It must be numeric and exist under the type just parsed.
            sDato = xSplit[2].ToString();
            if (sDato == "" || !Validar.EsNumero(sDato))
            {
                sRespuesta = "Codigo del subtipo de ausencia NO es valido";
                return false;
            }
            dCodAusenciaSubTipo = decimal.Parse(sDato);
            if (!LocalAusencia.ExisteAusenciaSubTipo(dCodAusenciaTipo, dCodAusenciaSubTipo))
            {
                sRespuesta = "Codigo del subtipo de ausencia NO es valido, el codigo no existe en la base de datos";
                return false;
            }
            #endregion

            #region Valida si es valido el FechaIni
            // Column 3: start date. The first conversion only tests validity. Its side-effect
            // message is replaced by the generic one here.
            sDato = xSplit[3].ToString();
            if (sDato == "" || ConvertirFecha(sDato, "").Equals(DateTime.MinValue))
            {
                sRespuesta = "Es necesario una fecha inicial valida";
                return false;
            }


            dtFechaIni = ConvertirFecha(sDato, "Fecha Inicial");
            // Safe to test, because sRespuesta was cleared before this line and a valid first
            // conversion wrote nothing.
            if (sRespuesta != "") return false;
            #endregion

            #region Valida si es valida la fecha FechaFin y los dias calendario
            // Column 4: calendar days. The end date is derived from it, and working days are
            // calendar days minus non-working days in the range.
            sDato = xSplit[4].ToString();
            if (sDato != "" && Validar.EsNumero(sDato))
            {
                dDiasCalendario = decimal.Parse(sDato);
                // The start day counts as day one. For example, 5 days starting on day D end on
                // D+4, while 0 days gives D−1 and is rejected just below.
                dtFechaFin = dtFechaIni.AddDays((double)dDiasCalendario - 1);

                dCantDiasNoHabiles = LocalUtilHG.DiasNoHabiles(dCodPais, dtFechaIni, dtFechaFin);
                dDiasHabiles = dDiasCalendario - dCantDiasNoHabiles;
            }
            else
            {
                sRespuesta = "El número de Días Calendario es obligatorio";
                return false;
            }

            if (dtFechaIni > dtFechaFin)
            {
                sRespuesta = "La Fecha de inicio NO puede ser mayor a la fecha final";
                return false;
            }

            #endregion

            #region Validar Fecha de Ocurrencia
            // Column 5: occurrence date. It is required and must not be after the start date.
            sDato = xSplit[5].ToString();
            if (sDato.Equals(string.Empty))
            {
                sRespuesta = "Se requiere la Fecha de Ocurrencia";
                return false;
            }

            oFechaOcurrencia = ConvertirFecha(sDato, "Fecha Ocurrencia");
            if (sRespuesta != "") return false;

            // The cast is valid because ConvertirFecha returns a DateTime even on failure, and
            // that case already returned above.
            if ((DateTime)oFechaOcurrencia > dtFechaIni)
            {
                sRespuesta = "La Fecha Ocurrencia no puede ser mayor a la Fecha Inicial de la Ausencia.";
                return false;
            }
            #endregion

            #region Valida si es valido el CodAusenciaEstado
            // Column 6: absence state code. It must be numeric and exist in the state catalogue.
            sDato = xSplit[6].ToString();
            if (sDato == "" || !Validar.EsNumero(sDato))
            {
                sRespuesta = "Se requiere ingresar el codigo del estado de la ausencia";
                return false;
            }
            dCodAusenciaEstado = decimal.Parse(sDato);
            if (!LocalAusencia.ExisteAusenciaEstado(dCodAusenciaEstado))
            {
                sRespuesta = "Se requiere ingresar un codigo del estado de la ausencia valido, el codigo no existe en la base de datos";
                return false;
            }
            #endregion

            #region Valida si es prorroga
            // Column 7: extension flag. Only uppercase "S" or "N" is accepted.
            sDato = xSplit[7].ToString();

            if (sDato == "")
            {
                sRespuesta = "Se requiere el dato de si es prorroga o no";
                return false;
            }
            oEsProrroga = sDato;

            oProrrogaSecuencia = System.DBNull.Value;

            // For an extension, the latest extension sequence for the same employment, type and
            // subtype must qualify. A true result from DiasPermitidosProrroga means the gap is too
            // long and rejects the line.
            if (oEsProrroga.ToString().Equals("S"))
            {
                oProrrogaSecuencia = LocalAusencia.DarMaxSecuenciaProrroga(dNumVinculacion, dCodAusenciaTipo, dCodAusenciaSubTipo);
                if (!LocalAusencia.AplicaParaProrroga(int.Parse(oProrrogaSecuencia.ToString()), dNumVinculacion, dCodAusenciaTipo, dCodAusenciaSubTipo))
                {
                    sRespuesta = "No puede ser prorroga debido a que no corresponde al mismo tipo de incapacidad anterior";
                    return false;
                }

                if (LocalAusencia.DiasPermitidosProrroga(int.Parse(oProrrogaSecuencia.ToString()), dNumVinculacion, dCodAusenciaTipo, dCodAusenciaSubTipo, dtFechaIni))
                {
                    sRespuesta = "Los dias entre la prorroga y la ausencia superan el máximo permitido.";
                    return false;
                }
            }
            else if (!oEsProrroga.ToString().Equals("S") && !oEsProrroga.ToString().Equals("N"))
            {
                sRespuesta = "El dato de si es prorroga, esta mal diligenciado, valores admitidos S o N";
                return false;
            }
           
            #endregion

            #region Valida si es valido el CodDiagnosticoTipo

            // The subtype's option bits decide which later columns are required. Bit 8 requires a
            // diagnosis, and bit 2 requires the administrative act. For example, options 10
            // requires both.
            Int32 iOpciones = (Int32)LocalAusencia.OpcionesAusenciaSubTipo(dCodAusenciaTipo, dCodAusenciaSubTipo);

            if ((iOpciones & 8) == 8)
            {
                sDato = xSplit[8].ToString();
                if (sDato == "")
                {
                    sRespuesta = "Se requiere el codigo del tipo de diagnostico";
                    return false;
                }
                oCodDiagnosticoTipo = sDato;
            }
            else
            {
                // Without bit 8 the diagnosis is optional but still stored when present.
                sDato = xSplit[8].ToString();
                if (sDato != "")
                    oCodDiagnosticoTipo = sDato;
            }

            // An unset diagnosis is DBNull, whose text is empty, so the catalogue check only runs
            // for a supplied code.
            if (oCodDiagnosticoTipo.ToString() != "")
            {
                if (!LocalAusencia.ExisteDiagnosticoTipo(oCodDiagnosticoTipo.ToString()))
                {
                    sRespuesta = "Tipo de diagnostico no valido, el codigo no existe en la base de datos";
                    return false;
                }
            }

            #endregion

            #region Valida el registro medico
            // Column 9: medical registration, kept up to 30 characters.
            sDato = xSplit[9].ToString();
            if (sDato != "")
                oRegistroMedico = sDato.Length > 30 ? sDato.Substring(0, 30) : sDato;
            #endregion

            #region Valida la fecha de solicitud del permiso
            // Column 10: optional permit request date. If present it must convert.
            sDato = xSplit[10].ToString();
            if (sDato != "")
            {
                oFechaSolicitudPermiso = ConvertirFecha(sDato, "Fecha Solicitud Permiso");
                if (sRespuesta != "") return false;
            }
            #endregion

            #region Valida el motivo del permiso
            // Column 11: permit reason, kept up to 255 characters.
            sDato = xSplit[11].ToString();
            if (sDato != "")
                oMotivoPermiso = sDato.Length > 255 ? sDato.Substring(0, 255) : sDato;
            #endregion

            #region Valida el codigo del acto administrativo 
            // Columns 12–14: administrative act code, date and number. All three are required when
            // bit 2 is set; the number is kept up to 15 characters.
            Boolean bActoAdminObligatorio = (iOpciones & 2) == 2;
            if (bActoAdminObligatorio)
            {
                sDato = xSplit[12].ToString();
                if (sDato == "" || !Validar.EsNumero(sDato))
                {
                    sRespuesta = "Se requiere un codigo del Acto Administrativo valido";
                    return false;
                }
                else
                {
                    oCodActoAdministrativo = decimal.Parse(sDato);
                }

                sDato = xSplit[13].ToString();
                if (sDato == "" || ConvertirFecha(sDato, "").Equals(DateTime.MinValue))
                {
                    sRespuesta = "Es necesario una fecha del acto administrativo valida";
                    return false;
                }
                oFechaActoAdministrativo = ConvertirFecha(sDato, "Fecha Acto Administrativo");
                if (sRespuesta != "") return false;

                sDato = xSplit[14].ToString();
                if (sDato == "")
                {
                    sRespuesta = "Se requiere el numero del Acto Administrativo";
                    return false;
                }
                else
                {
                    oNumeroActoAdministrativo = (sDato.Length > 15 ? sDato.Substring(0, 15) : sDato);
                }
            }
            else
            {
                // Without bit 2 each of the three act columns is optional, but a supplied code
                // must be numeric and a supplied date must convert.
                sDato = xSplit[12].ToString();
                if (sDato != "")
                {
                    if (Validar.EsNumero(sDato))
                        oCodActoAdministrativo = decimal.Parse(sDato);
                    else
                    {
                        sRespuesta = "Codigo de acto administrativo NO es un numero valido";
                        return false;
                    }
                }

                sDato = xSplit[13].ToString();
                if (sDato != "")
                {
                    oFechaActoAdministrativo = ConvertirFecha(sDato, "Fecha Acto Administrativo");
                    if (sRespuesta != "") return false;
                }

                sDato = xSplit[14].ToString();
                if (sDato != "")
                    oNumeroActoAdministrativo = (sDato.Length > 15 ? sDato.Substring(0, 15) : sDato);
            }

            // Any act code that was set must exist in the catalogue, whether it was required or
            // optional.
            if (oCodActoAdministrativo.ToString() != "")
            {
                if (!LocalAusencia.ExisteActoAdministrativo(decimal.Parse(oCodActoAdministrativo.ToString())))
                {
                    sRespuesta = "El codigo del acto administrativo no es valido, el codigo no existe en la base de datos";
                    return false;
                }
            }
            #endregion

            #region Valida Usuario Actualiza el Usuario en la Clase.

            // The recorded user is the one from the engine's certificate, not a file column.
            oUsuario = Motor.Certificado.Usuario;

            #endregion

            #region Valida observacion

            // Column 15: observation, kept up to 255 characters.
            sDato = xSplit[15].ToString();
            if (sDato != "")
                oObs = sDato.Length > 255 ? sDato.Substring(0, 255) : sDato;
            #endregion

            #region Valida el numero de Incapacidad
            // Column 16: incapacity number. It is optional but must be numeric and is stored as
            // text.
            sDato = xSplit[16].ToString();
            if (sDato != "")
            {
                if (Validar.EsNumero(sDato))
                    oNumeroIncapacidad = sDato;
                else
                {
                    sRespuesta = "el numero de incapacidad NO es un numero valido";
                    return false;
                }
            }
            #endregion

            #region Valida el estado
            // Column 17 is read when the line has 18 or more fields. With any value other than
            // uppercase H, R or N, the state is R.
            if (xSplit.Length >= 18 && !string.IsNullOrWhiteSpace(xSplit[17].ToString()) && (xSplit[17].ToString().Equals("H") || xSplit[17].ToString().Equals("R") || xSplit[17].ToString().Equals("N")))
                oEstado = xSplit[17].ToString();
            else
                oEstado = "R";
            #endregion

            #region Valida si tiene CodSituacionLaboral
            // When the subtype maps to an employment-event code other than 0, the matching
            // employment-situation code is stored for the insert.
            decimal CodVinculacionNovedadAusenciaSubTipo = LocalAusencia.CodVinculacionNovedadAusenciaSubTipo(dCodAusenciaTipo, dCodAusenciaSubTipo);
            if (CodVinculacionNovedadAusenciaSubTipo != 0)
                oCodSituacionLaboral = LocalAusencia.DarCodSituacionLaboral(CodVinculacionNovedadAusenciaSubTipo);
            #endregion


            #region Valida  Ciudad/Pais Entidad
            // Column 18: optional entity city. It must be numeric and ValidarCiudad must return a
            // non-blank value.
            if (xSplit.Length >= 19 && !string.IsNullOrWhiteSpace(xSplit[18].ToString()))
            {
                if (Validar.EsNumero(xSplit[18].ToString()))
                {
                    using (EvbeLio.PP.BD.ClasesGeneralesBD odatosGenerales = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                    {
                        if (!string.IsNullOrWhiteSpace(Convert.ToString(odatosGenerales.ValidarCiudad(Convert.ToDecimal(xSplit[18].ToString())))))
                        {
                            oCodCiudadEntidad = xSplit[18].ToString();
                        }
                        else
                        {
                            sRespuesta = "Codigo de Ciudad Entidad NO es valido, el codigo no existe en la base de datos";
                            return false;
                        }
                    }
                }
                else
                {
                    sRespuesta = "Codigo de Ciudad Entidad NO es valido, debe ser numerico";
                    return false;
                }
            }
            #endregion

            #region Tipo de Entidad 
            // Column 19: entity type, stored as text when present.
            if (xSplit.Length >= 20 && !string.IsNullOrWhiteSpace(xSplit[19].ToString()))
            {
                oTipoEntidad = xSplit[19].ToString();
            }
            #endregion

            #region Valida lugar donde expide
            // Column 22: issuing entity type code, which must be numeric. Code "8" takes the
            // entity name from column 21; any other code requires a numeric entity code in column
            // 20.
            if (xSplit.Length >= 23 && !string.IsNullOrWhiteSpace(xSplit[22].ToString()))
            {
                if (Validar.EsNumero(xSplit[22].ToString()))
                    oCodTipoEntidadExpide = xSplit[22].ToString();
                else
                {
                    sRespuesta = "El codigo del tipo de entidad que expide NO es valido, debe ser numerico";
                    return false;
                }
                if (xSplit[22].ToString() == "8") //OTRO.
                {
                    oOtraEntidad = xSplit[21].ToString();
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(xSplit[20].ToString()) && Validar.EsNumero(xSplit[20].ToString()))
                        oCodEntidad = xSplit[20].ToString();
                    else
                    {
                        sRespuesta = "Codigo de la Entidad NO es valido, debe ser numerico";
                        return false;
                    }
                }
            }
            #endregion

            // Reaching here means every column passed and the fields are ready for the insert.
            return true;
        }


        /// <summary>
        /// Returns false when the range does not touch vacations. On overlap it returns true when
        /// MotivoPermitido accepts the current subtype and throws otherwise.
        /// </summary>
        public bool ValidaFechaVacacionesCruzadas(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (AusenciaPrc Ausencia = new AusenciaPrc(Motor))
            {
                if (Ausencia.EsFechaEnVacaciones(NumVinculacion, FechaIni, FechaFin))
                {
                    //Valida si es un permiso Remunerado y si no existe una novedad de Vacaciones,permite ingresar
                    if (Ausencia.MotivoPermitido(this.dCodAusenciaSubTipo))
                        return true;

                    throw new ApplicationException("No se puede ingresar este tipo de  Novedad. El Empleado se encuentra en vacaciones");
                }
                // No vacation overlap, so the caller continues with its remaining checks.
                return false;
            }
        }


    }
}
