namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Códigos de asignación de una prestación de bono o traslado que lee el acto (los de TransaccionSiguientePaso:
    /// 2 sustanciación, 3 GALBEDEX; BonoActoPrc lee los mismos números).
    /// </summary>
    public enum EnumPerfilExtra
    {
        Sustanciador = 2,
        SustanciadorGALBEDEX = 3
    }
}
