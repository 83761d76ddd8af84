/*
 * Activates the edict for transfer acts notified in mode 2 that do not have it active yet, once
 * enough business days have passed. Rows are listed through the base Motor, grouped by entity, and
 * each entity must have NOTAA_AEDI_TRA set to "S" and a positive NOTAA_AEDI_TITR. For each row the
 * business days from the act's creation to today are counted and, at or past the setting,
 * ActivarEdicto runs. Errors are logged per row.
 */
using System;
using System.Linq;
using EvbeLio.PE.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
namespace EvbeLio.PE.Proceso
{
    internal class ValidarTrasladoActoActivarEdictoPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarTrasladoActoActivarEdictoPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            
            using (TrasladoActoPrc trasladoActoPrc = new TrasladoActoPrc(_motor))
            {
                // Where is deferred, so this filter runs again each time datos is enumerated
                // below.
                var datos = trasladoActoPrc.SeleccionarTrasladoXNotificacion(16m, 2m).Where(x=>x.ActoNotficacion.ACTIVAREDICTO != "S");
                if (!datos.Any())
                    return;
                foreach (var codEntidad in datos.Select(x => x.CodEntidad).Distinct())
                {
                    var _motorEntidad = UtilHGPrc.ObtenerMotor(_motor, codEntidad);
                    var activar = _motorEntidad.LeerConfiguracion2("NOTAA_AEDI_TRA", "N");
                    if (activar != "S")
                        continue;
                    // Unparsable text throws outside the per-row try and ends the run; zero or
                    // less skips the entity.
                    var diasHabilesEspera = decimal.Parse(_motorEntidad.LeerConfiguracion2("NOTAA_AEDI_TITR", "0"));
                    if (diasHabilesEspera <= 0)
                    {
                        continue;
                    }
                    foreach (var item in datos.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            // Built per row on the entity Motor so the count uses that entity's
                            // data.
                            UtilHGBD utilHGBD = new UtilHGBD(_motorEntidad);
                            var diferenciaDias = utilHGBD.DiferenciaDiasHabiles(1, item.ActoNotficacion.FECHACREACION, DateTime.Today);
                            // With a setting of 5, a count of 4 waits and a count of 5 or more
                            // activates the edict.
                            if (diferenciaDias >= diasHabilesEspera)
                            {
                                // Goes through the outer instance made with the base Motor, while
                                // settings and error logs use the entity Motor.
                                trasladoActoPrc.ActivarEdicto(item.PrestacionTraslado.CODPRESTACION, item.ActoNotficacion.CODTRASLADOACTO);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing row is logged under its prestacion code and the loop
                            // continues.
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(_motorEntidad))
                            {
                                var descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(item.PrestacionTraslado.CODPRESTACION, "ValidarTrasladoActoActivarEdicto", descripcionError);
                            }
                        }
                    }
                }
            }
        }
    }
}
