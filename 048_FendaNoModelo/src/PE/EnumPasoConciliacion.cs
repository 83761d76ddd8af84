namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Steps of a conciliation 002 ConciliacionPrc assigns users by. CoordinadorSustanciacion2 (the review step) is in no
    /// file: guessed as step 2, the step after document validation in EnumProcesoPasoConciliacion.
    /// </summary>
    public enum EnumPasoConciliacion
    {
        CoordinadorSustanciacion2 = 2
    }
}
