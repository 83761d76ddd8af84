/*
 * Reads and writes benefit records and their process steps through three Entity Framework contexts
 * built from the same Motor. The creation methods insert a Prestacion_MPE first, then copy its
 * CODPRESTACION into each dependent record before inserting it, all inside one transaction on
 * _contexto. Callers can also hold an explicit transaction by calling IniciarTransaccion and later
 * ConfirmarTransaccion or CancelarTransaccion.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System.Data.Entity.Core.Objects;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EstadoPrestacionOT_MPE = EvbeLio.PE.Modelo.EstadoPrestacionOT_MPE;
using PresOTActo_MPE = EvbeLio.PE.Modelo.PresOTActo_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// All transactions and all writes shown here go through _contexto; _preOTContexto serves
        /// the acto lookup.
        /// </summary>
        PEPrestacionContexto _contexto;
        BDContextoPrestacionesEconomicas _contextoPeEconomica;
        PreOTContexto _preOTContexto;
        /// <summary>
        /// Holds the transaction opened by IniciarTransaccion, and is null when none is open.
        /// </summary>
        public DbContextTransaction Transaction { get; set; }

        public PrestacionOTBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new PEPrestacionContexto(this.Motor);
            _contextoPeEconomica = new BDContextoPrestacionesEconomicas(this.Motor);
            _preOTContexto = new PreOTContexto(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            // _contexto is disposed only on the managed path, but the field is cleared either way.
            if (disposing)
            {
                _contexto.Dispose();
            }

            _contexto = null;
            base.Dispose(disposing);
        }

        public void IniciarTransaccion()
        {
            Transaction = _contexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccion()
        {
            // The null-conditional calls make confirming without an open transaction a no-op;
            // resetting to null lets IniciarTransaccion start a fresh one.
            Transaction?.Commit();
            Transaction?.Dispose();
            Transaction = null;
        }

        public void CancelarTransaccion()
        {
            Transaction?.Rollback();
            Transaction?.Dispose();
            Transaction = null;
        }

        public List<ProcesoPasoOT_MPE> SeleccionarProcesoPasos()
        {
            // In LINQ to Entities the null comparison becomes IS NULL, so steps with ESSXM "N" or
            // no value at all are returned.
            List<ProcesoPasoOT_MPE> lista = _contexto.ProcesoPasoOT_MPE.Where(PP => PP.ESSXM == "N" || PP.ESSXM == null).ToList();
            return lista;
        }

        public List<ProcesoPasoOT_MPE> SeleccionarProcesoPasosSXM()
        {
            // AsNoTracking keeps the later ORDEN overwrite from being seen as a change, so a
            // SaveChanges call does not persist it. The inner join drops steps with no
            // ProcesoPasoXTipo_MPE row. A step with two type rows, ordered 1 and 3, comes back as
            // two instances with ORDEN 1 and 3.
            var pasos = _contexto.ProcesoPasoOT_MPE.AsNoTracking().Join(_contexto.ProcesoPasoXTipo_MPE, PP => PP.CODPROCESOPASO, PT => PT.CODPROCESOPASO, (PP, PT) => new { PP, OrdenPT = PT.ORDEN }).ToList();
            foreach (var paso in pasos)
            {
                paso.PP.ORDEN = paso.OrdenPT;
            }
            var lista = pasos.Select(x => x.PP).ToList();
            return lista;
        }

        public List<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso, string usuarioActualiza = "")
        {
            // The entity is tracked, so SaveChanges writes only the three fields set below. An
            // unknown code leaves it null, and the next line throws NullReferenceException.
            var procesoPrestacion = _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            procesoPrestacion.CODESTADOPASO = codEstadoPaso;
            procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
            // Empty or whitespace-only names fall back to the certificate's user.
            procesoPrestacion.USUARIOMODIFICACION = String.IsNullOrWhiteSpace(usuarioActualiza) ? this.Motor.Certificado.Usuario : usuarioActualiza;
            _contexto.SaveChanges();
        }

        public ProcesoPrestacionOT_MPE ProcesoPrestacion(decimal codProcesoPrestacion)
        {
            // Returns null when no row matches; Seleccionar and SeleccionarProcesoPrestacionOT run
            // the same lookup.
            return _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
        }

        public ProcesoPrestacionOT_MPE Seleccionar(decimal codProcesoPrestacion)
        {
            return _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
        }

        public EstadoPrestacionOT_MPE SeleccionarEstadoOT(decimal codEstadoPrestacion)
        {
            return _contexto.EstadoPrestacionOT_MPE.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstadoPrestacion);
        }

        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }

        public ProcesoPrestacionOT_MPE SeleccionarProcesoPrestacionOT(decimal codProceso)
        {
            return _contexto.ProcesoPrestacionOT_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProceso);
        }

        public decimal CrearPrestacionOT(Prestacion_MPE prestacion, PrestacionInfo_MPE prestacioninfo, PrestacionOTCes_MPE prestacionCes, PrestacionOTPen_MPE prestacionPen, PrestacionOTAux_MPE prestacionAux, ProcesoPrestacionOT_MPE procesoprestacion)
        {
            using (var tran = _contexto.Database.BeginTransaction())
            {
                // The parent must be inserted first because its CODPRESTACION is read right after
                // and copied into every dependent record.
                this.InsertarPrestacion(prestacion);
                prestacioninfo.CODPRESTACION = prestacion.CODPRESTACION;
                this.InsertarPrestacionInfo(prestacioninfo);
                // The Ces, Pen and Aux records are optional, and a null one is skipped.
                if (prestacionCes != null)
                {
                    prestacionCes.CODPRESTACION = prestacion.CODPRESTACION;
                    this.InsertarPrestacionCes(prestacionCes);
                }
                if (prestacionPen != null)
                {
                    prestacionPen.CODPRESTACION = prestacion.CODPRESTACION;
                    this.InsertarPrestacionPen(prestacionPen);
                }
                if (prestacionAux != null)
                {
                    prestacionAux.CODPRESTACION = prestacion.CODPRESTACION;
                    this.InsertarPrestacionAux(prestacionAux);
                }
                procesoprestacion.CODPRESTACION = prestacion.CODPRESTACION;
                this.InsertarProcesoPrestacion(procesoprestacion);
                // If any insert throws, Commit is never reached, and disposing the uncommitted
                // transaction rolls it back.
                tran.Commit();

                // Returns the prestacion key, unlike the generic variant, which returns the
                // process key.
                return prestacion.CODPRESTACION;
            }
        }

        public decimal CrearPrestacionOTGenerico<T>(Prestacion_MPE prestacion, PrestacionInfo_MPE prestacionInfo, T prestacionOT, ProcesoPrestacionOT_MPE procesoPrestacion) where T : PrestacionOTBase
        {
            using (var tran = _contexto.Database.BeginTransaction())
            {
                try
                {
                    this.InsertarPrestacion(prestacion);

                    prestacionInfo.CODPRESTACION = prestacion.CODPRESTACION;
                    this.InsertarPrestacionInfo(prestacionInfo);

                    prestacionOT.CODPRESTACION = prestacion.CODPRESTACION;
                    InsertarPrestacionOT(prestacionOT);

                    procesoPrestacion.CODPRESTACION = prestacion.CODPRESTACION;
                    this.InsertarProcesoPrestacion(procesoPrestacion);
                    tran.Commit();
                    // Returns CODPROCESOPRESTACION, read after InsertarProcesoPrestacion has saved
                    // the record.
                    return procesoPrestacion.CODPROCESOPRESTACION;
                }
                catch (Exception)
                {
                    tran.Rollback();
                    // A bare throw rethrows the exception with its original stack trace after the
                    // rollback.
                    throw;
                }
            }
        }

        private void InsertarPrestacionOT<T>(T prestacionOt) where T : PrestacionOTBase
        {
            // Set<T>() picks the DbSet from the type argument, so T must be mapped in
            // PEPrestacionContexto or EF throws. Saving at once keeps the insert inside the
            // caller's open transaction.
            _contexto.Set<T>().Add(prestacionOt);
            _contexto.SaveChanges();
        }

        public List<PresOTActoDetItem_M> SeleccionarPensionActoDetListaXProceso(decimal codPrestacion)
        {
            PresOTActo_MPE presOTActo = _preOTContexto.PresOTActo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            // Only the first acto found for the prestacion is used, and when none exists an empty
            // list is returned instead of null.
            if (presOTActo != null) return this.SeleccionarPresOTActoDetLista(presOTActo.CODPRESOTACTO); else return new List<PresOTActoDetItem_M>();
        }
    }
}
