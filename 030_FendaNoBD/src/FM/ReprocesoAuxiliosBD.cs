/*
 * Supports reprocessing of auxilio payment schedules. It reads a schedule's PagoAuxilios rows and
 * adds each one's beneficiary bank data and prestación state, builds view items for the reproceso
 * detail rows, and writes corrections and state changes back. Every payment and beneficiary lookup
 * uses the pair of prestación code and auxilio beneficiary code. SeleccionarPago and
 * SeleccionarBeneficiario therefore return the first row that matches both. Beneficiary and
 * prestación changes are saved on _PEContexto and payment-row changes on _FMContexto, each with
 * its own SaveChanges call. Every item built goes through CargaBeneficiario, which runs its own
 * queries for that detail row.
 */
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// Reprocesamiento de pagos de auxilios (cronogramas de tipo Auxilios): los pagos del cronograma están en
    /// PAGOAUXILIOS_TFM (uno por prestación y beneficiario), los beneficiarios en AuxilioBeneficiario_MPE y la
    /// prestación en PrestacionEconomica_MPE. El detalle del reproceso
    /// (REPROCESOCRONOGRAMADET) guarda lo que devolvió el banco para cada fila.
    /// </summary>
    public class ReprocesoAuxiliosBD : ReprocesoBD
    {
        public ReprocesoAuxiliosBD(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// Pagos del cronograma, uno por beneficiario, con su documento y cuenta.
        /// </summary>
        public async Task<List<ReprocesoPagoItem>> ListarReprocesoPagoAsync(ReprocesoCronogramaFiltroViewModel filtro)
        {
            // The cronograma is found by its text code. The payment rows point to its numeric
            // CODCRONOGRAMA, so that is the value used in the filter below.
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            var pagos = await _FMContexto.PagoAuxilios_MFM.Where(x => x.CODCRONOGRAMA == cronograma.CODCRONOGRAMA).ToListAsync();
            // Collects the payments' prestación codes so beneficiaries and prestaciones are each
            // fetched in one query rather than one per payment. A code appears once for every
            // beneficiary of the same prestación, which Contains handles without harm.
            var codigos = pagos.Select(x => x.CODPRESTACION).ToList();
            var beneficiarios = await _PEContexto.AuxilioBeneficiario_MPE.Where(x => codigos.Contains(x.CODPRESTACION)).ToListAsync();
            var prestaciones = await _PEContexto.PrestacionEconomica_MPE.Where(x => codigos.Contains(x.CODPRESTACIONECONOMICA)).ToListAsync();

            // The join is done in memory and each payment always yields one item. If no
            // beneficiary or prestación matches, the document, bank and account are null and the
            // numeric codes fall back to 0.
            return pagos.Select(x =>
            {
                // Both codes must match because one prestación can have several beneficiaries.
                // Matching on CODPRESTACION alone would give every beneficiary the first one's
                // account.
                var beneficiario = beneficiarios.FirstOrDefault(b => b.CODPRESTACION == x.CODPRESTACION && b.CODAUXILIOBENEFICIARIO == x.CODAUXILIOBENEFICIARIO);
                // All beneficiaries of a prestación share one prestación row, so only its code is
                // compared.
                var prestacion = prestaciones.FirstOrDefault(p => p.CODPRESTACIONECONOMICA == x.CODPRESTACION);
                // EstadoPrestacion holds the payment row's letter state, the one the methods below
                // set to P, R or C. CodEstadoPrestacion is the numeric state of the prestación
                // itself.
                return new ReprocesoPagoItem
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodAuxilioBeneficiario = x.CODAUXILIOBENEFICIARIO,
                    CodEmpleado = x.CODEMPLEADO ?? 0,
                    NumeroDocumento = beneficiario?.NUMDOCUMENTO,
                    CodBanco = beneficiario?.CODBANCO,
                    NumeroCuenta = beneficiario?.NUMEROCUENTA,
                    CodCronograma = x.CODCRONOGRAMA,
                    CodEstadoPrestacion = prestacion?.CODESTADOPRESTACION ?? 0,
                    EstadoPrestacion = x.ESTADO,
                    Valor = x.VALOR ?? 0,
                    CodTipoPrestacion = prestacion?.CODTIPOPRESTACION ?? 0
                };
            }).ToList();
        }

        /// <summary>
        /// Filas del reproceso del cronograma, con el beneficiario de cada una.
        /// </summary>
        public async Task<List<ReprocesoItem>> ConsultarReproceso(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            // Both the cronograma and its reproceso must exist, because their fields are read here
            // without a null check.
            var reproceso = obtenerReprocesoCodCronograma(cronograma.CODCRONOGRAMA);
            var detalles = await _FMContexto.ReprocesoCronogramaDet_MFM.Where(x => x.CODREPROCESOCRONOGRAMA == reproceso.CODREPROCESOCRONOGRAMA).ToListAsync();
            // Each detail row goes through CrearItem, which runs separate beneficiary lookups per
            // row. N rows therefore cost at least N extra queries.
            return detalles.Select(x => CrearItem(x, reproceso, filtro.CodCronogramaTexto)).ToList();
        }

        public ReprocesoItem obtenerReprocesoItem(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var reproceso = obtenerReproceso(detalle.CODREPROCESOCRONOGRAMA);
            // No cronograma text is passed when a single row is built.
            var item = CrearItem(detalle, reproceso, null);
            var beneficiario = SeleccionarBeneficiario(detalle.CODPRESTACION, detalle.CODBENEFICIARIO);
            // The first and second names are joined and trimmed, so a missing second name leaves
            // no trailing space: "ANA" with a null NOMBRE2 becomes "ANA " and then "ANA". When
            // there is no beneficiary, the item keeps whatever CrearItem put in it.
            item.NombreBeneficiario = beneficiario == null ? item.NombreBeneficiario : $"{beneficiario.NOMBRE1} {beneficiario.NOMBRE2}".Trim();
            item.ApellidoBeneficiario = beneficiario == null ? item.ApellidoBeneficiario : $"{beneficiario.APELLIDO1} {beneficiario.APELLIDO2}".Trim();
            // The beneficiary's representative email is used first. The prestación's EMAIL is used
            // only when that is null, and a missing prestación gives null.
            item.Email = beneficiario?.RPTEEMAIL ?? Seleccionar(detalle.CODPRESTACION)?.EMAIL;
            return item;
        }

        /// <summary>
        /// Names, document and relationship come from AuxilioBeneficiario_MPE, but the bank,
        /// account and account type come from the reproceso detail row. When there is no
        /// beneficiary, the document number falls back to the detail's NUMERODOCUMENTO and the
        /// numeric codes fall back to 0. The "Original" fields are filled with the same values as
        /// the editable ones.
        /// </summary>
        public AuxilioBeneficiario_M CargaBeneficiario(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var beneficiario = SeleccionarBeneficiario(detalle.CODPRESTACION, detalle.CODBENEFICIARIO);
            return new AuxilioBeneficiario_M
            {
                CodReprocesoDet = detalle.CODREPROCESOCRONOGRAMADET,
                CodPrestacion = detalle.CODPRESTACION,
                CodAuxilioBeneficiario = detalle.CODBENEFICIARIO,
                CodTipoDocumento = beneficiario?.CODTIPODOCUMENTO ?? 0,
                CodTipoDocumentoOriginal = beneficiario?.CODTIPODOCUMENTO ?? 0,
                NumDocumento = beneficiario?.NUMDOCUMENTO ?? detalle.NUMERODOCUMENTO,
                NumeroDocumentoOriginal = beneficiario?.NUMDOCUMENTO ?? detalle.NUMERODOCUMENTO,
                NombreCompleto = beneficiario?.NOMBRECOMPLETO,
                Nombre1 = beneficiario?.NOMBRE1,
                Nombre2 = beneficiario?.NOMBRE2,
                Apellido1 = beneficiario?.APELLIDO1,
                Apellido2 = beneficiario?.APELLIDO2,
                CodParentesco = beneficiario?.CODPARENTESCO ?? 0,
                CodBanco = detalle.CODBANCO,
                NumeroCuenta = detalle.NUMEROCUENTA,
                CodCuentaTipo = detalle.TIPOCUENTA?.ToString(),
                RpteNumDocumento = beneficiario?.RPTENUMDOCUMENTO,
                RpteNombreCompleto = beneficiario?.RPTENOMBRECOMPLETO,
                RpteEmail = beneficiario?.RPTEEMAIL
            };
        }

        /// <summary>
        /// Guarda los datos corregidos en el beneficiario del auxilio y en el detalle del reproceso.
        /// </summary>
        public void actualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            var detalle = obtenerReprocesoDet(modelo.CodReprocesoDet);
            // The beneficiary is found through the detail row's codes, not through the model's own
            // CodPrestacion or CodAuxilioBeneficiario. The edit therefore lands on the beneficiary
            // the detail row points to.
            var beneficiario = SeleccionarBeneficiario(detalle.CODPRESTACION, detalle.CODBENEFICIARIO);
            // With no matching beneficiary, only the detail row is handed on.
            if (beneficiario != null)
            {
                beneficiario.NOMBRE1 = modelo.Nombre1;
                beneficiario.NOMBRE2 = modelo.Nombre2;
                beneficiario.APELLIDO1 = modelo.Apellido1;
                beneficiario.APELLIDO2 = modelo.Apellido2;
                beneficiario.NOMBRECOMPLETO = modelo.NombreCompleto;
                // Bank, account type and account are copied as given, nulls included, so an empty
                // field in the model clears the stored value.
                beneficiario.CODBANCO = modelo.CodBanco;
                beneficiario.CODCUENTATIPO = modelo.CodCuentaTipo;
                beneficiario.NUMEROCUENTA = modelo.NumeroCuenta;
                // The PE context is saved before ActualizarDetalle runs, so the beneficiary change
                // is already written when the detail update starts.
                _PEContexto.SaveChanges();
            }

            // The detail row receives the same model whether or not a beneficiary was found.
            ActualizarDetalle(detalle, modelo);
        }

        /// <summary>
        /// Deja el pago rechazado del beneficiario pendiente ("P") para que pueda asignarse a un nuevo cronograma.
        /// </summary>
        public void AprobarParaPago(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            // The payment is found by the detail row's prestación and beneficiary codes. If none
            // exists, the call does nothing.
            var pago = SeleccionarPago(detalle.CODPRESTACION, detalle.CODBENEFICIARIO);
            if (pago == null)
                return;
            pago.ESTADO = "P";
            // The audit fields record the motor's user and the server's local time.
            pago.USUARIOMODIFICACION = Motor.Usuario;
            pago.FECHAMODIFICACION = DateTime.Now;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Mueve el pago del beneficiario al cronograma dado con el estado dado (beneficiario -1: el pago de la prestación sin beneficiario).
        /// </summary>
        public void ActualizarAsignarPagoAuxilios(decimal codPrestacion, decimal codAuxilioBeneficiario, decimal codCronograma, string estado)
        {
            // The payment is located by the code pair, not by cronograma. A payment is therefore
            // moved whichever schedule it is in now, and a missing one is left alone without any
            // signal to the caller.
            var pago = SeleccionarPago(codPrestacion, codAuxilioBeneficiario);
            if (pago == null)
                return;
            pago.CODCRONOGRAMA = codCronograma;
            pago.ESTADO = estado;
            pago.USUARIOMODIFICACION = Motor.Usuario;
            pago.FECHAMODIFICACION = DateTime.Now;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Estado y paso del trámite de la prestación, una sola vez por prestación (successExist: primera fila).
        /// </summary>
        public void ActualizarEstadoPrestacionAuxilios(ReprocesoPagoItem pagoItem, decimal estadoPres, decimal estadoProceso,
            bool successExist, DateTime? fechaPago)
        {
            // When successExist is false nothing is written at all, not even the pay date.
            if (!successExist)
                return;
            // The prestación returned by Seleccionar is used without a null check, so it must
            // exist.
            var prestacion = Seleccionar(pagoItem.CodPrestacion);
            prestacion.CODESTADOPRESTACION = estadoPres;
            prestacion.CODPRESTACIONESTADOTRAMITE = estadoProceso;
            prestacion.FECHAESTADO = DateTime.Now;
            // FECHAPAGO is overwritten even with null, so a call that passes no date clears a pay
            // date recorded earlier.
            prestacion.FECHAPAGO = fechaPago;
            _PEContexto.SaveChanges();
        }

        /// <summary>
        /// Estado del pago del beneficiario: "R" si el estado es PagoRechazado, si no "C".
        /// </summary>
        public void ActualizarEstadoPrestacionAuxilioBeneficiario(ReprocesoPagoItem pagoItem, decimal estadoPresAux, string observacion)
        {
            var pago = SeleccionarPago(pagoItem.CodPrestacion, pagoItem.CodAuxilioBeneficiario);
            if (pago == null)
                return;
            // Any value other than the PagoRechazado id maps to "C". For example, a paid state id
            // or any unknown number both give "C".
            pago.ESTADO = estadoPresAux == (decimal)EstadoPrestacionAuxilioEnum.PagoRechazado.Id ? "R" : "C";
            pago.USUARIOMODIFICACION = Motor.Usuario;
            pago.FECHAMODIFICACION = DateTime.Now;
            _FMContexto.SaveChanges();
        }




        private AuxilioBeneficiario_MPE SeleccionarBeneficiario(decimal codPrestacion, decimal codAuxilioBeneficiario)
        {
            // With no ordering given, if duplicate pairs existed, the database decides which row
            // is returned.
            return _PEContexto.AuxilioBeneficiario_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
        }

        private PagoAuxilios_MFM SeleccionarPago(decimal codPrestacion, decimal codAuxilioBeneficiario)
        {
            return _FMContexto.PagoAuxilios_MFM.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
        }

        /// <summary>
        /// CargaBeneficiario reads the detail row again by its code and loads its beneficiary. The
        /// result goes to CrearReprocesoItem as the item's beneficiary data.
        /// </summary>
        private ReprocesoItem CrearItem(ReprocesoCronogramaDet_MFM detalle, ReprocesoCronograma_MFM reproceso, string codCronogramaTexto)
            => CrearReprocesoItem(detalle, reproceso, codCronogramaTexto, CargaBeneficiario(detalle.CODREPROCESOCRONOGRAMADET));
    }
}
