namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// One pension payment of a schedule to report (CronogramaPensionadoBD.CargarParaPagoLista): the settled pension,
    /// its payee and bank account, the net value, and the representative who collects it, if any.
    /// </summary>
    public class PagoPensionado_M
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string CodNomina { get; set; }
        public decimal CodProceso { get; set; }
        public decimal Valor { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public decimal? CodBanco { get; set; }
        public decimal? CodBancoSucursal { get; set; }
        public string CodTipoCuenta { get; set; }
        public string NumCuenta { get; set; }
        public PagoPensionadoRepresentante_M PensionadoRepresentante { get; set; }
    }
}
