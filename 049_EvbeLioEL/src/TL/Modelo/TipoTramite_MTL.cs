namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Tipo de trámite (tabla TIPOTRAMITE_TTL): los de primer nivel (permisos, licencias, vacaciones...) no tienen padre.
    /// </summary>
    public class TipoTramite_MTL
    {
        public decimal CODTIPOTRAMITE { get; set; }

        public string TIPOTRAMITE { get; set; }

        public decimal? CODTIPOTRAMITEPADRE { get; set; }
    }
}
