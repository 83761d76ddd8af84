namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Motivo de gestión de una historia laboral consolidada (MOTIVOHISTORIALAB_TPP). Su código se
    /// liga a los estados por MotivoEstadoHistoriaLab_MPP.
    /// </summary>
    public class MotivoHistoriaLab_MPP
    {
        public decimal CODMOTIVOHISTORIALAB { get; set; }
        public string MOTIVOHISTORIALAB { get; set; }
    }
}
