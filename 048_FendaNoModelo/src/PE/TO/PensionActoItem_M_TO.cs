/*
 * Wraps one PensionActo_MPE with its code, step, state and show strings, a folder name and an
 * ActoNotifPension_MPE with its state.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionActoItem_M_TO
    {
        public decimal CodPensionActo { get; set; }
        public PensionActo_MPE PensionActo { get; set; }
        public string Paso { get; set; }
        public string EsPasoFinal { get; set; }
        public string Estado { get; set; }
        public string EstadoAADet { get; set; }
        public string MostrarAprobarActo { get; set; }
        public string MostrarRecurso { get; set; }
        /// <summary>
        /// Every new instance starts with PrestacionCarpetaEnum_TO.Pension.Nombre; assign another
        /// name to change it.
        /// </summary>
        public string Carpeta { get; set; } = PrestacionCarpetaEnum_TO.Pension.Nombre;
        public ActoNotifPension_MPE ActoNotifPension { get; set; }
        public string EstadoNotificacion { get; set; }
    }
}
