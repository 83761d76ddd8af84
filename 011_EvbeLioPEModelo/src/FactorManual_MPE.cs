/*
 * Describes a list of factor entries under shared type strings and a collection code, plus a
 * PuedeModificar flag; each item repeats its own TipoValor and TipoOperacion and adds a Motivo.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionFactorManual_M
    {
        public string TipoOperacion { get; set; }
        public string TipoValor { get; set; }
        public string TipoAgrupacion { get; set; }
        public string TipoCalculo { get; set; }

        /// <summary>
        /// The list is not initialized, so it stays null until assigned, and code that iterates it
        /// must check for that.
        /// </summary>
        public List<PrestacionFactorManualItem_M> PrestacionFactorManualLista { get; set; }
        public bool PuedeModificar { get; set; }        
        public string CodColeccionFactor { get; set; }
    }

    public class PrestacionFactorManualItem_M
    {
        public decimal CodPrestacion { get; set; }
        public string CodFactor { get; set; }
        public decimal Valor { get; set; }
        public string TipoValor { get; set; }
        public string TipoOperacion { get; set; }
        public string Motivo { get; set; }
    }
}
