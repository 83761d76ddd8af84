/*
 * Builds an unexecuted query that keeps liquidation factor detail rows whose factor code is in a
 * given list, groups them by economic benefit code, and shapes each group into a result listing
 * its factor code, value, factor name and a caller-given nature label.
 */
namespace EvbeLio.PE.BD
{
    using LinqKit;
    using EvbeLio.CL.Modelo;
    using EvbeLio.FM.Modelo;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PE.BD.Contexto;
    using EvbeLio.PE.Modelo;
    using EvbeLio.PP.Modelo;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    public partial class CertificacionIngRetGalbedexBD : global::EVROLIN.HG.BD.BaseBD
    {
        private IQueryable<LiquidacionResultado> ObtenerLiquidacionesCesantias(List<string> factores, string naturaleza = "")
        {
            // Each detail's CONCEPTO comes from the first factor row with the same code.
            IQueryable<LiquidacionResultado> result = _contextoPrestacionesEconomicas.LiquidacionFactorDetalle_MPE
                .Where(lfd => factores.Contains(lfd.CODFACTOR))
                .GroupBy(lfd => lfd.CODPRESTACIONECONOMICA)
                .Select(g => new LiquidacionResultado()
                {
                    CODPRESTACIONECONOMICA = g.Key,
                    Detalles = g.Select(x => new LiquidacionDetalle()
                    {
                        CODIGO = x.CODFACTOR,
                        CONCEPTO = _contextoPrestacionesEconomicas.Factor_MPE.FirstOrDefault(f => f.CODFACTOR == x.CODFACTOR).FACTOR,
                        VALOR = x.VALOR,
                        NATURALEZA = naturaleza
                    }).ToList()
                });

            // Nothing runs until the caller enumerates the returned query.
            return result;
        }
    }
}
