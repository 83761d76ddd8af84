/*
 * Records the last error against a pensioner found by NUMVINCULACION, saving only when such a
 * pensioner exists.
 */
using System.Linq;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;
using FendaNo.BD.Contexto.TO;

namespace FendaNo.BD.PP.TO
{
    public class PensionadoBD_TO : BaseBD
    {
        private readonly PensionContexto_TO _contexto;

        public PensionadoBD_TO(Motor MotorBD) : base(MotorBD)
        {
            _contexto = Motor.PensionContexto_TO;
        }

        public void ActualizarUltimoErrorPensionado(decimal numVinculacion, string error)
        {
            Pensionado_MPP_TO resultado = _contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);

            // An unknown NUMVINCULACION leaves the database unchanged and reports nothing to the
            // caller.
            if (resultado != null)
            {
                resultado.ULTIMOERROR = error;

                _contexto.SaveChanges();
            }
        }
    }
}
