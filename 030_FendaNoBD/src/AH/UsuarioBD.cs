#region Librerias

using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion Librerias

namespace FendaNo.BD.AH
{
    public class UsuarioBD : BaseBD
    {
        #region Atributos

        private readonly AHContexto _AHContexto;
        private readonly FMContexto _FMContexto;

        #endregion Atributos

        #region Creador

        /// <summary>
        /// Role data is reached through two contexts. Each context writes only its own pending
        /// changes when its SaveChangesAsync runs.
        /// </summary>
        public UsuarioBD(Motor motor) : base(motor)
        {
            _AHContexto = motor.AHContexto;
            _FMContexto = motor.FMContexto;
        }

        #endregion Creador

        #region Consultas

        /// <summary>
        /// Metodo para obtener un usuario por llave primaria
        /// </summary>
        /// <param name="usuario">Codigo Usuario</param>
        /// <returns>Objeto usuario del tipo (Usuario_MH)</returns>
        public async Task<Usuario_MH> SeleccionarAsync(string usuario)
        {
            // Returns null when no user has that code.
            var consulta = await _AHContexto.Usuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario);
            return consulta;
        }

        /// <summary>
        /// Traer un rol por su codigo
        /// </summary>
        /// <param name="rol">Codigo del rol</param>
        /// <returns>Modelo del rol (Rol_MH)</returns>
        public async Task<Rol_MH> SeleccionarRol(string rol)
        {
            var consulta = await _AHContexto.Rol_MH.FirstOrDefaultAsync(x => x.ROL == rol);
            return consulta;
        }

        /// <summary>
        /// Metodo que lista los primeros 200 usuarios que concuerdan con el filtro ordenados por usuario
        /// </summary>
        /// <param name="filtro">Modelo para filtrar (UsuarioFiltroViewModel)</param>
        /// <returns>Lista de usuarios del tipo (UsuarioItem)</returns>
        public async Task<List<UsuarioItem>> CargarFiltroAsync(UsuarioFiltroViewModel filtro)
        {
            // Filters are exact matches joined with AND. An empty or null filter field adds no
            // condition.
            var consulta = _AHContexto.Usuario_MH.AsQueryable();

            //Filtros
            if (!string.IsNullOrEmpty(filtro.Usuario))
                consulta = consulta.Where(x => x.USUARIO == filtro.Usuario);
            if (!string.IsNullOrEmpty(filtro.UsuarioLadp))
                consulta = consulta.Where(x => x.USUARIOLDAP == filtro.UsuarioLadp);
            if (!string.IsNullOrEmpty(filtro.DescripcionUsuario))
                consulta = consulta.Where(x => x.DESCRIPCIONUSUARIO == filtro.DescripcionUsuario);
            if (!string.IsNullOrEmpty(filtro.Inactivo))
                consulta = consulta.Where(x => x.INACTIVO == filtro.Inactivo);

            // Ordering comes before Take, so the 200 returned are the lowest user codes among the
            // matches, not an arbitrary 200.
            var resultado = await consulta.Select(item => new UsuarioItem()
            {
                Usuario = item.USUARIO,
                DescripcionUsuario = item.DESCRIPCIONUSUARIO,
                UsuarioLadp = item.USUARIOLDAP,
                Cargo = item.CARGO,
                Email = item.EMAIL,
                Estado = item.ESTADO,
                FechaNacimiento = item.FECHANACIMIENTO,
                Inactivo = item.INACTIVO,
                Genero = item.GENERO
            }).OrderBy(x => x.Usuario).Take(200).ToListAsync();
            return resultado;
        }

        #endregion Consultas

        #region Transacciones

        /// <summary>
        /// Crear un usuario en el sistema y devuelve la respuesta de la insercion
        /// </summary>
        /// <param name="usuario">Modelo de Usuario (Usuario_MH)</param>
        /// <returns>Bool de la respuesta</returns>
        public async Task<bool> CrearRegistroAsync(Usuario_MH usuario)
        {
            // A new user always starts with CAMBIAR "N" and CONTADOR 0, overwriting any values the
            // caller set.
            usuario.CAMBIAR = "N";
            usuario.CONTADOR = 0;
            _AHContexto.Usuario_MH.Add(usuario);
            var insercion = await _AHContexto.SaveChangesAsync();
            // True only when exactly one row was written by this save.
            if (insercion != 1) return false;
            return true;
        }

