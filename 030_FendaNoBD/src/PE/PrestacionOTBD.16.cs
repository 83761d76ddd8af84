/*
 * Answers lookups about work-order prestaciones through the shared EF Core context: the user on a
 * prestacion's assignment row 3, the parent type's TIPOPRE, the highest preliquidation
 * consecutive, and whether a type and tramite pair needs a certificate. Each method runs its own
 * read-only async queries.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

using FendaNo.Modelo.PE;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        public async Task<string> ObtenerTipoDocumento_Asignado(decimal codPrestacion)
        {
            // Only the row with CODASIGNACION 3 counts; with no such row the method returns null.
            var xReturn = await _contexto.PresOTAsignacionDet_MPE.FirstOrDefaultAsync(a => a.CODPRESTACION == codPrestacion && a.CODASIGNACION == 3);
            return xReturn?.USUARIO;
        }

        public async Task<string> ObtenerTipoDocumento_Predecesor(decimal codTipoPrestacion)
        {
            var xTipoPrestacion = await _contexto.TipoPrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODTIPOPRESTACION == codTipoPrestacion);
            var xCodTipoPrestacionPadre = xTipoPrestacion.CODTIPOPRESTACIONPADRE;
            var xTipoPrestacionPadre = await _contexto.TipoPrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODTIPOPRESTACION == xCodTipoPrestacionPadre);
            
            return xTipoPrestacionPadre.TIPOPRE;

        }

        public async Task<decimal> PreliquidacionExiste(decimal codPrestacion)
        {
            var xReturn = 0m;
            // The existence check comes first because MaxAsync over no rows throws; with no rows
            // the method returns 0.
            var llaExiste = await _contexto.PreLiquidacion_H_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion);
            if (llaExiste)
            {
                var xConsecutivo = await _contexto.PreLiquidacion_H_MPE.Where(x => x.CODPRESTACION == codPrestacion).MaxAsync(x => x.CONSECUTIVO);
                xReturn = xConsecutivo;
            }

            return xReturn;
        }

        public async Task<bool> TipoPrestacionRequiereCertificado(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var xLstVinculado = await _contexto.TipoOTXTipoTramite_MPE.Where(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite).ToListAsync();

            // Only the first linked row's VALIDACERT is read, with no ordering applied; no rows
            // gives false.
            if (xLstVinculado.Any() && xLstVinculado.FirstOrDefault().VALIDACERT == "S")
            {
                return true;
            }

            return false;
        }
    }
}
