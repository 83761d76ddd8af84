/*
 * Every field is non-nullable except CODTERCERO. An unset FECHA or FECHANOMINA therefore reads
 * DateTime.MinValue, and an unset VALOR reads 0.
 */
using System;

namespace FendaNo.Modelo.FM.TO
{
    public class Liquidacion_MCL_TO
    {
        public decimal NUMVINCULACION { get; set; }
        public string CODCONCEPTO { get; set; }
        public DateTime FECHA { get; set; }
        public decimal CODPROCEDENCIA { get; set; }
        public string CODNOMINA { get; set; }
        public string CLASECONCEPTO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal VALOR { get; set; }
        public string ESTADO { get; set; }
        public DateTime FECHANOMINA { get; set; }
        public string TIPOCONCEPTO { get; set; }
        public decimal? CODTERCERO { get; set; }

    }
}
