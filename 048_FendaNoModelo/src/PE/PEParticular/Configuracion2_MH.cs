/*
 * Holds a configuration entry keyed by a string code; Configuracion_MH has the same three fields
 * but a decimal key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class Configuracion2_MH 
    {
        public string CODCONFIGURACION { get; set; }
        public string CONFIGURACION { get; set; }
        public string DESCRIPCION { get; set; }
        
    }
}
