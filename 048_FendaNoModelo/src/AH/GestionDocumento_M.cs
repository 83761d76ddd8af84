/*
 * Holds a folder path and file name for upload, and another such pair for download.
 */
namespace FendaNo.Modelo.AH
{
    public class GestionDocumento_M
    {
        public string RutaCargar { get; set; }
        public string NombreArchivoCargar { get; set; }
        public string RutaDescargar { get; set; }
        public string NombreArchivoDescargar { get; set; }
    }
}
