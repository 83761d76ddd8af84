/*
 * Extension that treats a null sequence the same as one with no elements.
 */
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Comun
{
    public static class TypeExtension
    {
        public static bool EsListaVacia<T>(this IEnumerable<T> lista)
        {
            return lista == null || !lista.Any();
        }
    }
}
