/*
 * Pairs an action code with an object and a permission, all kept as strings.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class AccionObjeto_MH_TO
    {
        public string CODACCION { get; set; }
        public string OBJETO { get; set; }
        public string PERMISO { get; set; }
    }
}
