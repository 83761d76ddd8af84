/*
 * Containers that bundle concept rows, date-ranged LiqVinculacionPreDet rows and factor rows for
 * one CodPrestacion. HistoriaPension nests a HistoriaSalarialPensionListas beside HistoriaLaboral
 * and HistoriaSalarial lists, all created non-null, so a new instance can be filled piece by
 * piece. The row types are flat records with no logic.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class HistoriaSalarialPensionListas
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public List<HistoriaLaboralPreViewModel> HistoriaSalarialLista { get; set; } = new List<HistoriaLaboralPreViewModel>();
        public List<LiqVinculacionPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionPreDet>();
        public List<PrestacionLiquidacionDet_M> ListaLiquidacion { get; set; } = new List<PrestacionLiquidacionDet_M>();
        /// <summary>
        /// Both flags start false and change only when assigned.
        /// </summary>
        public bool Liquidado { get; set; } = false;
        public bool EsCuotasPartes { get; set; } = false;
        /// <summary>
        /// FechaStatus is non-nullable, so unset it reads DateTime.MinValue. The two dates below
        /// use null for an absent value.
        /// </summary>
        public DateTime FechaStatus { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaPrescripcion { get; set; }


    }
    public class HistoriaPension
    {
        public List<HistoriaLaboral> HistoriaLaboralLista { get; set; } = new List<HistoriaLaboral>();
        public List<HistoriaSalarial> HistoriaSalarialLista { get; set; } = new List<HistoriaSalarial>();
        public HistoriaSalarialPensionListas HistoriaSalarialListas { get; set; } = new HistoriaSalarialPensionListas();
    }
    public class LiqVinculacionPreDet
    {
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal BASICO { get; set; }
        /// <summary>
        /// BASICOENCARGO is nullable, unlike BASICO, so a row may carry no value for it.
        /// </summary>
        public decimal? BASICOENCARGO { get; set; }
    }
    public class HistoriaLaboralPreViewModel
    {
        public string CODCONCEPTO { get; set; }
        public string CONCEPTO { get; set; }
        public decimal VALOR { get; set; } 
        public string TIPO { get; set; }
    }
    public class PrestacionLiquidacionDet_M
    {
        public decimal CODPRESTACION { get; set; }
        public string CODFACTOR { get; set; }
        public string FACTOR { get; set; }
        public decimal VALOR { get; set; }
        /// <summary>
        /// CODTERCERO is nullable, so a factor row may have no tercero code, and TERCERO may then
        /// be null too.
        /// </summary>
        public decimal? CODTERCERO { get; set; }
        public string TERCERO { get; set; }
    }
}
