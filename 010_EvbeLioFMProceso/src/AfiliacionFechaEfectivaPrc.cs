/*
 * Runs as a continuous job over the novelties that NovedadesConAfiliacionFechaEfectiva returns.
 * One PadreCotizantePrc, PadreCotizanteBD, NovedadGalbedexPrc and NovedadBD, all on the job's
 * motor, serve the whole loop. For each novelty it stamps the affiliation date and sends the
 * novelty through InteroperabilidadNovedad. It then sets state 104 on the novelty in the database
 * of the novelty's entity, rebuilds the affiliate from the novelty and writes it locally. An
 * exception at any step skips the remaining steps for that novelty only; it is logged with
 * InsertarNovedadError and the loop moves on.
 */
using EVROLIN.HG.BD;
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

namespace EvbeLio.FM.Proceso
{
    public class AfiliacionFechaEfectivaPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public AfiliacionFechaEfectivaPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (PadreCotizantePrc padreCotizantePrc = new PadreCotizantePrc(_motor))
            {
                using (PadreCotizanteBD padreCotizanteBD = new PadreCotizanteBD(_motor))
                {
                    List<Novedad_MFM> lista = padreCotizanteBD.NovedadesConAfiliacionFechaEfectiva();

                    using (NovedadGalbedexPrc _novedadGalbedexPrc = new NovedadGalbedexPrc(_motor))
                    {
                        using (NovedadBD novedadBD = new NovedadBD(_motor))
                        {
                            foreach (Novedad_MFM novedad in lista)
                            {
                                try
                                {
                                    // Task.Run plus GetAwaiter().GetResult() makes this
                                    // synchronous job wait for the async call. A failure is
                                    // rethrown here as the original exception and goes to the
                                    // catch before any database change for this novelty.
                                    Task.Run(async () =>
                                    {
                                        // The current time is written onto the list item itself,
                                        // so both the interoperability call and
                                        // ObtenerAfiliadoXNovedad further down see this date.
                                        novedad.FECHAAFILIACION = DateTime.Now;
                                        await _novedadGalbedexPrc.InteroperabilidadNovedad(novedad);
                                    }).GetAwaiter().GetResult();

                                    using (ValidarMultientidadPrc validarMultientidadPrc = new ValidarMultientidadPrc(_motor))
                                    {
                                        // The entity and its connection row supply the credentials
                                        // for a separate motor; the stored password is decrypted
                                        // before it goes into the Certificado.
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
                                        // The new motor carries the running motor's user rather
                                        // than the connection's database user.
                                        motorGalbedexExterno.Certificado.Usuario = _motor.Certificado.Usuario;

                                        using (PadreCotizanteBD padreCotizantePrcBD = new PadreCotizanteBD(motorGalbedexExterno))
                                        {
                                            // This state change goes to the entity's database, not
                                            // through _motor, and runs before the affiliate is
                                            // read, so it has already been made if a later step
                                            // throws.
                                            padreCotizantePrcBD.ActualizarEstadoNovedad(novedad.CODNOVEDAD, 104);
                                        }
                                    }

                                    // CODTIPODOCUMENTOREF is nullable; Value throws when it is
                                    // empty, and that failure is caught and logged like any other.
                                    Afiliado_MFM afiliado = padreCotizanteBD.TraerAfiliado(novedad.CODTIPODOCUMENTOREF.Value, novedad.NUMERODOCUMENTOREF);
                                    Afiliado_MFM afiliadoNuevo = padreCotizantePrc.ObtenerAfiliadoXNovedad(novedad, afiliado.CODAFILIADO);


                                    // Type 101 is written with EditarAfiliadoFechaEfectiva; every
                                    // other type goes through the generic EditarAfiliado with
                                    // false and null.
                                    if (novedad.CODTIPONOVEDAD == 101)
                                    {
                                        padreCotizanteBD.EditarAfiliadoFechaEfectiva(afiliadoNuevo);
                                    }
                                    else
                                    {
                                        novedadBD.EditarAfiliado(afiliadoNuevo, novedad.CODTIPONOVEDAD, false, null);
                                    }

                                }
                                catch (Exception ex)
                                {
                                    string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                    novedadBD.InsertarNovedadError(novedad.CODNOVEDAD, "Proceso Automático Afiliación: " + mensaje);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
