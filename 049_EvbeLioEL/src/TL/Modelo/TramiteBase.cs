namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Lo común de los formularios de trámite: los datos que ITramite expone más el código del tipo padre que la pantalla
    /// envía (CodTipoTramitePadre); los enumerados salen de los dos códigos.
    /// </summary>
    public abstract class TramiteBase : ITramite
    {
        public decimal? CodTramite { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodTipoTramitePadre { get; set; }
        public string TipoTramitePadre { get; set; }
        public EnumTipoTramite TipoTramiteEnum => (EnumTipoTramite)(byte)CodTipoTramite;
        public EnumTipoTramitePadre TipoTramiteEnumPadre => (EnumTipoTramitePadre)(byte)CodTipoTramitePadre;
        public string Modo { get; set; }
        public bool TieneDocumentos { get; set; }
        public bool AutorizaNotificacion { get; set; }
    }
}
