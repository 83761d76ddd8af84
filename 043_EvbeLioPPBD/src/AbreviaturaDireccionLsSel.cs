/*
 * Defines a list-selection source read from the Nomenclatura_TH table, with its code and
 * description columns, and an optional "all" item.
 */
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    public class AbreviaturaDireccionLsSel:LsSel
    {
        public AbreviaturaDireccionLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "Nomenclatura_TH", "CodNomenclatura", "Nomenclatura", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
