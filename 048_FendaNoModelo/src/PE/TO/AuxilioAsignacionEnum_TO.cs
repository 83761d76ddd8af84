/*
 * Defines a fixed set of assignment values, each an Id and a Nombre passed to the Enumerador base
 * constructor and held in a static field. List gathers them into a new list on every call. The two
 * lookups search that list with Single, so a key with no match, or more than one, throws instead
 * of returning null. Name lookups match the Nombre string, not the field name.
 */
using FendaNo.Comun.Enums;
using System;
using System.Linq;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    // Enumeración de asignaciones de auxilios...
    public class AuxilioAsignacionEnum_TO : Enumerador
    {
        // Constructor...
        public AuxilioAsignacionEnum_TO(int id, string nombre) : base(id, nombre) { }

        // Datos...
        public static AuxilioAsignacionEnum_TO GestionarAuxilios = new AuxilioAsignacionEnum_TO(101, "GestionarAuxiliosHW");
        /// <summary>
        /// Ids are not in one range: these two use 101 and 102, while the rest run 1 to 8. All ten
        /// are distinct, which FilterById depends on.
        /// </summary>
        public static AuxilioAsignacionEnum_TO CoordinarAuxilios = new AuxilioAsignacionEnum_TO(102, "CoordinarAuxiliosHW");
        public static AuxilioAsignacionEnum_TO ValidacionDocumentos = new AuxilioAsignacionEnum_TO(1, "ValDoc");
        public static AuxilioAsignacionEnum_TO Sustanciacion = new AuxilioAsignacionEnum_TO(2, "Sus");
        public static AuxilioAsignacionEnum_TO ValidacionLiquidacion = new AuxilioAsignacionEnum_TO(3, "ValLiqGalbedex");
        public static AuxilioAsignacionEnum_TO ValidacionActoAdministrativo = new AuxilioAsignacionEnum_TO(4, "ValAA");
        public static AuxilioAsignacionEnum_TO ValidacionActoAdministrativoGalbedex = new AuxilioAsignacionEnum_TO(5, "ValAAGalbedex");
        public static AuxilioAsignacionEnum_TO ValidacionParaFirmaDigital = new AuxilioAsignacionEnum_TO(6, "ValAAFirDig");
        public static AuxilioAsignacionEnum_TO FirmaDigital = new AuxilioAsignacionEnum_TO(7, "FirDig");
        public static AuxilioAsignacionEnum_TO Nomina = new AuxilioAsignacionEnum_TO(8, "ND");

        // Relación...
        public static IList<AuxilioAsignacionEnum_TO> List()
        {
            // Order follows the field declarations, not the Id. A new value must also be added
            // here, or both lookups will throw for it.
            IList<AuxilioAsignacionEnum_TO> list = new List<AuxilioAsignacionEnum_TO>()
            {
                GestionarAuxilios
                , CoordinarAuxilios
                , ValidacionDocumentos
                , Sustanciacion
                , ValidacionLiquidacion
                , ValidacionActoAdministrativo
                , ValidacionActoAdministrativoGalbedex
                , ValidacionParaFirmaDigital
                , FirmaDigital
                , Nomina
            };
            return list;
        }
        // Filtro por Nombre...
        public static new AuxilioAsignacionEnum_TO FilterByName(string value)
        {
            // Comparison is ordinal and ignores case, so "valdoc" returns ValidacionDocumentos,
            // while "ValidacionDocumentos" matches no Nombre and throws.
            AuxilioAsignacionEnum_TO endData = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return endData;
        }
        // Filtro por Id...
        public static new AuxilioAsignacionEnum_TO FilterById(int value)
        {
            // FilterById(102) returns CoordinarAuxilios, while FilterById(9) throws
            // InvalidOperationException.
            AuxilioAsignacionEnum_TO endData = List().Single(x => x.Id == value);
            return endData;
        }
    }
}
