/*
 * Runs data-access queries for income and withholding certification: per-prestación liquidation
 * details for given factors and year, the prestación tied to a vinculación reference, local
 * entities, and connections. The liquidation query is returned unexecuted as an IQueryable, so it
 * runs only when the caller enumerates it. Connections come from a second context and are narrowed
 * by a configuration flag read through Motor.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Dynamic.Core;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.PE.BD
{
    public partial class CertificacionIngRetGalbedexBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Obtiene las liquidaciones agrupadas por prestación, filtradas por factores y vigencia.
        /// </summary>
        private IQueryable<LiquidacionResultado> ObtenerLiquidacionesAuxilio(List<string> factores, decimal vigencia)
        {
            // Joins each liquidation to its detail rows on CODPRESTACION and keeps rows whose
            // factor is listed and whose liquidation date falls in the year given by vigencia,
            // which is cast to int (2023.0 becomes 2023). Liquidations without a date are
            // excluded. Details are then grouped per prestación. CONCEPTO takes the FACTOR text of
            // the first matching factor row, and NATURALEZA is always "I".
            var liquidaciones = _contexto
                .PrestacionLiquidacion_MPE
                .Join(_contexto.PrestacionLiquidacionDet_MPE, pl => pl.CODPRESTACION, pld => pld.CODPRESTACION, (pl, pld) => new { pl, pld })
                .Where(x => factores.Contains(x.pld.CODFACTOR) && x.pl.FECHALIQUIDACION.HasValue && x.pl.FECHALIQUIDACION.Value.Year == (int)vigencia)
                .GroupBy(x => x.pld.CODPRESTACION, x => x.pld)
                .Select(g => new LiquidacionResultado
                {
                    CODPRESTACIONECONOMICA = g.Key,
                    Detalles = g
                        .Select(x => new LiquidacionDetalle
                        {
                            CODIGO = x.CODFACTOR,
                            CONCEPTO = _contexto
                                .PrestacionFactor_MPE
                                .FirstOrDefault(f => f.CODFACTOR == x.CODFACTOR)
                                .FACTOR,
                            VALOR = x.VALOR,
                            NATURALEZA = "I"
                        })
                        .ToList()
                });

            // Nothing has executed yet.
            return liquidaciones;
        }

        public Prestacion_MPE SeleccionarEntidadPrestacion(decimal numVinculacionRef)
        {
            // The cast to decimal? lets the parameter be compared with the nullable reference
            // column.
            var query = _contexto
                .PrestacionPension_MPE
                .Join(_contexto.Prestacion_MPE, pp => pp.CODPRESTACION, pe => pe.CODPRESTACION, (pp, pe) => new { pp, pe })
                .Where(x => x.pp.NUMVINCULACIONREF == (decimal?)numVinculacionRef);
            // Returns null when no pension row has this reference.
            return query.Select(x => x.pe).FirstOrDefault();
        }

        public List<Entidad_MH> SeleccionarEntidadesLocales()
        {
            var consulta = _contexto
                .Entidad_MH
                .Where(x => x.USARAPI != "S" && x.IGNORARALCONSOLIDAR != "S")
                .ToList();
            return consulta.ToList();
        }

        public List<Conexion_MH> SeleccionarConexiones()
        {
            // The setting defaults to "N" when absent. With "S", only the connection whose code
            // equals the certificate's entity is kept; otherwise every connection is returned.
            var esDorlenex = Motor.LeerConfiguracion2("CIR_ESBOG", "N") == "S";
            var consulta = _contextoPrestacionesEconomicas
                .Conexion_MH
                .Where(x => !esDorlenex || x.CODCONEXION == Motor.Certificado.Entidad)
                .ToList();
            return consulta.ToList();
        }
    }
}
