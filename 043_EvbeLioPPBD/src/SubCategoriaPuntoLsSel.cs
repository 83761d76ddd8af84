using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Lista de selección de la tabla [SubCategoriaPunto_TPP]
    /// </summary>
    public class SubCategoriaPuntoLsSel : LsSel
    {
        /// <summary>
        /// Configura la consulta a ejecutar
        /// </summary>
        public SubCategoriaPuntoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD , "SubCategoriaPunto_TPP","CodSubCategoriaPunto", "SubCategoriaPunto", false) 
        {
            // Assigned after the base constructor runs, so that constructor works with the
            // property's previous value, not this argument.
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
