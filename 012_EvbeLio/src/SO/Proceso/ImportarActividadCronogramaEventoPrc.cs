using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de los eventos de las actividades del cronograma desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (ActividadCronogramaEvento_TSO).
    /// </summary>
    public class ImportarActividadCronogramaEventoPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarActividadCronogramaEventoPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Actividad Cronograma - Eventos", Campos => oArchivo.Insertar("ActividadCronogramaEvento_TSO", Campos));
        }
    }
}
