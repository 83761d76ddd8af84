/*
 * Manages application users and their role assignments, and keeps them in step with a remote
 * instance. Each public method that changes data first writes through the shared `UsuarioBD` and
 * then calls the private `ReplicarUsuario`, which posts the change to an API and returns either an
 * empty string or an error message. The public `ReplicarUsuario` overload is the receiving side:
 * it validates an incoming `ReplicarUsuario_M` and applies it to the local database, creating any
 * missing user or role first. Passwords are encrypted with `SeguridadPrc` before storage and
 * decrypted only in `TraerUsuario`.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Proceso.AH
{
    public class UsuarioPrc : BasePrc
    {
        /// <summary>
        /// Built once in the constructor from the base class's `Motor`; every method in this class
        /// reads and writes through this single instance.
        /// </summary>
        private readonly UsuarioBD _usuarioBD;

        /// <summary>
        /// Constructor de usuario
        /// </summary>
        /// <param name="motor"></param>
        public UsuarioPrc(Motor motor) : base(motor)
        {
            _usuarioBD = new UsuarioBD(Motor);
        }

        public async Task<Usuario_MH> SeleccionarAsync(string usuario)
        {
            return await _usuarioBD.SeleccionarAsync(usuario);
        }

        public async Task<List<UsuarioItem>> CargarFiltroAsync(UsuarioFiltroViewModel usuario)
        {
            return await _usuarioBD.CargarFiltroAsync(usuario);
        }

        /// <summary>
        /// The caller's object is changed, because its CLAVE is replaced by the encrypted value
        /// before the insert. The replicated payload is not this object: the private
        /// `ReplicarUsuario` reloads the saved row by USUARIO. The local insert stays in place even
        /// if replication fails, and the failure comes back only as the returned message.
        /// </summary>
        public async Task<string> CrarRegistroAsync(Usuario_MH usuario)
        {
            SeguridadPrc seguridad = new SeguridadPrc();

            var clave = SeguridadPrc.Encriptar(usuario.CLAVE);
            usuario.CLAVE = clave;

            await _usuarioBD.CrearRegistroAsync(usuario);

            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.Crear, usuario.USUARIO);

            return mensajeAlReplicar;
        }

        public async Task<string> EliminarUsuario(string usuario)
        {
            // The user is read before the local delete so the replication model still carries it.
            var usuarioModelo = await _usuarioBD.SeleccionarAsync(usuario);
            await _usuarioBD.EliminarUsuario(usuario);
            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.Eliminar, usuario, usuarioModelo: usuarioModelo);

            return mensajeAlReplicar;
        }

        /// <summary>
        /// CLAVE is stored exactly as it arrives here, without going through `Encriptar`.
        /// Replication again sends the row reloaded after the edit.
        /// </summary>
        public async Task<string> EditarUsuario(Usuario_MH usuario)
        {
            SeguridadPrc seguridad = new SeguridadPrc();

            await _usuarioBD.EditarUsuario(usuario);
            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.Editar, usuario.USUARIO);
            return mensajeAlReplicar;
        }

        /// <summary>
        /// This method assumes the lookup returns a row. It replaces the stored CLAVE with its
        /// decrypted form, so the returned object holds the plain password.
        /// </summary>
        public async Task<Usuario_MH> TraerUsuario(string usuario)
        {
            Usuario_MH usuarioSeleccionado = await _usuarioBD.TraerUsuario(usuario);
            usuarioSeleccionado.CLAVE = SeguridadPrc.Desencriptar(usuarioSeleccionado.CLAVE);
            return usuarioSeleccionado;
        }

        /// <summary>
        /// Only the encrypted form of the new password reaches the database. This path does not
        /// replicate.
        /// </summary>
        public async Task CambiarClaveUsuario(string usuario, string clave)
        {
            string claveUsuario = SeguridadPrc.Encriptar(clave);
            await _usuarioBD.CambiarClaveUsuario(usuario, claveUsuario);
        }

        public async Task<string> AsignarRolAsync(string usuario, string rol)
        {
            
            // The duplicate check runs before any write, so an existing assignment throws without
            // touching the database or calling the remote API.
            var tieneRol = await _usuarioBD.TieneRol(usuario, rol);
            if (tieneRol)
                throw new ApplicationException("El usuario ya tiene el rol asignado");

            await _usuarioBD.AsignarRolAsync(usuario, rol);
            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.AsignarRol, usuario, rol: rol);

            return mensajeAlReplicar;
        }

        /// <summary>
        /// The parameters come in the order (rol, usuario), which is the reverse of
        /// `RemoverRolUsuario`.
        /// </summary>
        public async Task<string> EliminarRol(string rol, string usuario)
        {
            await _usuarioBD.EliminarRol(rol, usuario);
            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.EliminarRol, usuario, rol: rol);
            return mensajeAlReplicar;
        }

        public async Task<IEnumerable<RolUsuarioDescripcion>> TraerRolesDescripcionAsync(string usuario)
        {
            return await _usuarioBD.TraerRolesDescripcionAsync(usuario);
        }

        public async Task<List<RolUsuario_M>> ObtenerRolUsuarioLista()
        {
            return await _usuarioBD.ObtenerRolUsuarioLista();
        }

        /// <summary>
        /// Unlike `AsignarRolAsync`, this method does no duplicate check before inserting. It still
        /// sends the same AsignarRol replication action.
        /// </summary>
        public async Task<string> AgregarRolUsuario(string usuario, string rol)
        {
            await _usuarioBD.AgregarRolUsuario(usuario, rol);
            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.AsignarRol, usuario: usuario, rol: rol);
            return mensajeAlReplicar;
        }

        public async Task<string> RemoverRolUsuario(string usuario, string rol)
        {
            await _usuarioBD.RemoverRolUsuario(usuario, rol);
            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.EliminarRol, usuario: usuario, rol: rol);
            return mensajeAlReplicar;
        }

        public async Task<List<RolPadreHijo_M>> ObtenerRolPadreHijoLista()
        {
            return await _usuarioBD.ObtenerRolPadreHijoLista();
        }

        /// <summary>
        /// No user is passed, so the replication payload has a null Usuario. The receiving overload
        /// accepts that only for the two role-hierarchy actions.
        /// </summary>
        public async Task<string> AgregarRolHijo(string rolPadre, string rol)
        {
            await _usuarioBD.AgregarRolHijo(rolPadre, rol);
            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.AsignarRolHijo, rol: rol, rolPadre: rolPadre);
            return mensajeAlReplicar;
        }

        public async Task<string> RemoverRolHijo(string rolPadre, string rol)
        {
            await _usuarioBD.RemoverRolHijo(rolPadre, rol);
            var mensajeAlReplicar = await ReplicarUsuario(ReplicarUsuarioAccion.EliminarRolHijo, rol: rol, rolPadre: rolPadre);
            return mensajeAlReplicar;
        }

        /// <summary>
        /// Success and "nothing to send" both return an empty string. Any exception, whether from
        /// the lookup, the entity check or the HTTP call, is caught and returned as a message, so
        /// callers never see a throw from replication.
        /// </summary>
        private async Task<string> ReplicarUsuario(ReplicarUsuarioAccion accion, string usuario = null, string rol = null, string rolPadre = null, Usuario_MH usuarioModelo = null)
        {
            try
            {
                // When no model is supplied, the user is reloaded by name so the payload carries
                // the stored row. If the name is null or blank, Usuario stays null.
                if (usuarioModelo == null && !string.IsNullOrWhiteSpace(usuario))
                    usuarioModelo = await _usuarioBD.SeleccionarAsync(usuario);

                var entidad = await SeleccionarEntidadQueUsaAPI();

                // If `SeleccionarEntidadQueUsaAPI` returns null, the API call is skipped and the
                // method still reports success.
                if (entidad != null)
                {
                    ReplicarUsuario_M modelo = new ReplicarUsuario_M
                    {
                        Accion = accion,
                        Usuario = usuarioModelo,
                        Rol = rol,
                        RolPadre = rolPadre
                    };

                    // The request is a POST of the payload to the configured base URL, using the
                    // "APIADM_REPUSU" identifier. The typed response is not inspected here.
                    await ClienteApiDorlenex.ConsumirApiConfigurada<ResponseOk_M, ReplicarUsuario_M>(MetodosHttpEnum.Post, modelo, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, "APIADM_REPUSU", null, "");
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                return "Error al replicar usuario en Bogotá: " + ex.Message;
            }


        }

        /// <summary>
        /// Entry point for applying a replicated change locally. Validation runs first, so a bad
        /// payload throws `ApplicationException` before any write. Each case then makes sure its
        /// prerequisites exist, which lets actions be applied even when an earlier create was never
        /// received.
        /// </summary>
        public async Task ReplicarUsuario(ReplicarUsuarioAccion accion, ReplicarUsuario_M replicarUsuario)
        {
            // Usuario may be null only for AsignarRolHijo and EliminarRolHijo. Every other case
            // dereferences `replicarUsuario.Usuario.USUARIO`.
            if (replicarUsuario.Usuario == null && accion != ReplicarUsuarioAccion.AsignarRolHijo && accion != ReplicarUsuarioAccion.EliminarRolHijo)
                throw new ApplicationException("El usuario es requerido para la acción " + accion.ToString());

            if ((accion == ReplicarUsuarioAccion.AsignarRol || accion == ReplicarUsuarioAccion.EliminarRol) && string.IsNullOrWhiteSpace(replicarUsuario.Rol))
                throw new ApplicationException("El rol es requerido para la acción " + accion.ToString());

            if ((accion == ReplicarUsuarioAccion.AsignarRolHijo || accion == ReplicarUsuarioAccion.EliminarRolHijo)
                && (string.IsNullOrWhiteSpace(replicarUsuario.Rol ) || string.IsNullOrWhiteSpace(replicarUsuario.RolPadre)))
                throw new ApplicationException("El rol y el rol padre son requeridos para la acción " + accion.ToString());

            switch (accion)
            {
                // An existing user is deleted and reinserted, so the local row ends up exactly as
                // received, including the CLAVE value that was sent.
                case ReplicarUsuarioAccion.Crear:
                    var usuarioCrear = await _usuarioBD.SeleccionarAsync(replicarUsuario.Usuario.USUARIO);
                    if (usuarioCrear != null)
                        await _usuarioBD.EliminarUsuario(replicarUsuario.Usuario.USUARIO);

                    await _usuarioBD.CrearRegistroAsync(replicarUsuario.Usuario);
                    break;
                case ReplicarUsuarioAccion.Editar:
                    var usuarioEditar = await _usuarioBD.SeleccionarAsync(replicarUsuario.Usuario.USUARIO);
                    // A user that is missing locally is inserted with the fixed CLAVE "ND" instead
                    // of the sent password.
                    if (usuarioEditar == null)
                    {
                        replicarUsuario.Usuario.CLAVE = "ND";
                        await _usuarioBD.CrearRegistroAsync(replicarUsuario.Usuario);
                    }
                    else
                    {
                        // If both ESTADO and INACTIVO already match, the method returns without
                        // writing. For example, a stored ESTADO/INACTIVO pair identical to the
                        // incoming pair means `EditarUsuarioEstado` is never called.
                        if (usuarioEditar.ESTADO == replicarUsuario.Usuario.ESTADO && usuarioEditar.INACTIVO == replicarUsuario.Usuario.INACTIVO)
                            return;

                        await _usuarioBD.EditarUsuarioEstado(replicarUsuario.Usuario);
                    }
                    
                    break;
                case ReplicarUsuarioAccion.Eliminar:
                    var usuarioEliminar = await _usuarioBD.SeleccionarAsync(replicarUsuario.Usuario.USUARIO);
                    // Deleting a user that does not exist locally is a no-op, so a repeated
                    // Eliminar message is harmless.
                    if (usuarioEliminar == null)
                        return;

                    await _usuarioBD.EliminarUsuario(replicarUsuario.Usuario.USUARIO);
                    break;
                case ReplicarUsuarioAccion.AsignarRol:
                    
                    // A missing user is created with CLAVE "ND" before the role is attached, so
                    // the assignment always has a user row to point to.
                    var usuarioAsignarRol = await _usuarioBD.SeleccionarAsync(replicarUsuario.Usuario.USUARIO);
                    if (usuarioAsignarRol == null)
                    {
                        replicarUsuario.Usuario.CLAVE = "ND";
                        await _usuarioBD.CrearRegistroAsync(replicarUsuario.Usuario);
                    }

                    var rol = await _usuarioBD.SeleccionarRol(replicarUsuario.Rol);
                    // An unknown role is created with its name as its description. For example,
                    // Rol "X" yields ROL "X" and DESCRIPCIONROL "X".
                    if (rol == null)
                        await _usuarioBD.CrearRol(new Rol_MH
                        {
                            ROL = replicarUsuario.Rol,
                            DESCRIPCIONROL = replicarUsuario.Rol
                        });


                    await _usuarioBD.AgregarRolUsuario(replicarUsuario.Usuario.USUARIO, replicarUsuario.Rol);
                    break;
                case ReplicarUsuarioAccion.EliminarRol:
                    var usuarioEliminarRol = await _usuarioBD.SeleccionarAsync(replicarUsuario.Usuario.USUARIO);

                    // If the user is missing, it is created and no removal runs, because a new
                    // user has no role to remove.
                    if (usuarioEliminarRol == null)
                    {
                        replicarUsuario.Usuario.CLAVE = "ND";
                        await _usuarioBD.CrearRegistroAsync(replicarUsuario.Usuario);
                    }
                    else
                        await _usuarioBD.RemoverRolUsuario(replicarUsuario.Usuario.USUARIO, replicarUsuario.Rol);

                    break;
                case ReplicarUsuarioAccion.AsignarRolHijo:

                    // A missing child role is created as a plain role, without ESPADRE.
                    var rolHijoAsignar = await _usuarioBD.SeleccionarRol(replicarUsuario.Rol);
                    if (rolHijoAsignar == null)
                        await _usuarioBD.CrearRol(new Rol_MH
                        {
                            ROL = replicarUsuario.Rol,
                            DESCRIPCIONROL = replicarUsuario.Rol
                        });

                    var rolPadre = await _usuarioBD.SeleccionarRol(replicarUsuario.RolPadre);
                    // A missing parent role is created with ESPADRE set to "S", unlike the child
                    // role above.
                    if (rolPadre == null)
                        await _usuarioBD.CrearRol(new Rol_MH
                        {
                            ROL = replicarUsuario.RolPadre,
                            DESCRIPCIONROL = replicarUsuario.RolPadre,
                            ESPADRE = "S"
                        });

                    await _usuarioBD.AgregarRolHijo(replicarUsuario.RolPadre, replicarUsuario.Rol);
                    break;
                case ReplicarUsuarioAccion.EliminarRolHijo:

                    var rolHijoEliminar = await _usuarioBD.SeleccionarRol(replicarUsuario.Rol);
                    // If the child role is missing, it is only created and the removal is skipped.
                    // The parent role is never checked in this case.
                    if (rolHijoEliminar == null)
                        await _usuarioBD.CrearRol(new Rol_MH
                        {
                            ROL = replicarUsuario.Rol,
                            DESCRIPCIONROL = replicarUsuario.Rol
                        });
                    else
                        await _usuarioBD.RemoverRolHijo(replicarUsuario.RolPadre, replicarUsuario.Rol);

                    
                    break;
                // Any action value not handled above ends up here, after validation has passed,
                // and throws.
                default:
                    throw new ApplicationException("Acción no válida para replicar usuario."+ accion.ToString());
            }
        }
       
    }
}
