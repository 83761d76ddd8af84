/*
 * Groups an entity, a user name and an email as plain, unvalidated strings.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class EmpleadoSingleSignOnModel
    {
        public string Entidad { get; set; }
        public string Usuario { get; set; }
        public string Email { get; set; } 

    }
}
