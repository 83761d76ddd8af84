/*
 * One area, controller and action triple listed under its own code.
 */
namespace FendaNo.Modelo.AH
{
    public class PermisoIgnorar_MH
    {
        public decimal CODPERMISOIGNORAR { get; set; }
        public string AREA { get; set; }
        public string CONTROLADOR { get; set; }
        public string ACCION { get; set; }
    }
}
