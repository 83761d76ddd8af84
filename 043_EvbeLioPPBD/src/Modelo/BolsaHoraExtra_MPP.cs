namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de TIPOBOLSAHORAEXTRA_TPP (BDContextDistribucionBolsaHoraExtra), llave CODTIPOHORA, con los campos que DistribucionBolsaHoraExtraBD lee.
    /// </summary>
    public class TipoBolsaHoraExtra_MPP
    {
        public decimal CODTIPOHORA { get; set; }
        public string TIPOHORA { get; set; }
        public decimal OPCIONES { get; set; }
    }

    /// <summary>
    /// Fila de SUBTIPOBOLSAHORAEXTRA_TPP (BDContextDistribucionBolsaHoraExtra), llave CODTIPOHORA y CODSUBTIPOHORA, con lo que leen sus llamadores.
    /// </summary>
    public class SubTipoBolsaHoraExtra_MPP
    {
        public decimal CODTIPOHORA { get; set; }
        public decimal CODSUBTIPOHORA { get; set; }
        public string SUBTIPOHORA { get; set; }
    }
}
