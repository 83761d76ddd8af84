/*
 * Finds pensioners whose benefit deadline has passed, marks each as a possible retirement under
 * the first type-7 action and emails them with the PPFECHA18VENRET template. The value passed to
 * the loader comes from CODPRE_POSMORTEN, with a non-numeric setting read as 0. Pensioners already
 * retired are skipped, and any exception for one pensioner is recorded on that pensioner before
 * moving to the next.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PP.Proceso
{
    public class ValidarFechaLimitePrestacionPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public ValidarFechaLimitePrestacionPrc(Motor motor)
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
                string rPenEdadAdvMesVen = motorPensionado.LeerConfiguracion2("CODPRE_POSMORTEN", "1");
                if (!rPenEdadAdvMesVen.EsNumero()) rPenEdadAdvMesVen = "0";

                // The loader must return a list; foreach over null would throw outside the
                // per-item try and end the run.
                List<PensionFechaLimiteVencida> lstFechaVencida =
                    pensionadoPrc.CargarPrestacionFechaLimiteVencida(Convert.ToInt32(rPenEdadAdvMesVen));

                foreach (var fechaVencimientoItem in lstFechaVencida)
                {
                    try
                    {
                        // Already retired: no mark and no email.
                        if (pensionadoPrc.EstaRetirado(fechaVencimientoItem.NumVinculacion, true))
                        {
                            continue;
                        }
                        var acciones = pensionadoPrc.SeleccionarPensionadoAccionXTipo(7m);
                        var accion = acciones?.FirstOrDefault();

                        // A retirement cause is required unless SOLOMARCAR is S, and outside
                        // mark-only mode the item also needs a due date; either failure is
                        // recorded as the pensioner's error.
                        if (accion == null || (accion.SOLOMARCAR != "S" && (accion.CODCAUSARETIRO == null))) throw new ApplicationException("La configuración para esta acción de suspensión no se encuentra o esta incompleta. Acción: cumple fecha límite");
                        if (accion.SOLOMARCAR != "S" && fechaVencimientoItem.FechaVencimiento == null) throw new ApplicationException("La fecha para aplicar la suspensión esta vacia. Acción: cumple fecha límite");

                        // Mark-only mode passes no cause and no date.
                        if (accion.SOLOMARCAR == "S")
                            pensionadoPrc.MarcarPosibleRetiro(
                                fechaVencimientoItem.NumVinculacion, null, null,
                                accion.CODPENSIONADOACCION, null);
                        else
                            pensionadoPrc.MarcarPosibleRetiro(fechaVencimientoItem.NumVinculacion, accion.CODCAUSARETIRO,
                                fechaVencimientoItem.FechaVencimiento, accion.CODPENSIONADOACCION, null);

                        // Here a missing email is skipped silently, leaving the mark in place with
                        // no error recorded.
                        if (string.IsNullOrWhiteSpace(fechaVencimientoItem.Email) &&
                            string.IsNullOrWhiteSpace(fechaVencimientoItem.EmailPersonal))
                        {
                            continue;
                        }

                        //Enviar correo electronico
                        CorreoDs.PlantillaRow dataPlantilla = correoPrc.CargarPlantilla("PPFECHA18VENRET");
                        var email = !string.IsNullOrWhiteSpace(fechaVencimientoItem.Email)
                            ? fechaVencimientoItem.Email
                            : fechaVencimientoItem.EmailPersonal;
                        // Sequence from the main engine; Enviar then sends the highest stored
                        // sequence for that address, and a failure reported in MensajeError is
                        // rethrown to be recorded.
                        correoPrc.InsertarCorreo((decimal)_motor.ValorSecuenciaGlobal("Correo"), email, dataPlantilla.Asunto,
                            dataPlantilla.PlantillaCuerpo, dataPlantilla.Formato);
                        correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(email));
                        if (!string.IsNullOrWhiteSpace(correoPrc.MensajeError))
                            throw new ApplicationException(correoPrc.MensajeError);
                    }
                    catch (Exception ex)
                    {
                        var msgError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        pensionadoPrc.ActualizarUltimoErrorPensionado(fechaVencimientoItem.NumVinculacion, msgError);
                    }
                }
            }
        }
    }
}
