using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Clase para gestionar la logica de negocio de Reportar Intereses Cesantias
    /// </summary>
    public class ReportarIntCesantiasDetPrc : BasePrc
    {
        //****************************
        // Variables de clase
        //****************************
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private InteresesCesantiasPrc _interesesCesantiasPrc;
        private InteresesCesantiasBD _interesesCesantiasBD;
        private CronogramaBD _cronogramaBD;
        private long _codProceso;
        private string _codCronogramaTexto;
        private string _mensajeGeneral;
        private DateTime _cronogramaFecha;
        private int _consecutivo;
        private int _totalRegistros = 0;
        private bool _esReporte;
        private long _total = 0;
        private int _valor = 0;
        private decimal _conTercero = 0;
        private string _codAliasNumero;
        private List<AliasNumeroDet_MFM> _aliasLista;
        private List<Banco_MPE> _bancoLista = null;

        //****************************
        // Constructores
        //****************************        
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de la base de datos</param>
        public ReportarIntCesantiasDetPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
        }

        //****************************
        // Destructor
        //****************************        
        /// <summary>
        /// Dispose de la clase
        /// </summary>
        /// <param name="disposing">Valor por defecto</param>
        protected override void Dispose(bool disposing)
        {
            // The references are cleared even when disposing is false, so the instance cannot be
            // used afterwards.
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _interesesCesantiasPrc.Dispose();
                _cronogramaBD.Dispose();
            }
            _procesoEstadoPrc = null;
            _interesesCesantiasPrc = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicializar
        /// </summary>
        /// <param name="codProceso">Código de proceso</param>
        /// <param name="codCronogramaTexto">Código de cronograma texto</param>
        /// <param name="consecutivo">Consecutivo</param>
        /// <param name="cronogramaFecha">Cronograma fecha</param>
        /// <param name="mensajeGeneral">Mensaje general</param>
        /// <param name="cronograma">Cronograma</param>
        /// <param name="codAliasNumero">Código del alias</param>
        /// <param name="esReporte">Si es para un reporte</param>
        public void Inicializar(long codProceso, string codCronogramaTexto, int consecutivo, DateTime cronogramaFecha, string mensajeGeneral, Cronograma_MFM cronograma, string codAliasNumero, bool esReporte = false)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = codCronogramaTexto;
            _consecutivo = consecutivo;
            _cronogramaFecha = cronogramaFecha;
            _mensajeGeneral = mensajeGeneral;
            _esReporte = esReporte;
            // The totals and the third-party counter accumulate across every
            // ConstruirDetallePagoPrestacion call and are reset only here. Inicializar must run
            // before each batch, or amounts and FI_CONS_TERCERO numbering carry over from the
            // previous one.
            _totalRegistros = 0;
            _total = 0;
            _valor = 0;
            _conTercero = 0;

            // The requested table and the two document-type and account-type tables are merged
            // into one list. Entries are told apart by CODALIASNUMERO, and a null or empty table
            // simply adds nothing.
            using (AliasNumeroDetPrc aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor))
            {
                _codAliasNumero = codAliasNumero;
                _aliasLista = new List<AliasNumeroDet_MFM>();
                // Se selecciona la lista del los alias
                List<AliasNumeroDet_MFM> lista = aliasNumeroDetPrc.SeleccionarLista(_codAliasNumero);
                if (lista != null && lista.Any())
                    _aliasLista.AddRange(lista);
                // Se selecciona la lista del los alias del tipo de documento
                lista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
                if (lista != null && lista.Any())
                    _aliasLista.AddRange(lista);
                // Se selecciona la lista del los alias del tipo de cuenta
                lista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
                if (lista != null && lista.Any())
                    _aliasLista.AddRange(lista);
            }
        }

        /// <summary>
        /// Ejecutar el procesamiento
        /// </summary>
        /// <param name="asignadoLista">Lista de registros que se van a reportar</param>
        public PagoPrestacion Ejecutar(List<AsignadoIntCesantias_MFM> asignadoLista)
        {
            PagoPrestacion pagoPrestacion = new PagoPrestacion();
            // Se construye el modelo para enviar a peopleSoft
            ConstruirModeloPago(asignadoLista, pagoPrestacion);
            return pagoPrestacion;
        }

        /// <summary>
        /// Construir el modelo de pago
        /// </summary>
        /// <param name="asignadoLista">Lista de registros</param>
        /// <param name="pagoPrestacion">Modelo de pago</param>
        public void ConstruirModeloPago(List<AsignadoIntCesantias_MFM> asignadoLista, PagoPrestacion pagoPrestacion)
        {
            // The record count is stored for the progress messages.
            _totalRegistros = asignadoLista.Count;
            // Header and line sections must be built before the detail, because the end of
            // ConstruirDetallePagos overwrites GROSS_AMT and the first line's and distribution's
            // MERCHANDISE_AMT with the accumulated total, and it reads the first element of each
            // list.
            ConstruirCabecera(pagoPrestacion);
            ConstruirLineaFactura(pagoPrestacion);
            ConstruirLineaDistribucion(pagoPrestacion);
            ConstruirLineaPago(pagoPrestacion);
            ConstruirDetallePagos(asignadoLista, pagoPrestacion);
        }

        //****************************
        // Métodos privados
        //****************************
        /// <summary>
        /// Construir la cabecera
        /// </summary>
        /// <param name="pagoPrestacion">Modelo de pago</param>
        private void ConstruirCabecera(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.BUSINESS_UNIT = ValorAlias("PAGINTCESCAM", "ENC_BUSINESS_UNIT");
            pagoPrestacion.VCHR_BLD_KEY_N2 = ValorAlias("PAGINTCESCAM", "ENC_VCHR_BLD_KEY_N2");
            pagoPrestacion.VOUCHER_ID = ValorAlias("PAGINTCESCAM", "ENC_VOUCHER_ID");
            // The payment date and the accounting date are both the schedule date in ISO format.
            pagoPrestacion.LEASE_PYMNT_DT = _cronogramaFecha.ToString("yyyy-MM-dd");
            pagoPrestacion.ORIGIN = ValorAlias("PAGINTCESCAM", "ENC_ORIGIN");
            pagoPrestacion.TAX_EXEMPT = ValorAlias("PAGINTCESCAM", "ENC_TAX_EXEMPT");
            pagoPrestacion.MATCH_ACTION = ValorAlias("PAGINTCESCAM", "ENC_MATCH_ACTION");
            pagoPrestacion.VCHR_SRC = ValorAlias("PAGINTCESCAM", "ENC_VCHR_SRC");
            pagoPrestacion.VAT_CALC_TYPE = ValorAlias("PAGINTCESCAM", "ENC_VAT_CALC_TYPE");
            // Se envia la misma fecha del cronograma
            pagoPrestacion.ACCOUNTING_DT = _cronogramaFecha.ToString("yyyy-MM-dd");
            // This is a placeholder; the real total is written after all detail lines are built.
            pagoPrestacion.GROSS_AMT = "0";
            pagoPrestacion.VAT_ENTRD_AMT = ValorAlias("PAGINTCESCAM", "ENC_VAT_ENTRD_AMT");
            pagoPrestacion.VENDOR_ID = ValorAlias("PAGINTCESCAM", "ENC_VENDOR_ID");
            pagoPrestacion.DESCR254_MIXED = ValorAlias("PAGINTCESCAM", "ENC_DESCR254_MIXED");
            pagoPrestacion.BUSINESS_UNIT_PO = ValorAlias("PAGINTCESCAM", "ENC_BUSINESS_UNIT_PO");
            pagoPrestacion.PO_ID = ValorAlias("PAGINTCESCAM", "ENC_PO_ID");
            pagoPrestacion.DST_CNTRL_ID = ValorAlias("PAGINTCESCAM", "ENC_DST_CNTRL_ID");
            // The invoice id is the schedule text code given to Inicializar.
            pagoPrestacion.INVOICE_ID = _codCronogramaTexto;
        }

        /// <summary>
        /// Construir la linea de factura
        /// </summary>
        /// <param name="pagoIntCesantias">Modelo de pago</param>
        private void ConstruirLineaFactura(PagoPrestacion pagoIntCesantias)
        {
            pagoIntCesantias.DETALLE_LINEA = new DetalleLinea()
            {
                LIN_STG = new List<Linea>()
                {
                    new Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGINTCESCAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID = ValorAlias("PAGINTCESCAM", "LIN_VAT_USE_ID")
                    }
                }
            };
        }

        /// <summary>
        /// Construir la linea de distribución de factura
        /// </summary>
        /// <param name="pagoIntCesantias">Modelo de pago</param>
        private void ConstruirLineaDistribucion(PagoPrestacion pagoIntCesantias)
        {
            // Distribution keys take the form DIS_NA_<field>, for example DIS_NA_ACCOUNT.
            string constricted = "NA";
            pagoIntCesantias.DETALLE_DISTRIBUCION = new DetalleDistribucion()
            {
                DST_STG = new List<Distribucion>()
                {
                    new Distribucion
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGINTCESCAM", $"DIS_{constricted}_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGINTCESCAM", $"DIS_{constricted}_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGINTCESCAM", $"DIS_{constricted}_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGINTCESCAM", $"DIS_{constricted}_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGINTCESCAM", $"DIS_{constricted}_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0",
                        CHARTFIELD1 = ValorAlias("PAGINTCESCAM", $"DIS_{constricted}_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGINTCESCAM", $"DIS_{constricted}_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGINTCESCAM", $"DIS_{constricted}_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// Construir la linea de pago de factura
        /// </summary>
        /// <param name="pagoIntCesantias">Modelo de pago</param>
        private void ConstruirLineaPago(PagoPrestacion pagoIntCesantias)
        {
            pagoIntCesantias.DETALLE_PAGO = new DetallePago()
            {
                PYM_STG = new List<Pago>()
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGINTCESCAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGINTCESCAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGINTCESCAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGINTCESCAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGINTCESCAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGINTCESCAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGINTCESCAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGINTCESCAM", "PAG_REMIT_VENDOR")
                    }
                }
            };
        }

        /// <summary>
        /// Construir el detalle de pagos
        /// </summary>
        /// <param name="asignadoLista">Lista de los registros a reportar</param>
        /// <param name="pagoIntCesantias">Modelo de pago</param>
        private void ConstruirDetallePagos(List<AsignadoIntCesantias_MFM> asignadoLista, PagoPrestacion pagoIntCesantias)
        {
            pagoIntCesantias.DETALLE_DISPERSION = new DetalleDispersion()
            {
                TER_STG = new List<Dispersion>()
            };

            int conteo = 0;

            List<Entidad_MH> entidadExternaLista = _interesesCesantiasBD.SeleccionarEntidadLista();
            List<Conexion_MH> conexionLista = _interesesCesantiasBD.SeleccionarConexionLista();
            Conexion_MH conexionExterna;
            List<KeyValuePair<AsignadoIntCesantias_MFM, Conexion_MH>> marcasExternas = new List<KeyValuePair<AsignadoIntCesantias_MFM, Conexion_MH>>();
            // Records are handled entity by entity, so the detail lines are grouped by entity
            // rather than following the input order.
            foreach (decimal codEntidad in asignadoLista.Select(x => x.CODENTIDAD).Distinct())
            {
                // Se valida si la entidad es externa y usa API
                Entidad_MH entidadExterna = entidadExternaLista.FirstOrDefault(x => x.USARAPI == "S" && x.CODENTIDAD == codEntidad);
                if (entidadExterna != null)
                {
                    conexionExterna = conexionLista.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();
                    // An API entity without a matching connection is skipped entirely, so none of
                    // its records enter the batch or the totals, and none are marked.
                    if (conexionExterna == null)
                        continue;

                    // The bank list is cached per entity. Clearing it makes
                    // ObtenerCodSuperBancaria load the banks of this entity on its first
                    // beneficiary instead of reusing another entity's list.
                    _bancoLista = null;
                    foreach (AsignadoIntCesantias_MFM asignado in asignadoLista.Where(x => x.CODENTIDAD == codEntidad))
                    {
                        if (!_esReporte)
                        {
                            conteo += 1;
                            // Progress is written for the first record, every hundredth record and
                            // the last one, which keeps status writes low on large lists.
                            if (conteo == 1 || conteo % 100 == 0 || conteo == _totalRegistros)
                            {
                                // The percentage uses integer division before the cast, so 250 of
                                // 1000 gives 25 and 1 of 3 gives 0. Division by zero cannot occur,
                                // because the loop only runs when the list has records. conteo
                                // runs across all entities, so the last record of the whole list
                                // reports 100.
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Reportando {conteo} de {_totalRegistros} registros. Entidad: {asignado.CODENTIDAD}, Asignado: {asignado.CODASIGNADO}, Empleado: {asignado.CODEMPLEADO}", (decimal)(conteo * 100 / _totalRegistros));
                            }
                        }

                        // Si no es reporte y es una entidad externa, se registra para actualizar el estado en la entidad externa al final
                        if (!_esReporte)
                            marcasExternas.Add(new KeyValuePair<AsignadoIntCesantias_MFM, Conexion_MH>(asignado, conexionExterna));

                        // Construir los pagos de prestación
                        PrestacionEconomicaPrc prestacionEconomicaEntidad = new PrestacionEconomicaPrc(Motor);
                        ConstruirDetallePagoPrestacion(asignado, pagoIntCesantias, prestacionEconomicaEntidad);
                    }
                    continue;
                }

                // Se obtiene el motor para la entidad
                Motor motorEntidad = UtilHGPrc.ObtenerMotor(Motor, codEntidad, true);

                // Se obtiene la información de los pagos de prestación en la entidad actual
                using (PrestacionEconomicaPrc prestacionEconomicaEntidad = new PrestacionEconomicaPrc(motorEntidad))
                {
                    // Cleared for the same reason as in the external branch, so banks come from
                    // this entity's motor.
                    _bancoLista = null;
                    foreach (AsignadoIntCesantias_MFM asignado in asignadoLista.Where(x => x.CODENTIDAD == codEntidad))
                    {
                        if (!_esReporte)
                        {
                            conteo += 1;
                            if (conteo == 1 || conteo % 100 == 0 || conteo == _totalRegistros)
                            {
                                // The same progress rule as the external branch, sharing one
                                // counter.
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{_mensajeGeneral}. Reportando {conteo} de {_totalRegistros} registros. Entidad: {asignado.CODENTIDAD}, Asignado: {asignado.CODASIGNADO}, Empleado: {asignado.CODEMPLEADO}", (decimal)(conteo * 100 / _totalRegistros));
                            }
                        }

                        if (!_esReporte)
                        {
                            // Actualizar asignado cronograma y liquidacioncesantias
                            _interesesCesantiasPrc.ActualizarAsignadoReportado(asignado, false);
                        }
                        // Construir los pagos de prestación
                        ConstruirDetallePagoPrestacion(asignado, pagoIntCesantias, prestacionEconomicaEntidad);
                    }
                }
            }
            // For API entities the reported state is set remotely once every detail line is built;
            // the local ActualizarAsignadoReportado is not called for them.
            foreach (KeyValuePair<AsignadoIntCesantias_MFM, Conexion_MH> marca in marcasExternas)
            {
                string direccionActualizarEstado = Motor.LeerConfiguracion2EF("FMCES_ACTUALIZARESTADOINTCES", "");
                AsignadoIntCesantias_MFM resultado = _interesesCesantiasPrc.ClienteHttpCesantias<AsignadoIntCesantias_MFM, AsignadoIntCesantias_MFM>(direccionActualizarEstado, marca.Key, marca.Value);
            }
            // Se actualiza el valor total en las cabeceras
            pagoIntCesantias.GROSS_AMT = _total.ToString();
            // The line and distribution lists hold exactly one element each, built earlier, so
            // FirstOrDefault here is that element. All three amounts carry the same sum; for
            // example, payments of 1200 and 800 give "2000" in each.
            pagoIntCesantias.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoIntCesantias.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Construir el detalle de pagos de prestación
        /// </summary>
        /// <param name="asignado">Registro de asignado para reportar</param>
        /// <param name="pagoPrestacion">Modelo de pago</param>
        /// <param name="prestacionEconomicaEntidad">Instancia de la prestación económica de la entidad</param>
        private void ConstruirDetallePagoPrestacion(AsignadoIntCesantias_MFM asignado, PagoPrestacion pagoPrestacion, PrestacionEconomicaPrc prestacionEconomicaEntidad)
        {
            // Se define una variable que tenga la información completa del registro del asignado
            string infAsignado = $"CodEntidad: {asignado.CODENTIDAD}, Asignado: {asignado.CODASIGNADO}, Empleado: {asignado.CODEMPLEADO}";
            string infBeneficiario = "";
            int conteoBeneficiario = 0;

            // The entity and connection lists are read again for each record, so the API decision
            // matches the one made per entity in ConstruirDetallePagos.
            List<Entidad_MH> entidadExternaLista = _interesesCesantiasBD.SeleccionarEntidadLista();
            List<Conexion_MH> conexionLista = _interesesCesantiasBD.SeleccionarConexionLista();
            Entidad_MH entidadExterna = entidadExternaLista.FirstOrDefault(x => x.USARAPI == "S" && x.CODENTIDAD == asignado.CODENTIDAD);

            try
            {
                // Only positive interest values are paid. A deceased employee can be paid only
                // through a linked final benefit payment, because the beneficiaries come from it.
                if (!asignado.VALORINTERES.HasValue || asignado.VALORINTERES.Value <= 0)
                    throw new ApplicationException("No se puede reportar un valor menor o igual a cero");
                else if (asignado.FALLECIDO == "S" && !asignado.CODPRESTACIONEPAGO.HasValue)
                    throw new ApplicationException("No se puede reportar el registro de un docente fallecido que no tiene prestación definitiva asociada");

                // Se valida si hay beneficiarios en el pago de prestación
                if (asignado.CODPRESTACIONEPAGO.HasValue)
                {
                    // Se obtiene la información del pago de prestación
                    PagoPrestacionItem pagoPrestacionItem = new PagoPrestacionItem();
                    List<AsignadoIntCesBeneficiario_MFM> beneficiarioLista = new List<AsignadoIntCesBeneficiario_MFM>();

                    if(entidadExterna != null)
                    {
                        Conexion_MH conexionExterna = conexionLista.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();
                        if(conexionExterna != null)
                        {
                            //Consultar el pago de la prestación externo
                            string direccionSeleccionarPagoPres = Motor.LeerConfiguracion2EF("FMCES_SELECCIONARPAGOPRES", "");
                            PagoPrestacionItem resultadoPagoPrestacion = _interesesCesantiasPrc.ClienteHttpCesantias<PagoPrestacionItem, decimal>(direccionSeleccionarPagoPres, asignado.CODPRESTACIONEPAGO.Value, conexionExterna);
                            // A null response leaves the empty item, which then fails the
                            // beneficiary check below.
                            if (resultadoPagoPrestacion != null)
                                pagoPrestacionItem = resultadoPagoPrestacion;

                            //Consultar los beneficiarios del pago de la prestación externo
                            string direccionSelecBeneficiarioIntCes = Motor.LeerConfiguracion2EF("FMCES_SELECBENEFICIARIOINTCES", "");
                            RequesAsignarCronogramaIntereses request = new RequesAsignarCronogramaIntereses()
                            {
                                CodEntidad = asignado.CODENTIDAD,
                                CodEmpleado = asignado.CODASIGNADO
                            };
                            List<AsignadoIntCesBeneficiario_MFM> resultadoBeneficiarios = _interesesCesantiasPrc.ClienteHttpCesantias<List<AsignadoIntCesBeneficiario_MFM>, RequesAsignarCronogramaIntereses>(direccionSelecBeneficiarioIntCes, request, conexionExterna);

                            if (resultadoPagoPrestacion != null)
                                beneficiarioLista = resultadoBeneficiarios;

                        }
                    }
                    else
                    {
                        // The second argument is true only until the bank list has been loaded for
                        // the current entity.
                        pagoPrestacionItem = prestacionEconomicaEntidad.SeleccionarPagoPrestacion(asignado.CODPRESTACIONEPAGO.Value, _bancoLista == null);
                        beneficiarioLista = _interesesCesantiasPrc.ObtenerBeneficiariosAsignadoIntCes(asignado.CODASIGNADO, asignado.CODENTIDAD);
                    }

                    // Both the beneficiary list and the payment's beneficiary list must be
                    // non-empty, otherwise the record fails.
                    if (beneficiarioLista == null || !beneficiarioLista.Any() || pagoPrestacionItem == null || !pagoPrestacionItem.BeneficiarioEducacionLista.Any())
                        throw new ApplicationException("No fue posible cargar los beneficiarios del asignado");

                    // Se recorre cada registro para asignar a la clase modelo
                    foreach (var beneficiario in beneficiarioLista)
                    {

                        conteoBeneficiario += 1;
                        // Beneficiaries are matched to the payment's entries by
                        // CODBENEFICIARIOSOLICITUD against CODBENEFICIARIO.
                        BeneficiarioEducacion beneficiarioSolicitud = pagoPrestacionItem.BeneficiarioEducacionLista.Where(x => x.CODBENEFICIARIOSOLICITUD == beneficiario.CODBENEFICIARIO).FirstOrDefault();
                        infBeneficiario = $"Código={beneficiarioSolicitud.CODBENEFICIARIOSOLICITUD}, Documento={beneficiarioSolicitud.NUMDOCUMENTO}, Tipo={beneficiarioSolicitud.TIPOPAGO}";
                        decimal codTipoDocumento = beneficiarioSolicitud.CODTIPODOCUMENTO;
                        // "#0" formats the numeric code without decimals, for example 13 becomes
                        // "13". The result is the key into PEOPLESOFTTIPDOC, and a missing mapping
                        // throws.
                        string nationalIdType = codTipoDocumento.ToString("#0");
                        string nationalId = beneficiarioSolicitud.NUMDOCUMENTO;
                        string descr = beneficiarioSolicitud.NOMBRECOMPLETO;

                        // Se valida si el pago de prestacion es para el representante
                        if (beneficiarioSolicitud.TIPOPAGO == "R")
                        {
                            if (pagoPrestacionItem.UsuarioExterno_MPE == null)
                                throw new ApplicationException("Para pago a cuenta del representante se requiere la información del solicitante (usuario externo)");
                            codTipoDocumento = pagoPrestacionItem.UsuarioExterno_MPE.CODTIPODOCUMENTO;
                            nationalIdType = codTipoDocumento.ToString("#0");
                            nationalId = pagoPrestacionItem.UsuarioExterno_MPE.NUMERODOCUMENTO;
                            // Empty middle parts leave double spaces, so "ANA  LOPEZ" becomes "ANA
                            // LOPEZ". Only one pass is made, so three consecutive spaces reduce to
                            // two.
                            descr = $"{pagoPrestacionItem.UsuarioExterno_MPE.NOMBRE1} {pagoPrestacionItem.UsuarioExterno_MPE.NOMBRE2} {pagoPrestacionItem.UsuarioExterno_MPE.APELLIDO1} {pagoPrestacionItem.UsuarioExterno_MPE.APELLIDO2}".Trim().Replace("  ", " ");
                        }

                        // Se ajusta el valor en entero
                        _valor = Convert.ToInt32(beneficiario.VALOR);

                        //Se agrega la información a la clase modelo
                        pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
                        {
                            FI_CONS_TERCERO = (++_conTercero).ToString(),
                            NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", nationalIdType, true),
                            NATIONAL_ID = ReemplazarNoAlfanumericos(nationalId),
                            BNK_ID_NBR = ObtenerCodSuperBancaria(beneficiarioSolicitud.CODBANCO.GetValueOrDefault(), prestacionEconomicaEntidad),
                            BRANCH_NAME = ValorAlias("PAGINTCESCAM", "DET_BRANCH_NAME"),
                            FI_ID_PAGO_ARCH_EX = ValorAlias("PAGINTCESCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                            BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", beneficiarioSolicitud.CODCUENTATIPO, true),
                            BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(beneficiarioSolicitud.NUMCUENTA),
                            MONETARY_AMOUNT = _valor.ToString(),
                            DESCR254 = ReemplazarNoAlfanumericos(descr),
                            ADDRESS1 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS1"),
                            ADDRESS2 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS2"),
                            ADDRESS3 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS3")
                        });
                        // Se asigna en el total
                        _total = _total + _valor;
                    }
                }
                else
                {
                    // Se define el valor a pagar
                    string descr = $"{asignado.NOMBRE1} {asignado.NOMBRE2} {asignado.APELLIDO1} {asignado.APELLIDO2}".Replace("  ", " ").Trim();
                    // Converted to a whole number the same way as beneficiary amounts, so the
                    // reported amount can differ from VALORINTERES by up to half a unit.
                    _valor = Convert.ToInt32(asignado.VALORINTERES.Value);

                    //Se agrega la información a la clase modelo
                    pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion()
                    {
                        FI_CONS_TERCERO = (++_conTercero).ToString(),
                        NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", asignado.CODTIPODOCUMENTO.ToString("#0"), true),
                        NATIONAL_ID = ReemplazarNoAlfanumericos(asignado.NUMERODOCUMENTO),
                        BNK_ID_NBR = ValidarNulo(asignado.CODSUPERBANCARIA, "BNK_ID_NBR"),
                        BRANCH_NAME = ValorAlias("PAGINTCESCAM", "DET_BRANCH_NAME"),
                        FI_ID_PAGO_ARCH_EX = ValorAlias("PAGINTCESCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                        BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", asignado.CODCUENTATIPO, true),
                        BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(asignado.NUMCUENTA),
                        MONETARY_AMOUNT = _valor.ToString(),
                        DESCR254 = ReemplazarNoAlfanumericos(descr),
                        ADDRESS1 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS1"),
                        ADDRESS2 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS2"),
                        ADDRESS3 = ValorAlias("PAGINTCESCAM", "DET_ADDRESS3")
                    });
                    _total = _total + _valor;
                }
            }
            catch (Exception exArchivo)
            {
                string mensajeError = UtilPrc.ObtenerCadenaMensajeException(exArchivo);
                throw new ApplicationException($"Error: Asignado({infAsignado}). Mensaje: {mensajeError}");
            }
        }

        /// <summary>
        /// Reemplazar los caracteres no permitidos por peopleSoft
        /// </summary>
        /// <param name="valor">Valor que se quiere validar</param>
        /// <returns></returns>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            // Reemplazar tildes
            valor = valor.Replace("ñ", "n").Replace("Ñ", "N")
                 .Replace("á", "a").Replace("Á", "A")
                 .Replace("é", "e").Replace("É", "E")
                 .Replace("í", "i").Replace("Í", "I")
                 .Replace("ó", "o").Replace("Ó", "O")
                 .Replace("ú", "u").Replace("Ú", "U");

            // Reemplazar caracteres no admitidos por la clase modelo (Solo permitidos letras y numeros)
            valor = Regex.Replace(valor, @"[^a-zA-Z0-9\s]", string.Empty);

            return valor;
        }

        /// <summary>
        /// Validar si un valor viene nulo
        /// </summary>
        /// <param name="valor">Valor que se quiere validar</param>
        /// <param name="campo">Campo al que pertenece el valor</param>
        /// <returns></returns>
        private string ValidarNulo(string valor, string campo)
        {
            // Whitespace-only values count as empty.
            if (string.IsNullOrWhiteSpace(valor))
                throw new ApplicationException($"El campo {campo} no puede venir vacio");
            return valor;
        }

        /// <summary>
        /// Permite reemplazar un valor dependiendo del alias, sino contempla el alias retorna vacío
        /// </summary>
        /// <param name="codAliasNumero">Código del alias</param>
        /// <param name="codEntrada">Código de entrada</param>
        /// <param name="validarExistencia">Sí se valida la existencia</param>
        /// <returns></returns>
        private string ValorAlias(string codAliasNumero, string codEntrada, bool validarExistencia = false)
        {
            // A missing mapping yields an empty string unless validarExistencia is set. Header and
            // fixed fields therefore go out blank when unmapped, while document, account-type and
            // bank mappings are mandatory.
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada))
            {
                // Si no se valida la existencia, se retorna vacío
                if (!validarExistencia)
                    return string.Empty;
                throw new ApplicationException($"No se pudo resolver la homologación: Alias={codAliasNumero}, Entrada={codEntrada}");
            }
            // When several entries share the same table and input, the first one loaded wins.
            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// Obtener el código de superBancaria relacionado con el código de banco
        /// </summary>
        /// <param name="codBanco">Código de banco</param>
        /// <param name="prestacionEconomicaEntidad">Instancia de la prestación económica de la entidad</param>
        /// <returns></returns>
        private string ObtenerCodSuperBancaria(decimal codBanco, PrestacionEconomicaPrc prestacionEconomicaEntidad)
        {
            if (_bancoLista == null)
            {
                _bancoLista = prestacionEconomicaEntidad.ObtenerListaBanco();
            }
            // A bank that is not in the list, including code 0 from a null CODBANCO, throws. So
            // does an empty list.
            if (_bancoLista != null && _bancoLista.Any(x => x.CODBANCO == codBanco))
            {
                string codSuperBan = _bancoLista.FirstOrDefault(x => x.CODBANCO == codBanco).CODSUPERBANCARIA;
                if (string.IsNullOrWhiteSpace(codSuperBan))
                    throw new ApplicationException($"No fue posible cargar el código de superbancaria del banco {codBanco}");
                // The bank code is mapped through the key "CODSUPBAN-" plus the code, for example
                // "CODSUPBAN-07". A missing mapping throws rather than sending an empty bank.
                return ValorAlias("PAGINTCESCAM", $"CODSUPBAN-{codSuperBan}", true);
            }
            else
                throw new ApplicationException("No fue posible cargar la lista de bancos");
        }
    }
}
