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
        // 055 (PP, VinculacionDetFltUC): the pay-system cut-off schedule; code not shown by any file (017 gives 18 and 19 to Depuracion and PENSIONADOS)
        HumanoPagos = 20,
        // 017's EmpleadoPrc group
        FechasNovedades = 21,
        ingresos = 22,
        IngresoNominaPlanta = 23,
        NovedadPension3Suspension = 24
    }
}
