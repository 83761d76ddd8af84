using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de la matriz de roles y responsabilidades SST desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (MatrizRoles_TSS).
    /// </summary>
    public class ImportarMatrizRolesSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarMatrizRolesSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Importar Matriz Roles y Responsabilidades SST", Campos => oArchivo.Insertar("MatrizRoles_TSS", Campos));
        }
    }
}
