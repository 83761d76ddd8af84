/*
 * Data-access queries for economic benefits through the EF Core context _contexto. They pick the
 * candidate user with the fewest assignments of a given type in the current week, and read a
 * benefit's status fields or an employee's fund affiliation by code.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        #region Prestaciones base
        public async Task<string> ObtenerUsuarioMenorAsignacionAsync(string accionObjeto, decimal codAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = true)
        {
            DateTime fechaActual = DateTime.Now;
            DateTime fechaInicioSemana = ObtenerDiaInicioSemana(fechaActual);

            var codPrestacionesUsuario = new List<decimal>
            {
                (decimal)AuxilioAsignacionEnum.Sustanciacion.Id
            };

            // Only the Sustanciacion code loads candidate users. Any other code leaves the list
            // empty, so the method returns an empty string.
            bool flagValidarExistenciaUsuario = codPrestacionesUsuario.Contains(codAsignacion);
            List<string> usuarios = new List<string>();

            if (flagValidarExistenciaUsuario)
            {
                usuarios = await ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
            }

            if (!usuarios.Any())
            {
                return string.Empty;
            }

            // Loads this type's assignment rows for the candidates, dated from the start of the
            // week through now. The join keeps only rows whose benefit also exists in Auxilio_MPE.
            var auxiliarAsignacion = await _contexto.Auxilio_MPE.Join(
                _contexto.AuxilioAsignacionDet_MPE,
                a => a.CODPRESTACION,
                aad => aad.CODPRESTACION,
                (a, aad) => new { a, aad }).Where(aad => usuarios.Contains(aad.aad.USUARIO) && aad.aad.CODAUXILIOASIGNACION == codAsignacion && aad.aad.FECHA >= fechaInicioSemana && aad.aad.FECHA <= fechaActual).Select(aad => aad.aad).ToListAsync();

            // Users with no rows this week get a count of 0. For example, if A has 2 rows and B
            // has none, B is picked.
            var usuariosAsignacion = usuarios.Select(x => new UsuarioAsignacion()
            {
                Usuario = x,
                Cantidad = auxiliarAsignacion.Any(ff => ff.USUARIO == x) ? auxiliarAsignacion.Where(ff => ff.USUARIO == x).Count() : 0
            }).ToList();

            // OrderBy is stable, so on a tie the user listed first by ObtenerUsuariosSED wins. The
            // list is non-empty here, so the result is not null.
            var maximo = usuariosAsignacion.OrderBy(x => x.Cantidad).FirstOrDefault();
            return maximo.Usuario;
        }

        public async Task<Prestacion_M> ObtenerEstadoPrestacionAsync(decimal codPrestacion)
        {
            // Projects only four columns and yields null when no benefit matches the code.
            var prestacion = await _contexto.Prestacion_MPE
                .Where(p => p.CODPRESTACION == codPrestacion)
                .Select(p => new Prestacion_M
                {
                    CodPrestacion = p.CODPRESTACION,
                    CodEmpleado = p.CODEMPLEADO,
                    UsuarioDesiste = p.USUARIODESISTE,
                    FechadDesiste = p.FECHADESISTE
                })
                .FirstOrDefaultAsync();

            return prestacion;
        }
        #endregion

        public async Task<AfiliacionFondo_MFM> ObtenerAfiliacionFondoAsync(decimal codEmpleado)
        {
            // Returns the first affiliation row for the employee, or null if there is none.
            var afiliacion = await _contexto.AfiliacionFondo_MFM
                .FirstOrDefaultAsync(a => a.CODEMPLEADO == codEmpleado);

            return afiliacion;
        }
    }
}
