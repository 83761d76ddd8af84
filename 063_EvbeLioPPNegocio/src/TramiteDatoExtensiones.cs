using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvbeLio.PE.Entidades;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Lectura de los datos de un trámite (TramiteDato guarda el valor siempre como texto).
    /// </summary>
    public static class TramiteDatoExtensiones
    {
        /// <summary>
        /// El valor del dato convertido al tipo que nombra su Tipo (texto si no nombra ninguno);
        /// null si falta y no es obligatorio.
        /// </summary>
        public static object ObtenerValor(this List<TramiteDato> datos, string nombre, bool obligatorio)
        {
            TramiteDato dato = Buscar(datos, nombre, obligatorio);
            if (dato == null)
                return null;
            Type tipo = string.IsNullOrEmpty(dato.Tipo) ? typeof(string)
                : Type.GetType(dato.Tipo, false, true) ?? Type.GetType("System." + dato.Tipo, false, true) ?? typeof(string);
            return Convert.ChangeType(dato.Valor, tipo, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// El valor del dato convertido a T; default(T) si falta y no es obligatorio.
        /// </summary>
        public static T ObtenerValor<T>(this List<TramiteDato> datos, string nombre, bool obligatorio)
        {
            TramiteDato dato = Buscar(datos, nombre, obligatorio);
            if (dato == null)
                return default(T);
            return (T)Convert.ChangeType(dato.Valor, typeof(T), CultureInfo.InvariantCulture);
        }

        private static TramiteDato Buscar(List<TramiteDato> datos, string nombre, bool obligatorio)
        {
            TramiteDato dato = datos?.FirstOrDefault(x => x.Nombre == nombre);
            if (dato == null && obligatorio)
                throw new ApplicationException($"El dato \"{nombre}\" no está en el trámite.");
            return dato;
        }
    }
}
