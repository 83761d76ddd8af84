namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Steps 1 to 5; Finalizar is the last step, not a 99 marker.
    /// </summary>
    public enum EnumProcesoPasoTutela
    {
        Solicitud = 1,

        ValidarDocumentos = 2,

        ValidarPrestacion = 3,

        ValidacionFinalizada = 4,

        Finalizar = 5,

        // names 002 PrestacionTutelaPrc gives the steps it walks (Radicado -> Validador -> Sustanciador -> Responder -> 5)
        Radicado = Solicitud,

        Validador = ValidarDocumentos,

        Sustanciador = ValidarPrestacion,

        Responder = ValidacionFinalizada
    }
}
