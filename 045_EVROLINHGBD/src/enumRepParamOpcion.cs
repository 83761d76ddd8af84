/*
 * Report parameter options as bit flags; for example, NOMBRE|COD|SALTOLINEA combines to 13.
 */
using System;

namespace EVROLIN.HG.BD
{
    [Flags]
    public enum enumRepParamOpcion
    {
        NOMBRE = 1,
        DESC = 2,
        COD = 4,
        SALTOLINEA = 8,
        ComodinAlFinal = 16,
        GUARDARDEFAULT = 32
    }
}
