namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Modelo para almacenar los bonos pensionales.
    /// </summary>
    public class PrestacionBono_MPE
    {
        /// <summary>
        /// Campo codprestacion.
        /// </summary>
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// Campo codestadoprestacionbono.
        /// </summary>
        public decimal CODESTADOPRESTACIONBONO { get; set; }
        /// <summary>
        /// Campo codtipobono.
        /// </summary>
        public decimal CODTIPOBONO { get; set; }
        /// <summary>
        /// Campo codsubtipobono.
        /// </summary>
        public decimal CODSUBTIPOBONO { get; set; }
        /// <summary>
        /// Campo codtipotramitebono.
        /// </summary>
        public decimal CODTIPOTRAMITEBONO { get; set; }
        /// <summary>
        /// Campo codsolicitante.
        /// </summary>
        public decimal CODSOLICITANTE { get; set; }
        /// <summary>
        /// Campo solicitante.
        /// </summary>
        public string SOLICITANTE { get; set; }
        /// <summary>
        /// Campo fechastatus.
        /// </summary>
        public DateTime? FECHASTATUS { get; set; }
        /// <summary>
        /// Campo fechasolicitud.
        /// </summary>
        public DateTime FECHASOLICITUD { get; set; }
        /// <summary>
        /// Campo fechaestado.
        /// </summary>
        public DateTime? FECHAESTADO { get; set; }
        /// <summary>
        /// Campo fecharadicado.
        /// </summary>
        public DateTime? FECHARADICADO { get; set; }
        /// <summary>
        /// Campo numeroradicado.
        /// </summary>
        public string NUMERORADICADO { get; set; }
        /// <summary>
        /// Campo usuarioasignado.
        /// </summary>
        public string USUARIOASIGNADO { get; set; }
        /// <summary>
        /// Campo fondopension.
        /// </summary>
        public string FONDOPENSION { get; set; }
        /// <summary>
        /// Campo codfondopension.
        /// </summary>
        public string CODFONDOPENSION { get; set; }
        /// <summary>
        /// Campo codempleado.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// Campo empleado.
        /// </summary>
        public string EMPLEADO { get; set; }
        /// <summary>
        /// Campo numerocuenta.
        /// </summary>
        public string NUMEROCUENTA { get; set; }
        /// <summary>
        /// Campo codbanco.
        /// </summary>
        public decimal CODBANCO { get; set; }
        /// <summary>
        /// Campo codcuentatipo.
        /// </summary>
        public string CODCUENTATIPO { get; set; }
        /// <summary>
        /// Campo codcertificado.
        /// </summary>
        public decimal? CODCERTIFICADO { get; set; }
        /// <summary>
        /// Campo fechaentradavigenciaentidad.
        /// </summary>
        public DateTime FECHAENTRADAVIGENCIAENTIDAD { get; set; }
        /// <summary>
        /// Campo semanasbono.
        /// </summary>
        public decimal? SEMANASBONO { get; set; }
        /// <summary>
        /// Campo fechainicioempleado.
        /// </summary>
        public DateTime FECHAINICIOEMPLEADO { get; set; }
        /// <summary>
        /// Campo estadopago.
        /// </summary>
        public string ESTADOPAGO { get; set; }
        /// <summary>
        /// Campo codcronogramapago.
        /// </summary>
        public string CODCRONOGRAMAPAGO { get; set; }
        /// <summary>
        /// Campo respuestapago.
        /// </summary>
        public string RESPUESTAPAGO { get; set; }
    }
}
