/*
 * Describes one CODNIVELCONTRATACION entry with its name and three more strings; ACTIVO is text,
 * not a bool, so callers compare its value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class NivelContratacion_MPE_TO
    {
        public decimal CODNIVELCONTRATACION { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public string TERMINODEFINIDO { get; set; }
        public string VINCULACIONCLASE { get; set; }
        public string ACTIVO { get; set; }
    }
}
