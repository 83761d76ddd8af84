using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// Verificaciones de un estudio del empleado (AcademicaVerificacion_TPP): AcademicaFltUC las borra con el estudio.
    /// </summary>
    public class AcademicaVerificacionBD : BaseBD
    {
        private IDbCommand dcDel;
        private IDbConnection cnBD;

        // Constructor
        public AcademicaVerificacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcDel = Motor.CrearCommand(cnBD);
            dcDel.CommandText = "Delete from AcademicaVerificacion_TPP where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") +
                " and Consecutivo=" + Motor.CrearParam(dcDel, "Consecutivo");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcDel.Dispose();
            }
            cnBD = null;
            dcDel = null;
            base.Dispose(disposing);
        }

        public void Borrar(decimal CodEmpleado, decimal Consecutivo)
        {
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "Consecutivo", Consecutivo);
            Motor.EjecutarNoQuery(dcDel);
        }
    }
}
