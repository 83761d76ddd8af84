using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de los centros de trabajo SST (Carga / Actualización Centros de Trabajo SST) desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (CentroTrabajo_TSS).
    /// </summary>
    public class ImportarCentrosTrabajoSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarCentrosTrabajoSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Carga / Actualización Centros de Trabajo SST", Campos => oArchivo.Insertar("CentroTrabajo_TSS", Campos));
        }
    }
}
