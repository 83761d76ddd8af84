/*
 * Conciliation assignments 1 to 3, the same numbers as EnumFalloAsignacion.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumConciliacionAsignacion
    {
        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        AprobadorPago = 3
    }
}
