using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.GE.BD;

namespace EvbeLio.GE.Proceso
{
    /// <summary>
    /// Estudios del empleado (055 AcademicaUC los elimina).
    /// </summary>
    public class AcademicaPrc : BasePrc
    {
        public AcademicaPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// Borra el estudio con sus verificaciones, como AcademicaFltUC.
        /// </summary>
        public void Eliminar(decimal CodEmpleado, decimal Consecutivo)
        {
            using (var academicaBD = new AcademicaBD(Motor))
            {
                academicaBD.Borrar(CodEmpleado, Consecutivo);
                using (var academicaVerificacionBD = new AcademicaVerificacionBD(Motor))
                    academicaVerificacionBD.Borrar(CodEmpleado, Consecutivo);
            }
        }
    }
}
