/*
 * Assigns the user responsible for a pensioner's payroll management and turns exception chains
 * into readable text. The assignment tries, in order, the user already on the pension, a user
 * supplied by the caller, the user on the linked leader pension, and finally a user found for a
 * role object built from the benefit type. Any newly chosen user is saved on the pension. Failures
 * are not thrown: their joined messages are stored on the pensioner and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.BD;
using FendaNo.BD.PP.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;

namespace FendaNo.Proceso.PP.TO
{
    public class PensionadoConsultaPrc : BasePrc
    {
        private PensionadoConsultaBD_TO _pensionadoConsultaBD;
        public PensionadoConsultaPrc(Motor motor) : base(motor)
        {
            _pensionadoConsultaBD = new PensionadoConsultaBD_TO(motor);
        }

        public string ActualizarUsuarioAsignado(decimal numVinculacion, string usuarioAsignado = null)
        {
            try
            {
                var pensionado = _pensionadoConsultaBD.SeleccionarPensionado(numVinculacion);
                // The pension is looked up only when the pensioner exists; a null pension code is
                // sent as 0.
                var pension = pensionado == null ? null : _pensionadoConsultaBD.SeleccionarPension(pensionado.CODPENSION.GetValueOrDefault());
                if (pensionado == null || pension == null)
                    throw new ApplicationException($"No fue posible cargar la información del pensionado con vinculación {numVinculacion}");


                // Verificamos si el pensionado tiene ya un usuario asignado
                if (!string.IsNullOrWhiteSpace(pension.USUARIOASIGNADO))
                    return pension.USUARIOASIGNADO;

                // Si no debemos asignar el mismo usuario que le fue asignado a ese pensionado en el SAP
                if (!string.IsNullOrWhiteSpace(usuarioAsignado))
                {
                    _pensionadoConsultaBD.ActualizarUsuarioAsignado(pension.CODPENSION, usuarioAsignado);
                    return usuarioAsignado;
                }

                string userAsignado = null;
                // Taken only when the pension links to a leader. If the leader is missing or has
                // no user, the role-based search below runs instead.
                if (pension.ENLACEPRINCIPAL != null)
                {
                    // Verificamos si la pension líder tiene usuario asignado
                    var pensionPrincipal = _pensionadoConsultaBD.SeleccionarPensionXIdentificador(pension.ENLACEPRINCIPAL.Value);
                    userAsignado = pensionPrincipal?.USUARIOASIGNADO;
                    if (!string.IsNullOrWhiteSpace(userAsignado))
                    {
                        // Asignamos el mismo usuario de la pensión líder
                        _pensionadoConsultaBD.ActualizarUsuarioAsignado(pension.CODPENSION, userAsignado);
                        return userAsignado;
                    }
                }

                // The role object includes the benefit type code; for example, type 3 gives
                // GestionNomPensionado-3.
                string objeto = $"GestionNomPensionado-{pension.CODTIPOPRESTACION}";
                string permiso = EnumPermisoObjeto_MC.U.ToString();
                userAsignado = _pensionadoConsultaBD.BuscarUsuarioAsignar(objeto, permiso);
                if (string.IsNullOrWhiteSpace(userAsignado))
                    throw new ApplicationException($"Error asignando usuario a la gestión de nómina de un pensionado. No existen usuarios asignados al rol objeto {objeto}.");

                _pensionadoConsultaBD.ActualizarUsuarioAsignado(pension.CODPENSION, userAsignado);
                return userAsignado;
            }
            catch (Exception ex)
            {
                // Every failure ends here, including the exceptions thrown above. The message
                // chain is saved as the pensioner's last error, and null tells the caller that no
                // user was assigned.
                string mensaje = ObtenerCadenaMensajeException(ex);
                PensionadoPrc pensionadoPrc = new PensionadoPrc(Motor);
                pensionadoPrc.ActualizarUltimoErrorPensionado(numVinculacion, mensaje);
                return null;
            }
        }

        public string ObtenerCadenaMensajeException(Exception exception)
        {
            var mensajes = ObtenerListaMensajeException(exception);
            // Trailing dots are removed before joining with a dot and a space, so Fallo. and
            // Timeout. become Fallo. Timeout with no final dot.
            return string.Join(". ", mensajes.Select(x => x.TrimEnd('.')));
        }

        public static List<string> ObtenerListaMensajeException(Exception exception)
        {
            List<string> mensajes = new List<string>();
            var innerException = exception;
            // Follows only the InnerException chain, outermost message first; a null exception
            // yields an empty list and so an empty joined string.
            while (innerException != null)
            {
                mensajes.Add(innerException.Message);
                innerException = innerException.InnerException;
            }

            return mensajes;
        }
    }
}
