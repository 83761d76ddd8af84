/*
 * Read shape of one acrecimiento history entry, combining previous and applied percentages, dates,
 * motive and novelty texts, confirmation state and optional document data.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class AcrecimientoHistoricos
    {
        public decimal CodAcrecimiento { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal PorcentajeAnterior { get; set; }
        public decimal PorcentajeAplicado { get; set; }
        public DateTime FechaInicial { get; set; }
        /// <summary>
        /// A null FechaFinal means the entry has no end date; FechaConfirmado stays null until it
        /// is set.
        /// </summary>
        public DateTime? FechaFinal { get; set; }
        public string Motivo { get; set; }
        public string Novedad { get; set; }
        public string Observaciones { get; set; }
        public bool Confirmado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string UsuarioCreacion { get; set; }
        public string UsuarioAsignado { get; set; }
        public string UsuarioConfirmado { get; set; }
        public DateTime? FechaConfirmado { get; set; }
        public string NombreDocumento { get; set; }
        /// <summary>
        /// TieneDocumento is a stored flag, not computed from NombreDocumento or
        /// CodPensionDocumento, so whoever fills this object must keep them consistent.
        /// </summary>
        public bool TieneDocumento { get; set; }
        public decimal? CodPensionDocumento { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        public decimal? NumVinculacionDocumento { get; set; }
    }
}
