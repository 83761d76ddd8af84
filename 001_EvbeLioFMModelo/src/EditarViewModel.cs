/*
 * Holds every value one edit view works with and has no logic of its own. It carries process and
 * record codes, an employee with labour, rank and salary data, advances, severance payments, FNA
 * amounts, and flags for editing, validation and display. Some members start as empty instances
 * and others start null, so code that reads it must know which is which.
 */
using System.Collections.Generic;
using EvbeLio.PE.Modelo;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using Anticipo = FendaNo.Modelo.PE.Anticipo;
using PrestacionAsignacion_MPE = FendaNo.Modelo.PE.PrestacionAsignacion_MPE;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;

namespace EvbeLio.FM.Modelo
{
    public class EditarViewModel
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodProcesoPrestacion { get; set; }
        public bool Respuesta { get; set; }
        /// <summary>
        /// HistoriaLabConsolidada, Anticipos, Anticipos2, PagosCesantias, PagosCesantias2 and
        /// PrestacionAsignacion stay null until assigned. The next five members and ValoresFNA
        /// start as new empty objects, so reading them never meets null.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada { get; set; }
        public Empleado Empleado { get; set; } = new Empleado();
        public SituacionLaboral_MPE SituacionLaboral { get; set; } = new SituacionLaboral_MPE();
        public InformacionEscalafon InformacionEscalafon { get; set; } = new InformacionEscalafon();
        public List<HistoriaLaboral> HistoriaLaboral { get; set; } = new List<HistoriaLaboral>();
        public HistoriaSalarialListas HistoriaSalarialListas { get; set; } = new HistoriaSalarialListas();
        /// <summary>
        /// Anticipos holds PrestacionEconomica_MPE items, while Anticipos2 holds Anticipo items
        /// from another model namespace.
        /// </summary>
        public List<PrestacionEconomica_MPE> Anticipos { get; set; }

        public List<Anticipo> Anticipos2 { get; set; }
        public List<PagoCesantia_MCL> PagosCesantias { get; set; }
        public PagoCesantia_M PagosCesantias2 { get; set; }

        /// <summary>
        /// The FNA amounts here are nullable, so null means no value was set, which is not the same
        /// as zero.
        /// </summary>
        public decimal? SaldoFNA { get; set; }
        public bool Editar { get; set; }
        public decimal CodEmpleado { get; set; }
        public bool EsOrdenValido { get; set; }
        /// <summary>
        /// Para informacion detallada
        /// </summary>
        public PrestacionAsignacion_MPE PrestacionAsignacion { get; set; }

        public string Usuario { get; set; }
        public bool ValidarUsuario { get; set; }

        public bool MostrarHistoriaLabConsolidada { get; set; }

        public decimal? ValoresReportadosFNA { get; set; }

        public decimal? AnticiposFNA { get; set; }

        public decimal? SaldoTotalFNA { get; set; }

        public bool ActivarFNASaldoInt { get; set; }
        public List<ValorInteresFNA_M> ValoresFNA { get; set; } = new List<ValorInteresFNA_M>();
    }
}
