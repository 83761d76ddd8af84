/*
 * Batch job that, for each pending validity change of a contributing parent, creates a periodic
 * novelty in the entity's own database, starting at the employee's last vinculación. Items are
 * read through the central engine, and each one gets an engine built from its entity's stored
 * connection. Any failure is written back against that item's novelty code before moving on, so
 * one bad item does not stop the rest.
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

    public class CambioVigenciaMensualidadPagoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public CambioVigenciaMensualidadPagoPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            using (var novedadBD = new NovedadBD(_motor))
            {
                var listaNovedades = novedadBD.ListaPadresCotizantesCambioVigenciaUPC();

                foreach (var respuestaMensualidadPago in listaNovedades)
                {
                    try
                    {
                        using (var validarMultientidadPrc = new ValidarMultientidadPrc(_motor))
                        {
                            // The entity and its connection are looked up through the central
                            // engine; a new ValidarMultientidadPrc is created for every item.
                            Entidad_MH entidadConCertificado = validarMultientidadPrc.SeleccionarEntidad(respuestaMensualidadPago.CodEntidad);
                            Conexion_MH conexion = validarMultientidadPrc.SeleccionarConexion(entidadConCertificado.CODCONEXION);

                            string clave = "CLAVE_CIFRADO_PLACEHOLDER";
                            string user = conexion.USUARIOBD;
                            string newPassword = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                            string cadenaConexion = conexion.CADENACONEXION;
                            int tipo = Convert.ToInt32(conexion.TIPOBD);
                            int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);
                            // The decrypted password, the connection string, and the enum-cast
                            // type and provider form the certificate of an engine bound to the
                            // entity database, which then carries the caller's user.
                            Certificado certificado = new Certificado(user, newPassword, cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                            Motor motor = new Motor(certificado);
                            motor.Certificado.Usuario = _motor.Certificado.Usuario;

                            using (var validarMultientidad = new ValidarMultientidadPrc(motor))
                            {
                                var ultimaVinculacion = validarMultientidad.UltimaVinculacion(respuestaMensualidadPago.codEmpleado);

                                // FECHAINI copies the start date of the last vinculación. The
                                // value, concept PADRESUPC, state "R" and origin 6 match the
                                // tariff-change job.
                                var novPeriodica = new NovPeriodica_MCL
                                {
                                    NUMVINCULACION = ultimaVinculacion.NUMVINCULACION,
                                    FECHAINI = ultimaVinculacion.FECHAINI,
                                    CODCONCEPTO = "PADRESUPC",
                                    FECHARADICACION = DateTime.Now,
                                    ESTADO = "R",
                                    DETORIGEN = 0,
                                    ORIGEN = 6,
                                    VALOR = respuestaMensualidadPago.ValorNuevo
                                };
                                using (var padreCotizante = new PadreCotizanteBD(motor))
                                {
                                    // Passes true as the third argument, where the tariff-change
                                    // job passes false.
                                    padreCotizante.CrearNovedadPeriodicaMensualidadPago(novPeriodica, respuestaMensualidadPago, true);
                                }
                            }   
                        }
                    }
                    catch (Exception ex)
                    {
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        // The error is stored through the central engine, not the entity one,
                        // keyed by the item's novelty code.
                        novedadBD.InsertarNovedadError(respuestaMensualidadPago.CodNovedad, mensaje);
                    }
                }
            }
        }
    }
}
