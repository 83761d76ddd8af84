/*
 * Binds LsSel to TipoDocumentoNormograma_TSS over CodTipoDocNormograma and TipoDocNormograma,
 * taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class TipoDocumentoNormogramaLsSel : LsSel
    {
        public TipoDocumentoNormogramaLsSel(Motor motor, bool agregarItemTodo) : base(motor, "TipoDocumentoNormograma_TSS", "CodTipoDocNormograma", "TipoDocNormograma", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
