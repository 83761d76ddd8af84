/*
 * Continuous process that takes the novelty records returned by
 * CargarDocumentoEdadCumplidaListaPAaraRetiro and, for each one, reports it through
 * NovedadGalbedexPrc, inserts it and then edits the matching affiliate. The report and the insert
 * share one NovedadBD transaction, which is committed before the affiliate edit. The
 * ACTCONFHOS_VERSION setting chooses a remote edit or a direct database edit. The pensioner and
 * novelty helpers live for the whole run on the pensioner motor, and a NovedadGalbedexPrc is
 * created per record. An exception on a record is stored as its pensioner's last error, and the
 * loop goes on.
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

    public class RetirarBenefiPorDocEdadCumplidaPrc : IProcesoContinuo
    {
        /// <summary>
        /// Base motor; Ejecutar derives the pensioner motor from it.
        /// </summary>
        private readonly EVROLIN.HG.BD.Motor _motor;

        public RetirarBenefiPorDocEdadCumplidaPrc(EVROLIN.HG.BD.Motor motor)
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
                    var pensionadosAdoles = pensionadoBD.CargarDocumentoEdadCumplidaListaPAaraRetiro();
                    foreach (Novedad_MFM novedad in pensionadosAdoles)
                    {
                        // Captured outside the try so the outer catch can log against this
                        // pensioner; null is logged as 0.
                        decimal? numVinculacion = novedad.NUMVINCULACION;
                        decimal? vinculacionDet = novedad.VINCULACIONDET;
                        try
                        {
                           
                                using (NovedadGalbedexPrc novedadPrc = new NovedadGalbedexPrc(motorPensionado))
                                {
                                    try
                                    {
                                        // The report comes before the insert, so a failed report
                                        // skips Insertar, and the catch cancels the transaction.
                                        novedadBD.IniciarTransaccion();
                                        // GetAwaiter().GetResult() blocks until the async report
                                        // ends and surfaces its exception directly to the catch.
                                        Task.Run(async () => { await novedadPrc.InteroperabilidadNovedad(novedad); }).GetAwaiter().GetResult();

                                        novedadBD.Insertar(novedad);

                                        // The commit precedes building and editing the affiliate.
                                        novedadBD.ConfirmarTransaccion();
                                        AfiliadoMAPrc afiliadoPRC = new AfiliadoMAPrc(motorPensionado);
                                        Afiliado_MFM afiliado = novedadBD.CrearAfiliado(novedad);
                                        RespuestaConsultaAfiliado respuestaConsulta = null;

                                    // The value "2" (default "1") selects a remote lookup by
                                    // document number and type followed by
                                    // AfiliadoTFMMultiinsercion. Otherwise NovedadBD edits the
                                    // affiliate with a null lookup response.
                                    if (motorPensionado.LeerConfiguracion2EF("ACTCONFHOS_VERSION", "1") == "2")
                                    {
                                        Task.Run(async () => { respuestaConsulta = await novedadPrc.InteroperabilidadNovedadConsulta(novedad.NUMERODOCUMENTO, novedad.CODTIPODOCUMENTO); }).GetAwaiter().GetResult();
                                        // Novelty type 2 and esCausalProt false match the
                                        // arguments of the direct EditarAfiliado call.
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
                                        novedadBD.EditarAfiliado(afiliado, 2, false, respuestaConsulta);

                                }
                                    catch (Exception e)
                                    {
                                        // Cancels the transaction and rethrows to the outer
                                        // handler.
                                        novedadBD.CancelarTransaccion();
                                        throw e;
                                    }
                                }

                            
                        }
                        catch (Exception e)
                        {
                            // The error is logged against the pensioner and not rethrown, so the
                            // remaining records still run.
                            var error = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(e);
                            pensionadoBD.ActualizarUltimoErrorPensionado(numVinculacion.GetValueOrDefault(), error);
                        }
                    }
                }
            }
        }
    }
}
