/*
 * Reads data tied to one economic-benefit request, keyed by CODPRESTACIONECONOMICA, through the
 * shared EF Core context _contexto. Each method runs one async query and keeps no state of its
 * own, so the methods can be called in any order.
 */
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.Data.SqlClient;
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

        /// <summary>
        /// Returns null when no bank row matches; without an ordering, which row comes back is not
        /// fixed if several share the code.
        /// </summary>
        public async Task<InformacionBancariaSolicitud_MPE> InformacionBancariaSolicitudConsultar(decimal codPrestacionEconomica)
        {
            return await _contexto.InformacionBancariaSolicitud_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Same lookup pattern as the bank query, but against the housing table.
        /// </summary>
        public async Task<InformacionVivienda_MPE> InformacionViviendaSolicitudConsultar(decimal codPrestacionEconomica)
        {
            return await _contexto.InformacionVivienda_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// The inner join drops detail rows whose CODFACTOR has no Factor_MPE row, so a null result
        /// can mean either no detail row or no matching factor.
        /// </summary>
        public async Task<LiquidacionFactorDetalle_M> FactorLiquidacionConsultar(decimal codPrestacionEconomica, string codFactor)
        {
            return await _contexto.LiquidacionFactorDetalle_MPE
                .Join(_contexto.Factor_MPE,
                    lfd => lfd.CODFACTOR,
                    f => f.CODFACTOR,
                    (lfd, f) => new { lfd, f })
                .Where(x => x.lfd.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.lfd.CODFACTOR == codFactor)
                .Select(x => new LiquidacionFactorDetalle_M
                {
                    LiquidacionFactorDetalle = x.lfd,
                    Factor = x.f.FACTOR
                })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Spelled differently from the single-factor method only by case. It returns every joined
        /// detail row for the request, or an empty list rather than null.
        /// </summary>
        public async Task<List<LiquidacionFactorDetalle_M>> FactorLiquidacionconsultar(decimal codPrestacionEconomica)
        {
            return await _contexto.LiquidacionFactorDetalle_MPE
                .Join(_contexto.Factor_MPE,
                    lfd => lfd.CODFACTOR,
                    f => f.CODFACTOR,
                    (lfd, f) => new { lfd, f })
                .Where(x => x.lfd.CODPRESTACIONECONOMICA == codPrestacionEconomica)
                .Select(x => new LiquidacionFactorDetalle_M
                {
                    LiquidacionFactorDetalle = x.lfd,
                    Factor = x.f.FACTOR
                })
                .ToListAsync();
        }

    }
}
