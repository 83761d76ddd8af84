/*
 * Ruling assignments 1 to 3, the same numbers as EnumConciliacionAsignacion.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumFalloAsignacion
    {
        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        AprobadorPago = 3
    }
}
