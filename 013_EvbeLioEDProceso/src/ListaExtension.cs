/*
 * List extension that treats a null list the same as one with no elements.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Proceso
{
    public static class ListaExtension
    {
        public static bool EstaVacia<T>(this List<T> lista)
        {
            return lista == null || lista.Count == 0;
        }
    }
}
