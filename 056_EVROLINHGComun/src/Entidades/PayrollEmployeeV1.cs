/*
 * The same employee fields as PayrollEmployee, but without JsonProperty attributes.
 * Newtonsoft.Json therefore uses the underscore property names as keys, for example first_name and
 * integral_salary.
 */
using Newtonsoft.Json;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollEmployeeV1
    {
        /// <summary>
        /// Uses the same defaults as PayrollEmployee: the listed strings start empty, payment_means
        /// stays null and the address is created up front.
        /// </summary>
        public PayrollEmployeeV1()
        {
            other_names = last_name = account_number = worker_type = sub_code = start_date = identification = account_type = email = first_name =
                fire_date = second_last_name = identification_type = code = bank = contract_type = string.Empty;
            address = new PayrollEmployeeAddress();
        }

        public string other_names { get; set; }


        public string second_last_name { get; set; }


        public string first_name { get; set; }


        public bool integral_salary { get; set; }


        public string fire_date { get; set; }


        public string email { get; set; }


        public string account_number { get; set; }


        public string last_name { get; set; }


        public string worker_type { get; set; }


        public string account_type { get; set; }


        public string identification { get; set; }


        public string payment_means { get; set; }


        public bool high_risk { get; set; }


        public string sub_code { get; set; }


        public string start_date { get; set; }


        public string identification_type { get; set; }


        public string contract_type { get; set; }


        public string code { get; set; }


        public string bank { get; set; }

        /// <summary>
        /// Shares the PayrollEmployeeAddress type with PayrollEmployee, so this nested object keeps
        /// that class's JsonProperty keys.
        /// </summary>
        public PayrollEmployeeAddress address { get; set; }
    }
}
