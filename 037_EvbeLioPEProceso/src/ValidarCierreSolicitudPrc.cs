/*
 * Closes auxilio requests waiting in the CerrarSolicitud time state, when the PREAUXVALCIE switch
 * is "S". Each is moved to the ResueltoVencimientoTerminos step through ActualizarSolicitud on the
 * same AuxiliosPrc that listed it. Failures are logged per prestacion and do not stop the loop.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;

namespace EvbeLio.PE.Proceso
{
    public class ValidarCierreSolicitudPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarCierreSolicitudPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            // Read from the base Motor only; any value but "S" skips the run.
            var config = _motor.LeerConfiguracion2("PREAUXVALCIE", "N");
            if (config != "S")
                return;
            using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_motor))
            {
                // The enum Id is cast to decimal because the state query takes decimal codes.
                var datos = auxiliosPrc.SeleccionarAuxiliosXEstado((decimal)EstadoTiempoAuxilioEnum.CerrarSolicitud.Id);
                foreach (var item in datos)
                {
                    try
                    {
                        // Arguments 0 and false are passed as they stand for every request.
                        auxiliosPrc.ActualizarSolicitud(item.Auxilio.CODPRESTACION, (decimal)EstadoPasoAuxilioEnum.ResueltoVencimientoTerminos.Id, 0, false);
                    }
                    catch (Exception ex)
                    {
                        // A failing request is logged under its own code and the loop continues.
                        using (PrestacionPrc prestacionPrc = new PrestacionPrc(_motor))
                        {
                            var descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            prestacionPrc.InsertarPrestacionError(item.Auxilio.CODPRESTACION, "ValidarCierreSolicitud", descripcionError);
                        }
                    }
                }
            }
        }
    }
}
