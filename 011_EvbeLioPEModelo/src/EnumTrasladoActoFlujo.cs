namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Paso del flujo del acto de traslado en el que se firma y se guarda el documento (el paso 4 que BonoActoPrc compara en el mismo lugar).
    /// </summary>
    public enum EnumTrasladoActoFlujo
    {
        Firmar = 4
    }
}
