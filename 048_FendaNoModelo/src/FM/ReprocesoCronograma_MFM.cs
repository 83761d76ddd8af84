/*
 * Holds a reprocess header row with its cronograma keys and voucher.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FendaNo.Modelo.FM
{
    public class ReprocesoCronograma_MFM
    {
        public Decimal CODREPROCESOCRONOGRAMA { get; set; }
        public Decimal CODCRONOGRAMA { get; set; }
        public Decimal CODTIPOCRONOGRAMA { get; set; }
        public String VOUCHER { get; set; }
        /// <summary>
        /// Marked IgnoreDataMember, so serializers that honor that attribute skip this list. It
        /// starts as null.
        /// </summary>
        [IgnoreDataMember]
        public List<ReprocesoCronogramaDet_MFM> DETALLES { get; set; }
    }
}
