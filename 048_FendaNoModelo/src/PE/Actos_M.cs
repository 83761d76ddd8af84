/*
 * Plain view-model types for consolidated salary-history rows, a period-to-month index, and a
 * pairing of salary rows with date-ranged LiqVinculacionPreDet rows.
 * HistoriaSalConsolidadaViewModel and HistoriaPensionSalarialListas set their lists to empty ones,
 * so callers can add or iterate without a null check. PeriodoMes_M.Meses has no initializer and
 * starts null. The only logic is in read-only properties that format Valor and turn a month number
 * into a Spanish month name. Other code fills the instances, and nothing here is shared or needs
 * calls in any order.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class HistoriaSalConsolidadaViewModel
    {
        /// <summary>
        /// Both lists start empty rather than null and stay that way unless a caller assigns null.
        /// </summary>
        public List<HistoriaSalConsolidada> HistoriaSalarialLista { get; set; } = new List<HistoriaSalConsolidada>();
        public List<PeriodoMes_M> PeriodoLista { get; set; } = new List<PeriodoMes_M>();
    }
    public class HistoriaSalConsolidada
    {
        public decimal CodHistoriaSalarial { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public int Periodo { get; set; }
        public int Mes { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// The two dates are nullable, so a row can leave its range open at either end.
        /// </summary>
        public DateTime? FechaFin { get; set; }
        public DateTime? FechaIni { get; set; }
        public string TipoConcepto { get; set; }
        public string Tipo { get; set; }
        public string Estado { get; set; }
        public decimal CodEstadoHistoriaSal { get; set; }
        public string EstadoTiempo { get; set; }
        public DateTime? FechaModificacion { get; set; }
        public string ValorTexto
        {
            get
            {
                // The "N" format follows the current culture, with group separators and two
                // decimals by default: 1234567.5 gives "1,234,567.50" under en-US, and other
                // cultures change the separators.
                return Valor.ToString("N");
            }
        }
        public string MesLetras
        {
            get
            {
                // Maps 1 to 12 onto Spanish month names. Any other value, including 0 on an unset
                // row, returns the default text instead of throwing.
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
    }
    public class PeriodoMes_M
    {
        public int Periodo { get; set; }
        /// <summary>
        /// Unlike the lists elsewhere in this file, Meses has no initializer and is null until
        /// assigned.
        /// </summary>
        public List<Mes_M> Meses { get; set; }
    }
    public class Mes_M
    {
        public int Mes { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        /// <summary>
        /// These dates are non-nullable, so unset they read DateTime.MinValue, unlike the nullable
        /// dates of HistoriaSalConsolidada.
        /// </summary>
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public string MesLetras
        {
            get
            {
                // Same mapping as HistoriaSalConsolidada.MesLetras, so a change to one list of
                // names should be mirrored in the other.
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
    }
        /// <summary>
        /// Pairs HistoriaSalConsolidada_MPP rows with LiqVinculacionPreDet rows, and both lists
        /// start empty.
        /// </summary>
        public class HistoriaPensionSalarialListas
    {
        public List<HistoriaSalConsolidada_MPP> HistoriaSalarialLista { get; set; } = new List<HistoriaSalConsolidada_MPP>();
        public List<LiqVinculacionPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionPreDet>();
    }
}
