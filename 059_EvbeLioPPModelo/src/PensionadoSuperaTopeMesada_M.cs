using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Datos del correo que avisa que una mesada supera el tope (Confirmar.ValidarTopeMaximoMesada).
    /// </summary>
    public class PensionadoSuperaTopeMesada_M
    {
        public string Usuario { get; set; }
        public string NumeroDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public decimal ValorMesadaActual { get; set; }
        public decimal ValorMesadaNueva { get; set; }
        public DateTime Fecha { get; set; }
    }
}
