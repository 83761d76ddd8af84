/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
namespace FendaNo.Proceso.AH
{
    internal class AliasPrc
    {
        public AliasPrc()
        {
        }
    }
}
