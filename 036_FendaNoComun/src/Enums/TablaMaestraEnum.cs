/*
 * Holds seven master-table codes such as CODBANCO as Enumerador instances with ids 1 to 7, and
 * resolves them through List() with Single, which throws when no entry matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Comun.Enums;

namespace  FendaNo.Comun.Enums
{
    public class TablaMaestraEnum : Enumerador
    {
        public TablaMaestraEnum(int id, string nombre) : base(id, nombre)
        {
        }

        /// <summary>
        /// Lists all seven instances in id order, so both lookups can reach every one of them.
        /// </summary>
        public static IEnumerable<TablaMaestraEnum> List() => new[] { Banco_MFM, Rol_MH, Terceros_MFM, Factor_MFM, Alerta_MFM, PagoPrestacion_MFM, Buscar_MH};

        /// <summary>
        /// Matches the Nombre codes, not the field names: FromString("codbanco") returns Banco_MFM,
        /// while "Banco_MFM" throws.
        /// </summary>
        public static TablaMaestraEnum FromString(string roleString)
        {
            return List().Single(r => string.Equals(r.Nombre, roleString, StringComparison.OrdinalIgnoreCase));
        }

        public static TablaMaestraEnum FromValue(int value)
        {
            // FromValue(7) returns Buscar_MH, and any id outside 1 to 7 throws.
            return List().Single(r => r.Id == value);
        }
        public static TablaMaestraEnum Banco_MFM = new TablaMaestraEnum(1, "CODBANCO");
        public static TablaMaestraEnum Rol_MH = new TablaMaestraEnum(2, "ROL");
        public static TablaMaestraEnum Terceros_MFM = new TablaMaestraEnum(3, "CODTERCERO");
        public static TablaMaestraEnum Factor_MFM = new TablaMaestraEnum(4, "CODFACTOR");
        public static TablaMaestraEnum Alerta_MFM = new TablaMaestraEnum(5, "CODALERTA");
        public static TablaMaestraEnum PagoPrestacion_MFM = new TablaMaestraEnum(6, "CODPRESTACIONECONOMICA");
        public static TablaMaestraEnum Buscar_MH = new TablaMaestraEnum(7, "CODBUSCAR");
    }
}
