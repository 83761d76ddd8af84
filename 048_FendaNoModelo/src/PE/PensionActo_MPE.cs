/*
 * Links one acto to a prestación and to a flow step through CODPENSIONACTOFLUJO. It carries both
 * file names and a RUTA. CODPETICION and CODPROCESOPRESTACIONPENSION may be null.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionActo_MPE
    {
        public decimal CODPENSIONACTO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODPENSIONACTOFLUJO { get; set; }
        public Nullable<decimal> CODPETICION { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string RUTA { get; set; }
        public Nullable<decimal> CODPROCESOPRESTACIONPENSION { get; set; }

    }
}
