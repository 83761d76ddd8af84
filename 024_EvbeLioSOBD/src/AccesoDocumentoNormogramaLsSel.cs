/*
 * Binds the LsSel base to AccesoDocumentoNormograma_TSS over CodAccesoDocNormograma and
 * AccesoDocNormograma, taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
    public class AccesoDocumentoNormogramaLsSel : LsSel
    {
        public AccesoDocumentoNormogramaLsSel(Motor motor, bool agregarItemTodo) : base(motor, "AccesoDocumentoNormograma_TSS", 
            "CodAccesoDocNormograma", "AccesoDocNormograma", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
