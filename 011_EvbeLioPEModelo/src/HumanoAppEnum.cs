/*
 * Holds a fixed set of four application identifiers with ids 1 to 4, each with a name. They can be
 * looked up by name or id over the array that List rebuilds on each call. Both lookups use Single,
 * so an id outside 1 to 4 or an unknown name throws InvalidOperationException rather than
 * returning null.
 */
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace EvbeLio.PE.Modelo
{
    public class HumanoAppEnum : EnumHelper
    {
        public HumanoAppEnum(int id, string nombre) : base(id, nombre)
        {
        }
        public static IList<HumanoAppEnum> List()
        {
            return new[]
            {
                HumanoEL, HumanoWeb, FendaNo, HumanoProcesoContinuo
            };
        }

        public static HumanoAppEnum FilterByName(string value)
        {
            // Only the stored name is compared, ignoring case: FilterByName("fendano") returns the
            // instance with id 3. The summary text on that instance is never searched.
            var retorno = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static HumanoAppEnum FilterById(int value)
        {
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        #region Instances

        public static HumanoAppEnum HumanoEL = new HumanoAppEnum(1, "HumanoEL");

        /// <summary>
        /// Aplicacion Humano Web
        /// </summary>
        public static HumanoAppEnum HumanoWeb = new HumanoAppEnum(2, "HumanoWeb");

        /// <summary>
        /// Aplicacion Humano GALBEDEX
        /// </summary>
        public static HumanoAppEnum FendaNo = new HumanoAppEnum(3, "FendaNo");

        /// <summary>
        /// Aplicacion Humano Proceso Continuo
        /// </summary>
        public static HumanoAppEnum HumanoProcesoContinuo = new HumanoAppEnum(4, "HumanoProcesoContinuo");
        #endregion
    }
}
