/*
 * Read-only lookups through the shared `_contexto` Entity Framework context. Single-row methods
 * return the first matching row, or null when none match. List methods return every matching row,
 * or an empty list. Only the auxilio response lookup reshapes its row into a new
 * `RespuestaAuxilio`; the others return entities as queried.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        public async Task<AuxilioBeneficiario_MPE> TraerAuxilioBeneficiarioPorId(decimal codAuxilioBeneficiario)
        {

            AuxilioBeneficiario_MPE auxilioBeneficiario =  await _contexto.AuxilioBeneficiario_MPE
                .FirstOrDefaultAsync(x =>
                    x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
            return auxilioBeneficiario;
        }
        public async Task<FendaNo.Modelo.PE.RespuestaAuxilio> TraerRespuestaAuxilioPorCodPrestacion(decimal codPrestacion)
        {

            // A response object is always built, even with no row. `CodPrestacion` and
            // `CodSubTipoPrestacion` are set to zero whatever the argument. The result code falls
            // back to zero both when no row exists and when its `CODRESULTADOFOMAG` is null, so
            // callers cannot tell those two cases apart. In either case the observations are null.
            AuxilioRespuesta_MPE auxilioRespuesta_mpe = await _contexto.AuxilioRespuesta_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return new RespuestaAuxilio()
            {
                CodPrestacion = decimal.Zero,
                CodSubTipoPrestacion = decimal.Zero,
                CodGalbedexResultado = auxilioRespuesta_mpe?.CODRESULTADOFOMAG != null ? (decimal)auxilioRespuesta_mpe.CODRESULTADOFOMAG  : decimal.Zero,
                ObservacionesGalbedex = auxilioRespuesta_mpe?.OBSERVACIONFOMAG,
            };


        }
        public async Task<AuxilioResultado_MPE> TraerResutladoAuxilioPorCodPrestacion(decimal CodSubtipoPrestacion,decimal CodPrestacionResultado)
        {

            // A row matches only when both the subtype and the result code are equal. The query
            // has no ordering, so if several rows match, which one comes back is up to the
            // database.
            AuxilioResultado_MPE auxilioRespuesta_mpe = await _contexto.AuxilioResultado_MPE.FirstOrDefaultAsync(x => x.CODSUBTIPOPRESTACION == CodSubtipoPrestacion
            && x.CODPRESTACIONRESULTADO ==   CodPrestacionResultado);
            return  auxilioRespuesta_mpe;

        }

        public async Task<Entidad_MH> Traerinfentidadessubsidio(decimal codEntidad)

        {
            Entidad_MH entidadMH = await _contexto.Entidad_MH.FirstOrDefaultAsync(x => x.CODENTIDAD == codEntidad);
            return entidadMH;

        }

        public async Task<List<PagoCesantia_MCL>> ConsultarPagoCesantia_MCL(decimal codEmpleado)
        {
           
            // The query syntax is equivalent to a `Where` on the employee code. It gathers all of
            // that employee's payments.
            List<PagoCesantia_MCL> PgoCesantia_ = await (from x in _contexto.PagoCesantia_MCL
                                                   where x.CODEMPLEADO == codEmpleado
                                                   select x).ToListAsync();


            return PgoCesantia_;

        }

        public async Task<List<PagoCesantiaExt_MCL>> ConsultarPagoCesantiaExt_MCL(decimal codEmpleado)
        {

            List<PagoCesantiaExt_MCL> PgoCesantiaExt_ = await (from x in _contexto.PagoCesantiaExt_MCL
                                                   where x.CODEMPLEADO == codEmpleado
                                                   select x).ToListAsync();


            return PgoCesantiaExt_;

        }
        public async Task<List<FNA_MCL>> TraerFNACesantias(decimal codTipoDocumento, decimal numeroDocumento)
        {

            // The document number is matched only together with its document type.
            List<FNA_MCL> FNA_MCl_ = await _contexto.FNA_MCL.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento 
            && x.NUMERODOCUMENTO == numeroDocumento).ToListAsync();
            return FNA_MCl_;


        }
      



    }
}
