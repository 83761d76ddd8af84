using System.Data;
using EVROLIN.HG.BD;

namespace EVROLIN.NTS.BD
{
    /// <summary>
    /// The states that a request may move to from its current one (SolicitudEstadoFlujo_TH, read
    /// as the screen's own query of the origin state reads it), for the new-state list of each row.
    /// </summary>
    public class NuevoEstadoLsSel : BaseBD
    {
        private readonly decimal codSolicitud;
        private readonly DataTable dtDatos = new DataTable("ListaSel");

        public NuevoEstadoLsSel(Motor MotorBD, decimal CodSolicitud) : base(MotorBD)
        {
            codSolicitud = CodSolicitud;
        }

        public void CargarDatos()
        {
            using (IDbConnection cn = Motor.CrearConnection())
            using (IDbCommand cm = Motor.CrearCommand(cn))
            {
                cm.CommandText = "Select se.CodSolicitudEstado Codigo, se.SolicitudEstado Descripcion from Solicitud_TH s, SolicitudEstadoFlujo_TH sef, SolicitudEstado_TH se " +
                                 " where sef.CodSolicitudEstadoOrigen = s.CodSolicitudEstado and se.CodSolicitudEstado = sef.CodSolicitudEstadoDestino " +
                                 " and s.CodSolicitud = " + Motor.CrearParam(cm, "CodSolicitud", codSolicitud) + " Order by 2";
                Motor.CargarDatos(dtDatos, cm);
            }
        }

        public DataTable DataSource { get { return dtDatos; } }
        public string DataTextField { get { return "Descripcion"; } }
        public string DataValueField { get { return "Codigo"; } }
    }
}
