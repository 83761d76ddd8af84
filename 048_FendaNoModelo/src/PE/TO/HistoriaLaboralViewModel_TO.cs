/*
 * Defines the models that show a person's work and salary history for one CodPrestacionEconomica.
 * HistoriaLaboralViewModel_TO is the root: when constructed it creates its employee, situation,
 * escalafón, history, consolidated history, salary lists and liquidation details, while Anticipos,
 * PagosCesantias and SaldoFNA stay null. The other classes are its rows and sub-blocks.
 * HistoriaSalarial2_TO also turns its raw month, amount and date into display text, and
 * PagoCesantia_M_TO builds its two lists in its constructor.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.Particular.PE;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class HistoriaLaboralViewModel_TO
    {
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodPrestacionEconomica { get; set; }

        public decimal CodEmpleado { get; set; }

        public bool Respuesta { get; set; }
        public Empleado_MPE Empleado { get; set; } = new Empleado_MPE();
        public SituacionLaboral_MIPE SituacionLaboral { get; set; } = new SituacionLaboral_MIPE();
        public InformacionEscalafon_TO InformacionEscalafon { get; set; } = new InformacionEscalafon_TO();
        public List<HistoriaLaboral_TO> HistoriaLaboral { get; set; } = new List<HistoriaLaboral_TO>();

        /// <summary>
        /// Created empty here, whereas EditarPensionViewModel_TO leaves its consolidated list null
        /// and uses HistoriaLabConsolidada_MPP_TO elements.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada { get; set; } = new List<HistoriaLabConsolidada_MPP>();

        /// <summary>
        /// The container exists, but its two lists are null until they are assigned.
        /// </summary>
        public HistoriaSalarialListas_TO HistoriaSalarialListas { get; set; } = new HistoriaSalarialListas_TO();
        public List<PrestacionEconomica_MPE_TO> Anticipos { get; set; }
        public List<Anticipo_TO> Anticipos2 { get; set; }
        public List<PagoCesantia_MCL_TO> PagosCesantias { get; set; }
        public PagoCesantia_M_TO PagosCesantias2 { get; set; }

        public decimal? SaldoFNA { get; set; }
        public string MensajeAprobacion { get; set; }

        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue when no end date is set.
        /// </summary>
        public DateTime FechaFin { get; set; }

        public bool MostrarHistoriaLabConsolidada { get; set; }
        public List<LiqVinculacionDet_TO> LiqVinculacionDet { get; set; } = new List<LiqVinculacionDet_TO>();
    }
    /// <summary>
    /// One history entry for an entity. All four dates are nullable, so any of them may be missing
    /// without affecting the others.
    /// </summary>
    public class HistoriaLaboral_TO
    {
        public decimal CodHistoriaLaboral { get; set; }
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodEntidad { get; set; }
        public string Novedad { get; set; }
        public string ActoAdministrativo { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
        public DateTime? PosesionFecha { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }

        public string Entidad { get; set; }
    }

    /// <summary>
    /// FechaEfectosFiscales is non-nullable while FechaActoAdministrativo is nullable, so the
    /// instance that the view models create by default shows DateTime.MinValue for the first.
    /// </summary>
    public class InformacionEscalafon_TO
    {
        public string Grado { get; set; }
        public DateTime FechaEfectosFiscales { get; set; }
        public string NumeroActoAdministrativo { get; set; }

        public DateTime? FechaActoAdministrativo { get; set; }
    }

    /// <summary>
    /// Describes one inconsistency: its entity, description, path and the adjustment applied, all
    /// as text beside a decimal code.
    /// </summary>
    public class Inconsistencia_TO
    {
        public decimal CodInconsistencia { get; set; }
        public string Entidad { get; set; }
        public string Descripcion { get; set; }
        public string Ruta { get; set; }
        public string AjusteAplicado { get; set; }
        public string ObservacionesAjuste { get; set; }
    }

    /// <summary>
    /// Groups salary concepts for one entity and position over FechaIni to FechaFin. Conceptos has
    /// no initializer and is null until set.
    /// </summary>
    public class HistoriaSalarial_TO
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string Cargo { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }

        public List<HistoriaSalarialConcepto_TO> Conceptos { get; set; }
    }

    public class HistoriaSalarialConcepto_TO
    {
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
    }

    /// <summary>
    /// Flat form of the salary history with one concept per row, keyed by entity, Periodo and Mes,
    /// plus computed display text.
    /// </summary>
    public class HistoriaSalarial2_TO
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        /// <summary>
        /// Periodo and Mes are int here, while PagoCesantiaItem_M_TO.Periodo is decimal.
        /// </summary>
        public int Periodo { get; set; }
        public int Mes { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
        public DateTime Fecha { get; set; }
        public string TipoConcepto { get; set; }
        /// <summary>
        /// Formats Valor with the current culture's number format and its default of two decimals,
        /// so 1234.5 gives "1,234.50" under en-US and changes with the culture.
        /// </summary>
        public string ValorTexto { get { return Valor.ToString("N"); } }

        /// <summary>
        /// Maps Mes 1 to 12 to Spanish month names, so 3 gives "Marzo". A value of 0, 13 or
        /// anything else falls to the default and returns "Mes Desconocido" instead of throwing.
        /// </summary>
        public string MesLetras
        {
            get
            {
                switch (Mes)
                {
                    case 1:
                        return "Enero";
                    case 2:
                        return "Febrero";
                    case 3:
                        return "Marzo";
                    case 4:
                        return "Abril";
                    case 5:
                        return "Mayo";
                    case 6:
                        return "Junio";
                    case 7:
                        return "Julio";
                    case 8:
                        return "Agosto";
                    case 9:
                        return "Septiembre";
                    case 10:
                        return "Octubre";
                    case 11:
                        return "Noviembre";
                    case 12:
                        return "Diciembre";
                    default:
                        return "Mes Desconocido";
                }
            }
        }

        /// <summary>
        /// Returns only the two-digit day of Fecha, so 5 March gives "05"; the month and year are
        /// dropped.
        /// </summary>
        public string FechaTexto { get { return $"{Fecha:dd}"; } }
    }

    /// <summary>
    /// The totals are plain settable fields and are never computed from the lists.
    /// </summary>
    public class PagoCesantia_M_TO
    {
        /// <summary>
        /// Creates both lists, so a new instance has empty rather than null lists until a caller
        /// assigns null.
        /// </summary>
        public PagoCesantia_M_TO()
        {
            PagoCesantiaLista = new List<PagoCesantiaItem_M_TO>();
            PagoCesantiaLista2 = new List<PagoCesantia_MCL>();
        }

        public decimal TotalCesantias { get; set; }
        public decimal TotalIntereses { get; set; }
        public List<PagoCesantiaItem_M_TO> PagoCesantiaLista { get; set; }
        public List<PagoCesantia_MCL> PagoCesantiaLista2 { get; set; }
    }

    public class PagoCesantiaItem_M_TO
    {
        public decimal Periodo { get; set; }
        public decimal ValorCesantias { get; set; }
        public decimal ValorIntereses { get; set; }
        public string Entidad { get; set; }
    }

    /// <summary>
    /// Neither list has an initializer, so both are null in a new instance, even when a view model
    /// creates the container itself.
    /// </summary>
    public class HistoriaSalarialListas_TO
    {
        public List<FendaNo.Modelo.Particular.PE.HistoriaSalarial_MPE> HistoriaSalarialLista { get; set; }
        public List<LiqVinculacionDet_TO> LiqVinculacionDetLista { get; set; }
    }
    /// <summary>
    /// Every field through PosesionNumero is a string, including the dates FechaAA, FechaPosesion,
    /// Desde and Hasta. These show whatever text was set and must be parsed before they can be
    /// compared as dates. Only Dias, DiasAusencia, Semanas and FechaAfiliacion are typed.
    /// </summary>
    public class HistoriaLabConsolidadaViewModel_TO
    {
        public string CodHistoriaLabConsolidada { get; set; }
        public string CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string TipoEntidad { get; set; }
        public string CodNovedad { get; set; }
        public string Novedad { get; set; }
        public string TipoAA { get; set; }
        public string NumeroAA { get; set; }
        public string FechaAA { get; set; }
        public string FechaPosesion { get; set; }
        public string Desde { get; set; }
        public string Hasta { get; set; }
        public string CodEstado { get; set; }
        public string Estado { get; set; }
        public string Agregado { get; set; }
        public string PosesionNumero { get; set; }

        public decimal Dias { get; set; }
        public decimal DiasAusencia { get; set; }
        public decimal Semanas { get; set; }
        public DateTime? FechaAfiliacion { get; set; }
    }

    /// <summary>
    /// Bundles lists of several model types, three of them from FendaNo.Modelo.FM. No list has an
    /// initializer, so each one is null until set.
    /// </summary>
    public class PrestacionExterna_M_TO
    {
        public List<PrestacionEconomica_MPE> PrestacionEconomicaLista { get; set; }
        public List<PrestacionInformacion_MPE> PrestacionInformacionLista { get; set; }
        public List<RespuestaPrestacion_MPE> RespuestaPrestacionLista { get; set; }
        public List<PagoCesantia_MCL> PagoCesantiaLista { get; set; }
        public List<FendaNo.Modelo.FM.Afiliado_MFM> AfiliadoLista { get; set; }
        public List<FendaNo.Modelo.FM.NovPeriodica_MFM> NovPeriodicaLista { get; set; }
        public List<FendaNo.Modelo.FM.Embargo_MFM> EmbargoLista { get; set; }
    }
}
