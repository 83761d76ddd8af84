/*
 * Pascal-cased code and name pair that matches the two fields of TipoAfiliado_MFM.
 */
namespace FendaNo.Modelo.FM.TO
{
    public class TipoAfiliado_MFM_TO
    {
        public decimal CodTipoAfiliado { get; set; }
        public string TipoAfiliado { get; set; }
    }
}
