/*
 * Filter and result types for cotizante novedades: NovedadCotizanteFiltroViewModel holds the
 * search criteria together with the NovCotizanteLista result, and NovCotizanteItem is a flat row
 * with entity, person, novedad type, date span and administrative-act data.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class NovedadCotizanteFiltroViewModel
    {
        public decimal CodEntidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodNovedad { get; set; }
        /// <summary>
        /// FechaIni and FechaFin are non-nullable, so an unset range is DateTime.MinValue on both
        /// ends rather than null.
        /// </summary>
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public string Cumple { get; set; }
        public decimal CODMOTIVORETIROPC { get; set; }
        public decimal CODTIPONOVEDAD { get; set; }
        public int CODESTADOPAGO { get; set; }
        /// <summary>
        /// Fully qualified because NovCotizante_MFM lives in FendaNo.Modelo.Particular.FM. It
        /// starts empty and is never null unless reassigned.
        /// </summary>
        public List<FendaNo.Modelo.Particular.FM.NovCotizante_MFM> NovCotizanteLista { get; set; } = new List<FendaNo.Modelo.Particular.FM.NovCotizante_MFM>();
    }

    /// <summary>
    /// NovCotizanteItem is not the type stored in NovCotizanteLista, and NumeroDias is its own
    /// field, not computed from FechaInicio and FechaFin.
    /// </summary>
    public class NovCotizanteItem
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string Departamento_ET { get; set; }
        public string MunicipioCertificado_ET { get; set; }
        public string Documento { get; set; }
        public string Nombre { get; set; }
        public decimal CodTipoNovCotizante { get; set; }
        public string TipoNovCotizante { get; set; }
        public string NombreNovedad { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal NumeroDias { get; set; }
        public DateTime FechaActoAdministrativo { get; set; }
        public string NumeroActoAdministrativo { get; set; }
    }
}
