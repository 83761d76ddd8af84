/*
 * Defines a fixed set of assignment values, each a static field holding an id and a Nombre kept by
 * the EnumHelper base, and looks them up by id or by name. List builds a new array of all ten
 * fields on every call, and both filters scan that array, so a value is found only if it is listed
 * there.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace FendaNo.Modelo.PE.TO
{
    public  class AuxilioAsignacionEnum : EnumHelper
    {
        public AuxilioAsignacionEnum(int id, string nombre) : base(id, nombre){}

        public static IList<AuxilioAsignacionEnum> List()
        {
            var list = new[]
            {
                GestionarAuxilios,CoordinarAuxilios, ValidacionDocumentos,
                Sustanciacion, ValidacionLiquidacion, ValidacionActoAdministrativo,
                ValidacionActoAdministrativoGalbedex, ValidacionParaFirmaDigital,FirmaDigital,
                Nomina
            };
            return list;
        }

        /// <summary>
        /// Matches Nombre, ignoring case, and not the field name. FilterByName("valdoc") returns
        /// ValidacionDocumentos, but FilterByName("ValidacionDocumentos") matches nothing, and
        /// Single then throws InvalidOperationException, as it also does when two entries match.
        /// </summary>
        public static AuxilioAsignacionEnum FilterByName(string value)
        {
            var usuario = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return usuario;
        }

        /// <summary>
        /// The ids are 101 and 102 for the first two values and 1 to 8 for the rest, so an id such
        /// as 9 or 100 makes Single throw.
        /// </summary>
        public static AuxilioAsignacionEnum FilterById(int value)
        {
            var usuario = List().Single(x => x.Id == value);
            return usuario;
        }

        public static AuxilioAsignacionEnum GestionarAuxilios = new AuxilioAsignacionEnum(101, "GestionarAuxiliosHW");
        public static AuxilioAsignacionEnum CoordinarAuxilios = new AuxilioAsignacionEnum(102, "CoordinarAuxiliosHW");
        public static AuxilioAsignacionEnum ValidacionDocumentos = new AuxilioAsignacionEnum(1, "ValDoc");
        public static AuxilioAsignacionEnum Sustanciacion = new AuxilioAsignacionEnum(2, "Sus");
        public static AuxilioAsignacionEnum ValidacionLiquidacion = new AuxilioAsignacionEnum(3, "ValLiqGalbedex");
        public static AuxilioAsignacionEnum ValidacionActoAdministrativo = new AuxilioAsignacionEnum(4, "ValAA");
        public static AuxilioAsignacionEnum ValidacionActoAdministrativoGalbedex = new AuxilioAsignacionEnum(5, "ValAAGalbedex");
        public static AuxilioAsignacionEnum ValidacionParaFirmaDigital = new AuxilioAsignacionEnum(6, "ValAAFirDig");
        public static AuxilioAsignacionEnum FirmaDigital = new AuxilioAsignacionEnum(7, "FirDig");
        public static AuxilioAsignacionEnum Nomina = new AuxilioAsignacionEnum(8, "ND");

    }
}
