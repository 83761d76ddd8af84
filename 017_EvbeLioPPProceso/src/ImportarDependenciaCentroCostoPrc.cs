/*
 * Imports a delimited text file that moves employees to a new dependency, encargo dependency, cost
 * centre and encargo cost centre from a given start date. Inicializar must run first: it marks the
 * request as in process and downloads the stored file to disk. Ejecutar then runs the import
 * between two audit entries. EjecutarImportarDependencia reads the file line by line and passes
 * each line to bProcesarLineaSPImportarDependencia, which validates six fields into instance
 * fields and then either updates the employee's current detail record in place or closes it and
 * inserts a new one. Per-line failures come back through the shared sRespuesta field and are
 * gathered into an in-memory report that is attached to the request at the end.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;
using System.Data.Common;
using EvbeLio.PP.BD;
using EvbeLio.AH.BD;
namespace EvbeLio.PP.Proceso
{
    /// <summary> Clase ImportarDependenciaCentroCostoPrc
    /// </summary>
    public class ImportarDependenciaCentroCostoPrc
    {
        #region Declarar Variables
        /// <summary>
        /// Data-access context handed to each BD helper created here, and used for configuration
        /// reads and audit entries.
        /// </summary>
        private Motor Motor;
        private Int64 CodArchivo;
        /// <summary>
        /// Request whose state is updated as the import advances and to which the result report is
        /// attached.
        /// </summary>
        private Int64 Peticion;
        /// <summary>
        /// Error text for the line being processed. The read loop clears it before each line, and
        /// the validators and ConvertirFecha set it, so a non-empty value after ConvertirFecha
        /// means the date failed.
        /// </summary>
        private string sRespuesta;

        /// <summary>
        /// Local path of the file downloaded by Inicializar; Ejecutar reads it, so Inicializar has
        /// to be called first.
        /// </summary>
        string ArchivoDescargado;
        string Separador;
        string Accion;

        /// <summary>
        /// Employee code taken from field 0 of the current line.
        /// </summary>
        decimal dCodEmpleado;
        object oRefNumVinculacion = DBNull.Value;
        object oRefVinculacionDet = DBNull.Value;
        object oCodAreaEducativa = DBNull.Value;
        object oCodNivelEducacion = DBNull.Value;
        object oCodNivelDicta = DBNull.Value;
        object oObs = DBNull.Value;
        object oCodActoAdministrativo = DBNull.Value;
        object oFechaActoAdministrativo = DBNull.Value;
        object oNumeroActoAdministrativo = DBNull.Value;
        /// <summary>
        /// Current employment number and the detail found for the line's start date; both are
        /// overwritten for each line.
        /// </summary>
        decimal dNumVinculacion;
        decimal dVinculacionDet;
        decimal dNuevoVinculacionDet;
        object oCodAreaEducativaTecnica = DBNull.Value;
        object oOrigen = DBNull.Value;
        object oDetOrigen = DBNull.Value;
        object oDetOrigen2 = DBNull.Value;
        /// <summary>
        /// Start date from field 5, read by ConvertirFecha.
        /// </summary>
        DateTime dtFechaIni;
        object oGrado = DBNull.Value;
        object oGradoEncargo = DBNull.Value;
        object oOtraAreaEducativaTecnica = DBNull.Value;
        /// <summary>
        /// Cost centre and encargo cost centre from fields 3 and 4, following the same DBNull rule
        /// as the dependency fields.
        /// </summary>
        object oCodCentroCosto = DBNull.Value;
        object oCentroCostoEncargo = DBNull.Value;
        object CentroCostoEncargo = DBNull.Value;
        object CodDependenciaEncargo = DBNull.Value;
        object FechaFinLiq = DBNull.Value;
        object FechaLiqRetroActivo = DBNull.Value;
        object CodEncargo = DBNull.Value;
        /// <summary>
        /// Novedad code read from configuration 1221, default 57, at the start of each import and
        /// passed with every detail inserted.
        /// </summary>
        decimal dCodVinculacionNovedad;

        object oCodSucursal = DBNull.Value;
        object oBasicoEncargo = DBNull.Value;

        /// <summary>
        /// For the dependency and cost centre fields, DBNull means the column was blank in the file
        /// and that column is left as it is, while a string holds a validated new code.
        /// </summary>
        object oCodDependencia;
        object oCodDependenciaEncargo;

        string sCodDependencia;
        string sCodCentroCosto;
        /// <summary>
        /// Start date of the pay frequency for the current employment; a line whose start date is
        /// earlier is rejected.
        /// </summary>
        DateTime dtFechaIniFrecuencia;
        #endregion

        /// <summary>Constructor con parametros.
        /// </summary>
        public ImportarDependenciaCentroCostoPrc(Motor Motor)
        {
            this.Motor = Motor;
        }

        /// <summary> Primer Metodo que pasa, inicializa las variables
        /// </summary>
        public void Inicializar(Int64 CodArchivo, string Separador, Int64 Peticion, string Accion)
        {
            this.CodArchivo = CodArchivo;
            this.Separador = Separador;
            this.Peticion = Peticion;
            this.Accion = Accion;

            // Target folder is Archivos under the application base directory, ending with a
            // separator.
            string sRutaArchivos = AppDomain.CurrentDomain.BaseDirectory + System.IO.Path.DirectorySeparatorChar + "Archivos" + System.IO.Path.DirectorySeparatorChar;

            using (PeticionBD Peticio = new PeticionBD(Motor))
            {
                Peticio.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Iniciando...");
            }
            using (ArchivoBD Archivo = new ArchivoBD(Motor))
            {
                // Writes the stored file into that folder and keeps the resulting path for
                // Ejecutar.
                ArchivoDescargado = Archivo.DescargarArchivoDisco(CodArchivo, sRutaArchivos);
            }

        }
        /// <summary> Segundo metodo que pasa, luego del inicializar
        /// </summary>
        public void Ejecutar()
        {
            string mensaje = string.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}", Peticion, "IMPARCHIVO", "Reubicar Emp por Dependencia - Centro Costo");
            Motor.Auditoria.Pista("IMP", "Importacion", "E", mensaje);

            // Uses the path stored by Inicializar and the separator and action passed to it.
            EjecutarImportarDependencia(ArchivoDescargado, Separador, Accion);

            mensaje = string.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}", Peticion, "IMPARCHIVO", "Reubicar Emp por Dependencia - Centro Costo");
            Motor.Auditoria.Pista("IMP", "Importacion", "E", mensaje);

        }

        /// <summary> Permite hacer la Importación del archivo viene desde Ejecutar.
        /// </summary>
        public void EjecutarImportarDependencia(string sArchivo, string sSeparador, string sCaso)
        {
            FileStream myFileStreamError;
            FileStream myFileStream;

            StreamReader myStreamReader;
            StreamWriter myStreamWriterStreamError;
            MemoryStream memStream = null;
            string sLinea, sLineaError, sLineaNumRegistros;
            int iTotalLineas = 0;
            int iTotalLineasError = 0;
            int iTotalLineasCargadas = 0;
            // First pass: this stream is read only to count non-empty lines, and it is closed at
            // the very end of the method.
            myFileStreamError = File.OpenRead(sArchivo);

            // A non-numeric value in configuration 1221 makes decimal.Parse throw before any line
            // is read.
            dCodVinculacionNovedad = decimal.Parse(Motor.LeerConfiguracion(1221, "57").ToString());
            // Rejected lines and the summary go to this in-memory report, not to a file.
            memStream = new MemoryStream();
            myStreamWriterStreamError = new StreamWriter(memStream);

            int iNumeroTotalRegistrosArchivo = 0;
            StreamReader reader1 = new StreamReader(myFileStreamError);
            // Counts lines that are not empty strings; a line of spaces still counts. The total
            // lets the second pass recognise the last data line.
            while (reader1.Peek() > -1)
            {
                sLinea = reader1.ReadLine();
                if (sLinea != "")
                {
                    iNumeroTotalRegistrosArchivo = iNumeroTotalRegistrosArchivo + 1;
                }
            }

            // Second pass reopens the file from the start for the actual processing.
            myFileStream = File.OpenRead(sArchivo);
            myStreamReader = new StreamReader(myFileStream);
            int iLineaConDato = 0;
            while (myStreamReader.Peek() > -1)
            {
                // Clears the previous line's error so the checks in the line processor start from
                // an empty message.
                sRespuesta = "";
                // Counts every physical line, blank ones included, so this is the 1-based line
                // number used in messages and in the Procesados total.
                iTotalLineas = iTotalLineas + 1;
                sLinea = myStreamReader.ReadLine();
                if (sLinea != "")
                {
                    iLineaConDato = iLineaConDato + 1;
                    if (iNumeroTotalRegistrosArchivo == iLineaConDato && char.IsControl(sLinea[sLinea.Length - 1]))
                    {
                        // The first pass counted the non-empty lines, so this branch fires only on
                        // the last of them, even when blank lines follow it. That line loses a
                        // trailing control character before it is split.
                        sLinea = sLinea.Remove(sLinea.Length - 1);
                    }

                    // Drops any stray line-feed left inside the text.
                    sLinea = sLinea.Replace("\n", "");
                    using (PeticionBD bdPeticion = new PeticionBD(Motor))
                    {
                        // Reports progress on the request before each data line; blank lines are
                        // not reported.
                        bdPeticion.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Procesando Linea:" + iTotalLineas.ToString());
                    }

                    // A false result leaves the reason in sRespuesta.
                    if (bProcesarLineaSPImportarDependencia(sLinea, sSeparador, sCaso, decimal.Parse(iTotalLineas.ToString())) == true)
                    {
                        iTotalLineasCargadas = iTotalLineasCargadas + 1;
                    }
                    else
                    {
                        // Example: a failure on the fourth physical line is written as "Linea 4: "
                        // followed by the message.
                        sLineaError = "Linea " + iTotalLineas.ToString() + ": " + sRespuesta;
                        myStreamWriterStreamError.WriteLine(sLineaError);
                        iTotalLineasError++;
                    }
                }
                else
                {
                    {
                        // Blank lines are written as rejected and counted as errors, but the
                        // import goes on.
                        sLineaError = "Linea " + iTotalLineas.ToString() + ": no contiene datos";
                        myStreamWriterStreamError.WriteLine(sLineaError);
                        iTotalLineasError++;
                    }
                }
            }
            myStreamReader.Close();

            // Example: 10 physical lines with 7 loaded and 3 rejected gives Procesados 10,
            // Importados 7 and Rechachazados 3; a blank line counts in both Procesados and
            // Rechachazados.
            sLineaNumRegistros = "Numero registros Procesados:" + iTotalLineas.ToString() + " Numero registros Importados:" + iTotalLineasCargadas.ToString() + " Numero registros Rechachazados:" + iTotalLineasError.ToString();
            myStreamWriterStreamError.WriteLine(sLineaNumRegistros);
            // Flushing makes memStream.Length reflect the written text before it is checked below.
            myStreamWriterStreamError.Flush();

            using (PeticionBD Peticion = new PeticionBD(Motor))
            {
                // The summary line has just been written, so the report holds text and is attached
                // before the request is marked as finished.
                if (memStream.Length != 0)
                {
                    Peticion.CambiarEstado(this.Peticion, enumPeticionEstado.Proceso, "Insertando Archivo");
                    using (HerramientasReportes Reporte = new HerramientasReportes(Motor))
                    {
                        // Attaches the report to the request as TXT.
                        Reporte.InsertarArchivo(this.Peticion, memStream, "TXT");
                    }
                    Peticion.CambiarEstado(this.Peticion, enumPeticionEstado.Terminado, "Archivo Procesado");
                }
                else
                {
                    Peticion.CambiarEstado(this.Peticion, enumPeticionEstado.Terminado, "Archivo Procesado(Sin Datos)");
                }
            }

            // Closing the writer also closes memStream, so this has to follow the report
            // insertion.
            myStreamWriterStreamError.Close();
            myFileStreamError.Close();
        }

        /// <summary> Metodo que Valida que los campos esten correctos para hacer la Actualización.
        /// </summary>
        public bool bProcesarLineaSPImportarDependencia(string sLinea, string sSeparador, string sCaso, decimal dLinea)
        {
            string sCampo;
            try
            {
                string[] valor;

                // Each character of sSeparador acts as a delimiter on its own.
                valor = sLinea.Split(sSeparador.ToCharArray());

                // GetUpperBound returns the last index, so 5 means exactly six fields: employee,
                // dependency, encargo dependency, cost centre, encargo cost centre and start date.
                int icantidadcampos = valor.GetUpperBound(0);

                if (icantidadcampos != 5)
                {
                    sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                    return false;
                }
                // The employee code is required and must be numeric.
                sCampo = valor[0].ToString();
                if (sCampo == "" || !Validar.EsNumero(sCampo))
                {
                    sRespuesta = "Codigo de Empleado NO valido";
                    return false;
                }
                dCodEmpleado = decimal.Parse(sCampo);

                sCampo = valor[1].ToString();
                // An empty dependency is stored as DBNull so the column is kept; otherwise it must
                // be an active dependency.
                if (sCampo == "")
                {
                    oCodDependencia = DBNull.Value;
                }
                else
                {
                    if (ValidarDependenciaActiva(sCampo))
                        oCodDependencia = sCampo;
                    else
                    {
                        sRespuesta = "Codigo de Dependencia NO valido o Inactivo";
                        return false;
                    }
                }


                // The encargo dependency follows the same rule and also has to be active.
                sCampo = valor[2].ToString();
                if (sCampo == "")
                {
                    oCodDependenciaEncargo = DBNull.Value;
                }
                else
                {
                    if (ValidarDependenciaActiva(sCampo))
                        oCodDependenciaEncargo = sCampo;
                    else
                    {
                        sRespuesta = "Codigo de Dependencia Encargo NO valido";
                        return false;
                    }
                }

                // Cost centre codes are checked through ValidarCentroCosto; blanks become DBNull.
                sCampo = valor[3].ToString();
                if (sCampo == "")
                {
                    oCodCentroCosto = DBNull.Value;
                }
                else
                {
                    if (ValidarCentroCosto(sCampo))
                        oCodCentroCosto = sCampo;
                    else
                    {
                        sRespuesta = "Centro costo NO valido";
                        return false;
                    }
                }

                sCampo = valor[4].ToString();
                if (sCampo == "")
                {
                    oCentroCostoEncargo = DBNull.Value;
                }
                else
                {
                    if (ValidarCentroCosto(sCampo))
                        oCentroCostoEncargo = sCampo;
                    else
                    {
                        sRespuesta = "Centro costo encargo NO valido";
                        return false;
                    }
                }

                sCampo = valor[5].ToString();
                // ConvertirFecha reports failure only through sRespuesta, which the read loop
                // cleared, so that field is checked rather than the returned value.
                dtFechaIni = ConvertirFecha(sCampo, "Fecha Inicial");
                if (sRespuesta != "")
                {
                    return false;
                }
                using (VinculacionBD Vinculacion = new VinculacionBD(Motor))
                {
                    // Configuration 1920 set to S turns on the payroll path, which needs an active
                    // schedule of type 6 before anything is written.
                    bool bNomina = Motor.LeerConfiguracion(1920, "N") == "S" ? true : false;
                    // The employee must have exactly one active employment; otherwise the line
                    // fails with "Empleado NO válido".
                    if (Vinculacion.ExisteUnicaVinculacionActiva(dCodEmpleado))
                    {
                        dNumVinculacion = Vinculacion.ObtieneVinculacionActual(dCodEmpleado);
                        using (VinculacionDetBD VinculacionDet = new VinculacionDetBD(Motor))
                        {
                            dtFechaIniFrecuencia = (DateTime)VinculacionDet.FechaInicioFrecuencia(dNumVinculacion);
                            // Start dates before the frequency start fail the line.
                            if (dtFechaIni >= dtFechaIniFrecuencia) {
                                // Looks up the detail that covers the start date; -1 means none
                                // was found and the line fails.
                                dVinculacionDet = VinculacionDet.BuscarVinculacionDetxFecha2(dNumVinculacion, dtFechaIni);

                            if (dVinculacionDet == -1)
                                throw new ApplicationException(String.Format("No se encuentra vinculacion Detalle para NumVinculacion={0}  Fecha = {1} ", dNumVinculacion, dtFechaIni));
                            // Any unconfirmed detail for this employment blocks the line.
                            if (VinculacionDet.ConteoRegistrosNoConfirmados(dNumVinculacion) > 0)
                                throw new ApplicationException(String.Format("Existen registros no confirmados para la vinculacion NumVinculacion={0} ", dNumVinculacion));

                            // Seleccionar loads that detail into DataSource; its first row is used
                            // as the template below.
                            VinculacionDet.Seleccionar(dNumVinculacion, dVinculacionDet);

                            VinculacionDetDs.VinculacionDet_TPPDataTable DatosVinculacionDetDataTable = (VinculacionDetDs.VinculacionDet_TPPDataTable)VinculacionDet.DataSource;

                            VinculacionDetDs.VinculacionDet_TPPRow drDatosVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPRow)DatosVinculacionDetDataTable.Rows[0];

                            // When the new start date equals the found detail's start, the change
                            // is made on that detail itself and no new detail is created.
                            if (drDatosVinculacionDet.FechaIni == dtFechaIni)
                            {
                                // Fails when no supplied code differs from the stored one.
                                if (!ValidarQueAlMenosCambieUnaColumna(drDatosVinculacionDet))
                                    throw new ApplicationException(String.Format("No se aplicaron cambios para la NumVinculacion={0} porque la informacion es igual a la registrada ", dNumVinculacion));

                                    using (CronogramaBD Cronograma = new CronogramaBD(Motor))
                                    {
                                        // The in-place update happens only when the payroll flag
                                        // is on and a type 6 schedule is active; both other cases
                                        // fail with the same schedule message.
                                        if (bNomina)
                                        {
                                            if (Cronograma.ExisteActivo(6))
                                            {
                                                VinculacionDet.ActualizarCamposDependenciaoCentroCosto(dNumVinculacion, dVinculacionDet, oCodDependencia, oCodDependenciaEncargo, oCodCentroCosto, oCentroCostoEncargo);
                                            }
                                            else
                                            {
                                                throw new ApplicationException("No existe un Cronograma Activo para este tipo de Novedad, sus datos no han sido cargados");
                                            }
                                        }
                                        else
                                        {
                                            throw new ApplicationException("No existe un Cronograma Activo para este tipo de Novedad, sus datos no han sido cargados");
                                        }
                                    }
                            }
                            else
                            {


                            // A different start date splits the found detail at the new date. With
                            // the payroll flag on, an active type 6 schedule is required; with it
                            // off, the split goes ahead without that check.
                            using (CronogramaBD Cronograma = new CronogramaBD(Motor))
                            {
                                if (bNomina)
                                {
                                    if (Cronograma.ExisteActivo(6))
                                    {
                                        // Ends the found detail the day before the new start, so a
                                        // start on day 15 closes it on day 14 and the two ranges
                                        // meet without overlapping.
                                        DateTime dFechaFinal = dtFechaIni.AddDays(-1);
                                        VinculacionDet.ActualizarFechaFinal(dNumVinculacion, dVinculacionDet, dFechaFinal);
                                        // Only supplied codes replace the copied values; blank
                                        // fields keep the values of the found detail.
                                        if (oCodDependencia != DBNull.Value)
                                            drDatosVinculacionDet.CodDependencia = (String)oCodDependencia;
                                        if (oCodDependenciaEncargo != DBNull.Value)
                                            drDatosVinculacionDet.CodDependenciaEncargo = (String)oCodDependenciaEncargo;
                                        if (oCodCentroCosto != DBNull.Value)
                                            drDatosVinculacionDet.CodCentroCosto = (String)oCodCentroCosto;
                                        if (oCentroCostoEncargo != DBNull.Value)
                                            drDatosVinculacionDet.CodCentroCostoEncargo = (String)oCentroCostoEncargo;
                                        drDatosVinculacionDet.FechaIni = dtFechaIni;
                                        drDatosVinculacionDet.FechaIniLiq = dtFechaIni;
                                        // The row keeps every other column of the found detail and
                                        // gets a new detail number.
                                        drDatosVinculacionDet.VinculacionDet = VinculacionDet.CalculaVinculacionDet(dNumVinculacion);

                                        // Inserts the copied row as a new detail with the novedad
                                        // code from configuration 1221 and the current time.
                                        VinculacionDet.Insertar(
                                        drDatosVinculacionDet.CodEmpleado, drDatosVinculacionDet.VinculacionDet, drDatosVinculacionDet.NumVinculacion, drDatosVinculacionDet["FechaIniLiq"],
                                        drDatosVinculacionDet["FechaFinLiq"], drDatosVinculacionDet["FechaLiqRetroActivo"], drDatosVinculacionDet["FechaIni"], drDatosVinculacionDet["FechaFin"], drDatosVinculacionDet.CodEsquema,
                                        drDatosVinculacionDet.CodCargoEmpresa, drDatosVinculacionDet.CodNivelContratacion, drDatosVinculacionDet.CodFrecuencia, drDatosVinculacionDet.CodDedicacionLaboral,
                                        drDatosVinculacionDet.CodCentroCosto, drDatosVinculacionDet.Basico, drDatosVinculacionDet.CodTurno, drDatosVinculacionDet.CodSituacionLaboral,
                                        drDatosVinculacionDet["CodEncargo"], drDatosVinculacionDet["BasicoEncargo"], drDatosVinculacionDet.CodGrupoRiesgo, drDatosVinculacionDet["CodSucursal"], drDatosVinculacionDet.CodDependencia,
                                        drDatosVinculacionDet.ManejaPuntos, dCodVinculacionNovedad, drDatosVinculacionDet.CodArea, drDatosVinculacionDet.CodCiudadUbicacionLaboral,
                                        drDatosVinculacionDet.TipoReg, drDatosVinculacionDet["RefNumVinculacion"], drDatosVinculacionDet.RealVinculacionDet, drDatosVinculacionDet["RefVinculacionDet"], drDatosVinculacionDet["CodAreaEducativa"],
                                        drDatosVinculacionDet["CodAreaEducativaTecnica"], drDatosVinculacionDet["CodNivelEducacion"], drDatosVinculacionDet["CodNivelDicta"], drDatosVinculacionDet.CodVinculacionTipo, drDatosVinculacionDet["Obs"],
                                        drDatosVinculacionDet["CodActoAdministrativo"], drDatosVinculacionDet["FechaActoAdministrativo"], drDatosVinculacionDet["NumeroActoAdministrativo"],
                                        DateTime.Now, drDatosVinculacionDet.Usuario, drDatosVinculacionDet.HorasTrab, drDatosVinculacionDet.Origen, drDatosVinculacionDet["DetOrigen"], drDatosVinculacionDet["DetOrigen2"], drDatosVinculacionDet.Grado, drDatosVinculacionDet["GradoEncargo"],
                                        drDatosVinculacionDet["OtraAreaEducativaTecnica"], drDatosVinculacionDet["CodDependenciaEncargo"], drDatosVinculacionDet["CodCentroCostoEncargo"],
                                        "", "", null);
                                        // Loads the projected details for this employment and
                                        // applies the new codes to each one that still differs.
                                        VinculacionDet.CargarRegistrosProyectados(dNumVinculacion, dVinculacionDet);
                                        // DataSource now holds the projected rows instead of the
                                        // template loaded by Seleccionar.
                                        DatosVinculacionDetDataTable = (VinculacionDetDs.VinculacionDet_TPPDataTable)VinculacionDet.DataSource;
                                        foreach (VinculacionDetDs.VinculacionDet_TPPRow row in DatosVinculacionDetDataTable.Rows)
                                        {
                                            if (ValidarQueAlMenosCambieUnaColumna(row))
                                                VinculacionDet.ActualizarCamposDependenciaoCentroCosto(dNumVinculacion, row.VinculacionDet, oCodDependencia, oCodDependenciaEncargo, oCodCentroCosto, oCentroCostoEncargo);
                                        }
                                    }
                                    else
                                    {
                                        throw new ApplicationException("No existe un Cronograma Activo para este tipo de Novedad, sus datos no han sido cargados");
                                    }
                                }
                                else
                                {
                                    // The same split as above, without the schedule check.
                                    DateTime dFechaFinal = dtFechaIni.AddDays(-1);
                                    VinculacionDet.ActualizarFechaFinal(dNumVinculacion, dVinculacionDet, dFechaFinal);
                                    if (oCodDependencia != DBNull.Value)
                                        drDatosVinculacionDet.CodDependencia = (String)oCodDependencia;
                                    if (oCodDependenciaEncargo != DBNull.Value)
                                        drDatosVinculacionDet.CodDependenciaEncargo = (String)oCodDependenciaEncargo;
                                    if (oCodCentroCosto != DBNull.Value)
                                        drDatosVinculacionDet.CodCentroCosto = (String)oCodCentroCosto;
                                    if (oCentroCostoEncargo != DBNull.Value)
                                        drDatosVinculacionDet.CodCentroCostoEncargo = (String)oCentroCostoEncargo;
                                    drDatosVinculacionDet.FechaIni = dtFechaIni;
                                    drDatosVinculacionDet.FechaIniLiq = dtFechaIni;
                                    drDatosVinculacionDet.VinculacionDet = VinculacionDet.CalculaVinculacionDet(dNumVinculacion);

                                    VinculacionDet.Insertar(
                                    drDatosVinculacionDet.CodEmpleado, drDatosVinculacionDet.VinculacionDet, drDatosVinculacionDet.NumVinculacion, drDatosVinculacionDet["FechaIniLiq"],
                                    drDatosVinculacionDet["FechaFinLiq"], drDatosVinculacionDet["FechaLiqRetroActivo"], drDatosVinculacionDet["FechaIni"], drDatosVinculacionDet["FechaFin"], drDatosVinculacionDet.CodEsquema,
                                    drDatosVinculacionDet.CodCargoEmpresa, drDatosVinculacionDet.CodNivelContratacion, drDatosVinculacionDet.CodFrecuencia, drDatosVinculacionDet.CodDedicacionLaboral,
                                    drDatosVinculacionDet.CodCentroCosto, drDatosVinculacionDet.Basico, drDatosVinculacionDet.CodTurno, drDatosVinculacionDet.CodSituacionLaboral,
                                    drDatosVinculacionDet["CodEncargo"], drDatosVinculacionDet["BasicoEncargo"], drDatosVinculacionDet.CodGrupoRiesgo, drDatosVinculacionDet["CodSucursal"], drDatosVinculacionDet.CodDependencia,
                                    drDatosVinculacionDet.ManejaPuntos, dCodVinculacionNovedad, drDatosVinculacionDet.CodArea, drDatosVinculacionDet.CodCiudadUbicacionLaboral,
                                    drDatosVinculacionDet.TipoReg, drDatosVinculacionDet["RefNumVinculacion"], drDatosVinculacionDet.RealVinculacionDet, drDatosVinculacionDet["RefVinculacionDet"], drDatosVinculacionDet["CodAreaEducativa"],
                                    drDatosVinculacionDet["CodAreaEducativaTecnica"], drDatosVinculacionDet["CodNivelEducacion"], drDatosVinculacionDet["CodNivelDicta"], drDatosVinculacionDet.CodVinculacionTipo, drDatosVinculacionDet["Obs"],
                                    drDatosVinculacionDet["CodActoAdministrativo"], drDatosVinculacionDet["FechaActoAdministrativo"], drDatosVinculacionDet["NumeroActoAdministrativo"],
                                    DateTime.Now, drDatosVinculacionDet.Usuario, drDatosVinculacionDet.HorasTrab, drDatosVinculacionDet.Origen, drDatosVinculacionDet["DetOrigen"], drDatosVinculacionDet["DetOrigen2"], drDatosVinculacionDet.Grado, drDatosVinculacionDet["GradoEncargo"],
                                    drDatosVinculacionDet["OtraAreaEducativaTecnica"], drDatosVinculacionDet["CodDependenciaEncargo"], drDatosVinculacionDet["CodCentroCostoEncargo"],
                                    "", "", null);
                                    VinculacionDet.CargarRegistrosProyectados(dNumVinculacion, dVinculacionDet);
                                    DatosVinculacionDetDataTable = (VinculacionDetDs.VinculacionDet_TPPDataTable)VinculacionDet.DataSource;
                                    foreach (VinculacionDetDs.VinculacionDet_TPPRow row in DatosVinculacionDetDataTable.Rows)
                                    {
                                        if (ValidarQueAlMenosCambieUnaColumna(row))
                                            VinculacionDet.ActualizarCamposDependenciaoCentroCosto(dNumVinculacion, row.VinculacionDet, oCodDependencia, oCodDependenciaEncargo, oCodCentroCosto, oCentroCostoEncargo);
                                    }
                                }
                            }
                        }
                            }
                            else
                                throw new ApplicationException("La Fecha Inicial debe ser mayor o igual a la fecha inicial de la frecuencia de pago ");
                        }
                    }
                    else
                        throw new ApplicationException("Empleado NO válido");
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the checks above or from the data layer, becomes this line's
                // error text.
                sRespuesta = ex.Message;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Compares the shared code fields set by bProcesarLineaSPImportarDependencia with a detail
        /// row, so it gives a meaningful result only after that method has parsed a line. DBNull
        /// fields are skipped. It returns true at the first supplied code that differs, and false
        /// when all four are blank or all of them match.
        /// </summary>
        public bool ValidarQueAlMenosCambieUnaColumna(VinculacionDetDs.VinculacionDet_TPPRow drDatosVinculacionDet)
        {

            if (oCodDependencia != DBNull.Value)
                if (drDatosVinculacionDet.CodDependencia != (string)oCodDependencia)
                    return true;

            if (oCodDependenciaEncargo != DBNull.Value)
                if (drDatosVinculacionDet.CodDependenciaEncargo != (string)oCodDependenciaEncargo)
                    return true;

            if (oCodCentroCosto != DBNull.Value)
                if (drDatosVinculacionDet.CodCentroCosto != (string)oCodCentroCosto)
                    return true;

            if (oCentroCostoEncargo != DBNull.Value)
                if (drDatosVinculacionDet.CodCentroCostoEncargo != (string)oCentroCostoEncargo)
                    return true;

            return false;

        }

        /// <summary>
        /// Asks the data layer whether the dependency code is active.
        /// </summary>
        public bool ValidarDependenciaActiva(string CodDependencia)
        {
            using (DependenciaBD Dependencia = new DependenciaBD(Motor))
            {
                return Dependencia.ValidaDependenciaActiva(CodDependencia);
            }
        }

        /// <summary>
        /// A cost centre counts as valid when the lookup returns anything other than an empty
        /// string.
        /// </summary>
        public bool ValidarCentroCosto(string CodCentroCosto)
        {
            string sCodCentroCosto;
            using (CentroCostoBD CentroCosto = new CentroCostoBD(Motor))
            {
                sCodCentroCosto = CentroCosto.ValidaCentroCosto(CodCentroCosto);

            }
            if (sCodCentroCosto != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reads a fixed-position date: day from characters 0–1, month from 3–4 and year from 6–9.
        /// Characters 2 and 5 may be any separator, and text after position 9 is ignored.
        /// </summary>
        public DateTime ConvertirFecha(String Dato, String Campo)
        {
            int DiaDato = 0;
            int MesDato = 0;
            int AnioDato = 0;
            try
            {
                // A non-numeric part stays 0, which the DateTime constructor rejects, and a string
                // shorter than ten characters makes Substring throw; both cases end in the catch.
                if (Validar.EsNumero(Dato.Substring(0, 2))) DiaDato = int.Parse(Dato.Substring(0, 2));
                if (Validar.EsNumero(Dato.Substring(3, 2))) MesDato = int.Parse(Dato.Substring(3, 2));
                if (Validar.EsNumero(Dato.Substring(6, 4))) AnioDato = int.Parse(Dato.Substring(6, 4));
                DateTime Fecha = new DateTime(AnioDato, MesDato, DiaDato);
                return Fecha;
            }
            catch
            {
                // Signals failure through sRespuesta and returns a fixed fallback value that
                // callers must not use as a real date.
                sRespuesta = "La fecha de " + Campo + " no es valida";
                return new DateTime(1900, 1, 1);
            }
        }
    }
}
