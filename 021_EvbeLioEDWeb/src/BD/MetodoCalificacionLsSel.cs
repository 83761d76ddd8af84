namespace EvbeLio.ED.BD
{
    using EVROLIN.HG.BD;

    public class MetodoCalificacionLsSel : LsSel
    {
        /// <summary>
        /// Lists rows of MetodoCalificacion_TED (whose ranges are in MetodoCalificacionValor_TED) by CodMetodoCalificacion
        /// and MetodoCalificacion, for IndicadorUC.
        /// </summary>
        public MetodoCalificacionLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "MetodoCalificacion_TED", "CodMetodoCalificacion", "MetodoCalificacion", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
