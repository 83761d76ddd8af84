namespace EvbeLio.SS.Modelo
{
    /// <summary>
    /// CODALTERNO is decimal here but text in Empleado_MSS.
    /// </summary>
    public class Ciudad_MTH
    {
        public decimal CODCIUDAD { get; set; }
        public decimal CODDEPARTAMENTO { get; set; }
        public decimal CODPAIS { get; set; }
        public string CIUDAD { get; set; }
        public decimal CODALTERNO { get; set; }
    }
}
