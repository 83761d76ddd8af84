/*
 * Lists INSPECCIONSEGURIDADTIPO_TSS rows by CODREGISTRO and VALOR, using the caller's Condicion
 * unchanged as the filter, with an empty trailing argument.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class InspeccionSeguridadTipoLsSel : LsSel
    {
        public InspeccionSeguridadTipoLsSel(Motor motor, bool bAgregarSeleccionar,string Condicion)
            : base(motor, "INSPECCIONSEGURIDADTIPO_TSS", "CODREGISTRO", "VALOR",Condicion , "", false)
        {
            AgregarSeleccionar = bAgregarSeleccionar;
        }
    }
}
