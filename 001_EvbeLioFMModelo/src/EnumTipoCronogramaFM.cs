namespace EvbeLio.FM.Modelo
{
    public enum EnumTipoCronogramaFM
    {
        /// <summary>
        /// Numbered 1 to 8 without gaps; 0 is not a schedule type.
        /// </summary>
        Cesantias = 1, IntCesantias = 2, Auxilios = 3, Pensionados = 4, OtrosTramites = 5, Bonos = 6, Traslados=7, SancionMora=8,
        // name PagoBonoPrc gives the bond schedules
        PgBono = Bonos
    }
}
