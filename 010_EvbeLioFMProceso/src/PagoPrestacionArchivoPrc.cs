/*
 * Builds a single JSON payment voucher for a schedule (cronograma), stores it as a report file and
 * records the outcome on a request (petición) record. Inicializar has to run first: it stores the
 * request and the schedule code and marks the request as in process. Ejecutar then loads the
 * schedule, its benefit payments and three alias groups. It builds the header and one invoice,
 * distribution and payment line, then adds a dispersion row per payee, reading each entity's
 * payments either over HTTP or from that entity's own database. Amounts accumulate in instance
 * fields and are written back into the header and first lines once every payee has been added.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using PagoPrestacion_MFM = FendaNo.Modelo.FM.PagoPrestacion_MFM;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using PagoPrestacionRequest = FendaNo.Modelo.PE.TO.PagoPrestacionRequest_TO;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Implements IArchivoFM on top of BaseBD, and every helper it creates shares the engine given
    /// to the constructor.
    /// </summary>
    public class PagoPrestacionArchivoPrc
        : EVROLIN.HG.BD.BaseBD
        , IArchivoFM
    {
        #region Constructor

        /// <summary>
        /// The four helpers are built on the same engine that is passed to the base class, and
        /// Dispose releases them.
        /// </summary>
        public PagoPrestacionArchivoPrc(EVROLIN.HG.BD.Motor motor)
            : base(motor)
        {
            _herramientasReportes = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            _peticionBD = new EVROLIN.HG.BD.PeticionBD(Motor);
            _prestacionEconomicaPrc = new EvbeLio.PE.Proceso.PrestacionEconomicaPrc(Motor);
            _cronogramaBD = new EvbeLio.FM.BD.CronogramaBD(Motor);
        }

        /// <summary>
        /// When disposing is true the four helpers are disposed. The references are cleared in both
        /// cases, and only then does the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();
                _peticionBD.Dispose();
                _prestacionEconomicaPrc.Dispose();
                _cronogramaBD.Dispose();
            }

            _herramientasReportes = null;
            _peticionBD = null;
            _prestacionEconomicaPrc = null;
            _cronogramaBD = null;

            base.Dispose(disposing);
        }

        #endregion Constructor

        #region Publicos

        /// <summary>
        /// Must be called before Ejecutar, which reads the schedule code stored here. It replaces
        /// the request helper made in the constructor with a new one on the same engine and sets
        /// the request to in-process with the text "Iniciando...". The value at position 0 of the
        /// parameter list is taken as the schedule code.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            _peticionBD = new EVROLIN.HG.BD.PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
        }

        /// <summary>
        /// Matches handlers that take one object argument. The argument is ignored and the
        /// parameterless run is used.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Failures are not thrown to the caller. The request state ends as Terminado once the file
        /// is stored, or as Error with a message. The order of steps matters: the builders read the
        /// alias list loaded first, and the totals step writes into lines that must already exist.
        /// </summary>
        public void Ejecutar()
        {
            string archivoBase = "PagoArchivo";
            string subtipo = "PagoArchivo";
            StringBuilder sb = new StringBuilder();

            try
            {
                // A missing schedule, or a schedule with no payments, ends the run through the
                // ApplicationException branch, so the request keeps only the readable message.
                Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);
                if (cronograma == null) throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);

                List<PagoPrestacion_MFM> prestacionLista = _cronogramaBD.CargarParaPagoPrestacionLista(_codCronogramaTexto);
                if (prestacionLista == null || !prestacionLista.Any())
                { throw new ApplicationException("No hay prestaciones para reportar asociadas al cronograma " + _codCronogramaTexto); }

                AliasNumeroDetPrc aliasPrc = new AliasNumeroDetPrc(Motor);
                // A fresh list is made on each run. All three alias groups go into it, and
                // ValorAlias tells them apart by group code. A group with no rows adds nothing,
                // and every lookup into that group then returns an empty string.
                _aliasLista = new List<AliasNumeroDet_MFM>();

                List<AliasNumeroDet_MFM> alias = aliasPrc.SeleccionarLista("PAGPRECAM");
                if (alias != null && alias.Any()) _aliasLista.AddRange(alias);

                alias = aliasPrc.SeleccionarLista("PEOPLESOFTTIPDOC");
                if (alias != null && alias.Any()) _aliasLista.AddRange(alias);

                alias = aliasPrc.SeleccionarLista("PEOPLESOFTTIPCUE");
                if (alias != null && alias.Any()) _aliasLista.AddRange(alias);

                // The run's current date is used for both the payment date and the accounting date
                // in the header, each formatted yyyy-MM-dd.
                DateTime cronogramaFecha = DateTime.Now;
                PagoPrestacion pagoPrestacion = ConstruirCabecera(cronogramaFecha, _codCronogramaTexto);
                ConstruirLineaFactura(pagoPrestacion);
                // Throws when the schedule has no benefit type, before any payee is read.
                ConstruirLineaDistribucion(pagoPrestacion, cronograma.CODTIPOPRESTACION);
                ConstruirLineaPago(pagoPrestacion);

                // Must run after the invoice and distribution lines exist, because it overwrites
                // their first entries' MERCHANDISE_AMT with the final total.
                ConstruirDetallePagos(prestacionLista, pagoPrestacion);

                string json = JsonConvert.SerializeObject(pagoPrestacion);

                // The JSON text is wrapped as UTF-8 content and read back synchronously through
                // AsyncUtil.RunSync. That text is the whole content written to the file.
                StringContent stringContent = new StringContent(json, Encoding.UTF8, "application/json");
                string textoPlano = AsyncUtil.RunSync(() => stringContent.ReadAsStringAsync());

                sb.Append(textoPlano);

                // The file is opened, written with the single JSON text, closed, and then stored
                // against the request with the extension "json". The flag saved by Inicializar is
                // passed to both the start call and the store call.
                _herramientasReportes.inicializarGeneracionArchivo(archivoBase, subtipo, _archivoBase);
                _herramientasReportes.EscribirLinea(sb, true, false, 0);
                _herramientasReportes.TerminarGeneracionArchivo();
                _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "json");

                _peticionBD.CambiarEstado(_codPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (System.ApplicationException exc)
            {
                // Exceptions raised on purpose in this class carry user-facing text, so only the
                // message is saved.
                _peticionBD.CambiarEstado(_codPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, exc.Message);
            }
            catch (Exception exc)
            {
                // Any other exception is saved in full, including its stack trace. If saving that
                // fails, the original exception is logged, and a shorter status joining both
                // messages is tried. A failure in that last attempt leaves the method.
                try
                {
                    _peticionBD.CambiarEstado(_codPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, exc.ToString());
                }
                catch (Exception e)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(exc);
                    _peticionBD.CambiarEstado(_codPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, exc.Message + ". Guardando error: " + e.Message);
                }
            }
        }

        #endregion Publicos

        #region Privados

        /// <summary>
        /// Header values come from the ENC_ entries of the PAGPRECAM group. GROSS_AMT starts as "0"
        /// and is replaced by the payee sum in ConstruirDetallePagos. The schedule code is used as
        /// INVOICE_ID.
        /// </summary>
        private PagoPrestacion ConstruirCabecera(DateTime cronogramaFecha, string codCronogramaTexto)
        {
            PagoPrestacion pagoPrestacion = new PagoPrestacion
            {
                BUSINESS_UNIT = ValorAlias("PAGPRECAM", "ENC_BUSINESS_UNIT"),
                VCHR_BLD_KEY_N2 = ValorAlias("PAGPRECAM", "ENC_VCHR_BLD_KEY_N2"),
                VOUCHER_ID = ValorAlias("PAGPRECAM", "ENC_VOUCHER_ID"),
                LEASE_PYMNT_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                ORIGIN = ValorAlias("PAGPRECAM", "ENC_ORIGIN"),
                TAX_EXEMPT = ValorAlias("PAGPRECAM", "ENC_TAX_EXEMPT"),
                MATCH_ACTION = ValorAlias("PAGPRECAM", "ENC_MATCH_ACTION"),
                VCHR_SRC = ValorAlias("PAGPRECAM", "ENC_VCHR_SRC"),
                VAT_CALC_TYPE = ValorAlias("PAGPRECAM", "ENC_VAT_CALC_TYPE"),
                ACCOUNTING_DT = cronogramaFecha.ToString("yyyy-MM-dd"),
                GROSS_AMT = "0",
                VAT_ENTRD_AMT = ValorAlias("PAGPRECAM", "ENC_VAT_ENTRD_AMT"),
                VENDOR_ID = ValorAlias("PAGPRECAM", "ENC_VENDOR_ID"),
                DESCR254_MIXED = ValorAlias("PAGPRECAM", "ENC_DESCR254_MIXED"),
                BUSINESS_UNIT_PO = ValorAlias("PAGPRECAM", "ENC_BUSINESS_UNIT_PO"),
                PO_ID = ValorAlias("PAGPRECAM", "ENC_PO_ID"),
                DST_CNTRL_ID = ValorAlias("PAGPRECAM", "ENC_DST_CNTRL_ID"),
                INVOICE_ID = codCronogramaTexto
            };
            return pagoPrestacion;
        }

        /// <summary>
        /// Builds exactly one invoice line. ConstruirDetallePagos later sets its MERCHANDISE_AMT
        /// through FirstOrDefault, which depends on this list having an element.
        /// </summary>
        private void ConstruirLineaFactura(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_LINEA = new DetalleLinea
            {
                LIN_STG = new List<Linea>
                {
                    new Linea
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGPRECAM", "LIN_VOUCHER_LINE_NUM"),
                        MERCHANDISE_AMT = "0",
                        VAT_USE_ID = ValorAlias("PAGPRECAM", "LIN_VAT_USE_ID"),
                    }
                }
            };
        }

        /// <summary>
        /// Alias keys include the schedule's benefit type, so each type maps to its own account,
        /// chartfields and department. For example, type 5 reads DIS_5_ACCOUNT and DIS_5_DEPTID.
        /// The key text comes from decimal.ToString(), which keeps the stored scale, so a value
        /// held as 5.00 gives DIS_5.00_ACCOUNT.
        /// </summary>
        private void ConstruirLineaDistribucion(PagoPrestacion pagoPrestacion, decimal? codTipoPrestacion)
        {
            if (!codTipoPrestacion.HasValue) throw new System.ApplicationException("El cronograma no tiene un tipo de prestación asociado");
            string prestacion = codTipoPrestacion.Value.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION = new DetalleDistribucion
            {
                DST_STG = new List<Distribucion>
                {
                    new Distribucion
                    {
                        VOUCHER_LINE_NUM = ValorAlias("PAGPRECAM", "DIS_" + prestacion + "_VOUCHER_LINE_NUM"),
                        DISTRIB_LINE_NUM = ValorAlias("PAGPRECAM", "DIS_" + prestacion + "_DISTRIB_LINE_NUM"),
                        BUSINESS_UNIT_GL = ValorAlias("PAGPRECAM", "DIS_" + prestacion + "_BUSINESS_UNIT_GL"),
                        ACCOUNT = ValorAlias("PAGPRECAM", "DIS_" + prestacion + "_ACCOUNT"),
                        CHARTFIELD2 = ValorAlias("PAGPRECAM", "DIS_" + prestacion + "_CHARTFIELD2"),
                        MERCHANDISE_AMT = "0",
                        CHARTFIELD1 = ValorAlias("PAGPRECAM", "DIS_" + prestacion + "_CHARTFIELD1"),
                        CHARTFIELD3 = ValorAlias("PAGPRECAM", "DIS_" + prestacion + "_CHARTFIELD3"),
                        DEPTID = ValorAlias("PAGPRECAM", "DIS_" + prestacion + "_DEPTID")
                    }
                }
            };
        }

        /// <summary>
        /// Builds one payment line from the PAG_ entries of the PAGPRECAM group. None of its values
        /// depend on the payees.
        /// </summary>
        private void ConstruirLineaPago(PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_PAGO = new DetallePago
            {
                PYM_STG = new List<Pago>
                {
                    new Pago
                    {
                        PYMNT_CNT = ValorAlias("PAGPRECAM", "PAG_PYMNT_CNT"),
                        PYMNT_METHOD = ValorAlias("PAGPRECAM", "PAG_PYMNT_METHOD"),
                        BANK_CD = ValorAlias("PAGPRECAM", "PAG_BANK_CD"),
                        BANK_ACCT_KEY = ValorAlias("PAGPRECAM", "PAG_BANK_ACCT_KEY"),
                        FF_TIPOTRANSACCION = ValorAlias("PAGPRECAM", "PAG_FF_TIPOTRANSACCION"),
                        PYMNT_GROUP_CD = ValorAlias("PAGPRECAM", "PAG_PYMNT_GROUP_CD"),
                        FF_DET_PAGO = ValorAlias("PAGPRECAM", "PAG_FF_DET_PAGO"),
                        REMIT_VENDOR = ValorAlias("PAGPRECAM", "PAG_REMIT_VENDOR")
                    }
                }
            };
        }

        /// <summary>
        /// Groups payments by distinct CODENTIDAD, in first-seen order, so each entity's data
        /// source is opened once. Entities whose USARAPI is "S" are queried over HTTP at the
        /// UriPagoPrestacion app setting, using that entity's connection record. All others,
        /// including codes with no matching entity, are read through an engine built by
        /// ObtenerMotorEntidad. Either way, each payment's item goes to
        /// ConstruirDetallePagoPrestacion, which appends dispersion rows and adds to _total.
        /// </summary>
        private void ConstruirDetallePagos(List<PagoPrestacion_MFM> prestacionLista, PagoPrestacion pagoPrestacion)
        {
            pagoPrestacion.DETALLE_DISPERSION = new DetalleDispersion
            {
                TER_STG = new List<Dispersion>()
            };

            PagoPrestacionItem pagoPrestacionItem;

            var codEntidadLista = prestacionLista.Select(x => x.CODENTIDAD).Distinct();

            string uri = ConfigurationManager.AppSettings["UriPagoPrestacion"];

            foreach (decimal codEntidad in codEntidadLista)
            {
                // The full entity list is requested again for each entity code and then filtered
                // in memory.
                Entidad_MH entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                if (entidad != null && entidad.USARAPI == "S")
                {
                    Conexion_MH conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                    // When the entity's connection record is not found, that entity's payments get
                    // no rows, and no error is raised.
                    if (conexion != null)
                    {
                        // Clearing the bank list for each entity makes that entity's first request
                        // ask for banks (CargarBancoLista true). The returned list then translates
                        // bank codes for the rest of the entity's payees.
                        _bancoLista = null;
                        foreach (var prestacion in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            PagoPrestacionRequest request = new PagoPrestacionRequest
                            {
                                CodPrestacionEconomica = prestacion.CODPRESTACIONECONOMICA,
                                ActualizarRespuesta = false,
                                CargarBancoLista = _bancoLista == null
                            };
                            pagoPrestacionItem = _prestacionEconomicaPrc.ClienteHttpPrestaciones<EvbeLio.FM.Modelo.PagoPrestacionItem, PagoPrestacionRequest>(uri, request, conexion);
                            // Only a non-null list is kept. If the first response has no banks,
                            // the next request asks again because _bancoLista is still null.
                            if (_bancoLista == null) _bancoLista = pagoPrestacionItem.BancoLista;
                            ConstruirDetallePagoPrestacion(pagoPrestacionItem, pagoPrestacion);
                        }
                    }
                }
                else
                {
                    // The engine points at the entity's own database. The process object built on
                    // it is disposed when the block ends.
                    var motor = ObtenerMotorEntidad(codEntidad);
                    using (EvbeLio.PE.Proceso.PrestacionEconomicaPrc prc = new EvbeLio.PE.Proceso.PrestacionEconomicaPrc(motor))
                    {
                        _bancoLista = null;
                        foreach (var prestacion in prestacionLista.Where(x => x.CODENTIDAD == codEntidad))
                        {
                            pagoPrestacionItem = prc.SeleccionarPagoPrestacion(prestacion.CODPRESTACIONECONOMICA, _bancoLista == null);
                            if (_bancoLista == null) _bancoLista = pagoPrestacionItem.BancoLista;
                            ConstruirDetallePagoPrestacion(pagoPrestacionItem, pagoPrestacion);
                        }
                    }
                }
            }

            // _total is the sum of every MONETARY_AMOUNT added, so the gross amount, the invoice
            // line amount and the distribution line amount all equal the dispersion sum. For
            // example, rows of 400000 and 600000 put "1000000" in all three.
            pagoPrestacion.GROSS_AMT = _total.ToString();
            pagoPrestacion.DETALLE_LINEA.LIN_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
            pagoPrestacion.DETALLE_DISTRIBUCION.DST_STG.FirstOrDefault().MERCHANDISE_AMT = _total.ToString();
        }

        /// <summary>
        /// Turns one benefit payment into dispersion rows by benefit type: either one row for the
        /// holder or one row per beneficiary. Each row takes the next sequence number from
        /// _conTercero, maps document and account types through their alias groups, and translates
        /// the bank through ObtenerCodSuperBancaria. Any failure, including the checks here, is
        /// rethrown as an ApplicationException naming the payment and, when known, the beneficiary.
        /// That text becomes the request's error and ends the whole run.
        /// </summary>
        private void ConstruirDetallePagoPrestacion(PagoPrestacionItem pagoPrestacionItem, PagoPrestacion pagoPrestacion)
        {
            string prestacion = $"Código={pagoPrestacionItem.PrestacionEconomica_MPE.CODPRESTACIONECONOMICA}, Empleado={ pagoPrestacionItem.PrestacionEconomica_MPE.CODEMPLEADO}";
            string beneficiario = "";
            // row counts the beneficiaries visited, and valorAcumulado sums the shares assigned so
            // far. Both feed the rounding correction on the last beneficiary.
            int row = 0;
            int valorAcumulado = 0;
            try
            {
                // A missing or zero VALORFOMAG rejects the payment. Negative values pass this
                // check and are stopped later by the per-row check on _valor.
                if (!pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.HasValue || pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value == 0) throw new System.ApplicationException("No se puede reportar una prestación sin valor");

                // The type code is cast to EnumTipoPrestacion. A code with no case below adds no
                // rows and raises no error.
                switch ((EnumTipoPrestacion)pagoPrestacionItem.PrestacionEconomica_MPE.CODTIPOPRESTACION)
                {
                    // Pays the whole value to the benefit holder, using the holder's document and
                    // bank data. Convert.ToInt32 rounds to the nearest integer, with ties going to
                    // the even number: 1500.5 becomes 1500 and 1501.5 becomes 1502.
                    case EnumTipoPrestacion.VejezODeInvalidezPorRiesgoComun:
                        beneficiario = "";
                        _valor = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value);
                        if (_valor <= 0) throw new ApplicationException("No se puede reportar un pago con valor menor a cero");
                        pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion
                        {
                            FI_CONS_TERCERO = (++_conTercero).ToString(),
                            NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", pagoPrestacionItem.PrestacionInformacion_MPE.CODTIPODOCUMENTO.ToString("#0")),
                            NATIONAL_ID = ReemplazarNoAlfanumericos(pagoPrestacionItem.PrestacionInformacion_MPE.NUMDOCUMENTO),
                            BNK_ID_NBR = ObtenerCodSuperBancaria(pagoPrestacionItem.InformacionBancariaSolicitud_MPE.CODBANCO.GetValueOrDefault()),
                            BRANCH_NAME = ValorAlias("PAGPRECAM", "DET_BRANCH_NAME"),
                            FI_ID_PAGO_ARCH_EX = ValorAlias("PAGPRECAM", "DET_FI_ID_PAGO_ARCH_EX"),
                            BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", pagoPrestacionItem.InformacionBancariaSolicitud_MPE.CODCUENTATIPO),
                            BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(pagoPrestacionItem.InformacionBancariaSolicitud_MPE.NUMCUENTA),
                            MONETARY_AMOUNT = _valor.ToString(),
                            DESCR254 = ReemplazarNoAlfanumericos(pagoPrestacionItem.PrestacionInformacion_MPE.APELLIDOS + " " + pagoPrestacionItem.PrestacionInformacion_MPE.NOMBRES),
                            ADDRESS1 = ValorAlias("PAGPRECAM", "DET_ADDRESS1"),
                            ADDRESS2 = ValorAlias("PAGPRECAM", "DET_ADDRESS2"),
                            ADDRESS3 = ValorAlias("PAGPRECAM", "DET_ADDRESS3"),
                        });
                        _total += _valor;
                        break;

                    // Funeral aid. Suspended beneficiaries (SUSPENDIDO = "S") are still counted in
                    // row, but they get no row in the file and add nothing to valorAcumulado.
                    case EnumTipoPrestacion.AuxilioFunerario:
                        if (pagoPrestacionItem.BeneficiarioEducacionLista == null || !pagoPrestacionItem.BeneficiarioEducacionLista.Any()) throw new ApplicationException("Este tipo de prestación requiere por lo menos un beneficiario asociado");
                        foreach (var beneficiarioEducacion in pagoPrestacionItem.BeneficiarioEducacionLista)
                        {
                            row++;
                            if (beneficiarioEducacion.SUSPENDIDO == "S") continue;
                            beneficiario = $"Código={beneficiarioEducacion.CODBENEFICIARIOSOLICITUD}, Documento={beneficiarioEducacion.NUMDOCUMENTO}, Tipo={beneficiarioEducacion.TIPOPAGO}";
                            decimal codTipoDocumento = beneficiarioEducacion.CODTIPODOCUMENTO;
                            // This case turns the document type into text with plain
                            // decimal.ToString(), while the other cases use the "#0" format. A
                            // value of 1 gives "1" either way, but a value held as 1.0 gives "1.0"
                            // here.
                            string tipoDocumento = codTipoDocumento.ToString();
                            string numeroDocumento = beneficiarioEducacion.NUMDOCUMENTO;
                            string nombre = beneficiarioEducacion.NOMBRECOMPLETO;
                            // Type "R" pays under the requester's identity. Document type, number
                            // and name come from the external user, while the bank and account
                            // stay the beneficiary's. The name joins NOMBRE1, NOMBRE2, APELLIDO1
                            // and APELLIDO2, trims it and collapses doubled spaces once: "ANA",
                            // "", "RUIZ", "DIAZ" gives "ANA RUIZ DIAZ".
                            if (beneficiarioEducacion.TIPOPAGO == "R")
                            {
                                if (pagoPrestacionItem.UsuarioExterno_MPE == null) throw new ApplicationException("Para pago a cuenta del representante se requiere la información del solicitante (usuario externo)");
                                codTipoDocumento = pagoPrestacionItem.UsuarioExterno_MPE.CODTIPODOCUMENTO;
                                tipoDocumento = codTipoDocumento.ToString();
                                numeroDocumento = pagoPrestacionItem.UsuarioExterno_MPE.NUMERODOCUMENTO;
                                nombre = (pagoPrestacionItem.UsuarioExterno_MPE.NOMBRE1 + " " +
                                    pagoPrestacionItem.UsuarioExterno_MPE.NOMBRE2 + " " +
                                    pagoPrestacionItem.UsuarioExterno_MPE.APELLIDO1 + " " +
                                    pagoPrestacionItem.UsuarioExterno_MPE.APELLIDO2).Trim().Replace("  ", " ");
                            }
                            if (!beneficiarioEducacion.PORCENTAJE.HasValue || beneficiarioEducacion.PORCENTAJE.Value <= 0) throw new ApplicationException("No se puede reportar una prestación a un beneficiario que no tiene un porcentaje definido");
                            // Each share is VALORFOMAG × PORCENTAJE / 100, computed in decimal and
                            // then rounded to an integer.
                            _valor = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value * (beneficiarioEducacion.PORCENTAJE.Value / 100));
                            valorAcumulado += _valor;
                            // On the list's last element, the rounding leftover is added to that
                            // share when it lies between -10 and 10 and is not zero, so the shares
                            // add up to the full value. For example, 1000 split three ways at
                            // 33.33% gives 333.3 each, rounded to 333, for a sum of 999. The
                            // difference is 1, so the last share becomes 334. Larger differences,
                            // such as percentages that do not total 100, are left unchanged. If
                            // the last element is suspended, the loop skips this step.
                            if (row == pagoPrestacionItem.BeneficiarioEducacionLista.Count)
                            {
                                int diferencia = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value) - valorAcumulado;
                                if ((diferencia > 0 && diferencia <= 10) || (diferencia >= -10 && diferencia < 0)) _valor += diferencia;
                            }
                            if (_valor <= 0) throw new ApplicationException("No se puede reportar un pago con valor menor a cero");
                            pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion
                            {
                                FI_CONS_TERCERO = (++_conTercero).ToString(),
                                NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", tipoDocumento),
                                NATIONAL_ID = ReemplazarNoAlfanumericos(numeroDocumento),
                                BNK_ID_NBR = ObtenerCodSuperBancaria(beneficiarioEducacion.CODBANCO.GetValueOrDefault()),
                                BRANCH_NAME = ValorAlias("PAGPRECAM", "DET_BRANCH_NAME"),
                                FI_ID_PAGO_ARCH_EX = ValorAlias("PAGPRECAM", "DET_FI_ID_PAGO_ARCH_EX"),
                                BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", beneficiarioEducacion.CODCUENTATIPO),
                                BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(beneficiarioEducacion.NUMCUENTA),
                                MONETARY_AMOUNT = _valor.ToString(),
                                DESCR254 = ReemplazarNoAlfanumericos(nombre),
                                ADDRESS1 = ValorAlias("PAGPRECAM", "DET_ADDRESS1"),
                                ADDRESS2 = ValorAlias("PAGPRECAM", "DET_ADDRESS2"),
                                ADDRESS3 = ValorAlias("PAGPRECAM", "DET_ADDRESS3"),
                            });
                            _total += _valor;
                        }
                        break;
                    // The four cuota types share one path, with the same percentage split and
                    // last-row correction as funeral aid. This path has no suspension check and no
                    // payment to a representative, and the payee name comes from NOMBRETERCERO.
                    case EnumTipoPrestacion.CuotaMonetariaEducativa:
                    case EnumTipoPrestacion.CuotaMonetariaRecreacion:
                    case EnumTipoPrestacion.CuotaMonetariaSalud:
                    case EnumTipoPrestacion.CuotaMonetariaVivienda:
                        if (pagoPrestacionItem.BeneficiarioEducacionLista == null || !pagoPrestacionItem.BeneficiarioEducacionLista.Any()) throw new ApplicationException("Este tipo de prestación requiere por lo menos un beneficiario asociado");
                        foreach (var beneficiarioEducacion in pagoPrestacionItem.BeneficiarioEducacionLista)
                        {
                            row++;
                            beneficiario = $"Código={beneficiarioEducacion.CODBENEFICIARIOSOLICITUD}, Documento={beneficiarioEducacion.NUMDOCUMENTO}";
                            if (!beneficiarioEducacion.PORCENTAJE.HasValue || beneficiarioEducacion.PORCENTAJE.Value <= 0) throw new ApplicationException("No se puede reportar una prestación a un beneficiario que no tiene un porcentaje definido");
                            _valor = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value * (beneficiarioEducacion.PORCENTAJE.Value / 100));
                            valorAcumulado += _valor;
                            if (row == pagoPrestacionItem.BeneficiarioEducacionLista.Count)
                            {
                                int diferencia = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value) - valorAcumulado;
                                if ((diferencia > 0 && diferencia <= 10) || (diferencia >= -10 && diferencia < 0)) _valor += diferencia;
                            }
                            if (_valor <= 0) throw new System.ApplicationException("No se puede reportar un pago con valor menor a cero");
                            pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion
                            {
                                FI_CONS_TERCERO = (++_conTercero).ToString(),
                                NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", beneficiarioEducacion.CODTIPODOCUMENTO.ToString("#0")),
                                NATIONAL_ID = ReemplazarNoAlfanumericos(beneficiarioEducacion.NUMDOCUMENTO),
                                BNK_ID_NBR = ObtenerCodSuperBancaria(beneficiarioEducacion.CODBANCO.GetValueOrDefault()),
                                BRANCH_NAME = ValorAlias("PAGPRECAM", "DET_BRANCH_NAME"),
                                FI_ID_PAGO_ARCH_EX = ValorAlias("PAGPRECAM", "DET_FI_ID_PAGO_ARCH_EX"),
                                BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", beneficiarioEducacion.CODCUENTATIPO),
                                BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(beneficiarioEducacion.NUMCUENTA),
                                MONETARY_AMOUNT = _valor.ToString(),
                                DESCR254 = ReemplazarNoAlfanumericos(beneficiarioEducacion.NOMBRETERCERO),
                                ADDRESS1 = ValorAlias("PAGPRECAM", "DET_ADDRESS1"),
                                ADDRESS2 = ValorAlias("PAGPRECAM", "DET_ADDRESS2"),
                                ADDRESS3 = ValorAlias("PAGPRECAM", "DET_ADDRESS3"),
                            });
                            _total += _valor;
                        }
                        break;

                    // Each beneficiary receives the lesser of the payment's full value and its own
                    // VALOR, both rounded. For example, a value of 900000 against a beneficiary
                    // VALOR of 750000 pays 750000. Percentages are not read here, so each of
                    // several beneficiaries may receive up to the full value.
                    case EnumTipoPrestacion.SubsidioCesantiaPaz:
                        if (pagoPrestacionItem.BeneficiarioEducacionLista == null || !pagoPrestacionItem.BeneficiarioEducacionLista.Any()) throw new ApplicationException("Este tipo de prestación requiere por lo menos un beneficiario asociado");
                        foreach (var beneficiarioEducacion in pagoPrestacionItem.BeneficiarioEducacionLista)
                        {
                            beneficiario = $"Código={beneficiarioEducacion.CODBENEFICIARIOSOLICITUD}, Documento={beneficiarioEducacion.NUMDOCUMENTO}";
                            _valor = Convert.ToInt32(pagoPrestacionItem.PrestacionEconomica_MPE.VALORFOMAG.Value);
                            _valor = _valor <= Convert.ToInt32(beneficiarioEducacion.VALOR) ? _valor : Convert.ToInt32(beneficiarioEducacion.VALOR);
                            if (_valor <= 0) throw new System.ApplicationException("No se puede reportar un pago con valor menor a cero");
                            pagoPrestacion.DETALLE_DISPERSION.TER_STG.Add(new Dispersion
                            {
                                FI_CONS_TERCERO = (++_conTercero).ToString(),
                                NATIONAL_ID_TYPE = ValorAlias("PEOPLESOFTTIPDOC", beneficiarioEducacion.CODTIPODOCUMENTO.ToString("#0")),
                                NATIONAL_ID = ReemplazarNoAlfanumericos(beneficiarioEducacion.NUMDOCUMENTO),
                                BNK_ID_NBR = ObtenerCodSuperBancaria(beneficiarioEducacion.CODBANCO.GetValueOrDefault()),
                                BRANCH_NAME = ValorAlias("PAGPRECAM", "DET_BRANCH_NAME"),
                                FI_ID_PAGO_ARCH_EX = ValorAlias("PAGPRECAM", "DET_FI_ID_PAGO_ARCH_EX"),
                                BANK_ACCT_TYPE = ValorAlias("PEOPLESOFTTIPCUE", beneficiarioEducacion.CODCUENTATIPO),
                                BANK_ACCOUNT_NUM = ReemplazarNoAlfanumericos(beneficiarioEducacion.NUMCUENTA),
                                MONETARY_AMOUNT = _valor.ToString(),
                                DESCR254 = ReemplazarNoAlfanumericos(beneficiarioEducacion.NOMBRECOMPLETO),
                                ADDRESS1 = ValorAlias("PAGPRECAM", "DET_ADDRESS1"),
                                ADDRESS2 = ValorAlias("PAGPRECAM", "DET_ADDRESS2"),
                                ADDRESS3 = ValorAlias("PAGPRECAM", "DET_ADDRESS3"),
                            });
                            _total += _valor;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // The context strings hold the last payment and beneficiary assigned before the
                // failure. In the holder-only case beneficiario stays empty and is left out of the
                // text.
                throw new ApplicationException($@"Error: Prestación({prestacion})" + (!string.IsNullOrEmpty(beneficiario) ? $@" Beneficiario({beneficiario})" : "") + $@" Mensaje={e.Message}");
            }
        }

        /// <summary>
        /// Builds a database engine from an entity's connection record. The current engine reads
        /// the entity's CODCONEXION from ENTIDAD_TH, the stored password is decrypted, and the
        /// provider and database-type codes are cast to their enums. The new engine is given the
        /// current engine's user. Any failure is rethrown as an ApplicationException with a prefix,
        /// and Ejecutar records it as the request error.
        /// </summary>
        private EVROLIN.HG.BD.Motor ObtenerMotorEntidad(decimal codEntidad)
        {
            try
            {
                using (EvbeLio.FM.BD.ConexionBD conexionBD = new EvbeLio.FM.BD.ConexionBD(Motor))
                {
                    // A blank result is treated as an unknown entity and stops the run with that
                    // message.
                    string codConexion = Motor.LeerEscalar($@"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {codEntidad}", "").ToString();
                    if (string.IsNullOrWhiteSpace(codConexion)) throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", codEntidad));

                    Conexion_MH conexion = conexionBD.Seleccionar(codConexion);
                    string semilla = "<SEMILLA_CIFRADO>";
                    string usuarioBD = conexion.USUARIOBD;
                    string clave = conexion.CLAVEBD;
                    //Desencriptar la clave
                    clave = EVROLIN.HG.BD.SeguridadBD.Desencriptar(clave, semilla);
                    string cadenaConexion = conexion.CADENACONEXION;
                    int tipoBD = Convert.ToInt32(conexion.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
                    EVROLIN.HG.BD.Certificado cert = new EVROLIN.HG.BD.Certificado(usuarioBD, clave, cadenaConexion, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBD, (EVROLIN.HG.BD.EnumTipoBD)tipoBD, codConexion, string.Empty, string.Empty, string.Empty, 1m);
                    EVROLIN.HG.BD.Motor motor = new EVROLIN.HG.BD.Motor(cert);
                    motor.Certificado.Usuario = Motor.Certificado.Usuario;
                    return motor;
                }
            }
            catch (System.Exception exc)
            {
                throw new System.ApplicationException("Error estableciendo la conexión de la prestación: " + exc.Message);
            }
        }

        /// <summary>
        /// Returns the CODSALIDA of the first entry matching both the group and the entry code. It
        /// returns an empty string when the list is not loaded or nothing matches, so missing
        /// configuration gives empty voucher fields rather than an error.
        /// </summary>
        private string ValorAlias(string codAliasNumero, string codEntrada)
        {
            if (_aliasLista == null || !_aliasLista.Any(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada)) return string.Empty;
            return _aliasLista.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada).CODSALIDA;
        }

        /// <summary>
        /// Depends on the bank list loaded for the current entity. It throws when that list is
        /// missing or lacks the bank, and when the bank's superbancaria code is blank. Otherwise
        /// the code is mapped through the PAGPRECAM entry "CODSUPBAN-" plus the code, so "07" reads
        /// "CODSUPBAN-07", and an unmapped code gives an empty string. A missing bank reaches this
        /// method as 0 through GetValueOrDefault, and it is not found unless some bank has code 0.
        /// </summary>
        private string ObtenerCodSuperBancaria(decimal codBanco)
        {
            if (_bancoLista != null && _bancoLista.Any(x => x.CODBANCO == codBanco))
            {
                string codBanSuperBancaria = _bancoLista.FirstOrDefault(x => x.CODBANCO == codBanco).CODSUPERBANCARIA;
                if (string.IsNullOrWhiteSpace(codBanSuperBancaria)) throw new ApplicationException(string.Format("No fue posible cargar el código de superbancaria del banco {0}", codBanco));
                return ValorAlias("PAGPRECAM", "CODSUPBAN-" + codBanSuperBancaria);
            }
            else
                throw new System.ApplicationException("No fue posible cargar la lista de bancos");
        }

        /// <summary>
        /// Replaces ñ and the Spanish accented vowels with plain letters, then removes everything
        /// except ASCII letters, digits and whitespace. "Muñoz Peña-Ríos" becomes "Munoz PenaRios".
        /// Other marked letters are dropped rather than mapped, so "Güiza" becomes "Giza". The
        /// value must not be null, because Replace is called on it directly.
        /// </summary>
        private string ReemplazarNoAlfanumericos(string valor)
        {
            valor = valor.Replace("ñ", "n").Replace("Ñ", "N")
                .Replace("á", "a").Replace("Á", "A")
                .Replace("é", "e").Replace("É", "E")
                .Replace("í", "i").Replace("Í", "I")
                .Replace("ó", "o").Replace("Ó", "O")
                .Replace("ú", "u").Replace("Ú", "U");
            valor = Regex.Replace(valor, "[^a-zA-Z0-9\\s]", string.Empty);
            return valor;
        }

        #endregion Privados

        #region Campos

        /// <summary>
        /// Sum of every amount placed in the voucher, held as a long, which is wider than the int
        /// amounts added to it. It is set to zero only here.
        /// </summary>
        private long _total = 0;
        /// <summary>
        /// The amount of the row being built. All benefit cases share it, and it is reassigned for
        /// each row.
        /// </summary>
        private int _valor = 0;
        /// <summary>
        /// The row sequence for FI_CONS_TERCERO. It is incremented before use, so the first row
        /// gets "1", and it continues across all entities and payments.
        /// </summary>
        private decimal _conTercero = 0;

        private long _codPeticion;
        private bool _cterEspeciales;
        private bool _archivoBase;
        private string _codCronogramaTexto;

        /// <summary>
        /// Helpers created in the constructor on the shared engine and released in Dispose.
        /// </summary>
        private EVROLIN.HG.Proceso.HerramientasReportes _herramientasReportes;
        private EVROLIN.HG.BD.PeticionBD _peticionBD;
        private EvbeLio.FM.BD.CronogramaBD _cronogramaBD;
        private EvbeLio.PE.Proceso.PrestacionEconomicaPrc _prestacionEconomicaPrc;

        /// <summary>
        /// The alias list is filled at the start of Ejecutar. The bank list is reset for each
        /// entity and filled from that entity's first response.
        /// </summary>
        List<AliasNumeroDet_MFM> _aliasLista;
        List<Banco_MPE> _bancoLista = null;

        #endregion Campos
    }
}
