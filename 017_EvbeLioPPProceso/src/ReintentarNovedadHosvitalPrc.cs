/*
 * Retries plant-staff novelties that failed earlier. It reads the pending rows selected with "I"
 * and "ERR", rebuilds a NovedadPlanta from each row and hands it to one shared NovedadGalbedexPrc.
 * Each row's outcome is written back through the same NovedadBD, so a failure on one row is
 * recorded and the loop moves on to the next.
 */
using System;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    public class ReintentarNovedadHosvitalPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public ReintentarNovedadHosvitalPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (var novedadBD = new NovedadBD(_motor))
            {
                var novedadesPendientes = novedadBD.SeleccionarNovedadesPendientes("I", "ERR");

                using (var novedad = new NovedadGalbedexPrc(_motor))
                {
                    foreach (var pendiente in novedadesPendientes)
                    {
                        try
                        {
                            try
                            {
                                // Each .Value read throws InvalidOperationException when its
                                // column is null. That happens inside the inner try, so such a row
                                // keeps its current state and stores that message.
                                var modelo = new NovedadPlanta()
                                {
                                    CodEmpleado = pendiente.CODEMPLEADO.Value,
                                    CodSituacionLaboral = pendiente.CODSITUACIONLABORAL.Value,
                                    CodVinculacionNovedad = pendiente.CODVINCULACIONNOVEDAD.Value,
                                    NumVinculacion = pendiente.NUMVINCULACION.Value,
                                    FechaIni = pendiente.FECHAINI.Value
                                };

                                novedad.ProcesarNovedadPlanta(modelo , false);

                                // Reached only if processing did not throw: the row moves to state
                                // "H" and its error text is cleared.
                                novedadBD.ActualizarNovedadPendiente(pendiente.SECUENCIA, "H", "");
                            }
                            catch (Exception e)
                            {
                                novedadBD.ActualizarNovedadPendiente(pendiente.SECUENCIA, pendiente.ESTADO, e.Message.ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reached only when writing the failure back in the inner catch itself
                            // throws. The full exception text is then stored as a separate error
                            // keyed by the row's NUMVINCULACION.
                            var mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            novedadBD.InsertarNovedadError(pendiente.NUMVINCULACION.Value, mensaje);
                        }
                    }
                }
            }
        }
    }
}
