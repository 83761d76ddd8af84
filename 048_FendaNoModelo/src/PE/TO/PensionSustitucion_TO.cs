/*
 * Links a CODPRESTACION to a vinculacion and a prestacion type, each as a key plus its text, with
 * optional resolution number and date and an IDENTIFICADOR.
 */
using System;
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class PensionSustitucion_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal? NUMVINCULACION { get; set; }
        public decimal CODVINCULACIONTIPO { get; set; }
        public string VINCULACIONTIPO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string NUMERORESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public decimal? IDENTIFICADOR { get; set; }
    }
}
