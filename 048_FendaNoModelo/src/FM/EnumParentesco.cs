/*
 * Eight kinship codes numbered 1 to 8 without gaps; a default zero matches none of them.
 */
namespace FendaNo.Modelo.FM
{
    public enum EnumParentesco
    {
        ConyugeCompañero = 1,
        HijoDocente = 2,
        HijoConyuge = 3,
        HijoAdoptivo = 4,
        HijoDiscapacitado = 5,
        Nietomenorigual30dias = 6,
        PadreMadre = 7,
        Otro = 8
    }

}
