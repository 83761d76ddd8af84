/*
 * Reads pre-settlement data for one prestacion through the inherited EF Core context _contexto.
 * Current detail values come from PrestacionLiquidacionDet_MPE, and historical values from
 * PreLiquidacionDet_H_MPE. Both are joined with PrestacionFactor_MPE to add its FACTOR field. For
 * the historical data, PreLiquidacionH first calls UltimoConsecutivoLiquidacion and keeps only
 * rows of the highest CONSECUTIVO. The header lookups return one row, or null when nothing
 * matches.
 */
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        public async Task<List<PrestacionLiquidacionDet_MPE>> PreLiquidacionAct(decimal codPrestacion, List<string> codFactorLista)
        {
            // The inner join drops detail rows whose CODFACTOR has no PrestacionFactor_MPE row.
            // The Contains filter becomes a SQL IN list, so an empty codFactorLista gives an empty
            // result.
            var filtro = from l in _contexto.PrestacionLiquidacionDet_MPE
                         join f in _contexto.PrestacionFactor_MPE on l.CODFACTOR equals f.CODFACTOR
                         where l.CODPRESTACION == codPrestacion && codFactorLista.Contains(l.CODFACTOR)
                         select new PrestacionLiquidacionDet_MPE
                         {
                             CODPRESTACION = l.CODPRESTACION,
                             CODFACTOR = l.CODFACTOR,
                             VALOR = l.VALOR,
                             FACTOR = f.FACTOR,
                         };
            return await filtro.ToListAsync();
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> PreLiquidacionH(decimal codPrestacion, List<string> codFactorLista)
        {
            // This throws InvalidOperationException when the prestacion has no history rows,
            // because UltimoConsecutivoLiquidacion takes a non-nullable maximum.
            var ultimoConsecutivo = await UltimoConsecutivoLiquidacion (codPrestacion);

            // A maximum of zero or less returns null, not an empty list, so callers must check for
            // both.
            if (ultimoConsecutivo > 0)
            {
                var filtro = from l in _contexto.PreLiquidacionDet_H_MPE
                             join f in _contexto.PrestacionFactor_MPE on l.CODFACTOR equals f.CODFACTOR
                             where l.CODPRESTACION == codPrestacion && l.CONSECUTIVO == ultimoConsecutivo && codFactorLista.Contains(l.CODFACTOR)
                             select new PrestacionLiquidacionDet_MPE
                             {
                                 CODPRESTACION = l.CODPRESTACION,
                                 CODFACTOR = l.CODFACTOR,
                                 VALOR = l.VALOR,
                                 FACTOR = f.FACTOR,
                             };
                return await filtro.ToListAsync();
            }
            else
                return null;
        }

        public async Task<PrestacionLiquidacion_MPE> PreLiquidacion(decimal codPrestacion)
        {
            var filtro = from l in _contexto.PrestacionLiquidacion_MPE
                         where l.CODPRESTACION == codPrestacion
                         select l;
            // Returns the first row for the prestacion, or null when there is none.
            return await filtro.FirstOrDefaultAsync();
        }

        /// <summary>
        /// ConsecutivoHistoricoLiquidacion
        /// </summary>
        /// <param name="codPrestacion">Código prestación a consultar</param>
        public async Task<PreLiquidacion_H_MPE> ConsecutivoHistoricoLiquidacion(decimal codPrestacion)
        {
            // The lookup takes two round trips: first the highest CONSECUTIVO, then the header row
            // carrying it. Like UltimoConsecutivoLiquidacion, this throws when no history exists.
            var ultimoConsecutivo = await _contexto.PreLiquidacion_H_MPE
                    .Where(p => p.CODPRESTACION == codPrestacion)
                    .MaxAsync(p => p.CONSECUTIVO);

            var result = await _contexto.PreLiquidacion_H_MPE
                .FirstOrDefaultAsync(p => p.CODPRESTACION == codPrestacion &&
                                          p.CONSECUTIVO == ultimoConsecutivo);
            return result;
        }

        /// <summary>
        /// UltimoConsecutivoLiquidacion
        /// </summary>
        /// <param name="codPrestacion">Código prestación a consultar</param>
        public async Task<decimal> UltimoConsecutivoLiquidacion(decimal codPrestacion)
        {
            // MaxAsync over an empty sequence of a non-nullable value throws
            // InvalidOperationException rather than returning zero.
            var result = await _contexto.PreLiquidacion_H_MPE.Where(p => p.CODPRESTACION == codPrestacion).MaxAsync(p => p.CONSECUTIVO);
            return result;
        }


    }
}
