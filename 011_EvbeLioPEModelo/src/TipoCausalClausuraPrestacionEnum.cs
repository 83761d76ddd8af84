namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Causal con que los procesos automáticos de cierre clausuran una solicitud: código que ningún archivo muestra.
    /// </summary>
    public enum TipoCausalClausuraPrestacionEnum
    {
        ClausuradaPorIncumplimiento = 1
    }
}
