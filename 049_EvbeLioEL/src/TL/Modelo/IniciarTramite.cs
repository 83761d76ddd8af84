namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// El tipo de trámite que el empleado elige para iniciar uno nuevo.
    /// </summary>
    public class IniciarTramite
    {
        public decimal CodTipoTramitePadre { get; set; }

        public decimal CodTipoTramite { get; set; }
    }
}
