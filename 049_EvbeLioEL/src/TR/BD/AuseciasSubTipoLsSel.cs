using EVROLIN.HG.BD;

namespace EvbeLio.TR.BD
{
    /// <summary>List of absence sub-types (AUSENCIASUBTIPO_TSS) that an incapacity request may name.</summary>
    public class AuseciasSubTipoLsSel : LsSel
    {
        public AuseciasSubTipoLsSel(Motor Motor)
            : base(Motor, "AUSENCIASUBTIPO_TSS", "CODAUSENCIASUBTIPO", "AUSENCIASUBTIPO")
        {
        }
    }
}
