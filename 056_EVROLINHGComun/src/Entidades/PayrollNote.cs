/*
 * Wraps one note. Its text starts as an empty string and Newtonsoft.Json writes it under the
 * lowercase key text.
 */
using Newtonsoft.Json;
using System;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollNote
    {
        public PayrollNote()
        {
            this.Text = String.Empty;
        }
        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }
    }
}
