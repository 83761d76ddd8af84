/*
 * Resolves auxilio requests in the automatic withdrawal time state as expired terms and emails
 * about them. Ejecutar lists all such requests through the base Motor, groups them by entity, and
 * only for entities whose PREAUXVALDETA is "S" updates each request with that entity's Motor and
 * then sends the mail. Each request has its own try, so a failure is logged and the rest continue.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;

namespace EvbeLio.PE.Proceso
{
    public class ValidarDesistimientoTacitoAuxilioPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarDesistimientoTacitoAuxilioPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_motor))
            {
                // The list spans every entity; an empty list ends the run before any entity Motor
                // is made.
                var datos = auxiliosPrc.SeleccionarAuxiliosXEstado((decimal)EstadoTiempoAuxilioEnum.DesistimientoAutomático.Id);
                if (!datos.Any())
                    return;
                foreach (var codEntidad in datos.Select(x => x.CodEntidad).Distinct())
                {
                    // Configuration, updates, mail and error logging for this entity all go
                    // through this Motor.
                    var _motorEntidad = UtilHGPrc.ObtenerMotor(_motor, codEntidad);
                    // Read per entity, so each entity turns the job on or off for its own
                    // requests.
                    var config = _motorEntidad.LeerConfiguracion2("PREAUXVALDETA", "N");
                    if (config != "S")
                        continue;
                    foreach (var item in datos.Where(x => x.CodEntidad == codEntidad))
                    {
                        try
                        {
                            // A new AuxiliosPrc bound to the entity Motor is used, rather than the
                            // outer one on _motor.
                            using (AuxiliosPrc auxiliosPrc2 = new AuxiliosPrc(_motorEntidad))
                            {
                                auxiliosPrc2.ActualizarSolicitud(item.Auxilio.CODPRESTACION, (decimal)EstadoPasoAuxilioEnum.ResueltoVencimientoTerminos.Id, 0, false);
                                // Sent only after the update returns; if the update throws, no
                                // mail goes out and the error is logged.
                                auxiliosPrc2.EnviarCorreo(item.Auxilio.CODPRESTACION);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is stored through the entity Motor with the request code.
                            using (PrestacionPrc prestacionPrc = new PrestacionPrc(_motorEntidad))
                            {
                                var descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                prestacionPrc.InsertarPrestacionError(item.Auxilio.CODPRESTACION, "ValidarDesistimientoTacitoAuxilio", descripcionError);
                            }
                        }
                    }
                }
            }
        }
    }
}
