/*
 * Declares an empty class in this namespace with no members.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadCotizante_M
    {
    }
}
