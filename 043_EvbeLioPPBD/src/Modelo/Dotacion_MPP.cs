namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de DOTACION_TPP (PPContexto): la llave que PPContexto configura.
    /// </summary>
    public class Dotacion_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
    }
}
