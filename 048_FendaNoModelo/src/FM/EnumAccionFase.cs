namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Actions offered at each phase of a parent-cotizante novelty (FM PadreCotizanteController). The chosen value
    /// comes back as PadreCotizanteViewModel.ACCION, which PadreCotizantePrc reads as an EnumPadreCotizanteEstadoPaso
    /// code (21 resolves, 22 counts as a return), so each action takes the code of the state it leads to.
    /// </summary>
    public enum EnumAccionFase
    {
        Aprobar = 21,
        Devolver = 22,
        Rechazar = 23
    }
}
