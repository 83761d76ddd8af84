/*
 * Base for process classes that may need a separate database connection to the general schema.
 * MotorGeneral resolves that connection from configuration on first use and caches it, and
 * CargarListaPEGeneral reads lists through it. When the general schema isn't configured, the
 * current motor is reused instead.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using FendaNo.Modelo.PE;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.PE.Proceso
{
    public class PrestacionBasePrc : BasePrc
    {
        /// <summary>
        /// Cache for MotorGeneral. It may be the same object as this.Motor, and Dispose only clears
        /// the reference.
        /// </summary>
        private Motor _motorGeneral;

        /// <summary>
        /// Motor General
        /// </summary>
        protected Motor MotorGeneral
        {
            get
            {
                // Resolved once per instance. A throw before the motor is assigned leaves the
                // cache null, so the next access tries again.
                if (_motorGeneral == null)
                {
                    try
                    {
                        string preecoUsaGen = this.Motor.LeerConfiguracion2("PREECO_USAGEN", "N");
                        string conexionGen = this.Motor.LeerConfiguracion2("CONEXION_GEN", "");
                        // A separate motor is built only when PREECO_USAGEN is S and CONEXION_GEN
                        // names a connection; otherwise the current motor is used.
                        if (preecoUsaGen == "S" && !string.IsNullOrWhiteSpace(conexionGen))
                        {
                            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
                            {
                                Conexion_MH conexion = prestacionEconomicaPrc.SeleccionarConexion(conexionGen);
                                string usuario = conexion.USUARIOBD;
                                // The stored database password is decrypted before it goes into
                                // the certificate.
                                string pass = SeguridadBD.Desencriptar(conexion.CLAVEBD, "<CLAVE_DESENCRIPTACION>");

                                string cadenaConexion = conexion.CADENACONEXION;
                                int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                                int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                                // Connection data comes from the stored record, while the entity
                                // and IPs come from the current certificate. The current user name
                                // is then set on the new certificate.
                                Certificado certificadoGen = new Certificado(usuario, pass, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, this.Motor.Certificado.Entidad, this.Motor.Certificado.UsuarioIP, this.Motor.Certificado.UsuarioIPSalida, string.Empty, 1);
                                _motorGeneral = new Motor(certificadoGen);
                                _motorGeneral.Certificado.Usuario = this.Motor.Certificado.Usuario;
                            }
                        }
                        else
                            _motorGeneral = this.Motor;
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a missing connection record, is rethrown as one
                        // ApplicationException carrying the inner message text.
                        string exTexto = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        throw new ApplicationException("Error conectando al esquema general. " + exTexto);
                    }
                }
                return _motorGeneral;
            }
        }


        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="motor"></param>
        public PrestacionBasePrc(Motor motor)
            : base(motor)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            _motorGeneral = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Obtener una lista configurada en el esquema general
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> CargarListaPEGeneral<T>() where T : class
        {
            // Lists come from the general schema whenever it is configured, and from the current
            // connection otherwise.
            using (PEListaPrc PEListaPrc = new PEListaPrc(this.MotorGeneral))
            {
                return PEListaPrc.ObtenerLista<T>();
            }
        }
    }
}
