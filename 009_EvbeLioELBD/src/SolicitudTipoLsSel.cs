/*
 * Lists distinct request types joined to SolicitudEstado_TH, so only types having at least one
 * state appear.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
    public class SolicitudTipoLsSel : LsSel
    {
        public SolicitudTipoLsSel(Motor MotorBD) :
               base(MotorBD, "SolicitudTipo_TH st, SolicitudEstado_TH  se", "distinct(st.codsolicitudtipo)", "st.SolicitudTipo", false)
        {
            Condicion = " st.codsolicitudtipo = se.codSolicitudTipo";
        }
    }
}
