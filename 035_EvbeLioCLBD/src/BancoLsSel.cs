using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Pick list of banks from Banco_TH, with CodBanco as the value and Banco as the text.
    /// </summary>
    public class BancoLsSel : LsSel
    {
        /// <summary>Constructor de la clase</summary>
        /// <param name="MotorBD">Motor de la Base de Datos</param>
        /// <param name="AgregarItemTodo">Indica si se agrega el item (Todos)</param>
        public BancoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Banco_TH", "CodBanco", "Banco", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
