/*
 * A flat record of string fields: the dependencia code and name, CODTIPO/TIPO and CODZONA/ZONA as
 * code-and-text pairs, and CIUDAD, DIRECCION, TELEFONO, EMAIL and DIRECCIONWEB. Unset fields stay
 * null.
 */
namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoInstitucion_MUEO
    {
        public string CODALTERNO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODTIPO { get; set; }
        public string TIPO { get; set; }
        public string CODZONA { get; set; }
        public string ZONA { get; set; }
        public string CIUDAD { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string EMAIL { get; set; }
        public string DIRECCIONWEB { get; set; }
    }
}
