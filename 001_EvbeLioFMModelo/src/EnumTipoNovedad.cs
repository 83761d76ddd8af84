namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Parent-cotizante change types read by PadreCotizantePrc. Afiliacion, Traslado, Retiro, Reintegro
    /// and CambioTipoAfiliado keep the 101-106 codes of EnumFMTipoNovedad; ReactivacionPC is in no
    /// file and takes the next free number.
    /// </summary>
    public enum EnumTipoNovedad
    {
        AfiliacionPC = 101,
        TrasladoPC = 103,
        RetiroPC = 104,
        ReintegroPC = 105,
        CambioTipoAfiliadoPC = 106,
        ReactivacionPC = 108
    }
}
