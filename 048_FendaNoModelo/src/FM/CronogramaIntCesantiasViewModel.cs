/*
 * Gathers the detail for one asignado: vinculaciones, prestaciones, pagos, cesantías values, FNA
 * values, embargos and a process log, along with several nullable balances. ValoresInteresesFNAVM
 * groups the FNA rows with three totals that DetalleIntCesantiasViewModel also carries under the
 * same names.
 */
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Pensionado;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class DetalleIntCesantiasViewModel
    {

        public decimal CodEntidad { get; set; }
        public decimal CodAsignado { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Nombres { get; set; }
        public List<VinculacionIntCesantias> VinculacionLista { get; set; }
        public List<DetalleIntCesPrestacion> PrestacionLista { get; set; }
        public List<DetalleIntCesPago> PagoLista { get; set; }
        /// <summary>
        /// ValoresCesantiasLista and ValoresFNA start empty, while VinculacionLista,
        /// PrestacionLista and PagoLista stay null until assigned.
        /// </summary>
        public List<ValoresCesantias_M> ValoresCesantiasLista { get; set; } = new List<ValoresCesantias_M>();
        public List<ValoresInteresesFNA_M> ValoresFNA { get; set; } = new List<ValoresInteresesFNA_M>();
        /// <summary>
        /// Balances are nullable, so an amount that was never computed stays null instead of 0.
        /// </summary>
        public decimal? Saldo { get; set; }
        public decimal? SaldoFinal { get; set; }
        public decimal? SaldoFNA { get; set; }
        public decimal? ValoresReportadosFNA { get; set; }
        public decimal? AnticiposFNA { get; set; }
        public decimal? SaldoTotalFNA { get; set; }
        public decimal? ValorInteres { get; set; }
        public decimal? ValorDescuentoEmbargo { get; set; }
        public AsignadoIntCesantias_MFM Asignado { get; set; }
        public DateTime? FechaAfiliacionGalbedex { get; set; }
        public DateTime? FechaCortePrestacion { get; set; }
        public DateTime? FechaDefuncion { get; set; }
        public decimal? SaldoSumCesantias { get; set; }

        /// <summary>
        /// EmbargosLista and LogProceso are not initialized and stay null until assigned.
        /// </summary>
        public List<InformacionEmbargos> EmbargosLista { get; set; }
        public List<ProcesoIntereses_M> LogProceso { get; set; }
    }
    public class ValoresInteresesFNA_M
    {
        public decimal Periodo { get; set; }

        public decimal ValorFNA { get; set; }

        public decimal ValorInteres { get; set; }

        public decimal AnticipoPeriodo { get; set; }

        /// <summary>
        /// The only nullable member of the row; the other amounts read as 0 when unset.
        /// </summary>
        public decimal? PrestacionAnticipo { get; set; }
    }

    public class ValoresInteresesFNAVM
    {
        /// <summary>
        /// Not initialized, unlike ValoresFNA on DetalleIntCesantiasViewModel, so it is null until
        /// assigned.
        /// </summary>
        public  List<ValoresInteresesFNA_M> ListaValoresIntereses { get; set; }

        public decimal? ValoresReportadosFNA { get; set; }

        public decimal? AnticiposFNA { get; set; }

        public decimal? SaldoTotalFNA { get; set; }
    }



    public class DetalleIntCesPrestacion
    {
        public string TipoPrestacion { get; set; }
        public string NumeroRadicacion { get; set; }
        public DateTime? FechaRadicacion { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
        public DateTime? FechaPago { get; set; }
        /// <summary>
        /// All dates and Valor are nullable, so any of them can be absent for a prestación.
        /// </summary>
        public decimal? Valor { get; set; }

        public string Entidad { get; set; }

    }

    public class DetalleIntCesPago
    {
        public decimal Periodo { get; set; }
        public decimal Valor { get; set; }

        public string Entidad { get; set; }
    }

    public class VinculacionIntCesantias
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        /// <summary>
        /// FechaIngresoEmpresa is required, while FechaPosesion and FechaRetiro are nullable, so
        /// only the latter two can be absent.
        /// </summary>
        public DateTime FechaIngresoEmpresa { get; set; }
        public DateTime? FechaPosesion { get; set; }
        public DateTime? FechaRetiro { get; set; }
        public decimal CodEstadoVinculacion { get; set; }
        public string EstadoVinculacion { get; set; }
    }

    public class ValoresCesantias_M
    {
        public ValoresCesantias_MPE ValoresCesantias { get; set; }
        public string Entidad { get; set; }
        /// <summary>
        /// Prescribe defaults to false when not set.
        /// </summary>
        public bool Prescribe { get; set; }
    }
}
