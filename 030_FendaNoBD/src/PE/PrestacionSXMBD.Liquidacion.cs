/*
 * Reads the liquidation data of one prestación through the EF Core context `_contexto`, with every
 * method filtering on `CODPRESTACION`. Two methods return detail rows together with each factor's
 * `FACTOR` value, joined from `PrestacionFactor_MPE`. One reads the current detail table and the
 * other reads `PreLiquidacionDet_H_MPE`, but only for the consecutivo that
 * `UltimoConsecutivoLiquidacion` returns.
 */
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Threading.Tasks;
using Dapper;
using System.Linq;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {
        //Obtener
        public async Task<List<PrestacionLiquidacionDet_MPE>> ObtenerListaDetallePrestacion(decimal codPrestacion)
        {
            // Returns every detail row of the prestación, or an empty list when it has none.
            var query = await _contexto.PrestacionLiquidacionDet_MPE
                .Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
            return query;
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> ObtenerFactoresPorPrestacion(decimal codPrestacion, List<string> codFactorLista)
        {
            // The inner join drops detail rows whose CODFACTOR has no matching factor row.
            // `Contains` on the list becomes an SQL IN filter, so an empty `codFactorLista` gives
            // no rows.
            var factoresObtenidos = await (from l in _contexto.PrestacionLiquidacionDet_MPE
                                        join f in _contexto.PrestacionFactor_MPE on l.CODFACTOR equals f.CODFACTOR
                                        where l.CODPRESTACION == codPrestacion && codFactorLista.Contains(l.CODFACTOR)
                                        select new PrestacionLiquidacionDet_MPE
                                        {
                                            // Builds new objects with only these four fields set;
                                            // any other fields keep their defaults.
                                            CODPRESTACION = l.CODPRESTACION,
                                            CODFACTOR = l.CODFACTOR,
                                            VALOR = l.VALOR,
                                            FACTOR = f.FACTOR // Aquí asignamos el campo FACTOR obtenido
                                        }).ToListAsync();
            return factoresObtenidos;
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> ObtenerFactoresPorPrestacionUltimaLiquidacion(decimal codPrestacion, List<string> codFactorLista)
        {
            var ultimoConsecutivo = await UltimoConsecutivoLiquidacion(codPrestacion);
            // Only a positive consecutivo counts as an existing liquidation. For example, 3
            // restricts the rows to liquidation 3.
            if (ultimoConsecutivo > 0)
            {
                var factoresObtenidos = await (from l in _contexto.PreLiquidacionDet_H_MPE
                                               join f in _contexto.PrestacionFactor_MPE on l.CODFACTOR equals f.CODFACTOR
                                               where l.CODPRESTACION == codPrestacion
                                               && l.CONSECUTIVO == ultimoConsecutivo
                                               && codFactorLista.Contains(l.CODFACTOR)
                                               select new PrestacionLiquidacionDet_MPE
                                               {
                                                   CODPRESTACION = l.CODPRESTACION,
                                                   CODFACTOR = l.CODFACTOR,
                                                   VALOR = l.VALOR,
                                                   FACTOR = f.FACTOR // Aquí asignamos el campo FACTOR obtenido
                                               }).ToListAsync();
                return factoresObtenidos;
            }
            // Returns null, not an empty list, when no liquidation exists, so callers must check
            // for null.
            return null;
            
        }
        public async Task<PrestacionLiquidacion_MPE> ObtenerPrestacionPorByCodPrestacion(decimal codPrestacion)
        {
            // Returns the first matching row, or null when the prestación has no liquidation
            // header.
            var query = await _contexto.PrestacionLiquidacion_MPE
                .Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();

            return query;
        }
    }
}
