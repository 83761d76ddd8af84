/*
 * Coordinating roles take 101 and 102, set apart from steps 1 to 3.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumAuxilioAsignacion
    {
        GestionarAuxilios = 101,

        CoordinarAuxilios = 102,

        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        ValidacionLiquidacion = 3
    }
}
