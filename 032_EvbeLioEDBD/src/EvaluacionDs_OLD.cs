/*
 * Declares a class with no fields or behaviour beyond a parameterless constructor that does
 * nothing.
 */
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.BD
{
    public class EvaluacionDs_OLD
    {
        public EvaluacionDs_OLD()
        {
        }
    }
}
