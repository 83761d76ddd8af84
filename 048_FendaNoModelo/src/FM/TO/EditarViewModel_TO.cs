/*
 * Edit-screen aggregate that bundles employee, labor, escalafón, history, advance, cesantías and
 * salary data with a set of bool switches.
 */
using System.Collections.Generic;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.Modelo.FM.TO
{
    public class EditarViewModel_TO
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodProcesoPrestacion { get; set; }
        /// <summary>
        /// Empleado, SituacionLaboral, InformacionEscalafon, HistoriaLaboral and
        /// HistoriaSalarialListas are created with the instance, so they are never null on a fresh
        /// object.
        /// </summary>
        public Empleado_MPE Empleado { get; set; } = new Empleado_MPE();
        public SituacionLaboral_MIPE SituacionLaboral { get; set; } = new SituacionLaboral_MIPE();
        public InformacionEscalafon_TO InformacionEscalafon { get; set; } = new InformacionEscalafon_TO();
        public List<HistoriaLaboral_TO> HistoriaLaboral { get; set; } = new List<HistoriaLaboral_TO>();
        public bool Respuesta { get; set; }
        /// <summary>
        /// HistoriaLabConsolidada, both Anticipos lists, both PagosCesantias members and
        /// PrestacionAsignacion have no initializer and stay null until assigned.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada { get; set; }
        public List<PrestacionEconomica_MPE_TO> Anticipos { get; set; }
        public List<Anticipo_TO> Anticipos2 { get; set; }
        public List<PagoCesantia_MCL_TO> PagosCesantias { get; set; }
        public PagoCesantia_M_TO PagosCesantias2 { get; set; }
        public decimal? SaldoFNA { get; set; }
        /// <summary>
        /// The bool flags default to false, and SaldoFNA defaults to null.
        /// </summary>
        public bool Editar { get; set; }
        public decimal CodEmpleado { get; set; }
        public bool EsOrdenValido { get; set; }
        public PrestacionAsignacion_MPE PrestacionAsignacion { get; set; }
        public string? Usuario { get; set; }
        public bool ValidarUsuario { get; set; }
        public HistoriaSalarialListas_TO HistoriaSalarialListas { get; set; } = new HistoriaSalarialListas_TO();
        public bool MostrarHistoriaLabConsolidada { get; set; }
    }
}
