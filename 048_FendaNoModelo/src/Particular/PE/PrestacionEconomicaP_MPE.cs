/*
 * Economic benefit request record. It holds request and NURF numbers and dates, type,
 * classification and requester codes, notification contact data, state, process and resolution
 * codes, creation and state dates, and several payment, FOMAG and seizure amounts. Most fields are
 * nullable. Required decimals read 0 and the two required dates read DateTime.MinValue when they
 * are unset.
 */
using FendaNo.Modelo.Particular.PE;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class PrestacionEconomicaP_MPE
    {
        /// <summary>
        /// The key has no initializer and reads 0 until populated.
        /// </summary>
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string? NUMEROSOLICITUD { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string? NUMERONURF { get; set; }
        public DateTime? FECHANURF { get; set; }
        /// <summary>
        /// CODTIPOPRESTACION, CODEMPLEADO, CODTIPOSOLICITANTE, CODSOLICITANTE, CODTIPOTRAMITE,
        /// CODESTADOPRESTACION and CODENTIDAD are non-nullable and explicitly 0. A 0 here is
        /// indistinguishable from an unset code.
        /// </summary>
        public decimal CODTIPOPRESTACION { get; set; } = 0;
        public decimal? CODCLASIFICACION { get; set; }
        public decimal CODEMPLEADO { get; set; } = 0;
        public decimal CODTIPOSOLICITANTE { get; set; } = 0;
        public decimal CODSOLICITANTE { get; set; } = 0;
        /// <summary>
        /// SOLICITANTE is nullable, so the null! initializer just leaves it null.
        /// </summary>
        public string? SOLICITANTE { get; set; } = null!;
        public string? USUARIOASIGNADO { get; set; }
        public string? OBSERVACIONES { get; set; }
        public decimal? CODTIPOFUNCIONARIO { get; set; }
        public decimal? CODMOTIVOSOLICITUD { get; set; }
        public decimal? MONTOSOLICITADO { get; set; }
        public decimal? EDAD { get; set; }
        public DateTime? FECHASTATUS { get; set; }
        public decimal? CODTIPOTERCERO { get; set; }
        public decimal? CODLUGARNOTIFICACION { get; set; }
        public string? DIRECCION { get; set; }
        public string? TELEFONO { get; set; }
        public string? MOVIL { get; set; }
        public string? EMAIL { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public string? CODPOSTAL { get; set; }
        public string? OBSDATOSNOTIFICACION { get; set; }
        public string? LUGARNOTIFICACIONOTRO { get; set; }
        public decimal CODTIPOTRAMITE { get; set; } = 0;
        /// <summary>
        /// CARGARHISTORIA is a non-nullable string that starts as null through null!, so it needs a
        /// value before use.
        /// </summary>
        public string CARGARHISTORIA { get; set; } = null!;
        public decimal CODESTADOPRESTACION { get; set; } = 0;
        public decimal? CODMOTIVODESISTIMIENTO { get; set; }
        public string? OBSDESISTIMIENTO { get; set; }
        public decimal CODENTIDAD { get; set; } = 0;
        /// <summary>
        /// FECHACREACION and FECHAESTADO are the only non-nullable dates here.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAESTADO { get; set; }
        public string? APLICOCRONOGRAMA { get; set; }
        public string? CODCRONOGRAMA { get; set; }
        /// <summary>
        /// VALOR is nullable but starts at 0. VALORPAGO, VALORFOMAG, VALOREMBARGOS and the other
        /// amounts start as null.
        /// </summary>
        public decimal? VALOR { get; set; } = 0;
        public string? RESPUESTAPAGO { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public decimal? CODRESULTADOPRESTACION { get; set; }
        /// <summary>
        /// ESMIGRACION, ESHISLABCONSOLIDADA, VALORCONFIRMADO and APLICOCRONOGRAMA are strings, not
        /// bools. VALORES is text and separate from the decimal VALOR.
        /// </summary>
        public string? ESMIGRACION { get; set; }
        public string? VALORES { get; set; }
        public decimal? VALORPAGO { get; set; }
        public string? USUARIOCERTIFICADO { get; set; }
        public string? USUARIODOCUMENTOS { get; set; }
        public decimal? VALORFOMAG { get; set; }
        public DateTime? FECHALIQUIDACION { get; set; }
        public decimal? VALOREMBARGOS { get; set; }
        public decimal? VALOREMBARGOSFOMAG { get; set; }
        public string? USUARIOFOMAG { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? VALORREPORTADO { get; set; }
        public string? ESHISLABCONSOLIDADA { get; set; }
        public decimal? CODPRESTACIONESTADOTRAMITE { get; set; }
        public string? VALORCONFIRMADO { get; set; }
        public decimal? VALORFINALCONFIRMADO { get; set; }
        public decimal? VALORINTERESES { get; set; }
        public string? CODIGOSAPLICADOS { get; set; }
        public string? RADICADOPOROFICIO { get; set; }
        public string? RADICADOPOROFICIONIT { get; set; }
        public string? CODASIGNADOINTCES { get; set; }    
    }
}
