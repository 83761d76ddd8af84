using System;

namespace FendaNo.Modelo.PE
{
    public class PensionAsignacionDet_MPE
    {
        public string USUARIOREPARTO { get; set; }

        public decimal? CODESTADO { get; set; }
        public string ESTADO { get; set; }
        public decimal? FASE { get; set; }
        public DateTime? VIGENCIA { get; set; }
        public string QUIEN { get; set; }
        public string OBSERVACION { get; set; }
        public decimal? CODPENSIONASIGNACIONDET { get; set; }
        public decimal? CODREGISTROUSUARIO { get; set; }

        public decimal CODPRESTACION { get; set; }
        public decimal CODPENSIONASIGNACION { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// This is not nullable, so an unset FECHA is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }
}
