/*
 * One stored menu row with text flags ACTIVO and ESPADRE, an optional CODMENUPADRE link to another
 * row, route fields, an icon and a numeric ORDEN.
 */
namespace FendaNo.Modelo.AH
{
    public class Menu_MH
    {
        public decimal CODMENU { get; set; }
        public string NOMBRE { get; set; }
        public string ACTIVO { get; set; }
        public string ESPADRE { get; set; }
        public decimal? CODMENUPADRE { get; set; }
        public string AREA { get; set; }
        public string CONTROLADOR { get; set; }
        public string ACCION { get; set; }
        public string ICONO { get; set; }
        public decimal ORDEN { get; set; }
    }
}
