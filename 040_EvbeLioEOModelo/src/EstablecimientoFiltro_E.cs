/*
 * Filter values for an establishment search: locality code and name, a CODMEN code, establishment
 * type, dependency code and institution name.
 */
namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoFiltro_E
    {
        public string CODLOCALIDAD { get; set; }
        public string LOCALIDAD { get; set; }
        public string CODMEN { get; set; }
        public string ESTABLECIMIENTOTIPO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string NOMBREINSTITUCION { get; set; }

    }
}
