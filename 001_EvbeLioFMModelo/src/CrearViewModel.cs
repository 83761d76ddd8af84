namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Request to create a change request of a type for a person.
    /// </summary>
    public class CrearViewModel
    {
        public decimal CodTipoNovedad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodEntidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal CodProcesoPaso { get; set; }
    }
}
