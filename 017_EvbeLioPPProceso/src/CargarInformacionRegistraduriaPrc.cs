/*
 * When the current weekday and hour match two settings, fetches a mass registry list through the
 * pensioners engine and inserts it there, then inserts that same list through the main engine.
 * Each block has its own try, so a failure is written to the console under its own label and the
 * other block still runs.
 */
using System;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    public class CargarInformacionRegistraduriaPrc : IProcesoContinuo
    {
        readonly Motor _motor;

        public CargarInformacionRegistraduriaPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            Motor motorPensionado = PensionadoPrc.ObtenerMotorPensionados(_motor);
            List<Registraduria_MH> registraduriaLista = new List<Registraduria_MH>();

            // Both settings go through decimal.Parse, so a non-numeric value throws here and ends
            // the run; DayOfWeek counts Sunday as 0, so the default 4 matches Thursday.
            decimal diaSemana = decimal.Parse(_motor.LeerConfiguracion2("RNEC_DIA_C", "4"));
            decimal hora = decimal.Parse(_motor.LeerConfiguracion2("RNEC_HORA_C", "18"));

            decimal miercolesTarde = (int)DateTime.Now.DayOfWeek;
            decimal horaTarde = DateTime.Now.Hour;

            // Only the hour is compared, so with the default 18 any run from 18:00 to 18:59 on
            // that weekday passes.
            if (miercolesTarde == diaSemana && horaTarde == hora)
            {
                // Opción 1: Pensionados
                using (RegistraduriaServicioPrc registraduriaServicioPrc = new RegistraduriaServicioPrc(motorPensionado))
                {
                    try
                    {
                        registraduriaLista = registraduriaServicioPrc.ConsultaRegistraduriaMasiva();
                        registraduriaServicioPrc.InsertarRegistrosRegistraduria(registraduriaLista);
                    }
                    catch (Exception ex)
                    {
                        var msgError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        Console.WriteLine("REGISTRADURIA:PENSIONADOS -> " + msgError);
                    }
                }

                // Opción 2: Secretaria
                using (RegistraduriaServicioPrc registraduriaServicioPrc = new RegistraduriaServicioPrc(_motor))
                {
                    try
                    {
                        // Reuses the list from the first block; if the query there threw, this is
                        // still the empty list created above.
                        registraduriaServicioPrc.InsertarRegistrosRegistraduria(registraduriaLista);
                    }
                    catch (Exception ex)
                    {
                        var msgError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        Console.WriteLine("REGISTRADURIA:SECRETARIA -> " + msgError);
                    }
                }
            }
        }
    }
}
