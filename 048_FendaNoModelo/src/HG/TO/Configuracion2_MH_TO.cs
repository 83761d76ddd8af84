/*
 * Pairs a configuration code with its configuration text. Both start as null through null! until
 * they are assigned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.HG.TO
{
    public class Configuracion2_MH_TO
    {
        public string CODCONFIGURACION { get; set; } = null!;
        public string CONFIGURACION { get; set; } = null!;
    }
}
