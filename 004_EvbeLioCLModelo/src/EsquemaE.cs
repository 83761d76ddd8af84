/*
 * A decimal code paired with its text name.
 */
namespace EvbeLio.CL.Modelo
{
    public class EsquemaE
    {
        #region atributos
        public decimal CODESQUEMA { get; set; }
        public string ESQUEMA { get; set; }
        #endregion
    }
}
