/*
 * Holds one beneficiary rule. ESREGLAPARENTESCO and ESREGLATIPODOCUMENTO are string flags,
 * alongside nullable codes and age bounds.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class BeneficiarioRegla_MPE_TO
    {
        public decimal CODBENEFICIARIOREGLA { get; set; }
        public string ESREGLAPARENTESCO { get; set; }
        public string ESREGLATIPODOCUMENTO { get; set; }
        public Nullable<decimal> CODPARENTESCO { get; set; }
        public Nullable<decimal> CODTIPODOCUMENTO { get; set; }
        /// <summary>
        /// The age limits and DIFERENCIAEDAD are nullable, so null means that bound is absent.
        /// </summary>
        public Nullable<decimal> EDADMINIMA { get; set; }
        public Nullable<decimal> EDADMAXIMA { get; set; }
        public Nullable<decimal> DIFERENCIAEDAD { get; set; }
        /// <summary>
        /// TIPOPRESTACIONLISTA is a single string, not a collection, so its readers decide how
        /// entries are separated.
        /// </summary>
        public string TIPOPRESTACIONLISTA { get; set; }
        public string TIPOPRESTACIONSOLODOCENTE { get; set; }

    }
}
