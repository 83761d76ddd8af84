using EVROLIN.HG.BD;
using EvbeLio.Rpt.Proceso;

namespace EvbeLio.SO.Proceso
{
    /// <summary>
    /// Importación de el plan de seguridad y salud en el trabajo desde un archivo cargado, para ImportarDatosFltUC: cada línea va, campo a campo y en el orden del
    /// archivo, como una fila de la tabla de la opción elegida (PlanSegSalTrabajoXEmp_TSO, PlanSegSalTrabajoXMet_TSO, PlanSegSalTrabajo_TSO).
    /// </summary>
    public class ImportarPlanSSTPrc
    {
        private ImportarArchivoPlano oArchivo;

        public ImportarPlanSSTPrc(Motor Motor)
        {
            oArchivo = new ImportarArchivoPlano(Motor);
        }

        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            oArchivo.Inicializar(CodArchivo, Separador, Peticion, Accion);
        }

        public void EjecutarBase()
        {
            oArchivo.Ejecutar("SST - Base", Campos => oArchivo.Insertar("PlanSegSalTrabajo_TSO", Campos));
        }

        public void EjecutarEmpleado()
        {
            oArchivo.Ejecutar("SST - Empleado", Campos => oArchivo.Insertar("PlanSegSalTrabajoXEmp_TSO", Campos));
        }

        public void EjecutarMeta()
        {
            oArchivo.Ejecutar("SST - Meta", Campos => oArchivo.Insertar("PlanSegSalTrabajoXMet_TSO", Campos));
        }
    }
}
