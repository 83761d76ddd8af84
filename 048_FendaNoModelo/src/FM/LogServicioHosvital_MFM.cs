/*
 * Has the same members as LOGSERVICIOHOSVITAL_TFM; CODNOVEDAD is an int here, while other models
 * hold CODNOVEDAD as a decimal.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class LogServicioHosvital_MFM
    {
        public int IDLOG { get; set; }
        public DateTime FECHA { get; set; }
        public int CODNOVEDAD { get; set; }
        public string JSONREQHOSVITAL { get; set; }
        public string JSONRESPHOSVITAL { get; set; }
    }
}
