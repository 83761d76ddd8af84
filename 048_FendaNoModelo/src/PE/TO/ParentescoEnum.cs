/*
 * Lists fifteen kinship values as static instances, with Ids 1 to 14 plus NA at 21. List returns
 * all of them in a new array, and FilterByName and FilterById pick one with Single. Two helpers
 * hand out fixed groups of Ids as decimals, one for spouses and one for children, so callers can
 * test codes held as decimal.
 */
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Helper de Parentesco
    /// </summary>
    public class ParentescoEnum : EnumHelper
    {
        public ParentescoEnum(int id, string nombre)
            : base(id, nombre)
        {

        }

        public static ParentescoEnum Padre = new ParentescoEnum(1, "Padre");
        public static ParentescoEnum Madre = new ParentescoEnum(2, "Madre");
        public static ParentescoEnum Hijo = new ParentescoEnum(3, "Hijo");
        public static ParentescoEnum Hija = new ParentescoEnum(4, "Hija");
        public static ParentescoEnum Esposo = new ParentescoEnum(5, "Esposo");
        public static ParentescoEnum Esposa = new ParentescoEnum(6, "Esposa");
        public static ParentescoEnum Abuelo = new ParentescoEnum(7, "Abuelo");
        public static ParentescoEnum Abuela = new ParentescoEnum(8, "Abuela");
        public static ParentescoEnum Hermano = new ParentescoEnum(9, "Hermano");
        public static ParentescoEnum Hermana = new ParentescoEnum(10, "Hermana");
        public static ParentescoEnum Nieto = new ParentescoEnum(11, "Nieto");
        public static ParentescoEnum Nieta = new ParentescoEnum(12, "Nieta");
        public static ParentescoEnum Sobrino = new ParentescoEnum(13, "Sobrino");
        public static ParentescoEnum Sobrina = new ParentescoEnum(14, "Sobrina");
        /// <summary>
        /// NA sits at 21, so Ids 15 to 20 belong to no value and FilterById throws for them.
        /// </summary>
        public static ParentescoEnum NA = new ParentescoEnum(21, "NA");

        public static IList<ParentescoEnum> List()
        {
            return new[]
            {
                Padre, Madre, Hijo, Hija, Esposo, Esposa, Abuelo, Abuela, Hermano, Hermana, Nieto, Nieta, Sobrino,
                Sobrina, NA,
            };
        }

        public static ParentescoEnum FilterByName(string value)
        {
            // Single throws when value is null, unknown or matched by more than one Nombre; the
            // match ignores case only.
            var roles = List().Single(x =>
                string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));

            return roles;
        }

        public static ParentescoEnum FilterById(int value)
        {
            var roles = List().Single(x => x.Id == value);

            return roles;
        }

        /// <summary>
        /// Returns a new list holding 5 and 6 (Esposo, Esposa) as decimals.
        /// </summary>
        public static IList<decimal> ListaConyugues()
        {
            var listaConyugues = new List<decimal>    {(decimal)ParentescoEnum.Esposo.Id,
                (decimal)ParentescoEnum.Esposa.Id
            };

            return listaConyugues;
        }

        /// <summary>
        /// Returns a new list holding 3 and 4 (Hijo, Hija); Nieto and Nieta are not included.
        /// </summary>
        public static IList<decimal> ListaHijos()
        {
            var listaHijos = new List<decimal>    {(decimal)ParentescoEnum.Hijo.Id,
                (decimal)ParentescoEnum.Hija.Id
            };
            return listaHijos;
        }
    }
}
