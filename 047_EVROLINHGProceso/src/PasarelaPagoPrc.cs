/*
 * Thin process layer over PasarelaPagoBD for gateway configuration rows (PASARELAPAGO_TH) and
 * payment request rows (PETICIONPAGO_TH). Each operation opens a new PasarelaPagoBD on the shared
 * Motor inside a using block and returns its result unchanged, so the class keeps no state between
 * calls. CrearModelo and CrearModeloPago build starting rows that callers fill in before passing
 * them to the insert, update or select methods.
 */
using EVROLIN.HG.BD;
using System;

namespace EVROLIN.HG.Proceso
{
    public class PasarelaPagoPrc : BasePrc
    {
        public PasarelaPagoPrc(Motor MotorBD) : base(MotorBD) { }

        /// <summary>
        /// Crea modelo de PasarelaPago
        /// </summary>
        /// <returns></returns>
        public PasarelaPagoDs.PASARELAPAGO_THRow CrearModelo()
        {
            // The row is added to a fresh typed DataTable, so it belongs to that table with
            // RowState Added. Every decimal field starts at -1 and every string field at empty.
            PasarelaPagoDs.PASARELAPAGO_THRow Modelo = new PasarelaPagoDs.PASARELAPAGO_THDataTable().AddPASARELAPAGO_THRow(
            decimal.MinusOne, string.Empty,
            decimal.MinusOne, decimal.MinusOne, string.Empty, decimal.MinusOne, string.Empty, string.Empty, string.Empty, decimal.MinusOne);

            return Modelo;
        }

        public PasarelaPagoDs.PETICIONPAGO_THRow CrearModeloPago()
        {
            // Same pattern as CrearModelo. One decimal field starts at zero rather than -1, and
            // both DateTime fields start at DateTime.MinValue.
            PasarelaPagoDs.PETICIONPAGO_THRow Modelo = new PasarelaPagoDs.PETICIONPAGO_THDataTable().AddPETICIONPAGO_THRow(
                decimal.MinusOne, decimal.MinusOne, decimal.MinusOne, decimal.MinusOne, decimal.MinusOne, string.Empty,
                string.Empty, decimal.MinusOne, decimal.MinusOne, string.Empty, string.Empty, string.Empty, string.Empty,
                string.Empty, decimal.MinusOne, string.Empty, string.Empty, string.Empty, string.Empty, decimal.MinusOne,
                string.Empty, string.Empty, decimal.MinusOne, string.Empty, string.Empty, decimal.Zero,
                DateTime.MinValue, DateTime.MinValue);

            return Modelo;
        }

        public PasarelaPagoDs.PETICIONPAGO_THRow InsertarPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            // The using block disposes the BD object even when the call throws. The returned row
            // belongs to its DataTable, not to the disposed object.
            using (PasarelaPagoBD PasarelaPagoBD = new PasarelaPagoBD(Motor))
            {
                return PasarelaPagoBD.InsertarPago(Modelo);
            }
        }

        public PasarelaPagoDs.PETICIONPAGO_THRow ActualizarTransaccionPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            using (PasarelaPagoBD PasarelaPagoBD = new PasarelaPagoBD(Motor))
            {
                return PasarelaPagoBD.ActualizarTransaccionPago(Modelo);
            }
        }

        public PasarelaPagoDs.PETICIONPAGO_THRow ActualizarEstadoPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            using (PasarelaPagoBD PasarelaPagoBD = new PasarelaPagoBD(Motor))
            {
                return PasarelaPagoBD.ActualizarEstadoPago(Modelo);
            }
        }

        /// <summary>
        /// Actualiza el estado de una descarga de un certificado de pago
        /// </summary>
        /// <param name="dCodPeticion"></param>
        public void ActualizarDescarga(decimal dCodPeticion)
        {
            using (PasarelaPagoBD PasarelaPagoBD = new PasarelaPagoBD(Motor))
            {
                PasarelaPagoBD.ActualizarDescarga(dCodPeticion);
            }
        }

        public PasarelaPagoDs.PASARELAPAGO_THRow Seleccionar(PasarelaPagoDs.PASARELAPAGO_THRow Modelo)
        {
            using (PasarelaPagoBD PasarelaPagoBD = new PasarelaPagoBD(Motor))
            {
                return PasarelaPagoBD.Seleccionar(Modelo);
            }
        }

        public PasarelaPagoDs.PETICIONPAGO_THRow SeleccionarPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo)
        {
            using (PasarelaPagoBD PasarelaPagoBD = new PasarelaPagoBD(Motor))
            {
                return PasarelaPagoBD.SeleccionarPago(Modelo);
            }
        }

        /// <summary>
        /// Returns the count computed by PasarelaPagoBD for this request and connection code.
        /// </summary>
        public int ObtenerDescargasDisponibles(decimal dCodPeticion, string sCodConexion)
        {
            using (PasarelaPagoBD PasarelaPagoBD = new PasarelaPagoBD(Motor))
            {
                return PasarelaPagoBD.ObtenerDescargasDisponibles(dCodPeticion, sCodConexion);
            }
        }

        /// <summary>
        /// bFiltrarHistorico defaults to false and is passed to the data layer unchanged.
        /// </summary>
        public PasarelaPagoDs.PETICIONPAGO_THDataTable FiltrarPago(PasarelaPagoDs.PETICIONPAGO_THRow Modelo, bool bFiltrarHistorico = false)
        {
            using (PasarelaPagoBD PasarelaPagoBD = new PasarelaPagoBD(Motor))
            {
                return PasarelaPagoBD.FiltrarPago(Modelo, bFiltrarHistorico);
            }
        }
    }
}
