/*
 * Bono assignments 1 to 3, with Galbedex taking 3.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumBonoAsignacion
    {
        ValidacionDocumentos = 1,

        Sustanciacion = 2,

        Galbedex = 3
    }
}
