/*
 * Plain serializable data record with a decimal code, two strings, a decimal ordering value and a
 * boolean flag.
 */
namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Lets binary and other runtime serializers include the properties' backing fields.
    /// </summary>
    [System.Serializable]
    public class PasoValidacion
    {
        public decimal CodPasoValidacion { get; set; }
        public string PasoValidacionDescripcion { get; set; }
        public string Texto { get; set; }
        public decimal Orden { get; set; }
        public bool Ejecutado { get; set; }
    }
}
