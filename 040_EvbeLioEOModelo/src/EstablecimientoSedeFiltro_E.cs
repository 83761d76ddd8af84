/*
 * String fields matching EstablecimientoInstitucion_MUEO minus CODTIPO, CODZONA and CIUDAD, so
 * TIPO and ZONA have no code field here. Each field starts null.
 */
namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoSedeFiltro_E
    {
        public string TIPO { get; set; }
        public string CODALTERNO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string TELEFONO { get; set; }
        public string DIRECCION { get; set; }
        public string ZONA { get; set; }
        public string EMAIL { get; set; }
        public string DIRECCIONWEB { get; set; }
    }
}
