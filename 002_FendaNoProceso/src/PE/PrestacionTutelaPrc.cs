/*
 * Runs a tutela case for an employee's prestations through a fixed chain of steps, from creation
 * and filing through document validation, substantiation and response. CargarSolicitudTutela and
 * CrearProcesoTutela check the employee and write the prestation with its first process row.
 * CrearTramiteTutela then files and assigns it, and the approve, return and reject methods each
 * find the current process row and call TransaccionSiguientePaso. That method asks
 * SeleccionarProcesoAccion for the next step and prestation state, skips repeats, and hands the
 * change to TutelaBD in a single call. Alongside this, document criterion answers yield an S, N or
 * empty validity flag, and list queries get due dates and an urgency order.
 */
using DocumentFormat.OpenXml.Drawing.Charts;
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public class PrestacionTutelaPrc : BasePrc
    {
        /// <summary>
        /// A single data-access object built from the same Motor given to the base class. Every
        /// database read and write here goes through it, except the settings reads and the
        /// working-day arithmetic in OrdenarListaFiltroAsync.
        /// </summary>
        private readonly TutelaBD _prestacionTutelaBD;

        public PrestacionTutelaPrc(Motor motor) : base(motor)
        {
            _prestacionTutelaBD = new TutelaBD(motor);
        }

        /// <summary>
        /// Throws before touching the model when the employee code is unknown. Otherwise it marks
        /// the model valid, fills it with the prestations selected by the PREBUSTUT setting, and
        /// returns the same instance it received.
        /// </summary>
        public SolicitudTutelaViewModel CargarSolicitudTutela(SolicitudTutelaViewModel modelo)
        {
            if (!_prestacionTutelaBD.ExisteEmpleado(modelo.CodEmpleado))
                throw new ApplicationException("Empleado no encontrado.");
            modelo.EsValido = true;
            modelo.Prestaciones = CargarListaPrestacion(modelo.CodEmpleado);
            return modelo;
        }

        public async Task<SolicitudTutelaViewModel> CrearProcesoTutela(SolicitudTutelaViewModel modelo)
        {
            // The same list is reused at the end to refill the model. The employee must have at
            // least one prestation matching the PREBUSTUT setting before anything is written.
            List<PrestacionItem> listaPrestaciones = CargarListaPrestacion(modelo.CodEmpleado);
            if (!listaPrestaciones.Any())
            {
                throw new ApplicationException("El empleado no tine prestaciones en proceso.");
            }
            List<ProcesoPasoTutela_MPE> procesoPasos = await SeleccionarProcesoPasos();
            // The starting step is the one with the lowest ORDEN among all configured steps, so
            // reordering steps in the table changes where new tutelas begin.
            decimal procesoPasoInicial = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCEOPASO;

            // CODPRESTACION is not set on this initial process row, since the prestation row it
            // belongs to is only created by the CrearProcesoInicialTutela call below.
            ProcesoPrestacionTutela_MPE proceso = new ProcesoPrestacionTutela_MPE()
            {
                CODPROCESOPASO = procesoPasoInicial,
                CODESTADOTUTELA = 1, //no se usa despues se cambia en este mismo proceso
                CODESTADOPASO = 1
            };

            // CodPrestacion.Value throws when the request carries no prestation code. Both the
            // request date and the state date take today's date with the time at midnight.
            PrestacionTutela_MPE modeloTutela = new PrestacionTutela_MPE()
            {
                CODESTADOPRESTACION = 1,
                CODEMPLEADO = modelo.CodEmpleado,
                CODJUZGADO = modelo.CodJuzgado,
                CODPRESTACIONSOLICITUD = modelo.CodPrestacion.Value,
                CODTIPOINSTANCIA = modelo.CodTipoInstancia,
                CODTIPOTERMINO = modelo.CodTipoTermino,
                DIAS = (decimal)modelo.DiasTermino,
                HORAS = (decimal)modelo.HoraTermino,
                ENTIDADCREACION = "GALBEDEX",
                FECHASOLICITUD = DateTime.Today,
                FECHAESTADO = DateTime.Today,
                OBSERVACIONES = modelo.Observaciones,
                TIPOPRESTACION = modelo.TipoPrestacion
            };
            _prestacionTutelaBD.CrearProcesoInicialTutela(modeloTutela, proceso);

            // These codes are read back from the two objects just passed to
            // CrearProcesoInicialTutela, so they hold whatever that call set on them.
            // CrearTramiteTutela later needs both CodPrestacionTutela and CodProceso from this
            // model.
            modelo.CodPrestacionTutela = modeloTutela.CODPRESTACION;
            modelo.CodProceso = proceso.CODPROCESO;
            modelo.EsValido = true;
            modelo.EsCargaDocumentos = true;
            modelo.Prestaciones = listaPrestaciones;
            // Documents are loaded for the new prestation code with the default phase 0.
            modelo.Documentos = CargarDocumentos(modeloTutela.CODPRESTACION);

            return modelo;
        }

        /// <summary>
        /// This is the second stage after CrearProcesoTutela; both CodPrestacionTutela and
        /// CodProceso must be set, or .Value throws. Filing and assignment are applied to the
        /// in-memory record first, so the record passed to TransaccionSiguientePaso already holds
        /// the new number, date and user when the filing/assignment flag is true.
        /// </summary>
        public async Task CrearTramiteTutela(SolicitudTutelaViewModel modelo)
        {
            PrestacionTutela_MPE tramiteTutela = await Seleccionar(modelo.CodPrestacionTutela.Value);
            await RadicarYAsignarTramite(tramiteTutela, modelo.FechaRadicado);
            await TransaccionSiguientePaso(tramiteTutela, modelo.CodProceso.Value, EnumEstadoPasoTutela.Aprobado, actualizarRadicadoYAsignacion: true, actualizarEstadoPrestacion: true, modeloActualizar: modelo);
        }

        /// <summary>
        /// Only changes the object and saves nothing. The filing number is built from the stored
        /// record, and the user comes from the validator lookup, which throws if no user qualifies.
        /// </summary>
        private async Task RadicarYAsignarTramite(PrestacionTutela_MPE tramiteTutela, DateTime? fechaRadicado)
        {
            tramiteTutela.NUMERORADICADO = await ObtenerNumeroRadicado(tramiteTutela.CODPRESTACION);
            tramiteTutela.FECHARADICADO = fechaRadicado;
            tramiteTutela.USUARIOASIGNADO = await ObtenerUsuarioAsignar(EnumTutelaAsignacion.Validador);
        }

        /// <summary>
        /// Maps the assignment kind to a role object name, the update permission and the state list
        /// sent to the lookup. Validators use state 3 and substantiators state 4, the same
        /// prestation states SeleccionarProcesoAccion sets when a tutela enters those steps. Any
        /// other kind sends empty strings and an empty list.
        /// </summary>
        private async Task<string> ObtenerUsuarioAsignar(EnumTutelaAsignacion asignacion)
        {
            string objeto = "";
            string permiso = "";
            List<decimal> estadosValidos = new List<decimal>();
            if (asignacion == EnumTutelaAsignacion.Validador)
            {
                objeto = "ValidadorDocTutela";
                permiso = "U"; //Update
                estadosValidos = new List<decimal>() {
                    3
                };
            }
            else if (asignacion == EnumTutelaAsignacion.Sustanciador)
            {
                objeto = "SustanciadorTutela";
                permiso = "U"; //Update
                estadosValidos = new List<decimal>() {
                    4
                };
            }
            // The enum value itself is passed as the last argument, cast to decimal. A blank
            // result throws an exception naming the role object, so callers never receive an empty
            // user.
            string usuario = await _prestacionTutelaBD.ObtenerUsuarioAsignar(objeto, permiso, estadosValidos,(decimal)asignacion);
            if (string.IsNullOrWhiteSpace(usuario))
                throw new ApplicationException("Error asignando usuario a la prestación. No existen usuarios asignados al rol objeto " + objeto + ".");
            return usuario;
        }

        public async Task<string> ObtenerNumeroRadicado(decimal codPrestacion)
        {
            // Reads the stored record again instead of using a caller's copy, so ENTIDADCREACION
            // comes from the database. The date part uses the clock at the moment of the call.
            PrestacionTutela_MPE tramite = await _prestacionTutelaBD.SeleccionarPrestacion(codPrestacion);
            string tipoTramite = "TT";
            // Filing number is the creating entity in upper case, then the local date as yyyyMMdd,
            // then "TT", then the code. For example, entity GALBEDEX and code 152 give GALBEDEX +
            // date + TT152.
            string numRadicado = tramite.ENTIDADCREACION.ToUpper() + DateTime.Now.ToString("yyyyMMdd") + tipoTramite;
            // The #0 format writes at least one digit and no decimals, so a code of 152 gives 152
            // and a fractional code is rounded to a whole number.
            numRadicado += codPrestacion.ToString("#0");
            return numRadicado;
        }

        public async Task<List<TutelaItemFiltro>> CargarFiltroListaAsync(TutelaFiltroViewModel modelo)
        {
            bool validarUsuario = false;
            // ESTGES and ESTVAL are looked up under TRATUCONF through ObtenerListaDecimal, and
            // each falls back to its literal default.
            List<decimal> estadosGestionStr = ObtenerListaDecimal(Motor, "ESTGES", "2,3");
            List<decimal> estadosConsultaStr = ObtenerListaDecimal(Motor, "ESTVAL", "4,5,7");
            // estadosValidos is the same list object as estadosGestionStr, so AddRange extends it
            // in place. With both settings missing, the states sent are 2, 3, 4, 5 and 7.
            List<decimal> estadosValidos = estadosGestionStr;
            estadosValidos.AddRange(estadosConsultaStr);
            List<TutelaItemFiltro> lista = _prestacionTutelaBD.CargarFiltro(modelo, validarUsuario, estadosValidos);
            // Results come back with due dates filled in and reordered by term type and Tiempo.
            return await OrdenarListaFiltroAsync(lista);
        }

        /// <summary>
        /// Approving validation reassigns the tutela to a substantiator before moving it on. The
        /// true filing/assignment flag lets the new assignee go along with the transition.
        /// </summary>
        public async Task AprobarValidacionDocumentos(SolicitudTutela_M modelo)
        {
            //Selecciona datos del tramite y proceso
            PrestacionTutela_MPE tramite = await _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            // The current process is taken as the one with the latest FECHACREACION; LastOrDefault
            // after the ascending sort picks it.
            ProcesoPrestacionTutela_MPE proceso = (await _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramite.CODPRESTACION)).OrderBy(x => x.FECHACREACION).LastOrDefault();
            //Actualiza el usuario sustanciador
            tramite.USUARIOASIGNADO = await ObtenerUsuarioAsignar(EnumTutelaAsignacion.Sustanciador);
            //Realiza a transaccion
            await TransaccionSiguientePaso(tramite, proceso.CODPROCESO, EnumEstadoPasoTutela.Aprobado, actualizarRadicadoYAsignacion: true, actualizarEstadoPrestacion: true);
        }

        /// <summary>
        /// Loads for the validation stage in management mode. The false argument matches
        /// CargarSustanciacion, while CargarFinalizacion passes true.
        /// </summary>
        public SolicitudTutela_M CargarValidacionDocumentos(decimal codTutela)
        {
            SolicitudTutela_M modelo = new SolicitudTutela_M();
            modelo.PuedeGestionar = true;
            modelo.Modo = (decimal)EnumModoTutelaTramite.Gestion;
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteTutela(codTutela, false);
            return modelo;
        }

        /// <summary>
        /// Read-only view looked up by the originating request code instead of the tutela code.
        /// </summary>
        public SolicitudTutela_M CargarTutelaXPrestacionSolicitud(decimal codPrestacion)
        {
            SolicitudTutela_M modelo = new SolicitudTutela_M();
            modelo.PuedeGestionar = false;
            modelo.Modo = (decimal)EnumModoTutelaTramite.Consulta;
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteTutelaXCodSolicitud(codPrestacion);
            return modelo;
        }

        /// <summary>
        /// Substantiation view in management mode, loaded the same way as the validation view.
        /// </summary>
        public SolicitudTutela_M CargarSustanciacion(decimal codTutela)
        {
            SolicitudTutela_M modelo = new SolicitudTutela_M();
            modelo.PuedeGestionar = true;
            modelo.Modo = (decimal)EnumModoTutelaTramite.Sustanciacion;
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteTutela(codTutela, false);
            return modelo;
        }

        /// <summary>
        /// Finalization view; it differs from the other management loaders only in passing true to
        /// CargarTramiteTutela.
        /// </summary>
        public SolicitudTutela_M CargarFinalizacion(decimal codTutela)
        {
            SolicitudTutela_M modelo = new SolicitudTutela_M();
            modelo.PuedeGestionar = true;
            modelo.Modo = (decimal)EnumModoTutelaTramite.Finalizacion;
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteTutela(codTutela, true);
            return modelo;
        }

        /// <summary>
        /// Read-only view from a separate consult query. FinalizaPrestacion is forced to false
        /// whatever the query returned.
        /// </summary>
        public SolicitudTutela_M CargarConsultar(decimal codTutela)
        {
            SolicitudTutela_M modelo = new SolicitudTutela_M();
            modelo.PuedeGestionar = false;
            modelo.Modo = (decimal)EnumModoTutelaTramite.Consulta;
            modelo.tramiteTutela = _prestacionTutelaBD.CargarTramiteConsulta(codTutela);
            modelo.tramiteTutela.FinalizaPrestacion = false;
            return modelo;
        }

        /// <summary>
        /// Unlike validation approval, no new user is looked up, and the filing/assignment flag is
        /// false; only the prestation state flag is set.
        /// </summary>
        public async Task AprobarSustanciacion(SolicitudTutela_M modelo)
        {
            //Selecciona datos del tramite y proceso
            PrestacionTutela_MPE tramite = await _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            ProcesoPrestacionTutela_MPE proceso = (await _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramite.CODPRESTACION)).OrderBy(x => x.FECHACREACION).LastOrDefault();
            //Realiza a transaccion
            await TransaccionSiguientePaso(tramite, proceso.CODPROCESO, EnumEstadoPasoTutela.Aprobado, actualizarRadicadoYAsignacion: false, actualizarEstadoPrestacion: true);
        }

        /// <summary>
        /// Same flow as AprobarSustanciacion, but it first copies the response observation from the
        /// submitted model onto the stored record so it is passed along with the transition.
        /// </summary>
        public async Task AprobarFinalizacion(SolicitudTutela_M modelo)
        {
            //Selecciona datos del tramite y proceso
            PrestacionTutela_MPE tramite = await _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            ProcesoPrestacionTutela_MPE proceso = (await _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramite.CODPRESTACION)).OrderBy(x => x.FECHACREACION).LastOrDefault();
            tramite.OBSERVACIONRESPUESTA = modelo.tramiteTutela.ObservacionRespuesta;
            await TransaccionSiguientePaso(tramite, proceso.CODPROCESO, EnumEstadoPasoTutela.Aprobado, actualizarRadicadoYAsignacion: false, actualizarEstadoPrestacion: true);
        }

        /// <summary>
        /// A return keeps the step at Sustanciador and sets state 3. Once that row exists, a second
        /// return in a row matches it in the duplicate check of TransaccionSiguientePaso and writes
        /// nothing.
        /// </summary>
        public async Task devolverSustanciacion(SolicitudTutela_M modelo)
        {
            //Selecciona datos del tramite y proceso
            PrestacionTutela_MPE tramite = await _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            ProcesoPrestacionTutela_MPE proceso = (await _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramite.CODPRESTACION)).OrderBy(x => x.FECHACREACION).LastOrDefault();
            //Realiza a transaccion
            await TransaccionSiguientePaso(tramite, proceso.CODPROCESO, EnumEstadoPasoTutela.Devuelto, actualizarRadicadoYAsignacion: false, actualizarEstadoPrestacion: true);
        }

        /// <summary>
        /// A rejection from substantiation moves to step 5 with prestation state 6, per
        /// SeleccionarProcesoAccion.
        /// </summary>
        public async Task rechazarSustanciacion(SolicitudTutela_M modelo)
        {
            //Selecciona datos del tramite y proceso
            PrestacionTutela_MPE tramite = await _prestacionTutelaBD.SeleccionarPrestacion(modelo.tramiteTutela.CodTramiteTutela);
            ProcesoPrestacionTutela_MPE proceso = (await _prestacionTutelaBD.SeleccionarProcesosPrestacion(tramite.CODPRESTACION)).OrderBy(x => x.FECHACREACION).LastOrDefault();
            //Realiza a transaccion
            await TransaccionSiguientePaso(tramite, proceso.CODPROCESO, EnumEstadoPasoTutela.Rechazado, actualizarRadicadoYAsignacion: false, actualizarEstadoPrestacion: true);
        }

        /// <summary>
        /// Computes a due date for each item that has a filing date. Day terms add Tiempo + 1
        /// working days, so Tiempo 5 asks for 6. Hour terms are first turned into whole days by
        /// truncation and then get one more: 48 hours gives 2 and asks for 3, and 30 hours gives
        /// 1.25, truncated to 1, and asks for 2. Items without a filing date, or with another term
        /// type, keep their FechaMaxima.
        /// </summary>
        public async Task<List<TutelaItemFiltro>> OrdenarListaFiltroAsync(IList<TutelaItemFiltro> lista)
        {
            TimeSpan horaInicioHabil = new DateTime(2023, 1, 1, 8, 0, 0).TimeOfDay;
            TimeSpan horaFinHabil = new DateTime(2023, 1, 1, 18, 0, 0).TimeOfDay;
            UtilBD prc = new UtilBD(Motor);

            // All items are processed concurrently through one UtilBD instance and awaited
            // together. They are changed in place, and the same objects are returned.
            var listaOrdenada = (await Task.WhenAll(lista.Select(async x =>
            {
                //vencimiento en dias
                if (x.CodTipoTermino == (decimal)EnumTipoTerminoTutela.Dias && x.FechaRadicado.HasValue)
                {
                    x.FechaMaxima = await prc.SumaDiasHabilesAsync(1, x.FechaRadicado.Value, (int)x.Tiempo + 1);
                }
                // vencimiento en horas
                if (x.CodTipoTermino == (decimal)EnumTipoTerminoTutela.Horas && x.FechaRadicado.HasValue)
                {
                    decimal dias = x.Tiempo / 24;
                    x.FechaMaxima = await prc.SumaDiasHabilesAsync(1, x.FechaRadicado.Value, (int)dias + 1);
                }
                return x;
            })))
            .OrderBy(x => x.CodTipoTermino switch
            {
                (decimal)EnumTipoTerminoTutela.Horas => 1,
                (decimal)EnumTipoTerminoTutela.Dias => 2,
                _ => 0
            })
            .ThenBy(x => x.Tiempo)
            .ToList();
            return listaOrdenada;
        }

        /// <summary>
        /// Finds the current process row and asks SeleccionarProcesoAccion for the next step and
        /// prestation state. It then builds the new process row in state Radicado and passes
        /// everything to the database in one call. SeleccionarProcesoAccion throws for a step and
        /// outcome pair it does not know, so such a call stops before any write.
        /// </summary>
        public async Task TransaccionSiguientePaso(PrestacionTutela_MPE tramiteTutela, decimal codProcesoPrestacionTutela, EnumEstadoPasoTutela estadoPaso, bool actualizarRadicadoYAsignacion = false, bool actualizarEstadoPrestacion = false, SolicitudTutelaViewModel modeloActualizar = null)
        {
            ProcesoPrestacionTutela_MPE procesoTutelaNuevo = null;
            decimal codEstadoPaso = (decimal)estadoPaso;
            ProcesoPrestacionTutela_MPE procesoPrestacion = await _prestacionTutelaBD.SeleccionarProceso(codProcesoPrestacionTutela);
            ProcesoAccion_MPE procesoAccion = SeleccionarProcesoAccion(tramiteTutela.CODPRESTACION, procesoPrestacion.CODPROCESOPASO, estadoPaso);
            if (procesoAccion != null)
            {
                // The prestation state is changed on the passed object before the new row copies
                // it into CODESTADOTUTELA, so both carry the same value.
                tramiteTutela.CODESTADOPRESTACION = procesoAccion.CODESTADOPRESTACION;
                procesoTutelaNuevo = new ProcesoPrestacionTutela_MPE()
                {
                    CODPRESTACION = tramiteTutela.CODPRESTACION,
                    CODPROCESOPASO = procesoAccion.CODPROCESOPASOSIGUIENTE.Value,
                    CODESTADOPASO = (decimal)EnumEstadoPasoTutela.Radicado,
                    CODESTADOTUTELA = tramiteTutela.CODESTADOPRESTACION
                };
                List<ProcesoPrestacionTutela_MPE> procesoPrestacionLista = await SeleccionarProcesoPrestacion(tramiteTutela.CODPRESTACION);
                // Here the latest row is the one with the highest CODPROCESO, while the approve,
                // return and reject callers pick the current row by FECHACREACION.
                ProcesoPrestacionTutela_MPE procesoPrestacionUltimo = procesoPrestacionLista.OrderBy(x => x.CODPROCESO).LastOrDefault();
                //Si los pasos y el estado son iguales no se crea nuevo proceso
                if (procesoPrestacionUltimo.CODPROCESOPASO == procesoTutelaNuevo.CODPROCESOPASO
                    && procesoPrestacionUltimo.CODESTADOTUTELA == procesoTutelaNuevo.CODESTADOTUTELA)
                {
                    // Returning here skips the database call entirely, so neither the state change
                    // above nor the outcome of the current row is saved.
                    return;
                }
            }
            // The two flags and modeloActualizar are passed through unchanged. Among the callers
            // in this class, only CrearTramiteTutela supplies a model.
            _prestacionTutelaBD.TransaccionSiguientePaso(
            tramiteTutela,
            codProcesoPrestacionTutela,
            codEstadoPaso,
            procesoTutelaNuevo,
            actualizarEstadoPrestacion,
            actualizarRadicadoYAsignacion,
            modeloActualizar
            );
            return;
        }

        private async Task<List<ProcesoPrestacionTutela_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return await _prestacionTutelaBD.SeleccionarProcesosPrestacion(codPrestacion);
        }

        /// <summary>
        /// A fixed transition table keyed on the current step and the outcome; codPrestacion is not
        /// consulted. Each match returns a new action holding the next step and the prestation
        /// state to set. A pair with no entry, including any outcome other than Devuelto, Aprobado
        /// or Rechazado at Sustanciador, falls through to the exception.
        /// </summary>
        private ProcesoAccion_MPE SeleccionarProcesoAccion(decimal codPrestacion, decimal codProcesoPaso, EnumEstadoPasoTutela estadoPaso)
        {
            if (codProcesoPaso == (decimal)EnumProcesoPasoTutela.Radicado && estadoPaso == EnumEstadoPasoTutela.Aprobado)
            {
                return new ProcesoAccion_MPE
                {
                    CODPROCESOPASOSIGUIENTE = (decimal)EnumProcesoPasoTutela.Validador,
                    CODESTADOPRESTACION = 3,
                };
            }
            else if (codProcesoPaso == (decimal)EnumProcesoPasoTutela.Validador && estadoPaso == EnumEstadoPasoTutela.Aprobado)
            {
                return new ProcesoAccion_MPE
                {
                    CODPROCESOPASOSIGUIENTE = (decimal)EnumProcesoPasoTutela.Sustanciador,
                    CODESTADOPRESTACION = 4,
                };
            }
            else if (codProcesoPaso == (decimal)EnumProcesoPasoTutela.Sustanciador)
            {
                if (estadoPaso == EnumEstadoPasoTutela.Devuelto)
                {
                    return new ProcesoAccion_MPE
                    {
                        CODPROCESOPASOSIGUIENTE = (decimal)EnumProcesoPasoTutela.Sustanciador,
                        CODESTADOPRESTACION = 3,
                    };
                }
                else if (estadoPaso == EnumEstadoPasoTutela.Aprobado)
                {
                    return new ProcesoAccion_MPE
                    {
                        CODPROCESOPASOSIGUIENTE = (decimal)EnumProcesoPasoTutela.Responder,
                        CODESTADOPRESTACION = 7,
                    };
                }
                else if (estadoPaso == EnumEstadoPasoTutela.Rechazado)
                {
                    // Step 5 is written as a bare number here and in the Responder branch, not
                    // through EnumProcesoPasoTutela.
                    return new ProcesoAccion_MPE
                    {
                        CODPROCESOPASOSIGUIENTE = 5,
                        CODESTADOPRESTACION = 6,
                    };
                }
            }
            else if (codProcesoPaso == (decimal)EnumProcesoPasoTutela.Responder && estadoPaso == EnumEstadoPasoTutela.Aprobado)
            {
                return new ProcesoAccion_MPE
                {
                    CODPROCESOPASOSIGUIENTE = 5,
                    CODESTADOPRESTACION = 5,
                };
            }
            throw new ApplicationException("No hay una accion configurada para el estado");
        }

        public async Task<PrestacionTutela_MPE> Seleccionar(decimal codPrestacion)
        {
            return await _prestacionTutelaBD.SeleccionarPrestacion(codPrestacion);
        }

        public async Task<List<ProcesoPasoTutela_MPE>> SeleccionarProcesoPasos()
        {
            return await _prestacionTutelaBD.SeleccionarProcesoPasos();
        }

        /// <summary>
        /// Reads PREBUSTUT with default 1,2 and passes the split strings on unparsed. If the
        /// setting comes back empty, Split still yields one empty string.
        /// </summary>
        public List<PrestacionItem> CargarListaPrestacion(decimal codEmpleado)
        {
            // sacar string de configuracion
            string valorStr = this.Motor.LeerConfiguracion2("PREBUSTUT", "1,2");
            string[] listaPrestacionStr = valorStr.Split(',');

            return _prestacionTutelaBD.CargarListaPrestaciones(codEmpleado, listaPrestacionStr);
        }

        /// <summary>
        /// These catalog lists are read straight from TutelaBD without further processing.
        /// </summary>
        public async Task<List<JuzgadoTutela_MPE>> CargarListaJuzgados()
        {
            return await _prestacionTutelaBD.CargarListaJuzgados();
        }

        public async Task<List<TipoTerminoTutela_MPE>> CargarListaTipoTermino()
        {
            return await _prestacionTutelaBD.CargarListaTipoTermino();
        }

        public async Task<List<EstadoPrestacionTutela_MPE>> CargarListaEstados()
        {
            return await _prestacionTutelaBD.CargarListaEstados();
        }

        public async Task<List<TipoInstanciaTutela_MPE>> CargarListaTipoInstancia()
        {
            return await _prestacionTutelaBD.CargarListaTipoInstancia();
        }

        /// <summary>
        /// Looks up a value by name under the TRATUCONF group. Null, empty or whitespace falls back
        /// to the default, so a blank value is returned only when the default itself is blank.
        /// </summary>
        public static string ConfiguracionTutela(Motor motor, string configuracion, string valorDefecto)
        {
            PrestacionEconomicaBD PrestacionBD = new PrestacionEconomicaBD(motor);
            string valor = PrestacionBD.SeleccionarAliasNumeroDet("TRATUCONF", configuracion);
            if (valor != null && !string.IsNullOrWhiteSpace(valor))
            {
                return valor;
            }
            return valorDefecto;
        }

        /// <summary>
        /// Parses a comma-separated setting into decimals, so 2,3 gives [2, 3]. An empty setting
        /// gives an empty list. Any entry decimal.Parse rejects throws a FormatException; for
        /// example, a trailing comma as in 2,3, produces an empty last entry that fails.
        /// </summary>
        public static List<decimal> ObtenerListaDecimal(Motor motor, string valor, string valorDefecto)
        {
            string configuracion = ConfiguracionTutela(motor, valor, valorDefecto);
            if (string.IsNullOrEmpty(configuracion))
                return new List<decimal>();
            return configuracion.Split(',').Select(decimal.Parse).ToList();
        }

        /// <summary>
        /// Loads every document at phase 0. If any mandatory document (EsObligatorio S) has no
        /// stored path, it throws with the TipoDocumento names listed; otherwise it returns
        /// normally.
        /// </summary>
        public void ValidarDocumentos(decimal codPrestacion)
        {
            List<TutelaDocumento> documentos = _prestacionTutelaBD.CargarDocumentos(codPrestacion, 0, 0);
            string[] faltantes = documentos.FindAll(f => f.EsObligatorio == "S" && string.IsNullOrEmpty(f.Ruta))
                .Select(s => s.TipoDocumento)
                .ToArray();
            if (faltantes.Count() > 0)
                throw new ApplicationException($"Documento(s) obligatorio(s) para esta novedad: {string.Join(", ", faltantes)}");
        }

        public List<TutelaDocumento> CargarDocumentos(decimal codTramite, decimal fase = 0)
        {
            List<TutelaDocumento> lista = _prestacionTutelaBD.CargarDocumentos(codTramite, fase, 0);
            // EsValido is computed only for documents whose Existe is non-zero, and with
            // primeraVal false, so a document that partly fails its criteria reports N. Documents
            // not present get an empty string. Computing validity may also write the S or N flag
            // back to storage.
            lista.ForEach(x => x.EsValido = x.Existe != 0 ?
                    ConfirmarDocumentoEsValido(codTramite, x.CodTipoDocumento, fase, false) : "");
            return lista;
        }

        public PreTutelaDocumento_MPE BuscarDocumento(decimal codTramite, decimal codTipoDocumento)
        {
            return _prestacionTutelaBD.BuscarDocumento(codTramite, codTipoDocumento);
        }

        public void EliminarDocumento(decimal codTramite, decimal codTipoDocumento)
        {
            _prestacionTutelaBD.EliminarDocumento(codTramite, codTipoDocumento);
            # region Limpiar Criterios Eliminados
            // Blocks on the async cleanup so this method stays synchronous. The criteria are
            // cleared only after the document itself has been deleted.
            LimpiarCriteriosEliminar(codTramite, codTipoDocumento).GetAwaiter().GetResult();
            #endregion
        }

        public void GuardarDocumento(decimal codTramite, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            // The file is stored under its new name, and the uploaded name is kept in
            // NOMBREORIGINAL.
            PreTutelaDocumento_MPE modelo = new PreTutelaDocumento_MPE
            {
                CODPRESTACION = codTramite,
                CODTIPODOCPRESTACION = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _prestacionTutelaBD.GuardarDocumento(modelo);
        }

        public async Task<TutelaDocumentoObservacionViewModel> CargarObservacionesBaseAsync(decimal codTramite, decimal codTipoDocumento)
        {
            return await _prestacionTutelaBD.CargarObservacionesBaseAsync(codTramite, codTipoDocumento);
        }

        public List<TutelaDocumentoObservacion> CargarObservaciones(decimal codTramite, decimal codTipoDocumento)
        {
            return _prestacionTutelaBD.CargarObservaciones(codTramite, codTipoDocumento);
        }

        public void InsertarObservaciones(TutelaDocumentoObservacion modelo)
        {
            _prestacionTutelaBD.InsertarObservaciones(modelo);
        }

        /// <summary>
        /// Inserts or updates one criterion answer for a document and phase. It then recomputes
        /// validity with primeraVal true, so the returned flag reflects every answer given so far.
        /// </summary>
        public string GuardarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            if (_prestacionTutelaBD.ExisteDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase))
            {
                _prestacionTutelaBD.ActualizarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple);
            }
            else
            {
                PresDocTutCriterio_MPE modelo = new PresDocTutCriterio_MPE
                {
                    CODPRESTACION = codPrestacion,
                    CODTIPODOCUMENTOPRE = codTipoDocumento,
                    CODCRITERIODOCUMENTO = codCriterio,
                    CUMPLE = cumple,
                    FASE = fase
                };
                _prestacionTutelaBD.InsertarDocumentoCriterio(modelo);
            }
            return ConfirmarDocumentoEsValido(codPrestacion, codTipoDocumento, fase, true);
        }

        /// <summary>
        /// Works out the validity of one document in one phase from its criterion answers. With 3
        /// criteria configured for the phase: no answers gives an empty string and writes nothing;
        /// 2 answers gives N and writes nothing; 3 answers all S stores S and returns S; 3 answers
        /// with any non-S stores N and returns S when primeraVal is true, N when false.
        /// </summary>
        private string ConfirmarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, decimal fase, bool primeraVal = true)
        {
            List<CriterioDocTutela_MPE> criteriosLista = _prestacionTutelaBD.SeleccionarTdocTTutelaCriterios(codTipoDocumento);
            // Only criteria configured for this phase count. Answers are fetched for those
            // criterion codes and then filtered again by phase.
            List<decimal> listaCriteriosProceso = criteriosLista.Where(x => x.FASE == fase).Select(x => x.CODCRITERIODOCUMENTO).ToList();
            List<PresDocTutCriterio_MPE> listaCriteriosDocumento = _prestacionTutelaBD.SeleccionarDocTutCriterio(codPrestacion, codTipoDocumento, listaCriteriosProceso);
            List<PresDocTutCriterio_MPE> listaCriteriosDocumentoFase = listaCriteriosDocumento.Where(x => x.FASE == fase).ToList();
            int cantidadCriteriosCheck = listaCriteriosProceso.Count();
            int cantidadCriteriosEvaluados = listaCriteriosDocumentoFase.Count();
            //devolver vacio si no se han evaluado los criterios
            if (!listaCriteriosDocumentoFase.Any())
            {
                return "";
            }
            //devolver N si todavia hay criterios no evaluados
            if (cantidadCriteriosCheck != cantidadCriteriosEvaluados)
            {
                return "N";
            }
            // si cantidad de criterios evaluado = Criterios que cumplen el documento es valido
            int cantidadCriteriosSi = listaCriteriosDocumentoFase.Count(x => x.CUMPLE == "S");
            // Comparing against evaluated answers instead of configured criteria gives the same
            // result here, because the two counts were just checked to be equal.
            if (cantidadCriteriosEvaluados == cantidadCriteriosSi)
            {
                _prestacionTutelaBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "S");
                return "S";
            }
            else {
                _prestacionTutelaBD.ActualizarDocumentoEsValido(codPrestacion, codTipoDocumento, "N");
                // The stored flag is N either way; only the returned value depends on primeraVal.
                return primeraVal ? "S" : "N";
            }

        }

        /// <summary>
        /// Returns true when a tutela exists for that originating request code and type.
        /// </summary>
        public bool BuscarTutelaXCodPrestacionSoliciud(decimal codPrestacionSolicitud, string tipo)
        {
            PrestacionTutela_MPE prestacionTutela = _prestacionTutelaBD.PrestacionXCodPrestacionSolicitud(codPrestacionSolicitud, tipo);
            return prestacionTutela != null;
        }

        /// <summary>
        /// Only the text after the last dot is kept as the extension: informe.final.pdf with
        /// tramite 15 and type 3 gives TRA-TUT15-TD3.pdf. A name without a dot uses the whole name
        /// as the extension, so foto gives TRA-TUT15-TD3.foto.
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codTramite, decimal codTipoDocumento)
        {
            var nombreAccionArchivo = nombreActual.Split('.');
            string extensionPunto = nombreAccionArchivo[nombreAccionArchivo.Length - 1];
            return $"TRA-TUT{codTramite}-TD{codTipoDocumento}.{extensionPunto}";
        }

        public async Task<List<TutelaItemFiltro>> CargarFiltroRepartoTutelaAsync(TutelaFiltroViewModel filtro)
        {
            List<TutelaItemFiltro> lista = await _prestacionTutelaBD.CargarFiltroRepartoTutelaAsync(filtro);
            return lista;
        }

        /// <summary>
        /// Only the text before the first hyphen is converted, so 152-abc updates tutela 152. A
        /// non-numeric prefix makes Convert.ToDecimal throw, leaving the earlier entries already
        /// updated. Codes returned by ActualizarUsuarioAsignadoTutela are joined into the message,
        /// and an empty string means none were returned.
        /// </summary>
        public async Task<string> AsignarMasivo(List<string> prestaciones, string usuarioAsignado)
        {
            List<decimal> codigosErrores = new List<decimal>();
            foreach (string item in prestaciones)
            {
                decimal codTutela = Convert.ToDecimal(item.Split("-")[0]);
                decimal? codigoError = await ActualizarUsuarioAsignadoTutela(codTutela, usuarioAsignado);
                if (codigoError.HasValue)
                    codigosErrores.Add(codigoError.Value);
            }
            return codigosErrores.Count() > 0
                ? $"El usuario no tiene privilegios para gestionar las prestaciones de los solicitantes: {string.Join(", ", codigosErrores.ToArray())}"
                : "";
        }

        /// <summary>
        /// Loads the stored prestation first, so the update uses its CODPRESTACION together with
        /// the assignment row code for that tutela.
        /// </summary>
        public async Task<decimal?> ActualizarUsuarioAsignadoTutela(decimal codTutela, string usuarioAsignado)
        {
            PrestacionTutela_MPE tutela = await Seleccionar(codTutela);
            decimal codTutelaAsignacion = ObtenerCodTutelaAsignacion(codTutela);
            await _prestacionTutelaBD.ActualizarUsuarioAsignadoTutela(tutela.CODPRESTACION, codTutelaAsignacion, usuarioAsignado);
            return null;
        }

        #region Metodos Privados
        /// <summary>
        /// Only tutelas whose state is in ListaProcesarDevuelta are cleaned. The phase is the
        /// document-validation phase when the state is DevueltaValidacionDocumentos, and the
        /// substantiation phase for any other returned state. Every evaluated criterion for that
        /// document and phase is then cleared one at a time.
        /// </summary>
        private async Task LimpiarCriteriosEliminar(decimal codTramite, decimal codTipoDocumento)
        {
            // si esta en devuelta limpiar los criterios
            PrestacionTutela_MPE tutela = await _prestacionTutelaBD.SeleccionarPrestacion(codTramite);
            if (EstadoPrestacionAuxilioEnum.ListaProcesarDevuelta().Contains(tutela.CODESTADOPRESTACION))
            {
                int fase = EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id == tutela.CODESTADOPRESTACION ? FasesEnum.ValidacionDocumentos.Id : FasesEnum.Sustanciacion.Id;
                List<PresDocTutCriterio_MPE> criteriosEvaluados = _prestacionTutelaBD.SeleccionarTdocTauxCriteriosFase(codTramite, codTipoDocumento, fase);
                foreach (var item in criteriosEvaluados)
                {
                    _prestacionTutelaBD.LimpiarCriterios(item);
                }
            }
        }

        private decimal ObtenerCodTutelaAsignacion(decimal codTutela)
        {
            return _prestacionTutelaBD.ObtenerCodTutelaAsignacion(codTutela);
        }
        #endregion
    }
}
