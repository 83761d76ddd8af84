/*
 * Hands LsSel the table TRAMITETIPO_TTR and its columns CODTRAMITETIPO then TRAMITETIPO, adding
 * nothing else.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.TR.BD
{
    /// <summary>List of request types (TRAMITETIPO_TTR).</summary>
    public class TramiteTipoLsSel : LsSel
    {
        public TramiteTipoLsSel(Motor Motor)
            : base(Motor, "TRAMITETIPO_TTR", "CODTRAMITETIPO", "TRAMITETIPO")
        {
        }
    }
}
