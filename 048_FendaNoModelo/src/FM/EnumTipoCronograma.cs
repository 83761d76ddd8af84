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
        SancionMora = 8,
        // other names of 1, 4 and 5 read by 002 FM/ReprocesoPrc (its Cesantias branch pays through PAGOPRESTACION_TFM with
        // the "Prestaciones" concept, PensionJuridica takes the "Nomina de Pensionados" one, OtrosTraminte the "Otros Tramites" one)
        Cesantias = Prestaciones,
        PensionJuridica = Pensionados,
        OtrosTraminte = OtrosTramites
    }
}
