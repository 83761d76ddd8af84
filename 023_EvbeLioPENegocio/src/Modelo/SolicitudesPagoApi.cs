using System;
using System.Collections.Generic;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Respuesta del pago de una prestación (CronogramaController/CronogramaOTController, V1/ActualizarMensajePago):
    /// Tipo "P" prestación, "B" beneficiario, "PV"/"BV" solo el valor reportado.
    /// </summary>
    public class ActualizarRespuestaPagoRequest
    {
        public decimal CodPrestacionEconomica { get; set; }
        public string Tipo { get; set; }
        public string Mensaje { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public DateTime? FechaPago { get; set; }
        public decimal? ValorReportado { get; set; }
    }

    public class ActualizarRespuestaPagoResponse
    {
        public string Mensaje { get; set; }
    }
}

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Peticiones de pago de prestaciones OT al API de prestaciones (CronogramaOTController), armadas por
    /// PagoOTPrc, AsignacionPagoOTPrc y RemoverPagoOTPrc de otra entidad. Solo los campos que unos y otros usan.
    /// </summary>
    public class PagoOTRequest
    {
        public decimal CodPrestacion { get; set; }
        public string UsuarioGalbedex { get; set; }
        /// <summary>La lista de bancos ya cargada; sin ella el proceso la vuelve a leer.</summary>
        public List<Banco_MPE> BancoLista { get; set; }
        public bool EsReporte { get; set; }
    }

    public class AsignarPagoOTRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodBeneficiario { get; set; }
        public string CodCronogramaTexto { get; set; }
        public string UsuarioPaoGalbedex { get; set; }
        public bool ActualizarValorPago { get; set; }
    }

    public class ActualizarRespuestaPagoOTRequest
    {
        public decimal CodPrestacion { get; set; }
        public string Mensaje { get; set; }
        public string Tipo { get; set; }
    }

    public class AsignarPagoPrestacionOTResponse
    {
        public string Mensaje { get; set; }
    }

    public class ActualizarRespuestaPagoOTResponse
    {
        public string Mensaje { get; set; }
    }

    public class RemoverPagoPrestacionOTRequest
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodBeneficiario { get; set; }
    }
}
