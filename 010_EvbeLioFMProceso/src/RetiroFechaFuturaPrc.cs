/*
 * Runs as a continuous job over the novelties that NovedadesConRetiroFechaCumplida returns. Each
 * novelty is first sent through InteroperabilidadNovedad. A motor is then built from the novelty
 * entity's connection, and ActualizarNovedadBeneficiarioFutura writes state 2 and the current time
 * as disaffiliation date through it. A failure at either step ends that novelty's work; the
 * message is logged through the shared local NovedadBD and the loop continues with the next
 * novelty.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NovedadBD = EvbeLio.FM.BD.NovedadBD;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using EVROLIN.HG.BD;
using EvbeLio.SS.Modelo;



namespace EvbeLio.FM.Proceso
{
    public class RetiroFechaFuturaPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public RetiroFechaFuturaPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (NovedadBD _novedadBD = new NovedadBD(_motor))
            {
                List<Novedad_MFM> lista = _novedadBD.NovedadesConRetiroFechaCumplida();

                using (NovedadGalbedexPrc _novedadGalbedexPrc = new NovedadGalbedexPrc(_motor))
                {
                    foreach (Novedad_MFM novedad in lista)
                    {
                        try
                        {
                            // The job blocks until the async call ends; if it throws, the state
                            // update below never runs for this novelty.
                            Task.Run(async () =>
                            {
                                await _novedadGalbedexPrc.InteroperabilidadNovedad(novedad);
                            }).GetAwaiter().GetResult();

                            // FECHADESAFILIACION takes the moment this novelty is processed in the
                            // loop.
                            ActualizarNovedadBeneficiarioFutura_M modelo = new ActualizarNovedadBeneficiarioFutura_M
                            {
                                CODNOVEDAD = novedad.CODNOVEDAD,
                                CODESTADONOVEDAD = 2,
                                FECHADESAFILIACION = DateTime.Now
                            };

                            using (ValidarMultientidadPrc validarMultientidadPrc = new ValidarMultientidadPrc(_motor))
                            {
                                // Credentials come from the novelty entity's own connection row,
                                // with the password decrypted, so the update lands in that
                                // entity's database rather than through _motor.
                                PP.Modelo.Entidad_MH entidad = validarMultientidadPrc.SeleccionarEntidad(novedad.CODENTIDAD);
                                HG.Modelo.Conexion_MH conexion = validarMultientidadPrc.SeleccionarConexion(entidad.CODCONEXION);
                                string usuario = conexion.USUARIOBD;
                                string clave = conexion.CLAVEBD;
                                clave = SeguridadBD.Desencriptar(clave, "<clave-desencriptado-bd>");
                                string cadenaConexion = conexion.CADENACONEXION;
                                int enumTipoBD = Convert.ToInt32(conexion.TIPOBD);
                                int enumProveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                                Certificado certificado = new Certificado(usuario, clave, cadenaConexion, (EnumProveedorBD)enumProveedorBD, (EnumTipoBD)enumTipoBD, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, decimal.One);
                                Motor motorGalbedexExterno = new Motor(certificado);
                                // The running motor's user is carried onto the external motor.
                                motorGalbedexExterno.Certificado.Usuario = _motor.Certificado.Usuario;

                                using (NovedadBD novedadBD = new NovedadBD(motorGalbedexExterno))
                                {
                                    // This external NovedadBD is separate from _novedadBD and
                                    // lives only for this single update.
                                    novedadBD.ActualizarNovedadBeneficiarioFutura(modelo);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            // The error row is written through the local _novedadBD, not the
                            // entity's database, with the retirement job's prefix on the message.
                            _novedadBD.InsertarNovedadError(novedad.CODNOVEDAD, "Proceso Automático Retiro Fecha Futura: " + mensaje);
                        }
                    }
                }
            }
        }
    }
}
