using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Screen model for a dependent-parent enrolment. It combines the request row, its enrolment
    /// data, and role, phase and read-only flags.
    /// </summary>
    public class PadreCotizanteViewModel
    {
        public Novedad_MFM Novedad { get; set; }
        public NovedadPadreCotizante_MFM NovedadPadreCotizante { get; set; }
        public decimal CODAFILIADO { get; set; }
        public int EDAD { get; set; }
        public string CIUDADNACIMIENTO { get; set; }
        public string NOMBREJUZGADO { get; set; }
        public string CIUDADRESIDENCIA { get; set; }
        public bool ESROLAFILIACION { get; set; }
        public bool ESROLINGRESOSRECAUDOS { get; set; }
        public decimal FASE { get; set; }
        public bool SOLOCONSULTA { get; set; }
        public string ZONA { get; set; }
        public decimal ACCION { get; set; }
        public MensualidadPago_M MensualidadPago { get; set; }
        /// <summary>
        /// Reads Novedad directly, so Novedad must be set first or this throws
        /// NullReferenceException. Null name parts join as in NovedadBeneficiarioViewModel, which
        /// leaves extra spaces.
        /// </summary>
        public string NOMBRECOMPLETO { get { return Novedad.NOMBRE1 + " " + Novedad.NOMBRE2 + " " + Novedad.APELLIDO1 + " " + Novedad.APELLIDO2; } }
        public string NOMBRENUEVOCOTIZANTE { get; set; }
        public DocumentoViewModel DOCUMENTO { get; set; } = new DocumentoViewModel();
    }
}
