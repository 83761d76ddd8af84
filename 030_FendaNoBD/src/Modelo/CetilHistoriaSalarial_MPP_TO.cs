namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Tabla CETILHISTORIASALARIAL_TPP (BDContextoCertificacion_TO): historia salarial Cetil del empleado.
    /// </summary>
    public class CetilHistoriaSalarial_MPP_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
