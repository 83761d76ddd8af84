/*
 * Runs read-only lookups through the Entity Framework context `_contexto` for rows tied to a
 * prestación, resource or result code. Each single-record method returns the first matching row,
 * or null when none matches. ultimoConsecutivo queries the liquidation header only after
 * UltimoConsecutivoLiquidacion reports a positive value. ConsultarRespuestaOT maps the stored
 * response into a RespuestaOT instead of returning the entity.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System.Data;
using Microsoft.EntityFrameworkCore;
using static System.Collections.Specialized.BitVector32;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Gives null when UltimoConsecutivoLiquidacion returns zero or less, for example 0 for a
        /// prestación with no liquidations. Otherwise it returns the first header row for the code,
        /// which can still be null if no such row exists.
        /// </summary>
        public async Task<PreLiquidacion_H_MPE> ultimoConsecutivo(decimal codPrestacion)
        {
            var ultimoConsecutivo = await UltimoConsecutivoLiquidacion(codPrestacion);

            if (ultimoConsecutivo > 0)
            {
                return await _contexto.PreLiquidacion_H_MPE.Where(l => l.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            }
            else
            {
                return null;
            }
        }

        public async Task<PrestacionOTFallo_M> ConsultarFallosXPrestacion(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTFallo_M.Where(l => l.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
        }

        public async Task<PresOTRecurso_MPE> ObtenerRecursoXId(decimal codRecurso)
        {
            return await _contexto.PresOTRecurso_MPE.Where(x => x.CODPRESOTRECURSO == codRecurso).FirstOrDefaultAsync();
        }

        public async Task<RespuestaOT> ConsultarRespuestaOT(decimal codPrestacion)
        {
            var presOTRespuesta_MPE = await _contexto.PresOTRespuesta_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();

            if (presOTRespuesta_MPE != null)
            {
                // Only the result code and observation come from the stored row. The three code
                // fields are always 0, and a null CODRESULTADOFOMAG becomes 0.
                RespuestaOT respuestaOT = new RespuestaOT
                {
                    CodPrestacion = 0,
                    CodSubTipoPrestacion = 0,
                    CodTipoTramite = 0,
                    CodGalbedexResultado = presOTRespuesta_MPE.CODRESULTADOFOMAG ?? 0,
                    ObservacionesGalbedex = presOTRespuesta_MPE.OBSERVACIONFOMAG
                };

                return respuestaOT;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// codSubtipoPrestacion is compared with CODTIPOPRESTACION. A row is returned only when all
        /// three keys match.
        /// </summary>
        public async Task<PresOTResultado_MPE> ObtenerResOTXId(decimal codSubtipoPrestacion, decimal codTipoTramite, decimal codPrestacionResultado)
        {
            return await _contexto.PresOTResultado_MPE
                .Where(x => x.CODTIPOPRESTACION == codSubtipoPrestacion &&
                            x.CODTIPOTRAMITE == codTipoTramite &&
                            x.CODPRESTACIONRESULTADO == codPrestacionResultado)
                .FirstOrDefaultAsync();
        }

        public async Task<Prestacion_MPE> ConsultarPrestacionXId(decimal codPrestacion)
        {
            return await _contexto.Prestacion_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
        }

        public async Task<PrestacionInfo_MPE> ConsultarObservacionesPensionado(decimal codPrestacion)
        {
            return await _contexto.PrestacionInfo_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns every detail row for the prestación, or an empty list, not null, when there are
        /// none.
        /// </summary>
        public async Task<List<PrestacionLiquidacionDet_MPE>> ConsultarDetalleLiquidacion(decimal codPrestacion)
        {
            return await _contexto.PrestacionLiquidacionDet_MPE
                .Where(l => l.CODPRESTACION == codPrestacion)
                .ToListAsync();
        }

    }
}
