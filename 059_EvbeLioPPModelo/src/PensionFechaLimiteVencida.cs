using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Pensionado cuya prestación llegó a su fecha límite (PensionadoPrc.CargarPrestacionFechaLimiteVencida).
    /// </summary>
    public class PensionFechaLimiteVencida
    {
        public decimal NumVinculacion { get; set; }
        public DateTime? FechaVencimiento { get; set; }
        public string Email { get; set; }
        public string EmailPersonal { get; set; }
    }
}
