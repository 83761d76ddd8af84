/*
 * Carries the search filters for pension-holder benefits and the resulting Prestaciones list,
 * which starts empty rather than null. The filters are nullable or strings, so an unset filter
 * differs from a real value.
 */
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionPensionadoFiltroViewModel
    {
        // FILTROS
        public decimal? CodTipoPrestacionPadre { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? NumVinculacion { get; set; }
        public string CodigoEnlace { get; set; }        
        public decimal? CodTipoTramite { get; set; }        
        public decimal? CodEmpleado { get; set; }
        public string NumeroDocumento { get; set; }
        /// <summary>
        /// Unlike the other filters, CodTipoDocumento is a plain decimal, so an unset value reads
        /// as 0 rather than null.
        /// </summary>
        public decimal CodTipoDocumento { get; set; }
        public string TipoConsulta { get; set; }

        public decimal? CodSolicitante { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        public DateTime? FechaRadicacion { get; set; }
        public string NumeroRadicacion { get; set; }

        // RESULTANTE
        public List<PrestacionPensionadoItem_M> Prestaciones { get; set; } = new List<PrestacionPensionadoItem_M>();
    }
}
