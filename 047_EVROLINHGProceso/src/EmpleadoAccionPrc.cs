using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Acciones registradas por empleado (EMPLEADOACCION_TH, llave CODEMPLEADO + CODACCION), por ejemplo si ya vio o
    /// cerro el mensaje de donacion. Desde HumanoEL (bEsHumanoEl) el propio empleado registra su accion, sin permiso de objeto.
    /// </summary>
    public class EmpleadoAccionPrc : BasePrc
    {
        public bool bEsHumanoEl = false;

        public EmpleadoAccionPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Accion del empleado con ese codigo de accion; null si no la tiene.
        /// </summary>
        public EmpleadoAccion_MTH Seleccionar(EmpleadoAccion_MTH Modelo)
        {
            using (HGContexto contexto = new HGContexto(Motor))
            {
                return contexto.EmpleadoAccion_MTH.FirstOrDefault(x => x.CODEMPLEADO == Modelo.CODEMPLEADO && x.CODACCION == Modelo.CODACCION);
            }
        }

        /// <summary>
        /// Registra la accion; si el empleado ya tiene ese codigo de accion, la reemplaza (accion, descripcion y fecha).
        /// </summary>
        public void Insertar(EmpleadoAccion_MTH Modelo)
        {
            if (!bEsHumanoEl)
                Motor.Seguridad.Permiso("EmpleadoAccion", "I");
            using (HGContexto contexto = new HGContexto(Motor))
            {
                EmpleadoAccion_MTH existente = contexto.EmpleadoAccion_MTH.FirstOrDefault(x => x.CODEMPLEADO == Modelo.CODEMPLEADO && x.CODACCION == Modelo.CODACCION);
                if (existente == null)
                    contexto.EmpleadoAccion_MTH.Add(Modelo);
                else
                {
                    existente.ACCION = Modelo.ACCION;
                    existente.DESCRIPCION = Modelo.DESCRIPCION;
                    existente.FECHA = Modelo.FECHA;
                }
                contexto.SaveChanges();
            }
        }
    }
}
