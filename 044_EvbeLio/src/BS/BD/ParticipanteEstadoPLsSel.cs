using HG = EVROLIN.HG;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// Lists only rows with ACTIVO = 'A' from ESTADOPARTICIPANTE_TBS, ordered by Estado descending.
    /// </summary>
    public class ParticipanteEstadoPLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Estado lista
        /// </summary>
        public ParticipanteEstadoPLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ESTADOPARTICIPANTE_TBS", "CodEstado", "Estado", "ACTIVO = 'A'",
                    "Estado DESC", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        } // End metodo


    } // Final de la clase
} // final del namespace
