/*
 * Describes one vinculacion period with a required FECHAINGRESO and optional FECHARETIRO,
 * NOMBRAMIENTO and POSESION dates and numbers, plus ORIGEN, entity and day counts.
 */
using System;
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TiempoVinculacion_TO_TO
    {
        public decimal NUMVINCULACION { get; set; }
        public DateTime FECHAINGRESO { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from DateTime.MinValue, which FECHAINGRESO holds when
        /// unset.
        /// </summary>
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
