/*
 * Passes the last error message for a numVinculacion value to PensionadoBD_TO, which is built on
 * the same Motor as the base class.
 */
using FendaNo.BD;
using FendaNo.BD.PP.TO;

namespace FendaNo.Proceso.PP.TO
{
    public class PensionadoPrc : BasePrc
    {
        private readonly PensionadoBD_TO _bdPensionado;

        public PensionadoPrc(Motor MotorBD) : base(MotorBD)
        {
            _bdPensionado = new PensionadoBD_TO(MotorBD);
        }

        public void ActualizarUltimoErrorPensionado(decimal numVinculacion, string mensaje)
        {
            _bdPensionado.ActualizarUltimoErrorPensionado(numVinculacion, mensaje);
        }
    }
}
