/*
 * Links a certification state and a time state to a number of days, all as int.
 */
namespace FendaNo.Modelo.PE
{
    public class CertificacionTiempo_MPP
    {
        public int CODESTADOCERTIFICACION { get; set; }
        public int CODESTADOTIEMPO { get; set; }

        public int DIAS { get; set; }
    }
}
