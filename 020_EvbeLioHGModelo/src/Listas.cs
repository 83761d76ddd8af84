/*
 * Declares two enums, the states an escalation goes through and the areas it can be routed to. In
 * EnumAreaEscalamiento, members with a Description attribute carry display text, and the rest have
 * only their member name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EvbeLio.HG.Modelo
{
    public enum EnumEstadoEscalamiento
    { 
        /// <summary>
        /// The numbers are explicit, so casting an int maps 1 to Solicitado and 5 to Devuelto, and
        /// an int with no member, such as 9, still casts without error.
        /// </summary>
        Solicitado=1,
        EnProceso=2,
        Rechazado=3,
        Completado=4,
        Devuelto=5,
        // 055 EscalamientoController: "Solicitud" is the move to Solicitado; Nuevo (saved, not yet requested) has no code in any file: next free number
        Solicitud=Solicitado,
        Nuevo=6
    }

    public enum EnumAreaEscalamiento
    {
        /// <summary>
        /// The members are declared out of numeric order: 23 and 24 come first, then 1 to 22, and
        /// each value is used once. Enum.GetValues returns them sorted by value, so Vinculacion
        /// comes last.
        /// </summary>
        SubsidioFamiliar = 23,
        Vinculacion = 24,
        [Description("Prestaciones Economicas")]
        PrestacionesEconomicas = 1,
        [Description("Planta Personal (Detalle Vinculacion)")]
        PPDetalleVinculacion = 2,
        [Description("Platan Personal (Datos Basicos)")]
        PPDatosBasicos = 3,
        [Description("Platan Personal (Vinculacion)")]
        PPVinculacion = 4,
        [Description("Humano Línea")]
        HumanoEL = 5,
        [Description("GALBEDEX/Nómina")]
        GalbedexNomina = 6,
        [Description("Humano Web SED/Intereses a las Cesantías")]
        SEDInteresesCesantias = 7,
        [Description("Humano Web GALBEDEX/Contabilidad")]
        GalbedexContabilidad = 8,        
        [Description("Humano Web GALBEDEX/Jurídica")]
        GalbedexJuridica = 9,        
        [Description("Humano WEB SED/Dirección Prestaciones Económicas")]
        SEDDireccionPE = 10,
        [Description("Humano Galbedex/Afiliaciones")]
        GalbedexAfiliaciones = 11,
        [Description("Salud y Seguridad / Ausencias")]
        SSAusencias = 12,
        [Description("SED/Planta y Personal")]
        SEDPlantaPersonal = 13,
        [Description("Platan Personal (Origen Vinculacion)")]
        PPOrigenVinculacion = 14,
        /// <summary>
        /// From here to the end no member has a Description attribute, so any display that reads it
        /// has to fall back to the member name.
        /// </summary>
        Personal = 15,
        Pensionados = 16,
        PlantaPersonal = 17,
        PlantaPersonaldireccionpp = 18,
        PantallaNomina = 19,
        PantallaPensiones = 20,
        Reclutamiento = 21,
        Compensacion = 22,
    }   

}
