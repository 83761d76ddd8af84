/*
 * Defines three phases as Enumerador instances with Ids 1 to 3 and lookups by name or Id over
 * List(); when nothing matches, Single throws.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE
{
    public class FasesEnum : Enumerador
    {
        /// <summary>
        /// These names contain spaces, and the third an accent, so
        /// FilterByName("ValidacionDocumentos") throws. The exact text "validacion de documentos"
        /// is needed, with only letter case free.
        /// </summary>
        public static FasesEnum ValidacionDocumentos = new(1, "Validacion de Documentos");
        public static FasesEnum Sustanciacion = new(2, "Sustanciacion");
        /// <summary>
        /// ValidacionLiquidacionGalbedex (3) is in List(), so FilterById(3) and FilterByName on
        /// its name both return it.
        /// </summary>
        public static FasesEnum ValidacionLiquidacionGalbedex = new(3, "Validacion Liquidación Galbedex");

        public FasesEnum(int id, string nombre) : base(id, nombre)
        {

        }

        public static IList<FasesEnum> List()
        {
            return new[] { ValidacionDocumentos, Sustanciacion, ValidacionLiquidacionGalbedex };
        }

        public static FasesEnum FilterByName(string value)
        {
            var found = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return found;
        }
        public static FasesEnum FilterById(int value)
        {
            var found = List().Single(x => x.Id == value);
            return found;
        }
    }
}
