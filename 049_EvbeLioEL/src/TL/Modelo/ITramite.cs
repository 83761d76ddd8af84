namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Un trámite del empleado tal como lo editan las pantallas (Tramite/TramiteEL): su código (null mientras no se ha
    /// creado), el empleado, el tipo y el modo de la pantalla.
    /// </summary>
    public interface ITramite
    {
        decimal? CodTramite { get; set; }
        decimal CodEmpleado { get; set; }
        decimal CodTipoTramite { get; set; }
        string TipoTramitePadre { get; set; }
        EnumTipoTramite TipoTramiteEnum { get; }
        EnumTipoTramitePadre TipoTramiteEnumPadre { get; }
        string Modo { get; set; }
        bool TieneDocumentos { get; set; }
        bool AutorizaNotificacion { get; set; }
    }
}
