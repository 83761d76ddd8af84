/*
 * Search form for managing existing acrecimientos: optional employee, motive and novelty codes
 * filter the FiltroGestionAcrecimientoPensionadoItem rows kept in FiltroLista.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class FiltroGestionAcrecimientoViewModel
    {
        public decimal? CodEmpleado { get; set; }
        public decimal? CodMotivoAcrecimiento { get; set; }
        public decimal? CodNovedad { get; set; }
        /// <summary>
        /// FiltroLista has no initializer, so it is null until set.
        /// </summary>
        public ICollection<FiltroGestionAcrecimientoPensionadoItem> FiltroLista { get; set; }
    }
    /// <summary>
    /// Repeats every field of FiltroAcrecimientoPensionadoItem and adds CodAcrecimiento, the motive
    /// and novelty texts, and a FechaCreacion that reads DateTime.MinValue when unset.
    /// </summary>
    public class FiltroGestionAcrecimientoPensionadoItem
    {
        public decimal CodAcrecimiento { get; set; }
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
        public decimal? CodCausante { get; set; }
        public string MotivoAcrecimiento { get; set; }
        public string Novedad { get; set; }
        public DateTime FechaCreacion { get; set; }
    }
}
