namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Una empresa (seccional) de EMPRESA_TPP.
    /// </summary>
    public class Empresa_M
    {
        public decimal CODEMPRESA { get; set; }

        public string EMPRESA { get; set; }
    }
}
