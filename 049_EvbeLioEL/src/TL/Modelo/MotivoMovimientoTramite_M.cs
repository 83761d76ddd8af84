namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Motivo con que el jefe aprueba, rechaza o devuelve un trámite (MOTIVOMOVIMIENTOTRAMITE_TTL).
    /// </summary>
    public class MotivoMovimientoTramite_M
    {
        public decimal CODMOTIVOMOVIMIENTOTRAMITE { get; set; }

        public string MOTIVOMOVIMIENTOTRAMITE { get; set; }

        public EnumTipoMotivo TIPOMOTIVO { get; set; }
    }
}
