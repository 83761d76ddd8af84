/*
 * Pairs CODCATEGORIAPAGO with its text CATEGORIAPAGO.
 */
namespace FendaNo.Modelo.FM
{
    public partial class CategoriaPago_MFM
    {
        public decimal CODCATEGORIAPAGO { get; set; }
        public string CATEGORIAPAGO { get; set; }
    }
}
