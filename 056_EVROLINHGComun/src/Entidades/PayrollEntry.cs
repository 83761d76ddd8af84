/*
 * Brings together one payroll document: dates, prefix and number, periodicity, environment and
 * salary. It also holds the software, employee, notes, deductions and accruals that go with it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollEntry
    {
        /// <summary>
        /// Defaults: send_dian is true, env is "PRODUCCION", the date strings are empty and salary
        /// is 0. The nested objects and all three lists are created non-null, so items can be added
        /// without a null check. periodicity stays null and number stays 0.
        /// </summary>
        public PayrollEntry()
        {
            prefix = issue_date = string.Empty;
            final_settlement_date = initial_settlement_date = payment_date = string.Empty;
            send_dian = true;
            salary = 0;
            env = "PRODUCCION";
            software = new PayrollSoftware();
            employee = new PayrollEmployee();
            notes = new List<PayrollNote>();
            accruals = new List<PayrollAccrual>();
            deductions = new List<PayrollDeduction>();
        }

        /// <summary>
        /// This key uses an underscore, unlike the hyphenated keys of the other properties.
        /// </summary>
        [JsonProperty(PropertyName = "send_dian")]
        public bool send_dian { get; set; }


        [JsonProperty(PropertyName = "payment-date")]
        public string payment_date { get; set; }


        [JsonProperty(PropertyName = "initial-settlement-date")]
        public string initial_settlement_date { get; set; }


        [JsonProperty(PropertyName = "final-settlement-date")]
        public string final_settlement_date { get; set; }


        [JsonProperty(PropertyName = "prefix")]
        public string prefix { get; set; }

        [JsonProperty(PropertyName = "env")]
        public string env { get; set; }


        [JsonProperty(PropertyName = "issue-date")]
        public string issue_date { get; set; }

        [JsonProperty(PropertyName = "number")]
        public int number { get; set; }


        [JsonProperty(PropertyName = "periodicity")]
        public string periodicity { get; set; }


        [JsonProperty(PropertyName = "salary")]
        public decimal salary { get; set; }

        /// <summary>
        /// The nested members have no attributes, so they are written under their property names.
        /// The lists hold PayrollDeduction and PayrollAccrual, the hyphenated-key classes, not the
        /// V1 versions.
        /// </summary>
        public PayrollSoftware software { get; set; }

        public PayrollEmployee employee { get; set; }

        public List<PayrollNote> notes { get; set; }

        public List<PayrollDeduction> deductions { get; set; }

        public List<PayrollAccrual> accruals { get; set; }
    }
}
