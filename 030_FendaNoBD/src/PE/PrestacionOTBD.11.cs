/*
 * Reads liquidation, fund-share and maintenance-reason data for an OT prestation through the
 * shared `_contexto`. `ObtenerLiquidacion` decides its data source from the parent type's
 * `TIPOPRE`. For "CES" it opens a second, particular context from the given connection string.
 * `ObtenerCuotasPartes` pairs each share with its private fund. `ObtenerMotivoMantenimiento`
 * filters reasons through the family found for a parent type and procedure type.
 */
using FendaNo.Comun;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using Dapper;
using System.Threading.Tasks;
using System.Data;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        public async Task<List<LiquidacionOTViewModel>> ObtenerLiquidacion(string cadenaConexionParticular, decimal codPrestacion)
        {
            // Each lookup here assumes a matching row exists, because the next step dereferences
            // the result without a null check.
            var prestacion = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            var codTipoPrestacionPadre = _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == prestacion.CODTIPOPRESTACION).CODTIPOPRESTACIONPADRE;
            // The classification comes from the parent type, not the prestation's own type. It
            // takes two hops: prestation to its type, then that type to its parent.
            var tipoPre = _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacionPadre).TIPOPRE;

            if (tipoPre != "CES")
            {
                // For any parent classification other than "CES", the work goes to the overload
                // that takes the reference code. A null `CODPRESTACIONREF` is passed as 0.
                var res = await ObtenerLiquidacion(prestacion.CODPRESTACIONREF.GetValueOrDefault());
                return res;
            }
            else
            {
                // The particular context is opened only in this branch and is disposed once the
                // list is materialized.
                using (var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
                {
                    // Rows are matched on `CODPRESTACIONREF`, not on `codPrestacion`. The inner
                    // join drops detail rows whose factor has no `Factor_MPE` entry, and the
                    // results come back sorted by factor code.
                    var resultado = await (from pl in contexto.LiquidacionFactorDetalle_MPE
                                           join pf in contexto.Factor_MPE on pl.CODFACTOR equals pf.CODFACTOR
                                           where pl.CODPRESTACIONECONOMICA == prestacion.CODPRESTACIONREF
                                           select new LiquidacionOTViewModel
                                           {
                                               CodPrestacion = pl.CODPRESTACIONECONOMICA,
                                               CodFactor = pl.CODFACTOR,
                                               Valor = pl.VALOR,
                                               Factor = pf.FACTOR
                                           }).OrderBy(x => x.CodFactor).ToListAsync();
                    return resultado;
                }
            }
        }

        public async Task<List<CuotasPartes_M>> ObtenerCuotasPartes(decimal codPrestacion)
        {
            // The inner join drops any share whose `CODFONDO` has no matching private fund.
            var resultado = await (from cp in _contexto.CuotasPartesOT_MPE
                                   join f in _contexto.FondoPrivado_MPE on cp.CODFONDO equals f.CODFONDOPRIVADO
                                   where cp.CODPRESTACION == codPrestacion
                                   select new CuotasPartes_M
                                   {
                                       CODFONDO = cp.CODFONDO,
                                       FONDO = f.FONDOPRIVADO,
                                       SOPORTENOMBRE = cp.SOPORTENOMBRE,
                                       SOPORTENOMBREORIGINAL = cp.SOPORTENOMBREORIGINAL,
                                       SOPORTERUTA = cp.SOPORTERUTA
                                   }).ToListAsync();
            return resultado;
        }


        public async Task<List<PrestacionOTMotivo_VPE>> ObtenerMotivoMantenimiento(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // Only the first family for the pair of parent type and procedure type is used.
            var familia = (from fam in _contexto.PrestacionFamilia_MPE
                           where fam.CODTIPOPRESTACION == codTipoPrestacionPadre && fam.CODTIPOTRAMITE == codTipoTramite
                           select fam).FirstOrDefault();
            // If there is no family, an empty list is returned instead of null.
            if (familia != null)
            {
                var resultadoFamiliaMotivo = _contexto.PrestacionFamiliaMotivo_MPE.Where(x => x.CODPRESTACIONFAMILIA == familia.CODPRESTACIONFAMILIA).ToList();
                List<PrestacionOTMotivo_VPE> query = new List<PrestacionOTMotivo_VPE>();
                // This count includes inactive family links, so a family with only inactive links
                // still reaches the query below. It then yields an empty list.
                if (resultadoFamiliaMotivo.Count > 0)
                {
                    var query2 = _contexto.PrestacionFamiliaMotivo_MPE.Where(x => x.CODPRESTACIONFAMILIA == familia.CODPRESTACIONFAMILIA && x.INACTIVO == false);
                    // Family links and reasons must both be active, and the reason must belong to
                    // `codTipoPrestacion`. A reason linked twice to the family appears twice in
                    // the result.
                    query = await query2.Join(_contexto.PrestacionOTMotivo_VPE, MotivosPrest => MotivosPrest.CODMOTIVO, PrestMotivo => PrestMotivo.CODMOTIVO, (MotivosPrest, PrestMotivo) => new
                    {
                        pmotivo = PrestMotivo
                    }).Where(y => y.pmotivo.CODTIPOPRESTACION == codTipoPrestacion && y.pmotivo.INACTIVO == false).Select(x => new PrestacionOTMotivo_VPE
                    {
                        CODMOTIVO = x.pmotivo.CODMOTIVO,
                        MOTIVO = x.pmotivo.MOTIVO,
                        INACTIVO = x.pmotivo.INACTIVO,
                        CODTIPOPRESTACION = x.pmotivo.CODTIPOPRESTACION
                    }).ToListAsync();
                }
                return query;
            }
            return new List<PrestacionOTMotivo_VPE>();
        }
    }
}
