namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Prestación económica y la entidad a la que pertenece.
    /// </summary>
    public class PrestacionEntidad_M
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodEntidad { get; set; }
    }
}
