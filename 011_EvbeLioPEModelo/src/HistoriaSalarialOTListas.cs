/*
 * Bundles one prestación's codes, state flags, liquidation detail lists, salary history rows and a
 * set of dates into a single carrier. Every list and liquidacionDatosFormulario starts as a new
 * instance, so readers can enumerate the lists or read the form data without a null check.
 * FactorManualConfig and every nullable date start as null. Members ending in Ref sit beside
 * CodPrestacionRef, and most of them mirror a member of the same stem without the suffix;
 * FechaPosesionRef has no such twin.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using EvbeLio.HG.Modelo;

namespace EvbeLio.PE.Modelo
{

    public class HistoriaSalarialOTListas
    {
        public decimal CodPrestacion { get; set; }
        public decimal? CodPrestacionRef { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        /// <summary>
        /// Liquidado is a plain bool and reads false until set, while Liquidar further down is a
        /// string whose values are not constrained here.
        /// </summary>
        public bool Liquidado { get; set; }
        public string CodFactorLog { get; set; }
        public string ArchivoLog { get; set; }
        /// <summary>
        /// ListaLiquidacionRef and ListaLiquidacion share the element type
        /// PrestacionLiquidacionDet_M, so the list a row sits in is what tells the two sets apart.
        /// </summary>
        public List<PrestacionLiquidacionDet_M> ListaLiquidacionRef { get; set; } = new List<PrestacionLiquidacionDet_M>();
        public List<PrestacionLiquidacionDet_M> ListaLiquidacion { get; set; } = new List<PrestacionLiquidacionDet_M>();
        public List<HistoriaLaboralPreViewModel> HistoriaSalarialLista { get; set; } = new List<HistoriaLaboralPreViewModel>();
        public List<LiqVinculacionPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionPreDet>();

        public OTSolicitud_DTO liquidacionDatosFormulario { get; set; } = new OTSolicitud_DTO();
        public DateTime? FechaRecurso { get; set; }
        public bool EsPen { get; set; }
        public bool EsCes { get; set; }
        public bool EsAux { get; set; }
        public string Liquidar { get; set; }
        public bool PuedeRecargar { get; set; }
        public DateTime? FechaPosesionRef { get; set; }
        public DateTime? FechaStatusRef { get; set; }
        public DateTime? FechaEfectividadRef { get; set; }
        public DateTime? FechaPrescripcionRef { get; set; }
        public DateTime? FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaPrescripcion { get; set; }
        public DateTime? FechaPrescripcionSED { get; set; }
        public DateTime? FechaPrescripcionGALBEDEX { get; set; }
        public bool EsCuotasPartes { get; set; }
        /// <summary>
        /// FactorManualConfig has no initializer, so it is null until assigned, unlike the lists
        /// above.
        /// </summary>
        public FactorManualConfiguracion_MPE FactorManualConfig { get; set; }
        public bool PuedeModificarFactorManual { get; set; }
        public bool EsSancionMora { get; set; }
        public DateTime? FechaMaximaPagoSED { get; set; }
        public DateTime? FechaMaximaPagoGALBEDEX { get; set; }

        public bool EsPrestacionSinReferencia { get; set; }
        public DateTime? FechaInicial { get; set; }
        public DateTime? FechaFinal { get; set; }
        public DateTime? FechaInicialRef { get; set; }
        public DateTime? FechaFinalRef { get; set; }
    }
}
