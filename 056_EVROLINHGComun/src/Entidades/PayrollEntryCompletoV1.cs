/*
 * Wraps a list of PayrollEntryV1 entries with a token_cliente string. Neither is initialized, so
 * both start null.
 */
using System.Collections.Generic;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollEntryCompletoV1
    {
        public List<PayrollEntryV1> dataico_info { get; set; }
        public string token_cliente { get; set; }
    }
}
