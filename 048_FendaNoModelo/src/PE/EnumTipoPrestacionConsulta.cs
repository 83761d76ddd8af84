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
        Cesantias = 4,
        /// <summary>
        /// One-time registry consultation (PE ExpedienteController); code in no file: the next free number.
        /// </summary>
        UnicaVez = 5,
        /// <summary>
        /// Registry consultation of OT cases (PE PrestacionOTController); code in no file: the next free number.
        /// </summary>
        RegistraduriaOT = 6
    }
}
