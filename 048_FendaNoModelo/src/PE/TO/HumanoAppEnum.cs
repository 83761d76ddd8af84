/*
 * Enumerates four applications as static instances with Ids 1 to 4, and resolves a name or Id to
 * one of them through List.
 */
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Helper de las aplicaciones
    /// </summary>
    public class HumanoAppEnum : EnumHelper
    {
        public HumanoAppEnum(int id, string nombre)
            : base(id, nombre)
        {
        }

        public static HumanoAppEnum HumanoEL = new HumanoAppEnum(1, "HumanoEL");
        public static HumanoAppEnum HumanoWeb = new HumanoAppEnum(2, "HumanoWeb");
        public static HumanoAppEnum FendaNo = new HumanoAppEnum(3, "FendaNo");
        public static HumanoAppEnum HumanoProcesoContinuo = new HumanoAppEnum(4, "HumanoProcesoContinuo");

        /// <summary>
        /// All applications are listed. FilterByName and FilterById search this array
        /// alone.
        /// </summary>
        public static IList<HumanoAppEnum> List()
        {
            return new[]
            {
                HumanoEL, HumanoWeb, FendaNo, HumanoProcesoContinuo
            };
        }

        /// <summary>
        /// Compares ordinally without regard to case, so "humanoweb" returns HumanoWeb; a null or
        /// unknown value matches nothing and Single throws InvalidOperationException.
        /// </summary>
        public static HumanoAppEnum FilterByName(string value)
        {
            var roles = List().Single(x =>
                string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));

            return roles;
        }

        /// <summary>
        /// Ids outside 1 to 4, such as 0, make Single throw rather than return null.
        /// </summary>
        public static HumanoAppEnum FilterById(int value)
        {
            var roles = List().Single(x => x.Id == value);

            return roles;
        }
    }
}
