/*
 * Loads a benefit's payment data, checks that either one chosen beneficiary or the whole benefit
 * is in the assigned-to-schedule state, and throws ApplicationException if not. Unless the call is
 * only for a report, it then reports the payment for that benefit or beneficiary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD; 
using EvbeLio.FM.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EstadoPrestacionAuxilioEnum = FendaNo.Modelo.PE.EstadoPrestacionAuxilioEnum;
using EnumHelper = FendaNo.Comun.Enums.Enumerador;

namespace EvbeLio.PE.Proceso
{
    public partial class AuxiliosPrc: BasePrc
    { 


        #region Métodos Públicos
        /// <summary>
        /// A codAuxilioBeneficiario of -1 checks the benefit's own state; any other value checks
        /// only that beneficiary's payment state. Reporting runs only when esReporte is false.
        /// </summary>
        public PagoAuxilioItem GestionarPagoAuxilio(decimal codPrestacion, decimal codAuxilioBeneficiario, List<Banco_MPE> _bancoLista, bool esReporte = false)
        {
            //seleccionamos la prestación
            var _auxilioItem = SeleccionarPagoAuxilio(codPrestacion, _bancoLista == null);
            if (_auxilioItem == null)
                throw new ApplicationException(string.Format("No se encontro una prestación para reportar Código de prestación {0}", codPrestacion));
            
            //Validamos si el estado esta en Asignada a cronograma para pagar 
            //validamos con el id or el beneficiario y solo reportamos la prestación en ese nivel
           

            if (codAuxilioBeneficiario != -1)
            {

                // If the code matches no beneficiary of the loaded benefit, an exception follows,
                // even if the benefit itself is in a valid state.
                var _auxilioBeneficiarioItem = _auxilioItem.AuxilioBeneficiario.FirstOrDefault(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
                if (_auxilioBeneficiarioItem == null)
                    throw new ApplicationException(string.Format("No se encontro un beneficiario para reportar Código de beneficiario {0}", codAuxilioBeneficiario));
                // The enum is cast to the helper type to read its Id, then to decimal to match the
                // stored code.
                if (_auxilioBeneficiarioItem.CODESTADOPAGO != (decimal)((EnumHelper)EstadoPrestacionAuxilioEnum.AsignadaACronograma).Id)
                {
                    var _beneficiarioAuxilio = ObteneEstadoAuxilio(_auxilioItem.Auxilio.CODESTADOPRESTACION);
                    throw new ApplicationException("No se puede reportar una prestación en estado " + _beneficiarioAuxilio.ESTADOPRESTACION);

                }
            }
            else
            {
                if (_auxilioItem.Auxilio.CODESTADOPRESTACION != (decimal)((EnumHelper)EstadoPrestacionAuxilioEnum.AsignadaACronograma).Id)
                {
                    var _estadoAuxilio = ObteneEstadoAuxilio(_auxilioItem.Auxilio.CODESTADOPRESTACION);
                    throw new ApplicationException("No se puede reportar una prestación en estado " + _estadoAuxilio.ESTADOPRESTACION);

                }
            }

            //realizmos la función de reportar 

            if (!esReporte)
                ReportarPagoAuxilios(codPrestacion, codAuxilioBeneficiario);

            // The loaded item is returned whether or not reporting ran.
            return _auxilioItem;
        }
        #endregion
    }
}
