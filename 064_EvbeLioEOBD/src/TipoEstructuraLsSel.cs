using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Lista de Seleccion para los tipos de estructura (EstructuraTipo_TEO, codigo CodEstructuraTipo de Estructura_TEO)
    /// </summary>
    public class TipoEstructuraLsSel : LsSel
    {
        public TipoEstructuraLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "EstructuraTipo_TEO", "CodEstructuraTipo", "EstructuraTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
