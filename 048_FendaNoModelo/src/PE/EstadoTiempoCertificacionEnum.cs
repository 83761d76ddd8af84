/*
 * Defines three time states as Enumerador instances with ids 1, 2 and 3, and offers lookup by name
 * or id plus the ids as a decimal list.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE
{
    public class EstadoTiempoCertificacionEnum : Enumerador
    {

        public EstadoTiempoCertificacionEnum(int id, string nombre) : base(id, nombre)
        {

        }

        public static EstadoTiempoCertificacionEnum EnTerminos =
         new EstadoTiempoCertificacionEnum(1, "EnTerminos");

        public static EstadoTiempoCertificacionEnum PorVencer =
         new EstadoTiempoCertificacionEnum(2, "PorVencer");


        public static EstadoTiempoCertificacionEnum Vencida =
         new EstadoTiempoCertificacionEnum(3, "Vencida");


        /// <summary>
        /// Each call builds a new array of the three instances, so the lookups below always search
        /// exactly these three.
        /// </summary>
        public static IList<EstadoTiempoCertificacionEnum> List() => new[]
        {
            EnTerminos,
            PorVencer,
            Vencida
        };

        /// <summary>
        /// Matches the name ignoring case, so "vencida" returns Vencida; Single throws
        /// InvalidOperationException when no name matches.
        /// </summary>
        public static EstadoTiempoCertificacionEnum FilterByName(string value)
        {
            var status = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return status;
        }

        /// <summary>
        /// Single throws InvalidOperationException for any id other than 1, 2 or 3.
        /// </summary>
        public static EstadoTiempoCertificacionEnum FilterById(int value)
        {
            var status = List().Single(x => x.Id == value);
            return status;
        }

        /// <summary>
        /// Returns the three ids as decimals, 1, 2 and 3, which fit decimal codes such as
        /// CODESTADOTIEMPO.
        /// </summary>
        public static IList<decimal> ListaTerminos() => new[]
        {
            Convert.ToDecimal(EnTerminos.Id),
            Convert.ToDecimal(PorVencer.Id),
            Convert.ToDecimal(Vencida.Id)
        };

    }

}
