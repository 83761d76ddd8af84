using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Gestión de la cuota parte de una entidad (fondo) en una prestación de pensión. CodFondo -1 marca que
    /// no se generan cuotas partes; Estado 1 En Consulta, 2 Aceptada, 3 Negada, 4 Con Observaciones,
    /// 5 Silencio Administrativo. EstadoGestion, EstadoRespuesta y ColorSemaforo los llena el proceso.
    /// </summary>
    public class CuotasPartesInfo
    {
        public decimal CodFondo { get; set; }
        public decimal? Estado { get; set; }
        public DateTime? FechaEntrega { get; set; }
        public string EstadoGestion { get; set; }
        public string EstadoRespuesta { get; set; }
        public string ColorSemaforo { get; set; }
        public decimal Dias { get; set; }
        public decimal Valor { get; set; }
        public decimal Porcentaje { get; set; }
    }
}
