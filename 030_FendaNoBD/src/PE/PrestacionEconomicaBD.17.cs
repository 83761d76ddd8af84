/*
 * Reads prestation records through the Entity Framework context _contexto and marks one as
 * approved. The three list methods return every detail row whose CODPRESTACION matches, or an
 * empty list when none do. The lookup methods return the first matching row, or null.
 * cambiarEstadoAprobado loads a record, sets its state code to approved and saves the context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FendaNo.Modelo.PE;
using System.Linq;
using Dapper;
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        public async Task<List<AuxilioAsignacionDet_MPE>> listarPorIdxConexionAuxilioAsignacionDet(decimal codPrestacion)
        {

            // The query runs in the database when ToListAsync is awaited, and no match gives an
            // empty list rather than null.
            var res = await _contexto.AuxilioAsignacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
            return res;
        }





        public async Task<List<PresOTAsignacionDet_MPE>> listarPorIdxConexionPrestacionOt(decimal codPrestacion)
        {
            var res = await _contexto.PresOTAsignacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
            return res;
        }


        public async Task<List<PensionAsignacionDet_MPE>> listarPorIdxConexionPensionObjeto(decimal codPrestacion)
        {

            var res = await _contexto.PensionAsignacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
            return res;
        }

       

        #region CAMBIAR ESTADO

        public async Task cambiarEstadoAprobado(decimal codPrestacionEconomica)
        {
            PrestacionEconomica_MPE objeto = await _contexto.PrestacionEconomica_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            // When no record has this key, nothing is changed or saved and no error is raised.
            if (objeto != null)
            {
                objeto.CODESTADOPRESTACION = (int)ESTADO_PRESTACION.APROBADO;
                // SaveChangesAsync writes every pending change held by the context, not only this
                // state change.
                await _contexto.SaveChangesAsync();
            }

        }
        #endregion


        public async Task<PrestacionEconomica_MPE> obtenerPorID(decimal codPrestacionEconomica)
        {
            // Returns null when the key is not found, so callers must check before use.
            var res = await _contexto.PrestacionEconomica_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            return res;
        }
        public async Task<Auxilio_MPE> obtenerPorIDAuxilio(decimal codPrestacion)
        {
            // If several auxilio rows share this CODPRESTACION, only the first one is returned.
            var res = await _contexto.Auxilio_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
            return res;
        }
        public async Task<AuxilioBeneficiario_MPE> obtenerPorIDAuxilioBeneficiario(decimal codAuxilioBeneficiario)
        {
            var res = await _contexto.AuxilioBeneficiario_MPE.FirstOrDefaultAsync(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
            return res;
        }
    }
}
