/*
 * Continuous process that takes the novelties returned by NovedadesParaReportarHosvital, reports
 * each one through NovedadGalbedexPrc and marks it as reported. A failure on one novelty is stored
 * through InsertarNovedadError under its CODNOVEDAD, and that novelty stays unmarked. The process
 * uses the motor it was given directly, not a derived pensioner motor.
 */
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using System;
using EVROLIN.HG.Proceso;
using System.Threading.Tasks;

namespace EvbeLio.PP.Proceso
{
    public class ReportarHosvitalProcesoContinuoPrc : IProcesoContinuo
    {
        private readonly EVROLIN.HG.BD.Motor _motor;

        public ReportarHosvitalProcesoContinuoPrc(EVROLIN.HG.BD.Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {


            using (NovedadBD novedadBD = new NovedadBD(_motor))
            {

                var novedades = novedadBD.NovedadesParaReportarHosvital();

                foreach (var novedad in novedades)
                {
                    // A new NovedadGalbedexPrc is created and disposed for each novelty.
                    using (NovedadGalbedexPrc novedadPrc = new NovedadGalbedexPrc(_motor))
                    {
                        try
                        {
                            // Blocks until the async report completes; ActualizarNovedadReportada
                            // runs only if it did not throw.
                            Task.Run(async () => { await novedadPrc.InteroperabilidadNovedad(novedad); }).GetAwaiter().GetResult();
                            novedadBD.ActualizarNovedadReportada(novedad);
                        }
                        catch (Exception e)
                        {
                            var error = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(e);
                            novedadBD.InsertarNovedadError(novedad.CODNOVEDAD, error);
                        }
                    }
                }


            }

        }
    }
}
