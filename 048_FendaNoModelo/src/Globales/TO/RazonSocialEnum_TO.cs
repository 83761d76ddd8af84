/*
 * Defines a closed set of two company-name values, SIC (1) and Dallara (2), as Enumerador
 * instances, with lookups that turn a stored id or name back into the shared static instance.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.Globales.TO
{
    public class RazonSocialEnum_TO : Enumerador
    {
        public RazonSocialEnum_TO(int id, string nombre) : base(id, nombre)
        {
        }

        public static IList<RazonSocialEnum_TO> List()
        {
            return new RazonSocialEnum_TO[] {
                SIC,
                Dallara
            };
        }

        public static RazonSocialEnum_TO FilterByName(string value)
        {
            // Matching ignores case, so "sic" yields SIC; an unknown or null name leaves Single
            // with no match, and it throws.
            var retorno = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return retorno;
        }
        public static RazonSocialEnum_TO FilterById(int value)
        {
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        public static RazonSocialEnum_TO SIC = new RazonSocialEnum_TO(1, "SIC");
        public static RazonSocialEnum_TO Dallara = new RazonSocialEnum_TO(2, "Dallara");

    }
}
