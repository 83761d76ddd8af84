/*
 * Read-only lookups on _contexto, each run as one asynchronous EF Core query: the ProcesoPaso_M
 * rows of a process code, the ProcesoPrestacion_MPE rows of a CODPRESTACIONECONOMICA, its
 * TiempoServicio_MPE record and the ESTADOPRESTACION text of a state code.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaEntidadBD : BaseBD, IDisposable
    {
        public async Task<List<ProcesoPaso_M>> CargarProcesoPasoPrestacion(decimal codProceso)
        {
            return await _contexto.ProcesoPaso_M.Where(x => x.CODPROCESO == codProceso).ToListAsync();
        }

        public async Task<List<ProcesoPrestacion_MPE>> CargarProcesoPrestacion(decimal codPrestacionEconomica)
        {
            return await _contexto.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();
        }

        public async Task<TiempoServicio_MPE> CargarDatosTiempoServicio(decimal codPrestacionEconomica)
        {
            // No OrderBy is applied, so if several rows share the code, the one returned is
            // whichever the database yields first; none gives null.
            return await _contexto.TiempoServicio_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        public async Task<string> CargarEstadoPrestacionParticular(decimal codEstadoPrestacion)
        {
            // The null-conditional gives null both when no state row matches and when the matching
            // row's text is itself null.
            return (await _contexto.EstadoPrestacionParticular_MPE.FirstOrDefaultAsync(x => x.CODESTADOPRESTACION == codEstadoPrestacion))?.ESTADOPRESTACION;
        }
    }
}
