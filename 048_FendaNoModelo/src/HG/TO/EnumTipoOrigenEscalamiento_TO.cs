/*
 * Codes where an escalation comes from, 1 to 20 without gaps, then adds thirteen alias names that
 * reuse those numbers, with the same values as PE's EnumTipoOrigenEscalamiento. An alias and its
 * target are one constant, so comparisons treat them as equal, and a switch cannot list both as
 * separate cases. ToString or Enum.GetName on a shared value may return either name, so text
 * lookups must not depend on which name comes back.
 */
namespace FendaNo.Modelo.HG.TO
{
    /// <summary>
    /// Same codes 1 to 20 as PE.EnumTipoOrigenEscalamiento.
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
        NuevaLiquidacion = 15,
        AutoPensionados = 16,
        Vinculaciondelaplanta = 17,
        Pensiones = 18,
        Certificacion_Laboral_DatosDocentes = 19,
        /// <summary>
        /// Code 20 ends the primary run; the aliases below add no new values, so there are still
        /// twenty distinct numbers.
        /// </summary>
        DeclaracionesG = 20,

        // The same origins under the names that other modules use; ReferenciaX's TipoOrigen tells which.
        Certificacion_Ordenes_Pago = Certificacion,
        Certificados = Certificacion,
        Prestaciones = Prestacion,
        Certificacion_Laboral_Vinculacion = Vinculacion,
        Vinculaciones = Vinculacion,
        Certificacion_Laboral_Empleado = Empleado,
        DatosBasicos = Empleado,
        Certificacion_Laboral_VinculacionDetalle = VinculacionDet,
        DeclaracionesGDet = VinculacionDet,
        Certificacion_Laboral_Ausencia = Ausencia,
        Ausencias = Ausencia,
        Fallos = Fallo,
        Conciliaciones = Conciliacion
    }
}
