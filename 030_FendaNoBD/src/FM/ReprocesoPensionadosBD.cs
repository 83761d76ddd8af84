/*
 * Handles reprocessing for the pensioners' payroll, which has two payment sources: ordinary
 * liquidations in LiquidacionBaseProceso_MCL on the pensionado context, and embargo payments in
 * PagoPensionadoEmbargo_MFM on the FM context. Most operations have a plain form and an embargo
 * form. The plain ones find the liquidation by the detail's CODPRESTACION and CODBENEFICIARIO
 * pair; the embargo ones find the payment by document number. RemoverAsignarPago returns a
 * liquidation to the reproceso's cronograma as EnReporceso, and AprobarParaPago moves a
 * liquidation to PendienteRevision. On the embargo side, AprobarParaPagoEmbargo and
 * RemoverAsignarCronogramaEmbargo set payments to EnReproceso. ActualizarAsignarCronogramaEmbargo
 * then moves those to a new cronograma as Asignado and keeps the old one in CODCRONOGRAMAREF.
 * Account corrections go to the active bank account or to the embargo payment, and in both cases
 * also to the detail row.
 */
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// Reprocesamiento de pagos de la nómina de pensionados (cronogramas de tipo PensionJuridica). Los pagos
    /// ordinarios son las filas de LIQUIDACIONBASEPROCESO_TCL del cronograma (ESTADOENCRONOGRAMA guarda el nombre
    /// del estado de EnumEstadoEnCronograma); los de categoría Embargos son las filas de PAGOPENSIONADOEMBARGO_TFM
    /// (ESTADO: la letra de EnumEstadoEmbargo). En el detalle del reproceso, CODPRESTACION es la NUMVINCULACION y
    /// CODBENEFICIARIO el CODPROCESOLIQUIDACIONDET de la liquidación.
    /// </summary>
    public class ReprocesoPensionadosBD : ReprocesoBD
    {
        public ReprocesoPensionadosBD(Motor motor) : base(motor)
        {
        }

        public async Task<List<ReprocesoPagoItem>> ListarReprocesoPagoAsync(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            // Liquidations are linked by the cronograma text code. The numeric id loaded above is
            // only copied onto each item.
            var liquidaciones = await _pensionadoContexto.LiquidacionBaseProceso_MCL.Where(x => x.CODCRONOGRAMATEXTO == filtro.CodCronogramaTexto).ToListAsync();
            // The vinculación numbers are made distinct, so the account and vinculación queries
            // carry each number once even when a pensioner has several liquidation rows.
            var vinculaciones = liquidaciones.Select(x => x.NUMVINCULACION).Distinct().ToList();
            // Only ACTIVA accounts are loaded. A pensioner with none gets a null document, bank,
            // branch and account in the item.
            var cuentas = await _pensionadoContexto.CuentaBancaria_MPP.Where(x => vinculaciones.Contains(x.NUMVINCULACION) && x.CODESTADOCUENTABANCARIA == (decimal)EnumEstadoCuentaBancaria.ACTIVA).ToListAsync();
            var empleados = await _pensionadoContexto.Vinculacion_MPP.Where(x => vinculaciones.Contains(x.NUMVINCULACION)).ToListAsync();

            return liquidaciones.Select(x =>
            {
                // If a vinculación had more than one active account, the first one loaded is used.
                var cuenta = cuentas.FirstOrDefault(c => c.NUMVINCULACION == x.NUMVINCULACION);
                // CodPrestacion and CodAuxilioBeneficiario carry NUMVINCULACION and
                // CODPROCESOLIQUIDACIONDET, the pair that SeleccionarLiquidacion later uses to
                // find this liquidation again. CodEmpleado falls back to 0 when no vinculación
                // matches.
                return new ReprocesoPagoItem
                {
                    CodPrestacion = x.NUMVINCULACION,
                    CodAuxilioBeneficiario = x.CODPROCESOLIQUIDACIONDET,
                    CodEmpleado = empleados.FirstOrDefault(e => e.NUMVINCULACION == x.NUMVINCULACION)?.CODEMPLEADO ?? 0,
                    NumeroDocumento = cuenta?.NUMERODOCUMENTO,
                    CodBanco = cuenta?.CODBANCO,
                    CodBancoSucursal = cuenta?.CODBANCOSUCURSAL,
                    NumeroCuenta = cuenta?.NUMCUENTA,
                    CodCronograma = cronograma.CODCRONOGRAMA,
                    EstadoPrestacion = x.ESTADOENCRONOGRAMA,
                    CodNomina = x.CODNOMINA
                };
            }).ToList();
        }

        public async Task<List<ReprocesoPagoItem>> ListarReprocesoPagoEmbargosAsync(ReprocesoCronogramaFiltroViewModel filtro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            var pagos = await _FMContexto.PagoPensionadoEmbargo_MFM.Where(x => x.CODCRONOGRAMA == cronograma.CODCRONOGRAMA).ToListAsync();

            // Embargo items carry no prestación or beneficiary codes. ActualizarEstadoEmbargo
            // finds the payment again by the cronograma id and document number carried here.
            return pagos.Select(x => new ReprocesoPagoItem
            {
                NumeroDocumento = x.NUMERODOCUMENTO,
                CodBanco = x.CODBANCO,
                CodBancoSucursal = x.CODBANCOSUCURSAL,
                NumeroCuenta = x.NUMEROCUENTA,
                CodCronograma = x.CODCRONOGRAMA,
                EstadoPrestacion = x.ESTADO,
                Valor = x.VALOR,
                CodNomina = x.CODNOMINA
            }).ToList();
        }

        /// <summary>
        /// Filas del reproceso; las rechazadas solo si su liquidación está en estadoEnCronograma (si se da).
        /// </summary>
        public async Task<List<ReprocesoItem>> ConsultarReproceso(ReprocesoCronogramaFiltroViewModel filtro, string estadoEnCronograma)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            var reproceso = obtenerReprocesoCodCronograma(cronograma.CODCRONOGRAMA);
            var detalles = await _FMContexto.ReprocesoCronogramaDet_MFM.Where(x => x.CODREPROCESOCRONOGRAMA == reproceso.CODREPROCESOCRONOGRAMA).ToListAsync();
            // A row is kept in three cases: no filter is given, the row is not rejected (ESTADO
            // other than "E"), or its liquidation's ESTADOENCRONOGRAMA equals the filter. With the
            // filter "PendienteRevision", a rejected row whose liquidation is in "EnReporceso" is
            // dropped, while a non-rejected row stays. A rejected row with no liquidation is
            // dropped, because null never equals the filter. The lookup runs once per rejected row
            // only when a filter is given.
            return detalles
                .Where(x => estadoEnCronograma == null || x.ESTADO != "E" || seleccionarLiquidacionBaseProceso(x)?.ESTADOENCRONOGRAMA == estadoEnCronograma)
                .Select(x => CrearItem(x, reproceso, filtro.CodCronogramaTexto, false)).ToList();
        }

        /// <summary>
        /// Filas del reproceso de embargos; las rechazadas solo si su pago de embargo está en estadoFiltro.
        /// </summary>
        public async Task<List<ReprocesoItem>> ConsultarReprocesoEmbargos(ReprocesoCronogramaFiltroViewModel filtro, EnumEstadoEmbargo estadoFiltro)
        {
            var cronograma = _cronogramaBD.Seleccionar(filtro.CodCronogramaTexto);
            var reproceso = obtenerReprocesoCodCronograma(cronograma.CODCRONOGRAMA);
            var detalles = await _FMContexto.ReprocesoCronogramaDet_MFM.Where(x => x.CODREPROCESOCRONOGRAMA == reproceso.CODREPROCESOCRONOGRAMA).ToListAsync();
            // Embargo states are stored as the enum's char value, so the filter is turned into a
            // one-letter string before it is compared with ESTADO.
            var estado = ((char)estadoFiltro).ToString();
            // A rejected row is kept when any embargo payment with the same document number is in
            // that state, whatever its cronograma. One Any query is issued per rejected row, and
            // non-rejected rows are always kept.
            return detalles
                .Where(x => x.ESTADO != "E" || _FMContexto.PagoPensionadoEmbargo_MFM.Any(p => p.NUMERODOCUMENTO == x.NUMERODOCUMENTO && p.ESTADO == estado))
                .Select(x => CrearItem(x, reproceso, filtro.CodCronogramaTexto, true)).ToList();
        }

        public ReprocesoItem obtenerReprocesoItem(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var reproceso = obtenerReproceso(detalle.CODREPROCESOCRONOGRAMA);
            var item = CrearItem(detalle, reproceso, null, false);
            // The employee is looked up by the detail's CODEMPLEADO. The trimmed names and the
            // email come from it, and all three are null when it is missing.
            var empleado = _pensionadoContexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == detalle.CODEMPLEADO);
            item.NombreBeneficiario = empleado == null ? null : $"{empleado.NOMBRE1} {empleado.NOMBRE2}".Trim();
            item.ApellidoBeneficiario = empleado == null ? null : $"{empleado.APELLIDO1} {empleado.APELLIDO2}".Trim();
            item.Email = empleado?.EMAIL;
            return item;
        }

        /// <summary>
        /// La fila con el representante del pensionado y la lista de bancos.
        /// </summary>
        public ReprocesoItem ConsultarPensionado(decimal codReprocesoDet)
        {
            var item = obtenerReprocesoItem(codReprocesoDet);
            // The representative is matched on the detail's CODPRESTACION, which for this payroll
            // holds the NUMVINCULACION.
            item.PensionadoRpte = _pensionadoContexto.PensionadoRepresentante_MPP.FirstOrDefault(x => x.NUMVINCULACION == item.ReprocesoCronogramaDet.CODPRESTACION);
            // Every bank row is loaded, with no filter.
            item.BancoLista = _pensionadoContexto.Banco_MH.ToList();
            return item;
        }

        public AuxilioBeneficiario_M CargaBeneficiario(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            var empleado = _pensionadoContexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == detalle.CODEMPLEADO);
            // Bank, account type and account come from the active account first and fall back to
            // the detail row field by field. For example, an active account with NUMCUENTA null
            // shows the detail's account number. The branch comes only from the account.
            var cuenta = SeleccionarCuenta(detalle.CODPRESTACION);
            return new AuxilioBeneficiario_M
            {
                CodReprocesoDet = detalle.CODREPROCESOCRONOGRAMADET,
                CodPrestacion = detalle.CODPRESTACION,
                CodTipoDocumento = empleado?.CODTIPODOCUMENTO ?? 0,
                CodTipoDocumentoOriginal = empleado?.CODTIPODOCUMENTO ?? 0,
                NumDocumento = empleado?.NUMDOCUMENTO ?? detalle.NUMERODOCUMENTO,
                NumeroDocumentoOriginal = empleado?.NUMDOCUMENTO ?? detalle.NUMERODOCUMENTO,
                Nombre1 = empleado?.NOMBRE1,
                Nombre2 = empleado?.NOMBRE2,
                Apellido1 = empleado?.APELLIDO1,
                Apellido2 = empleado?.APELLIDO2,
                CodBanco = cuenta?.CODBANCO ?? detalle.CODBANCO,
                CodBancoSucursal = cuenta?.CODBANCOSUCURSAL,
                CodCuentaTipo = cuenta?.CODCUENTATIPO ?? detalle.TIPOCUENTA?.ToString(),
                NumeroCuenta = cuenta?.NUMCUENTA ?? detalle.NUMEROCUENTA
            };
        }

        public AuxilioBeneficiario_M CargaBeneficiarioEmbargo(decimal codReprocesoDet)
        {
            var detalle = obtenerReprocesoDet(codReprocesoDet);
            // The embargo payment is found by the detail's document number alone. When one
            // document has several embargo payments, whichever row the database returns first is
            // used.
            var pago = SeleccionarPagoEmbargo(detalle.NUMERODOCUMENTO);
            return new AuxilioBeneficiario_M
            {
                CodReprocesoDet = detalle.CODREPROCESOCRONOGRAMADET,
                CodPrestacion = detalle.CODPRESTACION,
                CodTipoDocumento = pago?.CODTIPODOCUMENTO ?? 0,
                CodTipoDocumentoOriginal = pago?.CODTIPODOCUMENTO ?? 0,
                NumDocumento = detalle.NUMERODOCUMENTO,
                NumeroDocumentoOriginal = detalle.NUMERODOCUMENTO,
                NombreCompleto = pago?.NOMBRECOMPLETO,
                CodBanco = pago?.CODBANCO ?? detalle.CODBANCO,
                CodBancoSucursal = pago?.CODBANCOSUCURSAL,
                CodCuentaTipo = pago?.CODTIPOCUENTA ?? detalle.TIPOCUENTA?.ToString(),
                NumeroCuenta = pago?.NUMEROCUENTA ?? detalle.NUMEROCUENTA
            };
        }

        /// <summary>
        /// Guarda la cuenta corregida en la cuenta bancaria activa del pensionado y en el detalle.
        /// </summary>
        public void actualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            var detalle = obtenerReprocesoDet(modelo.CodReprocesoDet);
            var cuenta = SeleccionarCuenta(detalle.CODPRESTACION);
            // Without an active account, only the detail row is handed on.
            if (cuenta != null)
            {
                // A null bank in the model keeps the stored bank. Branch, account type and number
                // are copied as given, nulls included.
                cuenta.CODBANCO = modelo.CodBanco ?? cuenta.CODBANCO;
                cuenta.CODBANCOSUCURSAL = modelo.CodBancoSucursal;
                cuenta.CODCUENTATIPO = modelo.CodCuentaTipo;
                cuenta.NUMCUENTA = modelo.NumeroCuenta;
                cuenta.USUARIOMODIFICACION = Motor.Usuario;
                cuenta.FECHAMODIFICACION = DateTime.Now;
                // The pensionado context is saved here, before the detail update.
                _pensionadoContexto.SaveChanges();
            }
            ActualizarDetalle(detalle, modelo);
        }

        /// <summary>
        /// Guarda la cuenta corregida en el pago de embargo (solo campos fuera de la clave) y en el detalle.
        /// </summary>
        public void actualizarBeneficiarioEmbargo(AuxilioBeneficiario_M modelo)
        {
            var detalle = obtenerReprocesoDet(modelo.CodReprocesoDet);
            var pago = SeleccionarPagoEmbargo(detalle.NUMERODOCUMENTO);
            if (pago != null)
            {
                // Bank and branch keep their stored values when the model leaves them null, but
                // the account number is always overwritten.
                pago.CODBANCO = modelo.CodBanco ?? pago.CODBANCO;
                pago.CODBANCOSUCURSAL = modelo.CodBancoSucursal ?? pago.CODBANCOSUCURSAL;
                pago.NUMEROCUENTA = modelo.NumeroCuenta;
            }
            // No SaveChanges is called for the embargo payment here. The edit stays tracked on
            // _FMContexto until a save on that context runs.
            ActualizarDetalle(detalle, modelo);
        }

        /// <summary>
        /// Liquidación rechazada en reproceso (EnReporceso) pasa a PendienteRevision, lista para un nuevo cronograma.
        /// </summary>
        public void AprobarParaPago(decimal codReprocesoDet)
        {
            // The detail row is resolved to its liquidation through the vinculación and
            // liquidation-detail pair. When no liquidation matches, nothing changes.
            var liquidacion = seleccionarLiquidacionBaseProceso(obtenerReprocesoDet(codReprocesoDet));
            if (liquidacion == null)
                return;
            // The state is stored as the enum member's name, which is the form ConsultarReproceso
            // compares ESTADOENCRONOGRAMA against.
            liquidacion.ESTADOENCRONOGRAMA = EnumEstadoEnCronograma.PendienteRevision.ToString();
            _pensionadoContexto.SaveChanges();
        }

        /// <summary>
        /// Pago de embargo rechazado pasa a EnReproceso, listo para un nuevo cronograma.
        /// </summary>
        public void AprobarParaPagoEmbargo(decimal codReprocesoDet)
        {
            var pago = SeleccionarPagoEmbargo(obtenerReprocesoDet(codReprocesoDet).NUMERODOCUMENTO);
            if (pago == null)
                return;
            // Casting the enum to char gives its letter, which is stored as a one-character
            // string.
            pago.ESTADO = ((char)EnumEstadoEmbargo.EnReproceso).ToString();
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Causa de rechazo y fecha de respuesta en la liquidación.
        /// </summary>
        public void ActualizarDatosPrestacion(ReprocesoItem item)
        {
            var liquidacion = SeleccionarLiquidacion(item.Prestacion.CodPrestacion, item.Prestacion.CodAuxilioBeneficiario);
            if (liquidacion == null)
                return;
            // A cause is stored only for rejected rows. Any other state sets CAUSALRECHAZO to
            // null, so a row accepted on reprocessing loses its earlier cause.
            liquidacion.CAUSALRECHAZO = item.Estado == "E" ? item.CausaRechazo : null;
            _pensionadoContexto.SaveChanges();
        }

        public void ActualizarEstadoPrestacion(ReprocesoItem item, string estadoEnCronograma)
        {
            var liquidacion = SeleccionarLiquidacion(item.Prestacion.CodPrestacion, item.Prestacion.CodAuxilioBeneficiario);
            if (liquidacion == null)
                return;
            // The name is written as passed, with no check that it belongs to
            // EnumEstadoEnCronograma.
            liquidacion.ESTADOENCRONOGRAMA = estadoEnCronograma;
            _pensionadoContexto.SaveChanges();
        }

        public void ActualizarEstadoEmbargo(ReprocesoItem item, EnumEstadoEmbargo estado)
        {
            // The payment is matched on both cronograma id and document number, so only the
            // payment in that cronograma changes. Its state letter, response and pay date are then
            // overwritten, nulls included.
            var pago = _FMContexto.PagoPensionadoEmbargo_MFM.FirstOrDefault(x => x.CODCRONOGRAMA == item.Prestacion.CodCronograma && x.NUMERODOCUMENTO == item.Prestacion.NumeroDocumento);
            if (pago == null)
                return;
            pago.ESTADO = ((char)estado).ToString();
            pago.RESPUESTA = item.CausaRechazo;
            pago.FECHAPAGO = item.FechaPago;
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Pasa los pagos de embargo en reproceso del documento al nuevo cronograma (el anterior queda en CODCRONOGRAMAREF).
        /// </summary>
        public void ActualizarAsignarCronogramaEmbargo(string numeroDocumento, decimal codCronograma)
        {
            var enReproceso = ((char)EnumEstadoEmbargo.EnReproceso).ToString();
            // Only the document's payments in EnReproceso move. For example, two such rows in
            // cronograma 10 both go to the new cronograma, with CODCRONOGRAMAREF 10, state
            // Asignado and the current time as assignment time. A single SaveChanges covers them
            // all.
            foreach (var pago in _FMContexto.PagoPensionadoEmbargo_MFM.Where(x => x.NUMERODOCUMENTO == numeroDocumento && x.ESTADO == enReproceso).ToList())
            {
                pago.CODCRONOGRAMAREF = pago.CODCRONOGRAMA;
                pago.CODCRONOGRAMA = codCronograma;
                pago.ESTADO = ((char)EnumEstadoEmbargo.Asignado).ToString();
                pago.FECHAASIGNACION = DateTime.Now;
            }
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Devuelve los pagos de embargo del documento al cronograma del reproceso, en reproceso.
        /// </summary>
        public void RemoverAsignarCronogramaEmbargo(decimal codReprocesoCronograma, string numeroDocumento)
        {
            var reproceso = obtenerReproceso(codReprocesoCronograma);
            // This undoes ActualizarAsignarCronogramaEmbargo for the document's rows whose
            // CODCRONOGRAMAREF is the reproceso's cronograma. They return to that cronograma, lose
            // the reference and the assignment date, and go back to EnReproceso.
            foreach (var pago in _FMContexto.PagoPensionadoEmbargo_MFM.Where(x => x.NUMERODOCUMENTO == numeroDocumento && x.CODCRONOGRAMAREF == reproceso.CODCRONOGRAMA).ToList())
            {
                pago.CODCRONOGRAMA = reproceso.CODCRONOGRAMA;
                pago.CODCRONOGRAMAREF = null;
                pago.ESTADO = ((char)EnumEstadoEmbargo.EnReproceso).ToString();
                pago.FECHAASIGNACION = null;
            }
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Devuelve la liquidación al cronograma del reproceso, en EnReporceso (AprobarParaPago la deja luego en PendienteRevision).
        /// </summary>
        public void RemoverAsignarPago(ReprocesoCronogramaDet_MFM detalle)
        {
            var liquidacion = seleccionarLiquidacionBaseProceso(detalle);
            if (liquidacion == null)
                return;
            var reproceso = obtenerReproceso(detalle.CODREPROCESOCRONOGRAMA);
            var cronograma = _cronogramaBD.Seleccionar(reproceso.CODCRONOGRAMA);
            // The text code is rebuilt as VIGENCIA with four digits, MES with two digits, then
            // IDENTIFICADOR. VIGENCIA 987, MES 3 and IDENTIFICADOR 1 give "0987031", the same form
            // the listings filter on.
            liquidacion.CODCRONOGRAMATEXTO = cronograma.VIGENCIA.ToString("0000") + cronograma.MES.ToString("00") + cronograma.IDENTIFICADOR;
            liquidacion.ESTADOENCRONOGRAMA = EnumEstadoEnCronograma.EnReporceso.ToString();
            liquidacion.FECHACRONOGRAMAASIGNADO = null;
            _pensionadoContexto.SaveChanges();
        }

        /// <summary>
        /// Public so callers can turn a detail row into its liquidation using the NUMVINCULACION
        /// and CODPROCESOLIQUIDACIONDET pair.
        /// </summary>
        public LiquidacionBaseProceso_MCL seleccionarLiquidacionBaseProceso(ReprocesoCronogramaDet_MFM detalle)
        {
            return SeleccionarLiquidacion(detalle.CODPRESTACION, detalle.CODBENEFICIARIO);
        }

        public IEnumerable<BancoSucursal_MPP> CargarListaSucursalPensionados()
        {
            // Only branches whose ACTIVO is the literal "S" are returned, and the list is
            // materialized before it is returned.
            return _pensionadoContexto.BancoSucursal_MPP.Where(x => x.ACTIVO == "S").ToList();
        }

        /// <summary>
        /// Estado de la vinculación del pensionado, en la base de pensionados del motor dado.
        /// </summary>
        public void ActualizarEstadoVinculacion(decimal numVinculacion, decimal estado, decimal codPrestacion, Motor motor)
        {
            // Uses the pensionado context of the motor passed in, not this instance's own, and
            // saves through that same context.
            var vinculacion = motor.PensionadoContexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            if (vinculacion == null)
                return;
            vinculacion.CODVINCULACIONESTADO = estado;
            vinculacion.FECHAMODIFICACION = DateTime.Now;
            motor.PensionadoContexto.SaveChanges();
        }

        private LiquidacionBaseProceso_MCL SeleccionarLiquidacion(decimal numVinculacion, decimal codProcesoLiquidacionDet)
        {
            return _pensionadoContexto.LiquidacionBaseProceso_MCL.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODPROCESOLIQUIDACIONDET == codProcesoLiquidacionDet);
        }

        private CuentaBancaria_MPP SeleccionarCuenta(decimal numVinculacion)
        {
            // Uses the same ACTIVA filter as the listing, so the account shown and the account
            // edited are both the first active one found.
            return _pensionadoContexto.CuentaBancaria_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.CODESTADOCUENTABANCARIA == (decimal)EnumEstadoCuentaBancaria.ACTIVA);
        }

        private PagoPensionadoEmbargo_MFM SeleccionarPagoEmbargo(string numeroDocumento)
        {
            return _FMContexto.PagoPensionadoEmbargo_MFM.FirstOrDefault(x => x.NUMERODOCUMENTO == numeroDocumento);
        }

        /// <summary>
        /// The embargo flag picks the beneficiary loader: the embargo payment found by document
        /// number when true, otherwise the employee plus the active account.
        /// </summary>
        private ReprocesoItem CrearItem(ReprocesoCronogramaDet_MFM detalle, ReprocesoCronograma_MFM reproceso, string codCronogramaTexto, bool embargo)
            => CrearReprocesoItem(detalle, reproceso, codCronogramaTexto, embargo ? CargaBeneficiarioEmbargo(detalle.CODREPROCESOCRONOGRAMADET) : CargaBeneficiario(detalle.CODREPROCESOCRONOGRAMADET));
    }
}
