/*
 * Calculates and records garnishments and yearly severance interest. It caps each garnishment
 * deduction by the garnishment's remaining total and by a percentage of the balance, stores the
 * accumulated garnishment amounts, and releases garnishments that are fully paid. It also rebuilds
 * the interest liquidations for years that were left without one. Deduction calculation keeps
 * running totals in instance fields, so amounts granted by earlier calls on the same instance
 * reduce what later calls can take. Most other members pass straight through to
 * _interesesCesantiasBD, plus a blocking HTTP helper and a builder for the step-timeline view.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.SS.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using ProcesoInteresesCes_MFM = FendaNo.Modelo.FM.ProcesoInteresesCes_MFM;

namespace EvbeLio.CL.Proceso
{
    public partial class InteresesCesantiasPrc : BasePrc
    {
        private const decimal CERO = 0;
        private const decimal CIEN = 100;

        /// <summary>
        /// Groups the liquidated entries by CODEMBARGO and stores each group's summed VALOR as the
        /// garnishment's accumulated amount. A release happens only when the garnishment has no
        /// NUMERODESEMBARGO yet, has a positive VALORTOTAL, and the sum reaches that total.
        /// Example: total 300,000 with discounts of 100,000 and 200,000 gives 300,000 ≥ 300,000, so
        /// the release is applied. A null or empty list does nothing.
        /// </summary>
        public void AplicarDesembargos(List<NovEmbargoIntCesantias_M> novEmbargoLiquidadoLista, bool usarTransaccion = true)
        {
            try
            {
                if (novEmbargoLiquidadoLista != null && novEmbargoLiquidadoLista.Any())
                {
                    // NUMERODESEMBARGO and VALORTOTAL come from the group's last entry, so the
                    // input order decides which snapshot of the garnishment is used.
                    var novGroupBy = novEmbargoLiquidadoLista.GroupBy(x => x.Embargo.CODEMBARGO)
                        .Select(x => (
                            CodEmbargo: x.Key,
                            NumeroDesembargo: x.LastOrDefault().Embargo.NUMERODESEMBARGO,
                            ValorTotal: x.LastOrDefault().Embargo.VALORTOTAL,
                            NovedadLista: x.Select(y => y.NovPeriodica),
                            NovedadLiquidadaLista: x.Select(y => y.DescuentosEmbargos)
                            ));

                    foreach (var item in novGroupBy)
                    {
                        decimal valorAcumulado = item.NovedadLiquidadaLista?.Sum(x => x.VALOR) ?? 0;
                        // The accumulated value is written for every group, even those that are
                        // not released.
                        _interesesCesantiasBD.ActualizarValorAcumuladoEmbargo(item.CodEmbargo, valorAcumulado);

                        if (string.IsNullOrWhiteSpace(item.NumeroDesembargo) && item.ValorTotal != null && item.ValorTotal > 0 && valorAcumulado >= item.ValorTotal)
                            _interesesCesantiasBD.AplicarDesembargo(item.CodEmbargo, item.NovedadLista, usarTransaccion);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message holds the flattened
                // detail of the original.
                string errorDetallado = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                throw new Exception("Error aplicando desembargos: " + errorDetallado);
            }
        }

        /// <summary>
        /// Returns the amount to deduct for one periodic novelty against valorSaldo. "F" is a fixed
        /// amount and "P" is a percentage. Any other type counts as a percentage when 0–100 and as
        /// a fixed amount otherwise. Example: saldo 1,000,000 with P 10 gives 100,000. When a
        /// garnishment is attached, the result is then trimmed by two caps, and the granted amount
        /// is added to _acumuladoEmbargos and _valorAcumuladoEmbargos.
        /// </summary>
        private decimal ProcesarNovedadNoLiquidada(InformacionEmbargos item, decimal valorSaldo)
        {
            decimal valorNovedad;

            // Cálculo del valor de la novedad
            if (item.Novedad.TIPOVALOR == "F")
            {
                valorNovedad = item.Novedad.VALOR ?? CERO;
            }
            else if (item.Novedad.TIPOVALOR == "P")
            {
                valorNovedad = item.Novedad.VALOR ?? CERO;
                // Percentages are rounded to whole units here, unlike the caps below, which use
                // the configured rounding method and decimals.
                valorNovedad = Math.Round((valorSaldo * valorNovedad) / CIEN, 0);
            }
            else
            {
                valorNovedad = item.Novedad.VALOR ?? CERO;
                valorNovedad = (valorNovedad >= CERO && valorNovedad <= CIEN)
                    ? (valorNovedad = Math.Round((valorSaldo * valorNovedad) / CIEN, 0))
                    : valorNovedad;
            }

            // Validación si hay embargo
            if (item.Embargo != null)
            {
                decimal codEmbargo = item.Embargo.CODEMBARGO;
                decimal valorTotal = item.Embargo.VALORTOTAL ?? CERO;
                decimal valorAcumulado = item.Embargo.VALORACUMULADO ?? CERO;
                // SubtipoEmbargo is read whenever Embargo is present, so the two are expected to
                // be set together.
                decimal? porcentajeLimite = item.SubtipoEmbargo.PORCENTAJELIMITE;

                // Inicializar acumuladores si no existen
                if (!_acumuladoEmbargos.ContainsKey(codEmbargo))
                    _acumuladoEmbargos.Add(codEmbargo, CERO);

                // Verificar que el valor total del embargo se cumpla
                if (valorTotal > CERO)
                {
                    decimal valorRestante = Util.Redondeo(valorTotal - valorAcumulado, (int) _metodoRedondeo, _decRedondeo);
                    // Example: total 500,000, stored 450,000, so 50,000 remains. If 20,000 was
                    // already granted in this run, a 40,000 novelty is cut to 30,000.
                    if (_acumuladoEmbargos[codEmbargo] + valorNovedad > valorRestante)
                    {
                        valorNovedad = valorRestante - _acumuladoEmbargos[codEmbargo];

                        // Returns zero without touching the accumulators once the garnishment's
                        // remaining total is used up.
                        if (valorNovedad <= CERO){
                            return CERO;
                        }
                    }
                }

                // Validación: porcentaje máximo de descuento
                decimal valorSaldoPorcentaje = valorSaldo;
                // A null PORCENTAJELIMITE counts as 0 %, so the cap is zero minus what was already
                // granted, and any positive amount ends up returning zero.
                decimal valorMaximoDescuento = Util.Redondeo(valorSaldoPorcentaje * (porcentajeLimite ?? CERO) / CIEN, (int)_metodoRedondeo, _decRedondeo);
                // The percentage cap is shared across all garnishments, so amounts from earlier
                // calls shrink it. Example: saldo 2,000,000 at 20 % gives 400,000; if 150,000 is
                // already taken, 250,000 is left.
                valorMaximoDescuento -= _valorAcumuladoEmbargos;

                if (valorNovedad > valorMaximoDescuento)
                {
                    valorNovedad = valorMaximoDescuento;

                    if (valorNovedad <= CERO)
                    {
                        return CERO;
                    }
                }

                // Both accumulators grow only when an amount is actually granted, and the next
                // call depends on these updated totals.
                _acumuladoEmbargos[codEmbargo] += valorNovedad;
                _valorAcumuladoEmbargos += valorNovedad;
            }

            return valorNovedad;
        }

        /// <summary>
        /// Runs the configured API call on a thread-pool task and blocks until it finishes, so
        /// callers get a synchronous result. The base URL is read from the ApiFMUrl app setting on
        /// each call.
        /// </summary>
        public M EjecutarApi<TEntidad, M>(Motor motor, Func<TEntidad, Motor, M> accion, TEntidad modeloIn, MetodosHttpEnum metodoHttp, string configuracionUri)
        {
            M resultado = default(M);
            string apiDorlenexUrl = ConfigurationManager.AppSettings["ApiFMUrl"];

            Task.Run(async () =>
            {
                resultado = await ClienteApiGALBEDEX.ConsumirApiConfigurada<M, TEntidad>(metodoHttp, modeloIn, motor, apiDorlenexUrl, configuracionUri);
            }).GetAwaiter().GetResult();

            return resultado;
        }
        /// <summary>
        /// Delegates the permission check for the given object and permission to the motor's
        /// security component.
        /// </summary>
        public static void ValidarPermiso(Motor motor, string objeto, string permiso)
        {
            motor.Seguridad.Permiso(objeto, permiso);
        }

        public List<BeneficiarioEducacion> ObtenerBeneficiarios(decimal codPrestacionEconomica)
        {
            return _interesesCesantiasBD.ObtenerBeneficiarios(codPrestacionEconomica);
        }

        public List<AsignadoIntCesBeneficiario_MFM> ObtenerBeneficiariosAsignadoIntCes(decimal codAsignado, decimal codEntidad)
        {
            return _interesesCesantiasBD.ObtenerBeneficiariosAsignadoIntCes(codAsignado,codEntidad);
        }
        public void ActualizarValorBeneficiario(AsignadoIntCesBeneficiario_MFM beneficiario, decimal valor)
        {
             _interesesCesantiasBD.ActualizarValorBeneficiario(beneficiario, valor);
        }
        /// <summary>
        /// Builds one process-step record per assigned entry, stamped with the current user and
        /// local time, and inserts all of them in a single call.
        /// </summary>
        public void CrearProcesoPasoDesdePago(List<AsignadoIntCesantias_MFM> lista)
        {
            List<ProcesoInteresesCes_MFM> listaInt = new List<ProcesoInteresesCes_MFM>();

            foreach (var item in lista)
            {
                // The step, assignment and state codes are fixed for every record this method
                // creates.
                ProcesoInteresesCes_MFM entidad = new ProcesoInteresesCes_MFM()
                {
                    CODPROCESOPASOINTCES = 2,
                    USUARIO = Motor.Certificado.Usuario,
                    USUARIOMODIFICACION = Motor.Certificado.Usuario,
                    FECHA = DateTime.Now,
                    FECHAMODIFICACION = DateTime.Now,
                    CODPROCESOASIGNACIONINT = 3,
                    CODESTADOPASO = 2,
                };
                entidad.CODENTIDAD = item.CODENTIDAD;
                entidad.CODASIGNADO = item.CODASIGNADO;
                listaInt.Add(entidad);
            }

            _interesesCesantiasBD.InsertarProcesoInteresesCes(listaInt);
        }

        /// <summary>
        /// Passes entity codes and assigned codes as two lists in the same order, so position i of
        /// each list belongs to the same input item.
        /// </summary>
        public void EliminarProcesoPaso(List<AsignadoIntCesantias_MFM> asignadoLista)
        {
            var codEntidades = asignadoLista.Select(x => x.CODENTIDAD).ToList();
            var codAsignado = asignadoLista.Select(x => x.CODASIGNADO).ToList();
            _interesesCesantiasBD.EliminarProcesoPasoPagado(codEntidades, codAsignado);
        }

        /// <summary>
        /// Builds the step timeline for one assignment. Recorded steps come first, ordered by
        /// CODPROCESOASIGNACIONINT, with Existe = true. After them come catalog steps not yet
        /// reached, ordered by ORDEN, with Existe = false.
        /// </summary>
        public ProcesoInteresesCesViewModel SeleccionarProcesoInteresesCes(decimal codEntidad, decimal codAsignado, decimal codEmpleado)
        {
            
            var listaProcesoPasosIntCesantias = _interesesCesantiasBD.SeleccionarProcesoPasos();
            var listaProcesoIntereses = _interesesCesantiasBD.SeleccionarProcesoIntereses(codEntidad, codAsignado);
            var datosGenerales = _interesesCesantiasBD.SeleccionarDatosGenerales(codEntidad, codAsignado, codEmpleado);
            
            var procesoInteresesPasoViewModelLista = new List<ProcesoPasoInteresesCes_M>();
            foreach (var item in listaProcesoIntereses.OrderBy(x => x.CODPROCESOASIGNACIONINT))
            {
                var proceso = listaProcesoPasosIntCesantias.FirstOrDefault(x => x.CODPROCESOPASOINT == item.CODPROCESOPASOINTCES);
                // The state list is re-read from the database on each iteration of this loop.
                var listaEstado = _interesesCesantiasBD.SeleccionarEstadoAsignadoLista();
                var estado = listaEstado.FirstOrDefault(x => x.CODESTADOASIGNADO == item.CODESTADOASIGNACIONINT);

                procesoInteresesPasoViewModelLista.Add(new ProcesoPasoInteresesCes_M
                {
                    CodProcesoPaso = item.CODPROCESOASIGNACIONINT, 
                    ProcesoPaso = proceso?.PROCESOPASOINT,
                    Descripcion = proceso?.DESCRIPCION,
                    CodResponsable = proceso?.CODRESPONSABLE ?? 0,
                    Fecha = item.FECHA.ToShortDateString(),
                    EstadoAsignacion = estado?.ESTADOASIGNADO,
                    Usuario = item.USUARIO,
                    CodEstadoPaso = item.CODESTADOASIGNACIONINT,
                    Existe = true
                });
            }

            // The last recorded step is chosen by CODPROCESOASIGNACIONINT order, but its
            // CODPROCESOPASOINTCES is what decides which catalog steps are still pending.
            var ultimoPasoExistente = listaProcesoIntereses.OrderBy(x => x.CODPROCESOASIGNACIONINT)?.LastOrDefault();

            // With no recorded steps, every catalog step is listed as pending.
            if(ultimoPasoExistente is null)
            {
                foreach (var item in listaProcesoPasosIntCesantias.OrderBy(x => x.ORDEN))
                {
                    procesoInteresesPasoViewModelLista.Add(new ProcesoPasoInteresesCes_M
                    {
                        CodProcesoPaso = item.CODPROCESOPASOINT,
                        ProcesoPaso = item.PROCESOPASOINT,
                        Descripcion = item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLE,
                        EstadoAsignacion = null,
                        CodEstadoPaso = null,
                        Existe = false
                    });
                }
            }

            // If no step is recorded, comparing with null is always false, so this block adds
            // nothing and does not duplicate the list above. Example: recorded steps 1 and 2
            // against a catalog of 1–4 adds steps 3 and 4.
            if (listaProcesoPasosIntCesantias.Any(x=> x.CODPROCESOPASOINT > ultimoPasoExistente?.CODPROCESOPASOINTCES))
            {
                foreach (var item in listaProcesoPasosIntCesantias.Where(x => x.CODPROCESOPASOINT > ultimoPasoExistente?.CODPROCESOPASOINTCES).OrderBy(x => x.ORDEN))
                {
                    procesoInteresesPasoViewModelLista.Add(new ProcesoPasoInteresesCes_M
                    {
                        CodProcesoPaso = item.CODPROCESOPASOINT,
                        ProcesoPaso = item.PROCESOPASOINT,
                        Descripcion =  item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLE,
                        EstadoAsignacion = null,
                        CodEstadoPaso = null,
                        Existe = false
                    });
                }
            }

            var procesoInteresesCesViewModel = new ProcesoInteresesCesViewModel { 
                CodEntidad = codEntidad,
                CodAsignado = codAsignado,
                ProcesoPasos = procesoInteresesPasoViewModelLista,
                DatosGenerales = datosGenerales
            };

            return procesoInteresesCesViewModel;
        }

        /// <summary>
        /// Returns whether any years were re-liquidated, together with the assigned record. That
        /// record may be replaced by one loaded for the target year and updated with totals from
        /// the last computed year.
        /// </summary>
        public (bool, AsignadoIntCesantias_MFM) ValidarPeriodosSinLiquidar(AsignadoIntCesantias_MFM asignado)
        {
            
            // Works through a second instance bound to the employee's entity, so payments and
            // candidates are read from that entity.
            var motorEntidad = UtilHGPrc.ObtenerMotor(Motor, asignado.CODENTIDAD);
            InteresesCesantiasPrc interesesCesantiasPrc = new InteresesCesantiasPrc(motorEntidad);

            var pagos = interesesCesantiasPrc.ObtenerPagoCesantiaEmpleados(new List<decimal>() { asignado.CODEMPLEADO }, asignado.CODENTIDAD);

            // Drops every payment from any period that already has an interest payment, which
            // leaves only periods whose interest is still unpaid.
            var pagosValidos = pagos
                .Where(r => !pagos.Any(x => x.PERIODO == r.PERIODO && x.CODTIPOVALORCESANTIA == (int)PAGOINTCESENUM.INTERESESCESANTIAS))
                .Select(r => r)
                .Distinct().ToList();

            var liquidado = false;

            // When the only unpaid period is the assigned record's own year, nothing is
            // recalculated and false is returned.
            if(pagosValidos.Any() && pagosValidos.Count == 1 && pagosValidos.FirstOrDefault().PERIODO == asignado.FECHA.Year)
                return (liquidado,asignado);

            if (pagosValidos.Any())
            {
                var pago = pagosValidos.OrderBy(r => r.PERIODO).FirstOrDefault();

                CalcularSaldo_M calcularSaldo = new CalcularSaldo_M();
                decimal totalInteres = 0;

                // Starts at the end of the earliest unpaid period and advances one year per pass
                // up to and including the assigned year. Example: unpaid periods N-2 and N visit
                // N-2, N-1 and N.
                DateTime fechaConsulta = new DateTime(Convert.ToInt32(pago.PERIODO), 12, 31);
                int anio = asignado.FECHA.Year;
                PagoCesantia_MCL pagoIntCes = new PagoCesantia_MCL();
                PagoCesantia_MCL pagoCes = new PagoCesantia_MCL();
                decimal saldo = 0;

                List<LiquidacionIntTemp_MFM> listaLiqIntTemp = new List<LiquidacionIntTemp_MFM>();

                while (fechaConsulta.Year <= anio)
                {
                    pagoCes = pagos.Where(r => r.PERIODO == fechaConsulta.Year && r.CODTIPOVALORCESANTIA == (int)PAGOINTCESENUM.CESANTIA).FirstOrDefault();

                    // A year with no severance payment is skipped and produces no liquidation row.
                    if(pagoCes == null)
                    {
                        fechaConsulta = fechaConsulta.AddYears(1);
                        continue;
                    }

                    if (fechaConsulta.Year == anio)
                    {
                        asignado = ObtenerRegistroAsignado(asignado.CODEMPLEADO, fechaConsulta);
                    }
                    else
                    {
                        // Earlier years take the first candidate for that year's end, read
                        // synchronously. If there is no candidate, the year is skipped.
                        var candidato = interesesCesantiasPrc.ObtenerCandidatosAsync(asignado.CODENTIDAD, asignado.CODEMPLEADO, fechaConsulta, false).Result?.FirstOrDefault();
                        if (candidato == null)
                        {
                            fechaConsulta = fechaConsulta.AddYears(1);
                            continue;
                        }
                        asignado = candidato;
                    }

                    pagoIntCes = pagos.Where(r => r.PERIODO == fechaConsulta.Year && r.CODTIPOVALORCESANTIA == (int)PAGOINTCESENUM.INTERESESCESANTIAS).FirstOrDefault();
                    asignado.FECHA = new DateTime(fechaConsulta.Year, 12, 31);
                    calcularSaldo = CalcularInteres(asignado);

                    // Interest already paid for the year is subtracted as an absolute value, so a
                    // negative VALOR is still deducted. Only this net amount goes into
                    // totalInteres.
                    saldo = pagoIntCes is not null ? calcularSaldo.ValorInteres - Math.Abs(pagoIntCes.VALOR) : calcularSaldo.ValorInteres;
                    totalInteres += saldo;

                    fechaConsulta = fechaConsulta.AddYears(1);

                    // The stored row keeps the full computed interest, not the net amount, and its
                    // observation always names the target year.
                    LiquidacionIntTemp_MFM liq = new LiquidacionIntTemp_MFM()
                    {
                        CODEMPLEADO = asignado.CODEMPLEADO,
                        PERIODO = asignado.FECHA.Year,
                        VALOR = calcularSaldo.ValorInteres,
                        DTF = calcularSaldo.DTF,
                        OBSERVACION = $"Intereses liquidados o ajustado en el periodo {anio}",
                        CODESTADOPAGOCESANTIA = 1,
                    };

                    listaLiqIntTemp.Add(liq);
                }

                // SALDOFINAL, the garnishment discount and DTF come from the last computed year
                // only, while VALORINTERES is the sum over all visited years.
                asignado.SALDOFINAL = calcularSaldo.SaldoFinal;
                asignado.VALORINTERES = totalInteres;
                asignado.VALORDESCUENTOEMBARGO = calcularSaldo.ValorDescuentoEmbargo;
                asignado.DTF = calcularSaldo.DTF;

                // Existing temporary rows for these entries are deleted before saving, so a rerun
                // replaces them instead of adding duplicates.
                _interesesCesantiasBD.EliminarLiquidacionIntTemp(listaLiqIntTemp);
                _interesesCesantiasBD.GuardarLiquidacionIntTemp(listaLiqIntTemp);

                // Returns true whenever an unpaid period exists, even if every year in the loop
                // was skipped.
                liquidado = true;

            }
            return (liquidado, asignado);
        }

        public List<LiquidacionIntTemp_MFM> ObtenerLiquidacionIntTemp(AsignadoIntCesantias_MFM asignado)
        {
            return _interesesCesantiasBD.ObtenerLiquidacionIntTemp(asignado);
        }

        public void ActualizarOGuardarPagoIntCesantia(List<PagoCesantia_MCL> pagos)
        {
            _interesesCesantiasBD.GuardarOActualizarPagoIntCesantia(pagos);
        }

        public void ActualizarEstadoLiquidacionIntTemp(List<LiquidacionIntTemp_MFM> datos)
        {
            _interesesCesantiasBD.ActualizarEstadoLiquidacionIntTemp(datos);
        }
    }
}
