/*
 * Plain data shapes with no behaviour. EnvioPago groups one Cabecera, one Linea, one Distribucion,
 * one Pagos and a list of DetalleTercero entries. MensajeEntrada and MensajeSalida are separate
 * flat shapes. Every property is a public auto-property; strings and the list default to null,
 * decimals to 0, and DateTime values to DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Proceso.ClienteHttp.PeopleSoft.Modelos
{
    /// <summary>
    /// Holds a single Linea and a single Distribucion rather than collections, so one instance
    /// describes one line and one distribution. DetallesTerceros is not initialized and stays null
    /// until it is assigned.
    /// </summary>
    public class EnvioPago
    {
        public Cabecera Cabecera { get; set; }
        public Linea Linea { get; set; }
        public Distribucion Distribucion { get; set; }
        public Pagos Pagos { get; set; }
        public List<DetalleTercero> DetallesTerceros { get; set; }
    }

    /// <summary>
    /// Business_unit, Vchr_bld_key_n2 and Lease_pymnt_dt appear here and again in Linea,
    /// Distribucion and Pagos. Any consumer that matches these sections by those fields needs the
    /// same values set in each one.
    /// </summary>
    public class Cabecera
    {
        public string Business_unit { get; set; }
        public decimal Vchr_bld_key_n2 { get; set; }
        public DateTime Lease_pymnt_dt { get; set; }
        public string Origin { get; set; }
        public string Tax_exempt { get; set; }
        public string Match_action { get; set; }
        public string Vchr_src { get; set; }
        public string Vat_calc_type { get; set; }
        public DateTime Accounting_dt { get; set; }
        public decimal Gross_amt { get; set; }
        public decimal Merchandise_amt { get; set; }
        public decimal Vat_entrd_amt { get; set; }
        /// <summary>
        /// Vendor_id is typed as decimal rather than string, so it only accepts numeric values.
        /// </summary>
        public decimal Vendor_id { get; set; }
        public string Descr254_mixed { get; set; }
        public string Business_unit_po { get; set; }
        public string Po_id { get; set; }
        public string Recv_only_mtch_flg { get; set; }
        public string Dst_cntrl_id { get; set; }
        public string Invoice_id { get; set; }
        public string Receiver_id { get; set; }
    }

    /// <summary>
    /// Voucher_line_num is a decimal here and in Distribucion.
    /// </summary>
    public class Linea
    {
        public string Business_unit { get; set; }
        public decimal Vchr_bld_key_n2 { get; set; }
        public DateTime Lease_pymnt_dt { get; set; }
        public decimal Voucher_line_num { get; set; }
        public decimal Merchandise_amt { get; set; }
        public string Vat_use_id { get; set; }
    }

    /// <summary>
    /// Adds Voucher_id and Distrib_line_num on top of the keys it shares with Cabecera and Linea.
    /// </summary>
    public class Distribucion
    {
        public string Business_unit { get; set; }
        public string Business_unit_gl { get; set; }
        public decimal Vchr_bld_key_n2 { get; set; }
        public string Voucher_id { get; set; }
        public DateTime Lease_pymnt_dt { get; set; }
        public decimal Voucher_line_num { get; set; }
        public decimal Distrib_line_num { get; set; }
        public string Account { get; set; }
        public string Chartfield2 { get; set; }
        public decimal Merchandise_amt { get; set; }
        public string Chartfield1 { get; set; }
        public string Chartfield3 { get; set; }
        public string Deptid { get; set; }
    }

    /// <summary>
    /// Remit_vendor is a decimal, in the same way as Vendor_id in Cabecera.
    /// </summary>
    public class Pagos
    {
        public string Business_unit { get; set; }
        public decimal Vchr_bld_key_n2 { get; set; }
        public DateTime Lease_pymnt_dt { get; set; }
        public decimal Pymnt_cnt { get; set; }
        public string Pymnt_method { get; set; }
        public string Bank_cd { get; set; }
        public string Bank_cd_cpty { get; set; }
        public string Bank_acct_key { get; set; }
        public string Ff_tipotransaccion { get; set; }
        public string Pymnt_group_cd { get; set; }
        public string Ff_det_pago { get; set; }
        public decimal Remit_vendor { get; set; }
    }

    /// <summary>
    /// Does not carry the shared keys used by the other sections. It is linked only through
    /// Voucher_line_num, which is a string here but a decimal in Linea and Distribucion, so values
    /// must be converted between the two.
    /// </summary>
    public class DetalleTercero
    {
        public string Voucher_line_num { get; set; }
        public string Fi_cons_tercero { get; set; }
        public string National_id_type { get; set; }
        public string National_id { get; set; }
        public string Bnk_id_nbr { get; set; }
        public string Branch_name { get; set; }
        public string Fi_id_pago_arch_ex { get; set; }
        public string Bank_acct_type { get; set; }
        public string Bank_account_num { get; set; }
        public decimal Monetary_amount { get; set; }
        public string Descr254 { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Emailid { get; set; }
    }

    /// <summary>
    /// Holds only a date, a query type and an origin, with no payment data.
    /// </summary>
    public class MensajeEntrada
    {
        public DateTime Fecha { get; set; }
        public string TipoConsulta { get; set; }
        public string Origen { get; set; }
    }

    /// <summary>
    /// Its fields reuse several names from DetalleTercero, Pagos and Cabecera, such as National_id,
    /// Bank_account_num, Pymnt_method and Invoice_id.
    /// </summary>
    public class MensajeSalida
    {
        public string Business_unit { get; set; }
        public string Voucher_id { get; set; }
        public string National_id_type { get; set; }
        public string National_id { get; set; }
        public string Pymnt_method { get; set; }
        public string Bnk_id_nbr { get; set; }
        public string Branch_name { get; set; }
        public string Bank_acct_type { get; set; }
        public string Bank_account_num { get; set; }
        public decimal Monetary_amount { get; set; }
        public decimal Ff_xref_det_benef { get; set; }
        public string Ff_estado_pago_benef { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an unset value reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime Ff_fecha_pago_benef { get; set; }
        public string Ff_motivo_retncion { get; set; }
        public DateTime Ff_fecha_devolucion { get; set; }
        public string Journal_id { get; set; }
        public string Descr254_mixed { get; set; }
        public string Invoice_id { get; set; }
    }
}
