/*
 * Defines a fixed set of named folder kinds for prestaciones as static instances of the Enumerador
 * base type, each with an int id and a name. List() reads the current static fields at call time
 * and returns only their names.
 */
namespace FendaNo.Modelo.PE
{    
    using FendaNo.Comun.Enums;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class PrestacionCarpetaEnum : Enumerador
    {
        /// <summary>
        /// The id and name go straight to the Enumerador constructor; this class adds no state of
        /// its own.
        /// </summary>
        public PrestacionCarpetaEnum(int id, string nombre)
           : base(id, nombre)
        {

        }

        //Se exponen los posibles tipos de Prestacion.
        public static IList<string> List() => new[] { Auxilio.Nombre, Cesantia.Nombre, Pension.Nombre, PensionCuotaParte.Nombre, PensionOTCuotaParte.Nombre };

        public static PrestacionCarpetaEnum Auxilio = new PrestacionCarpetaEnum(1, "Auxilio");
        public static PrestacionCarpetaEnum Cesantia = new PrestacionCarpetaEnum(2, "Cesantia");
        public static PrestacionCarpetaEnum Pension = new PrestacionCarpetaEnum(3, "Pension");
        public static PrestacionCarpetaEnum PensionCuotaParte = new PrestacionCarpetaEnum(4, "PensionCuotaParte");
        public static PrestacionCarpetaEnum PensionOTCuotaParte = new PrestacionCarpetaEnum(5, "PensionOTCuotaParte");
        /// <summary>
        /// Bono (6) and Traslado (7) are declared but not returned by List(), which yields only the
        /// names with ids 1 to 5.
        /// </summary>
        public static PrestacionCarpetaEnum Bono = new PrestacionCarpetaEnum(6, "Bono");
        public static PrestacionCarpetaEnum Traslado = new PrestacionCarpetaEnum(7, "Traslado");
    }
}
