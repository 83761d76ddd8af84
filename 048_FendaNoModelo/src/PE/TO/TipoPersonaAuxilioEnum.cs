/*
 * Defines the two person types, Natural with Id 1 and Juridica with Id 2, as static instances and
 * looks them up by case-insensitive name or by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Helper de Tipo persona
    /// </summary>
    public class TipoPersonaAuxilioEnum : EnumHelper
    {
        public TipoPersonaAuxilioEnum(int id, string nombre)
            : base(id, nombre)
        {
        }


        public static TipoPersonaAuxilioEnum Natural = new TipoPersonaAuxilioEnum(1, "Natural");
        public static TipoPersonaAuxilioEnum Juridica = new TipoPersonaAuxilioEnum(2, "Juridica");

        public static IList<TipoPersonaAuxilioEnum> List()
        {
            return new[]
            {
                Natural, Juridica
            };
        }

        /// <summary>
        /// A name other than "natural" or "juridica" in any letter case, including null or an
        /// accented "jurídica", makes Single throw InvalidOperationException.
        /// </summary>
        public static TipoPersonaAuxilioEnum FilterByName(string value)
        {
            var roles = List().Single(x =>
                string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));

            return roles;
        }

        public static TipoPersonaAuxilioEnum FilterById(int value)
        {
            var roles = List().Single(x => x.Id == value);

            return roles;
        }
    }
}
