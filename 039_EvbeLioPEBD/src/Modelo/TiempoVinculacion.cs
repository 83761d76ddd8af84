using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Vinculación del empleado con sus fechas de ingreso, retiro, nombramiento y posesión, como la lee PrestacionEconomicaBD.CargarTiempoVinculacion; ORIGEN marca de dónde sale la fila.
    /// </summary>
    public class TiempoVinculacion
    {
        public decimal NUMVINCULACION { get; set; }
        public DateTime FECHAINGRESO { get; set; }
        public DateTime? FECHARETIRO { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        public string ORIGEN { get; set; }
        public decimal? CODENTIDAD { get; set; }
        public string ENTIDAD { get; set; }
        public decimal? DIAS { get; set; }
        public decimal? DIASAUSENCIAS { get; set; }
    }
}
