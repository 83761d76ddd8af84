using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de las actividades del plan SST desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (ActividadPlanSegSal_TSO).
    /// </summary>
    public class ImportarActividadSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarActividadSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("Importar Actividad SST", Campos => oArchivo.Insertar("ActividadPlanSegSal_TSO", Campos));
        }
    }
}
