/*
 * Looks up pension and pensioner records by key and changes which user a pension is assigned to.
 * The constructor takes its contexts from the motor. Each lookup returns the first matching
 * record, or null if none matches. The update loads the pension through the same context, sets the
 * user and then saves.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.PP.TO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FendaNo.BD.PP.TO
{
    public partial class PensionadoConsultaBD_TO : BaseBD
    {
        private Contexto.TO.NominaPensionadoContexto_TO _contexto;
        private Contexto.TO.FMContexto_TO _fmContexto;
        public PensionadoConsultaBD_TO(Motor motor):base(motor)
        {
            _contexto = motor.NominaPensionadoContexto_TO;
            _fmContexto = motor.FMContexto_TO;
        }

        public Pension_MPP_TO SeleccionarPension(decimal codPension)
        {
            // If several pensions share the code, only the first match is returned.
            return _contexto.Pension_MPP.FirstOrDefault(x => x.CODPENSION == codPension);
        }

        public Pension_MPP_TO SeleccionarPensionXIdentificador(decimal identificador)
        {
            return _contexto.Pension_MPP.FirstOrDefault(x => x.IDENTIFICADOR == identificador);
        }

        public Pensionado_MPP_TO SeleccionarPensionado(decimal numVinculacion)
        {
            return _contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
        }

        public void ActualizarUsuarioAsignado(decimal codPension, string usuarioAsig)
        {
            // An unknown code gives null here, so the assignment below throws before SaveChanges
            // runs.
            Pension_MPP_TO pension = _contexto.Pension_MPP.FirstOrDefault(x => x.CODPENSION == codPension);
            pension.USUARIOASIGNADO = usuarioAsig;
            this._contexto.SaveChanges();
        }
    }
}
