/*
 * Lists request types from SolicitudTipo_TH by code and name, with AgregarItemTodo taken from the
 * constructor.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
    public class SolicitudTipoFltLsSel : LsSel
    {
        public SolicitudTipoFltLsSel(Motor MotorBD, bool AgregarItemTodo) :
               base(MotorBD, "SolicitudTipo_TH", "CodSolicitudTipo", "SolicitudTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
