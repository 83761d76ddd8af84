namespace FendaNo.Modelo.PE
{
    public enum EnumTipoValorCesantia
    {
        /// <summary>
        /// Two value kinds; default 0 matches neither.
        /// </summary>
        Cesantias = 1,
        InteresesCesantias = 2,
        // names under which the TO PrestacionEconomicaPrc sums the paid severance and its interest (the EvbeLio twin reads 1 and 2)
        ValorPagado = Cesantias,
        Intereses = InteresesCesantias
    }
}
