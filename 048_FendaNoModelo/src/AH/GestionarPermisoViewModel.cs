/*
 * Groups users with their roles and parent roles with their child roles, and describes one user
 * replication step whose Accion picks the change to make.
 */
using FendaNo.Modelo.FM;
using System.Collections.Generic;

namespace FendaNo.Modelo.AH
{
    public class GestionarPermisoViewModel
    {
        public List<RolUsuario_M> RolUsuarioLista { get; set; }
        public List<RolPadreHijo_M> RolPadreHijoLista { get; set; }
    }

    public class RolUsuario_M
    {
        public Usuario_MH Usuario { get; set; }
        public List<Rol_MH> RolLista { get; set; }
    }

    public class RolPadreHijo_M
    {
        public Rol_MH RolPadre { get; set; }
        public List<Rol_MH> RolHijoLista { get; set; }
    }

    public class ReplicarUsuario_M
    {
        public ReplicarUsuarioAccion Accion { get; set; }
        public Usuario_MH Usuario { get; set; }
        public string Rol { get; set; }
        public string RolPadre { get; set; }
    }

    /// <summary>
    /// Seven actions: three on the user record and two each on direct and child role links.
    /// </summary>
    public enum ReplicarUsuarioAccion
    {
        Crear,
        Editar,
        Eliminar,
        AsignarRol,
        EliminarRol,
        AsignarRolHijo,
        EliminarRolHijo
    }

}
