namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Decimal code and name pair for one TIPODISCAPACIDAD; data only.
    /// </summary>
    public class TipoDiscapacidad_MPP
    {
        public decimal CODTIPODISCAPACIDAD { get; set; }
        public string TIPODISCAPACIDAD { get; set; }
    }
}
