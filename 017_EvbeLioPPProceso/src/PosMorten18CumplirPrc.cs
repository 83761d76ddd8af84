/*
 * Continuous process that takes the novelty records returned by PosMorten18CumplirLista and, for
 * each one, reports it through NovedadGalbedexPrc, inserts it and then edits the matching
 * affiliate. The report and the insert run inside a transaction on NovedadBD. The affiliate edit
 * comes after the commit, and the ACTCONFHOS_VERSION setting chooses between a remote path and a
 * direct database path for it. The pensioner and novelty helpers share the pensioner motor for the
 * whole run, while a new NovedadGalbedexPrc is created and disposed per record. Any exception for
 * one record becomes that pensioner's last error, and the loop continues.
 */
using System;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;

namespace EvbeLio.PP.Proceso
{

    public class PosMorten18CumplirPrc : IProcesoContinuo
    {
        /// <summary>
        /// Base motor; the pensioner motor used by every helper is derived from it.
        /// </summary>
        private readonly EVROLIN.HG.BD.Motor _motor;

        public PosMorten18CumplirPrc(EVROLIN.HG.BD.Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            EVROLIN.HG.BD.Motor motorPensionado = PensionadoPrc.ObtenerMotorPensionados(_motor);
            using (PensionadoPrc pensionadoBD = new PensionadoPrc(motorPensionado))
            {
                using (NovedadBD novedadBD = new NovedadBD(motorPensionado))
                {
                    var pensionadosAdoles = pensionadoBD.PosMorten18CumplirLista();
                    foreach (Novedad_MFM novedad in pensionadosAdoles)
                    {
                        // Read before the try so the outer catch can still tag the error to this
                        // pensioner; a null NUMVINCULACION is logged under 0.
                        decimal? numVinculacion = novedad.NUMVINCULACION;
                        decimal? vinculacionDet = novedad.VINCULACIONDET;
                        try
                        {
                            {
                                using (NovedadGalbedexPrc novedadPrc = new NovedadGalbedexPrc(motorPensionado))
                                {
                                    try
                                    {
                                        // The external report runs before the insert, so if it
                                        // throws, Insertar is never reached and the catch cancels
                                        // the transaction.
                                        novedadBD.IniciarTransaccion();
                                        // Task.Run with GetAwaiter().GetResult() blocks this
                                        // synchronous loop until the async report ends and
                                        // rethrows its exception here, so the catch below sees it
                                        // directly.
                                        Task.Run(async () => { await novedadPrc.InteroperabilidadNovedad(novedad); }).GetAwaiter().GetResult();

                                        novedadBD.Insertar(novedad);

                                        // The commit comes before the affiliate is built and
                                        // edited.
                                        novedadBD.ConfirmarTransaccion();
                                        AfiliadoMAPrc afiliadoPRC = new AfiliadoMAPrc(motorPensionado);
                                        Afiliado_MFM afiliado = novedadBD.CrearAfiliado(novedad);
                                        RespuestaConsultaAfiliado respuestaConsulta = null;

                                        // When ACTCONFHOS_VERSION equals "2" (default "1"), the
                                        // affiliate is first looked up remotely by document number
                                        // and type, and the edit goes through
                                        // AfiliadoTFMMultiinsercion. Any other value edits it
                                        // directly through NovedadBD with a null lookup response.
                                        if (motorPensionado.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") == "2")
                                        {
                                            Task.Run(async () => { respuestaConsulta = await novedadPrc.InteroperabilidadNovedadConsulta(novedad.NUMERODOCUMENTO, novedad.CODTIPODOCUMENTO); }).GetAwaiter().GetResult();
                                            // codTipoNovedad 2 and esCausalProt false are the same
                                            // values that the other branch passes to
                                            // EditarAfiliado.
                                            ClaseAfiliacionMultiplataforma<Afiliado_MFM> clase = new ClaseAfiliacionMultiplataforma<Afiliado_MFM>
                                            {
                                                Modelo = afiliado,
                                                codTipoNovedad = 2,
                                                esCausalProt = false,
                                                respuestaConsultaAfiliado = respuestaConsulta
                                            };
                                            afiliadoPRC.AfiliadoTFMMultiinsercion(motorPensionado, novedadPrc.EditarAfiliado, clase, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "FMBEN_EDITARAFILIADO");
                                        }
                                        else
                                        {

                                            novedadBD.EditarAfiliado(afiliado, 2, false, respuestaConsulta);

                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        // Cancels the open transaction and rethrows so the outer
                                        // catch logs the error for this pensioner.
                                        novedadBD.CancelarTransaccion();
                                        throw e;
                                    }
                                }

                            }
                        }
                        catch (Exception e)
                        {
                            // Errors from any step for this record are logged and not rethrown, so
                            // the next record still runs.
                            var error = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(e);
                            pensionadoBD.ActualizarUltimoErrorPensionado(numVinculacion.GetValueOrDefault(), error);
                        }
                    }
                }
            }
        }
    }
}
