/*
 * Data holder for one action entry, linked to a parent through CODPADRE, with a numeric NIVEL and
 * an ESGRUPO string flag.
 */
namespace FendaNo.Modelo.FM
{
    public class Accion_MH
    {
        public string CODACCION { get; set; }
        public string ACCION { get; set; }
        public string CODPADRE { get; set; }
        public decimal NIVEL { get; set; }
        public string ESGRUPO { get; set; }
        public decimal CODARBOLFORMATO { get; set; }
    }
}
