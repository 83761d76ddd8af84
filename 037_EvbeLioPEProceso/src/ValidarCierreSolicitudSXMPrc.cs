/*
 * Closes SXM-listed requests in state 6 as expired terms, when PRESXMVALCIE is "S". For each row
 * the prestacion type is looked up; a "CES" type loads its Ces record and sets its state to 20,
 * then GuardarVencimientoTerminos saves with prestacion state 2 and code 99. Errors are logged per
 * row so the rest keep going.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using FendaNo.Modelo.PE;
namespace EvbeLio.PE.Proceso
{
    public class ValidarCierreSolicitudSXMPrc : IProcesoContinuo
    {
        private readonly Motor _motor;
        public ValidarCierreSolicitudSXMPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            var config = _motor.LeerConfiguracion2("PRESXMVALCIE", "N");
            if (config != "S")
                return;
            using (PrestacionSXMBD prestacionSXMBD = new PrestacionSXMBD(_motor))
            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(_motor))
            {
                var datos = prestacionSXMBD.SeleccionarPrestacionSXMXEstado(6m);
                // These two are never assigned in this method, so every save passes null for them.
                PrestacionOTPen_MPE prestacionOTPen = null;
                PrestacionOTAux_MPE prestacionOTAux = null;
                foreach (var item in datos)
                {
                    try
                    {
                        var CODESTADOPRESTACION = 2m;
                        // Declared inside the loop so a Ces object from one row never carries into
                        // the next.
                        PrestacionOTCes_MPE prestacionOTCes = null;
                        var TipoPresta = prestacionOTBD.TipoPresXCodTipoPrestacion(item.PrestacionOT.CODTIPOPRESTACION);
                        // For any type other than "CES" all three objects passed to the save are
                        // null.
                        if (TipoPresta == "CES")
                        {
                            prestacionOTCes = prestacionOTBD.SeleccionarPrestacionCes(item.PrestacionOT.CODPRESTACION);
                            // The state is set on the loaded object before saving, so the save
                            // receives 20.
                            prestacionOTCes.CODESTADOPRESTACION = 20m;
                        }
                        prestacionOTBD.GuardarVencimientoTerminos(prestacionOTPen, prestacionOTAux, prestacionOTCes, CODESTADOPRESTACION, 99m);
                    }
                    catch (Exception ex)
                    {
                        // Logged under the row's prestacion code; the loop then goes to the next
                        // row.
                        using (PrestacionPrc prestacionPrc = new PrestacionPrc(_motor))
                        {
                            var descripcionError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            prestacionPrc.InsertarPrestacionError(item.PrestacionOT.CODPRESTACION, "ValidarCierreSolicitudSXMPrc", descripcionError);
                        }
                    }
                }
            }
        }
    }
}
