/*
 * Lists kinship values, ids 1 to 14 and then NA with id 21, and resolves an id or a
 * case-insensitive name to the static instance. ListaConyugues and ListaHijos group the spouse and
 * child ids as decimals so callers can test membership without naming each member.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class ParentescoEnum_TO : Enumerador
    {
        public ParentescoEnum_TO(int id, string nombre) : base(id, nombre)
        {
        }

        public static IList<ParentescoEnum_TO> List()
        {
            // Fifteen entries; the lookups only see what is listed here, so a field left out of
            // this array can't be found by FilterById or FilterByName.
            return new ParentescoEnum_TO[] {
                Padre,
                Madre,
                Hijo,
                Hija,
                Esposo,
                Esposa,
                Abuelo,
                Abuela,
                Hermano,
                Hermana,
                Nieto,
                Nieta,
                Sobrino,
                Sobrina,
                NA,

            };
        }

        public static ParentescoEnum_TO FilterByName(string value)
        {
            // Null or blank input matches no entry and makes Single throw.
            var retorno = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static ParentescoEnum_TO FilterById(int value)
        {
            // Ids are not contiguous: values 15 through 20 match nothing and Single throws
            // InvalidOperationException, while 21 returns NA.
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        /// <summary>
        /// Yields 5 and 6 (Esposo, Esposa) as decimal.
        /// </summary>
        public static IList<decimal> ListaConyugues()
        {
            return new decimal[] {
                Esposo.Id,
                Esposa.Id
            };
        }

        /// <summary>
        /// Yields 3 and 4 (Hijo, Hija) as decimal; Nieto, Nieta, Sobrino and Sobrina are not
        /// included.
        /// </summary>
        public static IList<decimal> ListaHijos()
        {
            return new decimal[] {
                Hijo.Id,
                Hija.Id
            };
        }

        public static ParentescoEnum_TO Padre = new ParentescoEnum_TO(1, "Padre");
        public static ParentescoEnum_TO Madre = new ParentescoEnum_TO(2, "Madre");
        public static ParentescoEnum_TO Hijo = new ParentescoEnum_TO(3, "Hijo");
        public static ParentescoEnum_TO Hija = new ParentescoEnum_TO(4, "Hija");
        public static ParentescoEnum_TO Esposo = new ParentescoEnum_TO(5, "Esposo");
        public static ParentescoEnum_TO Esposa = new ParentescoEnum_TO(6, "Esposa");
        public static ParentescoEnum_TO Abuelo = new ParentescoEnum_TO(7, "Abuelo");
        public static ParentescoEnum_TO Abuela = new ParentescoEnum_TO(8, "Abuela");
        public static ParentescoEnum_TO Hermano = new ParentescoEnum_TO(9, "Hermano");
        public static ParentescoEnum_TO Hermana = new ParentescoEnum_TO(10, "Hermana");
        public static ParentescoEnum_TO Nieto = new ParentescoEnum_TO(11, "Nieto");
        public static ParentescoEnum_TO Nieta = new ParentescoEnum_TO(12, "Nieta");
        public static ParentescoEnum_TO Sobrino = new ParentescoEnum_TO(13, "Sobrino");
        public static ParentescoEnum_TO Sobrina = new ParentescoEnum_TO(14, "Sobrina");
        public static ParentescoEnum_TO NA = new ParentescoEnum_TO(21, "NA");
    }
}
