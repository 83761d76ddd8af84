namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// This is the only identifier carried. It is decimal, like CodPrestacion in the traslado
    /// models.
    /// </summary>
    public class TramiteManualCargarDocumento_M
    {
        /// <summary>
        /// CODIGO DE LA PRESTACION
        /// </summary>
        public decimal CodPrestacion { get; set; }
    }
}
