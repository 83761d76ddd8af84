/*
 * Defines a list-selection source over AccionSecretaria_TPP whose rows are sorted by their code
 * column, with an optional "all" item chosen by the caller.
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    ///<summary>
    ///LsSel para la tabla AccionSecretaria_TPP  
    ///</summary>
    public class AccionesSecretariaLsSel : LsSel
    {
        public AccionesSecretariaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "AccionSecretaria_TPP", "CodAccionSecretaria", "AccionSecretaria", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Sets ColsOrden to the key column, so the list follows code order rather than the
            // order of the description text.
            ColsOrden = "CodAccionSecretaria";
        }
    }
}
