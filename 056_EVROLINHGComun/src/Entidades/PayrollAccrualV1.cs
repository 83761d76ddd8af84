/*
 * Mirrors PayrollAccrual field for field, but maps to camelCase JSON keys such as "finalDate"
 * instead of "final-date". The same data can therefore be written in either key style by choosing
 * the class.
 */
using Newtonsoft.Json;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollAccrualV1
    {
        /// <summary>
        /// Starts every string property as null, the same as the PayrollAccrual constructor.
        /// Numbers are null by default.
        /// </summary>
        public PayrollAccrualV1()
        {
            Description = null;
            Code = InitialTime = InitialDate = FinalTime = FinalDate = MedicalLeaveType = null;
        }

        [JsonProperty(PropertyName = "percentage")]
        public decimal? Percentage { get; set; }


        [JsonProperty(PropertyName = "medicalLeaveType")]
        public string MedicalLeaveType { get; set; }

        [JsonProperty(PropertyName = "finalDate")]
        public string FinalDate { get; set; }


        [JsonProperty(PropertyName = "initialDate")]
        public string InitialDate { get; set; }


        [JsonProperty(PropertyName = "hours")]
        public int? Hours { get; set; }

        [JsonProperty(PropertyName = "finalTime")]
        public string FinalTime { get; set; }


        [JsonProperty(PropertyName = "initialTime")]
        public string InitialTime { get; set; }


        [JsonProperty(PropertyName = "extraordinaryCompensation")]
        public decimal? ExtraordinaryCompensation { get; set; }


        [JsonProperty(PropertyName = "ordinaryCompensation")]
        public decimal? OrdinaryCompensation { get; set; }


        [JsonProperty(PropertyName = "days")]
        public int? Days { get; set; }


        [JsonProperty(PropertyName = "amount")]
        public decimal? Amount { get; set; }

        /// <summary>
        /// Uses the camelCase key "amountNs", where PayrollAccrual uses "amount-ns".
        /// </summary>
        [JsonProperty(PropertyName = "amountNs")]
        public decimal? AmountNs { get; set; }


        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }


        [JsonProperty(PropertyName = "cesantiasInterest")]
        public decimal? CesantiasInterest { get; set; }


        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
    }
}
