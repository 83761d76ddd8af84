/*
 * Gathers an employee's personal, identity and job data into one object, with Empleado built on
 * demand from the four name parts rather than stored.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class DatosEmpleadoOT
    {
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// Read-only and rebuilt on each access. The parts are joined with one space, but two
        /// spaces go before Apellido1. Null parts become empty text and nothing is trimmed, so A,
        /// null, C, D gives "A   C D".
        /// </summary>
        public string Empleado { get { return Nombre1 + " " + Nombre2 + "  " + Apellido1 + " " + Apellido2; } }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string TipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string TipoDocumento { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string DireccionResidencia { get; set; }
        public string CiudadResidencia { get; set; }
        public string Email { get; set; }
        public string Telefono { get; set; }
        /// <summary>
        /// FechaNacimiento is non-nullable and reads DateTime.MinValue when unset, while
        /// FechaFallecimiento stays null. Edad is a separate stored value and is not computed from
        /// FechaNacimiento here.
        /// </summary>
        public DateTime FechaNacimiento { get; set; }
        public decimal Edad { get; set; }
        public DateTime? FechaFallecimiento { get; set; }
        public string CiudadLaboral { get; set; }
        public DateTime? FechaPosesion { get; set; }
        public string CodDane { get; set; }
        public string RegimenCesantia { get; set; }
        public string RegimenPension { get; set; }
        public string Cargoempresa { get; set; }
        public string CargoNivel { get; set; }
        public string Dependencia { get; set; }
        public string NivelContratacion { get; set; }
        public string DepartamentoLaboral { get; set; }
    }
}
