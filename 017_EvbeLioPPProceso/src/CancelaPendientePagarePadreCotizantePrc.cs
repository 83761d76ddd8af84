/*
 * Batch job that cancels, in each entity's own database, every novelty the central list marks as
 * pending a promissory note for a contributing parent. For each item, the entity's connection is
 * resolved centrally and an engine is built for that database with the caller's user.
 * PadreCotizanteBD.Cancelar then runs on the novelty code. Errors are logged against that code and
 * the loop continues.
 */
namespace EvbeLio.PP.Proceso
{
    using System;

    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EvbeLio.PP.BD;
    using EvbeLio.PP.Modelo;
    using EvbeLio.HG.Modelo;
    using EvbeLio.FM.BD;
    using EvbeLio.FM.Modelo;

    public class CancelaPendientePagarePadreCotizantePrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public CancelaPendientePagarePadreCotizantePrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (var novedadBD = new NovedadBD(_motor))
            {
                var listaNovedades = novedadBD.ListaNovedadesPendientePagarePC();

                foreach (var novedad in listaNovedades)
                {
                    try
                    {
                        using (var validarMultientidadPrc = new ValidarMultientidadPrc(_motor))
                        {
                            // Connection details come from the entity record, and the password is
                            // decrypted before the certificate is built.
                            Entidad_MH entidadConConexion = validarMultientidadPrc.SeleccionarEntidad(novedad.CODENTIDAD);
                            Conexion_MH conexion = validarMultientidadPrc.SeleccionarConexion(entidadConConexion.CODCONEXION);

                            string clave = "CLAVE_CIFRADO_PLACEHOLDER";
                            string user = conexion.USUARIOBD;
                            string newPassword = SeguridadBD.Desencriptar(conexion.CLAVEBD, clave);
                            string cadenaConexion = conexion.CADENACONEXION;
                            int tipo = Convert.ToInt32(conexion.TIPOBD);
                            int proveedor = Convert.ToInt32(conexion.PROVEEDORBD);
                            Certificado certificado = new Certificado(user, newPassword, cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                            Motor motor = new Motor(certificado);

                            motor.Certificado.Usuario = _motor.Certificado.Usuario;

                            using (var padreCotizanteTFMBD = new PadreCotizanteBD(motor))
                            {
                                // Only the novelty code is passed; what cancelling does in that
                                // database is decided by PadreCotizanteBD.
                                padreCotizanteTFMBD.Cancelar(novedad.CODNOVEDAD);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        // Logged through the central NovedadBD, which stays open for the whole
                        // loop, so the next item is still tried.
                        novedadBD.InsertarNovedadError(novedad.CODNOVEDAD, mensaje);
                    }
                }
            }
        }
    }
}
