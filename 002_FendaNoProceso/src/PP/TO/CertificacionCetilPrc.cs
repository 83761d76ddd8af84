using FendaNo.BD;
using FendaNo.BD.PP.TO;
using FendaNo.Modelo.PP.TO;

namespace FendaNo.Proceso.PP.TO
{
    /// <summary>
    /// Historia CETIL del empleado que ValidacionInformacionCertificacionPrc pide (EvbeLio.PP.Proceso.CertificacionCetilPrc
    /// del lado EvbeLio): la historia laboral leída de la base por CertificacionCetilBD_TO, sin llamar al servicio.
    /// </summary>
    public class CertificacionCetilPrc : BasePrc
    {
        private readonly CertificacionCetilBD_TO _certificacionCetilBD;

        public CertificacionCetilPrc(Motor motor) : base(motor)
        {
            _certificacionCetilBD = new CertificacionCetilBD_TO(motor);
        }

        public CetilHistorias_M_TO ConsultarHistoriaCetil(decimal codEmpleado)
        {
            var result = new CetilHistorias_M_TO();
            result.HistorialLaboral = _certificacionCetilBD.ConsultarHistoriaLaboralCetil(codEmpleado);
            return result;
        }
    }
}
