namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Steps of a change request process (CODPROCESOPASO). They follow the 1 to 3 of
    /// EnumTFMProcesoPaso; the codes are in no file.
    /// </summary>
    public enum PasoProceso
    {
        GestionarNovedad = 4,
        ResponderNovedad = 5
    }
}
