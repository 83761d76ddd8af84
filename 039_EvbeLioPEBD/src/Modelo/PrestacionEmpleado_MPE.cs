namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto, PrestacionBD.
    /// </summary>
    public class PrestacionEmpleado_MPE
    {
        public decimal CODEMPLEADO { get; set; }
        public string TIPOPROCESO { get; set; }
    }
}
