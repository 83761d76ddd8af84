/*
 * Enumerates four application values with ids 1 to 4 and maps an id or a case-insensitive name
 * back to the shared static instance.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class HumanoAppEnum_TO : Enumerador
    {
        public HumanoAppEnum_TO(int id, string nombre) : base(id, nombre)
        {
        }
        public static IList<HumanoAppEnum_TO> List()
        {
            // This order, HumanoEL first, is the order callers get when they list the values.
            return new HumanoAppEnum_TO[] {
                HumanoEL,
                HumanoWeb,
                FendaNo,
                HumanoProcesoContinuo
            };
        }

        public static HumanoAppEnum_TO FilterByName(string value)
        {
            var retorno = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return retorno;
        }
        public static HumanoAppEnum_TO FilterById(int value)
        {
            // Single throws when no value has the id, for example 0 or 5, so callers must pass one
            // of 1 to 4.
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        public static HumanoAppEnum_TO HumanoEL = new HumanoAppEnum_TO(1, "HumanoEL");
        public static HumanoAppEnum_TO HumanoWeb = new HumanoAppEnum_TO(2, "HumanoWeb");
        public static HumanoAppEnum_TO FendaNo = new HumanoAppEnum_TO(3, "FendaNo");
        public static HumanoAppEnum_TO HumanoProcesoContinuo = new HumanoAppEnum_TO(4, "HumanoProcesoContinuo");
    }
}
