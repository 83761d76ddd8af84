/*
 * Message shapes for paying a benefit through an external accounts-payable service. A request
 * carries a voucher header with line, distribution, payment and third-party dispersion details,
 * built either as PagoPrestacion, whose detail groups wrap lists, or as EnvioPago2, with single
 * items. A reply carries a status and description. A separate query asks for payment state and
 * gets back per-beneficiary detail rows. Every request amount and date is a string, so the caller
 * formats them.
 */
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo.PeopleSoft
{
    /// <summary>
    /// The voucher header fields sit flat on this object and match those of Cabecera, plus
    /// VOUCHER_ID, which Cabecera lacks.
    /// </summary>
    public class PagoPrestacion
    {
        #region Propiedades
        //cabecera
        public string BUSINESS_UNIT { get; set; }
        public string VCHR_BLD_KEY_N2 { get; set; }
        public string VOUCHER_ID { get; set; }
        public string LEASE_PYMNT_DT { get; set; }
       
        public string ORIGIN { get; set; }
        public string TAX_EXEMPT { get; set; }
        public string MATCH_ACTION { get; set; }
        public string VCHR_SRC { get; set; }
        public string VAT_CALC_TYPE { get; set; }
        public string ACCOUNTING_DT { get; set; }
        /// <summary>
        /// GROSS_AMT and VAT_ENTRD_AMT are strings, so the amount goes out exactly as the text the
        /// caller puts here.
        /// </summary>
        public string GROSS_AMT { get; set; }
        public string VAT_ENTRD_AMT { get; set; }
        public string VENDOR_ID { get; set; }
        public string DESCR254_MIXED { get; set; }
        public string BUSINESS_UNIT_PO { get; set; }
        public string PO_ID { get; set; }
        public string DST_CNTRL_ID { get; set; }
        public string INVOICE_ID { get; set; }

        //detalle linea
        public DetalleLinea DETALLE_LINEA { get; set; }

        //DETALLE_DISTRIBUCION
        public DetalleDistribucion DETALLE_DISTRIBUCION { get; set; }

        //DETALLE_PAGO
        public DetallePago DETALLE_PAGO { get; set; }

        //DETALLE_DISPERSION
        public DetalleDispersion DETALLE_DISPERSION { get; set; }
        #endregion

    }

    #region request
    /// <summary>
    /// Alternative request shape: one Cabecera, a single Linea, a single Distribucion and a single
    /// Pago, with only the third-party dispersion as a list. Unlike PagoPrestacion, the parts are
    /// not wrapped in DETALLE_ objects.
    /// </summary>
    public class EnvioPago2
    {
        #region Propiedades
        public Cabecera Cabecera { get; set; }
        public Linea Linea { get; set; }

        public Distribucion Distribucion { get; set; }

        public Pago Pagos { get; set; }
        public List<Dispersion>  DetallesTerceros { get; set; }
        #endregion

    }

    public class Cabecera
    {
        #region Propiedades
        public string BUSINESS_UNIT { get; set; }
        public string VCHR_BLD_KEY_N2 { get; set; }
       
        public string LEASE_PYMNT_DT { get; set; }

        public string ORIGIN { get; set; }
        public string TAX_EXEMPT { get; set; }
        public string MATCH_ACTION { get; set; }
        public string VCHR_SRC { get; set; }
        public string VAT_CALC_TYPE { get; set; }
        public string ACCOUNTING_DT { get; set; }
        public string GROSS_AMT { get; set; }
        public string VAT_ENTRD_AMT { get; set; }
        public string VENDOR_ID { get; set; }
        public string DESCR254_MIXED { get; set; }
        public string BUSINESS_UNIT_PO { get; set; }
        public string PO_ID { get; set; }
        public string DST_CNTRL_ID { get; set; }
        public string INVOICE_ID { get; set; }
        #endregion

    }
    /// <summary>
    /// DetalleLinea, DetalleDistribucion, DetallePago and DetalleDispersion each only wrap one
    /// list; none of the lists is initialized, so each is null until assigned.
    /// </summary>
    public class DetalleLinea
    {
        #region Propiedades
        public List<Linea> LIN_STG { get; set; }
        #endregion
    }

    public class Linea
    {
        #region Propiedades
        public string VOUCHER_LINE_NUM { get; set; }
        public string MERCHANDISE_AMT { get; set; }
        public string VAT_USE_ID { get; set; }
        #endregion
    }

    public class DetalleDistribucion
    {
        #region Propiedades
        public List<Distribucion> DST_STG { get; set; }
        #endregion
    }

    /// <summary>
    /// A distribution row carries the same VOUCHER_LINE_NUM field as Linea next to its own
    /// DISTRIB_LINE_NUM.
    /// </summary>
    public class Distribucion
    {
        #region Propiedades
        public string VOUCHER_LINE_NUM { get; set; }

        public string DISTRIB_LINE_NUM { get; set; }
        public string BUSINESS_UNIT_GL { get; set; }
        public string ACCOUNT { get; set; }
        public string CHARTFIELD2 { get; set; }
        public string MERCHANDISE_AMT { get; set; }
        public string CHARTFIELD1 { get; set; }
        public string CHARTFIELD3 { get; set; }
        public string DEPTID { get; set; }
        #endregion

    }
    public class DetallePago
    {
        #region Propiedades
        public List<Pago> PYM_STG { get; set; }
        #endregion
    }

    public class Pago
    {
        #region Propiedades
        public string PYMNT_CNT { get; set; }
        public string PYMNT_METHOD { get; set; }
        public string BANK_CD { get; set; }
        public string BANK_ACCT_KEY { get; set; }
        public string FF_TIPOTRANSACCION { get; set; }
        public string PYMNT_GROUP_CD { get; set; }
        public string FF_DET_PAGO { get; set; }
        public string REMIT_VENDOR { get; set; }
        #endregion
    }
    public class DetalleDispersion
    {
        #region Propiedades
        public List<Dispersion> TER_STG { get; set; }
        #endregion
    }
    /// <summary>
    /// One third party in the payment dispersion: identity, bank, account type and number, amount,
    /// description and three address lines, all as strings.
    /// </summary>
    public class Dispersion
    {
        #region Propiedades
        public string FI_CONS_TERCERO { get; set; }
        public string NATIONAL_ID_TYPE { get; set; }
        public string NATIONAL_ID { get; set; }
        public string BNK_ID_NBR { get; set; }
        public string BRANCH_NAME { get; set; }
        public string FI_ID_PAGO_ARCH_EX { get; set; }
        public string BANK_ACCT_TYPE { get; set; }
        public string BANK_ACCOUNT_NUM { get; set; }
        public string MONETARY_AMOUNT { get; set; }
        public string DESCR254 { get; set; }
        public string ADDRESS1 { get; set; }
        public string ADDRESS2 { get; set; }
        public string  ADDRESS3 { get; set; }

        #endregion
    }
    #endregion

    #region respuesta
    /// <summary>
    /// The status and description sit one level down under ETY_COMPROBANTES_AP_RS, so that object
    /// must be checked for null before ESTADO or DESCRIPCION is read.
    /// </summary>
    public class RespuestaPagoPrestacion
    {
        #region Propiedades
        public DetalleRespuestaPagoPrestacion ETY_COMPROBANTES_AP_RS { get; set; }
        #endregion

    }
    public class DetalleRespuestaPagoPrestacion
    {
        #region Propiedades
        public string ESTADO { get; set; }
        public string DESCRIPCION { get; set; }

        #endregion

    }
    #endregion

    #region Entrada consulta
    /// <summary>
    /// The query names an accounting date, a query type, a source and an invoice; MensajeSalidaItem
    /// repeats the same four fields in the reply.
    /// </summary>
    public class MensajeEntrada
    {
        #region Propiedades
        public string ACCOUNTING_DT { get; set; }

        public string FF_TIPO_CONSULTA { get; set; }
        public string SOURCE { get; set; }
        public string INVOICE_ID { get; set; }
        #endregion
    }
    #endregion

    #region Salida consulta
    /// <summary>
    /// The reply item adds an overall ESTADO and a list of per-beneficiary rows, which has no
    /// initializer and stays null if never set.
    /// </summary>
    public class MensajeSalida 
    {
        #region Propiedades
        public MensajeSalidaItem ETY_CONSULTA_PAG_RECH_RS_V2 { get; set; }
        #endregion
    }

    public class MensajeSalidaItem
    {
        #region Propiedades
        public string ACCOUNTING_DT { get; set; }

        public string FF_TIPO_CONSULTA { get; set; }
        public string SOURCE { get; set; }
        public string INVOICE_ID { get; set; }
        public string ESTADO { get; set; }
        public List<MensajeSalidaDetalle> ETY_QRY_VHCR_DET_RS { get; set; }
        #endregion
    }

    public class MensajeSalidaDetalle 
    {
        #region Propiedades
        public string BUSINESS_UNIT { get; set; }

        public string VOUCHER_ID { get; set; }
        public string NATIONAL_ID_TYPE2 { get; set; }
        public string NATIONAL_ID { get; set; }
        public string PYMNT_METHOD2 { get; set; }
        public string BNK_ID_NBR { get; set; }
        public string BRANCH_NAME { get; set; }
        public string BANK_ACCT_TYPE2 { get; set; }
        public string BANK_ACCOUNT_NUM { get; set; }
        /// <summary>
        /// This type holds MONETARY_AMOUNT as a decimal, while the outgoing Dispersion holds the
        /// field of the same name as text.
        /// </summary>
        public decimal MONETARY_AMOUNT { get; set; }
        public string FF_XREF_DET_BENEF { get; set; }
        public string FF_ESTADO_PAGO_BEN { get; set; }
        public string FF_FECHA_PAGO_BENE { get; set; }
        public string FF_MOTIVO_RETENCIO { get; set; }
        public string FF_FECHA_DEVOLUCIO { get; set; }
        public string ETY_VCHR_ADJ_ID { get; set; }
        public string DESCR254_MIXED { get; set; }
        public string INVOICE_ID { get; set; }
        #endregion
    }
    #endregion
}
