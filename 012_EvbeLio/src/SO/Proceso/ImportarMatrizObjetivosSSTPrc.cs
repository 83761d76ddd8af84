using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de la matriz de objetivos SST desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (MatrizObjetivoGO_TSS).
    /// </summary>
    public class ImportarMatrizObjetivosSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarMatrizObjetivosSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Importar Matriz Objetivos SST", Campos => oArchivo.Insertar("MatrizObjetivoGO_TSS", Campos));
        }
    }
}
