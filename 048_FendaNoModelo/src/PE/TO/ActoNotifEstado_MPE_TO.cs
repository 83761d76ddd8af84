/*
 * Pairs a notification state code with its name as text.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class ActoNotifEstado_MPE_TO
    {
        public decimal CODACTONOTIFESTADO { get; set; }
        public string ACTONOTIFESTADO { get; set; }
    }
}
