/*
 * Finds pensioners nearing or past a maximum age, warns them by email before it and, once reached,
 * marks a possible retirement under the first type-6 action and emails them. CargarEdadMaximaLista
 * gives key and age pairs, each passed with the PEEDAD_DIAAVI value to the loader. Warnings are
 * sent only on fixed days of the month, while retirement notices go on every run; any exception is
 * recorded on that pensioner and the loop continues.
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
    public class ValidarPensionEdadCumplidaPrc : IProcesoContinuo
    {
        readonly Motor _motor;
        public ValidarPensionEdadCumplidaPrc(Motor motor)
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
                string pensionMesAvisoRetiro = motorPensionado.LeerConfiguracion2("PEEDAD_DIAAVI", "15");
                // A non-numeric notice value becomes 0.
                if (!pensionMesAvisoRetiro.EsNumero()) pensionMesAvisoRetiro = "0";
                // Only these days of the month send warnings: day 31 never does, and in February
                // only days 5 to 25 do.
                int[] diasAlertas = { 5, 10, 15, 20, 25, 30 };

                //Edades
                Dictionary<decimal, int> mayorAEdadLista = pensionadoPrc.CargarEdadMaximaLista();
                // The dictionary's key and value both go to the loader; the value is also used
                // below as the age in years.
                foreach (var mayorAEdad in mayorAEdadLista)
                {
                    //Cargar pensionados y validar con las avertencias
                    List<PensionEdadCumplida_M> pensionEdadCumplidaLista = pensionadoPrc.CargarPensionEdadCumplidaLista(mayorAEdad.Key, mayorAEdad.Value, Convert.ToInt32(pensionMesAvisoRetiro));
                    if (pensionEdadCumplidaLista != null && pensionEdadCumplidaLista.Any())
                    {
                        //Iterar para enviar aviso por correo electronico
                        foreach (var pensionEdadCumplida_M in pensionEdadCumplidaLista)
                        {
                            try
                            {
                                string plantilla;
                                var avertencia = false;
                                // Before the birthday at that age the pensioner only gets a
                                // warning. Example: with age 25, someone turning 25 next week is
                                // warned; on the birthday itself the dates are equal, the test
                                // fails and the retirement branch runs.
                                if (pensionEdadCumplida_M.FechaNacimiento >
                                    DateTime.Today.AddYears(mayorAEdad.Value * -1))
                                {
                                    plantilla = "PPPEEDADADVVEN";
                                    avertencia = true;
                                }
                                else
                                {
                                    if (pensionadoPrc.EstaRetirado(pensionEdadCumplida_M.Pensionado.NUMVINCULACION,
                                        true))
                                    {
                                        // Already retired: no mark and no email.
                                        continue;
                                    }

                                    plantilla = "PPPEEDADVENRET";
                                    // The retirement date is the birthday at the maximum age.
                                    var fechaRetiro = pensionEdadCumplida_M.FechaNacimiento
                                        .AddYears(Convert.ToInt32(mayorAEdad.Value));

                                    var acciones = pensionadoPrc.SeleccionarPensionadoAccionXTipo(6m);
                                    var accion = acciones?.FirstOrDefault();
                                    // Only the first type-6 action is used; it needs a retirement
                                    // cause unless SOLOMARCAR is S.
                                    if (accion == null || (accion.SOLOMARCAR != "S" && !accion.CODCAUSARETIRO.HasValue)) throw new ApplicationException("La configuración para esta acción de suspensión no se encuentra o esta incompleta. Acción: cumple máxima edad permitida");

                                    // Mark-only mode passes no cause and no date.
                                    if (accion.SOLOMARCAR == "S")
                                        pensionadoPrc.MarcarPosibleRetiro(pensionEdadCumplida_M.Pensionado.NUMVINCULACION, null, null, accion.CODPENSIONADOACCION, null);
                                    else
                                        pensionadoPrc.MarcarPosibleRetiro(pensionEdadCumplida_M.Pensionado.NUMVINCULACION, accion.CODCAUSARETIRO.Value, fechaRetiro, accion.CODPENSIONADOACCION, null);
                                }


                                if (avertencia && !diasAlertas.Contains(DateTime.Now.Day))
                                    continue;

                                // Checked after any mark, so a pensioner without email stays
                                // marked and gets the error recorded.
                                if (string.IsNullOrWhiteSpace(pensionEdadCumplida_M.Email) &&
                                    string.IsNullOrWhiteSpace(pensionEdadCumplida_M.EmailPersonal))
                                    throw new ApplicationException(
                                        "No tiene configurado un email para el envio de notificaciones");

                                //Enviar correo electronico
                                CorreoDs.PlantillaRow dataPlantilla = correoPrc.CargarPlantilla(plantilla);
                                var email = !string.IsNullOrWhiteSpace(pensionEdadCumplida_M.Email)
                                    ? pensionEdadCumplida_M.Email
                                    : pensionEdadCumplida_M.EmailPersonal;
                                // Sequence from the main engine; Enviar sends the highest stored
                                // sequence for that address, and a failure in MensajeError is
                                // rethrown so the catch records it.
                                correoPrc.InsertarCorreo((decimal)_motor.ValorSecuenciaGlobal("Correo"), email, dataPlantilla.Asunto,
                                    dataPlantilla.PlantillaCuerpo, dataPlantilla.Formato);
                                correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(email));
                                if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                                    throw new ApplicationException(correoPrc.MensajeError);
                            }
                            catch (Exception ex)
                            {
                                var msgError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                pensionadoPrc.ActualizarUltimoErrorPensionado(pensionEdadCumplida_M.Pensionado.NUMVINCULACION, msgError);
                            }
                        }
                    }
                }
            }
        }
    }
}
