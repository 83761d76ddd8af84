/*
 * Row pairing a user with an object: user, inactive flag, permission and object, all plain strings
 * that stay null until assigned.
 */
using FendaNo.Modelo.Particular.PE;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class UsuarioXObjeto_VPE
    {
        public string USUARIO { get; set; }
        public string INACTIVO { get; set; }
        public string PERMISO { get; set; }
        public string OBJETO { get; set; }
    }
}
