/*
 * Records a new request by forwarding every field to SolicitudBD.Insertar on a fresh BD object,
 * not on the public bdSolicitud; the caller supplies the request code and initial state.
 */
using System;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL.Proceso
{
    public class SolicitudPrc : BasePrc
    {
        public SolicitudBD bdSolicitud;
        public SolicitudPrc(Motor Motor) : base(Motor) { bdSolicitud = new SolicitudBD(Motor); }

        public void Insertar(decimal CodSolicitud, decimal CodSolicitudTipo, decimal CodEmpleado, decimal NumVinculacion, DateTime FechaHoraSolicitud, String Usuario, String Archivo, decimal CodSolicitudEstado)
        {
            using (var SolicitudBD = new SolicitudBD(Motor))
            {
                SolicitudBD.Insertar(CodSolicitud, CodSolicitudTipo, CodEmpleado, NumVinculacion, FechaHoraSolicitud, Usuario, Archivo, CodSolicitudEstado);
            }
        }
    }
}
