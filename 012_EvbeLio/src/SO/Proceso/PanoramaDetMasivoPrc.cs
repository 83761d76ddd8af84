using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de los factores del panorama de riesgos (Factores Panorama) desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (PanoramaDet_TSS).
    /// </summary>
    public class PanoramaDetMasivoPrc
    {
        private ImportarArchivoPlano oArchivo;

        public PanoramaDetMasivoPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Factores Panorama", Campos => oArchivo.Insertar("PanoramaDet_TSS", Campos));
        }
    }
}
