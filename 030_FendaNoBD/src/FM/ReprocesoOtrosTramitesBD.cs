/*
 * Lists a schedule's other-procedure payments, builds its reprocess rows with each row's
 * beneficiary, and writes the bank's answer back. The payment list is assembled in memory from
 * three contexts: payments from FM, claims from PE and employee documents from the pensioner
 * context. A payment is found by claim and OT beneficiary together, so one claim can hold several
 * payments. Claim changes are saved through the PE context and payment changes through the FM
 * context, each with its own SaveChanges, so the first save stands if the second step fails.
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
    /// Reprocesamiento de pagos de otros trámites (cronogramas de tipo OtrosTraminte): los pagos del cronograma
    /// están en PAGOPRESOT_TFM (uno por prestación y beneficiario OT) y la prestación en PrestacionEconomica_MPE. El detalle del reproceso
    /// (REPROCESOCRONOGRAMADET) guarda lo que devolvió el banco para cada fila.
    /// </summary>
    public class ReprocesoOtrosTramitesBD : ReprocesoBD
    {
        public ReprocesoOtrosTramitesBD(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// Pagos del cronograma que el archivo del banco puede confirmar o rechazar.
        /// </summary>
        public async Task<List<ReprocesoPagoItem>> ListarReprocesoPagoAsync(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            // The schedule is chosen by its text code, and its numeric code selects the payments.
            var pagos = await _FMContexto.PagoPresOT_MFM.Where(x => x.CODCRONOGRAMA == cronograma.CODCRONOGRAMA).ToListAsync();
            var codigos = pagos.Select(x => x.CODPRESTACION).ToList();
            // Contains becomes an IN list, so claims 10 and 11 are read with one query for codes
            // (10, 11).
            var prestaciones = await _PEContexto.PrestacionEconomica_MPE.Where(x => codigos.Contains(x.CODPRESTACIONECONOMICA)).ToListAsync();
            var empleados = prestaciones.Select(x => x.CODEMPLEADO).ToList();
            // Employees are loaded from the claims' employee codes but matched on each payment's
            // own CODEMPLEADO, so a payment whose employee is not among them gets a null document
            // number.
            var documentos = await _pensionadoContexto.Empleado_MPP.Where(x => empleados.Contains(x.CODEMPLEADO)).ToListAsync();

            // Each lookup is a FirstOrDefault over the loaded lists, so a payment without a loaded
            // claim gets state 0 and type 0.
            return pagos.Select(x => new ReprocesoPagoItem
            {
                CodPrestacion = x.CODPRESTACION,
                CodAuxilioBeneficiario = x.CODBENEFICIARIOOT,
                CodEmpleado = x.CODEMPLEADO,
                NumeroDocumento = documentos.FirstOrDefault(e => e.CODEMPLEADO == x.CODEMPLEADO)?.NUMDOCUMENTO,
                CodCronograma = x.CODCRONOGRAMA,
                CodEstadoPrestacion = prestaciones.FirstOrDefault(p => p.CODPRESTACIONECONOMICA == x.CODPRESTACION)?.CODESTADOPRESTACION ?? 0,
                EstadoPrestacion = x.ESTADO,
                Valor = x.VALOR,
                CodTipoPrestacion = prestaciones.FirstOrDefault(p => p.CODPRESTACIONECONOMICA == x.CODPRESTACION)?.CODTIPOPRESTACION ?? 0
            }).ToList();
        }

        /// <summary>
        /// Filas del reproceso del cronograma, con el beneficiario de cada una.
        /// </summary>
        public async Task<List<ReprocesoItem>> ConsultarReproceso(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            var reproceso = obtenerReprocesoCodCronograma(cronograma.CODCRONOGRAMA);
            // Only details of this schedule's reprocess are read, one item per detail.
            var detalles = await _FMContexto.ReprocesoCronogramaDet_MFM.Where(x => x.CODREPROCESOCRONOGRAMA == reproceso.CODREPROCESOCRONOGRAMA).ToListAsync();
            // CrearItem calls CargaBeneficiario, which looks the detail up again by its code and
            // reads the claim, so each row costs further reads.
            return detalles.Select(x => CrearItem(x, reproceso, filtro.CodCronogramaTexto)).ToList();
        }

        public ReprocesoItem obtenerReprocesoItem(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var reproceso = obtenerReproceso(detalle.CODREPROCESOCRONOGRAMA);
            // A single item has no schedule text, so null is passed.
            var item = CrearItem(detalle, reproceso, null);
            // When no claim is found, email, filing number and date stay null and the main claim
            // name is an empty string.
            var prestacion = Seleccionar(detalle.CODPRESTACION);
            item.Email = prestacion?.EMAIL;
            item.NumeroRadicado = prestacion?.NUMEROSOLICITUD;
            item.FechaRadicado = prestacion?.FECHASOLICITUD;
                        // Null when no claim type row matches the claim's type code.
                        item.PrestacionPrincipal = prestacion == null ? "" : _FMContexto.TipoPrestacion_MPE.Where(x => x.CODTIPOPRESTACION == prestacion.CODTIPOPRESTACION).Select(x => x.TIPOPRESTACION).FirstOrDefault();
            return item;
        }

        public AuxilioBeneficiario_M CargaBeneficiario(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var prestacion = Seleccionar(detalle.CODPRESTACION);
            return new AuxilioBeneficiario_M
            {
                CodReprocesoDet = detalle.CODREPROCESOCRONOGRAMADET,
                CodPrestacion = detalle.CODPRESTACION,
                CodAuxilioBeneficiario = detalle.CODBENEFICIARIO,
                NumDocumento = detalle.NUMERODOCUMENTO,
                NumeroDocumentoOriginal = detalle.NUMERODOCUMENTO,
                CodBanco = detalle.CODBANCO,
                NumeroCuenta = detalle.NUMEROCUENTA,
                CodCuentaTipo = detalle.TIPOCUENTA?.ToString(),
                NombreCompleto = prestacion?.SOLICITANTE,
                CodEntidad = prestacion?.CODENTIDAD ?? 0
            };
        }

        /// <summary>
        /// Guarda en el detalle los datos de pago corregidos (banco, cuenta y tipo de cuenta).
        /// </summary>
        public void actualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            var detalle = obtenerReprocesoDet(modelo.CodReprocesoDet);
            ActualizarDetalle(detalle, modelo);
        }

        /// <summary>
        /// Deja el pago rechazado pendiente ("P") para que pueda asignarse a un nuevo cronograma.
        /// </summary>
        public void AprobarParaPago(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            // Only the first payment matching both the claim and the OT beneficiary is changed;
            // nothing happens when none matches.
            var pago = _FMContexto.PagoPresOT_MFM.FirstOrDefault(x => x.CODPRESTACION == detalle.CODPRESTACION && x.CODBENEFICIARIOOT == detalle.CODBENEFICIARIO);
            if (pago == null)
                return;
            pago.ESTADO = PagoPrestacionOTEstado.Pendiente;
            // The payment also records who changed it and when.
            pago.USUARIOMODIFICACION = Motor.Usuario;
            pago.FECHAMODIFICACION = DateTime.Now;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Respuesta del banco sobre la prestación: fecha de pago y causa de rechazo.
        /// </summary>
        public void ActualizarDatosPrestacion(ReprocesoItem item)
        {
            var prestacion = Seleccionar(item.Prestacion.CodPrestacion);
            prestacion.FECHAPAGO = item.FechaPago;
            // State "E" stores the rejection cause; any other state is stored as it comes, so "C"
            // is saved as "C".
            prestacion.RESPUESTAPAGO = item.Estado == "E" ? item.CausaRechazo : item.Estado;
            _PEContexto.SaveChanges();
        }

        /// <summary>
        /// Estado de la prestación, paso del trámite y estado del pago
        /// (estadoPresAux 2: pagado "C", otro: rechazado "R").
        /// </summary>
        public void ActualizarEstadoPrestacion(ReprocesoPagoItem pagoItem, decimal estadoPres, decimal estadoPresAux,
            decimal estadoProceso)
        {
            var prestacion = Seleccionar(pagoItem.CodPrestacion);
            prestacion.CODESTADOPRESTACION = estadoPres;
            prestacion.CODPRESTACIONESTADOTRAMITE = estadoProceso;
            prestacion.FECHAESTADO = DateTime.Now;
            // The claim is saved before the payment is searched, so it stays updated even when no
            // payment matches.
            _PEContexto.SaveChanges();

            // The beneficiary comes from the payment item, so only that beneficiary's payment of
            // the claim changes.
            var pago = _FMContexto.PagoPresOT_MFM.FirstOrDefault(x => x.CODPRESTACION == pagoItem.CodPrestacion && x.CODBENEFICIARIOOT == pagoItem.CodAuxilioBeneficiario);
            if (pago != null)
            {
                // For example estadoPresAux 2 gives "C", while 3 or 0 gives "R".
                pago.ESTADO = estadoPresAux == 2 ? "C" : "R";
                pago.USUARIOMODIFICACION = Motor.Usuario;
                pago.FECHAMODIFICACION = DateTime.Now;
                _FMContexto.SaveChanges();
            }
        }




        /// <summary>
        /// Every reprocess item is built with the beneficiary loaded from the detail's own code.
        /// </summary>
        private ReprocesoItem CrearItem(ReprocesoCronogramaDet_MFM detalle, ReprocesoCronograma_MFM reproceso, string codCronogramaTexto)
            => CrearReprocesoItem(detalle, reproceso, codCronogramaTexto, CargaBeneficiario(detalle.CODREPROCESOCRONOGRAMADET));
    }
}
