/*
 * Applies tacit withdrawal to economic benefits that meet the criteria of
 * PrestacionesParaDesistimientoTacito. The criteria can be limited by an optional cutoff date read
 * from configuration. Eligible benefits are grouped by connection code, and a connection-specific
 * motor runs Desistir on each benefit. Each withdrawal uses motive code 99 and a fixed explanatory
 * note. A failure on one benefit becomes an observation, written through the base-motor process,
 * and does not stop the rest.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;
using EVROLIN.HG.Proceso;
using DesistirViewModel = FendaNo.Modelo.PE.TO.DesistirViewModel_TO;

namespace EvbeLio.PE.Proceso
{
    public class DesistimientoTacitoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;

        public DesistimientoTacitoPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (PrestacionEconomicaPrc prct = new PrestacionEconomicaPrc(_motor))
            {
                using (BD.PrestacionEconomicaBD DTO = new BD.PrestacionEconomicaBD(_motor))
                {

                    // An empty default is returned when the key has no value, and this leads to a
                    // null cutoff below.
                    string fechaCorteStr = PrestacionEconomicaPrc.ConfiguracionPrestacion(_motor, "DESTACFECDES", "");

                    DateTime? fechaCorte = null;
                    if (!string.IsNullOrWhiteSpace(fechaCorteStr))
                        fechaCorte = DateTime.ParseExact(fechaCorteStr, "yyyyMMdd", null);

                    var prestacionesAcompletar = DTO.PrestacionesParaDesistimientoTacito(fechaCorte);
                    if (prestacionesAcompletar != null && prestacionesAcompletar.Any())
                    {
                        // Distinct means each connection's motor is obtained once and serves all
                        // benefits on that connection.
                        var listaConexiones = prestacionesAcompletar.Select(x => x.CODCONEXION).Distinct();
                        foreach (var conexionItem in listaConexiones)
                        {
                            var motorNov = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerMotor(_motor, conexionItem);
                            // Benefits on a connection without a motor are skipped silently.
                            if (motorNov == null) continue;

                            using (ProcesoPrestacionPrc prctPrsActEco = new ProcesoPrestacionPrc(motorNov))
                            {
                                foreach (var prestacionItem in prestacionesAcompletar.Where(x => x.CODCONEXION == conexionItem))
                                {
                                    try
                                    {
                                        // Every automatic withdrawal gets the same motive code 99
                                        // and the same observation text.
                                        DesistirViewModel model = new DesistirViewModel
                                        {
                                            CodPrestacionEconomica = prestacionItem.CODPRESTACIONECONOMICA,
                                            CodMotivoDesistimiento = 99,
                                            ObsDesistimiento = "Se aplico el desistimiento automático tras cumplir el máximo de días sin gestionar la prestación"
                                        };

                                        prctPrsActEco.Desistir(model);
                                    }
                                    catch (Exception ex)
                                    {
                                        var mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                        // Recorded through the base-motor process, so the failing
                                        // benefit keeps a trace even when Desistir fails on the
                                        // connection motor.
                                        prct.InsertarPrestacionObservacion(prestacionItem.CODPRESTACIONECONOMICA, "Error Desistimiento Tácito: " + mensaje);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
