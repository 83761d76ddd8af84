/*
 * Outgoing payroll entry that Newtonsoft.Json serializes using the property names as written, so
 * the snake_case members become the JSON keys. The constructor gives each member a starting value
 * except number, which stays 0, and periodicity, which stays null. Callers must fill those two in.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollEntryV1
    {
        public PayrollEntryV1()
        {
            // send_dian defaults to true, so an entry is marked for sending unless a caller sets
            // it false.
            this.send_dian = true;
            this.payment_date = new List<string>();
            this.initial_settlement_date = String.Empty;
            this.final_settlement_date = String.Empty;
            this.prefix = String.Empty;
            this.issue_date = String.Empty;
            this.salary = 0;
            // env defaults to the literal PRODUCCION; any other environment must be assigned
            // explicitly.
            this.env = "PRODUCCION";
            // Nested objects and lists are created up front, so callers can add accruals,
            // deductions and notes without null checks.
            this.software = new PayrollSoftwareV1();
            this.employee = new PayrollEmployeeV1();
            this.notes = new List<PayrollNote>();
            this.accruals = new List<PayrollAccrualV1>();
            this.deductions = new List<PayrollDeductionV1>();
        }

        /// <summary>
        /// The attribute names the key send_dian, which equals the property name, so the output key
        /// does not change.
        /// </summary>
        [JsonProperty(PropertyName = "send_dian")]
        public bool send_dian { get; set; }
        public List<string> payment_date { get; set; }
        public string initial_settlement_date { get; set; }
        public string final_settlement_date { get; set; }
        public string prefix { get; set; }
        public string env { get; set; }
        public string issue_date { get; set; }
        public Int32 number { get; set; }
        public string periodicity { get; set; }
        public decimal salary { get; set; }
        public PayrollSoftwareV1 software { get; set; }
        public PayrollEmployeeV1 employee { get; set; }
        public List<PayrollNote> notes { get; set; }
        public List<PayrollDeductionV1> deductions { get; set; }
        public List<PayrollAccrualV1> accruals { get; set; }
    }
}
