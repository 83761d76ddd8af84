using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de las valoraciones del riesgo desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (ValoracionRiesgo_TSO).
    /// </summary>
    public class ImportarValoracionRiesgoPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarValoracionRiesgoPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Valoracion del Riesgo", Campos => oArchivo.Insertar("ValoracionRiesgo_TSO", Campos));
        }
    }
}
