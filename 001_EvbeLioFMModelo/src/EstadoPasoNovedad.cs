namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// States of a step of a change request (CODESTADOPASO). The codes are in no file.
    /// </summary>
    public enum EstadoPasoNovedad
    {
        Pendiente = 1,
        Gestionada = 2,
        Aceptada = 3,
        Cancelada = 4
    }
}
