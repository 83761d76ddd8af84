/*
 * Groups several PayrollEntry objects under one entries list. The list is null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PayrollEntryCompleto
    {
        public List<PayrollEntry> entries { get; set; }

    }
}
