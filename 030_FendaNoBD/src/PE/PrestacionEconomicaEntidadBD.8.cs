/*
 * Reads economic-benefit records through the class's _contexto Entity Framework Core context, each
 * method awaiting one query filtered by decimal codes. List methods filter with Where and load the
 * rows with ToListAsync, so no match gives an empty list rather than null. Single-record methods
 * use FirstOrDefaultAsync and return null when nothing matches, except the process lookup, which
 * turns a missing row into zero.
 */
#region
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using System.Collections.Generic;
using System.Data;

using System.Linq;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo;

using System;

using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Reflection.Metadata;
#endregion
namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaEntidadBD : BaseBD, IDisposable
    {
        /// <summary>
        /// Loads every novedad row for the employee in one query, with no ordering applied, so
        /// callers should not rely on row order.
        /// </summary>
        public async Task<List<Novedad_MPE>> ConsultarNovedadesXEmpleado(decimal codEmpleado)
        {
            List<Novedad_MPE> lista;

            lista = await _contexto.Novedad_MPE
                .Where(x => x.CODEMPLEADO == codEmpleado).ToListAsync();

            return lista;
        }


        public async Task<PeticionArchivo_M> ConsultarPeticionArchivoPorCodigo(decimal codPeticion)
        {
            PeticionArchivo_M peticion;

            peticion = await _contexto.PeticionArchivo_M
                .FirstOrDefaultAsync(x=>x.CODPETICIONARCHIVO == codPeticion);


            return peticion;
        }

        public async Task<List<PrestacionActo_MPE>> ConsultarPrestacionActosXPrestacionEconomica(decimal codPrestacionEconomica)
        {
            List<PrestacionActo_MPE> lista;

            lista = await _contexto.PrestacionActo_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();

            return lista;
        }

        /// <summary>
        /// Both codes must match. No OrderBy is applied, so if several rows share the pair, which
        /// one comes back is not fixed.
        /// </summary>
        public async Task<PrestacionDocumento_MPE> ConsultarDocumentoPrestacion(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumento_MPE documento;

            documento = await _contexto.PrestacionDocumento_MPE
                .FirstOrDefaultAsync(x=>x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODTIPODOCUMENTO == codTipoDocumento);


            return documento;
        }

        public async Task<List<PrestacionDocumento_MPE>> ConsultarDocumentosXPrestacionEconomica(decimal codPrestacionEconomica)
        {
            List<PrestacionDocumento_MPE> lista;

            lista = await _contexto.PrestacionDocumento_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToListAsync();

            return lista;
        }

        /// <summary>
        /// RUTA must also match exactly, so documents of the same prestación stored under another
        /// path are left out.
        /// </summary>
        public async Task<List<PrestacionOtroDocumento_MPE>> ConsultarOtrosDocumentosXPrestacionEconomica(decimal codPrestacionEconomica, string ruta)
        {
            List<PrestacionOtroDocumento_MPE> lista;

            lista = await _contexto.PrestacionOtroDocumento_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.RUTA == ruta).ToListAsync();

            return lista;
        }

        public async Task<decimal> ConsultarCodProcesoXPrestacionXTramite(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            PrestacionXProceso_MPE prestacionXProceso;
            decimal codProceso;

            prestacionXProceso = await _contexto.PrestacionXProceso_MPE
                .FirstOrDefaultAsync(x=>x.CODTIPOPRESTACION == codTipoPrestacion 
                && x.CODTIPOTRAMITE == codTipoTramite);

            // With no mapping row, the null-conditional gives null and ?? falls back to
            // default(decimal). For example, an unmapped prestación and trámite pair returns 0,
            // not an exception, so callers must treat 0 as not found.
            codProceso = prestacionXProceso?.CODPROCESO ?? default(decimal);
            prestacionXProceso = null;

            return codProceso;
        }


    }
}
