namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Enlace entre motivo y estado de historia laboral (MOTIVOESTADOHISTORIALAB_TPP): cada par aparece una vez.
    /// </summary>
    public class MotivoEstadoHistoriaLab_MPP
    {
        public decimal CODMOTIVOHISTORIALAB { get; set; }
        public decimal CODESTADOHISTORIALAB { get; set; }
    }
}
