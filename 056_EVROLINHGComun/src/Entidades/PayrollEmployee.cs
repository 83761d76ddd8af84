/*
 * Holds an employee's identity, contract, bank and address data for a payroll entry, using
 * hyphenated JSON keys. The two bool flags default to false. The nested address uses
 * PayrollEmployeeAddress, which has its own key mapping.
 */
using Newtonsoft.Json;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollEmployee
    {
        /// <summary>
        /// Starts every string except payment_means as an empty string. payment_means is not in the
        /// chained assignment, so it stays null. The address is created here, so callers can set
        /// its fields without a null check.
        /// </summary>
        public PayrollEmployee()
        {
            other_names = last_name = account_number = worker_type = sub_code = start_date = identification = account_type = email = first_name =
                fire_date = second_last_name = identification_type = code = bank = contract_type = string.Empty;
            address = new PayrollEmployeeAddress();
        }

        [JsonProperty(PropertyName = "other-names")]
        public string other_names { get; set; }


        [JsonProperty(PropertyName = "second-last-name")]
        public string second_last_name { get; set; }


        [JsonProperty(PropertyName = "first-name")]
        public string first_name { get; set; }


        [JsonProperty(PropertyName = "integral-salary")]
        public bool integral_salary { get; set; }


        [JsonProperty(PropertyName = "fire-date")]
        public string fire_date { get; set; }


        [JsonProperty(PropertyName = "email")]
        public string email { get; set; }


        [JsonProperty(PropertyName = "account-number")]
        public string account_number { get; set; }


        [JsonProperty(PropertyName = "last-name")]
        public string last_name { get; set; }


        [JsonProperty(PropertyName = "worker-type")]
        public string worker_type { get; set; }


        /// <summary>
        /// The C# name account_type differs from its JSON key "account-type-kw".
        /// </summary>
        [JsonProperty(PropertyName = "account-type-kw")]
        public string account_type { get; set; }


        [JsonProperty(PropertyName = "identification")]
        public string identification { get; set; }


        [JsonProperty(PropertyName = "payment-means")]
        public string payment_means { get; set; }


        [JsonProperty(PropertyName = "high-risk")]
        public bool high_risk { get; set; }


        [JsonProperty(PropertyName = "sub-code")]
        public string sub_code { get; set; }


        [JsonProperty(PropertyName = "start-date")]
        public string start_date { get; set; }


        [JsonProperty(PropertyName = "identification-type")]
        public string identification_type { get; set; }


        [JsonProperty(PropertyName = "contract-type")]
        public string contract_type { get; set; }


        [JsonProperty(PropertyName = "code")]
        public string code { get; set; }


        [JsonProperty(PropertyName = "bank")]
        public string bank { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so it is written under the key "address". Its inner
        /// fields use the keys line, city and department.
        /// </summary>
        public PayrollEmployeeAddress address { get; set; }
    }
}
