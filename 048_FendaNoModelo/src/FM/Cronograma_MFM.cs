/*
 * Flat record of one cronograma with its code, state code, VIGENCIA and MES numbers, three
 * required dates and several optional codes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class Cronograma_MFM
    {
        public decimal CODCRONOGRAMA { get; set; }
        public string CRONOGRAMA { get; set; }
        public decimal CODESTADOCRONOGRAMA { get; set; }
        public decimal VIGENCIA { get; set; }
        public decimal MES { get; set; }
        public string IDENTIFICADOR { get; set; }
        /// <summary>
        /// FECHAINI, FECHAFIN and FECHAPAGO are non-nullable, so an unset value is
        /// DateTime.MinValue rather than null; only FECHAREPORTADO can be null.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public DateTime FECHAPAGO { get; set; }
        /// <summary>
        /// Nullable, unlike CODTIPOCRONOGRAMA and CODESTADOCRONOGRAMA, which default to zero when
        /// unset.
        /// </summary>
        public decimal? CODTIPOPRESTACION { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal CODTIPOCRONOGRAMA { get; set; }
        public DateTime? FECHAREPORTADO { get; set; }
        public decimal? CODBANCODISPERSION { get; set; }
        public decimal? CODTIPOPAGOAUXILIO { get; set; }
        public decimal? CODTIPOPAGO { get; set; }
        public decimal? CODCATEGORIAPAGO { get; set; }
        public decimal? CODTIPOTRAMITE { get; set; }
    }
}
