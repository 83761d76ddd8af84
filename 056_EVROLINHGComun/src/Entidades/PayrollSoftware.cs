/*
 * Holds pin, dian_id and test_set_id for JSON output. The attributes rename the last two to the
 * hyphenated keys dian-id and test-set-id. pin and dian_id start empty.
 */
using Newtonsoft.Json;
using System;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollSoftware
    {
        public PayrollSoftware()
        {
            this.pin = String.Empty;
            this.dian_id = String.Empty;
        }
        [JsonProperty(PropertyName = "pin")]
        public string pin { get; set; }
        [JsonProperty(PropertyName = "dian-id")]
        public string dian_id { get; set; }
        /// <summary>
        /// Not set in the constructor, so it stays null unless assigned.
        /// </summary>
        [JsonProperty(PropertyName = "test-set-id")]
        public string test_set_id { get; set; }
    }
}
