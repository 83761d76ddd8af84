/*
 * Carries what a liquidation screen shows and what it sends back. LiquidarFalloViewModel holds the
 * case, role flags, process state and result rows. LiquidacionFalloReq is the request, with an
 * entity, a maximum payment date and cost settings, and it shares CodFactorLog with the view
 * model.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class LiquidarFalloViewModel
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodPrestacionRef { get; set; }
        public bool EsConsultor { get; set; }
        public bool EsCoordinador { get; set; }
        public bool TienePermisos { get; set; }
        public bool EsLiquidadorInte { get; set; }
        public string CodFactorLog { get; set; }
        public string ArchivoLog { get; set; }
        public Fallo_M Fallo { get; set; }
        public FalloInfo_M FalloInfo { get; set; }
        public Prestacion_MPE PrestacionFallo { get; set; }
        public ProcesoLiqFallo_M ProcesoLiquidacion { get; set; }
        /// <summary>
        /// Not initialized, so it is null until result rows are assigned.
        /// </summary>
        public List<LiquidacionFalloViewModel> Liquidacion { get; set; }
    }

    public class ProcesoLiqFallo_M
    {
        public decimal CodProceso { get; set; }
        public string Estado { get; set; }
        public string EstadoDescripcion { get; set; }
    }

    public class LiquidacionFalloViewModel
    {
        public decimal CodPrestacion { get; set; }

        public string CodFactor { get; set; }

        public string Factor { get; set; }

        public decimal Valor { get; set; }

        public decimal? CodTercero { get; set; }

        /// <summary>
        /// CodTercero and Tercero are both optional; a row without them leaves both null.
        /// </summary>
        public string Tercero { get; set; }
    }

    public class LiquidacionFalloReq
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEntidad { get; set; }
        /// <summary>
        /// Non-nullable, so a request built without it carries DateTime.MinValue.
        /// </summary>
        public DateTime FechaMaximaPago { get; set; }
        public bool LiquidarIntereses { get; set; }
        /// <summary>
        /// TieneCostas is a non-nullable number here, while Fallo_M keeps it nullable; ValorCostas
        /// stays nullable in both.
        /// </summary>
        public decimal TieneCostas { get; set; }
        public string TipoValorCosta { get; set; }
        public decimal? ValorCostas { get; set; }
        public string CodFactorLog { get; set; }
    }
}
