namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Rol de un empleado en la evaluacion de un gerente (CODEVALUACIONROL de EVALUACIONEMPLEADOROL_TED).
    /// Evaluador, Subalterno y Par son los codigos 1, 2 y 3 que muestra EvaluacionEmpleado3Prc;
    /// el codigo de Director no aparece en el codigo: 4 es el siguiente, a revisar contra la tabla.
    /// </summary>
    public enum EvaluacionRol
    {
        Evaluador = 1,
        Subalterno = 2,
        Par = 3,
        Director = 4
    }
}
