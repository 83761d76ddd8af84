namespace EVROLIN.NTS.MD
{
    /// <summary>
    /// Un ítem de la lista de chequeo de una nota (USUARIONOTALISTA_TH); CODNOTALISTA 0 es un ítem nuevo.
    /// </summary>
    public class NotaListaMD
    {
        public long CODNOTALISTA { get; set; }
        public decimal CODNOTA { get; set; }
    }
}
