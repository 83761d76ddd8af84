/*
 * Data class repeating every property of Empleado_MSS with the same name and type, but with no
 * Entity Framework attributes, plus a computed NombreCompleto. Because the names and types match
 * one for one, values can be copied across by property name. Non-nullable DateTime members such as
 * FECHANACIMIENTO and FECHAINSERCION hold DateTime.MinValue when never set, while the nullable
 * dates stay null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.SS.Modelo
{
    public class EmpleadoModelView
    {
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODPROFESION { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string SEXO { get; set; }
        public string LIBRETA { get; set; }
        public string DISTRITO { get; set; }
        public decimal CODESTADOCIVIL { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal CODESTADOEMPLEADO { get; set; }
        public DateTime FECHANACIMIENTO { get; set; }
        public decimal CODCIUDADNACIMIENTO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string LIBRETACLASE { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public decimal? CODCIUDADEXPEDICION { get; set; }
        public decimal? CODACCESOGRUPO { get; set; }
        public DateTime? FECHACAMBIO { get; set; }
        public DateTime FECHAINSERCION { get; set; }
        public decimal CODPAISNACIONALIDAD { get; set; }
        public string EMAIL { get; set; }
        public decimal? CODNIVELEDUCACION { get; set; }
        public decimal CODETNIA { get; set; }
        public string CLAVE { get; set; }
        public string ACTIVO { get; set; }
        public string CAMBIAR { get; set; }
        public string USUARIOLDAP { get; set; }
        public string CODALTERNO { get; set; }
        public string MOVIL { get; set; }
        public string HABILITADOPARALIBRANZA { get; set; }
        public DateTime? FECHAAUTORIZACIONLIBRANZA { get; set; }
        public DateTime? FECHAEXPDOCUMENTO { get; set; }
        public decimal? CODDIRECCION { get; set; }
        public string CABEZADEHOGAR { get; set; }
        public decimal? CODGENEROEMPLEADO { get; set; }
        public string EMAILPERSONAL { get; set; }
        /// <summary>
        /// Read-only; it is rebuilt from the four name parts on every read, so it always reflects
        /// their current values.
        /// </summary>
        public string NombreCompleto
        {
            get
            {
                // Collects only the non-blank parts so that Join puts a single space between each
                // pair.
                var list = new List<string>();
                // IsNullOrWhiteSpace skips null, empty and all-space parts, and Trim drops
                // padding, e.g. NOMBRE1 " AA ", NOMBRE2 null, APELLIDO1 "BB", APELLIDO2 "  " gives
                // "AA BB".
                if (!string.IsNullOrWhiteSpace(NOMBRE1)) list.Add(NOMBRE1.Trim());
                if (!string.IsNullOrWhiteSpace(NOMBRE2)) list.Add(NOMBRE2.Trim());
                if (!string.IsNullOrWhiteSpace(APELLIDO1)) list.Add(APELLIDO1.Trim());
                if (!string.IsNullOrWhiteSpace(APELLIDO2)) list.Add(APELLIDO2.Trim());
                // With every part blank the list is empty and Join returns an empty string, never
                // null.
                return String.Join(" ", list);
            }
        }
    }
}
