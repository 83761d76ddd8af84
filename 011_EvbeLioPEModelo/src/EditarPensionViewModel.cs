/*
 * Plain data holders with no logic: a view model for editing a pension benefit that gathers
 * employee data, labor and salary history, advances and severance payments; a container for
 * pension salary-history lists and recognised-pension figures; row types; and five request models
 * that each pair one benefit record with its notification act and an entity code. Other code sets
 * and reads every value. The alias makes PagoCesantia_MCL refer to the EvbeLio.PP.Modelo type.
 */
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    public class EditarPensionViewModel
    {
        #region Propiedades

        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodProcesoPrestacion { get; set; }
        public bool Respuesta { get; set; }

        /// <summary>
        /// These four start as empty instances, so a new view model can be read without null checks
        /// on them; the members with no initializer below stay null until assigned.
        /// </summary>
        public Empleado Empleado { get; set; } = new Empleado();
        public SituacionLaboral_MPE SituacionLaboral { get; set; } = new SituacionLaboral_MPE();
        public InformacionEscalafon InformacionEscalafon { get; set; } = new InformacionEscalafon();
        public List<HistoriaLaboral> HistoriaLaboral { get; set; } = new List<HistoriaLaboral>();

        /// <summary>
        /// Several values come in two shapes: Anticipos holds benefit records and Anticipos2 holds
        /// Anticipo items, PagosCesantias is a list and PagosCesantias2 a totals object.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada { get; set; }
        public List<PrestacionEconomica_MPE> Anticipos { get; set; }
        public List<Anticipo> Anticipos2 { get; set; }
        public List<PagoCesantia_MCL> PagosCesantias { get; set; }
        public PagoCesantia_M PagosCesantias2 { get; set; }
        /// <summary>
        /// SaldoFNA is nullable, so a missing balance (null) stays distinct from a balance of zero.
        /// </summary>
        public decimal? SaldoFNA { get; set; }


        #endregion
        public bool Editar { get; set; }
        /// <summary>
        /// The container starts non-null, but its two lists have no initializer and are null until
        /// filled.
        /// </summary>
        public HistoriaSalarialListas HistoriaSalarialListas { get; set; } = new HistoriaSalarialListas();

        public decimal CodEmpleado { get; set; }
        public bool EsOrdenValido { get; set; }
        public PrestacionAsignacion_MPE PrestacionAsignacion { get; set; }

        public string Usuario { get; set; }
        public bool ValidarUsuario { get; set; }
        public bool MostrarHistoriaLabConsolidada { get; set; }
    }
    public class HistoriaSalarialPensionListas
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public bool Liquidado { get; set; }
        public bool EsCuotasPartes { get; set; }
        /// <summary>
        /// FechaStatus is a plain DateTime and reads DateTime.MinValue if never set, while the
        /// other dates in this class are nullable.
        /// </summary>
        public DateTime? FechaPosesion { get; set; }
        public DateTime FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaPrescripcion { get; set; }
        public string CodFactorLog { get; set; }
        public string ArchivoLog { get; set; }
        
        public DateTime? FechaRetiro { get; set; }
        public decimal UltimoSalario { get; set; }
        /// <summary>
        /// PensionReconocida and FactorManualConfig have no initializer, unlike PensionMesada and
        /// the three lists, which start as empty instances.
        /// </summary>
        public PensionReconocidaPensionado PensionReconocida { get; set; }

        public DateTime? FechaDeceso {  get; set; }

        #region Propiedades
        public PensionMesada_MPE PensionMesada { get; set; } = new PensionMesada_MPE();

        public List<HistoriaLaboralPreViewModel> HistoriaSalarialLista { get; set; } = new List<HistoriaLaboralPreViewModel>(); 
        public List<LiqVinculacionPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionPreDet>();
        
        public List<PrestacionLiquidacionDet_M> ListaLiquidacion { get; set; } = new List<PrestacionLiquidacionDet_M>();

        public FactorManualConfiguracion_MPE FactorManualConfig { get; set; }

        public bool PuedeModificarFactorManual { get; set; }
        #endregion


    }


    /// <summary>
    /// One pension salary-history row: concept code and name, amount and a type string.
    /// </summary>
    public class HistoriaLaboralPreViewModel
    {
        

        #region Propiedades

        public string CODCONCEPTO { get; set; } // CATRECODIGO
        public string CONCEPTO { get; set; }    // CATRENOMBRE
        public decimal VALOR { get; set; }
        public string TIPO { get; set; }
        #endregion

    }
    /// <summary>
    /// Every amount and date here is nullable, so each figure of the recognised pension can be
    /// absent independently of the others.
    /// </summary>
    public class PensionReconocidaPensionado
    {
        public string NumeroResolucion { get; set; }
        public DateTime? FechaActo { get; set; }
        public string TipoPension { get; set; }
        public decimal? ValorStatus { get; set; }
        public decimal? ValorEfectividad { get; set; }
        public decimal? ValorMesada { get; set; }
        public decimal? NumeroMesadas { get; set; }
        public string TipoVinculacion { get; set; }
        public DateTime? FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaIngresoNomina { get; set; }

        public decimal? IdentificadorRef { get; set; }
        public decimal? NumVinculacionRef { get; set; }
        public decimal? CodPension { get; set; }

    }

    /// <summary>
    /// All five ValidarSolicitud models share this shape: a benefit record of one kind, its
    /// notification act and a decimal entity code.
    /// </summary>
    public class ValidarSolicitudBono_M {
        #region Propiedades
        public PrestacionBono_MPE PrestacionBono { get; set; }
        public ActoNotifiBono_MPE ActoNotficacion { get; set; }
        public decimal CodEntidad { get; set; }
        #endregion

    }


    public class ValidarSolicitudOT_M
    {
        #region Propiedades
        public PrestacionOT_VPE PrestacionOT { get; set; }
        public ActoNotificaPresOT_MPE ActoNotifica { get; set; }
        public decimal CodEntidad { get; set; }
        #endregion

    }

    public class ValidarSolicitudPension_M
    {
        #region Propiedades
        public PrestacionPension_MPE PrestacionPension { get; set; }
        public ActoNotifPension_MPE ActoNotficacion { get; set; }
        public decimal CodEntidad { get; set; }
        #endregion

    }

    public class ValidarSolicitudAuxilio_M
    {
        #region Propiedades
        public Auxilio_MPE Auxilio { get; set; }
        public ActoNotifAuxilio_MPE ActoNotficacion { get; set; }
        public decimal CodEntidad { get; set; }
        #endregion

    }
    public class ValidarSolicitudTraslado_M
    {
        #region Propiedades
        public PrestacionTraslado_MPE PrestacionTraslado { get; set; }
        public ActoNotifiTraslado_MPE ActoNotficacion { get; set; }
        public decimal CodEntidad { get; set; }
        #endregion

    }
}
