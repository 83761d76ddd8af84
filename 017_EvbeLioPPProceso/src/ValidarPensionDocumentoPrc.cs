/*
 * Finds pensioners with expiring or expired pension documents and either emails a warning or marks
 * a possible suspension under the type-3 action whose REFERENCIA1 matches the document type, then
 * emails a suspension notice. PENDOC_DIAAVI, read as 0 when non-numeric, goes to the loader, and
 * SUS30DIASPOSM sets the grace days after the update date. Errors for one pensioner are recorded
 * on that pensioner and the loop continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    public class ValidarPensionDocumentoPrc : IProcesoContinuo
    {
        readonly Motor _motor;

        public ValidarPensionDocumentoPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            Motor motorPensionado = PensionadoPrc.ObtenerMotorPensionados(_motor);
            using (PensionDocumentoPrc pensionDocumentoPrc = new PensionDocumentoPrc(motorPensionado, false))
            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(motorPensionado))
            using (CorreoPrc correoPrc = new CorreoPrc(motorPensionado))
            {
                //Obtener parametros generales
                string pendocDiaAvi = motorPensionado.LeerConfiguracion2("PENDOC_DIAAVI", "15");
                string dSus = motorPensionado.LeerConfiguracion2("SUS30DIASPOSM", "30");
                double dsus = Convert.ToDouble(dSus);

                //Cargar pensionados con documentos vencidos
                if (!pendocDiaAvi.EsNumero()) pendocDiaAvi = "0";
                List<PensionDocumentoVencido_M> pensionDocumentoVencidoLista = pensionDocumentoPrc.CargarPensionDocumentoVencidoLista(Convert.ToInt32(pendocDiaAvi));

                if (pensionDocumentoVencidoLista != null && pensionDocumentoVencidoLista.Any())
                {

                    //Iterar para enviar aviso por correo electronico
                    foreach (var item in pensionDocumentoVencidoLista)
                    {
                        try
                        {
                            var plantillaWFPP = "";
                            // Either test keeps the warning; with a grace of 30 days, an update
                            // date 10 days past still warns and one 31 days past goes to
                            // suspension. A null date fails the first test and .Value then throws,
                            // recorded as the pensioner's error.
                            if ((item.PensionDocumento.FECHAPROXIMAACTUALIZACION > DateTime.Now) || (item.PensionDocumento.FECHAPROXIMAACTUALIZACION.Value.AddDays(dsus) > DateTime.Now))
                            {
                                plantillaWFPP = "PPPENDOCADVVEN";
                            }
                            else
                            {
                                // si el pensionado se encuentra suspendido por alguna situación laboral diferente pasamos a la siguiente iteración
                                if (pensionadoPrc.EnSituacionLaboralSuspendido(item.PensionDocumento.NUMVINCULACION))
                                {
                                    // Already suspended for another labor situation: no mark and
                                    // no email.
                                    continue;
                                }

                                var acciones = pensionadoPrc.SeleccionarPensionadoAccionXTipo(3m);
                                // The action is picked by REFERENCIA1 equal to the document type
                                // code formatted without decimals, e.g. type 5 matches "5"; with
                                // no match the pensioner is skipped silently.
                                var accion = acciones?.FirstOrDefault(x => x.REFERENCIA1 == item.PensionDocumento.CODPENSIONTIPODOCUMENTO.ToString("#0"));

                                if (accion == null) continue;

                                plantillaWFPP = "PPPENDOCVENSUS";
                                // A situation code is always required, and a novelty code too
                                // unless SOLOMARCAR is S.
                                if ((accion.SOLOMARCAR != "S" && (!accion.CODVINCULACIONNOVEDAD.HasValue)) || (!accion.CODSITUACIONLABORAL.HasValue)) throw new ApplicationException("La configuración para esta acción de suspensión no se encuentra o esta incompleta. Acción: documento vencido");

                                // Mark-only mode passes no situation, novelty or date; otherwise
                                // the suspension date is the missed update date.
                                if (accion.SOLOMARCAR == "S")
                                    pensionadoPrc.MarcarPosibleSuspension(item.PensionDocumento.NUMVINCULACION, null, null, null, accion.CODPENSIONADOACCION, null);
                                else
                                    pensionadoPrc.MarcarPosibleSuspension(item.PensionDocumento.NUMVINCULACION, accion.CODSITUACIONLABORAL.Value, accion.CODVINCULACIONNOVEDAD.Value, item.PensionDocumento.FECHAPROXIMAACTUALIZACION.Value, accion.CODPENSIONADOACCION, null);
                            }

                            // Checked after any mark, so a pensioner without email keeps the mark
                            // and gets the error recorded; warnings here are sent on every run,
                            // with no day-of-month filter.
                            if (string.IsNullOrWhiteSpace(item.Email) && string.IsNullOrWhiteSpace(item.EmailPersonal)) throw new ApplicationException("No tiene configurado un email para el envio de notificaciones");

                            if (!string.IsNullOrWhiteSpace(plantillaWFPP))
                            {
                                CorreoDs.PlantillaRow plantilla = correoPrc.CargarPlantilla(plantillaWFPP);
                                string email = !string.IsNullOrWhiteSpace(item.Email) ? item.Email : item.EmailPersonal;
                                correoPrc.InsertarCorreo((decimal)_motor.ValorSecuenciaGlobal("Correo"), email, plantilla.Asunto, plantilla.PlantillaCuerpo, plantilla.Formato);
                                correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(email));
                                if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError)) throw new ApplicationException(correoPrc.MensajeError);
                            }

                        }
                        catch (Exception ex)
                        {
                            var msgError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            pensionadoPrc.ActualizarUltimoErrorPensionado(item.PensionDocumento.NUMVINCULACION, msgError);
                        }
                    }
                }
            }
        }
    }
}
