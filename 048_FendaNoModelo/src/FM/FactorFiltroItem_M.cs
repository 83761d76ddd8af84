/*
 * A result row holding Factor_MFM and FactorTipo_MFM objects, together with separate fields named
 * like their text members and rowguid.
 */
namespace FendaNo.Modelo.FM
{
    public class FactorFiltroItem_M
    {
        public Factor_MFM Factor_MFM { get; set; }
        public FactorTipo_MFM FactorTipo_MFM { get; set; }
        public string CODFACTOR { get; set; }
        public string FACTOR { get; set; }
        public string FACTORTIPO { get; set; }
        public string APLICAPECESANTIAS { get; set; }
        public string APLICAINTCESANTIAS { get; set; }
        /// <summary>
        /// Guid is a value type, so this member can never be null.
        /// </summary>
        public System.Guid rowguid { get; set; }
    }
}
