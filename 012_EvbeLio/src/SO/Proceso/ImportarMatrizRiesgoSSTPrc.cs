using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de la matriz de peligros y riesgos SST desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (MatrizPeligroRiesgo_TSS, MatrizPeligrosDeta_TSS, MatrizPeligrosPersona_TSS).
    /// </summary>
    public class ImportarMatrizRiesgoSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarMatrizRiesgoSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Matriz Peligros Riesgos SST - Base", Campos => oArchivo.Insertar("MatrizPeligroRiesgo_TSS", Campos));
        }

        public void EjecutarPersona()
        {
            oArchivo.Ejecutar("Matriz Peligros Riesgos SST - Persona", Campos => oArchivo.Insertar("MatrizPeligrosPersona_TSS", Campos));
        }

        public void EjecutarDetalle()
        {
            oArchivo.Ejecutar("Matriz Peligros Riesgos SST - Detalle", Campos => oArchivo.Insertar("MatrizPeligrosDeta_TSS", Campos));
        }
    }
}
