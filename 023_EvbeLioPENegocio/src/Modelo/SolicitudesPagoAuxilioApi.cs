using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Peticiones de pago de auxilios al API de prestaciones (CronogramaAuxiliosController), armadas por
    /// PagoAuxiliosPrc, AsignacionPagoAuxiliosPrc y RemoverPagoAuxiliosPrc de otra entidad. Solo los campos que unos y otros usan.
    /// </summary>
    public class AsignarPagoAuxilioRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioBeneficiario { get; set; }
        /// <summary>El cronograma en texto.</summary>
        public string Cronograma { get; set; }
        public decimal? CodCronograma { get; set; }
        public decimal? CodTipoPagoAuxilio { get; set; }
        public string Usuario { get; set; }
    }

    public class PagoAuxilioRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioBeneficiario { get; set; }
        /// <summary>La lista de bancos ya cargada; sin ella el proceso la vuelve a leer.</summary>
        public List<Banco_MPE> BancoLista { get; set; }
        public bool EsReporte { get; set; }
    }

    public class RemoverPagoAuxilioRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioBeneficiario { get; set; }
    }

    public class ReversarPagoAuxilioRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioBeneficiario { get; set; }
    }

    public class ActualizarMensajePagoAuxilioRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioBeneficiario { get; set; }
        public string Mensaje { get; set; }
    }
}
