/*
 * Search criteria for parent-cotizante novedades and their result rows; every criterion is
 * nullable, so an unset one is null rather than 0 or DateTime.MinValue, and FiltroLista starts as
 * an empty list of PadreCotizanteFiltroItem.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class PadreCotizanteFiltro
    {
        public string NUMERODOCUMENTO { get; set; }
        public decimal? CODSOLICITANTE { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public DateTime? FECHAFINSOLICITUD { get; set; }
        public decimal? CODESTADONOVEDAD { get; set; }
        public decimal? CODTIPONOVEDAD { get; set; }
        public decimal? CODTIPOSOLICITANTE { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public List<PadreCotizanteFiltroItem> FiltroLista { get; set; } = new List<PadreCotizanteFiltroItem>();
    }

    /// <summary>
    /// Same columns as NovedadBeneficiarioFiltroItem minus NumeroDocCotizante, plus OrdenPrioridad;
    /// the two types are unrelated, so neither can stand in for the other.
    /// </summary>
    public class PadreCotizanteFiltroItem
    {
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public decimal CodTipoNovedad { get; set; }
        public decimal CodNovedad { get; set; }
        public string Nombre { get; set; }
        public string TipoSolicitante { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaVence { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string EstadoNovedad { get; set; }
        public string TipoNovedad { get; set; }
        public string NumeroDocumento { get; set; }
        public string EstadoTramite { get; set; }
        public string FalloJudicial { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal CodEstadoNovedad { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal OrdenPrioridad { get; set; }
    }
}
