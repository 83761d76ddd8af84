using EVROLIN.HG.BD;
namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Lista selectiva de motivos de ajuste de formalización.
    /// </summary>
    public class EvaluacionConcertacionMotivo : LsSel
    {
        /// <summary>
        /// Pick list over EVALUACIONCONCERTACIONMOTIVO_TED, with CODMOTIVO as the value and MOTIVO
        /// as the shown text.
        /// </summary>
        public EvaluacionConcertacionMotivo(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "EVALUACIONCONCERTACIONMOTIVO_TED", "CODMOTIVO", "MOTIVO", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
