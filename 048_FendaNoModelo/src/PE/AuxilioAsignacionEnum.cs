/*
 * Defines the fixed assignment values as static Enumerador instances, each an Id with a Nombre.
 * List() gathers them into a new array in declaration order, and both lookups search that array,
 * so a value is found only if List() includes it.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE
{
    public class AuxilioAsignacionEnum : Enumerador
    {
        public static AuxilioAsignacionEnum GestionarAuxilios = new(101, "GestionarAuxiliosHW");
        public static AuxilioAsignacionEnum CoordinarAuxilios = new(102, "CoordinarAuxiliosHW");
        public static AuxilioAsignacionEnum ValidacionDocumentos = new(1, "ValDoc");
        public static AuxilioAsignacionEnum Sustanciacion = new(2, "Sus");
        public static AuxilioAsignacionEnum ValidacionLiquidacion = new(3, "ValLiqGalbedex");
        public static AuxilioAsignacionEnum ValidacionActoAdministrativo = new(4, "ValAA");
        public static AuxilioAsignacionEnum ValidacionActoAdministrativoGalbedex = new(5, "ValAAGalbedex");
        public static AuxilioAsignacionEnum ValidacionParaFirmaDigital = new(6, "ValAAFirDig");
        public static AuxilioAsignacionEnum FirmaDigital = new(7, "FirDig");
        public static AuxilioAsignacionEnum Nomina = new(8, "ND");

        public AuxilioAsignacionEnum(int id, string nombre) : base(id, nombre)
        {

        }

        public static IList<AuxilioAsignacionEnum> List()
        {
            return new[] { GestionarAuxilios, CoordinarAuxilios, ValidacionDocumentos, Sustanciacion, ValidacionLiquidacion, ValidacionActoAdministrativo, ValidacionActoAdministrativoGalbedex, ValidacionParaFirmaDigital, FirmaDigital, Nomina };
        }

        public static AuxilioAsignacionEnum FilterByName(string value)
        {
            // The match is ordinal and ignores case: "valdoc" finds the "ValDoc" entry. Single
            // throws InvalidOperationException when nothing matches, so an unknown name is an
            // error rather than null.
            var found = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return found;
        }
        public static AuxilioAsignacionEnum FilterById(int value)
        {
            // Ids are not contiguous (101, 102, then 1 to 8), so FilterById(9) or FilterById(0)
            // throws from Single.
            var found = List().Single(x => x.Id == value);
            return found;
        }
    }
}
