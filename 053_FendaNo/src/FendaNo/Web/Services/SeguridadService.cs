/*
 * Checks a user's credentials and reads their roles, role menus and PermisoIgnorar_MH rows through
 * the contexts of the shared Motor. Role queries use FMContexto, while menu links and
 * PermisoIgnorar_MH use AHContexto, and all filtering runs in the database.
 */
using FendaNo.BD;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.AH;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.Web.Services
{
    public class SeguridadService
    {
        private readonly Motor _motor;

        public SeguridadService(Motor motor)
        {
            _motor = motor;
        }

        /// <summary>
        /// Returns null both when the user name is unknown and when the encoded password differs
        /// from the stored CLAVE, so callers cannot tell the two cases apart.
        /// </summary>
        public async Task<Usuario_MH> ObtenerUsuario(string usuario, string clave)
        {
            UsuarioPrc usuarioPrc = new(_motor);

            Usuario_MH usuarioModel = await usuarioPrc.SeleccionarAsync(usuario);

            if (usuarioModel == null) return null;

            if (SeguridadPrc.Encriptar(clave) != usuarioModel.CLAVE) return null;

            return usuarioModel;
        }

        /// <summary>
        /// Returns the user's direct roles plus any role whose ROLPADRE is one of them, one level
        /// deep. For example, with A assigned and B's parent set to A, the result is A and B, but
        /// not a child of B.
        /// </summary>
        public async Task<List<RolUsuario_MH>> TraerRolesAsync(string usuario)
        {
            List<RolUsuario_MH> lista = new();

            var query = _motor.FMContexto.RolUsuario_MH
                .Join(_motor.FMContexto.Rol_MH,
                    ru => ru.ROL,
                    r => r.ROL,
                    (ru, r) => new { ru, r })
                .Where(x => x.ru.USUARIO == usuario)
                .Select(x => new RolUsuario_MH
                {
                    ROL = x.ru.ROL,
                    USUARIO = x.ru.USUARIO
                });

            var query2 = _motor.FMContexto.RolUsuario_MH
                .Join(_motor.FMContexto.Rol_MH,
                    ru => ru.ROL,
                    r => r.ROLPADRE,
                    (ru, r) => new { ru, r })
                .Where(x => x.ru.USUARIO == usuario)
                .Select(x => new RolUsuario_MH
                {
                    ROL = x.r.ROL,
                    USUARIO = x.ru.USUARIO
                });

            // Union merges both sets, and Distinct drops repeated ROL/USUARIO pairs.
            lista = await query.Union(query2).Distinct().ToListAsync();

            return lista;
        }
        /// <summary>
        /// Only roles assigned directly count here, so child roles added by TraerRolesAsync are
        /// left out.
        /// </summary>
        public async Task<List<RolMenu_MH>> TraerRolMenuListaAsync(string usuario)
        {
            List<RolMenu_MH> lista;

            var query = _motor.AHContexto.RolMenu_MH
                .Join(_motor.AHContexto.RolUsuario_MH, 
                    rm => rm.ROL, 
                    ru => ru.ROL, (rm, ru) => new 
                    { 
                        rm, 
                        ru 
                    })
                .Where(x => x.ru.USUARIO == usuario)
                .Select(h => h.rm);

            lista = await query.ToListAsync();

            return lista;
        }

        /// <summary>
        /// A new role uses its code as its description and has no parent, and nothing is saved when
        /// the role already exists.
        /// </summary>
        public async Task CrearRolSiNoExiste(string rol)
        {
            if (
                !await _motor.FMContexto.Rol_MH.AnyAsync(x => x.ROL == rol)
               )
            {
                Rol_MH modelo = new Rol_MH()
                {
                    ROL = rol,
                    DESCRIPCIONROL = rol,
                    ROLPADRE = null
                };

                await _motor.FMContexto.Rol_MH.AddAsync(modelo);
                await _motor.FMContexto.SaveChangesAsync();
            }

        }

        /// <summary>
        /// Loads the whole table without filtering.
        /// </summary>
        public async Task<List<PermisoIgnorar_MH>> TraerPermisoIgnorarLista()
        {
            return await _motor.AHContexto.PermisoIgnorar_MH.ToListAsync();
        }
    }
}
