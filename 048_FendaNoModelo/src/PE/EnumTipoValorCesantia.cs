namespace FendaNo.Modelo.PE
{
    public enum EnumTipoValorCesantia
    {
        /// <summary>
        /// Two value kinds; default 0 matches neither.
        /// </summary>
        Cesantias = 1,
        InteresesCesantias = 2
    }
}
