/*
 * Lists bonus benefit records for a payment schedule and attaches them to or detaches them from a
 * schedule code. CargarFiltro joins each benefit in one of the listed payment states to its
 * worker's CUSPP. It builds one query from the filter model and runs it once at ToListAsync.
 * AsignarCronogramaAPensionado and RemoverCronogramaAPensionado change the benefit row, then
 * adjust its process history through the private helpers. The helpers find process rows by highest
 * CODPROCESOPRESTACIONBONO, so the order in which they are called decides which row each one
 * touches. Every step saves with its own SaveChangesAsync call on the shared context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Comun;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.PE;


namespace FendaNo.BD.FM
{
    public class CronogramaBonoBD : BaseBD
    {
        /// <summary>
        /// Same context instance the Motor exposes, so changes saved here and through other users
        /// of that Motor share one change tracker.
        /// </summary>
        private readonly PEContexto _contexto;
        public CronogramaBonoBD(Motor motor): base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// Returns projected schedule rows matching the filter; the query is only composed until
        /// the final ToListAsync sends it to the database.
        /// </summary>
        public async Task<List<CronogramaItemBono_M>> CargarFiltro(CronogramaFiltroBono_M modelo)
        {
            // Only benefits whose E_ESTADOPAGOSBONO is one of these nine states can appear in the
            // result, before any filter from the model applies.
            var estadosPagos = new List<int>
            {
                (int)EnumEstadosPagosBono.ProcesoAltaBono,
                (int)EnumEstadosPagosBono.ProcesoAltaViudez,
                (int)EnumEstadosPagosBono.ProcesoReajuste,
                (int)EnumEstadosPagosBono.ProcesoPagoAdelantadoPendienteTramiteSN,
                (int)EnumEstadosPagosBono.ProcesoPagoAdelantadoPendienteTramiteND,
                (int)EnumEstadosPagosBono.ProcesoMontoMenorQueMinimaRemu,
                (int)EnumEstadosPagosBono.ProcesoCeseDeVigencia,
                (int)EnumEstadosPagosBono.ProcesoPagoBloqueadoPorSistema,
                (int)EnumEstadosPagosBono.ProcesoPagoBloqueadoPorUsuario

            };

            IQueryable<CronogramaItemBono_M> consulta;
                // Inner join on CODEMPLEADO, so a benefit without a matching worker row is
                // dropped, and a worker matched more than once repeats the benefit.
                consulta = _contexto.PrestacionBono_MPE.Where(x => estadosPagos.Contains((int)x.E_ESTADOPAGOSBONO))
                .Join(_contexto.Trabajador_MPE, x => x.CODEMPLEADO, y => y.CODEMPLEADO, (x, y) => new { prestacion = x, numeroCUSPP = y.NUMEROCUSPP })
                .Select(s => new CronogramaItemBono_M
                {
                    CodPrestacion = s.prestacion.CODPRESTACION,
                    CodEmpleado = s.prestacion.CODEMPLEADO,
                    PensionMensual = (double)(s.prestacion.MONTOORD ?? 0) + (double)(s.prestacion.MONTOVAC??0) + (double)(s.prestacion.MONTOJEF??0) + (double)(s.prestacion.MONTODES??0),
                    PagoTotal = s.prestacion.TOTALPAGO??0,
                    AFP = s.prestacion.TIPOAFP,
                    TipoPension = s.prestacion.TIPOPENSION,
                    CUSPP = s.numeroCUSPP,
                    Estado = s.prestacion.ESTADOPAGO == null? "" : ((EnumEstadosPagosBono)s.prestacion.E_ESTADOPAGOSBONO).StringValue(),
                    FechaEstado = s.prestacion.FECHAESTADO,
                    Enero = s.prestacion.ENERO??0,
                    Febrero = s.prestacion.FEBRERO ?? 0,
                    Marzo = s.prestacion.MARZO ?? 0,
                    Abril = s.prestacion.ABRIL ?? 0,
                    Mayo = s.prestacion.MAYO ?? 0,
                    Junio = s.prestacion.JUNIO ?? 0,
                    Julio = s.prestacion.JULIO ?? 0,
                    Agosto = s.prestacion.AGOSTO ?? 0,
                    Setiembre = s.prestacion.SETIEMBRE ?? 0,
                    Octubre = s.prestacion.OCTUBRE ?? 0,
                    Noviembre = s.prestacion.NOVIEMBRE ?? 0,
                    Diciembre = s.prestacion.DICIEMBRE ?? 0,
                    FechaPago = s.prestacion.FECHAPAGO
                 });

            // BeneficiarioSobrevivencia is compared with true and false explicitly, so a null
            // value applies neither tipo de pensión filter and both kinds are returned.
            if (modelo.BeneficiarioSobrevivencia == true)
            {
                consulta =  consulta.Where(x => x.TipoPension == EnumTipoPensionBono.B.StringValue());
            }

            if (modelo.BeneficiarioSobrevivencia == false)
            {
                consulta = consulta.Where(x => x.TipoPension == EnumTipoPensionBono.T.StringValue());

            }

            // A null AFP means no AFP filter; otherwise the match is an exact equality on TIPOAFP.
            if (modelo.AFP != null)
            {
                consulta = consulta.Where(x => x.AFP == modelo.AFP);
            }

            // The date range applies only when both bounds are set, and both ends are inclusive; a
            // row with a null FechaEstado does not match either comparison.
            if (modelo.FechaInicio != null && modelo.FechaFin != null)
            {
                consulta = consulta.Where(x => x.FechaEstado >= modelo.FechaInicio.Value && x.FechaEstado <= modelo.FechaFin.Value);
            }

                // Every month is always constrained: a true flag requires an amount above zero, a
                // false flag requires exactly zero. Null month amounts were turned into 0 in the
                // projection, so they pass the false case. With all flags false only rows with no
                // amount in any month remain.
                if (modelo.Enero)
                {
                    consulta = consulta.Where(x => x.Enero > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Enero == 0);

                }

                if (modelo.Febrero)
                {
                    consulta = consulta.Where(x => x.Febrero > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Febrero == 0);

                }

                if (modelo.Marzo)
                {
                    consulta = consulta.Where(x => x.Marzo > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Marzo == 0);

                }

                if (modelo.Abril)
                {
                    consulta = consulta.Where(x => x.Abril > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Abril == 0);

                }

                if (modelo.Mayo)
                {
                    consulta = consulta.Where(x => x.Mayo > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Mayo == 0);

                }

                if (modelo.Junio)
                {
                    consulta = consulta.Where(x => x.Junio > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Junio == 0);

                }

                if (modelo.Julio)
                {
                    consulta = consulta.Where(x => x.Julio > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Julio == 0);

                }

                if (modelo.Agosto)
                {
                    consulta = consulta.Where(x => x.Agosto > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Agosto == 0);

                }

                if (modelo.Setiembre)
                {
                    consulta = consulta.Where(x => x.Setiembre > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Setiembre == 0);

                }

                if (modelo.Octubre)
                {
                    consulta = consulta.Where(x => x.Octubre > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Octubre == 0);

                }

                if (modelo.Noviembre)
                {
                    consulta = consulta.Where(x => x.Noviembre > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Noviembre == 0);

                }

                if (modelo.Diciembre)
                {
                    consulta = consulta.Where(x => x.Diciembre > 0);
                }
                else
                {
                    consulta = consulta.Where(x => x.Diciembre == 0);

                }

            // The single database round trip happens here, with all the Where clauses added above
            // combined into one query.
            var resultado =  await consulta.ToListAsync();
            return resultado;
        }

        /// <summary>
        /// Confirms a benefit into the schedule codCronogramaTexto; if no benefit matches both
        /// CodEmpleado and CodPrestacion, nothing is changed and no history is written.
        /// </summary>
        public async Task AsignarCronogramaAPensionado(CronogramaItemSeleccionadoBono_M cronogramaItemSeleccionado, string codCronogramaTexto)
        {

            var cronogramaItem = await _contexto.PrestacionBono_MPE.FirstOrDefaultAsync(x => x.CODEMPLEADO == cronogramaItemSeleccionado.CodEmpleado && x.CODPRESTACION == cronogramaItemSeleccionado.CodPrestacion);

            if (cronogramaItem != null)
            {

                cronogramaItem.CODCRONOGRAMAPAGO = codCronogramaTexto;
                cronogramaItem.ESTADOPAGO = EnumEstadoEnCronogramaBono.Confirmado.ToString();
                cronogramaItem.FECHAESTADO = DateTime.Now;
                // Status 24 is also the CODESTADOPRESTACIONBONO given to the new process row
                // below, and it is the value EliminarProcesoPrestacion later looks for when the
                // assignment is undone.
                cronogramaItem.CODESTADOPRESTACIONBONO = 24;

                // The benefit change is committed before the history calls, so a failure in them
                // leaves the benefit already confirmed.
                await _contexto.SaveChangesAsync();

                // Must run before CrearNuevoProcesoPrestacion: it updates the row with the highest
                // id, and after the insert that would be the new row instead of the previous step.
                await ActualizarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 2);
                await CrearNuevoProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 10, 24);
            }
        }

        /// <summary>
        /// Reverses AsignarCronogramaAPensionado: clears the schedule code, payment state and state
        /// date, and sets status 23.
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

                // Deleting the step-10/status-24 row first makes the highest remaining process row
                // the one ActualizarProcesoPrestacion resets to estado paso 1.
                await EliminarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 10, 24);
                await ActualizarProcesoPrestacion(cronogramaItemSeleccionado.CodPrestacion, 1);
            }
        }

        /// <summary>
        /// Updates only the latest process row for the benefit, chosen by descending
        /// CODPROCESOPRESTACIONBONO; with no rows it does nothing.
        /// </summary>
        private async Task ActualizarProcesoPrestacion(decimal codPrestacion, decimal codEstadoPaso)
        {
            var procesoItem = _contexto.ProcesoPrestacionBono_MPE
              .Where(x => x.CODPRESTACION == codPrestacion)
              .OrderByDescending(x => x.CODPROCESOPRESTACIONBONO)
              .FirstOrDefault();

            if (procesoItem != null)
            {

                procesoItem.CODESTADOPASO = codEstadoPaso;
                procesoItem.FECHAMODIFICACION = DateTime.Now;
                // Audit fields take the user held by the Motor passed to the constructor.
                procesoItem.USUARIOMODIFICACION = Motor.Usuario;

                await _contexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Inserts a new process step with estado paso 1 and the given step and status codes.
        /// </summary>
        private async Task CrearNuevoProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // The new id is the table-wide maximum plus one, not a per-benefit count; an empty
            // table gives a null max, coalesced to 0, so the first id is 1, and a max of 57 gives
            // 58.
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

        /// <summary>
        /// Removes the first process row matching benefit, step and status; only one row is removed
        /// even if several match.
        /// </summary>
        private async Task EliminarProcesoPrestacion(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            var procesoItem = _contexto.ProcesoPrestacionBono_MPE
                .FirstOrDefault(p =>
                p.CODPRESTACION == codPrestacion &&
                p.CODPROCESOPASOBONO == codProcesoPaso &&
                p.CODESTADOPRESTACIONBONO == codEstadoPrestacion
                );

            // The lookup result is passed on as non-null; the only shown caller,
            // RemoverCronogramaAPensionado, calls this after the benefit was found.
            _contexto.ProcesoPrestacionBono_MPE.Remove(procesoItem!);
            await _contexto.SaveChangesAsync();
        }

    }
}
