using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Records which user a claim went to, who assigned it, and when.
    /// </summary>
    public class PresOTAsignacionDet_MPE
    {
        public string USUARIOREPARTO { get; set; }

        public decimal? CODPRESTAOTASIGNA { get; set; }
        public decimal? CODESTADO { get; set; }
        public string ESTADO { get; set; }
        public DateTime? VIGENCIA { get; set; }
        public string QUIEN { get; set; }
        public string OBSERVACION { get; set; }
        public decimal? CODOTASIGNACION { get; set; }
        public decimal? CODREGISTROUSUARIO { get; set; }

        public decimal CODPRESTACION { get; set; }
        public decimal CODASIGNACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }
}
