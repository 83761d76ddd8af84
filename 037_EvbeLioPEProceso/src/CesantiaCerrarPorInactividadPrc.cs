/*
 * Closes economic benefits for inactivity, entity by entity. The base-motor process loads the
 * candidate benefits and resolves each one's entity and connection. Entities flagged to use the
 * API and connections not marked active are skipped. Each remaining benefit is closed with a
 * process bound to that entity's own motor. A failure is recorded as an error on the benefit with
 * that same process.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using EVROLIN.HG.Proceso;
using FendaNo.Modelo.PE;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.PE.Proceso
{
    public class CesantiaCerrarPorInactividadPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public CesantiaCerrarPorInactividadPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Ejecutar()
        {
            using (PrestacionEconomicaPrc prct = new PrestacionEconomicaPrc(_motor))
            {
                List<PrestacionEntidad_M> prestaciones = prct.CargarParaCerrarPorInactividad();
                foreach (PrestacionEntidad_M item in prestaciones)
                {
                    Tuple<Entidad_MH, Conexion_MH> datosEntidad = prct.SeleccionarEntidadConexion(item.CodEntidad);

                    // Benefits whose entity and connection cannot be resolved are left untouched.
                    if (datosEntidad == null) continue;
                    Entidad_MH ent = datosEntidad.Item1;
                    Conexion_MH conEnt = datosEntidad.Item2;

                    // Only the exact value "S" counts: USARAPI "S" skips, and ACTIVA with any
                    // other value, including null, skips.
                    if (ent.USARAPI == "S" || conEnt.ACTIVA != "S") continue;

                    // Here the motor is looked up by entity code, not by a connection code.
                    Motor motorEnt = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerMotor(_motor, ent.CODENTIDAD);
                    if (motorEnt == null) continue;

                    using (PrestacionEconomicaPrc prctPrsEnt = new PrestacionEconomicaPrc(motorEnt))
                    {
                        try
                        {
                            prctPrsEnt.CerrarPorInactividad(item.CodPrestacionEconomica);
                        }
                        catch (Exception ex)
                        {
                            string mensaje = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            // The error insert is outside the try, so an exception it throws ends
                            // the whole run.
                            prctPrsEnt.InsertarPrestacionEconomicaError(item.CodPrestacionEconomica, "Cerrar por inactividad: " + mensaje);
                        }
                    }
                }
            }
        }
    }
}
