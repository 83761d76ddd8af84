using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.BD.Contexto;
using System.Data.Entity;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public partial class AuxiliosBD : BaseBD
    {
        #region Usuarios Reparto
        public string ObtenerUsuarioReparto(string accionObjeto, decimal codAuxilioAsignacion, decimal codEstadoPrestacion, DateTime fechaDia, decimal limite)
        {
            List<string> usuarios = new List<string>();
            List<decimal> tipoUsuarioSED = new List<decimal>() { (decimal)AuxilioAsignacionEnum.ValidacionDocumentos.Id, (decimal)AuxilioAsignacionEnum.Sustanciacion.Id };
            List<decimal> tipoUsuarioGALBEDEX = new List<decimal>() { (decimal)AuxilioAsignacionEnum.ValidacionLiquidacion.Id };
            if (tipoUsuarioSED.Contains(codAuxilioAsignacion))
                usuarios = ObtenerUsuariosSED(accionObjeto);
            else if (tipoUsuarioGALBEDEX.Contains(codAuxilioAsignacion))
                usuarios = ObtenerUsuariosGalbedex(accionObjeto);

            // Also reached when codAuxilioAsignacion is in neither list. Throwing here keeps the
            // lists below non-empty.
            if (usuarios.Count() == 0)
                throw new ApplicationException(PrestacionBD.ObtenerMensaje(Motor, "PENOUSUROL", ""));

            var query = from a in _contexto.Auxilio_MPE
                        join aad in _contexto.AuxilioAsignacionDet_MPE on new { a.CODPRESTACION, a.CODESTADOPRESTACION } equals new { aad.CODPRESTACION, aad.CODESTADOPRESTACION }
                        where usuarios.Contains(aad.USUARIO)
                        && aad.CODAUXILIOASIGNACION == codAuxilioAsignacion
                        && aad.FECHA.Year == fechaDia.Year && aad.FECHA.Month == fechaDia.Month && aad.FECHA.Day == fechaDia.Day
                        select aad;
            // The query has not run yet. It is handed unexecuted to UsuarioAsignado once per user.
            var usuariosAsignados = usuarios.Select(ter => new AuxiliosBD().UsuarioAsignado(query, ter)).ToList();
            var fil_usuariosAsignados = usuariosAsignados.Where(usuarioAsi => usuarioAsi.CantidadDia < limite).ToList();
            if (fil_usuariosAsignados.Count() > 0)
            {
                // At least one user is under the limit, so pick among those only, with the lowest
                // CantidadEstado first and ties broken by CantidadDia.
                return usuariosAsignados.Where(x => x.CantidadDia < limite).OrderBy(x => x.CantidadEstado).ThenBy(x => x.CantidadDia).FirstOrDefault().Usuario;
            }
            else
            {
                // Everyone is at or over the limit, so the case still goes out, to the user with
                // the lowest day count.
                return usuariosAsignados.OrderBy(x => x.CantidadDia).ThenBy(x => x.CantidadEstado).FirstOrDefault().Usuario;
            }
        }

        public List<string> ObtenerUsuariosGalbedex(string accion)
        {
            var query = from u in _contexto.Usuario_MFM
                        join ru in _contexto.RolUsuario_MFM on u.USUARIO equals ru.USUARIO
                        where u.INACTIVO.Equals("N")
                        && ru.ROL == accion
                        select u.USUARIO;

            return query.ToList();
        }
        #endregion

        public bool ValidarUsuarioActivo(string usuarioActual)
        {
            return _contexto.Usuario_MH.Any(x => x.INACTIVO.Equals("N") && x.USUARIO.Equals(usuarioActual));
        }

        public decimal ObtenerActualCodProcesoPrestacion(decimal codPrestacion)
        {
            var arg = new
            {
                codPrestacion = codPrestacion
            };

            // Max over no rows for this benefit throws instead of returning a default.
            return _contexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION.Equals(arg.codPrestacion)).Max(x => x.CODPROCESOPRESTACION);
        }

        public ProcesoPrestacionAuxilio_MPE ObtenerActualProcesoPrestacion(decimal codPrestacion)
        {
            var arg = new
            {
                codPrestacion = codPrestacion
            };

            // Returns null when the benefit has no process rows.
            return _contexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION.Equals(arg.codPrestacion)).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
        }
    }
}
