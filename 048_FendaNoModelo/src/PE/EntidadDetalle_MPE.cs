namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Detalle de una entidad (persona) por componente; el componente 88 es la pensión.
    /// </summary>
    public class EntidadDetalle_MPE
    {
        public decimal CODENTIDADDETALLE { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal? CODCOMPONENTE { get; set; }
    }
}
