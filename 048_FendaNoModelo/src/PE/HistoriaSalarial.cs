/*
 * Holds salary history entries with display helpers, a pair of lists for a salary view, and period
 * rows with a base amount. HistoriaSalarial computes three read-only strings from Valor, Mes and
 * Fecha each time they are read; the other two classes only carry data.
 */
using FendaNo.Modelo.Particular.PE;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{

    public class HistoriaSalarial
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public int Periodo { get; set; }
        public int Mes { get; set; }
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
        public DateTime Fecha { get; set; }
        public string TipoConcepto { get; set; }
        /// <summary>
        /// Formats Valor with the "N" specifier under the current culture, which adds group
        /// separators and the culture's default decimals; for example, 1234567.5 gives
        /// "1,234,567.50" under en-US.
        /// </summary>
        public string ValorTexto
        {
            get
            {
                  return Valor.ToString("N");
            }
        }

        /// <summary>
        /// Maps 1 to 12 to Spanish month names. Mes is not range-checked, so 0, 13 or any other
        /// value yields "Mes Desconocido".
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
        /// Returns only the two-digit day of Fecha, so 5 March gives "05"; month and year are
        /// dropped, and an unset Fecha gives "01".
        /// </summary>
        public string FechaTexto
        {
            get
            {
                return $"{Fecha:dd}";

            }
        }
    }

    public class HistoriaSalarialListas
    {
        /// <summary>
        /// This list holds HistoriaSalarial_MPE, not the HistoriaSalarial above, so those display
        /// helpers do not apply. Both lists are null until assigned.
        /// </summary>
        public List<HistoriaSalarial_MPE> HistoriaSalarialLista { get; set; }
        public List<LiqVinculacionDet> LiqVinculacionDetLista { get; set; }
    }


    public class LiqVinculacionDet
    {
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal BASICO { get; set; }
        /// <summary>
        /// Only BASICOENCARGO is nullable; if unset, the dates default to DateTime.MinValue and
        /// BASICO to zero.
        /// </summary>
        public decimal? BASICOENCARGO { get; set; }
    }

}
