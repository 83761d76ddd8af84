namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Schedule kinds 1 to 8 with no gaps; 0 is unnamed.
    /// </summary>
    public enum EnumTipoCronograma
    {
        Prestaciones = 1,
        InteresesCesantias = 2,
        Auxilios = 3,
        Pensionados = 4,
        OtrosTramites = 5,
        Bonos = 6,
        Traslados = 7,
        SancionMora = 8
    }
}
