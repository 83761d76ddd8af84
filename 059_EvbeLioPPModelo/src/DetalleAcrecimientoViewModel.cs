/*
 * Detail view of one person in an acrecimiento: personal and contact data, participation and
 * capacity percentages, optional suspension and death dates, an optional representative and the
 * related beneficiaries. DatosRepresentanteAcrecimiento and BeneficiarioRelacionadoViewModel are
 * the pieces it composes; all three types only hold data.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class DetalleAcrecimientoViewModel
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodCausante { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public string Sexo { get; set; }
        public string EstadoCivil { get; set; }
        public decimal? PorcentajeParticipacion { get; set; }
        public decimal? PorcentajeCapacidadLaboral { get; set; }
        public string Parentesco { get; set; }
        public string Correo { get; set; }
        public string Telefono { get; set; }
        public string Direccion { get; set; }
        public string Departamento { get; set; }
        public string Ciudad { get; set; }

        /// <summary>
        /// EsSuspendido is a separate bool from CausaSuspension and FechaSuspension, and nothing
        /// here keeps them in step.
        /// </summary>
        public bool EsSuspendido { get; set; }
        public string CausaSuspension { get; set; }
        public DateTime? FechaSuspension { get; set; }
        public DateTime? FechaFallecimiento { get; set; }
        /// <summary>
        /// DatosRepresentante starts null, so callers must check it before reading the
        /// representative's name parts.
        /// </summary>
        public DatosRepresentanteAcrecimiento DatosRepresentante { get; set; } = null;

        /// <summary>
        /// Beneficiarios starts as an empty List rather than null, so iterating a fresh instance
        /// yields zero items. A setter can still replace it with null.
        /// </summary>
        public ICollection<BeneficiarioRelacionadoViewModel> Beneficiarios { get; set; } = new List<BeneficiarioRelacionadoViewModel>();
    }

    public class DatosRepresentanteAcrecimiento
    {
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
    }

    public class BeneficiarioRelacionadoViewModel
    {
        public decimal NumVinculacion { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public string Parentesco { get; set; }
        public string EstadoNovedad { get; set; }
        public bool EsSuspendido { get; set; }
        /// <summary>
        /// PorcentajeActual is nullable, and TieneFuturoCambioPorcentaje is a stored flag, not
        /// derived from any other field.
        /// </summary>
        public decimal? PorcentajeActual { get; set; }
        public bool TieneFuturoCambioPorcentaje { get; set; }
    }
}
