/*
 * Batch job that turns each pending tariff change of a contributing parent into a periodic novelty
 * in the database of the entity it belongs to. The pending list is read through the central
 * engine. For every item, an engine for the entity's own database is built from its stored
 * connection, the employee's last vinculación is looked up there, and the novelty is created. A
 * failure in one item is recorded against that item in the central database, and the loop goes on
 * with the next.
 */
namespace EvbeLio.PP.Proceso
{
    using System;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.FM.BD;
    using EvbeLio.FM.Modelo;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PP.Modelo;
using NovPeriodica_MCL = EvbeLio.CL.Modelo.NovPeriodica_MCL;
    public class CambioDeTarifaMensualidadPagoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public CambioDeTarifaMensualidadPagoPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            using (var novedadBD = new NovedadBD(_motor))
            {
                var listaNovedades = novedadBD.ListaPadresCotizantesCambioTarifaUPC();

                foreach (var respuestaMensualidadPago in listaNovedades)
                {
                    try
                    {
                        using (var validarMultientidadPrc = new ValidarMultientidadPrc(_motor))
                        {
                            // Resolves the entity and then its connection record through the
                            // central engine. The stored password is decrypted with the key below,
                            // and the numeric type and provider columns are cast to their enums to
                            // build a certificate for the entity database.
                            Entidad_MH entidadConCertificado = validarMultientidadPrc.SeleccionarEntidad(respuestaMensualidadPago.CodEntidad);
                            Conexion_MH conexion = validarMultientidadPrc.SeleccionarConexion(entidadConCertificado.CODCONEXION);

                            string clave = "CLAVE_CIFRADO_PLACEHOLDER";
                            string user = conexion.USUARIOBD;
                            string newPassword = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                            string cadenaConexion = conexion.CADENACONEXION;
                            int tipo = Convert.ToInt32(conexion.TIPOBD);
                            int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);
                            Certificado certificado = new Certificado(user, newPassword, cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                            Motor motor = new Motor(certificado);
                            // The new engine takes the user of the calling engine rather than the
                            // connection's database user.
                            motor.Certificado.Usuario = _motor.Certificado.Usuario;

                            using (var validarMultientidad = new ValidarMultientidadPrc(motor))
                            {
                                var ultimaVinculacion = validarMultientidad.UltimaVinculacion(respuestaMensualidadPago.codEmpleado);

                                // The value comes from the item's ValorNuevo. Unlike the
                                // validity-change job, no FECHAINI is set here.
                                var novPeriodica = new NovPeriodica_MCL
                                {
                                    NUMVINCULACION = ultimaVinculacion.NUMVINCULACION,
                                    CODCONCEPTO = "PADRESUPC",
                                    FECHARADICACION = DateTime.Now,
                                    ESTADO = "R",
                                    DETORIGEN = 0,
                                    ORIGEN = 6,
                                    VALOR = respuestaMensualidadPago.ValorNuevo
                                };

                                using (var padreCotizante = new PadreCotizanteBD(motor))
                                {
                                    // The third argument is false here; the validity-change job
                                    // passes true for the same call.
                                    padreCotizante.CrearNovedadPeriodicaMensualidadPago(novPeriodica, respuestaMensualidadPago, false);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        // The message built from the exception is stored through the central
                        // NovedadBD, which stays open for the whole loop.
                        novedadBD.InsertarNovedadError(respuestaMensualidadPago.CodNovedad, mensaje);
                    }
                }
            }
        }
    }
}
