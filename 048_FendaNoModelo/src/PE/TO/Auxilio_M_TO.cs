/*
 * Holds the editable fields of a benefit request and maps them to an Auxilio_MPE through Dto.
 * Several codes come with text labels (TipoPrestacion, SubTipoPrestacion, TipoTramite,
 * TxtDisminucionCapLab) that Dto does not copy. Only codes, dates and amounts reach the record,
 * and the benefit code is supplied by the caller.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class Auxilio_M_TO
    {
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public DateTime? FechaOcurrenciaEvento { get; set; }
        public DateTime? Fechadictamen { get; set; }
        public decimal? DisminucionCapLab { get; set; }
        /// <summary>
        /// Not written by Dto; only the decimal DisminucionCapLab is carried into the record.
        /// </summary>
        public string TxtDisminucionCapLab { get; set; }
        public decimal CodProcesoPaso { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        /// <summary>
        /// Copied to FECHAESTADO as is, so if it was never set the record gets DateTime.MinValue.
        /// </summary>
        public DateTime FechaEstado { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public decimal? ValorGastos { get; set; }
        public decimal? CodCausaFallecimiento { get; set; }
        public DateTime? FechaPrescripcion { get; set; }        
        public decimal? MesCodPresPen { get; set; }

        /// <summary>
        /// Copies each value straight across, with no FormatoTexto call, since no name fields are
        /// mapped here. Nullable dates and amounts stay null, and DisminucionCapLab lands in
        /// DISMININUCIONCAPLAB. A null modelo throws NullReferenceException at the first field
        /// read.
        /// </summary>
        public static Auxilio_MPE Dto(Auxilio_M_TO modelo, decimal codPrestacion)
        {
            var dto = new Auxilio_MPE
            {
                CODPRESTACION = codPrestacion,
                CODTIPOPRESTACION = modelo.CodTipoPrestacion,
                CODSUBTIPOPRESTACION = modelo.CodSubTipoPrestacion,
                CODTIPOTRAMITE = modelo.CodTipoTramite,
                CODSOLICITANTE = modelo.CodSolicitante,
                SOLICITANTE = modelo.Solicitante,
                FECHAOCURRENCIAEVENTO = modelo.FechaOcurrenciaEvento,
                FECHADICTAMEN = modelo.Fechadictamen,
                DISMININUCIONCAPLAB = modelo.DisminucionCapLab,
                CODPROCESOPASO = modelo.CodProcesoPaso,
                CODESTADOPRESTACION = modelo.CodEstadoPrestacion,
                FECHAESTADO = modelo.FechaEstado,
                NUMRADICADO = modelo.NumRadicado,
                FECHARADICADO = modelo.FechaRadicado,
                VALORGASTOS = modelo.ValorGastos,
                CODCAUSAFALLECIMIENTO = modelo.CodCausaFallecimiento,
                FECHAPRESCRIPCION = modelo.FechaPrescripcion,
                MESCODPRESPEN = modelo.MesCodPresPen,
            };
            return dto;
        }    
    }
}
