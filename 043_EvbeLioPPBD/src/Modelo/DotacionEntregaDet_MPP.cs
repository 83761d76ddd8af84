namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de DOTACIONENTREGADET_TPP (PPContexto): la llave de tres partes que PPContexto configura.
    /// </summary>
    public class DotacionEntregaDet_MPP
    {
        public decimal CODDOTACIONENTREGA { get; set; }
        public decimal CODELEMENTODOTACION { get; set; }
        public decimal NUMVINCULACION { get; set; }
    }
}
