/*
 * Two death causes, 1 and 2; a zero default names neither.
 */
namespace FendaNo.Modelo.PE.TO
{
    public enum EnumCausaFallecimiento
    {
        MuerteNaturalAccidente = 1,
        AccidenteTrabajoEnfermedadPro = 2
    }
}
