/*
 * Records and moves requests through their states by forwarding each call to a new
 * GestionarSolicitudBD, which is disposed right after. It covers the log entry for a state change,
 * the state and notes update, and the assigned user. It also covers the role lookups used to
 * choose who handles the next state.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.Proceso
{
    public class GestionarSolicitudPrc : BasePrc
    {
        public GestionarSolicitudPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        public void InsertarSolicitudBitacora(Decimal CodSolicitud, Decimal SecuenciaSolicitudBitacora, DateTime FechaHoraSolicitudBitacora, Decimal CodSolicitudEstadoOrigen, Decimal CodSolicitudEstadoDestino, String UsuarioOrigen, String Observaciones)
        {
            using (var DB = new GestionarSolicitudBD(Motor))
            {
                DB.InsertarSolicitudBitacora(CodSolicitud, SecuenciaSolicitudBitacora, FechaHoraSolicitudBitacora, CodSolicitudEstadoOrigen, CodSolicitudEstadoDestino, UsuarioOrigen, Observaciones);
            }
        }
        /// <summary>
        /// Observaciones is typed as object, so a DBNull value can reach the data layer unchanged.
        /// </summary>
        public void ActualizarEstadoObservaciones(Decimal CodSolicitud, Decimal CodSolicitudEstado, Object Observaciones)
        {
            using (var DB = new GestionarSolicitudBD(Motor))
            {
                DB.ActualizarEstadoObservaciones(CodSolicitud, CodSolicitudEstado, Observaciones);
            }
        }
        public void ActualizarUsuario(Decimal CodSolicitud, String Usuario)
        {
            using (var DB = new GestionarSolicitudBD(Motor))
            {
                DB.ActualizarUsuario(CodSolicitud, Usuario);
            }
        }
        public string TieneRolSiguienteEstado(string Usuario, string Rol)
        {
            using (var DB = new GestionarSolicitudBD(Motor))
            {
                return DB.TieneRolSiguienteEstado(Usuario, Rol);
            }
        }
        public string RolSiguienteEstado(decimal CodSolicitud, decimal CodSolicitudEstadoDestino)
        {
            using (var DB = new GestionarSolicitudBD(Motor))
            {
                // The third argument is fixed to "humano" here and in UsuarioMenorCarga, so
                // callers cannot pass a different value.
                return DB.RolSiguienteEstado(CodSolicitud, CodSolicitudEstadoDestino, "humano");
            }
        }
        public string UsuarioMenorCarga(string Rol)
        {
            using (var DB = new GestionarSolicitudBD(Motor))
            {
                // Returns whichever user the data layer picks for the role; the selection itself
                // happens there.
                return DB.UsuarioMenorCarga(Rol, "humano");
            }
        }
    }
}
