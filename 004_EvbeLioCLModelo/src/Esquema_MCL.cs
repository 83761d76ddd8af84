/*
 * Same as EsquemaE, plus a type string.
 */
namespace EvbeLio.CL.Modelo
{
    public class Esquema_MCL
    {
        #region atributos
        public decimal CODESQUEMA { get; set; }
        public string ESQUEMA { get; set; }
        public string TIPOESQUEMA { get; set; }
        #endregion
    }
}
