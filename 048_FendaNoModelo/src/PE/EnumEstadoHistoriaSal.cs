/*
 * Salary history states run 1 to 8 with no gaps; a zero, unset value matches none of them.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoHistoriaSal
    {
        Generado = 1,
        Aprobado = 2,
        Aprobado_Final = 3,
        Solicitud_Revision_Externa = 4,
        Devuelto_Revision_Externa = 5,
        Modificado = 6,
        Inconsistencias = 7,
        RespuestaInconsistencias = 8
    }
}
