/*
 * Coordinates the conciliation workflow over ConciliacionBD and PrestacionEconomicaBD: loading
 * cases, picking users to assign, checking roles through UsuarioBD, and moving a case to its next
 * step through ProcesoConciliacionPrc. Screens get view models assembled from several BD calls,
 * filter lists ordered by a role-dependent priority, and metadata for documents whose names this
 * class generates. Saving a document criterion also recomputes whether the whole document is valid
 * for that phase. Approval, return and bulk assignment check the current Motor.Usuario against
 * fixed role names and throw ApplicationException when the check fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.PE;

namespace FendaNo.Proceso.PE
{
    public class ConciliacionPrc : BasePrc
    {
        /// <summary>
        /// Both data-access objects are created once per instance from the same motor passed to the
        /// base class.
        /// </summary>
        readonly ConciliacionBD _conciliacionBD;
        private PrestacionEconomicaBD _prestacionEconomicaBD;

        public ConciliacionPrc(BD.Motor motor)
            : base(motor)
        {
            this._conciliacionBD = new ConciliacionBD(motor);
            this._prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
        }
        public Conciliacion_MPE SeleccionarConciliacion(decimal codConcilacion)
        {
            return _conciliacionBD.SeleccionarConciliacion(codConcilacion);
        }

        /// <summary>
        /// Asks for users of type "U" under the given role object, restricted to the
        /// EnValidacionDocumentos state; an empty result becomes an ApplicationException naming the
        /// role object, so callers never get an empty list.
        /// </summary>
        public List<UsuarioAsignar_M> ObtenerUsuariosValidacionDocumentos(string objeto)
        {
            var tipoUsuario = "U";
            var estados = new List<decimal> { (int)EnumEstadoConciliacion.EnValidacionDocumentos };
            var usuarios = _conciliacionBD.ObtenerUsuarioAsignarMasivo(objeto, tipoUsuario, estados, 1);
            if (!usuarios.Any())
                throw new ApplicationException("Error asignando usuario a la conciliacion. No existen usuarios asignados al rol objeto " + objeto + ".");

            return usuarios;
        }

        public void CrearConciliacionMasiva(List<Conciliacion_MPE> conciliacionesModelo, ProcesoConciliacion_MPE procesoInicial)
        {
            _conciliacionBD.CrearConciliacionesMasiva(conciliacionesModelo, procesoInicial);
        }

        /// <summary>
        /// The role object and the CoordinadorSustanciacion2 step are fixed here, and a null, empty
        /// or whitespace user throws instead of being returned.
        /// </summary>
        public string ObtenerUsuarioSustanciacion()
        {
            var rolObjeto = "GestionarConciliacionSustanciacion";
            var tipoUsuario = "U";
            var paso = new List<decimal> { (int)EnumPasoConciliacion.CoordinadorSustanciacion2 };
            var usuario = _conciliacionBD.ObtenerUsuarioAsignarIndividual(rolObjeto, tipoUsuario, paso, 2);
            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException("Error asignando usuario a la conciliacion. No existen usuarios asignados al rol objeto " + rolObjeto + ".");

            return usuario;
        }

        /// <summary>
        /// Allowed when the user has either role or is the USUARIO recorded on the case. The filing
        /// number and date are set on the loaded model before the step transition, so
        /// TransaccionSiguientePaso receives them together with the Aprobado state and the
        /// observation.
        /// </summary>
        public async Task AprobarValidacionDocumentos(decimal codConciliacion, string obs)
        {
            var modeloConciliacion = SeleccionarConciliacion(codConciliacion);

            var usuarioBD = new UsuarioBD(Motor);
            var tieneRol = await usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "ValidadorDocConci", "CoordinadorConci" });

            if (!tieneRol && Motor.Usuario != modeloConciliacion.USUARIO)
            {
                throw new ApplicationException("No tiene permisos para realizar esa accion");
            }

            var procesoConcilicion = new ProcesoConciliacionPrc(Motor);

            // ObtenerNumeroRadicado reloads the case from the database to build the number.
            modeloConciliacion.NUMERORADICADO = ObtenerNumeroRadicado(codConciliacion);
            modeloConciliacion.FECHARADICADO = DateTime.Now;

            var procesoActual = procesoConcilicion.SeleccionarProcesoActual(codConciliacion);

            procesoConcilicion.TransaccionSiguientePaso(modeloConciliacion, procesoActual.CODPROCESO, EnumEstadoPasoConciliacion.Aprobado, true, true, null, obs);
        }
        /// <summary>
        /// Same permission rule as approval, but no filing number is set and the current process
        /// moves with DevueltoCorreccion.
        /// </summary>
        public async Task DevolverProceso(decimal codConciliacion, string obs)
        {
            var modeloConciliacion = SeleccionarConciliacion(codConciliacion);

            var usuarioBD = new UsuarioBD(Motor);
            var tieneRol = await usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "ValidadorDocConci", "CoordinadorConci" });

            if (!tieneRol && Motor.Usuario != modeloConciliacion.USUARIO)
            {
                throw new ApplicationException("No tiene permisos para realizar esa accion");
            }

            var procesoConcilicion = new ProcesoConciliacionPrc(Motor);
            var procesoActual = procesoConcilicion.SeleccionarProcesoActual(codConciliacion);

            procesoConcilicion.TransaccionSiguientePaso(modeloConciliacion, procesoActual.CODPROCESO, EnumEstadoPasoConciliacion.DevueltoCorreccion, true, true, null, obs);
        }

        /// <summary>
        /// The format is "GALBEDEX", then the local date as yyyyMMdd, then "CO" and the case code.
        /// For case 42 the number ends in "CO42".
        /// </summary>
        private string ObtenerNumeroRadicado(decimal codConciliacion)
        {
            // The code in the number comes from the reloaded record, not from the parameter.
            var modeloConciliacion = this.SeleccionarConciliacion(codConciliacion);
            var numeroRadicado = string.Format("{0}{1:yyyyMMdd}{2}{3}", "GALBEDEX", DateTime.Now, "CO", modeloConciliacion.CODCONCILIACION);

            return numeroRadicado;
        }

        /// <summary>
        /// Only validators get a state restriction, the three validation-related states; the
        /// coordinator flag goes to the query separately. The result is reordered with the
        /// validator flag alone, so any other user sees rows ordered by request date.
        /// </summary>
        public async Task CargarFiltroConciliaciones(ConciliacionFiltroViewModel modelo)
        {
            var estadosValidos = new List<decimal>();
            var usuarioBD = new UsuarioBD(Motor);
            var esCoordinador = await usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorConci", "CoorConciliacionUDJ", "ConsultorConci" });
            var esValidador = await usuarioBD.TieneRol(Motor.Usuario, "ValidadorDocConci");

            if(esValidador)
            {
                estadosValidos.AddRange(new List<decimal>() 
                {
                    (int)EnumEstadoConciliacion.EnValidacionDocumentos,
                    (int)EnumEstadoConciliacion.DevueltoFaseValidacion,
                    (int)EnumEstadoConciliacion.CorreccionRevisionUgpp
                });
            }

            var data = await _conciliacionBD.CargarFiltroConciliacion(modelo, esCoordinador, estadosValidos);
            modelo.FiltroLista = OrdenarListaPorPrioridad(data, esValidador);
        }
        /// <summary>
        /// Checks the same three roles that CargarFiltroConciliaciones treats as coordinator.
        /// </summary>
        public async Task<bool> EsCoordinador()
        {
            var usuarioBD = new UsuarioBD(Motor);
            return await usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorConci", "CoorConciliacionUDJ", "ConsultorConci" });
        }

        /// <summary>
        /// Conciliacion must be loaded before its Documentos and Escalamiento are assigned into it.
        /// Permission comes from the two coordinator roles or GestionarConciliacionDocumentos,
        /// while consultor status is reported separately.
        /// </summary>
        public async Task<EditarConciliacionViewModel> CargarValidacionDocumentosConciliacion(decimal codConciliacion)
        {
            var modelo = new EditarConciliacionViewModel();

            var usuarioBD = new UsuarioBD(Motor);

            modelo.EsConsultor = await usuarioBD.TieneRol(Motor.Usuario, "ConsultorConci");
            modelo.TienePermisos = await usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorConci", "CoorConciliacionUDJ", "GestionarConciliacionDocumentos" });
            modelo.Conciliacion = _conciliacionBD.SeleccionarConciliacionViewModel(codConciliacion, FasesEnum.ValidacionDocumentos);

            modelo.Conciliacion.Documentos = CargarDocumentosConciliacion(codConciliacion, FasesEnum.ValidacionDocumentos);
            modelo.ConciliacionInfo = _conciliacionBD.SeleccionarConciliacionInfoViewModel(codConciliacion);
            modelo.LogProceso = SeleccionarLogProceso(codConciliacion);
            var escalamiento = new EscalamientoPrc(Motor);
            modelo.Conciliacion.Escalamiento = await escalamiento.TieneProcesoEscalamientoConciliacion(codConciliacion);
            return modelo;
        }

        /// <summary>
        /// Despite the parameter name, callers in this class pass the conciliation code.
        /// </summary>
        private List<LogProcesoConciliacion_MPE> SeleccionarLogProceso(decimal codPrestacion)
        {
            return _prestacionEconomicaBD.SeleccionarLogProcesoConciliacion(codPrestacion);
        }

        /// <summary>
        /// Upserts the answer for one criterion, keyed by case, document type, criterion and phase,
        /// then always recomputes the document's validity.
        /// </summary>
        public void GuardarDocumentoCriterio(decimal codConciliacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            var existe = _conciliacionBD.ExisteDocumentoCriterio(codConciliacion, codTipoDocumento, codCriterio, fase);

            if (existe)
            {
                _conciliacionBD.ActualizarDocumentoCriterio(codConciliacion, codTipoDocumento, codCriterio, fase, cumple);
            }

            else
            {
                var modelo = new ConciliacionDocCriterio_MPE()
                {
                    CODCONCILIACION = codConciliacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };

                _conciliacionBD.InsertarDocumentoCriterio(modelo);
            }

            ConfirmarDocumentoEsValido(codConciliacion, codTipoDocumento, fase);
        }

        /// <summary>
        /// Marks the document only when every criterion of the phase has a recorded answer.
        /// Example: with 3 phase criteria and 2 answers nothing is written; with 3 answers all "S"
        /// the document gets "S", and with one "N" it gets "N". When both counts are zero the
        /// document is marked "S".
        /// </summary>
        private void ConfirmarDocumentoEsValido(decimal codConciliacion, decimal codTipoDocumento, decimal fase)
        {
            var criterios = _conciliacionBD.SeleccionarCriteriosDocumento(codConciliacion, codTipoDocumento);
            var criteriosFase = criterios.Where(x => x.FASE == fase).Select(x => x.CODCRITERIODOCUMENTO).ToList();

            var criteriosConciliacion = _conciliacionBD.SeleccionarConciliacionDocumentoCriterio(codConciliacion, codTipoDocumento, criteriosFase);
            var criteriosConciliacionFase = criteriosConciliacion.Where(x => x.FASE == fase).ToList();

            var total = criteriosFase.Count();
            var cumplen = criteriosConciliacionFase.Count;

            if (total == cumplen)
            {
                var criteriosCumples = criteriosConciliacionFase.Count(x => x.CUMPLE == "S");
                var cumple = total == criteriosCumples ? "S" : "N";
                _conciliacionBD.ActualizarDocumentoEsValido(codConciliacion, codTipoDocumento, cumple);
            }
        }

        /// <summary>
        /// Assembles the same view as the validation screen for the ValidacionDocumentos phase, but
        /// only CoordinadorConci grants permission and no escalation status is loaded.
        /// </summary>
        public async Task<EditarConciliacionViewModel> CargarGestionPagoConciliacion(decimal codConciliacion)
        {
            var modelo = new EditarConciliacionViewModel();

            var usuarioBD = new UsuarioBD(Motor);
            modelo.EsConsultor = await usuarioBD.TieneRol(Motor.Usuario, "ConsultorConci");
            modelo.TienePermisos = await usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorConci" });
            modelo.Conciliacion = _conciliacionBD.SeleccionarConciliacionViewModel(codConciliacion, FasesEnum.ValidacionDocumentos);
            modelo.Conciliacion.Documentos = CargarDocumentosConciliacion(codConciliacion, FasesEnum.ValidacionDocumentos);
            modelo.ConciliacionInfo = _conciliacionBD.SeleccionarConciliacionInfoViewModel(codConciliacion);
            modelo.LogProceso = SeleccionarLogProceso(codConciliacion);

            return modelo;
        }

        public ConciliacionDocumento_MPE BuscarDocumento(decimal codConciliacion, decimal codTipoDocumento)
        {
            return _conciliacionBD.SeleccionarDocumento(codConciliacion, codTipoDocumento);
        }

        public List<DocumentoConciliacion> CargarDocumentosConciliacion(decimal codConciliacion, FasesEnum fase)
        {
            return _conciliacionBD.CargarDocumentosConciliacion(codConciliacion, (decimal)fase.Id);
        }

        public EstadoConciliacion_MPE CargarEstadoNombreConciliacion(decimal codEstado)
        {
            return _conciliacionBD.CargarEstadoConciliacion(codEstado);
        }

        public async Task<List<PrestacionEconomicaInfo_M>> CargarPrestaciones(decimal codEmpleado)
        {
            return await _conciliacionBD.CargarPrestacionesPorEmpleado(codEmpleado);
        }

        /// <summary>
        /// Returns a new sorted list and leaves the input untouched. For validators,
        /// DevueltoFaseValidacion rows get key 1 and sort after all other states (key 0). For
        /// sustanciadores, DevueltoSustanciacion gets 1 and NotificadoAjustesDevueltos gets 2.
        /// Ties, and all rows when neither flag is set, are ordered by FechaSolicitud ascending. If
        /// both flags are true, the validator rule wins.
        /// </summary>
        public static IList<ConciliacionFiltroItem> OrdenarListaPorPrioridad(IList<ConciliacionFiltroItem> lista, bool esValidador = false, bool esSutanciador = false)
        {
            if (esValidador)
            {
                return lista
                    .OrderBy(x =>
                    {
                        switch ((EnumEstadoConciliacion)x.CodEstadoConciliacion)
                        {
                            case EnumEstadoConciliacion.DevueltoFaseValidacion:
                                return 1;
                            default:
                                return 0;
                        }
                    })
                    .ThenBy(x => x.FechaSolicitud)
                    .ToList();
            }
            else if (esSutanciador)
            {
                return lista
                    .OrderBy(x =>
                    {
                        switch ((EnumEstadoConciliacion)x.CodEstadoConciliacion)
                        {
                            case EnumEstadoConciliacion.DevueltoSustanciacion:
                                return 1;
                            case EnumEstadoConciliacion.NotificadoAjustesDevueltos:
                                return 2;
                            default:
                                return 0;
                        }
                    })
                    .ThenBy(x => x.FechaSolicitud)
                    .ToList();
            }
            return lista.OrderBy(x => x.FechaSolicitud).ToList();
        }
        /// <summary>
        /// The extension is the text after the last dot: "acta.final.pdf" for case 42 and type 7
        /// gives "CON-42-TD7.pdf". A name with no dot is used whole as the extension, so "acta"
        /// gives "CON-42-TD7.acta".
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codConciliacion, decimal codTipoDocumento)
        {
            var extArray = nombreActual.Split('.');
            var extension = extArray[extArray.Length - 1];
            var nombreArchivo = $"CON-{codConciliacion}-TD{codTipoDocumento}.{extension}";
            return nombreArchivo;
        }

        /// <summary>
        /// Records the generated name alongside the uploaded name and the storage path given by the
        /// caller.
        /// </summary>
        public void InsertarNuevoDocumento(decimal codConciliacion, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var model = new ConciliacionDocumento_MPE()
            {
                CODCONCILIACION = codConciliacion,
                CODTIPODOCCONCILIACION = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };

            _conciliacionBD.InsertarDocumento(model);
        }

        public ConciliacionDocumento_MPE Seleccionar(decimal codConciliacion, decimal codTipoDocumento)
        {
            return _conciliacionBD.SeleccionarDocumento(codConciliacion, codTipoDocumento);
        }

        /// <summary>
        /// The record is read before it is deleted, so its stored RUTA can be returned to the
        /// caller.
        /// </summary>
        public string Eliminar(decimal codConciliacion, decimal codTipoDocumento)
        {
            var doc = Seleccionar(codConciliacion, codTipoDocumento);

            _conciliacionBD.EliminarDocumento(codConciliacion, codTipoDocumento);

            return doc.RUTA;
        }

        public async Task<ConciliacionDocumentoObservacion> CargarObservaciones(decimal codConciliacion, decimal codTipoDocumento)
        {
            return await _conciliacionBD.CargarObservaciones(codConciliacion, codTipoDocumento);
        }

        public async Task InsertarObservaciones(ObservacionDocumentoConciliacion modelo)
        {
            await _conciliacionBD.InsertarObservaciones(modelo);
        }

        public async Task<List<ConciliacionFiltroItem>> CargarFiltroRepartoConciliacionAsync(ConciliacionRepartoFiltroViewModel filtro)
        {
            var lista = await _conciliacionBD.CargarFiltroRepartoConciliacionAsync(filtro);

            return lista;
        }
        /// <summary>
        /// Only the two coordinator roles may assign. The text before each entry's first "-" is
        /// parsed as the case code, so "105-X" gives 105, and a non-numeric prefix makes
        /// Convert.ToDecimal throw. Cases are updated one at a time, so an exception leaves earlier
        /// assignments in place.
        /// </summary>
        public async Task<string> AsignarMasivo(List<string> prestaciones, string usuarioAsignado)
        {
            var usuarioBD = new UsuarioBD(Motor);

            var esCoordinador = await usuarioBD.TieneAlgunRol(Motor.Usuario, new string[] { "CoordinadorConci", "CoorConciliacionUDJ" });

            if (!esCoordinador)
                throw new ApplicationException("No tiene permiso para efectuar esta acción. Rol = CoordinadorConci");

            List<decimal> codigosErrores = new List<decimal>();
            foreach (var item in prestaciones)
            {
                var codConciliacion = Convert.ToDecimal(item.Split("-")[0]);
                var codigoError = await ActualizarUsuarioAsignadoConciliacion(codConciliacion, usuarioAsignado);

                if (codigoError.HasValue)
                    codigosErrores.Add(codigoError.Value);
            }

            // The message stays empty unless some update returned a code; the codes are then
            // joined with ", ".
            var mensaje = codigosErrores.Count() > 0 ? $"El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: { string.Join(", ", codigosErrores.ToArray())}" : "";

            return mensaje;
        }
        /// <summary>
        /// Looks up the assignment record for the case and updates its assigned user; the return
        /// value is null once the update completes.
        /// </summary>
        public async Task<decimal?> ActualizarUsuarioAsignadoConciliacion(decimal codConciliacion, string usuarioAsignado)
        {
            var conciliacion = SeleccionarConciliacion(codConciliacion);
            var codConciliacionAsignacion = ObtenerCodConciliacionAsignacion(codConciliacion);

            await _conciliacionBD.ActualizarUsuarioAsignadoConciliacion(conciliacion.CODCONCILIACION, codConciliacionAsignacion, usuarioAsignado);

            return null;
        }
        private decimal ObtenerCodConciliacionAsignacion(decimal codConciliacion)
        {
            return _conciliacionBD.ObtenerCodConciliacionAsignacion(codConciliacion);
        }
    }
}
