/*
 * One log row with an int IDLOG and CODNOVEDAD, a timestamp, and request and response JSON held as
 * raw strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class LOGSERVICIOHOSVITAL_TFM
    {
        public int IDLOG { get; set; }
        public DateTime FECHA { get; set; }
        public int CODNOVEDAD { get; set; }
        public string JSONREQHOSVITAL { get; set; }
        public string JSONRESPHOSVITAL { get; set; }
    }
}