        /// <summary>
        /// Metodo para crear un rol en el sistema
        /// </summary>
        /// <param name="rol">Modelo de Rol (Rol_MH)</param>
        public async Task CrearRol(Rol_MH rol)
        {
            await _AHContexto.Rol_MH.AddAsync(rol);
            await _AHContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Metodo para traer la informacion del usuario y mostrar en el formulario
        /// </summary>
        /// <param name="usuario">Codigo de usuario</param>
        /// <returns>Modelo (Usuario_MH)</returns>
        public async Task<Usuario_MH> TraerUsuario(string usuario)
        {
            var consultaUsuario = await _AHContexto.Usuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario);
            return consultaUsuario;
        }

        /// <summary>
        /// Metodo encargado de editar un usuario
        /// </summary>
        /// <param name="usuario">Modelo del usuario a editar(Usuario_MH)</param>
        public async Task EditarUsuario(Usuario_MH usuario)
        {
            // Only the fields below are copied. CLAVE and the user code are never changed here;
            // the password changes only through CambiarClaveUsuario.
            var registroEditar = _AHContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario.USUARIO);
            // CAMBIAR and CONTADOR are reset on every edit, whatever values the caller sent.
            registroEditar.CAMBIAR = "N";
            registroEditar.CARGO = usuario.CARGO;
            registroEditar.CONTADOR = 0;
            registroEditar.DESCRIPCIONUSUARIO = usuario.DESCRIPCIONUSUARIO;
            registroEditar.EMAIL = usuario.EMAIL;
            registroEditar.ESTADO = usuario.ESTADO;
            registroEditar.FECHANACIMIENTO = usuario.FECHANACIMIENTO;
            registroEditar.GENERO = usuario.GENERO;
            registroEditar.INACTIVO = usuario.INACTIVO;
            registroEditar.TELEFONOMOVIL = usuario.TELEFONOMOVIL;
            registroEditar.USUARIOLDAP = usuario.USUARIOLDAP;
            var actualizar = await _AHContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Metodo para editar el estado de un usuario
        /// </summary>
        /// <param name="usuario">Modelo del usuario con el estado (Usuario_MH)</param>
        public async Task EditarUsuarioEstado(Usuario_MH usuario)
        {
            var registroEditar = _AHContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario.USUARIO);
            registroEditar.ESTADO = usuario.ESTADO;
            registroEditar.INACTIVO = usuario.INACTIVO;
            var actualizar = await _AHContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Metodo encargado de eliminar un usuario
        /// </summary>
        /// <param name="usuario">Codigo de usuario</param>
        /// <returns>Bool de la respuesta</returns>
        public async Task<bool> EliminarUsuario(string usuario)
        {
            using IDbContextTransaction transaction = _AHContexto.Database.BeginTransaction();

            //Roles
            var lista = _AHContexto.RolUsuario_MH.Where(x => x.USUARIO == usuario);
            if (lista != null)
                _AHContexto.RolUsuario_MH.RemoveRange(lista);

            // Elimina usuario
            var registro = _AHContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario);
            _AHContexto.Remove(registro);

