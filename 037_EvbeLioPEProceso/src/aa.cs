namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Elemento con su orden, como lo arma SolicitudPrestacionPensionPrc para ordenar los beneficiarios por parentesco.
    /// </summary>
    public class aa<TItem, TOrden>
    {
        public aa(TItem item, TOrden orden)
        {
            this.item = item;
            this.orden = orden;
        }

        public TItem item { get; }
        public TOrden orden { get; }
    }
}
