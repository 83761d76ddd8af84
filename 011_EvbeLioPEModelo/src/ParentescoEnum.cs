/*
 * Holds a fixed set of fifteen kinship values, looked up by name or id, plus two helper lists that
 * give selected ids as decimals. List rebuilds an array from the static instances on each call.
 * Both lookups use Single, so a value not in that array throws InvalidOperationException.
 */
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace EvbeLio.PE.Modelo
{
    public class ParentescoEnum : EnumHelper
    {
        public ParentescoEnum(int id, string nombre) : base(id, nombre)
        {
        }
        public static IList<ParentescoEnum> List()
        {
            return new[]
            {
                Padre, Madre,Hijo,Hija,Esposo,Esposa, Abuelo,Abuela, Hermano,Hermana,Nieto,Nieta,Sobrino,Sobrina, NA
            };
        }

        public static ParentescoEnum FilterByName(string value)
        {
            // Case is ignored, so "na" finds the instance with id 21 and "HIJA" finds id 4.
            var retorno = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static ParentescoEnum FilterById(int value)
        {
            // Ids run from 1 to 14 and then jump to 21 for NA. FilterById(15) through
            // FilterById(20) therefore throw, just as 0 or 22 do.
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        public static IList<decimal> ListaConyugues()
        {
            // Returns 5 and 6, the ids of Esposo and Esposa, cast to decimal.
            return new[] { (decimal)Esposo.Id, (decimal) Esposa.Id };
        }

        public static IList<decimal> ListaHijos()
        {
            // Returns 3 and 4, Hijo and Hija, as decimal. Nieto and Nieta (11 and 12) are not
            // included.
            return new[] { (decimal)Hijo.Id, (decimal)Hija.Id };
        }

        #region Instances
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
        public static ParentescoEnum NA = new ParentescoEnum(21, "NA");
        #endregion
    }
}
