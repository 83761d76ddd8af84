using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Pick list of document types from TipoDocumento_TPP, with CodTipoDocumento as the value and
    /// TipoDocumento as the text.
    /// </summary>
    public class TipoDocumentoLsSel : LsSel
    {
        /// <summary>Constructor de la clase</summary>
        /// <param name="MotorBD">Motor de la Base de Datos</param>
        /// <param name="AgregarItemTodo">Indica si se agrega el item (Todos)</param>
        public TipoDocumentoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "TipoDocumento_TPP", "CodTipoDocumento", "TipoDocumento", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
