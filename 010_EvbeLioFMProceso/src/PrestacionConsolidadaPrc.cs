/*
 * Declares an empty internal class with no members or behavior.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.SS.Modelo;

namespace EvbeLio.FM.Proceso
{
    class PrestacionConsolidadaPrc
    {
    }
}
