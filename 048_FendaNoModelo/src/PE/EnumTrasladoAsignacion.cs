/*
 * Traslado assignments 1 to 3, the same numbers as EnumBonoAsignacion.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumTrasladoAsignacion
    {
        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        Galbedex = 3
    }
}
