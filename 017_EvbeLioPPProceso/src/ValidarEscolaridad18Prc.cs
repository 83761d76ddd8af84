/*
 * Continuous process that finds pensioners whose schooling documents are near or past due, marks
 * possible suspensions for the overdue ones and sends them a notice by mail. Two dates are derived
 * from configuration: a notice date some days ahead of today and an expiry date some days behind
 * it. The data layer returns rows flagged EsAviso or EsVencimiento. For overdue rows, a type 11
 * action matched by the CODVENESCDOCREF reference decides whether the pensioner is only marked or
 * marked with situation, novelty and date. An error on one pensioner is stored as that pensioner's
 * last error, and the loop continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Clase que maneja la validacion de la escolaridad de pensionados de 18 años.
    /// </summary>
    public class ValidarEscolaridad18Prc : IProcesoContinuo
    {
        /// <summary>
        /// Base motor; the pensioner motor is derived from it, but the global mail sequence is read
        /// from this one.
        /// </summary>
        private readonly EVROLIN.HG.BD.Motor _motor;

        public ValidarEscolaridad18Prc(EVROLIN.HG.BD.Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            EVROLIN.HG.BD.Motor motorPensionado = PensionadoPrc.ObtenerMotorPensionados(_motor);
            using (PensionadoPrc pensionadoBD = new PensionadoPrc(motorPensionado))
            {
                using (CorreoPrc correoPRC = new CorreoPrc(motorPensionado))
                {
                    DateTime fechaAviso;
                    DateTime fechaVencimiento;
                    List<PensionadoEscolaridadVencida_M> pensionadoEscolaridadVencidas;
                    string diasAviso = motorPensionado.LeerConfiguracion2("PENDOCESC18_DIASAVI", "15");
                    // A non-numeric setting falls back to 0 days, which puts that date on today.
                    if (!Validar.EsNumero(diasAviso)) diasAviso = "0";

                    string diasVencimiento = motorPensionado.LeerConfiguracion2("PENDOCESC18_DIASCON", "30");
                    if (!Validar.EsNumero(diasVencimiento)) diasVencimiento = "0";

                    // With the defaults, the notice date is today plus 15 days and the expiry date
                    // is today minus 30 days.
                    fechaAviso = DateTime.Today.AddDays(Convert.ToInt32(diasAviso));
                    fechaVencimiento = DateTime.Today.AddDays(-Convert.ToInt32(diasVencimiento));

                    pensionadoEscolaridadVencidas = pensionadoBD.SeleccionarPensionadoEscolaridadVencida(fechaAviso, fechaVencimiento);
                    var codigoReferencia = motorPensionado.LeerConfiguracion2("CODVENESCDOCREF", "1");

                    // An empty result is raised as an exception rather than ending quietly. The
                    // message shows both dates moved back 18 years.
                    if (pensionadoEscolaridadVencidas.Count == 0) throw new Exception(String.Format("No hay pensionados vencidos, no se puede generar aviso. Fecha de aviso: {0} - Fecha de Vencimiento: {1}", fechaAviso.AddYears(-18), fechaVencimiento.AddYears(-18)));
                    foreach (var pensionado in pensionadoEscolaridadVencidas)
                    {
                        try
                        {
                            String claveCorreo = "";
                            String descripcion = "";
                            // A row flagged both ways ends with the expiry template, because the
                            // second check overwrites the key.
                            if (pensionado.EsAviso)
                            {
                                claveCorreo = "PPESCAVIVEN";
                            }
                            if (pensionado.EsVencimiento)
                            {
                                claveCorreo = "PPESCVEN";
                                // Fetched for every overdue pensioner; the action used is the one
                                // whose REFERENCIA1 equals the configured reference (default "1").
                                List<PensionadoAccion_MPP> listado = pensionadoBD.SeleccionarPensionadoAccionXTipo(11);
                                PensionadoAccion_MPP accion = listado?.FirstOrDefault(x => x.REFERENCIA1 == codigoReferencia);
                                if (accion == null) throw new ApplicationException("No se ha configurado la acción de vencimiento de la novedad de escolaridad");

                                // Every action needs CODSITUACIONLABORAL, and an action that is
                                // not mark-only (SOLOMARCAR other than "S") also needs
                                // CODVINCULACIONNOVEDAD.
                                if ((accion.SOLOMARCAR != "S" && !accion.CODVINCULACIONNOVEDAD.HasValue) || !accion.CODSITUACIONLABORAL.HasValue) throw new ApplicationException("La configuración para esta acción de suspensión no se encuentra o esta incompleta. Acción: documento vencido");
                                // The suspension date is the 18th birthday plus the expiry days,
                                // which is 30 days later with the default setting.
                                var fechaSuspension = pensionado.FechaNacimiento.AddYears(18);
                                fechaSuspension = fechaSuspension.AddDays(Convert.ToInt32(diasVencimiento));

                                // Mark-only actions pass nulls for situation, novelty and dates
                                // and keep only the action code.
                                if (accion.SOLOMARCAR == "S")
                                    pensionadoBD.MarcarPosibleSuspension(pensionado.NumVinculacion, null, null, null, accion.CODPENSIONADOACCION, null);
                                else
                                    pensionadoBD.MarcarPosibleSuspension(pensionado.NumVinculacion, accion.CODSITUACIONLABORAL, accion.CODVINCULACIONNOVEDAD, fechaSuspension, accion.CODPENSIONADOACCION);
                            }
                            // Mail is sent only when the pensioner has an address. If neither flag
                            // is set, the template key stays empty.
                            if (!String.IsNullOrWhiteSpace(pensionado.Correo))
                            {
                                EVROLIN.HG.BD.CorreoDs.PlantillaRow correo = correoPRC.CargarPlantilla(claveCorreo);

                                // The mail row is inserted with a new global sequence value. The
                                // highest sequence for that address is then looked up and sent.
                                correoPRC.InsertarCorreo(_motor.ValorSecuenciaGlobal("Correo"), pensionado.Correo, correo.Asunto, correo.PlantillaCuerpo, correo.Formato);
                                correoPRC.Enviar(correoPRC.ObtenerMaximaSecuenciaCorreo(pensionado.Correo));
                                // Send failures show up in MensajeError. They are turned into an
                                // exception so they are logged as the pensioner's error.
                                if (!String.IsNullOrWhiteSpace(correoPRC.MensajeError)) throw new ApplicationException("Error correo: " + correoPRC.MensajeError);

                            }

                        }
                        catch (Exception e)
                        {
                            var error = UtilHGPrc.ObtenerCadenaMensajeException(e);
                            pensionadoBD.ActualizarUltimoErrorPensionado(pensionado.NumVinculacion, error);
                        }
                    }
                }
            }

        }
    }
}
