/*
 * Reads and writes Novedad_MFM records, their observations and Entidad_MH rows through the shared
 * _FMContexto. Observations get a per-novedad sequence number and are saved at once, and can be
 * read back newest first. The single-record lookups return null when nothing matches.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public partial class NovedadBD : BaseBD
    {


        public async Task AgregarObservacionNovedad_MFM(decimal codNovedad, string observacion, string usuario)
        {
            var existeNov = await _FMContexto.NovedadObservacion_MFM.AnyAsync(x => x.CODNOVEDAD == codNovedad);

            // Numbering starts at 1 when the novedad has no observations; otherwise it is one
            // above the highest existing CODOBSERVACION, so existing 1, 2 and 5 give 6. The
            // existence check comes first because MaxAsync over no rows throws.
            decimal codObs = 1;
            if (existeNov)
            {
                codObs = await _FMContexto.NovedadObservacion_MFM.Where(x => x.CODNOVEDAD == codNovedad).MaxAsync(x => x.CODOBSERVACION)+1;
            }

           var Observacion = new NovedadObservacion_MFM{
               CODNOVEDAD =codNovedad,
               CODOBSERVACION=codObs,
               OBSERVACION = observacion,
               USUARIO = usuario,
               FECHA = DateTime.Now
           };

            await _FMContexto.NovedadObservacion_MFM.AddAsync(Observacion);

            // Saving here also commits any other pending changes tracked by the same context.
            await _FMContexto.SaveChangesAsync();
        }
        public async Task<Novedad_MFM> BuscarNovedad_MFM(decimal codNovedad)
        {
            var novedad = await _FMContexto.Novedad_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == codNovedad);
            return novedad;
        }


        public async Task<Entidad_MH> BuscarEntidad(decimal codEntidad)
        {
            var entidad = await _FMContexto.Entidad_MH.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad);
            return entidad;
        }

        /// <summary>
        /// Matches type-21 novedades whose new document equals both the reference document and the
        /// given NuevoCot document, for the given beneficiary document. The highest CODNOVEDAD
        /// wins, and null is returned if none match.
        /// </summary>
        public async Task<Novedad_MFM> ObtenerNovedadPorDocumentoAfiliado_MFM(decimal codtipodocBene, string numeroDocBene, string numeroDocNuevoCot,decimal codTipoDocNuevoCot)
        {
            var novedades = await _FMContexto.Novedad_MFM
                .Where(x => x.NUEVONUMERODOCUMENTO == numeroDocNuevoCot && x.NUEVOCODTIPODOCUMENTO== codTipoDocNuevoCot
                && x.CODTIPODOCUMENTOREF == codTipoDocNuevoCot && x.NUMERODOCUMENTOREF == numeroDocNuevoCot
                && x.CODTIPONOVEDAD == 21
                && x.NUMERODOCUMENTO == numeroDocBene && x.CODTIPODOCUMENTO == codtipodocBene)
                .OrderByDescending(x => x.CODNOVEDAD)
                .FirstOrDefaultAsync();
            return novedades;

        }
        public async Task<List<NovedadObservacion_MFM>> BuscarObservacionesNovedad_MFM(decimal codNovedad)
        {
            // Newest first by FECHA; an empty list when the novedad has no observations.
            var observaciones = await _FMContexto.NovedadObservacion_MFM
                .Where(x => x.CODNOVEDAD == codNovedad)
                .OrderByDescending(x => x.FECHA)
                .ToListAsync();

            return observaciones;
        }
    }
}
