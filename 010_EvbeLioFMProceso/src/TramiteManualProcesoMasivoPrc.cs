/*
 * Reads a comma-separated file of manual procedure records from the repository, applies the
 * configured actions to each benefit it names, and stores a per-record result file against a
 * request. Inicializar must run before Ejecutar: it sets the request code, clears earlier files,
 * marks the request as in process and takes the file name from the first parameter. Ejecutar loads
 * the configuration once. For each line it validates four fields, finds whether the benefit is a
 * pension, auxilio or OT, and picks the matching configuration rows ordered by ORDEN.
 * ProcesarAcciones then runs those rows inside one transaction per line. A failing line is counted
 * and written to the result file without stopping the loop, while a failure outside the loop puts
 * the request in the Error state.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PrestacionPension_MPE = FendaNo.Modelo.PE.PrestacionPension_MPE;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Implements IArchivoFM so a caller can drive it with Inicializar followed by Ejecutar; the
    /// Motor it takes from BaseBD feeds every helper built in the constructor.
    /// </summary>
    public class TramiteManualProcesoMasivoPrc
        : EVROLIN.HG.BD.BaseBD
        , IArchivoFM
    {
        /// <summary>
        /// Builds the result file from the per-record lines and inserts it against the request in
        /// InsertarArchivoPlano.
        /// </summary>
        private HerramientasReportes _herramientasReportes;

        /// <summary>
        /// Clears old request files and records each state change of the request, including the
        /// final counts or error message.
        /// </summary>
        private PeticionBD _peticionBD;

        /// <summary>
        /// Shared by all lines; it reads the benefits, applies the actions and holds the
        /// transaction that ProcesarAcciones opens and closes for each line.
        /// </summary>
        private EvbeLio.PE.BD.TramiteManualBD _tramiteManualBDGeneral;

        /// <summary>
        /// Kept so ProcesarLineaOT can open a PrestacionOTBD on the same motor as
        /// _tramiteManualBDGeneral.
        /// </summary>
        private Motor _motorGeneral;

        /// <summary>
        /// Set in Inicializar and used by every state change and by the insert of the result file.
        /// </summary>
        private long _codPeticion;

        /// <summary>
        /// Passed unchanged to the report helper when the result file is started and when it is
        /// stored.
        /// </summary>
        private bool _archivoBase;

        /// <summary>
        /// Name of the input file inside the "TramiteManual" folder of the repository; comes from
        /// parameter 0.
        /// </summary>
        private string _archivo;

        /// <summary>
        /// The report and request helpers use this instance's Motor, while benefit reads and writes
        /// go through a motor that PrestacionPrc derives from it.
        /// </summary>
        public TramiteManualProcesoMasivoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _herramientasReportes = new HerramientasReportes(Motor);

            _peticionBD = new PeticionBD(Motor);

            _motorGeneral = EvbeLio.PE.Proceso.PrestacionPrc.ObtenerMotorGeneral(Motor);

            _tramiteManualBDGeneral = new EvbeLio.PE.BD.TramiteManualBD(_motorGeneral);
        }

        /// <summary>
        /// Disposes the three helpers this class created only when disposing is true, but drops the
        /// references in both cases before base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();

                _peticionBD.Dispose();

                _tramiteManualBDGeneral.Dispose();
            }

            _herramientasReportes = null;

            _peticionBD = null;

            _tramiteManualBDGeneral = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Clearing earlier files and switching to Proceso happen here, so a request shows
        /// "Iniciando..." before Ejecutar has done any work.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            // --> Iniciando datos generales
            _codPeticion = codPeticion;

            // Stored for the later result-file calls; it has no effect on how the input is read.
            _archivoBase = archivoBase;

            // --> Limpiar archivos previos
            _peticionBD.BorrarArchivoPeticion(_codPeticion);

            // --> Cambiar de estado - Iniciando...
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // --> Parámetros
            _archivo = (String)parametros.ValorParametro(0);
        }

        /// <summary>
        /// Overload taking an object lets the run start from a delegate that passes a state
        /// argument; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Every outcome ends in a state change of the request: Terminado with counts, Terminado
        /// with nothing processed, or Error.
        /// </summary>
        public void Ejecutar()
        {
            try
            {
                // --> Cargar configuraciones
                List<TramiteManualConfig_MPE> configLista;

                // The configuration is read through the FM-side TramiteManualBD on this.Motor, not
                // through _tramiteManualBDGeneral, and the connection is released before the file
                // is processed.
                using (var con = new EvbeLio.FM.BD.TramiteManualBD(this.Motor))
                {
                    configLista = con.CargarTramiteManualConfig();

                    // With no configuration no line could match, so the whole run is stopped; the
                    // catch of ApplicationException below records this message as the Error state.
                    if (configLista == null || !configLista.Any())
                        throw new ApplicationException("No fue posible cargar las configuraciones de trámites manuales.");
                }

                // --> Descargar archivo desde el NAS
                var bd = new EVROLIN.HG.Proceso.RepositorioNASPrc();

                // Download failures are not ApplicationException, so they reach the general catch,
                // which logs them and records the full message chain.
                var stream = bd.DescargarDocumento("TramiteManual", _archivo);

                // --> Leer archivo
                var resultadoProfesional = new List<String>();

                // cantidadTotal counts every line read, good or bad, and doubles as the record
                // number in the result text, so Total equals Aplicados plus Fallidos.
                int cantidadTotal = 0, cantidadExitosos = 0, cantidadErrores = 0;

                string resultado;

                // Disposing the reader also closes the downloaded stream.
                using (var sr = new StreamReader(stream))
                {
                    string linea;

                    // Blank lines are not skipped; an empty line splits into a single empty field
                    // and is reported as an error by ValidarLinea.
                    while ((linea = sr.ReadLine()) != null)
                    {
                        // The per-line try keeps one bad record from stopping the rest; any
                        // exception, of any type, becomes an error entry for that record only.
                        try
                        {
                            // --> Inicio de una nueva línea
                            cantidadTotal++;

                            // --> Separar el string delimitado por coma en un arreglo
                            var campos = linea.Split(',');

                            // Expects exactly code, state code, date in yyyy-MM-dd and user, for
                            // example "123,4,<yyyy-MM-dd>,usuario"; any mismatch throws before
                            // anything is read from the database.
                            ValidarLinea(campos, out decimal codPrestacion, out decimal codTramiteManualEstado, out DateTime fecha, out string usuario);

                            // --> Determinar el tipo de trámite
                            var prestacion = _tramiteManualBDGeneral.SeleccionarPrestacion(codPrestacion)
                                ?? throw new ApplicationException($"No se encontró la prestación {codPrestacion}.");

                            // Returns the benefit object for the kind it reports through the out
                            // value, and the switch below casts it to the model that matches that
                            // kind.
                            var prestacionTramiteManual = _tramiteManualBDGeneral.IdentificarTramiteManualTipo(codPrestacion, out TramiteManualTipo tramiteManualTipo);

                            // The kind decides which configuration columns must match and which
                            // database calls ProcesarAcciones makes.
                            switch (tramiteManualTipo)
                            {
                                case TramiteManualTipo.Pension: // --> Pensión
                                    resultado = ProcesarLineaPension(configLista, (PrestacionPension_MPE)prestacionTramiteManual, codPrestacion, codTramiteManualEstado, fecha, usuario);
                                    break;

                                case TramiteManualTipo.Auxilio: // --> Auxilio
                                    resultado = ProcesarLineaAuxilio(configLista, (Auxilio_MPE)prestacionTramiteManual, codPrestacion, codTramiteManualEstado, fecha, usuario);
                                    break;

                                case TramiteManualTipo.OT: // --> OT
                                    resultado = ProcesarLineaOT(configLista, (PrestacionOT_VPE)prestacionTramiteManual, codPrestacion, codTramiteManualEstado, fecha, usuario);
                                    break;

                                default:
                                    throw new ApplicationException("El tipo de prestación no esta soportado.");
                            }

                            // --> Agregar línea al resultado                            
                            resultadoProfesional.Add($"Registro {cantidadTotal}: Ok{(!String.IsNullOrWhiteSpace(resultado) ? $" - {resultado}" : "")}");

                            // Reached only when every configured action of the line was applied
                            // and its transaction was confirmed.
                            cantidadExitosos++;
                        }
                        catch (Exception e)
                        {
                            // Errors still reuse cantidadTotal as the record number, so the
                            // numbering stays aligned with the file lines.
                            cantidadErrores++;

                            // Joins the messages of the exception and its inner exceptions, so
                            // errors raised inside ProcesarAcciones show their full chain.
                            var mensaje = UtilPrc.ObtenerCadenaMensajeException(e);

                            resultadoProfesional.Add($"Registro {cantidadTotal}: Error - {mensaje}");
                        }
                    }
                }

                // --> Escribir archivo con resultado
                if (resultadoProfesional.Count > 0)
                {
                    // File name and template name are the same value here; both go to
                    // inicializarGeneracionArchivo.
                    string nombreArchivo = "TramiteManualResultado";
                    string nombrePlantilla = "TramiteManualResultado";

                    //--> Inicializar la generación del archivo.
                    _herramientasReportes.inicializarGeneracionArchivo(nombreArchivo, nombrePlantilla, _archivoBase);

                    // --> Resultado
                    foreach (var item in resultadoProfesional)
                    {
                        // A fresh StringBuilder per entry, because EscribirLinea takes a
                        // StringBuilder rather than a string.
                        StringBuilder linea = new StringBuilder();

                        linea.Append(item);

                        // Entries are written in the order the records were read, including the
                        // error entries.
                        _herramientasReportes.EscribirLinea(linea);
                    }

                    // --> Finalizar la generación del archivo y retorna los nombres.
                    _herramientasReportes.TerminarGeneracionArchivo();

                    // --> Guardar el archivo generado en la BD
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "txt");

                    //--> Finalizar proceso - Terminado
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, $"Proceso Terminado. Total: {cantidadTotal}. Aplicados: {cantidadExitosos}. Fallidos: {cantidadErrores}");
                }
                else
                {
                    // -- > No hubo nada que se pudiera procesar
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, $"Proceso Terminado. (No se proceso ningún registro)");
                }
            }
            catch (ApplicationException ae)
            {
                // Expected failures such as missing configuration record only their message and
                // are not logged as events.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ae.Message);
            }
            catch (Exception ex)
            {
                // Unexpected failures record the whole inner-exception chain and are also logged
                // through EventoCatch before the state becomes Error.
                var mensaje = UtilPrc.ObtenerCadenaMensajeException(ex);

                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);

                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, mensaje);
            }
        }

        /// <summary>
        /// Throws ApplicationException naming the first bad field; the out values are only usable
        /// when it returns normally.
        /// </summary>
        private static void ValidarLinea(string[] campos, out decimal codPrestacion, out decimal codTramiteManualEstado, out DateTime fecha, out string usuario)
        {
            // A field that contains a comma raises the count above four, so the line is rejected.
            int cantidadDeCamposEsperados = 4;

            if (campos.Length != cantidadDeCamposEsperados)
                throw new ApplicationException("El registro no contiene la cantidad de campos requerida.");

            // --> Asignar los valores a variables individuales
            if (!decimal.TryParse(campos[0], out codPrestacion))
                throw new ApplicationException("El primer campo CODPRESTACION no es un número válido.");

            // decimal.TryParse uses the current culture, so the accepted number format depends on
            // the machine running the process.
            if (!decimal.TryParse(campos[1], out codTramiteManualEstado))
                throw new ApplicationException("El segundo campo CODTRAMITEMANUALESTADO no es un número válido.");

            // The date must match yyyy-MM-dd exactly; a null provider makes the parse use the
            // current culture.
            if (!DateTime.TryParseExact(campos[2], "yyyy-MM-dd", null, DateTimeStyles.None, out fecha))
                throw new ApplicationException("El tercer campo FECHA no es una fecha válida.");

            // Taken as it is and may be empty; ProcesarAcciones then falls back to the USUARIO of
            // each configuration row.
            usuario = campos[3];
        }

        /// <summary>
        /// Configuration rows match on the Pension kind, on CODTIPOPENSION compared with
        /// CODTIPOPRESTACION, on CODTIPOTRAMITEPENSION and on the requested state code.
        /// </summary>
        private string ProcesarLineaPension(List<TramiteManualConfig_MPE> configLista, PrestacionPension_MPE prestacionPension, decimal codPrestacion, decimal codTramiteManualEstado, DateTime fecha, string usuario)
        {
            // Without this check a line with no matching rows would run no actions and be reported
            // as Ok.
            if (!configLista.Exists(x => x.CODTRAMITEMANUALTIPO == (decimal)TramiteManualTipo.Pension &&
                x.CODTIPOPRESTACION == prestacionPension.CODTIPOPENSION &&
                x.CODTIPOTRAMITE == prestacionPension.CODTIPOTRAMITEPENSION &&
                x.CODTRAMITEMANUALESTADO == codTramiteManualEstado))
                throw new ApplicationException("No ha configurado como procesar este tipo de pensión.");

            // Same predicate as the check above, ordered by ORDEN; the query is deferred and is
            // only enumerated inside ProcesarAcciones.
            var tipoFiltrado = configLista
                .Where(x => x.CODTRAMITEMANUALTIPO == (decimal)TramiteManualTipo.Pension &&
                    x.CODTIPOPRESTACION == prestacionPension.CODTIPOPENSION &&
                    x.CODTIPOTRAMITE == prestacionPension.CODTIPOTRAMITEPENSION &&
                    x.CODTRAMITEMANUALESTADO == codTramiteManualEstado)
                .OrderBy(x => x.ORDEN);

            // NoAplica is passed because the OT subtype only matters for OT state changes.
            return ProcesarAcciones(tipoFiltrado, TramiteManualTipo.Pension, TramiteManualTipoOT.NoAplica, codPrestacion, codTramiteManualEstado, fecha, usuario);
        }

        /// <summary>
        /// Same rule as ProcesarLineaPension, but the benefit type compared is the auxilio's
        /// CODSUBTIPOPRESTACION.
        /// </summary>
        private string ProcesarLineaAuxilio(List<TramiteManualConfig_MPE> configLista, Auxilio_MPE auxilio, decimal codPrestacion, decimal codTramiteManualEstado, DateTime fecha, string usuario)
        {
            if (!configLista.Exists(x => x.CODTRAMITEMANUALTIPO == (decimal)TramiteManualTipo.Auxilio &&
                x.CODTIPOPRESTACION == auxilio.CODSUBTIPOPRESTACION &&
                x.CODTIPOTRAMITE == auxilio.CODTIPOTRAMITE &&
                x.CODTRAMITEMANUALESTADO == codTramiteManualEstado))
                throw new ApplicationException("No ha configurado como procesar este tipo de auxilio.");

            // Rows run in ORDEN order, so the configured sequence decides, for example, whether a
            // step is created before a state change.
            var tipoFiltrado = configLista
                .Where(x => x.CODTRAMITEMANUALTIPO == (decimal)TramiteManualTipo.Auxilio &&
                    x.CODTIPOPRESTACION == auxilio.CODSUBTIPOPRESTACION &&
                    x.CODTIPOTRAMITE == auxilio.CODTIPOTRAMITE &&
                    x.CODTRAMITEMANUALESTADO == codTramiteManualEstado)
                .OrderBy(x => x.ORDEN);

            // NoAplica again, since the OT subtype only matters for OT calls.
            return ProcesarAcciones(tipoFiltrado, TramiteManualTipo.Auxilio, TramiteManualTipoOT.NoAplica, codPrestacion, codTramiteManualEstado, fecha, usuario);
        }

        /// <summary>
        /// Besides matching the configuration, it works out which kind of benefit the OT belongs
        /// to, because CambiarEstadoOT needs that subtype.
        /// </summary>
        private string ProcesarLineaOT(List<TramiteManualConfig_MPE> configLista, PrestacionOT_VPE prestacionOT, decimal codPrestacion, decimal codTramiteManualEstado, DateTime fecha, string usuario)
        {
            if (!configLista.Exists(x => x.CODTRAMITEMANUALTIPO == (decimal)TramiteManualTipo.OT &&
                x.CODTIPOPRESTACION == prestacionOT.CODTIPOPRESTACION &&
                x.CODTIPOTRAMITE == prestacionOT.CODTIPOTRAMITE &&
                x.CODTRAMITEMANUALESTADO == codTramiteManualEstado))
                throw new ApplicationException("No ha configurado como procesar este tipo de otro trámite.");

            var tipoFiltrado = configLista
                .Where(x => x.CODTRAMITEMANUALTIPO == (decimal)TramiteManualTipo.OT &&
                    x.CODTIPOPRESTACION == prestacionOT.CODTIPOPRESTACION &&
                    x.CODTIPOTRAMITE == prestacionOT.CODTIPOTRAMITE &&
                    x.CODTRAMITEMANUALESTADO == codTramiteManualEstado)
                .OrderBy(x => x.ORDEN);

            // --> Averiguar que tipo de prestación es la OT
            TramiteManualTipoOT tramiteManualTipoOT;

            string tipoPrestacion;

            using (var prestacionOtBD = new EvbeLio.PE.BD.PrestacionOTBD(_motorGeneral))
            {
                // Turns the OT's benefit type code into a category string that the switch below
                // maps to a subtype.
                tipoPrestacion = prestacionOtBD.TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);

                // Only "PEN", "AUX" and "CES" are accepted; any other value, including null, maps
                // to NoAplica.
                tramiteManualTipoOT = tipoPrestacion switch
                {
                    "PEN" => TramiteManualTipoOT.Pension,
                    "AUX" => TramiteManualTipoOT.Auxilio,
                    "CES" => TramiteManualTipoOT.Cesantias,
                    _ => TramiteManualTipoOT.NoAplica,
                };

                // Throwing here, before ProcesarAcciones, rejects the line before any transaction
                // is opened.
                if (tramiteManualTipoOT == TramiteManualTipoOT.NoAplica)
                    throw new ApplicationException("El tipo de OT no es válido o no está soportado.");
            }

            // The subtype found above is only used by the CambiarEstado action.
            string resultado = ProcesarAcciones(tipoFiltrado, TramiteManualTipo.OT, tramiteManualTipoOT, codPrestacion, codTramiteManualEstado, fecha, usuario);

            return resultado;
        }

        /// <summary>
        /// Applies every configuration row in order inside one transaction on
        /// _tramiteManualBDGeneral. Any exception cancels it and is rethrown, so the line counts as
        /// an error and none of its actions are confirmed. Returns the collected step responses
        /// joined with " | ".
        /// </summary>
        private string ProcesarAcciones(IOrderedEnumerable<TramiteManualConfig_MPE> configLista, TramiteManualTipo tramiteManualTipo, TramiteManualTipoOT tramiteManualTipoOT, decimal codPrestacion, decimal codTramiteManualEstado, DateTime fecha, string usuario)
        {
            // Stays empty when no step returns text, so Ejecutar then writes just "Registro n:
            // Ok".
            string resultado = "";

            try
            {
                // --> Iniciar transacción
                _tramiteManualBDGeneral.IniciarTransaccion();

                // --> Procesar acciones
                List<string> resultadoLinea = new List<string>();

                foreach (var accion in configLista)
                {
                    string estadoLinea, respuesta;

                    // Despite its name, estadoLinea holds the user: the file's value if it is not
                    // blank, otherwise the row's USUARIO.
                    estadoLinea = !String.IsNullOrWhiteSpace(usuario) ? usuario : accion.USUARIO;

                    // The row's decimal action code is cast to TramiteManualAccion; codes that are
                    // not handled fall into the default case and fail the line.
                    switch ((TramiteManualAccion)accion.CODTRAMITEMANUALACCION)
                    {
                        case TramiteManualAccion.CambiarEstado:
                            // A state change needs only the benefit state and, unlike the step
                            // actions, no user.
                            if (!accion.CODPRESTACIONESTADO.HasValue)
                                throw new ApplicationException("Cambiar estado: El estado de la prestación es requerido para esta acción.");

                            // Only the OT call takes the subtype, because OT state changes depend
                            // on the benefit kind found in ProcesarLineaOT.
                            switch (tramiteManualTipo)
                            {
                                case TramiteManualTipo.Pension:
                                    _tramiteManualBDGeneral.CambiarEstadoPension(codPrestacion, accion.CODPRESTACIONESTADO.Value, fecha);
                                    break;

                                case TramiteManualTipo.Auxilio:
                                    _tramiteManualBDGeneral.CambiarEstadoAuxilio(codPrestacion, accion.CODPRESTACIONESTADO.Value, fecha);
                                    break;

                                case TramiteManualTipo.OT:
                                    _tramiteManualBDGeneral.CambiarEstadoOT(codPrestacion, tramiteManualTipoOT, accion.CODPRESTACIONESTADO.Value, fecha);
                                    break;

                                default:
                                    throw new ApplicationException("Tipo de trámite OT desconocido.");
                            }
                            break;

                        // Creating a step needs the process step, the step state, the benefit
                        // state and a user; each one missing fails the whole line.
                        case TramiteManualAccion.CrearPaso:
                            if (!accion.CODPROCESOPASO.HasValue)
                                throw new ApplicationException("Crear paso: El proceso paso es requerido para esta acción.");

                            if (!accion.CODESTADOPASO.HasValue)
                                throw new ApplicationException("Crear paso: El estado del paso es requerido para esta acción.");

                            if (!accion.CODPRESTACIONESTADO.HasValue)
                                throw new ApplicationException("Crear paso: El estado de la prestación es requerido para esta acción.");

                            if (String.IsNullOrWhiteSpace(estadoLinea))
                                throw new ApplicationException("Crear paso: El usuario es requerido para esta acción.");

                            switch (tramiteManualTipo)
                            {
                                case TramiteManualTipo.Pension:
                                    respuesta = _tramiteManualBDGeneral.EditarProcesoPension((TramiteManualAccion)accion.CODTRAMITEMANUALACCION, codPrestacion, accion.CODPROCESOPASO.Value, accion.CODESTADOPASO.Value, accion.CODPRESTACIONESTADO.Value, $"{estadoLinea}", fecha);
                                    break;

                                case TramiteManualTipo.Auxilio:
                                    respuesta = _tramiteManualBDGeneral.EditarProcesoAuxilio((TramiteManualAccion)accion.CODTRAMITEMANUALACCION, codPrestacion, accion.CODPROCESOPASO.Value, accion.CODESTADOPASO.Value, accion.CODPRESTACIONESTADO.Value, $"{estadoLinea}", fecha);
                                    break;

                                case TramiteManualTipo.OT:
                                    respuesta = _tramiteManualBDGeneral.EditarProcesoOT((TramiteManualAccion)accion.CODTRAMITEMANUALACCION, codPrestacion, accion.CODPROCESOPASO.Value, accion.CODESTADOPASO.Value, accion.CODPRESTACIONESTADO.Value, $"{estadoLinea}", fecha);
                                    break;

                                default:
                                    throw new ApplicationException("Tipo de trámite OT desconocido.");
                            }

                            // Only non-blank responses are kept, labelled with ORDEN; for example
                            // ORDEN 2 answering "x" adds "Crear paso (2): x".
                            if (!String.IsNullOrWhiteSpace(respuesta))
                                resultadoLinea.Add($"Crear paso ({accion.ORDEN}): {respuesta}");
                            break;

                        // Modifying a step needs the process step, the step state and a user, but
                        // the benefit state is optional.
                        case TramiteManualAccion.ModificarPaso:
                            if (!accion.CODPROCESOPASO.HasValue)
                                throw new ApplicationException("Modificar paso: El proceso paso es requerido para esta acción.");

                            if (!accion.CODESTADOPASO.HasValue)
                                throw new ApplicationException("Modificar paso: El estado del paso es requerido para esta acción.");

                            if (String.IsNullOrWhiteSpace(estadoLinea))
                                throw new ApplicationException("Modificar paso: El usuario es requerido para esta acción.");

                            switch (tramiteManualTipo)
                            {
                                case TramiteManualTipo.Pension:
                                    // A missing benefit state is sent as 0 here; CrearPaso refuses
                                    // such rows.
                                    respuesta = _tramiteManualBDGeneral.EditarProcesoPension((TramiteManualAccion)accion.CODTRAMITEMANUALACCION, codPrestacion, accion.CODPROCESOPASO.Value, accion.CODESTADOPASO.Value, accion.CODPRESTACIONESTADO ?? 0, $"{estadoLinea}", fecha);
                                    break;

                                case TramiteManualTipo.Auxilio:
                                    respuesta = _tramiteManualBDGeneral.EditarProcesoAuxilio((TramiteManualAccion)accion.CODTRAMITEMANUALACCION, codPrestacion, accion.CODPROCESOPASO.Value, accion.CODESTADOPASO.Value, accion.CODPRESTACIONESTADO ?? 0, $"{estadoLinea}", fecha);
                                    break;

                                case TramiteManualTipo.OT:
                                    respuesta = _tramiteManualBDGeneral.EditarProcesoOT((TramiteManualAccion)accion.CODTRAMITEMANUALACCION, codPrestacion, accion.CODPROCESOPASO.Value, accion.CODESTADOPASO.Value, accion.CODPRESTACIONESTADO ?? 0, $"{estadoLinea}", fecha);
                                    break;

                                default:
                                    throw new ApplicationException("Tipo de trámite OT desconocido.");
                            }

                            if (!String.IsNullOrWhiteSpace(respuesta))
                                resultadoLinea.Add($"Modificar paso ({accion.ORDEN}): {respuesta}");
                            break;

                        // An unknown action code fails the line and cancels anything done by
                        // earlier rows in the same transaction.
                        default:
                            throw new ApplicationException("Acción desconocida.");
                    }
                }

                // --> Terminar texto de la línea
                if (resultadoLinea.Count > 0)
                    resultado = String.Join(" | ", resultadoLinea);

                // --> Confirmar transacción
                _tramiteManualBDGeneral.ConfirmarTransaccion();
            }
            catch (Exception ex)
            {
                // Cancelling here undoes the line's earlier actions before the exception is passed
                // on to the per-line catch in Ejecutar.
                _tramiteManualBDGeneral.CancelarTransaccion();

                throw ex;
            }

            // Reached only after ConfirmarTransaccion has succeeded.
            return resultado;
        }
    }
}
