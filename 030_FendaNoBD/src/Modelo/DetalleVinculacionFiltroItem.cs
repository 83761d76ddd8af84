using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    /// <summary>
    /// Un detalle (novedad) de la vinculacion (NombramientosPBD.DetalleVinculacion, y la API de nombramientos que
    /// devuelve la misma lista).
    /// </summary>
    public class DetalleVinculacionFiltroItem
    {
        public decimal CodEmpleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public decimal codTipoNovedad { get; set; }
        public string TipoNovedad { get; set; }
        public decimal Basico { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
    }
}
