namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Code and display text of an instance type.
    /// </summary>
    public class TipoInstanciaOT_MPE
    {
        public decimal CODTIPOINSTANCIA { get; set; }
        public string TIPOINSTANCIA { get; set; }
    }
}
