using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SP.Proceso
{
    /// <summary>
    /// Importación de la lista de elegibles de una selección externa (Lista Elegibles) desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (AspiranteXProcesoSeleccion_TSP).
    /// </summary>
    public class ImportarSeleccionExternaPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarSeleccionExternaPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Lista Elegibles", Campos => oArchivo.Insertar("AspiranteXProcesoSeleccion_TSP", Campos));
        }
    }
}
