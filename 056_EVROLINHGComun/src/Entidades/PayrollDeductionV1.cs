/*
 * The same deduction fields as PayrollDeduction, but with camelCase keys such as "privateSanction"
 * and "publicSanction".
 */
using Newtonsoft.Json;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollDeductionV1
    {
        /// <summary>
        /// Code starts as an empty string, while Description starts as null.
        /// </summary>
        public PayrollDeductionV1()
        {
            Code = string.Empty;
        }

        [JsonProperty(PropertyName = "amount")]
        public decimal? Amount { get; set; }


        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }


        [JsonProperty(PropertyName = "percentage")]
        public decimal? Percentage { get; set; }


        [JsonProperty(PropertyName = "privateSanction")]
        public decimal? PrivateSanction { get; set; }


        [JsonProperty(PropertyName = "publicSanction")]
        public decimal? PublicSanction { get; set; }


        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }
    }
}
