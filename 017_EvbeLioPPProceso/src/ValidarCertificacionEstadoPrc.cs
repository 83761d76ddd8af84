using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System;
using System.Linq;
using Certificacion_MPP = FendaNo.Modelo.PE.Certificacion_MPP;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Clase encargada de validar si se encuentra certificaciones que se deban activar en el paso de Certificacion de funcionalidad
    /// </summary>
    public class ValidarCertificacionEstadoPrc : IProcesoContinuo
    {
        /// <summary>
        /// Clase Motor encargada de gestionar las conexiones a bases de datos.
        /// </summary>
        private readonly Motor _motor;

        public ValidarCertificacionEstadoPrc(Motor motor)
        {
            this._motor = motor;
        }

        /// <summary>
        /// Metodo principal encargado de realizar la activacion del tramite
        /// </summary>
        public void Ejecutar()
        {
            // All three helpers share the same Motor.
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(_motor))
            using (CertificacionBD certificacionBD = new CertificacionBD(_motor))
            using (ProcesoCertificacionBD procesoCertificacionBD = new ProcesoCertificacionBD(_motor))
            {
                // Only disabled certifications are processed.
                var certificaciones = certificacionBD.SeleccionarCertificacionEstadoLista((Decimal)EnumEstadoCertificacion.Deshabilitada);
                foreach (var item in certificaciones) // Validar que la certificacion tenga el paso previo
                {
                    try
                    {
                        var pasosCert = procesoCertificacionBD.SeleccionarProcesoCertificacion(item.CODCERTIFICACION);
                        // A null or empty step list is thrown here, caught below and stored as the
                        // certification's last error, and the loop moves on.
                        if (pasosCert == null || !pasosCert.Any()) throw new ApplicationException($"No se pudo cargar el proceso del certificado {item.CODCERTIFICACION}");

                        // The last step is the one with the highest code. For codes 3, 7 and 5 it
                        // is 7.
                        var ultimoPaso = pasosCert.OrderBy(x => x.CODPROCESOCERTIFICACION).LastOrDefault();

                        var certificacion = new Certificacion_MPP()
                        {
                            CODCERTIFICACION = item.CODCERTIFICACION,
                            CODESTADOCERTIFICACION = item.CODESTADOCERTIFICACION
                        };

                        certificacionPrc.TransaccionSiguientePaso(certificacion, ultimoPaso.CODPROCESOCERTIFICACION, EnumEstadoPasoCert.Habilitable, false);

                        // Reloads the certification to learn its entity. The notice is sent
                        // through a Motor obtained for that entity.
                        var cert = certificacionBD.Seleccionar(item.CODCERTIFICACION, null);
                        var motorEntidad = UtilHGPrc.ObtenerMotor(_motor, cert.CODENTIDAD);

                        // The mail is sent after the step change. A mail failure is stored as the
                        // last error, and the step change is not undone here.
                        using (CertificacionPrc certificacionPrcEntidad = new CertificacionPrc(motorEntidad))
                        {
                            //Enviar correo de notifiación a la entidad.
                            certificacionPrcEntidad.EnviarCorreo(item.CODCERTIFICACION, "PPCERCIESOL");

                        }
                    }
                    catch (Exception e)
                    {
                        var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(e);
                        certificacionPrc.ActualizarUltimoError(item.CODCERTIFICACION, mensaje);
                    }
                }
            }
        }
    }
}
