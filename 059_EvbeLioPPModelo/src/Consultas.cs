/*
 * Plain data shapes for deceased-person lookups against the registry, with no logic beyond one
 * derived name. RegistraduriaFallecidosItem holds one person's link, benefit, identity and death
 * data. RegistraduriaFallecidosViewModel pairs the query inputs with a list of those items.
 * FallecidoReportarItem carries only the keys of a person to report.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class RegistraduriaFallecidosItem
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodTipoPersona { get; set; }
        public string TipoPersona { get; set; }


        public decimal CodPrestacion { get; set; }
        public string TipoPrestacion { get; set; }

        
        public string NumeroDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string PrimerNombre { get; set; }
        public string SegundoNombre { get; set; }
        public string PrimerApellido { get; set; }
        public string Particula { get; set; }
        public string SegundoApellido { get; set; }
        public DateTime? FechaDefuncion { get; set; }
        public DateTime? FechaConsulta { get; set; }

        /// <summary>
        /// Joins the parts in the order given, with single spaces and the particle last. Null parts
        /// become empty text, so with only PrimerNombre and PrimerApellido set the result has two
        /// spaces between them and two trailing spaces.
        /// </summary>
        public string NombreCompleto { get => $"{PrimerNombre} {SegundoNombre} {PrimerApellido} {SegundoApellido} {Particula}"; }
    }

    public class RegistraduriaFallecidosViewModel
    {
        public decimal? NumDocumento { get; set; }
        public string TipoPersona { get; set; }
        /// <summary>
        /// Starts as an empty list, so code that reads it does not need a null check unless a
        /// caller assigns null.
        /// </summary>
        public List<RegistraduriaFallecidosItem> Lista { get; set; } = new List<RegistraduriaFallecidosItem>();
    }


    public class FallecidoReportarItem
    {
        public decimal NumVinculacion { get; set; }
        /// <summary>
        /// Unlike the string TipoPersona in the other two classes, this one is a decimal code.
        /// </summary>
        public decimal TipoPersona { get; set; }
        public string NumeroDocumento { get; set; }
    }

}
