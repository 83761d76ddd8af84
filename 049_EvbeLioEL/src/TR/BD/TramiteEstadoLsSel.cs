/*
 * Hands LsSel the request-state table and its two columns, CODTRAMITEESTADO then TRAMITEESTADO,
 * and adds nothing else.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.TR.BD
{
    /// <summary>List of request states (TRAMITEESTADO_TTR).</summary>
    public class TramiteEstadoLsSel : LsSel
    {
        public TramiteEstadoLsSel(Motor Motor)
            : base(Motor, "TRAMITEESTADO_TTR", "CODTRAMITEESTADO", "TRAMITEESTADO")
        {
        }
    }
}
