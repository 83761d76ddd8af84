/*
 * Reads and changes payment-schedule data for transfer benefits through the PE context taken from
 * the Motor. CargarFiltro builds a query over the schedule view from whichever filter fields are
 * set and returns the matching rows. AsignarCronogramaATraslado and RemoverCronogramaATraslado
 * update the transfer benefit row and then adjust its trail of process rows with the private
 * helpers. Each step saves on its own, so the benefit row is already stored before the process
 * rows change.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class CronogramaTrasladoBD : BaseBD
    {
        #region "Constructores"

        /// <summary>
        /// Context shared by every query and save in this class, so all changes go through the same
        /// change tracker.
        /// </summary>
        private readonly PEContexto _contexto;

        public CronogramaTrasladoBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        #endregion

        #region "Consultar Cronogramas"

        /// <summary>
        /// Each filter is added only when its field is set, and the filters combine with AND; a
        /// model with every field empty or zero returns the whole view.
        /// </summary>
        public async Task<List<CronogramaItemTraslado_M>> CargarFiltro(CronogramaFiltroTraslado_M modelo)
        {
            var query = _contexto.Vw_CronogramaTraslado_M
                .AsQueryable();

            if (!string.IsNullOrEmpty(modelo.Cedula))
            {
                query = query.Where(x => x.Cedula == modelo.Cedula);
            }
            if (!string.IsNullOrEmpty(modelo.NroFud))
            {
                query = query.Where(x => x.NroFud == modelo.NroFud);
            }
            if (!string.IsNullOrEmpty(modelo.NombreCompleto))
            {
                query = query.Where(x => x.NombreCompleto == modelo.NombreCompleto);
            }
            if (!string.IsNullOrEmpty(modelo.NumeroPrestacion))
            {
                query = query.Where(x => x.NumeroPrestacion == modelo.NumeroPrestacion);
            }
            // Zero means no filter for the codes, month and year, so a real value of 0 cannot be
            // searched for.
            if (modelo.CodTipoPrestacion != decimal.Zero)
            {
                query = query.Where(x => x.CodTipoPrestacion == modelo.CodTipoPrestacion);
            }
            if (modelo.CodOficina != decimal.Zero)
            {
                query = query.Where(x => x.CodOficina == modelo.CodOficina);
            }
            if (modelo.Mes != 0)
            {
                query = query.Where(x => x.Mes == modelo.Mes);
            }
            if (modelo.Año != 0)
            {
                query = query.Where(x => x.Año == modelo.Año);
            }
            // The Pagado and Devuelto flags are joined with OR: both set gives rows in either
            // state, and neither set adds no payment-state filter.
            var estadosPagos = new List<int>();
            if (modelo.Pagado)
            {
                estadosPagos.Add((int)EnumEstadosPagosTraslado.Pagado);
            }
            if (modelo.Devuelto)
            {
                estadosPagos.Add((int)EnumEstadosPagosTraslado.Devuelto);
            }
            if (estadosPagos.Count > 0)
            {
                query = query.Where(x => estadosPagos.Contains(x.CODESTADOPAGO));
            }

            return await query.ToListAsync();
        }
        #endregion

        #region "Acciones sobre cronogramas"

        /// <summary>
        /// Looks up the first benefit matching the employee and benefit codes and does nothing if
        /// there is none; otherwise it stores the schedule code, marks the benefit as in schedule
        /// and records a new process step.
        /// </summary>
        public async Task AsignarCronogramaATraslado(CronogramaItemSeleccionadoTraslado_M cronogramaItemSeleccionado, string codCronogramaTexto)
        {
            //aqui hacemos el cambio de estado sobre la prestacion que viene de traslado
            //realizamos la actualizacion en prestacion
            var prestacionTrasladoBD = await _contexto.PrestacionTraslado_MPE
                .FirstOrDefaultAsync(x => x.CODEMPLEADO == cronogramaItemSeleccionado.CodEmpleado && x.CODPRESTACION == cronogramaItemSeleccionado.CodPrestacion);

            if (prestacionTrasladoBD != null)
            {
                prestacionTrasladoBD.CODCRONOGRAMAPAGO = codCronogramaTexto;
                prestacionTrasladoBD.ESTADOPAGO = EnumEstadoEnCronogramaTraslado.EnCronograma.ToString();
                prestacionTrasladoBD.FECHAESTADO = DateTime.Now;
                /**cambiando el estado de prestacion de traslado*/
                prestacionTrasladoBD.CODESTADOPRESTACIONTRASLADO = (decimal)EnumEstadoTraslado.EnCronograma;

                // The latest process row is closed before the new one is created, because
                // ActualizarProcesoPrestacion acts on the highest process code; swapping the calls
                // would close the new CronogramaPago row instead.
                await _contexto.SaveChangesAsync();

                //Hacer registro en el paso de traslado, en el paso CronogramaPago y en el estado EnCronograma
                await ActualizarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, (decimal)EnumEstadoPaso.Cerrado);
                await CrearNuevoProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, (decimal)EnumPasosTraslado.CronogramaPago, (decimal)EnumEstadoTraslado.EnCronograma);
            }
        }

        /// <summary>
        /// Undoes AsignarCronogramaATraslado: it clears the schedule code, payment state and state
        /// date and sets the benefit state to DesprocesadaCargoPago.
        /// </summary>
        public async Task RemoverCronogramaATraslado(CronogramaItemSeleccionadoTraslado_M cronogramaItemSeleccionado)
        {
            //aqui hacemos el cambio de estado sobre la prestacion que viene de traslado
            //realizamos la actualizacion en prestacion
            var prestacionTrasladoBD = await _contexto.PrestacionTraslado_MPE
                .FirstOrDefaultAsync(x => x.CODEMPLEADO == cronogramaItemSeleccionado.CodEmpleado && x.CODPRESTACION == cronogramaItemSeleccionado.CodPrestacion);

            if (prestacionTrasladoBD != null)
            {
                prestacionTrasladoBD.CODCRONOGRAMAPAGO = null;
                prestacionTrasladoBD.ESTADOPAGO = null;
                prestacionTrasladoBD.FECHAESTADO = null;
                /**cambiando el estado de prestacion de traslado*/
                prestacionTrasladoBD.CODESTADOPRESTACIONTRASLADO = (decimal)EnumEstadoTraslado.DesprocesadaCargoPago;

                // The CronogramaPago row is removed before reactivating, so that the highest
                // remaining process code, the earlier step, is the one set back to Activo.
                await _contexto.SaveChangesAsync();

                //Eliminar el registro del paso CronogramaPago en el estado EnCronograma y reactivar el paso anterior
                await EliminarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, (decimal)EnumPasosTraslado.CronogramaPago, (decimal)EnumEstadoTraslado.EnCronograma);
                await ActualizarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, (decimal)EnumEstadoPaso.Activo);
            }
        }

        /*****************gestion de procesos de prestaciones*****************/
        private async Task ActualizarProcesoPrestacion(decimal codPrestacion, decimal codEstadoPaso)
        {
            // Treats the row with the highest process code for the benefit as the current step; if
            // the benefit has no process rows, nothing is changed.
            var queryBD = _contexto.ProcesoPrestacionTraslado_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.CODPROCESOPRESTACIONTRASLADO);

            var bd = await queryBD.FirstOrDefaultAsync();
            if (bd != null)
            {
                bd.CODESTADOPASO = codEstadoPaso;
                bd.FECHAMODIFICACION = DateTime.Now;
                bd.USUARIOMODIFICACION = Motor.Usuario;
                await _contexto.SaveChangesAsync();
            }
        }
        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // The new key is the table-wide maximum plus one, for example a maximum of 57 gives
            // 58, rather than a value generated by the database.
            decimal codprocesoprestacionTraslado = await _contexto.ProcesoPrestacionTraslado_MPE.MaxAsync(x => x.CODPROCESOPRESTACIONTRASLADO);

            var prestacionProceso = new ProcesoPrestacionTraslado_MPE()
            {
                CODPROCESOPRESTACIONTRASLADO = ++codprocesoprestacionTraslado,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOTRASLADO = codProcesoPaso,
                CODESTADOPASO = (decimal)EnumEstadoPaso.Activo,
                CODESTADOPRESTACIONTRASLADO = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };
            await _contexto.ProcesoPrestacionTraslado_MPE.AddAsync(prestacionProceso);
            await _contexto.SaveChangesAsync();
        }
        /// <summary>
        /// Removes only the first row that matches the benefit, step and state; any further matches
        /// stay in place.
        /// </summary>
        private async Task EliminarProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            var procesoPrestacion = await _contexto.ProcesoPrestacionTraslado_MPE
                .FirstOrDefaultAsync(p => p.CODPRESTACION == codPrestacion && p.CODPROCESOPASOTRASLADO == codProcesoPaso && p.CODESTADOPRESTACIONTRASLADO == codEstadoPrestacion);
            if (procesoPrestacion != null)
            {
                _contexto.ProcesoPrestacionTraslado_MPE.Remove(procesoPrestacion);
            }
            // Runs whether or not a row was found, so it also writes any other change still
            // pending in the shared context.
            await _contexto.SaveChangesAsync();
        }
        #endregion
    }
}
