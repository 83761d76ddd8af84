/*
 * Holds six states, from En Proceso to Revocado, as Enumerador instances with ids 1 to 6, and
 * resolves them by name or id by searching List() with Single, which throws when no instance
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Comun.Enums;

namespace  FendaNo.Comun.Enums
{
    public class EstadoPAsoEnum : Enumerador
    {
        public EstadoPAsoEnum(int id, string nombre) : base(id, nombre)
        {
        }

        /// <summary>
        /// Only these four are searched, so FromValue(5) or FromValue(6) matches nothing and
        /// throws.
        /// </summary>
        public static IEnumerable<EstadoPAsoEnum> List() => new[] { EnProceso, Resuelto, Devuelto, Rechazado };

        public static EstadoPAsoEnum FromString(string roleString)
        {
            // Ordinal and case-insensitive: "en proceso" returns EnProceso.
            return List().Single(r => string.Equals(r.Nombre, roleString, StringComparison.OrdinalIgnoreCase));
        }

        public static EstadoPAsoEnum FromValue(int value)
        {
            return List().Single(r => r.Id == value);
        }
        public static EstadoPAsoEnum EnProceso = new EstadoPAsoEnum(1, "En Proceso");
        public static EstadoPAsoEnum Resuelto = new EstadoPAsoEnum(2, "Resuelto");
        public static EstadoPAsoEnum Devuelto = new EstadoPAsoEnum(3, "Devuelto");
        public static EstadoPAsoEnum Rechazado = new EstadoPAsoEnum(4, "Rechazado");
        public static EstadoPAsoEnum Finalizado = new EstadoPAsoEnum(5, "Finalizado");
        public static EstadoPAsoEnum Revocado = new EstadoPAsoEnum(6, "Revocado");
    }
}
