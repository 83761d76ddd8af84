/*
 * Data access for putting fallo payments on and off a payment schedule, over the Fallo_MPE and
 * ProcesoFallo_MPE sets of the PEContexto taken from Motor. CargarFiltro lists the candidate
 * fallos, while AsignarCronogramaFallo and RemoverCronogramaFallo find one fallo by employee and
 * prestacion and rewrite its schedule code, payment state, state date and CODESTADOFALLO. Each
 * then adjusts that prestacion's process history through the private helpers. Assigning marks the
 * newest process row with step state 2 and appends a row for step 10 / state 24. Removing deletes
 * that row and marks the then-newest row with state 1.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public class CronogramaFalloBD : BaseBD
    {
        /// <summary>
        /// Shared with the base through Motor; every save in this class goes through this one
        /// context.
        /// </summary>
        private readonly PEContexto _contexto;

        public CronogramaFalloBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// Fallos to put on a payment schedule: those apt to pay (CODESTADOFALLO 12) and those already on one (13, as
        /// AsignarCronogramaFallo leaves them). Estado is SinConfigurar without a schedule, else the payment state written
        /// on assignment. Each filter value that is set narrows the list.
        /// </summary>
        public async Task<List<CronogramaItemFallo_M>> CargarFiltro(CronogramaFiltroFallo_M modelo)
        {
            // Null filter values are not sent as conditions: an empty CodCronogramaFiltro or a
            // CodEmpleado without a value drops that clause. A fallo with no CODEMPLEADO is listed
            // with CodEmpleado 0.
            var lista = await _contexto.Fallo_MPE
                .Where(x => (x.CODESTADOFALLO == 12 || x.CODESTADOFALLO == 13)
                    && (string.IsNullOrEmpty(modelo.CodCronogramaFiltro) || x.CODCRONOGRAMAPAGO == modelo.CodCronogramaFiltro)
                    && (!modelo.CodEmpleado.HasValue || x.CODEMPLEADO == modelo.CodEmpleado))
                .OrderBy(x => x.CODPRESTACION)
                .Select(x => new CronogramaItemFallo_M
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodEmpleado = x.CODEMPLEADO ?? 0,
                    Empleado = x.NOMBREDEMANDANTE,
                    Cronograma = x.CODCRONOGRAMAPAGO,
                    Estado = string.IsNullOrEmpty(x.CODCRONOGRAMAPAGO) ? EnumEstadoEnCronogramaFallo.SinConfigurar.ToString() : x.ESTADOPAGO,
                    SubTipoPrestacion = x.TIPOSUBCATEGORIA
                }).ToListAsync();
            // The Estado filter runs in memory on the built list, after Estado has been worked
            // out. For example, Estado "SinConfigurar" keeps only fallos with no schedule code,
            // and an empty Estado returns the whole list.
            return string.IsNullOrEmpty(modelo.Estado) ? lista : lista.Where(x => x.Estado == modelo.Estado).ToList();
        }

        public async Task AsignarCronogramaFallo(CronogramaItemSeleccionadoFallo_M cronogramaItemSeleccionado, string codCronogramaTexto)
        {
            // Looks the fallo up by both employee and prestacion; if none matches, nothing is
            // changed and no process rows are touched.
            var prestacion = await _contexto.Fallo_MPE.
                Where(x => x.CODEMPLEADO == cronogramaItemSeleccionado.CodEmpleado && x.CODPRESTACION == cronogramaItemSeleccionado.CodPrestacion).FirstOrDefaultAsync();

            if (prestacion != null)
            { 
                prestacion.CODCRONOGRAMAPAGO = codCronogramaTexto;
                prestacion.ESTADOPAGO = EnumEstadoEnCronogramaFallo.Cargado.ToString();
                prestacion.FECHAESTADO = DateTime.Now;
                prestacion.CODESTADOFALLO = 13; //llevarlo a Rechazado

                // The helpers below each call SaveChangesAsync themselves, so this fallo change is
                // saved before any process row changes.
                await _contexto.SaveChangesAsync();

                // This must run before CrearNuevoProcesoPrestacion. Otherwise the newest row would
                // be the one just created, and it would get state 2 instead of the previous row.
                await ActualizarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 2); //Actualiza el proceso de la prestación a que está Rechazada Cronograma
                await CrearNuevoProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 10, 24);  //Crea nuevo proceso de la prestación como que está Rechazada Cronograma
            }
        }

        public async Task RemoverCronogramaFallo(CronogramaItemSeleccionadoFallo_M cronogramaItemSeleccionado)
        {
            var prestacion = await _contexto.Fallo_MPE.
                Where(x => x.CODEMPLEADO == cronogramaItemSeleccionado.CodEmpleado && x.CODPRESTACION == cronogramaItemSeleccionado.CodPrestacion).FirstOrDefaultAsync();

            if (prestacion != null)
            {
                // Clearing the schedule code makes CargarFiltro report this fallo as SinConfigurar
                // again.
                prestacion.CODCRONOGRAMAPAGO = null;
                prestacion.ESTADOPAGO = null;
                prestacion.FECHAESTADO = null;
                prestacion.CODESTADOFALLO = 12; //llevarlo a Apto Pagar

                await _contexto.SaveChangesAsync();

                // Deleting first lets the next call mark the row that was newest before the
                // assignment.
                await EliminarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 10, 24);  //Elimina el proceso de la prestación como que está de Cronograma
                await ActualizarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 1);//Actualiza el proceso de la prestación a que está Apto pagar
            }
        }

        private async Task ActualizarProcesoPrestacion(decimal codPrestacion, decimal codEstadoPaso)
        {
            // Takes the highest CODPROCESO for the prestacion as its current process row. If the
            // prestacion has none, nothing is saved.
            var codProceso = _contexto.ProcesoFallo_MPE
               .Where(x => x.CODPRESTACION == codPrestacion)
               .OrderByDescending(x => x.CODPROCESO)
               .FirstOrDefault();

            if (codProceso != null)
            {
                codProceso.CODESTADOPASO = codEstadoPaso;
                codProceso.FECHAMODIFICACION = DateTime.Now;
                codProceso.USUARIOMODIFICACION = Motor.Usuario;

                await _contexto.SaveChangesAsync();
            }
        }

        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // The new key is one past the highest CODPROCESO across the whole table, not per
            // prestacion. For example, if the maximum is 57, the new row gets 58.
            var codProceso = await _contexto.ProcesoFallo_MPE.MaxAsync(x => x.CODPROCESO); 

            codProceso = codProceso + 1;
            ProcesoFallo_MPE proceso = new ProcesoFallo_MPE
            {
                CODPROCESO = codProceso,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASO = codProcesoPaso,
                CODESTADOPASO = 1, //estado vigente
                CODESTADOPASOFALLO = codEstadoPrestacion, 
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _contexto.ProcesoFallo_MPE.AddAsync(proceso);

            await _contexto.SaveChangesAsync();
        }

        private async Task EliminarProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Only the first row matching prestacion, step and step state is removed, even if
            // several match.
            var codProceso = _contexto.ProcesoFallo_MPE.FirstOrDefault(p => p.CODPRESTACION == codPrestacion
                                                                                             && p.CODPROCESOPASO == codProcesoPaso
                                                                                             && p.CODESTADOPASOFALLO == codEstadoPrestacion);
            if (codProceso != null)
            {
                _contexto.ProcesoFallo_MPE.Remove(codProceso);

                await _contexto.SaveChangesAsync();
            }
        }
    }
}
