/*
 * Names share values: E01 and E04 are both 0, E02 and E05 both 1, E03 and EOS both 2. Turning a
 * number back into a name cannot tell them apart.
 */
namespace EvbeLio.FM.Modelo
{
    public enum NovedadesAnexo2
    {
        E01 = 0,
        E02 = 1,
        E03 = 2,
        E04 = 0,
        E05 = 1,
        EOS = 2,
    }
}
