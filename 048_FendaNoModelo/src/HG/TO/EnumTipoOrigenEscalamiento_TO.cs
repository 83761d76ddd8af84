namespace FendaNo.Modelo.HG.TO
{
    /// <summary>
    /// Same codes 1 to 15 as PE.EnumTipoOrigenEscalamiento.
    /// </summary>
    public enum EnumTipoOrigenEscalamiento_TO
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
        NuevaLiquidacion = 15
    }
}
