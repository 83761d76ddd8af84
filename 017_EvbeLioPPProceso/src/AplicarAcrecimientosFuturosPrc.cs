/*
 * Runs as a continuous process that loads the acrecimiento records that are due to be applied and
 * applies each one by its CODACRECIMIENTO. Both database helpers are built on the pensioner motor
 * obtained from ObtenerMotorPensionados, and both are disposed when the run ends. A failure on one
 * record is stored as its pensioner's last error, and the loop moves on to the next record.
 */
using System;
using EVROLIN.HG.Proceso;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Proveedor que se encarga de aplicar acrecimientos que están programados para el futuro
    /// </summary>
    public class AplicarAcrecimientosFuturosPrc : IProcesoContinuo
    {
        /// <summary>
        /// Base motor given by the caller; Ejecutar derives the pensioner motor from it on every
        /// run.
        /// </summary>
        private readonly Motor _motor;

        public AplicarAcrecimientosFuturosPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            Motor motorPensionado = PensionadoPrc.ObtenerMotorPensionados(_motor);
            using (PensionadoAcrecimientoPrc acrecimientoPensionadoBD = new PensionadoAcrecimientoPrc(motorPensionado))
            {
                using (PensionadoPrc pensionadoBD = new PensionadoPrc(motorPensionado))
                {
                    ICollection<Acrecimientos_MPP> acrecimientos = acrecimientoPensionadoBD.CargarAcrecimientosFuturosParaAplicar();

                    // A null or empty result ends the run without touching any pensioner.
                    if (acrecimientos != null && acrecimientos.Any())
                    {
                        foreach (Acrecimientos_MPP acrecimiento in acrecimientos)
                        {
                            try
                            {
                                acrecimientoPensionadoBD.AplicarAcrecimientoFuturo(acrecimiento.CODACRECIMIENTO);
                            }
                            catch (Exception ex)
                            {
                                // The error is caught per record so one failure does not stop the
                                // rest. The message is stored under the record's NUMVINCULACION,
                                // prefixed with the acrecimiento code.
                                var error = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                pensionadoBD.ActualizarUltimoErrorPensionado(acrecimiento.NUMVINCULACION,
                                    $"Error aplicando acrecimiento {acrecimiento.CODACRECIMIENTO}: {error}");
                            }
                        }
                    }
                }
            }
        }
    }
}
