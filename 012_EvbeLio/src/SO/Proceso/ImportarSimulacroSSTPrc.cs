/*
 * Each Ejecutar method reads the file downloaded by Inicializar once and inserts every line into
 * one simulation table (planning, script, evaluation or report) through a shared
 * ImportarArchivoPlano. Inicializar must run first, and the label given with the table identifies
 * the run in the audit entries. A failing line is written to the result file with its exception
 * message and does not stop the rest.
 */
using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de los simulacros SST (planeación, guión, evaluación e informe) desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (SimulacroEvaluacionAct_TSS, SimulacroEvaluacionCal_TSS, SimulacroEvaluacion_TSS, SimulacroGuionAct_TSS, SimulacroGuion_TSS, SimulacroInforme_TSS, SimulacroPlaneacionAct_TSS, SimulacroPlaneacionRol_TSS, SimulacroPlaneacion_TSS).
    /// </summary>
    public class ImportarSimulacroSSTPrc
    {
        /// <summary>
        /// Holds the request and downloaded path between Inicializar and the chosen Ejecutar
        /// method.
        /// </summary>
        private ImportarArchivoPlano oArchivo;

        public ImportarSimulacroSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        /// <summary>
        /// Separador splits each line; every character in it counts as a separator.
        /// </summary>
        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        /// <summary>
        /// Here, as in the other methods, the fields go straight to Insertar, so their count and
        /// order must match the columns of SimulacroPlaneacion_TSS.
        /// </summary>
        public void EjecutarPlaneacionBase()
        {
            oArchivo.Ejecutar("Simulacro Planeación SST - Base", Campos => oArchivo.Insertar("SimulacroPlaneacion_TSS", Campos));
        }

        public void EjecutarPlaneacionActividad()
        {
            oArchivo.Ejecutar("Simulacro Planeación SST - Actividades", Campos => oArchivo.Insertar("SimulacroPlaneacionAct_TSS", Campos));
        }

        public void EjecutarPlaneacionRoles()
        {
            oArchivo.Ejecutar("Simulacro Planeación SST - Roles", Campos => oArchivo.Insertar("SimulacroPlaneacionRol_TSS", Campos));
        }

        public void EjecutarGuionBase()
        {
            oArchivo.Ejecutar("Simulacro Guión SST - Base", Campos => oArchivo.Insertar("SimulacroGuion_TSS", Campos));
        }

        public void EjecutarGuionActividad()
        {
            oArchivo.Ejecutar("Simulacro Guión SST - Actividades", Campos => oArchivo.Insertar("SimulacroGuionAct_TSS", Campos));
        }

        public void EjecutarEvaluacionBase()
        {
            oArchivo.Ejecutar("Simulacro Evaluación SST - Base", Campos => oArchivo.Insertar("SimulacroEvaluacion_TSS", Campos));
        }

        public void EjecutarEvaluacionActividad()
        {
            oArchivo.Ejecutar("Simulacro Evaluación SST - Actividades", Campos => oArchivo.Insertar("SimulacroEvaluacionAct_TSS", Campos));
        }

        public void EjecutarEvaluacionCalificacion()
        {
            oArchivo.Ejecutar("Simulacro Evaluación SST - Calificación", Campos => oArchivo.Insertar("SimulacroEvaluacionCal_TSS", Campos));
        }

        /// <summary>
        /// Same pattern for the report table; empty or whitespace-only fields go in as null.
        /// </summary>
        public void EjecutarInformeBase()
        {
            oArchivo.Ejecutar("Simulacro Informe SST - Base", Campos => oArchivo.Insertar("SimulacroInforme_TSS", Campos));
        }
    }
}
