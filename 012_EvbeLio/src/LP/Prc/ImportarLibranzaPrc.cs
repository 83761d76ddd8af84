using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.LP.Prc
{
    /// <summary>
    /// Importación de las libranzas (Gestionar Libranzas) desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (Libranza_TL).
    /// </summary>
    public class ImportarLibranzaPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarLibranzaPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Gestionar Libranzas", Campos => oArchivo.Insertar("Libranza_TL", Campos));
        }
    }
}
