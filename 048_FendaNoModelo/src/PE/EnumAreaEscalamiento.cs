/*
 * Numbers the fourteen escalation areas 1 to 14 without gaps and gives each a Description
 * attribute from System.ComponentModel holding its display text, which is read through reflection
 * rather than taken from the member name. Codes and texts equal HG.TO's EnumAreaEscalamiento_TO
 * one for one, so an integer cast carries an area across unchanged.
 */
using System.ComponentModel;

namespace FendaNo.Modelo.PE
{
    public enum EnumAreaEscalamiento
    {
        /// <remarks>
        /// Valor para cambios en la temporalidad del area #0004
        /// </remarks>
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

        /// <summary>
        /// Last code, 14; with no gaps, any number below 1 or above 14 casts to an unnamed value.
        /// </summary>
        [Description("Platan Personal (Origen Vinculacion)")]
        PPOrigenVinculacion = 14
    }
}
