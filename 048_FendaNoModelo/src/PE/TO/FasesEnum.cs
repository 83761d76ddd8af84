/*
 * Holds the three phases as static instances with Ids 1 to 3, listed by List and looked up with
 * Single, which throws when no phase or more than one matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Helper de la Fase
    /// </summary>
    public class FasesEnum : EnumHelper
    {
        public FasesEnum(int id, string nombre)
            : base(id, nombre)
        {
        }

        public static FasesEnum ValidacionDocumentos = new FasesEnum(1, "Validacion de Documentos");
        public static FasesEnum Sustanciacion = new FasesEnum(2, "Sustanciacion");
        public static FasesEnum ValidacionLiquidacionGalbedex = new FasesEnum(3, "Validacion Liquidación Galbedex");
        public static IList<FasesEnum> List()
        {
            return new[]
            {
              ValidacionDocumentos, Sustanciacion, ValidacionLiquidacionGalbedex,
            };
        }

        /// <summary>
        /// Names here contain spaces and an accent, so the value must be the full text, such as
        /// "Validacion de Documentos"; only letter case is ignored.
        /// </summary>
        public static FasesEnum FilterByName(string value)
        {
            var roles = List().Single(x =>
                string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));

            return roles;
        }

        public static FasesEnum FilterById(int value)
        {
            var roles = List().Single(x => x.Id == value);

            return roles;
        }
    }
}
