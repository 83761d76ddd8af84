/*
 * Data access for manual changes to prestación records of three kinds: pension, auxilio and OT.
 * One Entity Framework context, built from the Motor, serves every query and SaveChanges call. A
 * transaction opened with IniciarTransaccion therefore covers all later saves until
 * ConfirmarTransaccion or CancelarTransaccion ends it. IdentificarTramiteManualTipo tells a caller
 * which kind a code belongs to. The CambiarEstado methods then set a status and date on the
 * prestación row, and the EditarProceso methods add or update a step in its process history,
 * always anchored to the newest history row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using System.Linq.Expressions;
using System.Data.Entity;
using FendaNo.Modelo.PE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Each instance owns its context for its whole life, so it must be disposed to release the
    /// connection.
    /// </summary>
    public class TramiteManualBD : BaseBD
    {
        /// <summary>
        /// Set only in the constructor and cleared on dispose; every method reads and writes
        /// through it.
        /// </summary>
        private PEPrestacionContexto _PEPrestacionContexto;
        /// <summary>
        /// Holds the transaction begun by IniciarTransaccion, and is null when none is open;
        /// confirm and cancel reset it to null.
        /// </summary>
        public DbContextTransaction Transaction { get; set; }

        public TramiteManualBD(Motor motor) : base(motor)
        {
            _PEPrestacionContexto = new PEPrestacionContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on the disposing path, but the field is nulled in both
        /// cases, so no method works on this instance afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _PEPrestacionContexto.Dispose();
            }
            _PEPrestacionContexto = null;
            base.Dispose(disposing);
        }

        public void IniciarTransaccion()
        {
            // Opened on this instance's context, so only saves made through this same
            // TramiteManualBD take part in it.
            Transaction = _PEPrestacionContexto.Database.BeginTransaction();
        }
        public void ConfirmarTransaccion()
        {
            // The null-conditional calls make confirming with no open transaction a silent no-op
            // rather than an error.
            Transaction?.Commit();
            Transaction?.Dispose();
            Transaction = null;
        }
        public void CancelarTransaccion()
        {
            // Rolls back every SaveChanges made since IniciarTransaccion; like confirm, it does
            // nothing when no transaction is open.
            Transaction?.Rollback();
            Transaction?.Dispose();
            Transaction = null;
        }

        #region reutilizados
        /// <summary>
        /// Returns null when no row has the given code.
        /// </summary>
        public Prestacion_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            return _PEPrestacionContexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Probes the pension, auxilio and OT tables in that fixed order and returns the first
        /// match as object; the caller must cast it according to the out value. A code present in
        /// two tables is reported as the earlier one.
        /// </summary>
        public object IdentificarTramiteManualTipo(decimal codPrestacion, out TramiteManualTipo tramiteManualTipo)
        {
            var pension = _PEPrestacionContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (pension != null)
            {
                tramiteManualTipo = TramiteManualTipo.Pension;
                return pension;
            }

            var auxilio = _PEPrestacionContexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (auxilio != null)
            {
                tramiteManualTipo = TramiteManualTipo.Auxilio;
                return auxilio;
            }

            var ot = _PEPrestacionContexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (ot != null)
            {
                tramiteManualTipo = TramiteManualTipo.OT;
                return ot;
            }

            // Reached only when none of the three tables holds the code.
            throw new ApplicationException("El tipo de prestación no esta soportado.");
        }
        #endregion reutilizados

        #region Pensiones
        /// <summary>
        /// The code must exist in the pension table, because the row found is modified without a
        /// null check.
        /// </summary>
        public void CambiarEstadoPension(decimal codPrestacion, decimal codEstado, DateTime fecha)
        {
            PrestacionPension_MPE pension = _PEPrestacionContexto.PrestacionPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            pension.CODESTADOPRESTACIONPENSION = codEstado;
            pension.FECHAESTADO = fecha;
            _PEPrestacionContexto.SaveChanges();
        }

        /// <summary>
        /// Returns an empty string on success, or a message explaining why nothing was written;
        /// unknown actions and prestaciones without history throw instead.
        /// </summary>
        public string EditarProcesoPension(TramiteManualAccion accion, decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPaso, decimal codEstadoPrestacion, string usuario, DateTime fecha)
        {
            List<ProcesoPrestacionPension_MPE> procesos = _PEPrestacionContexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            // Every history operation needs a newest row to compare against, so a prestación with
            // no history rows is rejected here.
            if (procesos == null || !procesos.Any())
                throw new ApplicationException("No se encontró proceso para la prestación.");
            // The history row with the highest id is taken as the current step.
            var ultimoProcesoPaso = procesos.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault();

            string mensaje = "";
            switch (accion)
            {
                case TramiteManualAccion.Crear:
                    // The id pins the lookup to the newest row, so this finds something only if
                    // that row already has the requested step. For example, with rows 40 (step 1)
                    // and 57 (step 3), asking for step 3 matches row 57 and yields "Ya existe el
                    // paso.", while asking for step 1 matches nothing and inserts a new row.
                    ProcesoPrestacionPension_MPE proceso = _PEPrestacionContexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == ultimoProcesoPaso.CODPROCESOPRESTACIONPENSION && x.CODPROCESOPASOPENSION == codProcesoPaso);
                    if (proceso == null)
                    {
                        // The next id is the maximum over the whole table, across all
                        // prestaciones, plus one; if the largest existing id is 912, the new row
                        // gets 913.
                        decimal codProcesoPrestacion = _PEPrestacionContexto.ProcesoPrestacionPension_MPE.Max(x => x.CODPROCESOPRESTACIONPENSION);
                        proceso = new ProcesoPrestacionPension_MPE()
                        {
                            CODPROCESOPRESTACIONPENSION = ++codProcesoPrestacion,
                            CODPRESTACION               = codPrestacion,
                            CODPROCESOPASOPENSION       = codProcesoPaso,
                            CODESTADOPASO               = codEstadoPaso,
                            FECHA                       = fecha,
                            CODESTADOPRESTACIONPENSION  = codEstadoPrestacion,
                            USUARIO                     = usuario
                        };
                        _PEPrestacionContexto.ProcesoPrestacionPension_MPE.Add(proceso);
                        // The insert is saved at once, inside any open transaction.
                        _PEPrestacionContexto.SaveChanges();
                    }
                    else
                        mensaje = "Ya existe el paso.";
                    break;
                case TramiteManualAccion.Editar:
                    // Editar can only change the newest row, and only when its step equals
                    // codProcesoPaso; older steps are never touched.
                    proceso = _PEPrestacionContexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == ultimoProcesoPaso.CODPROCESOPRESTACIONPENSION && x.CODPROCESOPASOPENSION == codProcesoPaso);
                    if (proceso != null)
                    {
                        // Only the step state and the modification audit fields change; the
                        // prestación state stored on the row stays as created.
                        proceso.CODESTADOPASO       = codEstadoPaso;
                        proceso.FECHAMODIFICACION   = fecha;
                        proceso.USUARIOMODIFICACION = usuario;
                        _PEPrestacionContexto.SaveChanges();
                    }
                    else
                        mensaje = "No se corresponde con el último paso.";
                    break;
                default:
                    throw new ApplicationException("Acción desconocida.");
            }

            // An empty message means the insert or update was saved.
            return mensaje;
        }
        #endregion Pensiones

        #region Auxilios
        /// <summary>
        /// Same precondition as the pension variant: the code must exist in the auxilio table.
        /// </summary>
        public void CambiarEstadoAuxilio(decimal codPrestacion, decimal codEstado, DateTime fecha)
        {
            Auxilio_MPE auxilio = _PEPrestacionContexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            auxilio.CODESTADOPRESTACION = codEstado;
            auxilio.FECHAESTADO = fecha;
            _PEPrestacionContexto.SaveChanges();
        }

        /// <summary>
        /// Same flow as EditarProcesoPension over the auxilio history table, which keeps separate
        /// creation and modification audit columns.
        /// </summary>
        public string EditarProcesoAuxilio(TramiteManualAccion accion, decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPaso, decimal codEstadoPrestacion, string usuario, DateTime fecha)
        {
            List<ProcesoPrestacionAuxilio_MPE> procesos = _PEPrestacionContexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            if (procesos == null || !procesos.Any())
                throw new ApplicationException("No se encontró proceso para la prestación.");
            // The newest auxilio step is the row with the highest CODPROCESOPRESTACION for this
            // prestación.
            var ultimoProcesoPaso = procesos.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

            string mensaje = "";
            switch (accion)
            {
                case TramiteManualAccion.Crear:
                    // Matches only when the newest row already has this step, so a repeated step
                    // is allowed once another step has been recorded after it.
                    ProcesoPrestacionAuxilio_MPE proceso = _PEPrestacionContexto.ProcesoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == ultimoProcesoPaso.CODPROCESOPRESTACION && x.CODPROCESOPASO == codProcesoPaso);
                    if (proceso == null)
                    {
                        // The id is the table-wide maximum plus one, not a per-prestación counter.
                        decimal codProcesoPrestacion = _PEPrestacionContexto.ProcesoPrestacionAuxilio_MPE.Max(x => x.CODPROCESOPRESTACION);
                        proceso = new ProcesoPrestacionAuxilio_MPE()
                        {
                            CODPROCESOPRESTACION    = ++codProcesoPrestacion,
                            CODPRESTACION           = codPrestacion,
                            CODPROCESOPASO          = codProcesoPaso,
                            CODESTADOPASO           = codEstadoPaso,
                            FECHACREA               = fecha,
                            CODESTADOPRESTACION     = codEstadoPrestacion,
                            USUARIOCREA             = usuario
                        };
                        _PEPrestacionContexto.ProcesoPrestacionAuxilio_MPE.Add(proceso);
                        _PEPrestacionContexto.SaveChanges();
                    }
                    else
                        mensaje = "Ya existe el paso.";
                    break;
                case TramiteManualAccion.Editar:
                    // Only the newest row is edited, and only when its step matches the one
                    // requested.
                    proceso = _PEPrestacionContexto.ProcesoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == ultimoProcesoPaso.CODPROCESOPRESTACION && x.CODPROCESOPASO == codProcesoPaso);
                    if (proceso != null)
                    {
                        proceso.CODESTADOPASO       = codEstadoPaso;
                        proceso.FECHAMODIFICA       = fecha;
                        proceso.USUARIOMODIFICA     = usuario;
                        _PEPrestacionContexto.SaveChanges();
                    }
                    else
                        mensaje = "No se corresponde con el último paso.";
                    break;
                default:
                    throw new ApplicationException("Acción desconocida.");
            }

            return mensaje;
        }
        #endregion Auxilios

        #region Otros Tramites
        /// <summary>
        /// The caller chooses which OT table to update through tramiteManualTipoOT; the code must
        /// exist in that table, since the row found is changed without a null check.
        /// </summary>
        public void CambiarEstadoOT(decimal codPrestacion, TramiteManualTipoOT tramiteManualTipoOT, decimal codEstado, DateTime fecha)
        {
            switch (tramiteManualTipoOT)
            {
                case TramiteManualTipoOT.Pension:
                    {
                        // Pension-type OT records live in their own table, separate from the
                        // pension table that CambiarEstadoPension updates.
                        PrestacionOTPen_MPE pension = _PEPrestacionContexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                        pension.CODESTADOPRESTACION = codEstado;
                        pension.FECHAESTADO = fecha;
                        _PEPrestacionContexto.SaveChanges();
                        break;
                    }
                case TramiteManualTipoOT.Auxilio:
                    {
                        PrestacionOTAux_MPE auxilio = _PEPrestacionContexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                        auxilio.CODESTADOPRESTACION = codEstado;
                        auxilio.FECHAESTADO = fecha;
                        _PEPrestacionContexto.SaveChanges();
                        break;
                    }
                case TramiteManualTipoOT.Cesantias:
                    {
                        PrestacionOTCes_MPE cesantia = _PEPrestacionContexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                        cesantia.CODESTADOPRESTACION = codEstado;
                        cesantia.FECHAESTADO = fecha;
                        _PEPrestacionContexto.SaveChanges();
                        break;
                    }
                default:
                    // Any subtype other than the three handled cases is rejected before anything
                    // is saved.
                    throw new ApplicationException("Tipo de OT desconocido.");
            }
        }

        /// <summary>
        /// Same flow as the other EditarProceso methods over the OT history table.
        /// </summary>
        public string EditarProcesoOT(TramiteManualAccion accion, decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPaso, decimal codEstadoPrestacion, string usuario, DateTime fecha)
        {
            List<ProcesoPrestacionOT_MPE> procesos = _PEPrestacionContexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            if (procesos == null || !procesos.Any())
                throw new ApplicationException("No se encontró proceso para la prestación.");
            var ultimoProcesoPaso = procesos.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

            string mensaje = "";
            switch (accion)
            {
                case TramiteManualAccion.Crear:
                    // As in the other variants, this finds a row only when the newest history row
                    // already carries codProcesoPaso.
                    ProcesoPrestacionOT_MPE proceso = _PEPrestacionContexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == ultimoProcesoPaso.CODPROCESOPRESTACION && x.CODPROCESOPASO == codProcesoPaso);
                    if (proceso == null)
                    {
                        // The new id is the largest id in the whole OT history table plus one.
                        decimal codProcesoPrestacion = _PEPrestacionContexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION);
                        proceso = new ProcesoPrestacionOT_MPE()
                        {
                            CODPROCESOPRESTACION    = ++codProcesoPrestacion,
                            CODPRESTACION           = codPrestacion,
                            CODPROCESOPASO          = codProcesoPaso,
                            CODESTADOPASO           = codEstadoPaso,
                            FECHA                   = fecha,
                            CODESTADOPRESTACION     = codEstadoPrestacion,
                            USUARIO                 = usuario
                        };
                        _PEPrestacionContexto.ProcesoPrestacionOT_MPE.Add(proceso);
                        _PEPrestacionContexto.SaveChanges();
                    }
                    else
                        mensaje = "Ya existe el paso.";
                    break;
                case TramiteManualAccion.Editar:
                    proceso = _PEPrestacionContexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == ultimoProcesoPaso.CODPROCESOPRESTACION && x.CODPROCESOPASO == codProcesoPaso);
                    if (proceso != null)
                    {
                        proceso.CODESTADOPASO       = codEstadoPaso;
                        // Editar writes FECHA and USUARIO, the same fields set on creation, so the
                        // creation date and user of the step are replaced.
                        proceso.FECHA               = fecha;
                        proceso.USUARIO             = usuario;
                        _PEPrestacionContexto.SaveChanges();
                    }
                    else
                        mensaje = "No se corresponde con el último paso.";
                    break;
                default:
                    throw new ApplicationException("Acción desconocida.");
            }

            return mensaje;
        }
        #endregion Otros Tramites
    }
}
