/*
 * View model for showing one employee: a basic-information block plus lists of academic records,
 * languages, family members and vacation groups. VerInformacionEmpleadoVM has no constructor, so
 * its block and four lists stay null until a caller assigns them. Only InformacionVacacionesVM
 * creates its own lists. Each vacation group carries a NumVinculacion and splits
 * VacacionesDetalleVM rows into four lists.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.EO.Modelo
{
    public class VerInformacionEmpleadoVM
    {
        /// <summary>
        /// Null on a new instance, like the four lists below; readers must assign them first or
        /// check for null.
        /// </summary>
        public InformacionBasicaVM InformacionBasica { get; set; }
        public List<InformacionAcademicaVM> InformacionAcademica { get; set; }
        public List<InformacionIdiomasVM> InformacionIdiomas { get; set; }
        public List<InformacionFamiliarVM> InformacionFamiliar { get; set; }
        public List<InformacionVacacionesVM> InformacionVacaciones { get; set; }
    }

    public class InformacionBasicaVM
    {
        public decimal CodEmpleado { get; set; }
        public string Nombres { get; set; }
        public string Documento { get; set; }
        public string TipoDocumento { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public DateTime? FechaIngresoEmpresa { get; set; }
        public string Telefono { get; set; }
        public string Movil { get; set; }
        public string Direccion { get; set; }
        public string CiudadResidencia { get; set; }
        public string Cargo { get; set; }
        /// <summary>
        /// Nullable, so a missing Basico stays null, while a missing NumVinculacion below reads as
        /// 0.
        /// </summary>
        public decimal? Basico { get; set; }
        public decimal NumVinculacion { get; set; }
    }

    public class InformacionAcademicaVM
    {
        public string Modalidad { get; set; }
        public string NivelEducacion { get; set; }
        public string Programa { get; set; }
        public string Institucion { get; set; }
        public DateTime? FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public string Verificacion { get; set; }
    }

    public class InformacionIdiomasVM
    {
        public string Idioma { get; set; }
        public string Destreza { get; set; }
        /// <summary>
        /// Decimal, so fractional percentages such as 87.5 are kept exactly.
        /// </summary>
        public decimal Porcentaje { get; set; }
        public string Nivel { get; set; }
    }

    public class InformacionFamiliarVM
    {
        public string Nombre { get; set; }
        public string Parentesco { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDoc { get; set; }
        public string CiudadResidencia { get; set; }
        public string Email { get; set; }
    }

    public class InformacionVacacionesVM
    {
        /// <summary>
        /// Same type as InformacionBasicaVM.NumVinculacion; nothing here links the two.
        /// </summary>
        public decimal NumVinculacion { get; set; }
        public List<VacacionesDetalleVM> Disfrutadas { get; set; }
        public List<VacacionesDetalleVM> Pendientes { get; set; }
        public List<VacacionesDetalleVM> Aplazadas { get; set; }
        public List<VacacionesDetalleVM> Retiro { get; set; }

        /// <summary>
        /// Creating the four lists here lets callers Add rows at once; an empty list, not null,
        /// means no periods of that kind.
        /// </summary>
        public InformacionVacacionesVM()
        {
            Disfrutadas = new List<VacacionesDetalleVM>();
            Pendientes = new List<VacacionesDetalleVM>();
            Aplazadas = new List<VacacionesDetalleVM>();
            Retiro = new List<VacacionesDetalleVM>();
        }
    }

    public class VacacionesDetalleVM
    {
        public string Periodo { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        /// <summary>
        /// Plain ints, so an unset detail reads as 0 days rather than null, unlike the nullable
        /// dates around them.
        /// </summary>
        public int DiasDerecho { get; set; }
        public int Dias { get; set; }
        public DateTime? FechaIniDisfrute { get; set; }
        public DateTime? FechaFinDisfrute { get; set; }
    }
}
