/*
 * Declares two internal classes that only carry settable string properties, each starting as null,
 * so readers must handle unset values.
 */
namespace EvbeLio.Rpt.CL
{
    class ColeccionConcepto
    {
        public string codcoleccion { get; set; } = null;
        public string coleccion { get; set; } = null;
        public string codpadre { get; set; } = null;
    }

    class TipoDePagoColumna
    {
        public string tipodepago { get; set; } = null;
        public string tipodepagogrupo { get; set; } = null;
        public string cuentas { get; set; } = null;
    }
}
