using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla AccesoGrupo
    /// </summary>
    public class AccesoGrupoLsSel : LsSel
    {
        /// <summary>
        /// Inicia la clase
        /// </summary>
        /// <param name="MotorBD">Motor de BD</param>
        /// <param name="AgregarItemTodo">Agrega el item 'TODOS'</param>
        public AccesoGrupoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "AccesoGrupo_TH", "CodAccesoGrupo", "AccesoGrupo", false) 
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
