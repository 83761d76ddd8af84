/*
 * Reads an employee's labour and salary history from the certification context that the Motor
 * supplies. Each method filters one table by employee code and returns the matches as a list.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.PP.TO;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PP.TO
{
    public class CertificacionCetilBD_TO : BaseBD
    {
        private BDContextoCertificacion_TO _contexto;
        public CertificacionCetilBD_TO(Motor MotorBD) : base(MotorBD)
        {
            _contexto = MotorBD.BDContextoCertificacion_TO;
        }

        public List<CetilHistoriaLaboral_MPP_TO> ConsultarHistoriaLaboralCetil(decimal codEmpleado)
        {
            // Returns an empty list, not null, when the employee has no rows.
            return _contexto.CetilHistoriaLaboral_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }
        public List<CetilHistoriaSalarial_MPP_TO> ConsultarHistoriaSalarialCetil(decimal codEmpleado)
        {
            return _contexto.CetilHistoriaSalarial_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }


    }
}
