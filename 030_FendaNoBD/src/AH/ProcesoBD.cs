/*
 * Assigns process records a code from a named counter row and lists a connection's processes
 * through optional filters. Insertar first calls ObtenerSecuenciaGlobal, which reads or creates
 * the "Proceso" counter row in the same context. A newly created counter row is then saved
 * together with the process by Insertar's SaveChangesAsync. CargarFiltro builds one query that
 * runs only at its final ToListAsync.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.AH
{
    public class ProcesoBD : BaseBD
    {
        private readonly AHContexto _AHcontexto;

        public ProcesoBD(Motor motor) : base(motor)
        {
            _AHcontexto = motor.AHContexto;
        }

        /// <summary>
        /// Returns the next code: 1 when no counter row exists yet, otherwise the stored value plus
        /// one, so 7 becomes 8.
        /// </summary>
        private async Task<decimal> ObtenerSecuenciaGlobal()
        {
            string codSecuencia = "Proceso";

            bool existe = await _AHcontexto.SecuenciaGlobal_MH
                .Where(x => x.CODSECUENCIA == codSecuencia)
                .AnyAsync();

            if (!existe)
            {
                // The new row is only added to the context here and is written when the caller
                // next saves.
                await _AHcontexto.AddAsync(new SecuenciaGlobal_MH()
                {
                    CODSECUENCIA = codSecuencia,
                    SECUENCIA = 1,
                });
                return 1;
            }

            SecuenciaGlobal_MH modeloActualizar = await _AHcontexto.SecuenciaGlobal_MH
                .Where(x => x.CODSECUENCIA == codSecuencia)
                .FirstOrDefaultAsync();

            // An existing counter's incremented value is saved right away, before the caller's own
            // save.
            modeloActualizar.SECUENCIA = modeloActualizar.SECUENCIA + 1;

            await _AHcontexto.SaveChangesAsync();

            return modeloActualizar.SECUENCIA;
        }

        public async Task<decimal> Insertar(Proceso_MH Proceso)
        {
            decimal codProceso = await ObtenerSecuenciaGlobal();

            Proceso.CODPROCESO = codProceso;

            await _AHcontexto.AddAsync(Proceso);
            await _AHcontexto.SaveChangesAsync();

            return codProceso;
        }

        public async Task<List<ProcesoItem>> CargarFiltro(ProcesoFiltroViewModel procesoFiltro, string codConexion)
        {
            var consulta = _AHcontexto.Proceso_MH
            .Where(p => p.CODCONEXION == codConexion)
            .Select(p => new ProcesoItem
            {
                CODPROCESO = p.CODPROCESO,
                PROCESO = p.PROCESO,
                FECHA = p.FECHA,
                ESTADO = p.ESTADO,
                ESTADODESCRIPCION = p.ESTADODESCRIPCION,
                PORC = p.PORC
            });            

            // Each filter that is set narrows the query with an AND condition, and unset filters
            // add nothing.
            if (procesoFiltro.CodProceso.HasValue)
            {
                consulta = consulta.Where(x => x.CODPROCESO == procesoFiltro.CodProceso.Value);
            }

            if (!string.IsNullOrWhiteSpace(procesoFiltro.Proceso))
            {
                consulta = consulta.Where(x => x.PROCESO.Contains(procesoFiltro.Proceso));
            }

            if (procesoFiltro.Fecha.HasValue)
            {
                // The filter date matches its whole calendar day, from 00:00:00 to 23:59:59
                // inclusive, whatever its own time part.
                var fechaIni = new DateTime(procesoFiltro.Fecha.Value.Year, procesoFiltro.Fecha.Value.Month, procesoFiltro.Fecha.Value.Day, 0, 0, 0);
                var fechaFin = new DateTime(procesoFiltro.Fecha.Value.Year, procesoFiltro.Fecha.Value.Month, procesoFiltro.Fecha.Value.Day, 23, 59, 59);

                consulta = consulta.Where(x => x.FECHA >= fechaIni && x.FECHA <= fechaFin);
            }

            // Results come highest code first, capped at the 200 highest codes left after
            // filtering.
            var lista = await consulta
                .OrderByDescending(x => x.CODPROCESO)
                .Take(200)
                .ToListAsync();

            return lista;
        }
    }
}
