using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
    /// <summary> control de listas desplegables  </summary>
    public class EmpresaTPPLsSel : LsSel
    {
        /// <summary> constructor de la clase</summary>
        public EmpresaTPPLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "EMPRESA_TPP", "CodEmpresa", "Empresa", "", "Empresa ASC", false)
        {

            // With an empty filter every company in EMPRESA_TPP is listed, sorted by name
            // ascending.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
