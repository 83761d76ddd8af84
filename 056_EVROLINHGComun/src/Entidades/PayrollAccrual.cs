/*
 * Describes one accrual line of a payroll entry, mapped by Newtonsoft.Json to hyphenated keys such
 * as "final-date". Every value property is nullable, so a key that was never set stays null.
 */
using Newtonsoft.Json;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollAccrual
    {
        /// <summary>
        /// Sets each string property to null. The nullable numbers are already null by default, so
        /// a new instance starts fully empty.
        /// </summary>
        public PayrollAccrual()
        {
            Description = null;
            Code = InitialTime = InitialDate = FinalTime = FinalDate = MedicalLeaveType = null;
        }

        /// <summary>
        /// Only the PropertyName strings decide the JSON keys. Renaming a C# property leaves the
        /// wire key unchanged, but editing a PropertyName changes it.
        /// </summary>
        [JsonProperty(PropertyName = "percentage")]
        public decimal? Percentage { get; set; }


        [JsonProperty(PropertyName = "medical-leave-type")]
        public string MedicalLeaveType { get; set; }

        [JsonProperty(PropertyName = "final-date")]
        public string FinalDate { get; set; }


        [JsonProperty(PropertyName = "initial-date")]
        public string InitialDate { get; set; }


        [JsonProperty(PropertyName = "hours")]
        public int? Hours { get; set; }

        [JsonProperty(PropertyName = "final-time")]
        public string FinalTime { get; set; }


        [JsonProperty(PropertyName = "initial-time")]
        public string InitialTime { get; set; }


        [JsonProperty(PropertyName = "extraordinary-compensation")]
        public decimal? ExtraordinaryCompensation { get; set; }


        [JsonProperty(PropertyName = "ordinary-compensation")]
        public decimal? OrdinaryCompensation { get; set; }


        [JsonProperty(PropertyName = "days")]
        public int? Days { get; set; }


        [JsonProperty(PropertyName = "amount")]
        public decimal? Amount { get; set; }

        /// <summary>
        /// Serialized under its own key, "amount-ns", separately from "amount".
        /// </summary>
        [JsonProperty(PropertyName = "amount-ns")]
        public decimal? AmountNs { get; set; }


        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }


        [JsonProperty(PropertyName = "cesantias-interest")]
        public decimal? CesantiasInterest { get; set; }


        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
    }
}
