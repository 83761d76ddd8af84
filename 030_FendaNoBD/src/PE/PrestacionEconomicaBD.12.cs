/*
 * Updates single records through the shared _contexto data context: it links a benefit record to a
 * petition, copies assignment data onto an existing detail row, moves matching FNA_MCL rows from
 * state 1 to state 2, and stamps a confirmed value with its time and user. Each method reads the
 * rows first, changes nothing when none match, and commits with SaveChangesAsync.
 */
using FendaNo.BD;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using System.Net.Http.Headers;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Data.SqlTypes;
using System.Net.Http;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore.Internal;
using Dapper;
using Oracle.ManagedDataAccess.Client;
using Microsoft.EntityFrameworkCore.Metadata.Internal;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Clase para acceder a la entidad PRESTACIONECONOMICA_MPE
    /// </summary>    
    public partial class PrestacionEconomicaBD : BaseBD
    {

        public async Task GuardarPrestacionEconomicaEnPeticion(decimal codPrestacionEconomica, decimal codPeticion)
        {

            // FirstOrDefaultAsync takes only the first match, so a missing code leaves the method
            // as a no-op.
            var modelo = await _contexto.PrestacionEconomica_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica );
            if (modelo != null)
            {
                modelo.CODPETICIONCER = codPeticion;
                await _contexto.SaveChangesAsync();
            }
        }

        public async Task AsignarPrestacionAOT(PresOTAsignacionDet_MPE modelo)
        {

            var det = await _contexto.PresOTAsignacionDet_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODASIGNACION == modelo.CODASIGNACION);
            if (det != null)
            {
                det.CODPRESTACION = modelo.CODPRESTACION;
                det.CODASIGNACION = modelo.CODASIGNACION;
                det.USUARIO = modelo.USUARIO;
                det.FECHA = modelo.FECHA;
                det.USUARIOASIGNA = modelo.USUARIOASIGNA;
                await _contexto.SaveChangesAsync();
            }

        }

        public async Task AsignarPensionAOT(PensionAsignacionDet_MPE modelo)
        {

            // Same pattern as AsignarPrestacionAOT, keyed on CODPENSIONASIGNACION instead of
            // CODASIGNACION.
            var det = await _contexto.PensionAsignacionDet_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == modelo.CODPRESTACION && x.CODPENSIONASIGNACION == modelo.CODPENSIONASIGNACION );
            if (det != null)
            {
                det.CODPRESTACION = modelo.CODPRESTACION;
                det.CODPENSIONASIGNACION = modelo.CODPENSIONASIGNACION;
                det.USUARIO = modelo.USUARIO;
                det.FECHA = modelo.FECHA;
                det.USUARIOASIGNA = modelo.USUARIOASIGNA;
                await _contexto.SaveChangesAsync();
            }

        }

        public async Task PrestacionEconomicaEnCurso(decimal codPrestacion)
        {

            // Only rows still in state 1 are loaded, so running this twice changes nothing the
            // second time.
            List<FNA_MCL> detalle = await _contexto.FNA_MCL.Where(x => x.CODPRESTACIONECONOMICA == codPrestacion && x.CODESTADOFNA == 1).ToListAsync();

            if (detalle.Any())
            {
                foreach (var op in detalle)
                {
                    op.CODESTADOFNA = 2;
                    // Saving inside the loop commits one row per call, so if a later save fails,
                    // the earlier rows stay in state 2.
                    await _contexto.SaveChangesAsync();
                }
            }

        }

        public async Task GuardarPrestacionFniCapital(decimal codPrestacionEconomica, string valorConfirmado) {
            var modelo = await _contexto.PrestacionEconomica_MPE.FirstOrDefaultAsync(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            if (modelo != null)
            {
                modelo.VALORCONFIRMADO = valorConfirmado;
                // DateTime.Now records the server's local time, not UTC.
                modelo.VALORCONFIRMADOFECHA = DateTime.Now;
                modelo.VALORCONFIRMADOUSUARIO = Motor.Usuario;
                await _contexto.SaveChangesAsync();
            }
        }
    }
}
