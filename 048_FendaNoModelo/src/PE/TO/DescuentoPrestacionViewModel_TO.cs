/*
 * Shapes the deductions on one prestación for display. It carries employee and regime descriptions
 * as strings plus three lists. InformacionEmbargo_TO and InformacionNovedades_TO describe entries
 * of ListaEmbargos and ListaNovedades, and ListaAnticipos holds PrestacionEconomica_MPE_TO items.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class DescuentoPrestacionViewModel_TO
    {
        /// <summary>
        /// The constructor creates all three lists empty, so callers can Add or enumerate right
        /// away unless a setter later assigns null.
        /// </summary>
        public DescuentoPrestacionViewModel_TO()
        {
            this.ListaEmbargos = new List<InformacionEmbargo_TO>();
            this.ListaNovedades = new List<InformacionNovedades_TO>();
            this.ListaAnticipos = new List<PrestacionEconomica_MPE_TO>();
        }

        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public string GENERICOPRESTACION { get; set; }
        public string PRESTACIONPRINCIPAL { get; set; }
        public string GRADOESCALAFON { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public string REGIMENCESANTIAS { get; set; }
        public string TIPOVINCULACION { get; set; }
        public string CONPASIVO { get; set; }
        public string SITUADOFISCAL { get; set; }
        public List<InformacionEmbargo_TO> ListaEmbargos { get; set; }
        public List<InformacionNovedades_TO> ListaNovedades { get; set; }
        public List<PrestacionEconomica_MPE_TO> ListaAnticipos { get; set; }
    }

    /// <summary>
    /// Holds one embargo entry, where FechaEmbargo is nullable and CodConexion is a string.
    /// </summary>
    public class InformacionEmbargo_TO
    {
        public Nullable<System.DateTime> FechaEmbargo { get; set; }
        public string Tercero { get; set; }
        public string NumeroOficio { get; set; }
        public string CodConexion { get; set; }
    }

    /// <summary>
    /// Holds one novelty entry. FechaFinal may be null, while FechaInicial is always set and reads
    /// as DateTime.MinValue if never assigned.
    /// </summary>
    public class InformacionNovedades_TO
    {
        public decimal Secuencia { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
        public DateTime FechaInicial { get; set; }
        public DateTime? FechaFinal { get; set; }
        public string Estado { get; set; }
        public string CodConexion { get; set; }
    }

    /// <summary>
    /// Holds one advance entry whose payment date and administrative-act date are both
    /// non-nullable.
    /// </summary>
    public class InformacionAnticipos_TO
    {
        public string Comprobante { get; set; }
        public DateTime FechaPago { get; set; }
        public decimal Valor { get; set; }
        public string NumeroRadicacion { get; set; }
        public string Estado { get; set; }

        public DateTime FechaActoAdministrativo { get; set; }
        public string NumeroActoAdministrativo { get; set; }
    }
}
