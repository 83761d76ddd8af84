namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Estados de la evaluacion de gerentes (CODEVALUACIONESTADO de EVALUACIONEMPLEADO3_TED, lista EvaluacionEstado_MED).
    /// Asignado, Iniciado y Concertado siguen a EvbeLio.ED.Proceso.EvaluacionEstado (1, 2, 4) y AnuladaSeguimiento a su
    /// Anulado (9, el estado que las consultas excluyen con "codevaluacionestado &lt;&gt; 9"); EvaluacionCalificarPrc.EsFormalizada
    /// toma 3 y 5 como formalizadas (COMPLETA y Formalizado). Los demas codigos no aparecen en el codigo y van a revisar
    /// contra la tabla.
    /// </summary>
    public enum EvaluacionEstadoGerentes
    {
        Asignado = 1,
        Iniciado = 2,
        COMPLETA = 3,
        Concertado = 4,
        Formalizado = 5,
        NoFormalizado = 6,
        CUMPLIDA = 7,
        COMPLETA_GERENCIALES_INCOMPLETO = 8,
        AnuladaSeguimiento = 9,
        CorreccionCalificacion = 10,
        CUMPLIDA_COMPLETA = 11
    }
}
