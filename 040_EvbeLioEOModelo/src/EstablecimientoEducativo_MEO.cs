/*
 * Establishment record with type, parent, zone, member count, address, phone, state, calendar,
 * shift code, several string flags, optional start and end dates, category, city and
 * characterization codes, institution and alternate code.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoEducativo_MEO
    {
        public string CODDEPENDENCIA { get; set; }

        public string TIPO { get; set; }

        public string CODESTABLECIMIENTOPADRE { get; set; }

        public string ZONA { get; set; }

        public decimal NUMEROINTEGRANTES { get; set; }

        public string DIRECCION { get; set; }

        public string TELEFONO { get; set; }

        public string ESTADO { get; set; }

        public string CALENDARIO { get; set; }

        /// <summary>
        /// A decimal code here; EstablecimientoEducativo_MUEO holds a decimal CODJORNADAEDUCATIVA
        /// plus a JORNADA string.
        /// </summary>
        public decimal JORNADA { get; set; }

        public string RESGUARDO { get; set; }

        public string ETNIA { get; set; }

        public string MANEJADISCAPACITADOS { get; set; }

        public string DIFICILACCESO { get; set; }

        public System.DateTime? FECHAINI { get; set; }

        public System.DateTime? FECHAFIN { get; set; }

        public string CATEGORIA { get; set; }

        public decimal CODCIUDAD { get; set; }

        public decimal CODCARACTERIZACION { get; set; }

        /// <summary>
        /// Only DEPENDENCIABUSQUEDAMODO is marked NotMapped, so Entity Framework excludes it.
        /// ALTERNOBUSQUEDAMODO and INSTITUCION carry no such attribute and are mapped like the
        /// other columns.
        /// </summary>
        [NotMapped]
        public string DEPENDENCIABUSQUEDAMODO { get; set; }

        public string INSTITUCION { get; set; }

        public string ALTERNOBUSQUEDAMODO { get; set; }

        public string CODALTERNO { get; set; }
    }
}
