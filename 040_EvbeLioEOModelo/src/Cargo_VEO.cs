/*
 * Puts into one flat object every field of CargoDependencia_MEO and CargoDepOcurrencia_MEO. It
 * adds a nature code, the position and plan-type names, and three bools. CODOCURRENCIA is nullable
 * here although it is required in CargoDepOcurrencia_MEO, so a row whose occurrence fields are
 * empty can still be held.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class Cargo_VEO
    {
        public string CODDEPENDENCIA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public decimal OCURRENCIACARGO { get; set; }
        public decimal CODDEDICACIONLABORAL { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public string OBS { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        /// <summary>
        /// Nullable here while CargoDepOcurrencia_MEO.CODOCURRENCIA is not, so copying into that
        /// class must handle null first.
        /// </summary>
        public decimal? CODOCURRENCIA { get; set; }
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
        public decimal? ESELIMINADA { get; set; }
        public decimal? CODNATURALEZA { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string PLANTAVIABILIZADATIPO { get; set; }
        /// <summary>
        /// The three bools default to false on a new instance; nothing in this class sets them.
        /// </summary>
        public bool EsSeleccionado { get; set; }
        public bool NivelHabilitado { get; set; }
        public bool NoConfirmado { get; set; }
    }
}
