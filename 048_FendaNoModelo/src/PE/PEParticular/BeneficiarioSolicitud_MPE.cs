/*
 * Holds one beneficiary of a request linked through CODPRESTACIONECONOMICA: document and name,
 * relationship, third party, amount and percentage, bank account, and payment and RNEC status
 * fields. Banco and CuentaTipo are excluded from mapping; all the other properties are mapped.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class BeneficiarioSolicitud_MPE
    {
        public decimal CODBENEFICIARIOSOLICITUD { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NOMBRECOMPLETO { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public decimal NITTERCERO { get; set; }
        public string NOMBRETERCERO { get; set; }
        public DateTime FECHAINGRESO { get; set; }
        public decimal VALOR { get; set; }
        public string NUMCUENTA { get; set; }
        public Nullable<decimal> CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        /// <summary>
        /// PORCENTAJE is nullable while VALOR is not, and the class never computes one from the
        /// other.
        /// </summary>
        public Nullable<decimal> PORCENTAJE { get; set; }
        public Nullable<DateTime> FECHANACIMIENTO { get; set; }
        public Nullable<decimal> EDAD { get; set; }
        public string ESDEPENDIENTEECONOMICO { get; set; }
        public Nullable<decimal> CODCIUDADBANCO { get; set; }

        public string TIPOPAGO { get; set; }
        public string RESPUESTAPAGO { get; set; }
        public Nullable<DateTime> FECHAPAGO { get; set; }
        public string CONSULTA_RNEC { get; set; }
        public Nullable<decimal> CODESTADODOC_RNEC { get; set; }
        public Nullable<DateTime> FECHA_RNEC { get; set; }
        public string EMAIL { get; set; }
        public Nullable<decimal> CODESTADOPAGO { get; set; }

        /// <summary>
        /// [NotMapped] makes Entity Framework skip Banco, so a query never fills it. The caller has
        /// to set it, for example from CODBANCO.
        /// </summary>
        [NotMapped]
        public string Banco { get; set; }
        /// <summary>
        /// Like Banco, this display text is skipped by the mapper and sits beside the mapped
        /// CODCUENTATIPO code.
        /// </summary>
        [NotMapped]
        public string CuentaTipo { get; set; }
        /// <summary>
        /// SUSPENDIDO is mapped: each [NotMapped] attribute covers only the property that directly
        /// follows it.
        /// </summary>
        public string SUSPENDIDO { get; set; }
    }
}
