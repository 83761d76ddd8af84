namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Petición de la historia salarial consolidada de un empleado a la entidad principal (017
    /// ValidacionInformacionCertificacionPrc la arma; 008 CertificacionController.CargarHistoriaSalarial la recibe).
    /// </summary>
    public class CargarHistoriaSalarialCertRequest
    {
        public decimal CodEmpleado { get; set; }
    }
}
