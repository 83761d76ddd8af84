using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila del filtro de seguimientos de un atributo evaluado (EvaluacionSeguimientoPrc.CargarFiltroSeguimiento):
    /// un seguimiento con el nombre de su tipo.
    /// </summary>
    public class FiltroSeguimiento
    {
        public decimal CodEvaluacionSeguimiento { get; set; }
        public DateTime? FechaSeguimiento { get; set; }
        public decimal CodTipoSeguimiento { get; set; }
        public string TipoSeguimiento { get; set; }
        public string Observaciones { get; set; }
    }
}
