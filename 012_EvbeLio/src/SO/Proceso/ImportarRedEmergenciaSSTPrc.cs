using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de la red de emergencias desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (RedEmergenciaEntidad_TSS, RedEmergencia_TSS).
    /// </summary>
    public class ImportarRedEmergenciaSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarRedEmergenciaSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Importar Red Emergencia - Base", Campos => oArchivo.Insertar("RedEmergencia_TSS", Campos));
        }

        public void EjecutarEntidad()
        {
            oArchivo.Ejecutar("Importar Red Emergencia - Entidades", Campos => oArchivo.Insertar("RedEmergenciaEntidad_TSS", Campos));
        }
    }
}
