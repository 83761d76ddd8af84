/*
 * Holds a configuration entry with a decimal key, a name and a description; Configuracion2_MH is
 * the string-keyed form.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Configuracion_MH 
    {
        public decimal CODCONFIGURACION { get; set; }
        public string CONFIGURACION { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
