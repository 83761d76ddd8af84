/*
 * Search form for acrecimiento. FiltroAcrecimientoViewModel holds optional employee and causante
 * criteria, and its FiltroLista holds the matching FiltroAcrecimientoPensionadoItem rows.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class FiltroAcrecimientoViewModel
    {
        /// <summary>
        /// Every criterion is nullable or a string, so an unset criterion stays null rather than
        /// reading 0.
        /// </summary>
        public decimal? CodEmpleado { get; set; }
        public decimal? CodTipoDocumentoCausante { get; set; }
        public string NumDocumentoCausante { get; set; }
        public DateTime? FechaFallecimientoCausante { get; set; }
        public DateTime? FechaCruceRegistraduria { get; set; }

        /// <summary>
        /// FiltroLista has no initializer and is null until assigned.
        /// </summary>
        public ICollection<FiltroAcrecimientoPensionadoItem> FiltroLista { get; set; }
    }

    public class FiltroAcrecimientoPensionadoItem
    {
        public decimal CodPension { get; set; }
        public decimal NumVinculacion { get; set; }
        public string NumeroDocumento { get; set; }
        public string Empleado { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal? CodPrestacion { get; set; }
        public decimal CodVinculacionEstado { get; set; }
        public string VinculacionEstado { get; set; }
        public decimal CodPensionadoTipo { get; set; }
        public string PensionadoTipo { get; set; }
        /// <summary>
        /// CodCausante and CodPrestacion are nullable, so an item may lack either, while the other
        /// decimal codes read 0 when unset.
        /// </summary>
        public decimal? CodCausante { get; set; }
    }
}
