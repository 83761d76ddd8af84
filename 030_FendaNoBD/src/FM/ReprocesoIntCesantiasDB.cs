/*
 * Handles reprocessing for interest-on-cesantías schedules, where each payment is an
 * AsignadoIntCesantias_MFM row and the detail row's CODPRESTACION holds that asignado's
 * CODASIGNADO. Asignados are linked to a cronograma by its text code, not by its numeric id.
 * Listing therefore filters on CodCronogramaTexto, while the items it returns carry the numeric
 * id. Corrections, bank responses, state codes and returns all find the asignado through
 * SeleccionarAsignado and write through _FMContexto. Each write that needs the asignado skips that
 * part when it is missing, instead of failing. Items always get their beneficiary data from
 * CargaBeneficiario, which reads the asignado.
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
    /// Reprocesamiento de pagos de intereses de cesantías (cronogramas de tipo InteresesCesantias): cada pago es
    /// un asignado de AsignadoIntCesantias_MFM (ASIGNADOINTCESANTIAS), ligado al cronograma por su texto.
    /// </summary>
    public class ReprocesoIntCesantiasDB : ReprocesoBD
    {
        public ReprocesoIntCesantiasDB(Motor motor) : base(motor)
        {
        }

        public async Task<List<ReprocesoPagoItem>> ListarReprocesoPagoAsync(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            // The filter uses the text code directly. The numeric cronograma loaded above only
            // fills CodCronograma on each item.
            var asignados = await _FMContexto.AsignadoIntCesantias_MFM.Where(x => x.CODCRONOGRAMA == filtro.CodCronogramaTexto).ToListAsync();

            // CodPrestacion carries the asignado code, so later calls that receive a
            // ReprocesoPagoItem or ReprocesoItem treat it as CODASIGNADO. Valor tries SALDOFINAL,
            // then VALORINTERES, then 0. An asignado with SALDOFINAL null and VALORINTERES 150
            // reports 150.
            return asignados.Select(x => new ReprocesoPagoItem
            {
                CodPrestacion = x.CODASIGNADO,
                CodEmpleado = x.CODEMPLEADO,
                NumeroDocumento = x.NUMERODOCUMENTO,
                NumeroCuenta = x.NUMCUENTA,
                CodCronograma = cronograma.CODCRONOGRAMA,
                CodEstadoPrestacion = x.CODESTADOASIGNADO,
                Valor = x.SALDOFINAL ?? x.VALORINTERES ?? 0
            }).ToList();
        }

        public async Task<List<ReprocesoItem>> ConsultarReproceso(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            // Both the cronograma and its reproceso must exist, because their fields are read
            // without a check.
            var reproceso = obtenerReprocesoCodCronograma(cronograma.CODCRONOGRAMA);
            var detalles = await _FMContexto.ReprocesoCronogramaDet_MFM.Where(x => x.CODREPROCESOCRONOGRAMA == reproceso.CODREPROCESOCRONOGRAMA).ToListAsync();
            // Each detail row adds its own asignado lookup through CrearItem and
            // CargaBeneficiario.
            return detalles.Select(x => CrearItem(x, reproceso, filtro.CodCronogramaTexto)).ToList();
        }

        public ReprocesoItem obtenerReprocesoItem(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var reproceso = obtenerReproceso(detalle.CODREPROCESOCRONOGRAMA);
            var item = CrearItem(detalle, reproceso, null);
            // In this schedule type the detail's CODPRESTACION is the asignado code.
            var asignado = SeleccionarAsignado(detalle.CODPRESTACION);
            // The names are trimmed. Unlike in the auxilio version, they become null when the
            // asignado is missing, replacing whatever CrearItem set.
            item.NombreBeneficiario = asignado == null ? null : $"{asignado.NOMBRE1} {asignado.NOMBRE2}".Trim();
            item.ApellidoBeneficiario = asignado == null ? null : $"{asignado.APELLIDO1} {asignado.APELLIDO2}".Trim();
            item.CodEntidad = asignado?.CODENTIDAD ?? 0;
            // The email comes from the pensionado employee record that matches the asignado's
            // CODEMPLEADO, queried on the pensionado context. It is null if either record is
            // missing.
            item.Email = asignado == null ? null : _pensionadoContexto.Empleado_MPP.Where(x => x.CODEMPLEADO == asignado.CODEMPLEADO).Select(x => x.EMAIL).FirstOrDefault();
            return item;
        }

        /// <summary>
        /// Beneficiario (el asignado) de una fila del detalle.
        /// </summary>
        public AuxilioBeneficiario_M CargaBeneficiario(decimal codReprocesoDet, bool intCesantias)
        {
            // Document fields fall back to the detail row when there is no asignado. Bank, account
            // and account type always come from the detail row.
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var asignado = SeleccionarAsignado(detalle.CODPRESTACION);
            // NombreCompleto joins all four parts without trimming, so a missing part leaves extra
            // spaces. A null NOMBRE2 gives "ANA  PEREZ GOMEZ" with two spaces.
            return new AuxilioBeneficiario_M
            {
                CodReprocesoDet = detalle.CODREPROCESOCRONOGRAMADET,
                CodPrestacion = detalle.CODPRESTACION,
                CodTipoDocumento = asignado?.CODTIPODOCUMENTO ?? 0,
                CodTipoDocumentoOriginal = asignado?.CODTIPODOCUMENTO ?? 0,
                NumDocumento = asignado?.NUMERODOCUMENTO ?? detalle.NUMERODOCUMENTO,
                NumeroDocumentoOriginal = asignado?.NUMERODOCUMENTO ?? detalle.NUMERODOCUMENTO,
                Nombre1 = asignado?.NOMBRE1,
                Nombre2 = asignado?.NOMBRE2,
                Apellido1 = asignado?.APELLIDO1,
                Apellido2 = asignado?.APELLIDO2,
                NombreCompleto = asignado == null ? null : $"{asignado.NOMBRE1} {asignado.NOMBRE2} {asignado.APELLIDO1} {asignado.APELLIDO2}",
                CodBanco = detalle.CODBANCO,
                NumeroCuenta = detalle.NUMEROCUENTA,
                CodCuentaTipo = detalle.TIPOCUENTA?.ToString(),
                CodEntidad = asignado?.CODENTIDAD ?? 0
            };
        }

        /// <summary>
        /// Guarda la cuenta corregida en el asignado y en el detalle del reproceso.
        /// </summary>
        public void actualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            var detalle = obtenerReprocesoDet(modelo.CodReprocesoDet);
            var asignado = SeleccionarAsignado(detalle.CODPRESTACION);
            // Only the account number and account type are copied to the asignado. Bank and name
            // changes in the model reach only the detail row.
            if (asignado != null)
            {
                asignado.NUMCUENTA = modelo.NumeroCuenta;
                asignado.CODCUENTATIPO = modelo.CodCuentaTipo;
            }
            // This method makes no SaveChanges call itself. The asignado edits stay tracked on
            // _FMContexto until a SaveChanges on that context runs.
            ActualizarDetalle(detalle, modelo);
        }

        /// <summary>
        /// Deja el asignado rechazado en estado 4, el mismo que le da RemoverPago al sacarlo de un cronograma,
        /// para que pueda asignarse de nuevo.
        /// </summary>
        public void AprobarParaPago(decimal codReprocesoDet, bool intCesantias)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var asignado = SeleccionarAsignado(detalle.CODPRESTACION);
            // A missing asignado leaves everything unchanged, including the detail row.
            if (asignado == null)
                return;
            asignado.CODESTADOASIGNADO = 4;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// The cronograma is passed as its text code, matching how asignados are linked. The given
        /// state replaces the current one without any check on the transition.
        /// </summary>
        public void ActualizarAsignarPagoInteresesCesantias(decimal codAsignado, string codCronograma, decimal codEstadoAsignado)
        {
            var asignado = SeleccionarAsignado(codAsignado);
            if (asignado == null)
                return;
            asignado.CODCRONOGRAMA = codCronograma;
            asignado.CODESTADOASIGNADO = codEstadoAsignado;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Respuesta del banco sobre el asignado.
        /// </summary>
        public void ActualizarDatosPrestacion(ReprocesoItem item)
        {
            // item.Prestacion.CodPrestacion holds the asignado code, as set in
            // ListarReprocesoPagoAsync.
            var asignado = SeleccionarAsignado(item.Prestacion.CodPrestacion);
            if (asignado == null)
                return;
            // For a rejected row ("E") the bank's rejection cause is stored. For any other state
            // the state letter itself is stored.
            asignado.RESPUESTAASIGNACION = item.Estado == "E" ? item.CausaRechazo : item.Estado;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Estado del asignado (3 pagado, 6 rechazado, según el llamador).
        /// </summary>
        public void ActualizarEstadoPrestacion(ReprocesoPagoItem pagoItem, decimal codEstadoAsignado)
        {
            var asignado = SeleccionarAsignado(pagoItem.CodPrestacion);
            if (asignado == null)
                return;
            // The code is written exactly as the caller passes it.
            asignado.CODESTADOASIGNADO = codEstadoAsignado;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Devuelve la fila rechazada: el detalle queda en "D" y la observación se guarda en las observaciones del asignado.
        /// </summary>
        public void DevolverAplicarCesantias(ReprocesoDevolucionSed devolucion)
        {
            var detalle = obtenerReprocesoDet(devolucion.CodReprocesoDet);
            // The detail state change is tracked on _FMContexto and goes out with the same
            // SaveChanges as the observation insert.
            detalle.ESTADO = "D";
            var asignado = SeleccionarAsignado(detalle.CODPRESTACION);
            // With no asignado the detail is still marked "D"; only the observation is skipped.
            if (asignado != null)
            {
                _FMContexto.AsignadoObservacion_MFM.Add(new AsignadoObservacion_MFM
                {
                    CODASIGNADOOBSERVACION = ObtenerConsecutivo<AsignadoObservacion_MFM>(_FMContexto, x => x.CODASIGNADOOBSERVACION),
                    CODENTIDAD = asignado.CODENTIDAD,
                    CODASIGNADO = asignado.CODASIGNADO,
                    OBSERVACION = devolucion.Observacion,
                    FECHA = DateTime.Now,
                    USUARIO = Motor.Usuario
                });
            }
            _FMContexto.SaveChanges();
        }

        private AsignadoIntCesantias_MFM SeleccionarAsignado(decimal codAsignado)
        {
            // Looks up the asignado by CODASIGNADO alone. Callers pass a detail row's
            // CODPRESTACION or an item's CodPrestacion here.
            return _FMContexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODASIGNADO == codAsignado);
        }

        private ReprocesoItem CrearItem(ReprocesoCronogramaDet_MFM detalle, ReprocesoCronograma_MFM reproceso, string codCronogramaTexto)
            => CrearReprocesoItem(detalle, reproceso, codCronogramaTexto, CargaBeneficiario(detalle.CODREPROCESOCRONOGRAMADET, true));
    }
}
