/*
 * Same fields as PayrollSoftware but without JSON attributes, so the keys keep their underscores.
 * PayrollEntryV1 uses this one. test_set_id starts null.
 */
using System;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollSoftwareV1
    {
        public PayrollSoftwareV1()
        {
            this.pin = String.Empty;
            this.dian_id = String.Empty;
        }
        public string pin { get; set; }
        public string dian_id { get; set; }
        public string test_set_id { get; set; }
    }
}
