namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de DOTACIONENTREGA_TPP (PPContexto): la llave que PPContexto configura.
    /// </summary>
    public class DotacionEntrega_MPP
    {
        public decimal CODDOTACIONENTREGA { get; set; }
    }
}
