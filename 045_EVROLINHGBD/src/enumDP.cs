/*
 * Bit flags for data sources that combine with |; for example, CRYSTAL|DB gives 5.
 */
using System;

namespace EVROLIN.HG.BD
{
    [Flags]
    public enum enumDP
    {
        CRYSTAL = 1, 
        SPCRYSTAL = 2, 
        DB = 4,
        SPDBPREP = 8
    }
}
