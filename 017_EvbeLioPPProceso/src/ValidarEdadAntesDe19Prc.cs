/*
 * Continuous process that takes the novelty records returned by Cargar19AntesCumplirLista and, for
 * each one, reports it through NovedadGalbedexPrc, inserts it and then edits the matching
 * affiliate. The report and the insert run inside one NovedadBD transaction that is committed
 * before the affiliate edit starts. ACTCONFHOS_VERSION chooses whether the edit goes through the
 * remote multi-insert path or straight through NovedadBD. Both long-lived helpers share the
 * pensioner motor, and a NovedadGalbedexPrc is created and disposed per record. Any exception for
 * a record is saved as that pensioner's last error, and the loop continues.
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
    public class ValidarEdadAntesDe19Prc : IProcesoContinuo
    {
        /// <summary>
        /// Base motor; the pensioner motor is derived from it on each run.
        /// </summary>
        private readonly EVROLIN.HG.BD.Motor _motor;

        public ValidarEdadAntesDe19Prc(EVROLIN.HG.BD.Motor motor)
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
                    var pensionadosAdoles = pensionadoBD.Cargar19AntesCumplirLista();
                    foreach (Novedad_MFM novedad in pensionadosAdoles)
                    {
                        // Kept outside the try so the outer catch can still log to this pensioner;
                        // a null value is logged under 0.
                        decimal? numVinculacion = novedad.NUMVINCULACION;
                        decimal? vinculacionDet = novedad.VINCULACIONDET;
                        try
                        {
                                using (NovedadGalbedexPrc novedadPrc = new NovedadGalbedexPrc(motorPensionado))
                                {
                                    try
                                    {
                                        // Because the external report runs first, a report failure
                                        // skips the insert, and the catch cancels the transaction.
                                        novedadBD.IniciarTransaccion();
                                        // Blocks the loop on the async report and rethrows its
                                        // exception unwrapped, so the catch below handles it.
                                        Task.Run(async () => { await novedadPrc.InteroperabilidadNovedad(novedad); }).GetAwaiter().GetResult();

                                        novedadBD.Insertar(novedad);

                                        // The commit happens before the affiliate is created and
                                        // edited.
                                        novedadBD.ConfirmarTransaccion();
                                        AfiliadoMAPrc afiliadoPRC = new AfiliadoMAPrc(motorPensionado);
                                        Afiliado_MFM afiliado = novedadBD.CrearAfiliado(novedad);
                                        RespuestaConsultaAfiliado respuestaConsulta = null;

                                        // With "2" (default "1"), the affiliate is looked up
                                        // remotely by document number and type and edited through
                                        // AfiliadoTFMMultiinsercion. Any other value edits it
                                        // through NovedadBD with no lookup response.
                                        if (motorPensionado.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") == "2")
                                        {
                                            Task.Run(async () => { respuestaConsulta = await novedadPrc.InteroperabilidadNovedadConsulta(novedad.NUMERODOCUMENTO, novedad.CODTIPODOCUMENTO); }).GetAwaiter().GetResult();
                                            // The novelty type 2 and esCausalProt false mirror the
                                            // values of the direct EditarAfiliado call.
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
                                        // Cancels the transaction and rethrows so the outer catch
                                        // logs the error.
                                        novedadBD.CancelarTransaccion();
                                        throw e;
                                    }
                                }
                        }
                        catch (Exception e)
                        {
                            // The error is saved as the pensioner's last error and not rethrown,
                            // so the loop continues.
                            var error = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(e);
                            pensionadoBD.ActualizarUltimoErrorPensionado(numVinculacion.GetValueOrDefault(), error);
                        }
                    }
                }
            }
        }
    }
}
