using System;
using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;
using EvbeLio.SO.BD;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de las tareas por actividad (Tareas por Actividad de ImportarDatosFltUC): cada línea trae el código y el
    /// nombre de la tarea, que ImportarTareaXActividadBD inserta; una tarea que ya existe rechaza la línea.
    /// </summary>
    public class ImportarTareaXActividadPrc
    {
        private Motor Motor;
        private ImportarArchivoPlano oArchivo;

        public ImportarTareaXActividadPrc(Motor Motor)
        {
            this.Motor = Motor;
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void Ejecutar()
        {
            using (ImportarTareaXActividadBD oTareaBD = new ImportarTareaXActividadBD(Motor))
            {
                oArchivo.Ejecutar("Tareas por Actividad", Campos =>
                {
                    string sTarea = Campos[1].Trim();
                    if (oTareaBD.ExisteTareaXActividad(sTarea))
                        throw new ApplicationException("La tarea " + sTarea + " ya existe");
                    oTareaBD.Insertar(decimal.Parse(Campos[0].Trim()), sTarea);
                });
            }
        }
    }
}
