/*
 * Closes pension requests found in state 6 as expired terms, when the PREPENVALCIE switch is "S".
 * Each pension gets state 97 on the item and is saved through GuardarVencimientoTerminos with
 * prestacion state 2, code 99 and no user to assign. A failing pension is logged with its code and
 * the loop goes on.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
namespace EvbeLio.PE.Proceso
{
    public class ValidarCierreSolicitudPensionPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarCierreSolicitudPensionPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            // The switch is read once from the base Motor; any value other than "S", including the
            // default "N", turns the job off.
            var config = _motor.LeerConfiguracion2("PREPENVALCIE", "N");
            if (config != "S")
                return;
            using (PrestacionBD prestacionBD = new PrestacionBD(_motor))
            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_motor))
            {
                var datos = prestacionPensionPrc.SeleccionarPensionesXEstado(6m);
                foreach (var item in datos)
                {
                    try
                    {
                        var CODESTADOPRESTACION = 2m;
                        // Set on the item before saving so the save receives 97; if the save
                        // throws, the item keeps this value while the error is logged.
                        item.PrestacionPension.CODESTADOPRESTACIONPENSION = 97m;
                        prestacionBD.GuardarVencimientoTerminos(item.PrestacionPension, CODESTADOPRESTACION, 99m, null);
                    }
                    catch (Exception ex)
                    {
                        // Errors are recorded per prestacion so one bad pension does not stop the
                        // rest.
                        using (PrestacionPrc prestacionPrc = new PrestacionPrc(_motor))
                        {
                            var descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            prestacionPrc.InsertarPrestacionError(item.PrestacionPension.CODPRESTACION, "ValidarCierreSolicitudPension", descripcionError);
                        }
                    }
                }
            }
        }
    }
}
