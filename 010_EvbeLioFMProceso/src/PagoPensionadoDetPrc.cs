/*
 * Builds a payment voucher model (header, one invoice line, one distribution line, one payment
 * line and one dispersion row per payee) for one of three kinds of payee lists: pensioners,
 * garnishments or cooperatives. Inicializar must run first: it stores the schedule settings,
 * resets the running counters and loads the alias tables that almost every field is looked up from
 * through ValorAlias. Each Construir* entry point fills the four fixed parts, then loops over the
 * payees, validating each one and appending its row while adding to a shared running total.
 * Outside report mode, each row is also marked as reported in the database and progress is
 * published. At the end the total is copied into the header and line amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.FM.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using System.Text.RegularExpressions;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using PagoPensionadoCooperativa_MFM = FendaNo.Modelo.FM.PagoPensionadoCooperativa_MFM;
using PagoPensionadoEmbargo_MFM = FendaNo.Modelo.FM.PagoPensionadoEmbargo_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// One instance keeps its counters and alias cache between calls, so each build must be
    /// preceded by Inicializar or totals and row numbers carry over from the previous build.
    /// </summary>
    public class PagoPensionadoDetPrc : BasePrc
    {
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private CronogramaBD _cronogramaBD;
        /// <summary>
        /// Built from a separate engine returned by PrestacionPrc.ObtenerMotorPensionados. It
        /// serves the bank list for every payee kind and the reported flag for pensioners only.
        /// </summary>
        private CronogramaPensionadoBD _cronogramaPensionadoBD;

        private long _codProceso;
        private string _codCronogramaTexto;
        private int _consecutivo;
        private DateTime _cronogramaFecha;
        private string _mensajeGeneral;
        /// <summary>
        /// Used only as the divisor of the progress percentage. It is set from the list count by
        /// each ConstruirModelo* method.
        /// </summary>
        private int _totalRegistros = 0;
        /// <summary>
        /// Running sum of all accepted row amounts. It is written to GROSS_AMT and to both
        /// MERCHANDISE_AMT fields after the loop.
        /// </summary>
        private long _total = 0;
        /// <summary>
        /// Amount of the row currently being built, kept as a whole number. Its value from the last
        /// row stays here after the loop.
        /// </summary>
        private int _valor = 0;
        /// <summary>
        /// Row sequence counter. It is pre-incremented per accepted row, so rows are numbered "1",
        /// "2", "3" and so on within one build.
        /// </summary>
        private decimal _conTercero = 0;

        /// <summary>
        /// When true, the loops skip both the progress updates and the database marking, so the
        /// model can be built without side effects on the payee records.
        /// </summary>
        private bool _esReporte;
        private decimal _codBancoDispersion;
        private decimal _codTipoPago;
        private string _codAliasNumero;

        /// <summary>
        /// Holds the rows of three alias groups at once: the caller's group plus the document-type
        /// and account-type groups. ValorAlias filters by group code, so the groups can share entry
        /// codes.
        /// </summary>
        private List<AliasNumeroDet_MFM> _aliasLista;
        /// <summary>
        /// Reloaded at the start of every detail loop. ObtenerCodSuperBancaria depends on it, so it
        /// is meaningful only while a detail build is running.
        /// </summary>
        private List<Banco_MPE> _bancoLista = null;


        /// <summary>
        /// Creates the helper objects that this instance owns and releases in Dispose.
        /// </summary>
        public PagoPensionadoDetPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            Motor motorPensionados = PE.Proceso.PrestacionPrc.ObtenerMotorPensionados(Motor);
            _cronogramaPensionadoBD = new CronogramaPensionadoBD(motorPensionados);
        }

        /// <summary>
        /// Releases the owned helpers only on an explicit dispose. The fields are set to null on
        /// both paths, so the instance cannot be used afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _cronogramaBD.Dispose();
                _cronogramaPensionadoBD.Dispose();
            }
            _procesoEstadoPrc = null;
            _cronogramaBD = null;
            _cronogramaPensionadoBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Must be called before any Ejecutar or ConstruirModelo* call. It resets the per-build
        /// state and fills _aliasLista; without it, every alias lookup returns empty or throws.
        /// </summary>
        public void Inicializar(long codProceso, string codCronogramaTexto, int consecutivo, DateTime cronogramaFecha, string mensajeGeneral,
            Cronograma_MFM cronograma, string codAliasNumero, bool esReporte = false)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = codCronogramaTexto;
            _consecutivo = consecutivo;
            _cronogramaFecha = cronogramaFecha;
            _mensajeGeneral = mensajeGeneral;

            _esReporte = esReporte;
            // Both schedule codes are read with .Value, so a schedule lacking either one throws
            // InvalidOperationException here before any state is loaded.
            _codBancoDispersion = cronograma.CODBANCODISPERSION.Value;
            _codTipoPago = cronograma.CODTIPOPAGO.Value;
            // Zeroing these counters is what lets one instance be reused. Row numbering restarts
            // at 1 and the total restarts at 0.
            _totalRegistros = 0;
            _total = 0;
            _valor = 0;
            _conTercero = 0;

            using (AliasNumeroDetPrc aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor))
            {
                _codAliasNumero = codAliasNumero;

                _aliasLista = new List<AliasNumeroDet_MFM>();
                // A null or empty result is skipped, so a missing group simply leaves its lookups
                // unresolved rather than failing here.
                List<AliasNumeroDet_MFM> lista = aliasNumeroDetPrc.SeleccionarLista(_codAliasNumero);
                if (lista != null && lista.Any()) _aliasLista.AddRange(lista);

                // These two groups are loaded by fixed code whatever group the caller passed. The
                // detail rows look up document and account types in them with existence checking
                // on.
                lista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
                if (lista != null && lista.Any()) _aliasLista.AddRange(lista);

                lista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
                if (lista != null && lista.Any()) _aliasLista.AddRange(lista);
            }
        }

        /// <summary>
        /// Convenience wrappers: each creates an empty model, runs the matching build and returns
        /// it.
        /// </summary>
        public PagoPrestacion Ejecutar(List<PagoPensionado_M> pensionadoLista)
        {
            PagoPrestacion pagoPrestacion = new PagoPrestacion();
            ConstruirModeloPago(pensionadoLista, pagoPrestacion);
            return pagoPrestacion;
        }

        public PagoPrestacion EjecutarEmbargos(List<PagoPensionadoEmbargo_MFM> pensionadoLista)
        {
            PagoPrestacion pagoPrestacion = new PagoPrestacion();
            ConstruirModeloPagoEmbargo(pensionadoLista, pagoPrestacion);
            return pagoPrestacion;
        }

        public PagoPrestacion EjecutarCooperativas(List<PagoPensionadoCooperativa_MFM> pensionadoLista)
        {
            PagoPrestacion pagoPrestacion = new PagoPrestacion();
            ConstruirModeloPagoCooperativa(pensionadoLista, pagoPrestacion);
            return pagoPrestacion;
        }

        /// <summary>
        /// The four fixed parts must be built before the detail. The detail step writes the final
        /// total into the first element of LIN_STG and DST_STG, which would not exist yet
        /// otherwise. The caller can pass its own model, whose four parts are replaced.
        /// </summary>
        public void ConstruirModeloPago(List<PagoPensionado_M> pensionadoLista, PagoPrestacion pagoPrestacion)
        {
            // An empty list gives a count of 0. That causes no division by zero, because the loop
            // body that divides never runs, and the model ends with total "0".
            _totalRegistros = pensionadoLista.Count;
            ConstruirCabecera(pagoPrestacion);
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion);
            ConstruirLineaPago(pagoPrestacion);
            ConstruirDetallePagos(pensionadoLista, pagoPrestacion);
        }

        public void ConstruirModeloPagoEmbargo(List<PagoPensionadoEmbargo_MFM> pensionadoLista, PagoPrestacion pagoPrestacion)
        {
            _totalRegistros = pensionadoLista.Count;
            ConstruirCabecera(pagoPrestacion);
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion);
            ConstruirLineaPago(pagoPrestacion);
            ConstruirDetallePagosEmbargos(pensionadoLista, pagoPrestacion);
        }

        public void ConstruirModeloPagoCooperativa(List<PagoPensionadoCooperativa_MFM> pensionadoLista, PagoPrestacion pagoPrestacion)
        {
            _totalRegistros = pensionadoLista.Count;
            ConstruirCabecera(pagoPrestacion);
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion);
            ConstruirLineaPago(pagoPrestacion);
            ConstruirDetallePagosCooperativa(pensionadoLista, pagoPrestacion);
        }

        //*************
        //** HEADER
        //*************
        private void ConstruirCabecera(PagoPrestacion pagoPrestacion)
        {
            // Every header value except the dates, amount and invoice id comes from the caller's
            // alias group under an "ENC_" entry. Missing entries become empty strings, not errors.
            pagoPrestacion.BUSINESS_UNIT = ValorAlias(_codAliasNumero, "ENC_BUSINESS_UNIT");
            pagoPrestacion.VCHR_BLD_KEY_N2 = ValorAlias(_codAliasNumero, "ENC_VCHR_BLD_KEY_N2");
            pagoPrestacion.VOUCHER_ID = ValorAlias(_codAliasNumero, "ENC_VOUCHER_ID");
            pagoPrestacion.LEASE_PYMNT_DT = _cronogramaFecha.ToString("yyyy-MM-dd");
            pagoPrestacion.ORIGIN = ValorAlias(_codAliasNumero, "ENC_ORIGIN");
            pagoPrestacion.TAX_EXEMPT = ValorAlias(_codAliasNumero, "ENC_TAX_EXEMPT");
            pagoPrestacion.MATCH_ACTION = ValorAlias(_codAliasNumero, "ENC_MATCH_ACTION");
            pagoPrestacion.VCHR_SRC = ValorAlias(_codAliasNumero, "ENC_VCHR_SRC");
            pagoPrestacion.VAT_CALC_TYPE = ValorAlias(_codAliasNumero, "ENC_VAT_CALC_TYPE");
            pagoPrestacion.ACCOUNTING_DT = _cronogramaFecha.ToString("yyyy-MM-dd");
            // Placeholder only. The detail step overwrites it with the summed total.
            pagoPrestacion.GROSS_AMT = "0";
            pagoPrestacion.VAT_ENTRD_AMT = ValorAlias(_codAliasNumero, "ENC_VAT_ENTRD_AMT");
            pagoPrestacion.VENDOR_ID = ValorAlias(_codAliasNumero, "ENC_VENDOR_ID");
            pagoPrestacion.DESCR254_MIXED = ValorAlias(_codAliasNumero, "ENC_DESCR254_MIXED");
            pagoPrestacion.BUSINESS_UNIT_PO = ValorAlias(_codAliasNumero, "ENC_BUSINESS_UNIT_PO");
            pagoPrestacion.PO_ID = ValorAlias(_codAliasNumero, "ENC_PO_ID");
            pagoPrestacion.DST_CNTRL_ID = ValorAlias(_codAliasNumero, "ENC_DST_CNTRL_ID");
            // The sequence number is appended only when positive. For example, schedule text
            // "C100" with consecutive 3 gives "C100_3", while consecutive 0 gives "C100".
            pagoPrestacion.INVOICE_ID = _codCronogramaTexto + (_consecutivo > 0 ? string.Format("_{0}", _consecutivo) : "");
        }

        //*************
        //** FACTURA
        //*************
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            // Exactly one line is created, with amount "0". Its amount is later set to the total
            // by the detail step.
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea()
            {
                LIN_STG = new List<Linea>
                {
                    new Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias(_codAliasNumero, "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID = ValorAlias(_codAliasNumero, "LIN_VAT_USE_ID")
                    }
                }
            };
        }

        //*************
        //** DISTRIBUCION
        //*************
        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion)
        {
            // One distribution row. CHARTFIELD1 is keyed by the dispersion bank code formatted
            // with "#0", so a code of 7 looks up "DIS_7_CHARTFIELD1". A bank without that entry
            // gets an empty value.
            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion()
            {
                DST_STG = new List<Distribucion>
                {
                    new Distribucion
                    {
                        VOUCHER_LINE_NUM = ValorAlias(_codAliasNumero, "DIS_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias(_codAliasNumero, "DIS_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias(_codAliasNumero, "DIS_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias(_codAliasNumero, "DIS_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias(_codAliasNumero, "DIS_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0",
                        CHARTFIELD1 = ValorAlias(_codAliasNumero, string.Format("DIS_{0:#0}_CHARTFIELD1", _codBancoDispersion)),
                        CHARTFIELD3 = ValorAlias(_codAliasNumero, "DIS_CHARTFIELD3"),
                        DEPTID = ValorAlias(_codAliasNumero, "DIS_DEPTID")
                    }
                }
            };
        }

        //*************
        //** PAGO
        //*************
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            // One payment row. The bank code, account key and transaction type are keyed by
            // dispersion bank, for example "PAG_7_BANK_CD". FF_DET_PAGO is keyed by the schedule's
            // payment type instead.
            pagoPrestacion.DETALLE_PAGO = new DetallePago()
            {
                PYM_STG = new List<Pago>
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias(_codAliasNumero, "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias(_codAliasNumero, "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias(_codAliasNumero, string.Format("PAG_{0:#0}_BANK_CD", _codBancoDispersion)),
                        BANK_ACCT_KEY = ValorAlias(_codAliasNumero, string.Format("PAG_{0:#0}_BANK_ACCT_KEY", _codBancoDispersion)),
                        FF_TIPOTRANSACCION = ValorAlias(_codAliasNumero, string.Format("PAG_{0:#0}_FF_TIPOTRANSACCION", _codBancoDispersion)),
                        PYMNT_GROUP_CD = ValorAlias(_codAliasNumero, "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias(_codAliasNumero, string.Format("PAG_{0:#0}_FF_DET_PAGO", _codTipoPago)),
                        REMIT_VENDOR = ValorAlias(_codAliasNumero, "PAG_REMIT_VENDOR")
                    }
                }
            };
        }

        //****************
        //** DETALLE PAGO
        //****************
        private void ConstruirDetallePagos(List<PagoPensionado_M> pensionadoLista, PagoPrestacion pagoPrestacion)
        {
            // Replaces any previous dispersion list, so rows from an earlier build on the same
            // model are discarded. The running total is not reset here, though.
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion()
            {
                TER_STG = new List<Dispersion>()
            };

            int porcentaje = 0;
            int cont = 0;
            // Loaded once per build, before any row needs ObtenerCodSuperBancaria.
            _bancoLista = _cronogramaPensionadoBD.SeleccionarBancoLista();

            List<TipoPago_MFM> codigoPeoplesoftLista = _cronogramaBD.CargarTipoPagoLista();
            if (codigoPeoplesoftLista == null || !codigoPeoplesoftLista.Any())
                throw new ApplicationException("No fue posible cargar la lista de tipos de pago");
            // The homologated codes for the schedule's payment type form a comma-separated list of
            // allowed account types. If no payment type matches, the fallback "0" allows only
            // account type "0".
            string codigoPeoplesoftTipo = codigoPeoplesoftLista.FirstOrDefault(x => x.CODTIPOPAGO == _codTipoPago)?.CODIGOSHOMOLOGADOS ?? "0";
            // Split does not trim, so a list like "A, B" yields " B", which would not match an
            // account type of "B".
            string[] codigoPeoplesoftTipoLista = codigoPeoplesoftTipo.Split(',');

            // A failing row throws out of the loop. Rows handled before it have already been
            // marked reported outside report mode, and the model is left partly built.
            foreach (PagoPensionado_M pensionado in pensionadoLista)
            {
                if (!_esReporte)
                {
                    cont++;
                    // Integer arithmetic. With 250 rows, status is published at rows 1, 100, 200
                    // and 250, showing 0, 40, 80 and 100 percent.
                    porcentaje = cont * 100 / _totalRegistros;
                    if (cont == 1 || (cont % 100 == 0 || cont == _totalRegistros))
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Procesando vinculación {1}.",
                            _mensajeGeneral, pensionado.NumVinculacion), porcentaje, false);
                }

                ConstruirDetallePagoPrestacion(pensionado, pagoPrestacion, codigoPeoplesoftTipoLista);

                if (!_esReporte)
                {
                    // Marking happens only after the row was built successfully, so a row that
                    // fails validation stays unreported.
                    _cronogramaPensionadoBD.ActualizarReportadoPago(pensionado.NumVinculacion, pensionado.CodNomina, pensionado.CodProceso);
                }
            }

            // All three amount fields receive the same total. FirstOrDefault relies on the single
            // line and distribution created earlier.
            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Validates one pensioner and appends its dispersion row. When a representative is
        /// present, that person's document and name are used, but the bank and account data still
        /// come from the pensioner.
        /// </summary>
        private void ConstruirDetallePagoPrestacion(PagoPensionado_M pagoPensionado, PagoPrestacion pagoPrestacion, string[] codCuentaTipoCronogramaLista)
        {
            // Built before the try block so the wrapped error can name the pensioner even when
            // conversion fails.
            string datos = string.Format("Vinculacion={0}, Empleado={1}, Nomina={2}",
                pagoPensionado.NumVinculacion, pagoPensionado.CodEmpleado, pagoPensionado.CodNomina);
            try
            {
                // Any conversion failure, such as overflow beyond Int32, is caught below and
                // rethrown with the pensioner data.
                _valor = Convert.ToInt32(pagoPensionado.Valor);

                if (_valor <= 0)
                    throw new ApplicationException("No se puede reportar un pago con valor menor o igual a cero");

                decimal codTipoDocumento;
                string numDocumento;
                decimal codBanco;
                decimal codBancoSucursal;
                string codTipoCuenta;
                string numCuenta;
                string nombre;

                // Only the identity source differs between these branches. A missing bank or
                // branch code becomes 0 through GetValueOrDefault, and the bank check then rejects
                // 0.
                if (pagoPensionado.PensionadoRepresentante == null)
                {
                    codTipoDocumento = pagoPensionado.CodTipoDocumento;
                    numDocumento = pagoPensionado.NumDocumento;
                    codBanco = pagoPensionado.CodBanco.GetValueOrDefault();
                    codBancoSucursal = pagoPensionado.CodBancoSucursal.GetValueOrDefault();
                    codTipoCuenta = pagoPensionado.CodTipoCuenta;
                    numCuenta = pagoPensionado.NumCuenta;
                    nombre = pagoPensionado.NombreCompleto;
                }
                else
                {
                    codTipoDocumento = pagoPensionado.PensionadoRepresentante.CODTIPODOCUMENTO;
                    numDocumento = pagoPensionado.PensionadoRepresentante.NUMERODOCUMENTO;
                    codBanco = pagoPensionado.CodBanco.GetValueOrDefault();
                    codBancoSucursal = pagoPensionado.CodBancoSucursal.GetValueOrDefault();
                    codTipoCuenta = pagoPensionado.CodTipoCuenta;
                    numCuenta = pagoPensionado.NumCuenta;
                    nombre = pagoPensionado.PensionadoRepresentante.NombreCompleto;
                }

                // The checks run in this order and the first failure wins: amount, bank, account
                // type present, account type allowed for the schedule, then account number.
                if (codBanco <= 0)
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un código de banco asociado");

                if (string.IsNullOrWhiteSpace(codTipoCuenta))
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un tipo de cuenta asociado");

                // Compares the raw account type against the homologated list built in
                // ConstruirDetallePagos, case-sensitively and with exact string matching.
                if (!codCuentaTipoCronogramaLista.Contains(codTipoCuenta))
                    throw new ApplicationException(string.Format("El tipo de cuenta ({0}) de la vinculación {1} no corresponde al tipo de pago del cronograma ({2})",
                        codTipoCuenta, pagoPensionado.NumVinculacion, _codTipoPago));

                if (string.IsNullOrWhiteSpace(numCuenta))
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un número de cuenta asociado");

                // The alias default is replaced by the branch number only when the schedule's
                // payment type code is 2 and a branch exists. For example, branch 45 gives "45".
                string branchName = ValorAlias(_codAliasNumero, "DET_BRANCH_NAME");
                if (_codTipoPago == 2 && codBancoSucursal > 0)
                    branchName = codBancoSucursal.ToString("#0");

                // Document and account types are resolved with existence checking, so an unmapped
                // type throws. The bank lookup can also throw. Because these run inside the
                // initializer, _conTercero has already advanced for a row that is never added.
                pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
                {
                    FI_CONS_TERCERO = (++_conTercero).ToString(),
                    NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", codTipoDocumento.ToString("#0"), true),
                    NATIONAL_ID = ReemplazarNoAlfanumericos(numDocumento),
                    BNK_ID_NBR = ObtenerCodSuperBancaria(codBanco),
                    BRANCH_NAME = branchName,
                    FI_ID_PAGO_ARCH_EX = ValorAlias(_codAliasNumero, "DET_FI_ID_PAGO_ARCH_EX"),
                    BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", codTipoCuenta, true),
                    BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(numCuenta),
                    MONETARY_AMOUNT = Convert.ToInt32(_valor).ToString(),
                    DESCR254 = ReemplazarNoAlfanumericos(nombre),
                    ADDRESS1 = ValorAlias(_codAliasNumero, "DET_ADDRESS1"),
                    ADDRESS2 = ValorAlias(_codAliasNumero, "DET_ADDRESS2"),
                    ADDRESS3 = ValorAlias(_codAliasNumero, "DET_ADDRESS3")
                });
                // The total grows only after the row is added, so it always equals the sum of the
                // rows in the list.
                _total += _valor;
            }
            catch (Exception ex)
            {
                // Every inner failure, including alias and bank lookups, surfaces as one
                // ApplicationException whose message starts with the pensioner's linkage, employee
                // and payroll. The original exception is not kept as inner.
                throw new ApplicationException(string.Concat("Error: Pensionado(", datos, ") Mensaje=", ex.Message));
            }
        }

        /// <summary>
        /// Same flow as the pensioner loop, but without the account-type check against the
        /// schedule's payment type. Rows are marked through _cronogramaBD rather than the pensioner
        /// engine.
        /// </summary>
        private void ConstruirDetallePagosEmbargos(List<PagoPensionadoEmbargo_MFM> pensionadoLista, PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion()
            {
                TER_STG = new List<Dispersion>()
            };

            int porcentaje = 0;
            int cont = 0;
            _bancoLista = _cronogramaPensionadoBD.SeleccionarBancoLista();

            foreach (PagoPensionadoEmbargo_MFM pensionado in pensionadoLista)
            {
                if (!_esReporte)
                {
                    cont++;
                    porcentaje = cont * 100 / _totalRegistros;
                    if (cont == 1 || (cont % 100 == 0 || cont == _totalRegistros))
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Procesando documento " + pensionado.NUMERODOCUMENTO + ".", porcentaje, false);
                }

                ConstruirDetallePagoPrestacionEmbargo(pensionado, pagoPrestacion);

                if (!_esReporte)
                {
                    // The reported row is identified by payroll, document and account, not by a
                    // linkage number.
                    _cronogramaBD.ActualizarReportadoPagoEmbargo(pensionado.CODNOMINA, pensionado.CODTIPODOCUMENTO, pensionado.NUMERODOCUMENTO, pensionado.CODTIPOCUENTA, pensionado.NUMEROCUENTA);
                }
            }

            // Same closing step as the pensioner loop: all three amounts receive the accumulated
            // total.
            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Garnishment rows carry their own identity and bank data, with no representative
        /// substitution.
        /// </summary>
        private void ConstruirDetallePagoPrestacionEmbargo(PagoPensionadoEmbargo_MFM pagoPensionado, PagoPrestacion pagoPrestacion)
        {
            string datos = "NumeroDocumento=" + pagoPensionado.NUMERODOCUMENTO + ", NombreCompleto=" + pagoPensionado.NOMBRECOMPLETO;
            try
            {
                _valor = Convert.ToInt32(pagoPensionado.VALOR);

                if (_valor <= 0)
                    throw new ApplicationException("No se puede reportar un pago con valor menor o igual a cero");

                decimal codTipoDocumento = pagoPensionado.CODTIPODOCUMENTO;
                string numDocumento = pagoPensionado.NUMERODOCUMENTO;
                decimal codBanco = pagoPensionado.CODBANCO;
                decimal codBancoSucursal = pagoPensionado.CODBANCOSUCURSAL;
                string codTipoCuenta = pagoPensionado.CODTIPOCUENTA;
                string numCuenta = pagoPensionado.NUMEROCUENTA;
                string nombre = pagoPensionado.NOMBRECOMPLETO;

                // Unlike the pensioner path, document type, document number and name are validated
                // here too. The strings "0" and "ND" count as missing, just like blank text.
                if (codTipoDocumento <= 0)
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un tipo de documento asociado");

                if (string.IsNullOrWhiteSpace(numDocumento) || numDocumento == "0" || numDocumento == "ND")
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un número de documento asociado");

                if (codBanco <= 0)
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un código de banco asociado");

                if (string.IsNullOrWhiteSpace(codTipoCuenta) || codTipoCuenta == "0" || codTipoCuenta == "ND")
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un tipo de cuenta asociado");

                if (string.IsNullOrWhiteSpace(numCuenta) || numCuenta == "0" || numCuenta == "ND")
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un número de cuenta asociado");

                if (string.IsNullOrWhiteSpace(nombre) || nombre == "0" || nombre == "ND")
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un nombre asociado");

                // Same branch rule as the pensioner path: payment type 2 with a positive branch
                // uses the branch number.
                string branchName = ValorAlias(_codAliasNumero, "DET_BRANCH_NAME");
                if (_codTipoPago == 2 && codBancoSucursal > 0)
                    branchName = codBancoSucursal.ToString("#0");

                pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
                {
                    FI_CONS_TERCERO = (++_conTercero).ToString(),
                    NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", codTipoDocumento.ToString("#0"), true),
                    NATIONAL_ID = ReemplazarNoAlfanumericos(numDocumento),
                    BNK_ID_NBR = ObtenerCodSuperBancaria(codBanco),
                    BRANCH_NAME = branchName,
                    FI_ID_PAGO_ARCH_EX = ValorAlias(_codAliasNumero, "DET_FI_ID_PAGO_ARCH_EX"),
                    BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", codTipoCuenta, true),
                    BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(numCuenta),
                    MONETARY_AMOUNT = Convert.ToInt32(_valor).ToString(),
                    DESCR254 = ReemplazarNoAlfanumericos(nombre),
                    ADDRESS1 = ValorAlias(_codAliasNumero, "DET_ADDRESS1"),
                    ADDRESS2 = ValorAlias(_codAliasNumero, "DET_ADDRESS2"),
                    ADDRESS3 = ValorAlias(_codAliasNumero, "DET_ADDRESS3")
                });
                _total += _valor;
            }
            catch (Exception ex)
            {
                // Same wrapping as the pensioner path, prefixed with "Embargo" and the document
                // number and name.
                throw new ApplicationException(string.Concat("Error: Embargo(", datos, ") Mensaje=", ex.Message));
            }
        }

        /// <summary>
        /// Same flow as the garnishment loop. Rows are marked through the cooperative update
        /// instead.
        /// </summary>
        private void ConstruirDetallePagosCooperativa(List<PagoPensionadoCooperativa_MFM> pensionadoLista, PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion()
            {
                TER_STG = new List<Dispersion>()
            };

            int porcentaje = 0;
            int cont = 0;
            _bancoLista = _cronogramaPensionadoBD.SeleccionarBancoLista();

            foreach (PagoPensionadoCooperativa_MFM pensionado in pensionadoLista)
            {
                if (!_esReporte)
                {
                    cont++;
                    porcentaje = cont * 100 / _totalRegistros;
                    if (cont == 1 || (cont % 100 == 0 || cont == _totalRegistros))
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ". Procesando documento " + pensionado.NUMERODOCUMENTO + ".", porcentaje, false);
                }

                ConstruirDetallePagoPrestacionCooperativa(pensionado, pagoPrestacion);

                if (!_esReporte)
                {
                    // Identified by the same five values as the garnishment update.
                    _cronogramaBD.ActualizarReportadoPagoCooperativa(pensionado.CODNOMINA, pensionado.CODTIPODOCUMENTO, pensionado.NUMERODOCUMENTO, pensionado.CODTIPOCUENTA, pensionado.NUMEROCUENTA);
                }
            }

            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Same validations and row layout as the garnishment row. Only the error prefix differs.
        /// </summary>
        private void ConstruirDetallePagoPrestacionCooperativa(PagoPensionadoCooperativa_MFM pagoPensionado, PagoPrestacion pagoPrestacion)
        {
            string datos = "NumeroDocumento=" + pagoPensionado.NUMERODOCUMENTO + ", NombreCompleto=" + pagoPensionado.NOMBRECOMPLETO;
            try
            {
                _valor = Convert.ToInt32(pagoPensionado.VALOR);

                if (_valor <= 0)
                    throw new ApplicationException("No se puede reportar un pago con valor menor o igual a cero");

                decimal codTipoDocumento = pagoPensionado.CODTIPODOCUMENTO;
                string numDocumento = pagoPensionado.NUMERODOCUMENTO;
                decimal codBanco = pagoPensionado.CODBANCO;
                decimal codBancoSucursal = pagoPensionado.CODBANCOSUCURSAL;
                string codTipoCuenta = pagoPensionado.CODTIPOCUENTA;
                string numCuenta = pagoPensionado.NUMEROCUENTA;
                string nombre = pagoPensionado.NOMBRECOMPLETO;

                if (codTipoDocumento <= 0)
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un tipo de documento asociado");

                if (string.IsNullOrWhiteSpace(numDocumento) || numDocumento == "0" || numDocumento == "ND")
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un número de documento asociado");

                if (codBanco <= 0)
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un código de banco asociado");

                if (string.IsNullOrWhiteSpace(codTipoCuenta) || codTipoCuenta == "0" || codTipoCuenta == "ND")
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un tipo de cuenta asociado");

                if (string.IsNullOrWhiteSpace(numCuenta) || numCuenta == "0" || numCuenta == "ND")
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un número de cuenta asociado");

                if (string.IsNullOrWhiteSpace(nombre) || nombre == "0" || nombre == "ND")
                    throw new ApplicationException("No se puede reportar el pago de un pensionado que no tiene un nombre asociado");

                string branchName = ValorAlias(_codAliasNumero, "DET_BRANCH_NAME");
                if (_codTipoPago == 2 && codBancoSucursal > 0)
                    branchName = codBancoSucursal.ToString("#0");

                pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
                {
                    FI_CONS_TERCERO = (++_conTercero).ToString(),
                    NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", codTipoDocumento.ToString("#0"), true),
                    NATIONAL_ID = ReemplazarNoAlfanumericos(numDocumento),
                    BNK_ID_NBR = ObtenerCodSuperBancaria(codBanco),
                    BRANCH_NAME = branchName,
                    FI_ID_PAGO_ARCH_EX = ValorAlias(_codAliasNumero, "DET_FI_ID_PAGO_ARCH_EX"),
                    BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", codTipoCuenta, true),
                    BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(numCuenta),
                    MONETARY_AMOUNT = Convert.ToInt32(_valor).ToString(),
                    DESCR254 = ReemplazarNoAlfanumericos(nombre),
                    ADDRESS1 = ValorAlias(_codAliasNumero, "DET_ADDRESS1"),
                    ADDRESS2 = ValorAlias(_codAliasNumero, "DET_ADDRESS2"),
                    ADDRESS3 = ValorAlias(_codAliasNumero, "DET_ADDRESS3")
                });
                _total += _valor;
            }
            catch (Exception ex)
            {
                // The "Cooperativa" prefix tells these failures apart from garnishment and
                // pensioner errors.
                throw new ApplicationException(string.Concat("Error: Cooperativa(", datos, ") Mensaje=", ex.Message));
            }
        }

        /// <summary>
        /// Returns the output code of the first alias row matching both the group and the entry. If
        /// none matches, it returns an empty string, or throws when validarExistencia is true.
        /// </summary>
        private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
        {
            // The list is searched twice, once here and once in the return, so a match found here
            // guarantees the FirstOrDefault below is not null.
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada))
            {
                if (!validarExistencia)
                    return string.Empty;
                throw new ApplicationException("No se pudo resolver la homologación: Alias=" + codAliasNumero + ", Entrada=" + codEntrada);
            }
            // If duplicate entries exist, the earliest loaded row wins. Rows from the caller's
            // group come before the two fixed groups.
            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// Maps an internal bank code to the bank's superbancaria code, then to an output code
        /// through the alias entry "CODSUPBAN-" plus that code.
        /// </summary>
        private string ObtenerCodSuperBancaria(decimal codBanco)
        {
            // An empty bank list and an unknown bank code both end in the same "could not load the
            // bank list" error.
            if (_bancoLista != null && _bancoLista.Any(x => x.CODBANCO == codBanco))
            {
                string codigo = _bancoLista.FirstOrDefault(x => x.CODBANCO == codBanco).CODSUPERBANCARIA;
                if (string.IsNullOrWhiteSpace(codigo))
                    throw new ApplicationException(string.Format("No fue posible cargar el código de superbancaria del banco {0}", codBanco));

                // This lookup does not check existence, so an unmapped superbancaria code yields
                // an empty BNK_ID_NBR instead of an error.
                return ValorAlias(_codAliasNumero, "CODSUPBAN-" + codigo);
            }
            else
                throw new ApplicationException("No fue posible cargar la lista de bancos");
        }

        /// <summary>
        /// Null becomes empty. Accented vowels and ñ in either case are folded to plain letters,
        /// then every character that is not an ASCII letter, digit or whitespace is dropped. For
        /// example, "Peña-Gómez #12" becomes "PenaGomez 12". Other accented letters such as ü are
        /// removed, not folded.
        /// </summary>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            // Elimina tildes y eñes (caracteres diacríticos)
            valor = (valor ?? "")
                .Replace("ñ", "n")
                .Replace("Ñ", "N")
                .Replace("á", "a")
                .Replace("Á", "A")
                .Replace("é", "e")
                .Replace("É", "E")
                .Replace("í", "i")
                .Replace("Í", "I")
                .Replace("ó", "o")
                .Replace("Ó", "O")
                .Replace("ú", "u")
                .Replace("Ú", "U");

            // Remueve cualquier caracter que no sea alfanumérico o espacio
            valor = Regex.Replace(valor, "[^a-zA-Z0-9\\s]", string.Empty);

            // The result can be empty, for example from a null input or one made only of symbols.
            // No caller checks for that after cleaning.
            return valor;
        }
    }
}
