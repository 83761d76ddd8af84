using System;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Datos para actualizar una novedad de beneficiario con fecha futura.
    /// </summary>
    public class ActualizarNovedadBeneficiarioFutura_M
    {
        public decimal CODNOVEDAD { get; set; }

        public decimal CODESTADONOVEDAD { get; set; }

        public DateTime? FECHADESAFILIACION { get; set; }
    }
}
