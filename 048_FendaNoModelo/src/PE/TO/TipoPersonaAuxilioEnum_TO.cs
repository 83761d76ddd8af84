/*
 * Defines the two person types, Natural (1) and Juridica (2), and resolves either an id or a
 * case-insensitive name to the shared static instance.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class TipoPersonaAuxilioEnum_TO : Enumerador
    {
        public TipoPersonaAuxilioEnum_TO(int id, string nombre) : base(id, nombre)
        {
        }

        public static IList<TipoPersonaAuxilioEnum_TO> List()
        {
            return new TipoPersonaAuxilioEnum_TO[] {
                Natural,
                Juridica
            };
        }

        public static TipoPersonaAuxilioEnum_TO FilterByName(string value)
        {
            // Only case is ignored, so "Jurídica" with an accent does not find Juridica, and
            // Single throws on that or any other unknown name.
            var retorno = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static TipoPersonaAuxilioEnum_TO FilterById(int value)
        {
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        public static TipoPersonaAuxilioEnum_TO Natural = new TipoPersonaAuxilioEnum_TO(1, "Natural");
        public static TipoPersonaAuxilioEnum_TO Juridica = new TipoPersonaAuxilioEnum_TO(2, "Juridica");

    }
}
