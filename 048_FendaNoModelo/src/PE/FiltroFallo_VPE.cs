/*
 * Flat, logic-free holder for one listing row keyed by CODPRESTACION, with CODPRESTACIONREF as an
 * optional link that may be null. It shares most member names with the conciliation listing row
 * but adds category, subcategory and case-type text. FECHACREACION is required, while
 * FECHARADICADO may be null.
 */
using FendaNo.Comun;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace FendaNo.Modelo.PE
{
    public class FiltroFallo_VPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal? CODPRESTACIONREF { get; set; }
        public string EMPLEADO { get; set; }
        public string CONSECUTIVOLEGIS { get; set; }
        public string ESTADO { get; set; }
        public decimal CODESTADOFALLO { get; set; }
        public string TERMINOS { get; set; }
        public string ABOGADOASIGNADO { get; set; }
        public string TIPOCATEGORIA { get; set; }
        public string TIPOSUBCATEGORIA { get; set; }
        public string TIPOCASO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIO { get; set; }
        public string USUARIOAPROBADOR { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHARADICADO { get; set; }
    }
}
