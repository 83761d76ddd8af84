namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de ELEMENTODOTACION_TPP (PPContexto): la llave que PPContexto configura.
    /// </summary>
    public class ElementoDotacion_MPP
    {
        public decimal CODELEMENTODOTACION { get; set; }
    }
}
