using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de la matriz legal SST desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (MatrizLegal_TSS).
    /// </summary>
    public class ImportarMatrizLegalSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarMatrizLegalSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Importar Matriz Legal SST", Campos => oArchivo.Insertar("MatrizLegal_TSS", Campos));
        }
    }
}
