/*
 * Persists changes to a prestación through the Entity Framework context _contexto: its status, its
 * process step, the DTE user assignments, its representative and related notification and
 * beneficiary rows. The two public Transaccion methods open one database transaction, call smaller
 * update and upsert helpers in a fixed order, and commit at the end. Until that commit, the
 * SaveChanges calls made by those helpers stay uncommitted. The Guardar methods work as upserts:
 * they look up an existing row by its key and then choose between insert and update. The Insertar
 * and Actualizar methods defined here each call SaveChanges themselves, so they also work outside
 * a transaction.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using FendaNo.Modelo.PE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Looks up the beneficiary by its code and overwrites its schedule, payment message and
        /// payment status, stamping FECHAESTADO with the local clock. An unknown code is ignored,
        /// and nothing is changed or saved. A null codEstadoPago is stored as null, which clears
        /// any previous payment status.
        /// </summary>
        private void ActualizarBeneficiario(string cronograma, string mensajePago, decimal codBeneficiarioOT, decimal? codEstadoPago)
        {
            PrestacionOTBeneficiario beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiarioOT);

            if (beneficiario != null)
            {
                beneficiario.CRONOGRAMA = cronograma;
                beneficiario.MENSAJEPAGO = mensajePago;
                beneficiario.CODESTADOPAGO = codEstadoPago;
                beneficiario.FECHAESTADO = DateTime.Now;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Realiza una transacción en la base de datos para cambiar el paso de la prestación
        /// </summary>
        /// <param name="prestacionCes"></param>
        /// <param name="codProcesoPrestacion"></param>
        /// <param name="codEstadoPaso"></param>
        /// <param name="procesoPrestacionNuevo"></param>
        public void TransaccionSiguientePasoSXM(PrestacionOTCes_MPE prestacionCes, decimal codProcesoPrestacion, decimal codEstadoPaso, ProcesoPrestacionOT_MPE procesoPrestacionNuevo, bool actualizarCes = false, String usuarioDocumentos = null, String usuarioSustanciacion = null, PrestacionOTRepresenta_MPE representante = null)
        {
            // All steps below run in one transaction, and each helper's SaveChanges is written
            // inside it. If any step throws, Commit is never reached and disposing the transaction
            // rolls the work back.
            using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                // Both codes stay 0 when prestacionCes is null, and those zeros are then passed on
                // to the assignment and criterion calls below.
                decimal codPrestacion = 0;
                decimal codEstadoPrestacion = 0;

                if (prestacionCes != null)
                {
                    codPrestacion = prestacionCes.CODPRESTACION;
                    codEstadoPrestacion = prestacionCes.CODESTADOPRESTACION;
                    // The stored record is updated only when the caller asks for it. Otherwise
                    // prestacionCes only supplies the two codes.
                    if (actualizarCes)
                        this.ActualizarPrestacionCesSXM(prestacionCes);
                }
                // Assignment code 1 is the documents DTE user and 2 is the sustanciación user, as
                // documented on SeleccionarAsignaDte. Motor.Certificado.Usuario is recorded as the
                // assigner.
                if (!String.IsNullOrWhiteSpace(usuarioDocumentos))
                    this.GuardarAsignacionDte(codPrestacion, 1, usuarioDocumentos, Motor.Certificado.Usuario);
                if (!String.IsNullOrWhiteSpace(usuarioSustanciacion))
                    this.GuardarAsignacionDte(codPrestacion, 2, usuarioSustanciacion, Motor.Certificado.Usuario);

                // These two calls run on every path, after the optional updates and before the new
                // process step is inserted.
                this.ActualizarCriterioXCodPrestacion(codPrestacion, codEstadoPrestacion);

                this.ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso);

                // The new process step is optional. When it is absent, only the current step's
                // state changes.
                if (procesoPrestacionNuevo != null)
                    this.InsertarProcesoPrestacion(procesoPrestacionNuevo);

                if (representante != null)
                    this.GuardarRepresentante(representante);

                // Commit comes last so that status, assignments, process step and representative
                // are stored together or not at all.
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Records a notification for an act with notification state 1. The creation and
        /// notification dates come from two separate DateTime.Now reads, so they may differ by a
        /// few ticks.
        /// </summary>
        private void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotificaPresOT_MPE acto = new ActoNotificaPresOT_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODPRESOTACTO = codActo,
                CODACTONOTIFICAESTADO = 1,
                FECHACREACION = DateTime.Now,
                FECHANOTIFICACION = DateTime.Now
            };

            _contexto.ActoNotificaPresOT_MPE.Add(acto);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Realiza una transacción en la base de datos para cambiar el paso de la prestación
        /// </summary>
        public void TransaccionSiguientePasoGenerico<T>(T prestacion, decimal codProcesoPrestacion, decimal codEstadoPaso, ProcesoPrestacionOT_MPE procesoPrestacionNuevo, bool actualizarEstadoPrestacion = true, bool actualizarPrestacion = false, bool actualizarRadicado = false, String usuarioDocumentos = null, String usuarioSustanciacion = null, String observacion = null, PrestacionOTRepresenta_MPE representante = null) where T : PrestacionOTBase
        {
            // Follows the same transaction pattern as TransaccionSiguientePasoSXM, but each update
            // is gated by a flag and by a value check on prestacion. prestacion must not be null,
            // because its codes are read unconditionally further down.
            using (DbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                // Example: with the default actualizarEstadoPrestacion = true and
                // CODESTADOPRESTACION = 0, the status update is skipped, yet
                // ActualizarCriterioXCodPrestacion below still receives 0 as the status.
                if (actualizarEstadoPrestacion && prestacion.CODESTADOPRESTACION > 0)
                    this.ActualizarEstadoPrestacionGenerico(prestacion);

                if (actualizarPrestacion && prestacion.CODPRESTACION > 0)
                    this.ActualizarPrestacionGenerico(prestacion);

                // The radicado is written only when a number is present, so a blank NUMERORADICADO
                // never clears the stored one.
                if (actualizarRadicado && !String.IsNullOrWhiteSpace(prestacion.NUMERORADICADO))
                    this.ActualizarRadicadoGenerico(prestacion);

                if (!String.IsNullOrWhiteSpace(usuarioDocumentos))
                    this.GuardarAsignacionDte(prestacion.CODPRESTACION, 1, usuarioDocumentos, Motor.Certificado.Usuario);
                if (!String.IsNullOrWhiteSpace(usuarioSustanciacion))
                    this.GuardarAsignacionDte(prestacion.CODPRESTACION, 2, usuarioSustanciacion, Motor.Certificado.Usuario);

                this.ActualizarCriterioXCodPrestacion(prestacion.CODPRESTACION, prestacion.CODESTADOPRESTACION);

                this.ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso);

                if (procesoPrestacionNuevo != null)
                    this.InsertarProcesoPrestacion(procesoPrestacionNuevo);

                // Observations are added only when non-blank, always with the "S" flag.
                if (!String.IsNullOrWhiteSpace(observacion))
                    this.InsertarObservacion(prestacion.CODPRESTACION, observacion, "S");

                if (representante != null)
                    this.GuardarRepresentante(representante);

                transaccion.Commit();
            }
        }

        /// <summary>
        /// Copies the request date and radicado number onto the stored record with the same
        /// CODPRESTACION. Unlike ActualizarPrestacionGenerico, a missing record does not throw, and
        /// SaveChanges then runs with nothing to write.
        /// </summary>
        private void ActualizarRadicadoGenerico<T>(T prestacion) where T : PrestacionOTBase
        {
            T prestBD = _contexto.Set<T>().FirstOrDefault(p => p.CODPRESTACION == prestacion.CODPRESTACION);

            if (prestBD != null)
            {
                prestBD.FECHASOLICITUDCUMPLIMIENTO = prestacion.FECHASOLICITUDCUMPLIMIENTO;
                prestBD.NUMERORADICADO = prestacion.NUMERORADICADO;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Looks up the stored record by CODPRESTACION and throws ApplicationException when it is
        /// absent. Fields are copied only when both the stored and the incoming objects are
        /// PrestacionOTPensionado_MPE. For any other T, the record is found but left unchanged
        /// before SaveChanges.
        /// </summary>
        private void ActualizarPrestacionGenerico<T>(T prestacion) where T : PrestacionOTBase
        {
            T prestBD = _contexto.Set<T>().FirstOrDefault(p => p.CODPRESTACION == prestacion.CODPRESTACION);

            if (prestBD != null)
            {
                // If either as-cast yields null, the field copy is skipped without error.
                PrestacionOTPensionado_MPE prestando = prestBD as PrestacionOTPensionado_MPE;
                if (prestando != null)
                {
                    PrestacionOTPensionado_MPE prest = prestacion as PrestacionOTPensionado_MPE;
                    if (prest != null)
                    {
                        prestando.JUZGADO = prest.JUZGADO;
                        prestando.NUMEROPROCESO = prest.NUMEROPROCESO;
                        prestando.CODINSTANCIA = prest.CODINSTANCIA;
                        prestando.OBSERVACIONES = prest.OBSERVACIONES;
                        prestando.CODTIPOFALLO = prest.CODTIPOFALLO;
                        prestando.FECHAFALLECIMIENTO = prest.FECHAFALLECIMIENTO;
                        prestando.FECHAFINPENSIONPOSTMORTEM = prest.FECHAFINPENSIONPOSTMORTEM;
                        prestando.FECHARESOLUCIONOBJETO = prest.FECHARESOLUCIONOBJETO;
                        prestando.NUMERORESOLUCIONOBJETO = prest.NUMERORESOLUCIONOBJETO;
                        prestando.FECHAEJECUTORIA = prest.FECHAEJECUTORIA;
                        prestando.CODTIPOPRESTACIONENLACE = prest.CODTIPOPRESTACIONENLACE;
                        prestando.PERDIDACAPACIDADLABORAL = prest.PERDIDACAPACIDADLABORAL;
                        prestando.FECHADICTAMEN = prest.FECHADICTAMEN;
                        prestando.FECHAESTRUCTURACION = prest.FECHAESTRUCTURACION;
                        prestando.PORCENTAJEACTUAL = prest.PORCENTAJEACTUAL;
                        prestando.PORCENTAJEORDENADO = prest.PORCENTAJEORDENADO;
                        prestando.FECHAPRESCRIPCIONORDENADA = prest.FECHAPRESCRIPCIONORDENADA;
                    }
                }
            }
            else
                throw new ApplicationException(String.Format("No se encontro el registro de prestación {0}", prestacion.CODPRESTACION));

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets the stored status from the incoming one and stamps FECHAESTADO with the local time.
        /// An unknown CODPRESTACION is ignored.
        /// </summary>
        private void ActualizarEstadoPrestacionGenerico<T>(T prestacion) where T : PrestacionOTBase
        {
            T prestBD = _contexto.Set<T>().FirstOrDefault(x => x.CODPRESTACION == prestacion.CODPRESTACION);

            if (prestBD != null)
            {
                prestBD.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
                prestBD.FECHAESTADO = DateTime.Now;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Inserta o actualiza un registro de la asignación de los DTE en la prestación
        /// </summary>
        /// <param name="codPrestacion">codigo de la prestación</param>
        /// <param name="codAsignacion">codigo de la asignación de la configuración genérica <see cref="Generales" /> codigo: PRESOT_USUAPAS</param>
        /// <param name="usuario">Usuario DTE</param>
        /// <param name="usuarioAsigna">Usuario autenticado que realiza la asgnación</param>
        public void GuardarAsignacionDte(decimal codPrestacion, decimal codAsignacion, String usuario, String usuarioAsigna)
        {
            // The pair (CODPRESTACION, CODASIGNACION) is the lookup key, so writes through this
            // method keep one row per pair. If duplicates exist, only the first one found is
            // considered.
            PresOTAsignacionDet_MPE asigna = _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
            if (asigna == null)
                this.InsertarAsignacionDte(codPrestacion, codAsignacion, usuario, usuarioAsigna);
            else
                this.ActualizarAsignacionDte(codPrestacion, codAsignacion, usuario, usuarioAsigna);
        }

        /// <summary>
        /// Seleccionar la configuración de la asignación de la prestación <see cref="Generales" />
        /// </summary>
        /// <param name="codPrestacion">Código de la preestación</param>
        /// <param name="codAsignacion">Código de la asignación 1: docs DTE, 2: Sustancicación</param>
        /// <returns></returns>
        public PresOTAsignacionDet_MPE SeleccionarAsignaDte(decimal codPrestacion, decimal codAsignacion)
        {
            // Returns null when no user has been assigned for that code.
            return _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
        }

        /// <summary>
        /// Guarda un registro de asignación del usuario DTE
        /// </summary>
        /// <param name="codPrestacion">codigo de la prestación</param>
        /// <param name="codAsignacion">codigo de la asignación de la configuración genérica <see cref="Generales" /> codigo: PRESOT_USUAPAS</param>
        /// <param name="usuario">Usuario DTE</param>
        /// <param name="usuarioAsigna">Usuario autenticado que realiza la asgnación</param>
        public void InsertarAsignacionDte(decimal codPrestacion, decimal codAsignacion, String usuario, String usuarioAsigna)
        {
            // FECHA records the moment of assignment. The update path overwrites it, so only the
            // latest assignment time is kept.
            PresOTAsignacionDet_MPE asigna = new PresOTAsignacionDet_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODASIGNACION = codAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna
            };
            _contexto.PresOTAsignacionDet_MPE.Add(asigna);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Actualiza un registro de asignación del usuario DTE
        /// </summary>
        /// <param name="codPrestacion">codigo de la prestación</param>
        /// <param name="codAsignacion">codigo de la asignación de la configuración genérica <see cref="Generales" /> codigo: PRESOT_USUAPAS</param>
        /// <param name="usuario">Usuario DTE</param>
        /// <param name="usuarioAsigna">Usuario autenticado que realiza la asgnación</param>
        public void ActualizarAsignacionDte(decimal codPrestacion, decimal codAsignacion, String usuario, String usuarioAsigna)
        {
            // A direct caller must make sure the row exists, because a missing row leaves asigna
            // null and the next line throws NullReferenceException. GuardarAsignacionDte calls
            // this only after finding the row.
            PresOTAsignacionDet_MPE asigna = _contexto.PresOTAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODASIGNACION == codAsignacion);
            asigna.FECHA = DateTime.Now;
            asigna.USUARIO = usuario;
            asigna.USUARIOASIGNA = usuarioAsigna;
            _contexto.SaveChanges();
        }

        public void GuardarRepresentante(PrestacionOTRepresenta_MPE representante)
        {
            // The representative is keyed by CODPRESTACION alone. A second call for the same
            // prestación therefore goes to ActualizarRepresentante instead of adding another row.
            PrestacionOTRepresenta_MPE repre = _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == representante.CODPRESTACION);
            if (repre == null)
                this.InsertarRepresentante(representante);
            else
                this.ActualizarRepresentante(representante);
        }

        public PrestacionOTRepresenta_MPE SeleccionarRepresentante(decimal codPrestacion)
        {
            // Returns null when the prestación has no representative.
            return _contexto.PrestacionOTRepresenta_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public void InsertarRepresentante(PrestacionOTRepresenta_MPE representante)
        {
            // The caller's object itself is added, so it becomes tracked by the context from here
            // on.
            _contexto.PrestacionOTRepresenta_MPE.Add(representante);
            _contexto.SaveChanges();
        }
    }
}
