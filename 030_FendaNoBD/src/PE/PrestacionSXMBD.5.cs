/*
 * Three read methods on the prestaciones data: one returns factor-by-factor liquidation rows for a
 * prestacion, one returns its cuotas partes with fund names, and one lists active motives for a
 * tramite type. The first two read through the shared _contexto. The liquidation lookup first
 * resolves the prestacion's parent type, either handing off to ObtenerLiquidacion for "CES" or
 * querying a context built from the caller's connection string. The motive list runs hand-written
 * SQL through Dapper on an Oracle context.
 */
using FendaNo.Comun;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using System.Data;
using System.Data.SqlClient;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using Dapper;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {
        public async Task<List<LiquidacionOTViewModel>> LiquidacionFactorPEPorPrestacion(string cadenaConexionParticular, decimal codPrestacion)
        {
            // Both this row and each type row below must exist, because each FirstOrDefault result
            // is dereferenced directly and a missing row ends in a NullReferenceException.
            var prestacion = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            var tipoPrestacionPadre = _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == prestacion.CODTIPOPRESTACION).CODTIPOPRESTACIONPADRE;
            // The decision uses the parent type's TIPOPRE, not the prestacion's own type, so it
            // takes two lookups.
            var tipoPrestacionDescripcion = _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == tipoPrestacionPadre).TIPOPRE;

            if (tipoPrestacionDescripcion == "CES")
            {
                // A null CODPRESTACIONREF becomes 0 through GetValueOrDefault.
                var listado = await ObtenerLiquidacion(prestacion.CODPRESTACIONREF.GetValueOrDefault());
                return listado;
            }

            using (var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                // The rows are keyed by the prestacion's CODPRESTACIONREF, not by codPrestacion
                // itself, and the inner join drops details with no matching factor.
                var query = from pl in contexto.LiquidacionFactorDetalle_MPE
                            join pf in contexto.Factor_MPE on pl.CODFACTOR equals pf.CODFACTOR
                            where pl.CODPRESTACIONECONOMICA == prestacion.CODPRESTACIONREF
                            select new LiquidacionOTViewModel()
                            {
                                CodPrestacion = pl.CODPRESTACIONECONOMICA,
                                CodFactor = pl.CODFACTOR,
                                Valor = pl.VALOR,
                                Factor = pf.FACTOR
                            };
                var listado = await query.OrderBy(x => x.CodFactor).ToListAsync();

                return listado;
            }
        }

        public async Task<List<CuotasPartes_M>> ObtenerCuotasPartesOT (decimal codPrestacion)
        {
            // The inner join leaves out any cuota whose CODFONDO has no private fund row.
            var query = from cp in _contexto.CuotasPartesOT_MPE
                        join f in _contexto.FondoPrivado_MPE on cp.CODFONDO equals f.CODFONDOPRIVADO
                        where cp.CODPRESTACION == codPrestacion
                        select new CuotasPartes_M()
                        {
                            CODFONDO = cp.CODFONDO,
                            FONDO = f.FONDOPRIVADO,
                            SOPORTENOMBRE = cp.SOPORTENOMBRE,
                            SOPORTENOMBREORIGINAL = cp.SOPORTENOMBREORIGINAL,
                            SOPORTERUTA = cp.SOPORTERUTA
                        };

            var lista = await query.ToListAsync();

            return lista;
        }

        public async Task<List<PrestacionOTMotivo_VPE>> ListarPrestacionOTPorTipoTramite(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            using (var contexto = new OracleTramiteDocumentarioContexto(Motor.Settings))
            {
                // Only motives with IND_ACTIVO = 'S' are returned. The left join keeps tramite
                // types with no sucesion, leaving DESCRIPCION null. The column aliases let Dapper
                // fill the view model by name.
                var sql = $@"SELECT TD.COD_TIPO_TRAMITE CODTIPOTRAMITE, MO.MOTIVO, TD.NOM_TIPO_TRAMITE NOMBRETIPOTRAMITE, TT.DES_TIPO_SUCESION DESCRIPCION, MO.COD_MOTIVO FROM MOTIVOS_PRESTACION MO
    INNER JOIN MOTIVOTIPOTRAMITE MP ON MP.COD_MOTIVO = MO.COD_MOTIVO
    INNER JOIN TIPO_TRAMITE_DOCUMENTARIO TD ON TD.COD_TIPO_TRAMITE = MP.IDTIPOTRAMITE
    left JOIN TIPO_SUCESION TT ON TT.COD_TIPO_SUCESION = TD.COD_TIPO_SUCESION
    WHERE MO.IND_ACTIVO = 'S'
    and MO.CODTIPOPRESTACIONPADRE = :P_codTipoPrestacionPadre AND MO.CODTIPOPRESTACION = :P_codTipoPrestacion AND MP.IDTIPOTRAMITE = :P_codTipoTramite
     ORDER BY MO.MOTIVO";

                // Dapper binds each anonymous property to the matching colon-prefixed Oracle
                // parameter, so the property names must match the SQL.
                var query = contexto.Database.GetDbConnection().Query<PrestacionOTMotivo_VPE>(sql, new
                {
                    P_codTipoPrestacionPadre = codTipoPrestacionPadre,
                    P_codTipoPrestacion = codTipoPrestacion,
                    P_codTipoTramite = codTipoTramite
                });

                var listado = query.ToList();

                return listado;
            }
        }
    }
}
