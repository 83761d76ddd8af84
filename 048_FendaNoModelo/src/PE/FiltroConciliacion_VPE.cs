/*
 * Flat holder for one listing row, combining its codes, the employee name, state text, terms,
 * assignment and user fields with no logic. CODPRESTACION is nullable, so a row can exist with no
 * linked CODPRESTACION. FECHACREACION is required, while FECHARADICADO may be null.
 */
using FendaNo.Comun;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FendaNo.Modelo.PE
{
    public class FiltroConciliacion_VPE
    {
        public decimal CODCONCILIACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODPRESTACION { get; set; }
        public string EMPLEADO { get; set; }
        public string CONSECUTIVOLEGIS { get; set; }
        public string ESTADO { get; set; }
        public decimal CODESTADOCONCILIACION { get; set; }
        public string TERMINOS { get; set; }
        public string ABOGADOASIGNADO { get; set; }
        public string TIPOSUBCATEGORIA { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIO { get; set; }
        public string USUARIOAPROBADOR { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHARADICADO { get; set; }
    }
}
