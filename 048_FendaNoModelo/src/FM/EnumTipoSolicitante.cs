/*
 * A single applicant kind, Docente, at 1; every other number is unnamed.
 */
namespace FendaNo.Modelo.FM
{
    public enum EnumTipoSolicitante
    {
        Docente = 1
    }
}
