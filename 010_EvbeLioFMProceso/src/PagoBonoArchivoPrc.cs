/*
 * Builds a JSON payment voucher for a bond-type schedule and stores it as a file attached to a
 * petition. Inicializar must run first: it records the petition and reads the schedule code, and
 * Ejecutar then drives the rest. Ejecutar checks the schedule, loads the payments through
 * BonoPensionalPrc on the general-schema connection, and loads alias tables. The Construir methods
 * then fill a PagoPrestacion header, one invoice line, one distribution line, one payment line and
 * one dispersion entry per payment. ValorAlias resolves most field values from the loaded aliases,
 * and payment details are read through a connection opened for each entity. The fields _total,
 * _conTercero and _bancoLista carry state between these calls.
 */
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Net.Http;
using Newtonsoft.Json;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Generación del archivo para el pago de prestaciones económicas en bonos
    /// </summary>
    public class PagoBonoArchivoPrc : BaseBD, IArchivoFM
    {
        /// <summary>
        /// Writes the generated text to a file and attaches that file to the petition; used only
        /// inside Ejecutar.
        /// </summary>
        private HerramientasReportes _herramientasReportes;
        /// <summary>
        /// Records the petition's progress state. Inicializar replaces the instance created in the
        /// constructor, so every later state change goes through that new instance.
        /// </summary>
        private PeticionBD _peticionBD;
        #region Propiedades
        /// <summary>
        /// Runs on the general-schema connection built by ObtenerMotorGeneral, not on Motor, and
        /// loads the list of bond payments for the schedule.
        /// </summary>
        private BonoPensionalPrc _bonoPrc;
        private CronogramaBD _cronogramaBD;
        private long _codPeticion;
        private bool _cterEspeciales;
        /// <summary>
        /// Passed unchanged to the report helper when the file is started and when it is inserted.
        /// </summary>
        private bool _archivoBase;
        private string _codCronogramaTexto;
        /// <summary>
        /// Holds entries from the PAGBONCAM, PEOPLESOFTTIPDOC and PEOPLESOFTTIPCUE tables, loaded
        /// in that order in Ejecutar. Until then it is null, and ValorAlias returns empty strings.
        /// </summary>
        private List<AliasNumeroDet_MFM> _aliasLista;
        /// <summary>
        /// Running sum of the rounded payment amounts across all entities. ConstruirDetallePagos
        /// copies it into the header and line amounts after the loop.
        /// </summary>
        private long _total = 0;
        /// <summary>
        /// Rounded amount of the payment currently being added. It only carries the value between
        /// the steps of ConstruirDetallePagoPrestacion.
        /// </summary>
        private int _valor = 0;
        /// <summary>
        /// Sequence number for dispersion entries, pre-incremented per entry, so the first entry
        /// gets "1". It is not reset between entities.
        /// </summary>
        private decimal _conTercero = 0;
        private string _nombreCompleto;
        /// <summary>
        /// Bank list cached per entity. It is reset to null before each entity so that only the
        /// first payment of that entity asks BonoPensionalPrc for it.
        /// </summary>
        private List<Banco_MPE> _bancoLista = null;
        private Motor _motoGeneral;
        #endregion

        #region Constructor

        /// <summary>
        /// The general-schema connection is built first because _bonoPrc needs it. A failure there
        /// surfaces from this constructor as an ApplicationException.
        /// </summary>
        public PagoBonoArchivoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _motoGeneral = ObtenerMotorGeneral(Motor);
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _bonoPrc = new BonoPensionalPrc(_motoGeneral);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// When disposing is true, the four helpers created in the constructor are disposed. The
        /// references are cleared in both cases before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();
                _peticionBD.Dispose();
                _bonoPrc.Dispose();
                _cronogramaBD.Dispose();
            }

            _herramientasReportes = null;
            _peticionBD = null;
            _bonoPrc = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Inicializacion
        /// <summary>
        /// Must be called before Ejecutar. The petition is marked as in process, and the first
        /// parameter is cast to string as the schedule code, so a non-string value throws
        /// InvalidCastException here.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;

            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
        }
        #endregion

        #region Generación

        /// <summary>
        /// Overload taking an object so it fits thread or callback signatures; the argument is
        /// ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Ejecutar el proceso
        /// </summary>
        public void Ejecutar()
        {
            #region Inicialización
            // The same text serves as both process name and process code for the generated file.
            String nombreProceso = "PagoArchivo";
            String codigoProceso = "PagoArchivo";
            var sb = new StringBuilder();
            #endregion
            // Failures inside this block never leave Ejecutar as long as recording the error state
            // succeeds. They end up as an Error state on the petition instead.
            try
            {
                //Verificar el cronograma
                var cronogramaMFM = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                // Both checks abort before any payments are loaded. The message ties code 6 to
                // bond schedules.
                if (cronogramaMFM == null) throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);
                if (cronogramaMFM.CODTIPOCRONOGRAMA != 6) throw new ApplicationException("Solo es válido para cronogramas de bonos");
                //Cargar la lista de pagos a reportar
                var prestacionLista = _bonoPrc.CargarParaPagoListaBono(cronogramaMFM, _codCronogramaTexto);
                // A null or empty list counts as nothing to report and ends the run with an error
                // state.
                if (prestacionLista == null || !prestacionLista.Any())
                {
                    throw new ApplicationException("No hay prestaciones para reportar asociadas al cronograma " + _codCronogramaTexto);
                }
                //Cargar los alias
                var aliasNumeroDetPrc = new AliasNumeroDetPrc(Motor);
                // The list is rebuilt on every run. Tables that return null or are empty are
                // skipped, so ValorAlias then yields empty strings for their keys.
                _aliasLista = new List<AliasNumeroDet_MFM>();
                var lista = aliasNumeroDetPrc.SeleccionarLista("PAGBONCAM");
                if (lista != null && lista.Any()) _aliasLista.AddRange(lista);
                lista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
                if (lista != null && lista.Any()) _aliasLista.AddRange(lista);
                lista = aliasNumeroDetPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
                if (lista != null && lista.Any()) _aliasLista.AddRange(lista);

                // Construcción de la prestación
                var ahora = DateTime.Now;
                // The current moment, not a date from the schedule, is used as the payment and
                // accounting date in the header.
                var pagoPrestacion = ConstruirCabecera(ahora, _codCronogramaTexto);

                // The invoice and distribution lines must exist before ConstruirDetallePagos,
                // which writes the total into their first element.
                ConstruirLineaFactura(pagoPrestacion);

                ConstruirLineaDistribucion(pagoPrestacion);

                ConstruirLineaPago(pagoPrestacion);

                // Fills the dispersion entries and sets GROSS_AMT and both MERCHANDISE_AMT fields
                // to the accumulated total.
                ConstruirDetallePagos(prestacionLista, pagoPrestacion);

                var json = JsonConvert.SerializeObject(pagoPrestacion);

                // Wrapping the JSON in UTF-8 content and reading it back returns the same text,
                // which becomes the whole file body.
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var jsonString = AsyncUtil.RunSync(() => content.ReadAsStringAsync());

                sb.Append(jsonString);

                // Start, write, terminate and insert must happen in this order. The body goes out
                // as a single line, and the stored file gets the "json" extension.
                _herramientasReportes.inicializarGeneracionArchivo(nombreProceso, codigoProceso, _archivoBase);
                
                _herramientasReportes.EscribirLinea(sb, true, false, 0);
                //Terminar el archivo
                _herramientasReportes.TerminarGeneracionArchivo();
                //Insertar el archivo en Archivo                
                _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "json", null);
                //Cambiar el estado
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (ApplicationException ex)
            {
                // Errors raised on purpose in this class, including wrapped payment and connection
                // errors, store only their message.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception e)
            {
                // Other errors store the full exception text. If saving that fails, the original
                // error is logged, and a shorter message that also carries the save error is
                // tried. A failure of that second attempt escapes Ejecutar.
                try
                {
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, e.ToString());
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(e);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error,
                        e.Message + ". Guardando error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Construye la cabecera
        /// </summary>
        /// <param name="cronogramaFecha"></param>
        /// <param name="codCronogramaTexto"></param>
        /// <returns></returns>
        private PagoPrestacion ConstruirCabecera(DateTime cronogramaFecha, string codCronogramaTexto)
        {
            // Every field except the two dates, GROSS_AMT and INVOICE_ID comes from PAGBONCAM
            // entries prefixed "ENC_". Dates use the yyyy-MM-dd pattern, and the schedule code
            // becomes the invoice id. GROSS_AMT starts as "0" and is overwritten later with the
            // total.
            var pagoPrestacion = new PagoPrestacion()
            {
                BUSINESS_UNIT = ValorAlias("PAGBONCAM", "ENC_BUSINESS_UNIT"),
                VCHR_BLD_KEY_N2 = ValorAlias("PAGBONCAM", "ENC_VCHR_BLD_KEY_N2"),
                VOUCHER_ID = ValorAlias("PAGBONCAM", "ENC_VOUCHER_ID"),
                LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                ORIGIN = ValorAlias("PAGBONCAM", "ENC_ORIGIN"),
                TAX_EXEMPT = ValorAlias("PAGBONCAM", "ENC_TAX_EXEMPT"),
                MATCH_ACTION = ValorAlias("PAGBONCAM", "ENC_MATCH_ACTION"),
                VCHR_SRC = ValorAlias("PAGBONCAM", "ENC_VCHR_SRC"),
                VAT_CALC_TYPE = ValorAlias("PAGBONCAM", "ENC_VAT_CALC_TYPE"),
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                GROSS_AMT = "0",
                VAT_ENTRD_AMT = ValorAlias("PAGBONCAM", "ENC_VAT_ENTRD_AMT"),
                VENDOR_ID = ValorAlias("PAGBONCAM", "ENC_VENDOR_ID"),
                DESCR254_MIXED = ValorAlias("PAGBONCAM", "ENC_DESCR254_MIXED"),
                BUSINESS_UNIT_PO = ValorAlias("PAGBONCAM", "ENC_BUSINESS_UNIT_PO"),
                PO_ID = ValorAlias("PAGBONCAM", "ENC_PO_ID"),
                DST_CNTRL_ID = ValorAlias("PAGBONCAM", "ENC_DST_CNTRL_ID"),
                INVOICE_ID = codCronogramaTexto
            };

            return pagoPrestacion;
        }

        /// <summary>
        /// Construye la línea de la faactura
        /// </summary>
        /// <param name="pagoPrestacion"></param>
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            // Exactly one invoice line is created. Its amount stays "0" until
            // ConstruirDetallePagos replaces it.
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea
            {
                LIN_STG = new List<Linea>
                {
                    new Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGBONCAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID = ValorAlias("PAGBONCAM", "LIN_VAT_USE_ID")
                    }
                }
            };
        }

        /// <summary>
        /// Construye la línea de distribución
        /// </summary>
        /// <param name="pagoPrestacion"></param>
        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion)
        {
            // The fixed abbreviation gives alias keys such as "DIS_NA_ACCOUNT" and
            // "DIS_NA_DEPTID".
            var abreviatura = "NA";
            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion
            {
                DST_STG = new List<Distribucion>
                {
                    new Distribucion {
                        VOUCHER_LINE_NUM = ValorAlias("PAGBONCAM", "DIS_" + abreviatura + "_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGBONCAM", "DIS_" + abreviatura + "_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGBONCAM", "DIS_" + abreviatura + "_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGBONCAM", "DIS_" + abreviatura + "_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGBONCAM", "DIS_" + abreviatura + "_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0",
                        CHARTFIELD1 = ValorAlias("PAGBONCAM", "DIS_" + abreviatura + "_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGBONCAM", "DIS_" + abreviatura + "_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGBONCAM", "DIS_" + abreviatura + "_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// Construye la línea de pago
        /// </summary>
        /// <param name="pagoPrestacion"></param>
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            // A single payment line whose values come only from PAGBONCAM entries prefixed "PAG_".
            pagoPrestacion.DETALLE_PAGO = new DetallePago()
            {
                PYM_STG = new List<Pago>
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGBONCAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGBONCAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGBONCAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGBONCAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGBONCAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGBONCAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGBONCAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGBONCAM", "PAG_REMIT_VENDOR")
                    }
                }
            };

        }

        /// <summary>
        /// Construye el detalle de pagos
        /// </summary>
        /// <param name="prestacionLista"></param>
        /// <param name="pagoPrestacion"></param>
        private void ConstruirDetallePagos(List<BonoPago> prestacionLista, PagoPrestacion pagoPrestacion)
        {
            // Replaces any previous dispersion list, so entries appear only from the payments
            // handled in this call.
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion()
            {
                TER_STG = new List<Dispersion>()
            };
            
            // Payments are grouped by entity so that each entity gets one connection and one
            // BonoPensionalPrc, which is disposed after its group. CodEntidad is nullable, and
            // .Value requires every item to carry one.
            foreach (var codEntidad in prestacionLista.Select(x => x.CodEntidad).Distinct())
            {
                var motorEntidad = ObtenerMotorEntidad(codEntidad.Value);
                _bancoLista = null;
                using (var bonoPrc = new BonoPensionalPrc(motorEntidad))
                {
                    foreach (var item in prestacionLista.Where(x => x.CodEntidad == codEntidad))
                    {
                        // The second argument is true only while no bank list is cached for this
                        // entity. The list from that first call is then kept for the rest of the
                        // entity's payments.
                        var pagoBonoItem = bonoPrc.SeleccionarPagoBono(item.CodPrestacion, _bancoLista == null);
                        if (_bancoLista == null) _bancoLista = pagoBonoItem.BancoLista;
                        ConstruirDetallePagoPrestacion(pagoBonoItem, pagoPrestacion, item.ValorPago.Value);
                    }
                }
            }
            // Example: payments of 100.4 and 200.6 are rounded to 100 and 201, so all three
            // amounts become "301".
            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Construye el detalle del pago prestación
        /// </summary>
        /// <param name="pagoBonoItem"></param>
        /// <param name="pagoPrestacion"></param>
        /// <param name="valor"></param> 
        private void ConstruirDetallePagoPrestacion(PagoBonoItem pagoBonoItem, PagoPrestacion pagoPrestacion, decimal valor)
        {
            // Identifies the payment in any error message. The beneficiary key stays empty here,
            // so that part of the message never appears.
            var llavePrestacion = string.Format("Código={0}, Empleado={1}", pagoBonoItem.Bono.CODPRESTACION, pagoBonoItem.Prestacion.CODEMPLEADO);
            var llaveBeneficiario = "";
            try
            {
                // A zero or negative amount aborts the whole run through the wrapped exception
                // below.
                if (valor <= 0) throw new ApplicationException("No se puede reportar una prestación con valor menor o igual a cero");

                // Convert.ToInt32 on a decimal rounds to the nearest integer with ties to even:
                // 1500.5 gives 1500 and 1501.5 gives 1502. Amounts beyond the Int32 range throw
                // OverflowException.
                _valor = Convert.ToInt32(valor);

                // The single Replace collapses each non-overlapping pair of spaces. With an empty
                // second surname, "PEREZ  JUAN CARLOS" becomes "PEREZ JUAN CARLOS", and Trim
                // removes spaces at the ends.
                _nombreCompleto = (pagoBonoItem.PrestacionInfo.APELLIDO1 + " " + pagoBonoItem.PrestacionInfo.APELLIDO2 + " " + pagoBonoItem.PrestacionInfo.NOMBRE1 + " " + pagoBonoItem.PrestacionInfo.NOMBRE2).Replace("  ", " ").Trim();

                var dispersionLista = pagoPrestacion.DETALLE_DISPERSION.TER_STG;
                // The document type code is formatted with "#0", for example 1 gives "1", and is
                // then mapped through the PEOPLESOFTTIPDOC aliases. An unmapped type yields an
                // empty string.
                dispersionLista.Add(new Dispersion
                {
                    FI_CONS_TERCERO = (++_conTercero).ToString(),
                    NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", pagoBonoItem.PrestacionInfo.CODTIPODOCUMENTO.ToString("#0")),
                    NATIONAL_ID = ReemplazarNoAlfanumericos(pagoBonoItem.PrestacionInfo.NUMDOCUMENTO),
                    BRANCH_NAME = ValorAlias("PAGBONCAM", "DET_BRANCH_NAME"),
                    FI_ID_PAGO_ARCH_EX = ValorAlias("PAGBONCAM", "DET_FI_ID_PAGO_ARCH_EX"),
                    MONETARY_AMOUNT = Convert.ToInt32(_valor).ToString(),
                    DESCR254 = ReemplazarNoAlfanumericos(_nombreCompleto),
                    ADDRESS1 = ValorAlias("PAGBONCAM", "DET_ADDRESS1"),
                    ADDRESS2 = ValorAlias("PAGBONCAM", "DET_ADDRESS2"),
                    ADDRESS3 = ValorAlias("PAGBONCAM", "DET_ADDRESS3")
                });
                // The total grows only after the entry was added, so it always matches the sum of
                // the listed amounts.
                _total += _valor;
            }
            catch (Exception e)
            {
                // Any error, including a null name part or document number, is rethrown as an
                // ApplicationException. Ejecutar then stores only this message, prefixed with the
                // payment key.
                throw new ApplicationException("Error: Prestación(" + llavePrestacion + ")" + (!string.IsNullOrEmpty(llaveBeneficiario) ? " Beneficiario(" + llaveBeneficiario + ")" : "") + " Mensaje=" + e.Message);
            }
        }

        /// <summary>
        /// Cambiar los caracteres que no sean alfanuméricos
        /// </summary>
        /// <param name="valor"></param>
        /// <returns></returns>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            // Maps the Spanish accented vowels and ñ to plain letters first, so they survive the
            // filter below. Other accented letters, such as ü, are removed. A null input throws
            // here.
            valor = valor.Replace("ñ", "n").Replace("Ñ", "N").Replace("á", "a").Replace("Á", "A").Replace("é", "e").Replace("É", "E").Replace("í", "i").Replace("Í", "I").Replace("ó", "o").Replace("Ó", "O").Replace("ú", "u").Replace("Ú", "U");
            // Keeps only ASCII letters, digits and whitespace: "Peña-Gómez" becomes "PenaGomez".
            valor = Regex.Replace(valor, "[^a-zA-Z0-9\\s]", string.Empty);
            return valor;
        }

        /// <summary>
        /// Obtiene el valor del alias
        /// </summary>
        /// <param name="codAliasNumero"></param>
        /// <param name="codEntrada"></param>
        /// <returns></returns>
        private string ValorAlias(string codAliasNumero, string codEntrada)
        {
            // Returns an empty string when aliases are not loaded yet or the key pair is missing.
            // When several entries match, the first one in load order wins.
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada)) return string.Empty;

            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// Obtiene el motor de la entidad
        /// </summary>
        /// <param name="codEntidad">Codigo de la entidad</param>
        /// <returns></returns>
        private Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            // Every failure, including an unknown entity or a missing connection record, is
            // rewrapped with a fixed prefix. Ejecutar therefore records it as a plain message.
            try
            {
                using (var d = new ConexionBD(Motor))
                {
                    // The empty default makes a missing entity come back as an empty string, which
                    // is rejected just below.
                    string conexion = Motor.LeerEscalar(
                        string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", codEntidad), "").ToString();

                    if (string.IsNullOrWhiteSpace(conexion))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", codEntidad));

                    var conexionMH = d.Seleccionar(conexion);
                    if (conexionMH == null)
                        throw new ApplicationException(
                            string.Format("No fue posible cargar la conexión de la entidad {0}", codEntidad));

                    string clave_temporal = "CLAVE_TEMPORAL";
                    var usuario = conexionMH.USUARIOBD;
                    var clave = conexionMH.CLAVEBD;
                    // The stored password is decrypted with the literal key before the certificate
                    // is built.
                    clave = SeguridadBD.Desencriptar(clave, clave_temporal);
                    var cadena = conexionMH.CADENACONEXION;
                    var tipo = Convert.ToInt32(conexionMH.TIPOBD);
                    var proveedor = Convert.ToInt32(conexionMH.PROVEEDORBD);

                    var certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedor,
                        (EnumTipoBD)tipo, conexion, string.Empty, string.Empty, string.Empty, 1);
                    var motorEntidad = new Motor(certificado);
                    // The new connection acts under the same user name as the current connection.
                    motorEntidad.Certificado.Usuario = Motor.Certificado.Usuario;

                    return motorEntidad;
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error estableciendo la conexión de la prestación: " + e.Message);
            }
        }

        /// <summary>
        /// Obtiene la conexión del esquema general
        /// </summary>
        /// <param name="motor"></param>
        /// <returns></returns>
        private static Motor ObtenerMotorGeneral(Motor motor)
        {
            // Static because the constructor calls it before the instance helpers exist. It works
            // like ObtenerMotorEntidad but takes the connection id from the CONEXION_GEN setting
            // instead of an entity row.
            try
            {
                //Obtener el id de la conexión del esquema general
                string conexion = motor.LeerConfiguracion2("CONEXION_GEN", "");
                // A missing or blank setting stops construction before any database lookup is
                // made.
                if (string.IsNullOrWhiteSpace(conexion))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                using (var d = new ConexionBD(motor))
                {
                    var conexionMH = d.Seleccionar(conexion);
                    if (conexionMH == null)
                        throw new ApplicationException(
                            "No fue posible cargar la conexión del esquema general");

                    string clave_temporal = "CLAVE_TEMPORAL";
                    var usuario = conexionMH.USUARIOBD;
                    var clave = conexionMH.CLAVEBD;
                    clave = SeguridadBD.Desencriptar(clave, clave_temporal);
                    var cadena = conexionMH.CADENACONEXION;
                    var tipo = Convert.ToInt32(conexionMH.TIPOBD);
                    var proveedor = Convert.ToInt32(conexionMH.PROVEEDORBD);

                    var certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedor,
                        (EnumTipoBD)tipo, conexion, string.Empty, string.Empty, string.Empty, 1);
                    var motorEntidad = new Motor(certificado);
                    // The user name is copied from the connection passed in, not from Motor.
                    motorEntidad.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorEntidad;
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + e.Message);
            }
        }
        #endregion
    }
}
