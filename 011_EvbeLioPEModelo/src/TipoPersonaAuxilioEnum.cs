/*
 * Holds two person types, Natural with id 1 and Juridica with id 2, looked up by name (ignoring
 * case) or by id.
 */
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace EvbeLio.PE.Modelo
{
    public class TipoPersonaAuxilioEnum : EnumHelper
    {
        public TipoPersonaAuxilioEnum(int id, string nombre) : base(id, nombre)
        {
        }
        public static IList<TipoPersonaAuxilioEnum> List()
        {
            return new[]
            {
                Natural, Juridica
            };
        }

        public static TipoPersonaAuxilioEnum FilterByName(string value)
        {
            // A null value matches neither name, because string.Equals is false when only one side
            // is null. So null throws, the same as an unknown name.
            var retorno = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static TipoPersonaAuxilioEnum FilterById(int value)
        {
            // Single runs over a two-element list, so any id other than 1 or 2, including 0,
            // throws InvalidOperationException.
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        #region Instances
        public static TipoPersonaAuxilioEnum Natural = new TipoPersonaAuxilioEnum(1, "Natural");
        public static TipoPersonaAuxilioEnum Juridica = new TipoPersonaAuxilioEnum(2, "Juridica");
        #endregion
    }
}
