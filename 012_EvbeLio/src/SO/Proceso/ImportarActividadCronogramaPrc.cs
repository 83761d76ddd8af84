using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de las actividades del cronograma desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (ActividadCronograma_TSO).
    /// </summary>
    public class ImportarActividadCronogramaPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarActividadCronogramaPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Actividad Cronograma", Campos => oArchivo.Insertar("ActividadCronograma_TSO", Campos));
        }
    }
}
