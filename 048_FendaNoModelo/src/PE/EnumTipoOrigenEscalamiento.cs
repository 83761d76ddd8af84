namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Same codes as HG.TO.EnumTipoOrigenEscalamiento_TO; keep both in step.
    /// </summary>
    public enum EnumTipoOrigenEscalamiento
    {
        Certificacion = 1,
        Prestacion = 2,
        Nomina = 3,
        Vinculacion = 4,
        Empleado = 5,
        VinculacionDet = 6,
        Ausencia = 7,
        OrigenVinculacion = 8,
        Fallo = 9,
        Conciliacion = 10,
        HistoriaAcademica = 11,
        NovedadRetiro = 12,
        NuevaVinculacion = 13,
        NuevoNombramiento = 14,
        NuevaLiquidacion = 15,
        AutoPensionados = 16,
        Vinculaciondelaplanta = 17,
        Pensiones = 18
    }
}
