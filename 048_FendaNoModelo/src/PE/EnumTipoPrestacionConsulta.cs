namespace FendaNo.Modelo.PE
{
    public enum EnumTipoPrestacionConsulta
    {
        Pension = 1,
        Auxilio = 2,
        OtrosTramites = 3,
        /// <summary>
        /// Cesantias is 4 here but 3 in EnumPrestaciones.
        /// </summary>
        Cesantias = 4
    }
}
