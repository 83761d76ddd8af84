/*
 * Reads and writes external users and their employee links in a database chosen per call by
 * connection string, and reads access reasons from the shared fund context. Every method except
 * CargarListaMotivoAcceso builds its own PEParticularContexto and disposes it before returning, so
 * no state is shared between calls and each insert commits on its own.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE.PEParticular;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.HG.TO
{
    /// <summary>
    /// Usuarios externos y su relación con empleados, en la base de la entidad (cadenaConexion),
    /// como EVROLIN.HG.BD.UsuarioExternoBD; los motivos de acceso vienen de FMContexto.
    /// </summary>
    public class UsuarioExternoBD_TO : BaseBD
    {
        public UsuarioExternoBD_TO(Motor motor) : base(motor)
        {
        }

        public UsuarioExterno_MH Seleccionar(decimal codTipoDocumento, string numeroDocumento, string cadenaConexion)
        {
            // The context is disposed when the using block ends, so the returned entity is no
            // longer tracked and later changes to it are not saved by this call.
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.UsuarioExterno_MH
                    .FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento);
            }
        }

        /// <summary>
        /// Matches on the number alone and ignores document type; if two types share a number,
        /// FirstOrDefault returns whichever row comes first, since no ordering is given.
        /// </summary>
        public UsuarioExterno_MH Seleccionar(string numeroDocumento, string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.UsuarioExterno_MH
                    .FirstOrDefault(x => x.NUMERODOCUMENTO == numeroDocumento);
            }
        }

        public UsuarioExternoEmpleado_MH SeleccionarEmpleado(decimal codTipoDocumento, string numeroDocumento, decimal codEmpleado, decimal codMotivoAcceso, string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Returns null unless a single row matches all four keys: type, number, employee
                // and access reason.
                return contexto.UsuarioExternoEmpleado_MH
                    .FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento
                                      && x.NUMERODOCUMENTO == numeroDocumento
                                      && x.CODEMPLEADO == codEmpleado
                                      && x.CODMOTIVOACCESO == codMotivoAcceso);
            }
        }

        public void Insertar(UsuarioExterno_MH usuarioExterno, string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                contexto.UsuarioExterno_MH.Add(usuarioExterno);
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Runs in a separate context from Insertar, so adding a user and then its employee link
        /// makes two commits; if the second fails, the first stays saved.
        /// </summary>
        public void InsertarEmpleado(UsuarioExternoEmpleado_MH usuarioExternoEmpleado, string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                contexto.UsuarioExternoEmpleado_MH.Add(usuarioExternoEmpleado);
                contexto.SaveChanges();
            }
        }

        public List<MotivoAcceso_MH> CargarListaMotivoAcceso()
        {
            // Takes no connection string and reads the whole table from Motor.FMContexto.
            return Motor.FMContexto.MotivoAcceso_MH.ToList();
        }
    }
}
