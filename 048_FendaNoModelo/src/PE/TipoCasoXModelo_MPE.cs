namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Decimal CODTIPOCASO and name, with a decimal MODELO value.
    /// </summary>
    public class TipoCasoXModelo_MPE
    {
        public decimal CODTIPOCASO { get; set; }
        public string TIPOCASO { get; set; }
        public decimal MODELO { get; set; }
    }
}
