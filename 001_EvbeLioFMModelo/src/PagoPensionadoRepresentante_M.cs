namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// The representative who collects a pension payment (PENSIONADOREPRESENTANTE_TPP): the document and name that the
    /// payment report uses in place of the pensioner's.
    /// </summary>
    public class PagoPensionadoRepresentante_M
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NombreCompleto { get; set; }
    }
}
