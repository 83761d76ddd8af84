/*
 * Finds pensioners nearing or past each configured age, warns them by email before the limit and,
 * after it, marks a possible suspension and emails them. Ages come from PEEDAD_CAMBIO, the warning
 * window from PEEDAD_MESAVI and the grace months after the birthday from PENDOC_MESDESP. The
 * branch taken decides the template, and any exception, including a send failure reported by
 * CorreoPrc, is recorded on that pensioner before moving to the next.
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
    public class ValidarDocumentoEdadCumplidaPrc : IProcesoContinuo
    {
        readonly Motor _motor;
        public ValidarDocumentoEdadCumplidaPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            Motor motorPensionado = PensionadoPrc.ObtenerMotorPensionados(_motor);
            using (PensionadoPrc pensionadoPrc = new PensionadoPrc(motorPensionado))
            using (CorreoPrc correoPrc = new CorreoPrc(motorPensionado))
            {
                //Obtener parametros generales
                string rPenEdadAdvMesVen = motorPensionado.LeerConfiguracion2("PEEDAD_MESAVI", "12");
                // A non-numeric window becomes 0; PENDOC_MESDESP has no such check and is
                // converted inside the per-item try, so a bad value records an error on every
                // pensioner.
                if (!rPenEdadAdvMesVen.EsNumero()) rPenEdadAdvMesVen = "0";
                // Ages are comma separated; each is passed through Convert.ToInt32 before the
                // per-item try, so a non-numeric entry ends the whole run.
                List<string> rPenEdadAdvMesInt = motorPensionado.LeerConfiguracion2("PEEDAD_CAMBIO", "8,18").Split(',').ToList();
                string pendocMesDesp = motorPensionado.LeerConfiguracion2("PENDOC_MESDESP", "1");

                //Edades
                foreach (var rPenEdadAdvMesInt_iter in rPenEdadAdvMesInt)
                {
                    //Cargar pensionados y validar con las avertencias
                    List<DocumentoEdadCumplida_M> documentoEdadCumplidaLista = pensionadoPrc.CargarDocumentoEdadCumplidaLista(Convert.ToInt32(rPenEdadAdvMesInt_iter), Convert.ToInt32(rPenEdadAdvMesVen));
                    if (documentoEdadCumplidaLista != null && documentoEdadCumplidaLista.Any())
                    {

                        //Iterar para enviar aviso por correo electronico
                        foreach (var documentoEdadCumplida_M in documentoEdadCumplidaLista)
                        {
                            try
                            {
                                string plantilla;
                                var avertencia = false;
                                // Still in the warning period while birth date plus the grace
                                // months is after today minus the age. Example: age 18 with one
                                // grace month keeps the warning until one month after the 18th
                                // birthday; from that day the suspension branch runs.
                                if (documentoEdadCumplida_M.FechaNacimiento.
                                    AddMonths(Convert.ToInt32(pendocMesDesp)) >
                                    DateTime.Today.AddYears(Convert.ToInt32(rPenEdadAdvMesInt_iter) * -1))
                                {
                                    plantilla = "PPPEEDADADVSUS";
                                    avertencia = true;
                                }
                                else
                                {
                                    // si el pensionado se encuentra suspendido por alguna situación laboral diferente
                                    // pasamos a la siguiente iteración
                                    if (pensionadoPrc.EnSituacionLaboralSuspendido(documentoEdadCumplida_M.Pensionado
                                        .NUMVINCULACION))
                                    {
                                        // Already suspended for another labor situation: no mark
                                        // and no email.
                                        continue;
                                    }

                                    plantilla = "PPPEEDADAPLSUS";
                                    // With age 18 and one grace month this is the 18th birthday
                                    // plus one month.
                                    var fechaSuspension = documentoEdadCumplida_M.FechaNacimiento
                                        .AddYears(Convert.ToInt32(rPenEdadAdvMesInt_iter))
                                        .AddMonths(Convert.ToInt32(pendocMesDesp));

                                    var acciones = pensionadoPrc.SeleccionarPensionadoAccionXTipo(1m);
                                    // Only the first action of type 1 is used.
                                    var accion = acciones?.FirstOrDefault();

                                    // A situation code is always required, and a novelty code too
                                    // unless SOLOMARCAR is S; otherwise the pensioner gets this
                                    // error recorded.
                                    if (accion == null || (accion.SOLOMARCAR != "S" && !accion.CODVINCULACIONNOVEDAD.HasValue) || !accion.CODSITUACIONLABORAL.HasValue) throw new ApplicationException("La configuración para esta acción de suspensión no se encuentra o esta incompleta. Acción: cambiar documento por edad");

                                    // Mark-only mode takes the situation, novelty and date
                                    // suggested by the loaded row instead of the action's codes
                                    // and the computed date.
                                    if (accion.SOLOMARCAR == "S")
                                        pensionadoPrc.MarcarPosibleSuspension(documentoEdadCumplida_M.Pensionado.NUMVINCULACION, documentoEdadCumplida_M.SituacionSugerida, documentoEdadCumplida_M.NovedadSugerida, documentoEdadCumplida_M.FechaSugerida, accion.CODPENSIONADOACCION, null);
                                    else
                                        pensionadoPrc.MarcarPosibleSuspension(documentoEdadCumplida_M.Pensionado.NUMVINCULACION, accion.CODSITUACIONLABORAL.Value, accion.CODVINCULACIONNOVEDAD.Value, fechaSuspension, accion.CODPENSIONADOACCION, null);
                                }

                                // Warnings go out only on the day of the month that matches the
                                // birth day; suspension emails go on every run.
                                if (avertencia && DateTime.Now.Day != documentoEdadCumplida_M.FechaNacimiento.Day)
                                    continue;

                                // Checked after the mark, so a pensioner without email stays
                                // marked and gets the error recorded.
                                if (string.IsNullOrWhiteSpace(documentoEdadCumplida_M.Email) &&
                                    string.IsNullOrWhiteSpace(documentoEdadCumplida_M.EmailPersonal))
                                    throw new ApplicationException(
                                        "No tiene configurado un email para el envio de notificaciones");

                                //Enviar correo electronico
                                CorreoDs.PlantillaRow dataPlantilla = correoPrc.CargarPlantilla(plantilla);
                                var email = !string.IsNullOrWhiteSpace(documentoEdadCumplida_M.Email)
                                    ? documentoEdadCumplida_M.Email
                                    : documentoEdadCumplida_M.EmailPersonal;
                                // The sequence value comes from the main engine while the mail is
                                // stored through the pensioners engine; Enviar then sends the
                                // highest sequence stored for that address.
                                correoPrc.InsertarCorreo((decimal)_motor.ValorSecuenciaGlobal("Correo"), email, dataPlantilla.Asunto,
                                    dataPlantilla.PlantillaCuerpo, dataPlantilla.Formato);
                                correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(email));
                                // Send failures arrive in MensajeError, not as exceptions, so they
                                // are rethrown to be recorded below.
                                if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                                    throw new ApplicationException(correoPrc.MensajeError);
                            }
                            catch (Exception ex)
                            {
                                var msgError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                pensionadoPrc.ActualizarUltimoErrorPensionado(documentoEdadCumplida_M.Pensionado.NUMVINCULACION, msgError);
                            }
                        }
                    }
                }
            }
        }
    }
}
