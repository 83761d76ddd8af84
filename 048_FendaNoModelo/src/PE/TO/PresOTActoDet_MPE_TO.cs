/*
 * Detail row for an act step, tied to CODPRESOTACTO and CODPRESOTACTOFLUJO. FECHA is nullable, so
 * it can be empty.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTActoDet_MPE_TO
    {
        public decimal CODPRESOTACTODET { get; set; }
        public decimal CODPRESOTACTO { get; set; }
        public decimal CODPRESOTACTOFLUJO { get; set; }
        public string ESTADO { get; set; }
        /// <summary>
        /// USUARIOASIGNADO and USUARIO are separate fields with no shown rule relating them.
        /// </summary>
        public string USUARIOASIGNADO { get; set; }
        public DateTime? FECHA { get; set; }
        public string USUARIO { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
