/*
 * Builds a query of one year's pension settlement totals per contract, summing ledger values by
 * contract and concept and then nesting those sums as detail lines under each contract.
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;

namespace EvbeLio.PE.BD
{
    public partial class CertificacionIngRetGalbedexBD:EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// The year is matched as text against the row date's year, so vigencia must look like
        /// "2023". Every detail gets the given naturaleza and an empty CONCEPTO.
        /// </summary>
        private IQueryable<LiquidacionResultadoPension> ObtenerLiquidacionPension(List<string> conceptos, string vigencia, string naturaleza = "")
        {
            // Two rows for the same contract and concept, worth 100 and 50, become one row worth
            // 150.
            var results = _contexto.Liquidacion_MCL
                .Where(x => conceptos.Contains(x.CODCONCEPTO) && x.FECHA.Year.ToString() == vigencia)
                .GroupBy(x => new
                {
                    x.NUMVINCULACION,
                    x.CODCONCEPTO
                })
                .Select(g => new
                {
                    g.Key.NUMVINCULACION,
                    g.Key.CODCONCEPTO,
                    VALOR = g.Sum(x => x.VALOR)
                });

            //Agrupa por vinculacion y convierte a objeto liquidacion
            var liquidaciones = results.GroupBy(x => x.NUMVINCULACION)
            .Select(g => new LiquidacionResultadoPension
            {
                NumVinculacion = g.Key,
                Detalles = g.Select(x => new LiquidacionDetalle
                {
                    CODIGO = x.CODCONCEPTO,
                    CONCEPTO = "",
                    VALOR = x.VALOR,
                    NATURALEZA = naturaleza,
                }).ToList()
            });

            // Nothing runs against the context until the caller enumerates the result.
            return liquidaciones;
        }
    }
}