            // The role links and the user are deleted in one SaveChangesAsync inside the
            // transaction. If it throws, Commit is never reached and disposing the transaction
            // rolls both deletes back.
            var eliminar = await _AHContexto.SaveChangesAsync();
            transaction.Commit();
            return true;
        }

        /// <summary>
        /// Metodo encargado de cambiarle la clave a un usuario
        /// </summary>
        /// <param name="usuario">Codigo de usuario</param>
        /// <param name="clave">Clave enviada a cambiar</param>
        public async Task CambiarClaveUsuario(string usuario, string clave)
        {
            var registroEditar = _AHContexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario);
            // The value is stored exactly as received; this method does not transform it.
            registroEditar.CLAVE = clave;
            var actualizar = await _AHContexto.SaveChangesAsync();
        }

        #endregion Transacciones

        #region Metodos

        /// <summary>
        /// Asignar un rol al usuario indicado
        /// </summary>
        /// <param name="usuario">Codigo de usuario</param>
        /// <param name="rol">Codigo de rol</param>
        public async Task AsignarRolAsync(string usuario, string rol)
        {
            // Unlike AgregarRolUsuario, this makes no check that the user or role exists or that
            // the link is already present. It also goes through _FMContexto instead of
            // _AHContexto.
            _FMContexto.RolUsuario_MH.Add(new RolUsuario_MH()
            {
                ROL = rol,
                USUARIO = usuario,
            });
            await _FMContexto.SaveChangesAsync();
        }

        /// <summary>
        /// Eliminar un rol al usuario indicado
        /// </summary>
        /// <param name="rol">Codigo de rol</param>
        /// <param name="usuario">Codigo de usuario</param>
        /// <returns>Bool de la respuesta</returns>
        public async Task<bool> EliminarRol(string rol, string usuario)
        {
            var registro = _FMContexto.RolUsuario_MH.FirstOrDefault(x => x.USUARIO == usuario && x.ROL == rol);
            if (registro != null)
            {
                _FMContexto.Remove(registro);
                var eliminar = await _FMContexto.SaveChangesAsync();
                // A missing link counts as success. False is returned only when a found row was
                // removed but the save did not report exactly one row.
                if (eliminar != 1) return false;
            }
            return true;
        }

        /// <summary>
        /// Traer los roles del usuario indicado
        /// </summary>
        /// <param name="usuario">Codigo de usuario</param>
        /// <returns>Lista de Roles del tipo (RolUsuarioDescripcion)</returns>
        public async Task<IEnumerable<RolUsuarioDescripcion>> TraerRolesDescripcionAsync(string usuario)
        {
            var rolesUsuario = new List<RolUsuarioDescripcion>();
            var consulta = await _FMContexto.RolUsuario_MH.AsQueryable().ToListAsync();
            // A null or empty user code returns an empty list.
            if (!string.IsNullOrEmpty(usuario))
            {
                consulta = consulta.Where(x => x.USUARIO == usuario).ToList();
                foreach (var rolUsu in consulta)
                {
                    // Each role row triggers its own query for the description.
                    var descripcionRol = TraerDescripcionRol(rolUsu.ROL);
                    rolesUsuario.Add(new RolUsuarioDescripcion()
                    {
                        ROL = rolUsu.ROL,
                        USUARIO = rolUsu.USUARIO,
                        DESCRIPCIONROL = descripcionRol

                    });
                }
            }
            if (consulta.Any())
            {
                return rolesUsuario;
            }
            return rolesUsuario;
        }

        /// <summary>
        /// Traer la descripcion de un rol
        /// </summary>
        /// <param name="rol">Codigo del rol</param>
        /// <returns>String de la consulta</returns>
        public string TraerDescripcionRol(string rol)
        {
            var consulta = _FMContexto.Rol_MH.Where(x => x.ROL == rol).FirstOrDefault();
            return consulta.DESCRIPCIONROL;
        }

        /// <summary>
        /// Metodo encargado de saber si un usuario tiene un rol
        /// </summary>
        /// <param name="usuario">Codigo del usuario</param>
        /// <param name="rol">Codigo del rol</param>
        /// <returns>Bool</returns>
        public async Task<bool> TieneRol(string usuario, string rol)
        {
            // True when at least one link row for the pair exists.
            var modelo = await _AHContexto.RolUsuario_MH.FirstOrDefaultAsync(x => x.ROL == rol && x.USUARIO == usuario);
            return modelo != null;
        }

        /// <summary>
        /// Metodo encargado de tener si el usuario tiene uno u otro rol
        /// </summary>
        /// <param name="usuario">Codigo del usuario</param>
        /// <param name="roles">Lista de roles a consultar</param>
        /// <returns>Bool de la consulta</returns>
        public async Task<bool> TieneAlgunRol(string usuario, params string[] roles)
        {
            // Contains becomes a SQL IN list. Calling with no roles gives an empty array, so the
            // result is false.
            var modelo = await _AHContexto.RolUsuario_MH.FirstOrDefaultAsync(x => roles.Contains(x.ROL) && x.USUARIO == usuario);
            return modelo != null;
        }


        /// <summary>
        /// Obtiene la lista de RolUsuario_M
        /// </summary>
        public async Task<List<RolUsuario_M>> ObtenerRolUsuarioLista()
        {
            // This is a left join, so every user is listed even when no Rol_MH row matches.
            var q = from u in _AHContexto.Usuario_MH
                    join ru in _AHContexto.RolUsuario_MH
                    on u.USUARIO equals ru.USUARIO into ur
                    from rolUsuario in ur.DefaultIfEmpty()
                    join r in _AHContexto.Rol_MH on rolUsuario.ROL equals r.ROL into rr
                    from rol in rr.DefaultIfEmpty()
                    select new { Usuario = u, Rol = rol };

            var data = await q.ToListAsync();

            // Grouping is by the entity object itself. Because this is a tracking query, every row
            // for the same user carries the same instance, so each user becomes one group. For
            // example, a user matched by two roles gives two rows and one item with two roles.
            var lista= data.GroupBy(x => x.Usuario)
                .Select(x =>
                    new RolUsuario_M()
                    {
                        Usuario = x.Key,
                        RolLista = data.Where(y => y.Usuario == x.Key && y.Rol is not null).Select(y => y.Rol).ToList(),
                    }
                )
                .ToList();

            return lista;
        }

        /// <summary>
        /// Agregar Registro RolUsuario
        /// </summary>
        public async Task AgregarRolUsuario(string usuario, string rol)
        {
            var modeloUsuario = await _AHContexto.Usuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario);
            var modeloRol = await _AHContexto.Rol_MH.FirstOrDefaultAsync(x => x.ROL == rol);
            var modelo = await _AHContexto.RolUsuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario && x.ROL == rol);

            // The link is added only when the user and role both exist and the pair is not yet
            // linked. Otherwise the method returns without saving or reporting anything.
            if (modeloUsuario is not null && modeloRol is not null && modelo is null)
            {
                modelo = new RolUsuario_MH() { USUARIO = usuario, ROL = rol };
                await _AHContexto.RolUsuario_MH.AddAsync(modelo);
                await _AHContexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Remover Registro RolUsuario
        /// </summary>
        public async Task RemoverRolUsuario(string usuario, string rol)
        {
            var modelo = await _AHContexto.RolUsuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario && x.ROL == rol);

            if (modelo is not null)
            {
                _AHContexto.RolUsuario_MH.Remove(modelo);
                await _AHContexto.SaveChangesAsync();
            }
        }


        /// <summary>
        /// Obtiene la lista de RolPadreHijo_M
        /// </summary>
        public async Task<List<RolPadreHijo_M>> ObtenerRolPadreHijoLista()
        {
            // This self-join pairs each role with the roles whose ROLPADRE is its code.
            var q = from p in _FMContexto.Rol_MH
                    join h in _FMContexto.Rol_MH
                    on p.ROL equals h.ROLPADRE into ph
                    from rhijo in ph.DefaultIfEmpty()
                    select new { RolPadre = p, RolHijo = rhijo };

            var data = await q.ToListAsync();

            // Every role appears as a parent, including roles that are themselves children. A role
            // with no children gets an empty RolHijoLista, because its single joined row has a
            // null RolHijo.
            var lista = data.GroupBy(x => x.RolPadre)
                .Select(x =>
                    new RolPadreHijo_M()
                    {
                        RolPadre = x.Key,
                        RolHijoLista = data.Where(y => y.RolPadre == x.Key && y.RolHijo is not null).Select(y => y.RolHijo).ToList(),
                    }
                )
                .ToList();

            return lista;
        }

        /// <summary>
        /// Agregar Registro RolHijo
        /// </summary>
        /// <param name="rolPadre">Codigo del rol padre</param>
        /// <param name="rol">Codigo del rol hijo</param>
        public async Task AgregarRolHijo(string rolPadre, string rol)
        {
            // Both roles must exist before the child is linked; otherwise nothing is saved.
            var modeloRolPadre = await _AHContexto.Rol_MH.FirstOrDefaultAsync(x => x.ROL == rolPadre);
            var modelo = await _AHContexto.Rol_MH.FirstOrDefaultAsync(x => x.ROL == rol);

            if (modeloRolPadre is not null && modelo is not null)
            {
                // A role holds a single ROLPADRE, so assigning a parent replaces any parent it
                // already had.
                modelo.ROLPADRE = rolPadre;
                await _AHContexto.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Remover Registro RolHijo
        /// </summary>
        /// <param name="rolPadre">Codigo del rol padre</param>
        /// <param name="rol">Codigo del rol hijo</param>
        public async Task RemoverRolHijo(string rolPadre, string rol)
        {
            // The parent is cleared only when it currently equals rolPadre. A role under a
            // different parent is left unchanged.
            var modelo = await _AHContexto.Rol_MH.FirstOrDefaultAsync(x => x.ROL == rol && x.ROLPADRE == rolPadre);

            if (modelo is not null)
            {
                modelo.ROLPADRE = null;
                await _AHContexto.SaveChangesAsync();
            }           
        }



        #endregion Metodos
    }
}
