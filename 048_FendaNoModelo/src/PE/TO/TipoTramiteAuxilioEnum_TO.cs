/*
 * Defines the four procedure types, ids 1 to 4, as fixed Enumerador instances with lookups by name
 * or id over List.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class TipoTramiteAuxilioEnum_TO : Enumerador
    {
        public static TipoTramiteAuxilioEnum_TO TramiteNormal = new TipoTramiteAuxilioEnum_TO(1, "TramiteNormal");
        public static TipoTramiteAuxilioEnum_TO Reliquidacion = new TipoTramiteAuxilioEnum_TO(2, "Reliquidacion");
        public static TipoTramiteAuxilioEnum_TO Ajuste = new TipoTramiteAuxilioEnum_TO(3, "Ajuste");
        public static TipoTramiteAuxilioEnum_TO Fallo = new TipoTramiteAuxilioEnum_TO(4, "Fallo");

        /// <summary>
        /// Passes id and name to Enumerador; unlike the benefit type enumeration, there is no
        /// parent id.
        /// </summary>
        public TipoTramiteAuxilioEnum_TO(int id, string nombre) : base(id, nombre)
        {
        }

        /// <summary>
        /// Builds a new array on each call in declaration order, so callers cannot change the
        /// shared set of types through it.
        /// </summary>
        public static IList<TipoTramiteAuxilioEnum_TO> List()
        {
            return new[]
            {
                TramiteNormal,
                Reliquidacion,
                Ajuste,
                Fallo
            };
        }

        /// <summary>
        /// Matches Nombre ignoring case, so "ajuste" returns Ajuste; an unknown name makes Single
        /// throw InvalidOperationException.
        /// </summary>
        public static TipoTramiteAuxilioEnum_TO FilterByName(string value)
        {
            var result = List().Single(x => string.Equals(x.Nombre, value,
                                 StringComparison.OrdinalIgnoreCase));
            return result;
        }

        /// <summary>
        /// FilterById(4) returns Fallo; any id outside 1 to 4 makes Single throw
        /// InvalidOperationException.
        /// </summary>
        public static TipoTramiteAuxilioEnum_TO FilterById(int value)
        {
            var result = List().Single(x => x.Id == value);
            return result;
        }
    }
}
