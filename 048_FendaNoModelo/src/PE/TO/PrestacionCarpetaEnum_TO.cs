/*
 * Defines the five benefit folder kinds as static instances with ids 1 to 5, and List returns
 * their names.
 */
using System.Collections.Generic;
using FendaNo.Comun.Enums;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionCarpetaEnum_TO : Enumerador
    {
        public static PrestacionCarpetaEnum_TO Auxilio = new PrestacionCarpetaEnum_TO(1, "Auxilio");
        public static PrestacionCarpetaEnum_TO Cesantia = new PrestacionCarpetaEnum_TO(2, "Cesantia");
        public static PrestacionCarpetaEnum_TO Pension = new PrestacionCarpetaEnum_TO(3, "Pension");
        public static PrestacionCarpetaEnum_TO Traslado = new PrestacionCarpetaEnum_TO(4, "Traslado");
        public static PrestacionCarpetaEnum_TO Bono = new PrestacionCarpetaEnum_TO(5, "Bono");

        public PrestacionCarpetaEnum_TO(int id, string nombre) : base(id, nombre)
        {
        }

        /// <summary>
        /// Builds a new array on each call, in id order from Auxilio to Bono; the array is
        /// fixed-size, so Add or Remove through IList throws NotSupportedException.
        /// </summary>
        public static IList<string> List() => new[] { Auxilio.Nombre, Cesantia.Nombre, Pension.Nombre, Traslado.Nombre, Bono.Nombre };
    }
}
