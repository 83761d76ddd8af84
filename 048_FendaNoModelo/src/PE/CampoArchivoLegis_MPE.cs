/*
 * Pairs a model property name with a file field name, both as strings.
 */
namespace FendaNo.Modelo.PE
{
    public class CampoArchivoLegis_MPE
    {
        public string PROPIEDADMODELO { get; set; }
        public string CAMPOARCHIVO { get; set; }
    }
}
