/*
 * Builds a payment payload for a schedule of type 7, serializes it to JSON and stores it as the
 * output file of a request, updating the request's state as it goes. Inicializar must run before
 * Ejecutar: it records the request code, the output flags and the schedule code read from the
 * first parameter. Ejecutar validates the schedule and loads the transfers to pay. It then loads
 * three alias tables that map fixed field codes to output values, and builds the header, invoice
 * line, distribution line, payment line and one dispersion entry per transfer. The running total
 * of those entries is copied back into the amount fields. Transfers are read per entity, through
 * an engine built from that entity's stored connection record.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Generador del archivo de pago de traslados
    /// </summary>
    public class PagoTrasladoArchivoPrc : BaseBD, IArchivoFM
    {
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private TrasladoAportePrc _trasladoPrc;
        private CronogramaBD _cronogramaBD;
        /// <summary>
        /// Sum of the whole-number amounts added by ConstruirDetallePagoPrestacion; it is written
        /// to GROSS_AMT and to both MERCHANDISE_AMT fields.
        /// </summary>
        private long _total = 0;
        /// <summary>
        /// Amount of the current transfer after Convert.ToInt32 rounding.
        /// </summary>
        private int _valor = 0;
        /// <summary>
        /// Sequence counter for FI_CONS_TERCERO; it is pre-incremented, so the first entry gets 1.
        /// </summary>
        private decimal _conTercero = 0;
        /// <summary>
        /// Bank list taken from the first transfer of the current entity. It is reset to null for
        /// each entity, so only that first lookup asks for banks.
        /// </summary>
        private List<Banco_MPE> _bancoLista = null;
        private long _codPeticion;
        private bool _cterEspeciales;
        private bool _archivoBase;
        private string _codCronogramaTexto;
        /// <summary>
        /// Combined rows of the three alias tables. ValorAlias reads only from this list, so it
        /// must be filled before any Construir method runs.
        /// </summary>
        private List<AliasNumeroDet_MFM> _aliasLista;
        private string _nombreCompleto;
        /// <summary>
        /// Engine for the general schema, built from the CONEXION_GEN configuration value and
        /// handed to _trasladoPrc.
        /// </summary>
        private Motor _motoGeneral;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD"></param>
        public PagoTrasladoArchivoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // Must run before _trasladoPrc is created, since that helper uses it. A missing
            // general connection throws ApplicationException out of the constructor.
            _motoGeneral = ObtenerMotorGeneral(Motor);
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _trasladoPrc = new TrasladoAportePrc(_motoGeneral);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// The four helpers are disposed only when disposing is true; the fields are set to null in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();
                _peticionBD.Dispose();
                _trasladoPrc.Dispose();
                _cronogramaBD.Dispose();
            }

            _herramientasReportes = null;
            _peticionBD = null;
            _trasladoPrc = null;
            _cronogramaBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicializa el reporte
        /// </summary>
        /// <param name="codPeticion"></param>
        /// <param name="parametros"></param>
        /// <param name="cterEspeciales"></param>
        /// <param name="archivoBase"></param>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            // Every later state change in Ejecutar goes through this PeticionBD instance.
            _peticionBD = new PeticionBD(Motor);
            // Ejecutar later moves the request from Inicial to Terminado or Error.
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Inicial, "Iniciando...");

            // The parameter at position 0 is taken as the schedule code text used throughout
            // Ejecutar.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
        }

        /// <summary>
        /// Ejecuta la generación del archivo
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // The object argument is ignored, which lets this overload fit a single-argument
            // callback.
            Ejecutar ();
        }

        public void Ejecutar()
        {
            string codArchivoPlano = "PagoArchivo";
            string nombreArchivoResultado = "PagoArchivo";

            System.Text.StringBuilder texto = new System.Text.StringBuilder();
            // Failures are caught below and end in an Error state on the request instead of
            // propagating to the caller.
            try
            {
                // Validación del cronograma
                var cronogramaVM = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                if (cronogramaVM == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);

                // Any other schedule type stops here with ApplicationException, whose message
                // becomes the request's error text.
                if (cronogramaVM.CODTIPOCRONOGRAMA != 7)
                    throw new ApplicationException("Solo es válido para cronogramas de traslados");

                // Validación de los traslados a pagar
                var traslados = _trasladoPrc.CargarParaPagoListaTraslado(cronogramaVM, _codCronogramaTexto);
                if (traslados == null || !traslados.Any())
                {
                    throw new ApplicationException("No hay prestaciones para reportar asociadas al cronograma " + _codCronogramaTexto);
                }

                // Cargando alias
                AliasNumeroDetPrc aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
                // The list is rebuilt on each run from the rows of three alias codes. Null or
                // empty results are skipped, so the affected fields later resolve to empty
                // strings.
                _aliasLista = new List<AliasNumeroDet_MFM>();
                var alias = aliasNumeroDetPrc.SeleccionarLista("PAGTRACAM");
                if (alias != null && alias.Any())
                    _aliasLista.AddRange(alias);
                alias = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
                if (alias != null && alias.Any())
                    _aliasLista.AddRange(alias);
                alias = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
                if (alias != null && alias.Any())
                    _aliasLista.AddRange(alias);

                // The current time, not a date from the schedule, feeds both LEASE_PYMNT_DT and
                // ACCOUNTING_DT.
                DateTime cronogramaFecha = DateTime.Now;

                // Order matters: the three single-entry sections must exist before
                // ConstruirDetallePagos, which writes the total into the first invoice line and
                // the first distribution line.
                PagoPrestacion pagoPrestacion = ConstruirCabecera(cronogramaFecha, _codCronogramaTexto);

                ConstruirLineaFactura(pagoPrestacion);

                ConstruirLineaDistribucion(pagoPrestacion);

                ConstruirLineaPago(pagoPrestacion);

                ConstruirDetallePagos(traslados, pagoPrestacion);

                string json = JsonConvert.SerializeObject(pagoPrestacion);
                var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
                // The JSON is wrapped in UTF-8 StringContent and read back synchronously, yielding
                // the same JSON text to append.
                var contenido = AsyncUtil.RunSync( () => stringContent.ReadAsStringAsync());
                texto.Append(contenido);

                // Generando el archivo de salida
                _herramientasReportes.inicializarGeneracionArchivo(codArchivoPlano, nombreArchivoResultado, _archivoBase);
                _herramientasReportes.EscribirLinea(texto, true, false, 0);
                _herramientasReportes.TerminarGeneracionArchivo();
                _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "json", null);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (ApplicationException exception)
            {
                // ApplicationException messages are written for the request log, so only the
                // message is saved.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, exception.Message);
            }
            catch (Exception exception)
            {
                // Other exceptions save the full ToString. If that save fails, the error is logged
                // and a shorter message with the save error's text is written instead; this second
                // write is not guarded.
                try
                {
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, exception.ToString());
                }
                catch (Exception eUA)
                {
                    UtilHG.EventoCatch(exception);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, exception.Message + ". Guardando error: " + eUA.Message);
                }
            }
        }

        /// <summary>
        /// Método que consolida la cabecero del archivo
        /// </summary>
        /// <param name="cronogramaFecha"></param>
        /// <param name="codCronogramaTexto"></param>
        /// <returns></returns>
        private PagoPrestacion ConstruirCabecera(
            DateTime cronogramaFecha,
            string codCronogramaTexto)
        {
            // Configurable fields come from PAGTRACAM entries prefixed ENC_, and a missing entry
            // gives an empty string. Dates use the yyyy-MM-dd custom format. GROSS_AMT starts at
            // "0" and is replaced by the total later. INVOICE_ID carries the schedule code.
            PagoPrestacion pagoPrestacion = new PagoPrestacion
            {
                BUSINESS_UNIT = ValorAlias("PAGTRACAM", "ENC_BUSINESS_UNIT"),
                VCHR_BLD_KEY_N2 = ValorAlias("PAGTRACAM", "ENC_VCHR_BLD_KEY_N2"),
                VOUCHER_ID = ValorAlias("PAGTRACAM", "ENC_VOUCHER_ID"),
                LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                ORIGIN = ValorAlias("PAGTRACAM", "ENC_ORIGIN"),
                TAX_EXEMPT = ValorAlias("PAGTRACAM", "ENC_TAX_EXEMPT"),
                MATCH_ACTION = ValorAlias("PAGTRACAM", "ENC_MATCH_ACTION"),
                VCHR_SRC = ValorAlias("PAGTRACAM", "ENC_VCHR_SRC"),
                VAT_CALC_TYPE = ValorAlias("PAGTRACAM", "ENC_VAT_CALC_TYPE"),
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                GROSS_AMT = "0",
                VAT_ENTRD_AMT = ValorAlias("PAGTRACAM", "ENC_VAT_ENTRD_AMT"),
                VENDOR_ID = ValorAlias("PAGTRACAM", "ENC_VENDOR_ID"),
                DESCR254_MIXED = ValorAlias("PAGTRACAM", "ENC_DESCR254_MIXED"),
                BUSINESS_UNIT_PO = ValorAlias("PAGTRACAM", "ENC_BUSINESS_UNIT_PO"),
                PO_ID = ValorAlias("PAGTRACAM", "ENC_PO_ID"),
                DST_CNTRL_ID = ValorAlias("PAGTRACAM", "ENC_DST_CNTRL_ID"),
                INVOICE_ID = codCronogramaTexto,
            };

            return pagoPrestacion;
        }

        /// <summary>
        /// Método que consolida la linea de factura del archivo
        /// </summary>
        /// <param name="pagoPrestacion"></param>
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            // Exactly one line is created. Its MERCHANDISE_AMT starts at "0" and
            // ConstruirDetallePagos overwrites it with the total through FirstOrDefault.
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea
            {
                LIN_STG = new List<Linea>
                {
                    new Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGTRACAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID = ValorAlias("PAGTRACAM", "LIN_VAT_USE_ID"),
                    }
                }
            };
        }

        /// <summary>
        /// Método que consolida la distribución de la linea de factura del archivo
        /// </summary>
        /// <param name="pagoPrestacion"></param>
        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion)
        {
            // codAlias is fixed to NA, so every key reads as DIS_NA_ followed by the field, e.g.
            // DIS_NA_ACCOUNT.
            string codAlias = "NA";
            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion
            {
                DST_STG = new List<Distribucion>
                {
                    new Distribucion
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGTRACAM", "DIS_"+codAlias+"_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGTRACAM", "DIS_"+codAlias+"_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGTRACAM", "DIS_"+codAlias+"_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGTRACAM", "DIS_"+codAlias+"_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGTRACAM", "DIS_"+codAlias+"_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0",
                        CHARTFIELD1 = ValorAlias("PAGTRACAM", "DIS_"+codAlias+"_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGTRACAM", "DIS_"+codAlias+"_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGTRACAM", "DIS_"+codAlias+"_DEPTID"),
                    }
                }
            };
        }

        /// <summary>
        /// Método que consolida la forma de pago del archivo
        /// </summary>
        /// <param name="pagoPrestacion"></param>
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            // A single payment entry whose values all come from PAG_ entries. It has no amount
            // field, so the total is not written here.
            pagoPrestacion.DETALLE_PAGO = new DetallePago
            {
                PYM_STG = new List<Pago>
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGTRACAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGTRACAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGTRACAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGTRACAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGTRACAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGTRACAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGTRACAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGTRACAM", "PAG_REMIT_VENDOR"),
                    }
                }
            };
        }

        /// <summary>
        /// Método que consolida la información del detalle de pago del archivo
        /// </summary>
        /// <param name="prestacionLista"></param>
        /// <param name="pagoPrestacion"></param>
        private void ConstruirDetallePagos(
            List<TrasladoPago> prestacionLista,
            PagoPrestacion pagoPrestacion)
        {
            // The dispersion list starts empty and receives one entry per transfer in
            // ConstruirDetallePagoPrestacion.
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion
            {
                TER_STG = new List<Dispersion>()
            };
            PagoTrasladoItem pagoTrasladoItem = null;
            Motor motorEntidad = null;

            // Transfers are grouped by entity, so each entity's engine and TrasladoAportePrc are
            // created once. CodEntidad is nullable, and .Value throws if a transfer has none.
            var codEntidadLista = prestacionLista.Select(x => x.CodEntidad).Distinct();
            foreach (var codEntidad in codEntidadLista)
            {
                motorEntidad = ObtenerMotorEntidad(codEntidad.Value);
                // The first transfer of each entity asks SeleccionarPagoTraslado for banks (second
                // argument true); later transfers of that entity pass false and keep the stored
                // list.
                _bancoLista = null;

                // The entity's TrasladoAportePrc is disposed once all of its transfers are
                // processed.
                using (TrasladoAportePrc trasladoPrc = new TrasladoAportePrc(motorEntidad))
                {
                    foreach (TrasladoPago trasladoPago in prestacionLista.Where(x => x.CodEntidad == codEntidad))
                    {
                        pagoTrasladoItem = trasladoPrc.SeleccionarPagoTraslado(trasladoPago.CodPrestacion, _bancoLista == null);

                        if (_bancoLista == null)
                            _bancoLista = pagoTrasladoItem.BancoLista;

                        // ValorPago.Value throws if the payment amount is null.
                        ConstruirDetallePagoPrestacion(pagoTrasladoItem, pagoPrestacion, trasladoPago.ValorPago.Value);
                    }
                }
            }

            // The integer total goes to the header and to the single invoice and distribution
            // lines. For example, amounts of 1000.4 and 2000.6 add 1000 + 2001 = 3001.
            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Construye el detalle del pago del archivo
        /// </summary>
        /// <param name="pagoTrasladoItem"></param>
        /// <param name="pagoPrestacion"></param>
        /// <param name="valor"></param>
        private void ConstruirDetallePagoPrestacion(
            PagoTrasladoItem pagoTrasladoItem,
            PagoPrestacion pagoPrestacion,
            decimal valor)
        {
            // Built before the try so the wrapped error message names the transfer and employee.
            string prestacion = $"Código={pagoTrasladoItem.Traslado.CODPRESTACION}, Empleado={pagoTrasladoItem.Prestacion.CODEMPLEADO}";
            string be = "";
            try
            {
                // A zero or negative amount aborts the whole file: it is rewrapped below and
                // reaches Ejecutar, which marks the request as Error.
                if (valor <= 0)
                    throw new ApplicationException("No se puede reportar una prestación con valor menor o igual a cero");

                // Convert.ToInt32 on a decimal rounds half to even, so 10.5 gives 10 and 11.5
                // gives 12. Amounts outside the int range throw OverflowException, which is
                // rewrapped below.
                _valor = Convert.ToInt32(valor);

                // Surnames, then given names, joined by spaces. Replacing a double space and
                // trimming tidies a single empty part: an empty APELLIDO2 turns "A  B" into "A B".
                _nombreCompleto = (pagoTrasladoItem.PrestacionInfo.APELLIDO1 + " " +
                        pagoTrasladoItem.PrestacionInfo.APELLIDO2 + " " +
                        pagoTrasladoItem.PrestacionInfo.NOMBRE1 + " " +
                        pagoTrasladoItem.PrestacionInfo.NOMBRE2).Replace("  ", " ").Trim();

                // The pre-increment numbers entries 1, 2, 3 across all entities. The document type
                // is looked up by CODTIPODOCUMENTO formatted with "#0" (1 gives "1"), and an
                // unmatched type gives empty text.
                pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(
                    new Dispersion
                    {
                        FI_CONS_TERCERO = (++_conTercero).ToString(),
                        NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", pagoTrasladoItem.PrestacionInfo.CODTIPODOCUMENTO.ToString("#0")),
                        NATIONAL_ID = ReemplazarNoAlfanumericos(pagoTrasladoItem.PrestacionInfo.NUMDOCUMENTO),
                        BRANCH_NAME = ValorAlias("PAGTRACAM", "DET_BRANCH_NAME"),
                        FI_ID_PAGO_ARCH_EX = ValorAlias("PAGTRACAM", "DET_FI_ID_PAGO_ARCH_EX"),
                        MONETARY_AMOUNT = Convert.ToInt32(_valor).ToString(),
                        DESCR254 = ReemplazarNoAlfanumericos(_nombreCompleto),
                        ADDRESS1 = ValorAlias("PAGTRACAM", "DET_ADDRESS1"),
                        ADDRESS2 = ValorAlias("PAGTRACAM", "DET_ADDRESS2"),
                        ADDRESS3 = ValorAlias("PAGTRACAM", "DET_ADDRESS3"),
                    });

                // Added only after the entry is appended, so the total equals the sum of the
                // MONETARY_AMOUNT values.
                _total = _total + _valor;
            }
            catch (Exception ex)
            {
                // Any failure, including the amount rule above, becomes an ApplicationException,
                // so Ejecutar saves only this message and the original stack trace is dropped.
                throw new ApplicationException("Error: " +
                    $"Prestación({prestacion})" +
                    (!string.IsNullOrEmpty(be) ? $" Beneficiario({be})" : "") +
                    $" Mensaje={ex.Message}");
            }
        }

        /// <summary>
        /// Método que limpia los caractares no alfa númericos y cambia las letras tildadas por letras sin tilde.
        /// </summary>
        /// <param name="valor"></param>
        /// <returns></returns>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            // Accented vowels and ñ are first mapped to plain letters so the regex below keeps
            // them; other accented letters such as ü are removed. For example, "Ñandú-1" becomes
            // "Nandu1". A null valor throws at the first Replace.
            valor = valor.Replace("ñ", "n")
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

            // \s keeps whitespace of any kind, tabs included; hyphens, dots and apostrophes are
            // removed.
            valor = Regex.Replace(valor, "[^a-zA-Z0-9\\s]", string.Empty);

            return valor;
        }

        /// <summary>
        /// Método que consulta el valor de alias de un de un campo de archivo
        /// </summary>
        /// <param name="codAliasNumero"></param>
        /// <param name="codEntrada"></param>
        /// <returns></returns>
        private string ValorAlias(string codAliasNumero, string codEntrada)
        {
            // Returns the CODSALIDA of the first row matching both codes. A null list or no match
            // gives an empty string rather than null, so missing configuration yields empty
            // fields, not errors.
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada))
                return string.Empty;
            else
                return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// Retorna el motor de la entidad.
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <returns></returns>
        private Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            // Every failure in the lookup, including a blank connection code or a missing
            // connection record, is rethrown as ApplicationException carrying the inner message.
            try
            {
                using (ConexionBD conexionBD = new ConexionBD(Motor))
                {
                    string codConexion = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", codEntidad), "").ToString();

                    if (string.IsNullOrWhiteSpace(codConexion))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", codEntidad));

                    Conexion_MH Modelo = conexionBD.Seleccionar(codConexion);

                    if (Modelo == null)
                        throw new ApplicationException(string.Format("No fue posible cargar la conexión de la entidad {0}", codEntidad));

                    // The stored database password is decrypted with this key before the
                    // certificate is built.
                    string llave = "LLAVE_DESENCRIPTADO_PLACEHOLDER";
                    string usuario = Modelo.USUARIOBD;
                    string password = Modelo.CLAVEBD;
                    password = SeguridadBD.Desencriptar(password, llave);
                    string cadena = Modelo.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to int and cast to the enums; an int
                    // cast to an enum is not range-checked.
                    int tipoBD = Convert.ToInt32(Modelo.TIPOBD);
                    int proveedor = Convert.ToInt32(Modelo.PROVEEDORBD);

                    var certEntidad = new Certificado(usuario, password, cadena, (EnumProveedorBD)proveedor, (EnumTipoBD)tipoBD, codConexion, "", "", "", 1);
                    Motor motorEntidad = new Motor(certEntidad);
                    // The new engine's certificate carries over the user of the current engine's
                    // certificate.
                    motorEntidad.Certificado.Usuario = Motor.Certificado.Usuario;

                    return motorEntidad;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + ex.Message);
            }
        }

        /// <summary>
        /// Obtiene el motor de datos general.
        /// </summary>
        /// <param name="motor"></param>
        /// <returns></returns>
        private static Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                // The connection code comes from configuration key CONEXION_GEN of the given
                // engine, not from ENTIDAD_TH. The remaining steps match ObtenerMotorEntidad.
                string codConexion = motor.LeerConfiguracion2("CONEXION_GEN", "");

                if (string.IsNullOrWhiteSpace(codConexion))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                using (ConexionBD conexionBD = new ConexionBD(motor))
                {

                    Conexion_MH Modelo = conexionBD.Seleccionar(codConexion);

                    if (Modelo == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    string llave = "LLAVE_DESENCRIPTADO_PLACEHOLDER";
                    string usuario = Modelo.USUARIOBD;
                    string password = Modelo.CLAVEBD;
                    password = SeguridadBD.Desencriptar(password, llave);
                    string cadena = Modelo.CADENACONEXION;
                    int tipoBD = Convert.ToInt32(Modelo.TIPOBD);
                    int proveedor = Convert.ToInt32(Modelo.PROVEEDORBD);

                    var certEntidad = new Certificado(usuario, password, cadena, (EnumProveedorBD)proveedor, (EnumTipoBD)tipoBD, codConexion, "", "", "", 1);
                    Motor motorGeneral = new Motor(certEntidad);
                    motorGeneral.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorGeneral;
                }
            }
            catch (Exception ex)
            {
                // Rethrown as ApplicationException, which leaves the constructor when this runs
                // from there.
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }
    }
}
