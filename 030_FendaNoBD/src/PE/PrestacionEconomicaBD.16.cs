/*
 * Chooses which user to assign a benefit or pension detail to by balancing load over the current
 * week. Each method loads candidate users through ObtenerUsuariosSED, counts each candidate's
 * distinct benefits assigned from the week start until now, and returns the candidate with the
 * fewest. With no candidates it returns an empty string. The two methods differ only in the tables
 * and assignment column they query.
 */
using Dapper;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System.Data;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        public async Task<string> ObtenerUsuarioAsignadoDetallePres(string accionObjeto, decimal codoAsignacion, string cadenaConexionParticular)
        {
            // Only assignment code 2 loads candidates, so any other code skips the lookup and
            // yields an empty string.
            decimal[] ordenes = { 2 };
            var fechaActual = DateTime.Now;
            // The counting window runs from the week start given by ObtenerDiaInicioSemana up to
            // this same moment.
            var fechaInicioSemana = ObtenerDiaInicioSemana(fechaActual);
            List<string> usuarios = new List<string>();

            if (ordenes.Contains(codoAsignacion))
            {
                usuarios = await ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
            }

            if (usuarios.Any())
            {
                // The inner join keeps only detail rows whose benefit exists in PrestacionOT_VPE.
                // The rows are then materialized, so the per-user counting below runs in memory.
                var asignacion = await _contexto.PrestacionOT_VPE
                                .Join(_contexto.PresOTAsignacionDet_MPE,
                                    a => a.CODPRESTACION,
                                    aad => aad.CODPRESTACION,
                                    (a, aad) => new { a, aad })
                                .Where(union => usuarios.Contains(union.aad.USUARIO)
                                && union.aad.CODASIGNACION == codoAsignacion
                                && union.aad.FECHA >= fechaInicioSemana
                                && union.aad.FECHA <= fechaActual)
                                .Select(union => union.aad)
                                .ToListAsync();

                // Users with no rows get 0. For example, if user A has rows for benefits 5, 5 and
                // 7, A counts 2, and user B with no rows counts 0, so B is chosen.
                var usuariosAsignacion = usuarios.Select(x => new UsuarioAsignacion
                {
                    Usuario = x,
                    Cantidad = asignacion.Where(a => a.USUARIO == x).Select(a => a.CODPRESTACION).Distinct().Count(),
                }).ToList();

                // OrderBy is stable, so a tie goes to the user listed first by ObtenerUsuariosSED.
                // FirstOrDefault finds a user here because the list is non-empty.
                return usuariosAsignacion
                    .OrderBy(x => x.Cantidad)
                    .FirstOrDefault()
                    .Usuario;
            }

            return string.Empty;
        }

        public async Task<string> ObtenerUsuarioAsignadoDetallePension(string accionObjeto, decimal codoAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario)
        {
            decimal[] ordenes = { 2 };
            var fechaActual = DateTime.Now;
            var fechaInicioSemana = ObtenerDiaInicioSemana(fechaActual);
            List<string> usuarios = new List<string>();

            if (ordenes.Contains(codoAsignacion))
            {
                usuarios = await ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
            }

            if (usuarios.Any())
            {
                // Mirrors the benefit query above, using the pension tables and matching on
                // CODPENSIONASIGNACION.
                var asignacion = await _contexto.PrestacionPension_MPE
                                .Join(_contexto.PensionAsignacionDet_MPE,
                                    a => a.CODPRESTACION,
                                    aad => aad.CODPRESTACION,
                                    (a, aad) => new { a, aad })
                                .Where(union => usuarios.Contains(union.aad.USUARIO)
                                && union.aad.CODPENSIONASIGNACION == codoAsignacion
                                && union.aad.FECHA >= fechaInicioSemana
                                && union.aad.FECHA <= fechaActual)
                                .Select(union => union.aad)
                                .ToListAsync();

                var usuariosAsignacion = usuarios.Select(x => new UsuarioAsignacion
                {
                    Usuario = x,
                    Cantidad = asignacion.Where(a => a.USUARIO == x).Select(a => a.CODPRESTACION).Distinct().Count(),
                }).ToList();

                // As above, the lowest count wins, and ties keep the candidate order.
                return usuariosAsignacion
                    .OrderBy(x => x.Cantidad)
                    .FirstOrDefault()
                    .Usuario;
            }

            return string.Empty;
        }
    }
}
