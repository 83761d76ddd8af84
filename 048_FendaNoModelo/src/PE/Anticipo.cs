using FendaNo.Modelo.Particular.PE;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Neither nested object is initialized, so both are null until assigned.
    /// </summary>
    public class Anticipo
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal? CODCAUSACIONPRESTACION { get; set; }
        public decimal? CODTIPOANTICIPO { get; set; }
        public decimal? CODCAUSAREINTEGRO { get; set; }
        public decimal? VALTOTAL { get; set; }
        public decimal? VALORANTICIPO { get; set; }
        public decimal? VALORAPORTES { get; set; }
        public decimal? VALORINT { get; set; }
        public decimal? VALORMORA { get; set; }
        public DateTime? FECHAINICIO { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? CODMODALIDADANT { get; set; }

        public PrestacionEconomica_MPE PrestacionEconomica_MPE { get; set; }
        public RespuestaPrestacion_MPE RespuestaPrestacion_MPE { get; set; }

        public string TIPOPRESTACION { get; set; }
        public string Entidad { get; set; }
    }
}
