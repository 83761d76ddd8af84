/*
 * Carries the data of a tutela request form: key codes, term values with range checks, free-text
 * parties, and the benefit and document lists attached to the request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class SolicitudTutelaViewModel
    {
        public decimal? CodPrestacionTutela { get; set; }
        public decimal? CodProceso { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal? CodPrestacion { get; set; }
        public decimal CodTipoInstancia { get; set; }
        public decimal CodTipoTermino { get; set; }
        public decimal CodJuzgado { get; set; }
        /// <summary>
        /// The Range check applies only where DataAnnotations validation runs; an unset int stays
        /// 0, which is below 1 and fails the check, as does 25.
        /// </summary>
        [Range(1, 24, ErrorMessage = "La hora debe estar entre 1 y 72")]
        public int HoraTermino { get; set; }
        [Range(1, 30, ErrorMessage = "El dia debe estar entre 1 y 30")]
        public int DiasTermino { get; set; }
        public bool EsValido { get; set; }
        public string? Observaciones { get; set; }
        public bool EsCargaDocumentos { get; set; }
        public string? TipoPrestacion { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string? Accionado { get; set; }
        public string? Accionante { get; set; }
        public string? RadicadoTutela { get; set; }
        public string? Apoderado { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so code can add to them or loop over them at
        /// once unless a caller assigns null.
        /// </summary>
        public List<PrestacionItem> Prestaciones { get; set; } = new List<PrestacionItem>();
        public List<TutelaDocumento> Documentos { get; set; } = new List<TutelaDocumento>();
    }
}
