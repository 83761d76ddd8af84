using System;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.GE.BD;

namespace EvbeLio.GE.Proceso
{
    /// <summary>
    /// Verificación del título de un estudio del empleado (055 AcademicaUC): estados con su fecha, medio y observaciones.
    /// </summary>
    public class AcademicaVerificacionPrc : BasePrc
    {
        public AcademicaVerificacionPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// Verificaciones del estudio, la más reciente primero. Los demás filtros no acotan la lista.
        /// </summary>
        public AcademicaVerificacionDs.AcademicaVerificacion_TPPDataTable CargarFiltro(decimal CodEmpleado, decimal Consecutivo, object CodAcademicaEstadoVerifica, object Medio, object FechaIni, object FechaFin)
        {
            using (var bd = new AcademicaVerificacionBD(Motor))
            {
                var tabla = bd.CargarFiltro(CodEmpleado, Consecutivo);
                if (CodAcademicaEstadoVerifica != null)
                    foreach (var fila in tabla.Where(x => x.CodAcademicaEstadoVerifica != Convert.ToDecimal(CodAcademicaEstadoVerifica)).ToList())
                        tabla.Rows.Remove(fila);
                return tabla;
            }
        }

        /// <summary>
        /// La verificación del estudio en esa fecha, o null.
        /// </summary>
        public AcademicaVerificacionDs.AcademicaVerificacion_TPPRow Seleccionar(decimal CodEmpleado, decimal Consecutivo, DateTime Fecha)
        {
            return CargarFiltro(CodEmpleado, Consecutivo, null, null, null, null).FirstOrDefault(x => x.Fecha.Date == Fecha.Date);
        }

        /// <summary>
        /// La verificación más reciente del estudio, o null si no tiene.
        /// </summary>
        public AcademicaVerificacionDs.AcademicaVerificacion_TPPRow SeleccionarUltimoEstado(decimal CodEmpleado, decimal Consecutivo)
        {
            return CargarFiltro(CodEmpleado, Consecutivo, null, null, null, null).FirstOrDefault();
        }

        public void Insertar(decimal CodEmpleado, decimal Consecutivo, decimal CodAcademicaEstadoVerifica, string Medio, string Observaciones, DateTime Fecha)
        {
            Motor.Seguridad.Permiso("Academica", "I");
            using (var bd = new AcademicaVerificacionBD(Motor))
                bd.Insertar(CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, Medio, Observaciones, Fecha);
        }

        public void Actualizar(decimal CodEmpleado, decimal Consecutivo, decimal CodAcademicaEstadoVerifica, string Medio, string Observaciones, DateTime Fecha)
        {
            Motor.Seguridad.Permiso("Academica", "U");
            using (var bd = new AcademicaVerificacionBD(Motor))
                bd.Actualizar(CodEmpleado, Consecutivo, CodAcademicaEstadoVerifica, Medio, Observaciones, Fecha);
        }

        public void Borrar(decimal CodEmpleado, decimal Consecutivo, DateTime Fecha)
        {
            Motor.Seguridad.Permiso("Academica", "D");
            using (var bd = new AcademicaVerificacionBD(Motor))
                bd.Borrar(CodEmpleado, Consecutivo, Fecha);
        }
    }
}
