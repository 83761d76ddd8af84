/*
 * Wraps the LsSel list builder for a given table, code column and description column. It passes
 * false to the base constructor and then sets the three optional extra-item flags from its own
 * arguments.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Proceso
{
    public class ListasPE : LsSel
    {
        public ListasPE(Motor motor, string tabla, string codigo, string descripcion, bool agregarItemTodo = false
          , bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) : base(motor, tabla, codigo, descripcion, false)
        {
            AgregarItemTodo = agregarItemTodo;
            AgregarSeleccionar = agregarItemSeleccionar;
            AgregarItemNinguno = agregarItemNinguno;
        }
    }
}
