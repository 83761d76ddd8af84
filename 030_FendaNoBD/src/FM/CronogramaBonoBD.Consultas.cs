/*
 * Moves bonus benefit rows of PrestacionBono_MPE onto and off a payment schedule and keeps their
 * process-history rows in ProcesoPrestacionBono_MPE in step. CargarFiltro lists rows in states 23
 * and 24 and labels each by whether it carries a schedule code. The assign and remove methods flip
 * one row between those states, then adjust the history through the three private helpers.
 * Everything goes through the one PEContexto taken from the Motor, and each step saves on its own
 * with no transaction around them.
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
    /// <summary>
    /// Lo que CronogramaBonoPrc llama de CronogramaBonoBD, sobre el modelo de bonos que se construye (CronogramaBonoBD.cs es
    /// de otra versión: su filtro lee columnas de PRESTACIONBONO y un Trabajador_MPE que este modelo no tiene). Asignar y
    /// remover siguen lo que hace CronogramaBonoBD.cs con los estados 23 (AprobadaPago) y 24 (AsignadaCronograma).
    /// </summary>
    public class CronogramaBonoBD : BaseBD
    {
        private readonly PEContexto _contexto;

        public CronogramaBonoBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// Bonos para poner en un cronograma de pago: los aprobados para pago (23) y los ya asignados a uno (24). Estado es
        /// SinConfigurar sin cronograma y ConCronograma con él (los nombres que CronogramaBonoPrc acepta para asignar y remover).
        /// </summary>
        public async Task<List<CronogramaItemBono_M>> CargarFiltro(CronogramaFiltroBono_M modelo)
        {
            // The filters run in the database: an empty schedule code or an employee code without
            // a value drops that condition. Rows come back ordered by CODPRESTACION.
            var lista = await _contexto.PrestacionBono_MPE
                .Where(x => (x.CODESTADOPRESTACIONBONO == (decimal)EnumEstadosPagosBono.AprobadaPago || x.CODESTADOPRESTACIONBONO == (decimal)EnumEstadosPagosBono.AsignadaCronograma)
                    && (string.IsNullOrEmpty(modelo.CodCronogramaFiltro) || x.CODCRONOGRAMAPAGO == modelo.CodCronogramaFiltro)
                    && (!modelo.CodEmpleado.HasValue || x.CODEMPLEADO == modelo.CodEmpleado))
                .OrderBy(x => x.CODPRESTACION)
                .Select(x => new CronogramaItemBono_M
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodEmpleado = x.CODEMPLEADO,
                    Empleado = x.EMPLEADO,
                    Cronograma = x.CODCRONOGRAMAPAGO,
                    Entidad = x.FONDOPENSION
                }).ToListAsync();
            // Estado is derived in memory from Cronograma after the query, so a null or empty
            // schedule code gives SinConfigurar and any other value gives ConCronograma.
            lista.ForEach(x => x.Estado = string.IsNullOrEmpty(x.Cronograma) ? EnumEstadoEnCronogramaBono.SinConfigurar.ToString() : EnumEstadoEnCronogramaBono.ConCronograma.ToString());
            // The state filter runs on the loaded list. An empty Estado returns every row, and a
            // value other than the two names returns an empty list.
            return string.IsNullOrEmpty(modelo.Estado) ? lista : lista.Where(x => x.Estado == modelo.Estado).ToList();
        }

        /// <summary>
        /// Pone el bono en el cronograma, lo confirma (estado 24) y avanza su historia de proceso, como CronogramaBonoBD.cs.
        /// </summary>
        public async Task AsignarCronogramaAPensionado(CronogramaItemSeleccionadoBono_M cronogramaItemSeleccionado, string codCronogramaTexto)
        {
            // The row is matched by employee and benefit together. When none matches, nothing is
            // written and no error is raised.
            var cronogramaItem = await _contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODEMPLEADO == cronogramaItemSeleccionado.CodEmpleado && x.CODPRESTACION == cronogramaItemSeleccionado.CodPrestacion);

            if (cronogramaItem != null)
            {
                cronogramaItem.CODCRONOGRAMAPAGO = codCronogramaTexto;
                cronogramaItem.ESTADOPAGO = EnumEstadoEnCronogramaBono.Confirmado.ToString();
                cronogramaItem.FECHAESTADO = DateTime.Now;
                cronogramaItem.CODESTADOPRESTACIONBONO = 24;

                await _contexto.SaveChangesAsync();

                // The order matters: the latest history row is closed with step state 2 first,
                // then a new step-10 row for state 24 is added and becomes the latest. For
                // example, if row 7 is the latest, row 7 gets state 2 and row 8 is created.
                await ActualizarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 2);
                await CrearNuevoProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 10, 24);
            }
        }

        /// <summary>
        /// Quita el bono del cronograma y deshace lo que hizo AsignarCronogramaAPensionado (estado 23).
        /// </summary>
        public async Task RemoverCronogramaAPensionado(CronogramaItemSeleccionadoBono_M cronogramaItemSeleccionado)
        {
            var cronogramaItem = await _contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODEMPLEADO == cronogramaItemSeleccionado.CodEmpleado && x.CODPRESTACION == cronogramaItemSeleccionado.CodPrestacion);

            if (cronogramaItem != null)
            {
                cronogramaItem.CODCRONOGRAMAPAGO = null;
                cronogramaItem.ESTADOPAGO = null;
                cronogramaItem.FECHAESTADO = null;
                cronogramaItem.CODESTADOPRESTACIONBONO = 23;

                await _contexto.SaveChangesAsync();

                // This is the reverse order of assignment. The step-10 row for state 24 is deleted
                // first, so the next call reopens the row before it. Continuing the example, row 8
                // is removed and row 7 is set back to state 1.
                await EliminarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 10, 24);
                await ActualizarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 1);
            }
        }

        private async Task ActualizarProcesoPrestacion(decimal codPrestacion, decimal codEstadoPaso)
        {
            // The latest row is the one with the highest CODPROCESOPRESTACIONBONO for the benefit.
            // When the benefit has no history, nothing changes.
            var procesoItem = _contexto.ProcesoPrestacionBono_MPE
              .Where(x => x.CODPRESTACION == codPrestacion)
              .OrderByDescending(x => x.CODPROCESOPRESTACIONBONO)
              .FirstOrDefault();

            if (procesoItem != null)
            {
                procesoItem.CODESTADOPASO = codEstadoPaso;
                procesoItem.FECHAMODIFICACION = DateTime.Now;
                procesoItem.USUARIOMODIFICACION = Motor.Usuario;

                await _contexto.SaveChangesAsync();
            }
        }

        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // The next key is the table-wide maximum plus one. For example, 40 gives 41, and an
            // empty table gives a null maximum that becomes 0, so the new key is 1.
            var prodID = await _contexto.ProcesoPrestacionBono_MPE.MaxAsync(x => (decimal?)x.CODPROCESOPRESTACIONBONO) ?? 0;
            var procesoItem = new ProcesoPrestacionBono_MPE
            {
                CODPROCESOPRESTACIONBONO = ++prodID,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOBONO = codProcesoPaso,
                CODESTADOPASO = 1,
                CODESTADOPRESTACIONBONO = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _contexto.ProcesoPrestacionBono_MPE.AddAsync(procesoItem);
            await _contexto.SaveChangesAsync();
        }

        private async Task EliminarProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Only the first match is removed. The step state of the row is not part of the match.
            var procesoItem = _contexto.ProcesoPrestacionBono_MPE
                .FirstOrDefault(p =>
                p.CODPRESTACION == codPrestacion &&
                p.CODPROCESOPASOBONO == codProcesoPaso &&
                p.CODESTADOPRESTACIONBONO == codEstadoPrestacion
                );

            if (procesoItem != null)
            {
                _contexto.ProcesoPrestacionBono_MPE.Remove(procesoItem);
                await _contexto.SaveChangesAsync();
            }
        }
    }
}
