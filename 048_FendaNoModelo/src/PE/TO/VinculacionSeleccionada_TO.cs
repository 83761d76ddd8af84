/*
 * Describes one selected vinculacion with non-nullable dates and keys, plus nombramiento and
 * posesion values typed as object.
 */
using System;
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class VinculacionSeleccionada_TO
    {
        public decimal NumVinculacion { get; set; }
        public string Origen { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal CodEntidad { get; set; }
        /// <summary>
        /// Typed as object, as are the next three, so callers must check the runtime type before
        /// casting.
        /// </summary>
        public object NombramientoFecha { get; set; }
        public object NombramientoNumero { get; set; }
        public object PosesionFecha { get; set; }
        public object PosesionNumero { get; set; }
    }
}
