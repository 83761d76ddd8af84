/*
 * Document record for one CODNOVEDAD and PERIODOPAGO, holding a type code, names and RUTA.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class DocumentoNovMensPago_MFM
    {
        public decimal CODNOVEDAD {  get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string PERIODOPAGO { get; set; }
        public string NOMBRE { get; set; }
        public string? NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        /// <summary>
        /// ESVALIDO is a string rather than a bool, so the code that fills it decides what its
        /// values are.
        /// </summary>
        public string ESVALIDO { get; set; }    
    }
}
