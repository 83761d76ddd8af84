namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Variables del reporte del certificado de ingresos y retenciones con que se parametriza cada petición
    /// (CertificacionIngRetGalbedexBD.CargarPeticionesCertificadoIR).
    /// </summary>
    public class VariablesRETFO
    {
        public decimal PCODEMPLEADO { get; set; }
    }
}
