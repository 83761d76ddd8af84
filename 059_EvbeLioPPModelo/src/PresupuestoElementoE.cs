namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Elemento de dotación dentro de un presupuesto, como lo muestra y lo recibe el API:
    /// EsSeleccionado dice si el elemento pertenece al presupuesto.
    /// </summary>
    public class PresupuestoElementoE
    {
        public bool EsSeleccionado { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
        public string ELEMENTODOTACION { get; set; }
        public decimal CODPRESUPUESTO { get; set; }
        public decimal? VALORUNITARIO { get; set; }
        public decimal? CANTIDAD { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public decimal? CANTIDADENTREGADA { get; set; }
        public decimal? VALORENTREGADO { get; set; }
    }
}
