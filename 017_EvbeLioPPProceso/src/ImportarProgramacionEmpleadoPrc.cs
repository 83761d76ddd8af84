using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Importación de la programación de horas de los empleados (Programacion Empleado) desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (ProgramacionHoras_TPP).
    /// </summary>
    public class ImportarProgramacionEmpleadoPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarProgramacionEmpleadoPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            oArchivo.Ejecutar("Programacion Empleado", Campos => oArchivo.Insertar("ProgramacionHoras_TPP", Campos));
        }
    }
}
