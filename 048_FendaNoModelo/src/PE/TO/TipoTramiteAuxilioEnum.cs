/*
 * Lists four kinds of trámite, TramiteNormal, Reliquidacion, Ajuste and Fallo, with Ids 1 to 4,
 * and resolves them by name or Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Values built elsewhere through the public constructor are not in List, so FilterByName and
    /// FilterById never return them.
    /// </summary>
    public class TipoTramiteAuxilioEnum : EnumHelper
    {
        public TipoTramiteAuxilioEnum(int id, string nombre)
            : base(id, nombre)
        {
        }

        public static TipoTramiteAuxilioEnum TramiteNormal = new TipoTramiteAuxilioEnum(1, "TramiteNormal");
        public static TipoTramiteAuxilioEnum Reliquidacion = new TipoTramiteAuxilioEnum(2, "Reliquidacion");
        public static TipoTramiteAuxilioEnum Ajuste = new TipoTramiteAuxilioEnum(3, "Ajuste");
        public static TipoTramiteAuxilioEnum Fallo = new TipoTramiteAuxilioEnum(4, "Fallo");

        public static IList<TipoTramiteAuxilioEnum> List()
        {
            return new[]
            {
                TramiteNormal, Reliquidacion, Ajuste, Fallo
            };
        }

        public static TipoTramiteAuxilioEnum FilterByName(string value)
        {
            var roles = List().Single(x =>
                string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));

            return roles;
        }

        /// <summary>
        /// FilterById(0), or any Id above 4, throws because Single needs exactly one match.
        /// </summary>
        public static TipoTramiteAuxilioEnum FilterById(int value)
        {
            var roles = List().Single(x => x.Id == value);

            return roles;
        }
    }
}
