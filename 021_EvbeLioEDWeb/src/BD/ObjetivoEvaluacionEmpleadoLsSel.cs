namespace EvbeLio.ED.BD
{
    using EVROLIN.HG.BD;

    public class ObjetivoEvaluacionEmpleadoLsSel : LsSel
    {
        /// <summary>
        /// Lists rows of ObjetivoEvaluacionEmpleado_TED (read by ObjetivoEvaluacionEmpleadoBD) by CodObjetivo and Objetivo;
        /// the caller narrows them with Condicion (employee and evaluation).
        /// </summary>
        public ObjetivoEvaluacionEmpleadoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "ObjetivoEvaluacionEmpleado_TED", "CodObjetivo", "Objetivo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
