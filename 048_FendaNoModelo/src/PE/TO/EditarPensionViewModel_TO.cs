/*
 * Groups the data for editing one pension request. EditarPensionViewModel_TO gathers the employee,
 * situation, escalafón, work and salary history, Anticipos, PagosCesantias and
 * PrestacionAsignacion for one CodPrestacionEconomica. HistoriaSalarialPensionListas_TO bundles
 * salary and liquidation lists with the key dates, and HistoriaLaboralPreViewModel_TO is one
 * concept row in those lists.
 */
using FendaNo.Modelo.Particular.PE;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class EditarPensionViewModel_TO
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodProcesoPrestacion { get; set; }
        public bool Respuesta { get; set; }
        /// <summary>
        /// Starts null, unlike the five members that follow, which are created together with the
        /// model. Check it, Anticipos, PagosCesantias and PrestacionAsignacion before use.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP_TO> HistoriaLabConsolidada { get; set; }
        public Empleado_TO Empleado { get; set; } = new Empleado_TO();
        public SituacionLaboral_MPE_TO SituacionLaboral { get; set; } = new SituacionLaboral_MPE_TO();
        public InformacionEscalafon_TO InformacionEscalafon { get; set; } = new InformacionEscalafon_TO();
        public List<HistoriaLaboral_TO> HistoriaLaboral { get; set; } = new List<HistoriaLaboral_TO>();
        /// <summary>
        /// Only the container is created here. HistoriaSalarialListas_TO gives its two lists no
        /// initializer, so both stay null until they are filled.
        /// </summary>
        public HistoriaSalarialListas_TO HistoriaSalarialListas { get; set; } = new HistoriaSalarialListas_TO();
        public List<PrestacionEconomica_MPE_TO> Anticipos { get; set; }
        public List<Anticipo_TO> Anticipos2 { get; set; }

        public List<PagoCesantia_MCL_TO> PagosCesantias { get; set; }
        
        public PagoCesantia_M_TO PagosCesantias2 { get; set; }

        public decimal? SaldoFNA { get; set; }
        public bool Editar { get; set; }
        public decimal CodEmpleado { get; set; }
        public bool EsOrdenValido { get; set; }
        public PrestacionAsignacion_MPE_TO PrestacionAsignacion { get; set; }
        public string Usuario { get; set; }
        public bool ValidarUsuario { get; set; }
        public bool MostrarHistoriaLabConsolidada { get; set; }
    }

    public class HistoriaSalarialPensionListas_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public bool Liquidado { get; set; }
        public bool EsCuotasPartes { get; set; }
        /// <summary>
        /// This list and the two that follow start empty, so a new instance can be enumerated
        /// without null checks.
        /// </summary>
        public List<HistoriaLaboralPreViewModel_TO> HistoriaSalarialLista { get; set; } = new List<HistoriaLaboralPreViewModel_TO>();
        public List<LiqVinculacionPreDet_TO> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionPreDet_TO>();

        public List<PrestacionLiquidacionDet_M_TO> ListaLiquidacion { get; set; } = new List<PrestacionLiquidacionDet_M_TO>();
        public DateTime? FechaPosesion { get; set; }
        /// <summary>
        /// FechaStatus is the only non-nullable date in this class, so it reads DateTime.MinValue
        /// when unset.
        /// </summary>
        public DateTime FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaPrescripcion { get; set; }
        public string CodFactorLog { get; set; }

        public string ArchivoLog { get; set; }
    }

    public class HistoriaLaboralPreViewModel_TO
    {
        public string CODCONCEPTO { get; set; }

        public string CONCEPTO { get; set; }

        public decimal VALOR { get; set; }
        public string TIPO { get; set; }
    }
}
