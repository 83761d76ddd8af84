/*
 * Builds a selection list on Indicador_TED with CodIndicador and Indicador columns through LsSel,
 * then stores the caller's AgregarItemTodo flag.
 */
using System;

namespace EvbeLio.ED.BD
{
    public class IndicadorLsSel : EVROLIN.HG.BD.LsSel
    {
        public IndicadorLsSel(EVROLIN.HG.BD.Motor MotorBD, Boolean AgregarItemTodo) :
            base(MotorBD, "Indicador_TED", "CodIndicador", "Indicador", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }

    }
}
