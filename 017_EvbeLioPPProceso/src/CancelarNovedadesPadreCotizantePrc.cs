/*
 * Batch job that cancels, in each entity's own database, every contributing-parent novelty the
 * central list reports as started. It follows the same route as the pending-promissory-note job.
 * It resolves the entity connection centrally, builds an engine for it with the caller's user, and
 * calls Cancelar with the novelty code. Any failure is logged against that code so the loop
 * continues.
 */
namespace EvbeLio.PP.Proceso
{
    using System;
    using EVROLIN.HG.BD;
    using EvbeLio.FM.BD;
    using EvbeLio.FM.Modelo;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    public class CancelarNovedadesPadreCotizantePrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public CancelarNovedadesPadreCotizantePrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (var novedadBD = new NovedadBD(_motor))
            {
                // ListaNovedadesIniciadasPC is the only input that differs from the pending-note
                // job; each item is handled on its own.
                var listaNovedades = novedadBD.ListaNovedadesIniciadasPC();

                foreach (var novedad in listaNovedades)
                {
                    try
                    {
                        using (var validarMultientidadPrc = new ValidarMultientidadPrc(_motor))
                        {
                            Entidad_MH entidadConConexion =
                                validarMultientidadPrc.SeleccionarEntidad(novedad.CODENTIDAD);
                            Conexion_MH conexion =
                                validarMultientidadPrc.SeleccionarConexion(entidadConConexion.CODCONEXION);

                            string clave = "CLAVE_CIFRADO_PLACEHOLDER";
                            string user = conexion.USUARIOBD;
                            string newPassword = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                            string cadenaConexion = conexion.CADENACONEXION;
                            int tipo = Convert.ToInt32(conexion.TIPOBD);
                            int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);
                            // Certificate for the entity database, built from the decrypted
                            // password, its connection string, and the type and provider cast from
                            // their stored numbers to enums.
                            Certificado certificado = new Certificado(user, newPassword,
                                cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo,
                                conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                            Motor motor = new Motor(certificado);

                            // The entity engine runs under the calling engine's user rather than
                            // the connection's database user.
                            motor.Certificado.Usuario = _motor.Certificado.Usuario;

                            using (var padreCotizanteTFMBD = new PadreCotizanteBD(motor))
                            {
                                padreCotizanteTFMBD.Cancelar(novedad.CODNOVEDAD);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        // Errors go to the central NovedadBD opened above, keyed by the novelty
                        // code.
                        novedadBD.InsertarNovedadError(novedad.CODNOVEDAD, mensaje);
                    }
                }
            }
        }
    }
}
