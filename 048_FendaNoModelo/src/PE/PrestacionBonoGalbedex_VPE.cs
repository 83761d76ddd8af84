/*
 * Flattens one bond benefit into a single row. Each code field sits next to its text, such as
 * CODTIPOBONO with TIPOBONO, alongside employee, applicant, pension fund, filing and user data.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionBonoGalbedex_VPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODESTADOPRESTACIONBONO { get; set; }
        public decimal CODTIPOBONO { get; set; }
        public decimal CODSUBTIPOBONO { get; set; }
        public decimal CODTIPOTRAMITEBONO { get; set; }
        public string ESTADOPRESTACIONBONO { get; set; }
        public string TIPOTRAMITEBONO { get; set; }
        public string TIPOBONO { get; set; }
        public string SUBTIPOBONO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public decimal CODSOLICITANTE { get; set; }
        public string SOLICITANTE { get; set; }
        public string CODFONDOPENSION { get; set; }
        public string FONDOPENSION { get; set; }
        /// <summary>
        /// Nullable here, while PrestacionBono_MPE declares FECHASOLICITUD as a plain DateTime.
        /// </summary>
        public DateTime? FECHASOLICITUD { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string NUMERORADICADO { get; set; }
        public string USUARIODOCUMENTOS { get; set; }
        public string USUARIOSUSTANCIACION { get; set; }
        public string USUARIOFOMAG { get; set; }
        /// <summary>
        /// Non-nullable here but decimal? in PrestacionBono_MPE, so copying from that model needs
        /// an explicit conversion and a rule for null.
        /// </summary>
        public decimal CODCERTIFICADO { get; set; }
        public DateTime FECHAENTRADAVIGENCIAENTIDAD { get; set; }
        public decimal? SEMANASBONO { get; set; }
        public string TERMINOS { get; set; }
        public decimal? CODTERMINOS { get; set; }
        public string CODCONEXION { get; set; }
    }

}
