namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Tabla CETILHISTORIALABORAL_TPP (BDContextoCertificacion_TO): historia laboral Cetil del empleado.
    /// </summary>
    public class CetilHistoriaLaboral_MPP_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
    }
}
