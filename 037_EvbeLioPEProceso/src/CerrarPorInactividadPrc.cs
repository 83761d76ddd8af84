/*
 * For each entity and connection pair, obtains a per-entity engine and closes every vigencia id
 * that the engine loads for closure by inactivity. The outer database object stays open for the
 * whole run, and each inner one lasts for one entity. A failure on one vigencia is stored as that
 * vigencia's last error rather than stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Proceso
{
    public class CerrarPorInactividadPrc: IProcesoContinuo
    {
        private readonly Motor _motor;

        public CerrarPorInactividadPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (var bdPrestacion = new PrestacionEconomicaPrc(_motor))
            {
                var consultaInfo = bdPrestacion.SeleccionarEntidadConexionLista();

                // A null or empty list ends the run with nothing done.
                if (consultaInfo == null || !consultaInfo.Any()) return;

                foreach (var item in consultaInfo)
                {
                    var entidad = item.Item1;
                    var conexion = item.Item2;

                    // Only entities with USARAPI not "S" and an ACTIVA "S" connection are
                    // processed.
                    if (entidad.USARAPI == "S" || conexion.ACTIVA != "S") continue;

                    var motorSistema = UtilHGPrc.ObtenerMotor(_motor, entidad.CODENTIDAD, true, "");

                    // An entity whose engine cannot be obtained is skipped.
                    if (motorSistema == null)
                    {
                        continue;
                    }

                    using (var bdCert = new CertificacionCesantiasPrc(motorSistema))
                    {
                        // A null result is treated as an empty list.
                        var vigencias = bdCert.CargarParaCerrarPorInactividad() 
                            ?? new List<decimal>();
                        foreach (var idvigencia in vigencias)
                        {
                            // The try is per vigencia, so one failure does not block the remaining
                            // ids.
                            try
                            {
                                bdCert.CerrarPorInactividad(idvigencia);
                            }
                            catch (Exception err)
                            {
                                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(err);
                                bdCert.ActualizarUltimoError(idvigencia, "Cerrar por inactividad: " + mensaje);
                            }
                        }
                    }
                }
            }
        }

    }
}
