/*
 * Records, reverses and cancels payment of a transfer benefit, keeping the benefit row in
 * PrestacionTraslado_MPE and its process history in ProcesoPrestacionTraslado_MPE in step.
 * ReportarPagoTraslado marks the benefit paid, sets the state of its highest-numbered process row,
 * then appends a new Pagado process row; ReversarPagoTraslado deletes that row and sets the newest
 * remaining one back to Pendiente. Desistir records the withdrawal and finalizes a process row
 * inside one database transaction. Each helper calls SaveChanges on the shared _contexto itself,
 * so each step is saved on its own unless a transaction wraps it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using LinqKit;
using System.Data.Entity;
using FendaNo.Modelo.PE;
using EnumEstadoPrestacionTraslado = EvbeLio.PE.Modelo.EnumEstadoPrestacionTraslado;
using DesistimientoTraslado_M = EvbeLio.PE.Modelo.Desistimiento_M;

namespace EvbeLio.PE.BD
{
    public partial class TrasladoAportesBD : BaseBD
    {
        #region Métodos Públicos

        public void ReportarPagoTraslado(decimal codPrestacion)
        {
            var modelo = SeleccionarTraslado(codPrestacion);

            // When no benefit is returned for the code, no data is changed.
            if (modelo != null)
            {
                modelo.ESTADOPAGO = EnumEstadoEnCronogramaTraslado.Pagada.ToString();
                modelo.FECHAESTADO = DateTime.Now;
                modelo.CODESTADOPRESTACIONTRASLADO = (decimal)EnumEstadoPrestacionTraslado.Pagado;
                _contexto.SaveChanges();

                // This runs before the new row is added below, so the Pagada state is written on
                // the step that was newest before payment, not on the Pagado row.
                ActualizarProcesoPrestacionPago(codPrestacion, (decimal)EnumEstadoEnCronogramaTraslado.Pagada);

                CrearNuevoProcesoPrestacion(codPrestacion, (decimal)EnumProcesoTraslado.Pagado, (decimal)EnumEstadoPrestacionTraslado.Pagado);
            }
        }

        public void ReversarPagoTraslado(decimal codPrestacion, string codCronograma)
        {
            // Only a benefit that is currently Pagada and tied to the given payment schedule is
            // reversed; otherwise nothing changes.
            var modelo = _contexto.PrestacionTraslado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.ESTADOPAGO == EnumEstadoEnCronogramaTraslado.Pagada.ToString() && x.CODCRONOGRAMAPAGO == codCronograma);

            if (modelo != null)
            {
                modelo.ESTADOPAGO = EnumEstadoEnCronogramaTraslado.Pendiente.ToString();
                modelo.FECHAESTADO = DateTime.Now;
                modelo.CODESTADOPRESTACIONTRASLADO = (decimal)EnumEstadoPrestacionTraslado.EnEjecucionPago;
                _contexto.SaveChanges();

                // Removing the Pagado row first makes the previous step the newest again, so the
                // call below sets that step back to Pendiente.
                EliminarProcesoPrestacion(codPrestacion, (decimal)EnumProcesoTraslado.Pagado, (decimal)EnumEstadoPrestacionTraslado.Pagado);

                ActualizarProcesoPrestacionPago(codPrestacion, (decimal)EnumEstadoEnCronogramaTraslado.Pendiente);
            }
        }

        private void ActualizarProcesoPrestacionPago(decimal codPrestacion, decimal codEstadoPaso)
        {
            // The newest process row is the one with the highest CODPROCESOPRESTACIONTRASLADO;
            // with no rows for the benefit, nothing is saved.
            var modelo = _contexto.ProcesoPrestacionTraslado_MPE.Where(x=>x.CODPRESTACION == codPrestacion).OrderByDescending(x=>x.CODPROCESOPRESTACIONTRASLADO).FirstOrDefault();

            if (modelo != null)
            { 
                modelo.CODESTADOPASO = codEstadoPaso;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                _contexto.SaveChanges();
            }
        }


        private void CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // The new key is the table-wide maximum plus one, e.g. a maximum of 41 gives 42,
            // across all benefits rather than per benefit.
            var count = _contexto.ProcesoPrestacionTraslado_MPE.Max(x => x.CODPROCESOPRESTACIONTRASLADO);  

            var modelo = new ProcesoPrestacionTraslado_MPE()
            {
                CODPROCESOPRESTACIONTRASLADO = ++count,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOTRASLADO = codProcesoPaso,
                CODESTADOPASO = (decimal)EnumEstadoProcesoTraslado.Activo,
                CODESTADOPRESTACIONTRASLADO = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario
            };

            _contexto.ProcesoPrestacionTraslado_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        private void EliminarProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Takes the first row matching benefit, step and state, so one row is removed per call
            // even if several match.
            var modelo = _contexto.ProcesoPrestacionTraslado_MPE.FirstOrDefault(p =>
                                p.CODPRESTACION ==  codPrestacion &&
                                p.CODPROCESOPASOTRASLADO == codProcesoPaso &&
                                p.CODESTADOPRESTACIONTRASLADO == codEstadoPrestacion);
            _contexto.ProcesoPrestacionTraslado_MPE.Remove(modelo);
            _contexto.SaveChanges();
        }

        public void Desistir(DesistimientoTraslado_M modelo)
        {
            // Both updates commit together; if either throws before Commit, disposing the
            // uncommitted transaction rolls them back.
            using(var transaction = _contexto.Database.BeginTransaction())
            { 
                ActualizarTrasladoDesistido(modelo);

                // Takes the last entry of the list returned for the benefit and marks that process
                // row Finalizado.
                var modeloProceso = SeleccionarProcesosPrestacion(modelo.CodPrestacion).LastOrDefault();
                ActualizarProcesoPrestacion(modeloProceso.CODPROCESOPRESTACIONTRASLADO, (decimal)EnumEstadoProcesoTraslado.Finalizado);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Public and saved at once, so called directly it runs outside the transaction used by
        /// Desistir.
        /// </summary>
        public void ActualizarTrasladoDesistido(DesistimientoTraslado_M modelo)
        {
            var modeloPrestacion = SeleccionarTraslado(modelo.CodPrestacion);
            modeloPrestacion.CODMOTIVODESISTIMIENTO = modelo.CodMotivoDesistimiento;
            modeloPrestacion.OBSDESISTIMIENTO = modelo.ObsDesistimiento;
            modeloPrestacion.CODESTADOPRESTACIONTRASLADO = (decimal)EnumEstadoPrestacionTraslado.Desistido;
            modeloPrestacion.FECHAESTADO = DateTime.Now;
            _contexto.SaveChanges();
        }

        private void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            // Looks up one process row by its own key, then stamps the new step state with the
            // time and current user.
            var modelo = _contexto.ProcesoPrestacionTraslado_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONTRASLADO == codProcesoPrestacion); 
                modelo.CODESTADOPASO = codEstadoPaso;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                _contexto.SaveChanges();
        }

        #endregion Métodos Públicos
    }
}
