namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Días que un tramo de fondo privado de la pensión comparte con otro y se le dividen, acumulados por tramo.
    /// </summary>
    public class HistoriaDiasDivididos_M
    {
        public decimal CodPensionFondoPrivado { get; set; }
        public int DiasDivididos { get; set; }
    }
}
