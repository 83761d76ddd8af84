/*
 * Async read-only lookups over the `_contexto` sets, keyed by prestacion or employee code. Each
 * method runs one EF Core query and awaits it, and none tracks or writes data.
 */
using FendaNo.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class TrasladoAporteBD : BaseBD
    {
        /// <summary>
        /// Gives null when no row matches both codes; with several matches, no OrderBy is applied,
        /// so which one comes back is up to the database.
        /// </summary>
        public async Task<TrasladoAsignacionDet_MPE> TomarTrasladoAsignacionDet(decimal codPrestacion, int codBonoAsignacion)
        {
            return await _contexto.TrasladoAsignacionDet_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion
                                                                                            && x.CODTRASLADOASIGNACION == codBonoAsignacion);





        }


        /// <summary>
        /// Gives an empty list, not null, when the employee has no rows; the order is unspecified.
        /// </summary>
        public async Task<List<HistoriaSalConsolidada_MPP>> TomarHistoriaSalConsolidada(decimal codEmpleado)
        {
            return await _contexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToListAsync();
        }

        /// <summary>
        /// Gives null when no row exists for the prestacion.
        /// </summary>
        public async Task<PrestacionTraslado_MPE> TomarPrestacionTraslado(decimal codPrestacion)
        {
            return await _contexto.PrestacionTraslado_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<List<ProcesoPrestacionTraslado_MPE>> TomarProcesoPrestacionTrasladoXPrestacion(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }



        /// <summary>
        /// Applies the same filter as `TomarProcesoPrestacionTrasladoXPrestacion`, so both return
        /// the same rows.
        /// </summary>
        public async Task<List<ProcesoPrestacionTraslado_MPE>> TomarProcesoPrestacionTrasladoXPrestacionProcesos(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }
    }
}
