/*
 * Gathers the data for one reprocess row. This includes beneficiary identity, account and transfer
 * fields kept as text, the reprocess header and detail rows, and a ReprocesoPagoItem, cronograma,
 * representative, beneficiary and bank list from other model namespaces. None of the object or
 * list properties is initialized, so each stays null until a caller fills it.
 */
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Pensionado;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class ReprocesoItem
    {
        public String CodTipoDocumento { get; set; }
        public String NombreBeneficiario { get; set; }
        public String ApellidoBeneficiario { get; set; }
        public String NumDocumentoBeneficiario { get; set; }
        public String NumCuenta { get; set; }
        /// <summary>
        /// ValorGiro is a string, not a decimal, so sums or comparisons need a parse first.
        /// </summary>
        public String ValorGiro { get; set; }
        public String Estado { get; set; }
        public String Concepto { get; set; }
        public String CausaRechazo { get; set; }
        public String TipoCuenta { get; set; }
        public String Email { get; set; }
        public Decimal CodReproceso { get; set; }
        public Decimal CodReprocesoDet { get; set; }
        public Decimal CodTipoCronograma { get; set; }
        public ReprocesoPagoItem Prestacion { get; set; }
        public ReprocesoCronogramaDet_MFM ReprocesoCronogramaDet { get; set; }
        public ReprocesoCronograma_MFM ReprocesoCronograma { get; set; }
        /// <summary>
        /// CronogramaTexo and CronogramaTextoNuevo hold two cronograma texts side by side, and
        /// nothing here ties either one to the Cronograma object.
        /// </summary>
        public String CronogramaTexo { get; set; }
        public String CronogramaTextoNuevo { get; set; }
        public String SubTipoPrestacion { get; set; }
        public String TipoDocumento { get; set; }
        public DateTime? FechaPago { get; set; }
        public Decimal CodEntidad { get; set; }
        public String NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string GenericoPrestacion { get; set; }
        public string PrestacionPrincipal { get; set; }
        public PensionadoRepresentante_MPP PensionadoRpte { get; set; }
        public string TipoDocumentoRpte { get; set; }
        public Cronograma_MFM Cronograma { get; set; }
        public string TipoTramite { get; set; }
        public AuxilioBeneficiario_M Beneficiario { get; set; }
        public List<Banco_MH> BancoLista { get; set; }
        public Decimal? CodCategoriaPago { get; set; }
    }
}
