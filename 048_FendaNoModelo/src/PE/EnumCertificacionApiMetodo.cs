/*
 * Three certification API methods numbered 1 to 3 without gaps.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumCertificacionApiMetodo
    {
        Filtro = 1,
        Detalle = 2,
        SeleccionarDocumentoCertificacion = 3
    }
}
