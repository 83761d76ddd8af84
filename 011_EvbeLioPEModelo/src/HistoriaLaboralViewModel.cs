/*
 * Data shapes for a labor-history screen: severance values per period and per employee, a view
 * model that collects employee data, histories, advances, severance payments and FNA figures, and
 * the row types it holds. The only logic sits in HistoriaSalarial2, whose read-only properties
 * format the amount, turn the month number into a Spanish month name and take the day from the
 * date. The aliases fix HistoriaSalarial_MPE, Empleado, HistoriaLabConsolidada_MPP and
 * PagoCesantia_MCL to specific namespaces for the whole file.
 */
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using HistoriaSalarial_MPE = FendaNo.Modelo.Particular.PE.HistoriaSalarial_MPE;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Severance and interest for one employee, entity and period; the nullable fields hold partial
    /// and definitive benefit amounts and their FNA counterparts, any of which a record may lack.
    /// </summary>
    public class ValoresCesantias_MPE 
    {
        public decimal? NUMVINCULACION { get; set; }   
        public decimal CODEMPLEADO { get; set; }   
        public decimal CODENTIDAD { get; set; }   
        public decimal PERIODO { get; set; }   
        public decimal VALORCESANTIAS { get; set; }
        public decimal VALORINTERESES { get; set; }
        public decimal? VALORPRESTACIONESPAR { get; set; }
        public decimal? VALORPRESTACIONESDEF { get; set; }
        public decimal? VALORCESANTIASFNA { get; set; }
        public decimal? VALORINTERESESFNA { get; set; }
        public decimal? VALORPRESTACIONESPARFNA { get; set; }
        public decimal? VALORPRESTACIONESDEFFNA { get; set; }

    }

    /// <summary>
    /// Totals per employee; none is nullable, so an unset amount reads 0.
    /// </summary>
    public class ValoresCesantiasXEmpleado_M
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal VALORCESANTIAS { get; set; }
        public decimal VALORINTERESES { get; set; }
        public decimal VALORCESANTIASPRESCRITAS { get; set; }
        public decimal VALORPRESTACIONES { get; set; }                  

    }
    /// <summary>
    /// Most collections here start empty, but Anticipos, Anticipos2, PagosCesantias and
    /// PagosCesantias2 start null, and FechaFin is a plain DateTime that reads DateTime.MinValue
    /// until set.
    /// </summary>
    public class HistoriaLaboralViewModel
    {
        #region Propiedades

        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodPrestacionEconomica { get; set; }
        
        public Empleado Empleado { get; set; } = new Empleado();
        public SituacionLaboral_MPE SituacionLaboral { get; set; } = new SituacionLaboral_MPE();
        public InformacionEscalafon InformacionEscalafon { get; set; } = new InformacionEscalafon();
        public List<HistoriaLaboral> HistoriaLaboral { get; set; } = new List<HistoriaLaboral>();

        public decimal CodEmpleado { get; set; }
        public bool Respuesta { get; set; }
        public List<PrestacionEconomica_MPE> Anticipos { get; set; }
        public List<Anticipo> Anticipos2 { get; set; }

        public List<PagoCesantia_MCL> PagosCesantias { get; set; }
        public PagoCesantia_M PagosCesantias2 { get; set; }
        public decimal? SaldoFNA { get; set; }

        /// <summary>
        /// This list starts empty, so it can be enumerated without a null check even when nothing
        /// was loaded.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada { get; set; } = new List<HistoriaLabConsolidada_MPP>();

        public string MensajeAprobacion { get; set; }

        public HistoriaSalarialListas HistoriaSalarialListas { get; set; } = new HistoriaSalarialListas();
        public List<LiqVinculacionDet> LiqVinculacionDet { get; set; } = new List<LiqVinculacionDet>();
        public DateTime FechaFin { get; set; }

        public bool MostrarHistoriaLabConsolidada { get; set; }
        /// <summary>
        /// ValoresFNA starts empty; the three FNA amounts after it are nullable, so each can be
        /// missing, and ActivarFNASaldoInt is a separate flag that this code does not tie to them.
        /// </summary>
        public List<ValorInteresFNA_M> ValoresFNA { get; set; } = new List<ValorInteresFNA_M>();
        public decimal? ValoresReportadosFNA { get; set; }
        public decimal? AnticiposFNA { get; set; }
        public decimal? SaldoTotalFNA { get; set; }
        public bool ActivarFNASaldoInt { get; set; }
        public string MensajeHis1 { get; set; }
        public string MensajeHis2 { get; set; }

        #endregion


    }

    /// <summary>
    /// One period of FNA values: amount, interest and the advance of that period; only
    /// PrestacionAnticipo may be null.
    /// </summary>
    public class ValorInteresFNA_M
    {
        public decimal Periodo { get; set; }
        public decimal ValorFNA { get; set; }
        public decimal ValorInteres { get; set; }
        public decimal AnticipoPeriodo { get; set; }
        public decimal? PrestacionAnticipo { get; set; }

    }
    /// <summary>
    /// One labor-history entry with its administrative act and possession date and a start and end
    /// date, all nullable.
    /// </summary>
    public class HistoriaLaboral
    {
        #region Propiedades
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
        #endregion

    }

    public class InformacionEscalafon
    {
        #region Propiedades

        public string Grado { get; set; }   
        /// <summary>
        /// FechaEfectosFiscales is not nullable, unlike FechaActoAdministrativo, so it holds
        /// DateTime.MinValue until set.
        /// </summary>
        public DateTime FechaEfectosFiscales { get; set; }  
        public string NumeroActoAdministrativo { get; set; }   
        public DateTime? FechaActoAdministrativo { get; set; }
        public decimal Basico { get; set; }
        #endregion
    }

    public class Inconsistencia
    {
        public decimal CodInconsistencia { get; set; }  
        public string Entidad { get; set; }
        public string Descripcion { get; set; }  
        public string Ruta { get; set; }  
        public string AjusteAplicado { get; set; }  
        public string ObservacionesAjuste { get; set; }  
    }

    /// <summary>
    /// Salary history grouped by entity and job over a date range; the Conceptos list has no
    /// initializer and is null until assigned.
    /// </summary>
    public class HistoriaSalarial
    {
        #region Propiedades

        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string Cargo { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public List<HistoriaSalarialConcepto> Conceptos { get; set; }
        #endregion
    }

    public class HistoriaSalarialConcepto
    {
       
        #region Propiedades

        public string CodConcepto { get; set; }

        public string Concepto { get; set; }

        public decimal Valor { get; set; }
        #endregion
    }

    /// <summary>
    /// Salary history as flat rows: one concept and amount per entity, period and month, with
    /// read-only formatted views of the amount, the month and the date.
    /// </summary>
    public class HistoriaSalarial2
    {
        #region Propiedades

        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }

        public int Periodo { get; set; }
            public int Mes { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }

        public decimal Valor { get; set; }


        /// <summary>
        /// ToString("N") follows the current thread culture for separators and its default decimal
        /// count: under en-US a Valor of 1234.5 reads "1,234.50".
        /// </summary>
        public string ValorTexto
        {
            get { return Valor.ToString("N"); }
           
        }
        public DateTime Fecha { get; set; }
        public string TipoConcepto { get; set; }
        /// <summary>
        /// Maps Mes 1 to 12 to its Spanish month name, so 3 gives "Marzo"; any other value,
        /// including 0 when Mes was never set, gives "Mes Desconocido".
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
        /// The "dd" format keeps only the two-digit day of the month, so a Fecha on day 5 gives
        /// "05", with no month or year.
        /// </summary>
        public string FechaTexto
        {
            get { return string.Format("{0:dd}", Fecha); }
           
        }
        #endregion
    }

    /// <summary>
    /// Severance summary: totals of severance and interest plus two item lists that start empty;
    /// nothing here derives the totals from the lists, so they can disagree if set separately.
    /// </summary>
    public class PagoCesantia_M
    {

        #region Propiedades

        public decimal TotalCesantias { get; set; }

        public decimal TotalIntereses { get; set; }

        public List<PagoCesantiaItem_M> PagoCesantiaLista { get; set; } = new List<PagoCesantiaItem_M>();
        public List<PagoCesantia_MCL> PagoCesantiaLista2 { get; set; } = new List<PagoCesantia_MCL>();


        #endregion
    }

    /// <summary>
    /// One severance payment row for a period and an entity.
    /// </summary>
    public class PagoCesantiaItem_M
    {
        #region Propiedades

        public decimal Periodo { get; set; }

        public decimal ValorCesantias { get; set; }

        public decimal ValorIntereses { get; set; }

        public string Entidad { get; set; }
        #endregion
    }

    /// <summary>
    /// Neither list has an initializer, so both are null until assigned, even when the container
    /// itself exists.
    /// </summary>
    public class HistoriaSalarialListas
    {
        public List<HistoriaSalarial_MPE> HistoriaSalarialLista { get; set; }

        public List<LiqVinculacionDet> LiqVinculacionDetLista { get; set; }
    }

    /// <summary>
    /// Consolidated labor history for display: codes and dates are strings, while Dias,
    /// DiasAusencia and Semanas are decimals and FechaAfiliacion is a nullable DateTime.
    /// </summary>
    public class HistoriaLabConsolidadaViewModel
    {
        #region Propiedades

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
        #endregion
    }
}
