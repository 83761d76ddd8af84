namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Input of NovPeriodicaPrc.CambiarEstadoNovedadVinculacionPension: the novelty, the link and the new state.
    /// </summary>
    public class CambiarEstadoNovedadVinculacionPensionIn_M
    {
        public decimal CodNovedad { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal CodEstado { get; set; }
    }
}
