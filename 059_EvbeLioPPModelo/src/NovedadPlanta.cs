using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Novedad de planta que NovedadGalbedexPrc.ProcesarNovedadPlanta lleva a GALBEDEX: empleado, vinculación,
    /// novedad y situación laboral de la vinculación, y fecha de inicio.
    /// </summary>
    public class NovedadPlanta
    {
        public decimal CodEmpleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal CodVinculacionNovedad { get; set; }
        public decimal CodSituacionLaboral { get; set; }
        public DateTime FechaIni { get; set; }
    }
}
