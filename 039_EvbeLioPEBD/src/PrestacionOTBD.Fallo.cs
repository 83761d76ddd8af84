/*
 * Reads and updates the judgment, representative, status, filing-number and observation rows of a
 * prestación through the shared Entity Framework context _contexto, keyed mostly by CODPRESTACION.
 * Update methods load the tracked row, copy fields from the argument onto it and call SaveChanges
 * at once, so each call commits on its own. GuardarFalloOT chooses between InsertarFalloOT and
 * ActualizarFalloOT by whether a judgment row exists. InsertarObservacion assigns its own key as
 * the current maximum plus one and retries on a key collision.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using LinqKit;
using FendaNo.Modelo.PE;
using PrestacionOTCtrl_MPE = EvbeLio.PE.Modelo.PrestacionOTCtrl_MPE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;

namespace EvbeLio.PE.BD {
    public partial class PrestacionOTBD : BaseBD {

        #region Métodos

        /// <summary>
        /// Copies every representative field onto the existing row with the same CODPRESTACION, so
        /// the argument must be fully populated: a null field here overwrites stored data. A row
        /// for that code is expected to exist already.
        /// </summary>
        public void ActualizarRepresentante(PrestacionOTRepresenta_MPE representante) {
            var item = _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == representante.CODPRESTACION);
            item.NOMBRE1 = representante.NOMBRE1;
            item.NOMBRE2 = representante.NOMBRE2;
            item.APELLIDO1 = representante.APELLIDO1;
            item.APELLIDO2 = representante.APELLIDO2;
            item.NUMDOCUMENTO = representante.NUMDOCUMENTO;
            item.CODTIPODOCUMENTO = representante.CODTIPODOCUMENTO;
            item.CODPARENTESCO = representante.CODPARENTESCO;
            item.NUMTARJETAPROFESIONAL = representante.NUMTARJETAPROFESIONAL;
            item.TELEFONO = representante.TELEFONO;
            item.MOVIL = representante.MOVIL;
            item.EMAIL = representante.EMAIL;
            item.ESAPODERADO = representante.ESAPODERADO;
            item.CODTIPOPERSONA = representante.CODTIPOPERSONA;
            item.RAZONSOCIAL = representante.RAZONSOCIAL;
            item.DIRECCION = representante.DIRECCION;
            item.CODCIUDAD = representante.CODCIUDAD;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Insert-or-update by CODPRESTACION: with an existing row the update path copies the full
        /// field set, otherwise the argument object itself is added to the context.
        /// </summary>
        public void GuardarFalloOT(PrestacionOTFallo_MPE fallo) {
            var datfallo = _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == fallo.CODPRESTACION);
            if (datfallo != null) ActualizarFalloOT(fallo);
            else InsertarFalloOT(fallo);
        }

        /// <summary>
        /// Returns null when the prestación has no judgment recorded.
        /// </summary>
        public PrestacionOTFallo_MPE SeleccionarFalloOT(decimal codPrestacion) {
            return _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// The passed instance becomes tracked by _contexto, so later changes to it in the same
        /// context are saved by the next SaveChanges.
        /// </summary>
        public void InsertarFalloOT(PrestacionOTFallo_MPE fallo) {
            _contexto.PrestacionOTFallo_MPE.Add(fallo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Overwrites the complete judgment field set but not APLICAVALORCOSTAS, which only the
        /// overload below writes. A row for the code is expected to exist, which GuardarFalloOT
        /// checks first.
        /// </summary>
        public void ActualizarFalloOT(PrestacionOTFallo_MPE fallo) {
            var item = _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == fallo.CODPRESTACION);
            item.CODTIPOFALLO = fallo.CODTIPOFALLO;
            item.JUZGADO = fallo.JUZGADO;
            item.NUMPROCESO = fallo.NUMPROCESO;
            item.FECHAEJECUTORIA = fallo.FECHAEJECUTORIA;
            item.CODTIPODOCUMENTODEMTE = fallo.CODTIPODOCUMENTODEMTE;
            item.NOMBRE1DEMTE = fallo.NOMBRE1DEMTE;
            item.NOMBRE2DEMTE = fallo.NOMBRE2DEMTE;
            item.APELLIDO1DEMTE = fallo.APELLIDO1DEMTE;
            item.APELLIDO2DEMTE = fallo.APELLIDO2DEMTE;
            item.NUMDOCUMENTODEMTE = fallo.NUMDOCUMENTODEMTE;
            item.FECHACUMPLIMIENTO = fallo.FECHACUMPLIMIENTO;
            item.FECHAMANDAMIENTO = fallo.FECHAMANDAMIENTO;
            item.CODINSTANCIA = fallo.CODINSTANCIA;
            item.FECHAINSTANCIA = fallo.FECHAINSTANCIA;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Partial update of the two dates and the costs flag only; when no judgment row exists for
        /// codPrestacion nothing is written and no error is raised.
        /// </summary>
        public void ActualizarFalloOT(decimal codPrestacion, PrestacionOTFallo_MPE fallo) {
            var item = _contexto.PrestacionOTFallo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (item != null) {
                item.FECHAEJECUTORIA = fallo.FECHAEJECUTORIA;
                item.FECHAMANDAMIENTO = fallo.FECHAMANDAMIENTO;
                item.APLICAVALORCOSTAS = fallo.APLICAVALORCOSTAS;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// The two flags, not the string values, decide whether CRONOGRAMA and MENSAJEPAGO are
        /// touched: with actualizarMensajePago true and mensajePago null the stored message is
        /// cleared, while with the flag false any passed text is ignored. FECHAESTADO is always
        /// stamped with the local time.
        /// </summary>
        public void ActualizarEstadoCes(PrestacionOTCes_MPE prestacion, bool actualizarMensajePago = false, bool actualizarCronograma = false,
            string mensajePago = null, string cronograma = null) {
            var item = SeleccionarPrestacionCes(prestacion.CODPRESTACION);
            item.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            item.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma) item.CRONOGRAMA = cronograma;
            if (actualizarMensajePago) item.MENSAJEPAGO = mensajePago;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Same state, timestamp and flag rules as ActualizarEstadoCes, applied to the Pen
        /// prestación row.
        /// </summary>
        public void ActualizarEstadoPen(PrestacionOTPen_MPE prestacion, bool actualizarMensajePago = false, bool actualizarCronograma = false,
            string mensajePago = null, string cronograma = null) {
            var item = SeleccionarPrestacionPen(prestacion.CODPRESTACION);
            item.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            item.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma) item.CRONOGRAMA = cronograma;
            if (actualizarMensajePago) item.MENSAJEPAGO = mensajePago;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Same state, timestamp and flag rules as ActualizarEstadoCes, applied to the Aux
        /// prestación row.
        /// </summary>
        public void ActualizarEstadoAux(PrestacionOTAux_MPE prestacion, bool actualizarMensajePago = false, bool actualizarCronograma = false,
            string mensajePago = null, string cronograma = null) {
            var item = SeleccionarPrestacionAux(prestacion.CODPRESTACION);
            item.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            item.FECHAESTADO = DateTime.Now;
            if (actualizarCronograma) item.CRONOGRAMA = cronograma;
            if (actualizarMensajePago) item.MENSAJEPAGO = mensajePago;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Records the new step state on the process row together with who changed it and when.
        /// </summary>
        public void ActualizarEstadoProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso, string usuarioPagoGALBEDEX = null) {
            var item = ProcesoPrestacion(codProcesoPrestacion);
            item.CODESTADOPASO = codEstadoPaso;
            item.FECHAMODIFICACION = DateTime.Now;
            // A null usuarioPagoGALBEDEX falls back to the certificate's user, so callers pass it
            // only when someone other than the current user made the payment.
            item.USUARIOMODIFICACION = usuarioPagoGALBEDEX ?? Motor.Certificado.Usuario; //Agregar el usuario que pagó
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Only the filing number and its date are copied; the state and other fields of the row
        /// stay as stored.
        /// </summary>
        public void ActualizarRadicadoCes(PrestacionOTCes_MPE prestacion) {
            var item = SeleccionarPrestacionCes(prestacion.CODPRESTACION);
            item.NUMERORADICADO = prestacion.NUMERORADICADO;
            item.FECHARADICADO = prestacion.FECHARADICADO;
            _contexto.SaveChanges();
        }

        public void ActualizarRadicadoPen(PrestacionOTPen_MPE prestacion) {
            var item = SeleccionarPrestacionPen(prestacion.CODPRESTACION);
            item.NUMERORADICADO = prestacion.NUMERORADICADO;
            item.FECHARADICADO = prestacion.FECHARADICADO;
            _contexto.SaveChanges();
        }

        public void ActualizarRadicadoAux(PrestacionOTAux_MPE prestacion) {
            var item = SeleccionarPrestacionAux(prestacion.CODPRESTACION);
            item.NUMERORADICADO = prestacion.NUMERORADICADO;
            item.FECHARADICADO = prestacion.FECHARADICADO;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Builds the new key from the table maximum: with no rows the first key is 1; with a
        /// maximum of 41 the observation gets 42. USUARIO and FECHA come from the current
        /// certificate user and the local clock, not from the caller.
        /// </summary>
        public void InsertarObservacion(decimal codPrestacion, string observacion, string mostrarAEmpleado = null) {
            decimal codPrestacionObs = 0;
            // Any() guards Max, which on an empty set of non-nullable values would throw.
            if (_contexto.PrestacionObs_MPE.Any()) codPrestacionObs = _contexto.PrestacionObs_MPE.Max(x => x.CODPRESTACIONOBS);
            PrestacionObs_MPE prestacionObs = new PrestacionObs_MPE {
                CODPRESTACIONOBS = ++codPrestacionObs,
                CODPRESTACION = codPrestacion,
                OBSERVACION = observacion,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now,
                MOSTRARAEMPLEADO = mostrarAEmpleado
            };
            _contexto.PrestacionObs_MPE.Add(prestacionObs);
            // Retries until the insert succeeds or fails for a reason other than a taken key.
            while (true) {
                try {
                    _contexto.SaveChanges();
                    break;
                } catch (DbUpdateException) {
                    // Re-reads the maximum after a failed save; the nullable cast makes an empty
                    // table yield 0 instead of throwing.
                    decimal maxActual = _contexto.PrestacionObs_MPE.Max(x => (decimal?)x.CODPRESTACIONOBS) ?? 0;
                    // If the maximum is still below the key just tried, the failure was not a
                    // duplicate key, so the original exception is rethrown. Example: key 42 tried,
                    // another writer stored 42, maxActual is 42, so the loop retries with 43.
                    if (maxActual < prestacionObs.CODPRESTACIONOBS) throw;
                    prestacionObs.CODPRESTACIONOBS = maxActual + 1;
                }
            }
        }

        /// <summary>
        /// Looks up configuration by the pair of prestación type and procedure type; returns null
        /// when the pair has no row and the first match if several exist.
        /// </summary>
        public PrestacionOTCtrl_MPE ObtenerCtrlOT(decimal codTipoPrestacion, decimal codTipoTramite) {
            return _contexto.PrestacionOTCtrl_MPE.FirstOrDefault(
                x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }

        /// <summary>
        /// Same pair lookup as ObtenerCtrlOT, against the form on/off settings; null when absent.
        /// </summary>
        public PresOTFormOnOff_MPE DatosFormOnOffOT(decimal codTipoPrestacion, decimal codTipoTramite) {
            return _contexto.PresOTFormOnOff_MPE.FirstOrDefault(
                x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }

        /// <summary>
        /// Same pair lookup against the form requirement settings; null when absent.
        /// </summary>
        public PresOTFormReq_MPE DatosFormReqOT(decimal codTipoPrestacion, decimal codTipoTramite) {
            return _contexto.PresOTFormReq_MPE.FirstOrDefault(
                x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }

        /// <summary>
        /// FECHASOLICITUD is reset to now on every call, and the state, bank, reference and period
        /// fields are copied wholesale, so values missing from the argument overwrite stored ones
        /// with null or defaults.
        /// </summary>
        public void ActualizarPrestacionCes(PrestacionOTCes_MPE prestacion) {
            var item = SeleccionarPrestacionCes(prestacion.CODPRESTACION);
            item.FECHASOLICITUD = DateTime.Now;
            item.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            item.CODMOTIVO = prestacion.CODMOTIVO;
            item.DESCRIPCION = prestacion.DESCRIPCION;
            item.NUMCUENTA = prestacion.NUMCUENTA;
            item.CODBANCO = prestacion.CODBANCO;
            item.CODCUENTATIPO = prestacion.CODCUENTATIPO;
            item.EMAILALTERNO = prestacion.EMAILALTERNO;
            item.CODPRESTACIONREF = prestacion.CODPRESTACIONREF;
            item.NUMERORADICADOREF = prestacion.NUMERORADICADOREF;
            item.FECHARADICADOREF = prestacion.FECHARADICADOREF;
            item.NUMEROACTOREF = prestacion.NUMEROACTOREF;
            item.FECHAACTOREF = prestacion.FECHAACTOREF;
            item.FECHANOTIFICACIONREF = prestacion.FECHANOTIFICACIONREF;
            item.FECHAINICIALREF = prestacion.FECHAINICIALREF;
            item.FECHAFINALREF = prestacion.FECHAFINALREF;
            item.FECHAINICIAL = prestacion.FECHAINICIAL;
            item.FECHAFINAL = prestacion.FECHAFINAL;
            item.CODMOTIVOCES = prestacion.CODMOTIVOCES;
            item.CODTIPOCES = prestacion.CODTIPOCES;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// The same amount is written to both VALORPAGO and VALORFOMAG, so after this call the two
        /// always match.
        /// </summary>
        public void ActualizarValorPagoCes(decimal codPrestacion, decimal valorPago) {
            var item = SeleccionarPrestacionCes(codPrestacion);
            item.VALORPAGO = valorPago;
            item.VALORFOMAG = valorPago;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// The state is always written; the filing number and date are replaced only when the step
        /// was rejected, and otherwise the stored ones are kept.
        /// </summary>
        public void ActualizarPrestacionValDocCes(PrestacionHWOT_Guardar prestacion) {
            var item = SeleccionarPrestacionCes(prestacion.CodPrestacion);
            item.CODESTADOPRESTACION = prestacion.CodEstadoPrestacion;
            if (prestacion.EstadoPaso == EnumEstadoPaso.Rechazado) {
                item.FECHARADICADO = prestacion.FechaRadicado;
                item.NUMERORADICADO = prestacion.NumeroRadicado;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Writes only the state code taken from the save object; nothing else on the row changes.
        /// </summary>
        public void ActualizarPrestacionSusCes(PrestacionHWOT_Guardar prestacion) {
            var item = SeleccionarPrestacionCes(prestacion.CodPrestacion);
            item.CODESTADOPRESTACION = prestacion.CodEstadoPrestacion;
            _contexto.SaveChanges();
        }

        #endregion
    }
}
