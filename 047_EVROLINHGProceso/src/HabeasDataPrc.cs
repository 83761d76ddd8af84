/*
 * Writes log entries of an employee code, a functionality and a reference through one
 * HabeasDataBD, which is kept for the object's lifetime and disposed with it; after Dispose the
 * field is null.
 */
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    public class HabeasDataPrc : BasePrc
    {
        private HabeasDataBD _habeasDataBD;
        public HabeasDataPrc(Motor MotorBD) : base(MotorBD)
        {
            _habeasDataBD = new HabeasDataBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _habeasDataBD.Dispose();
            }
            _habeasDataBD = null;
            base.Dispose(disposing);
        }

        public void InsertarLog(decimal codEmpleado, string funcionalidad, string referencia)
        {
            _habeasDataBD.InsertarLog(codEmpleado, funcionalidad, referencia);
        }
    }
}
