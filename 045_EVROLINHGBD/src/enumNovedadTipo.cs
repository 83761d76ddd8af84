namespace EVROLIN.HG.BD
{
    public enum enumNovedadTipo
    {
        Planta = 1, 
        /// <summary>
        /// The implicit values continue from Planta, Ocasionales 2 through Viaticos 7; 8 and 9 are
        /// unassigned.
        /// </summary>
        Ocasionales, 
        Periodicas, 
        Ausencias, 
        Vacaciones, 
        IntegracionDUE, 
        Viaticos,
        Donacion = 10,
        InformacionBancaria = 11,
        Fondos = 12,
        ValidacionPlanta = 13,
        PlantaPensionados= 14,
        ActivacionSuspensionPensionados=15,
        N = 16,
        Otra = 17,
        Depuracion = 18,
        PENSIONADOS = 19,
        FechasNovedades = 20,
        ingresos = 21,
        IngresoNominaPlanta = 22,
        NovedadPension3Suspension = 23
    }
}
