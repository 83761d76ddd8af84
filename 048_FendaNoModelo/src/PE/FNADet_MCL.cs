/*
 * Plain data holder for one detail row: each member is a public get/set property with no logic,
 * and only ANTICIPOS and CODPRESTACIONECONOMICA may be null.
 */
using FendaNo.Comun;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class FNADet_MCL
    {
        public decimal CODFNADET { get; set; }
        public decimal NUMERODOCUMENTO { get; set; }
        public decimal VALOR { get; set; }
        public decimal? ANTICIPOS { get; set; }
        public decimal PERIODO { get; set; }
        public decimal? CODPRESTACIONECONOMICA { get; set; }
        public decimal VALORINTERES { get; set; }
    }
}
