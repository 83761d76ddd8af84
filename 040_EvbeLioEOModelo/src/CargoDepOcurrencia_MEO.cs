/*
 * Links an occurrence to a dependency, company position and consecutive number, with optional
 * plan-type, shift, level, project and function codes, plus grade, profile and reservation
 * details.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class CargoDepOcurrencia_MEO
    {
        public decimal CODOCURRENCIA { get; set; }

        public string CODDEPENDENCIA { get; set; }

        public string CODCARGOEMPRESA { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public decimal? CODPLANTAVIABILIZADATIPO { get; set; }

        public decimal? CODTURNO { get; set; }

        public decimal? CODNIVELDICTA { get; set; }
        public decimal? CODPROYECTO { get; set; }

        public string GRADO { get; set; }

        public decimal? CODFUNCION { get; set; }

        public string PERFIL { get; set; }

        public string ESRESERVA { get; set; }

        public decimal? CODEMPLEADORESERVA { get; set; }

        public DateTime? FECHARESERVA { get; set; }

        /// <summary>
        /// A nullable decimal rather than a bool, so it can hold null, zero or any other number.
        /// </summary>
        public decimal? ESELIMINADA { get; set; }
    }
}
