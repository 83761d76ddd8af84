/*
 * Binds LsSel to EstadoDocumentoNormograma_TSS over CodEstadoDocNormograma and
 * EstadoDocNormograma, taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class EstadoDocumentoNormogramaLsSel : LsSel
    {
        public EstadoDocumentoNormogramaLsSel(Motor motor, bool agregarItemTodo) : base(motor, "EstadoDocumentoNormograma_TSS", "CodEstadoDocNormograma", "EstadoDocNormograma", false)
        {
            this.AgregarItemTodo = agregarItemTodo;
        }
    }
}
