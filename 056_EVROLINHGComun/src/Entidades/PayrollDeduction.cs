/*
 * Describes one deduction line of a payroll entry with hyphenated JSON keys. The amount,
 * percentage and both sanctions are nullable decimals.
 */
using Newtonsoft.Json;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollDeduction
    {
        /// <summary>
        /// Only Code is set here, to an empty string, so it is never null on a new instance.
        /// Description stays null until it is assigned.
        /// </summary>
        public PayrollDeduction()
        {
            Code = string.Empty;
        }

        [JsonProperty(PropertyName = "amount")]
        public decimal? Amount { get; set; }


        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }


        [JsonProperty(PropertyName = "percentage")]
        public decimal? Percentage { get; set; }


        [JsonProperty(PropertyName = "private-sanction")]
        public decimal? PrivateSanction { get; set; }


        [JsonProperty(PropertyName = "public-sanction")]
        public decimal? PublicSanction { get; set; }


        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }
    }
}
