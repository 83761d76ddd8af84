/*
 * Gathers the input for one run: period count, mode strings, an optional type, a validated
 * percentage and lists of selected items. The lists have no initializer, so they stay null until
 * assigned and a reader must check before iterating.
 */
using EvbeLio.CL.Modelo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.CL.Modelo
{
    public class ProyeccionNominaProceso
    {
        #region atributos
        public string CODPROYECCIONPROCESO { get; set; }
        public decimal PERIODOS { get; set; }
        public decimal NUMAMPLIACION { get; set; }
        public string SELECCION { get; set; }
        public string TIPO { get; set; }
        public string MODOCARGO { get; set; }
        public string MODOESQUEMA { get; set; }
        public string MODOSUCURSAL { get; set; }
        public decimal? CODPROYECCIONTIPO { get; set; }
        /// <summary>
        /// The annotations take effect only when validation is run, for example by model binding or
        /// Validator. Because the property is a non-nullable decimal, an unset value is 0 and
        /// passes Required. It is the Range check, inclusive from 0.01 to 100, that rejects it: 0
        /// fails, while 0.01 and 100 pass.
        /// </summary>
        [Required(ErrorMessage = "El porcentaje es obligatorio")]
        [Range(0.01, 100.00, ErrorMessage = "El porcentaje debe estar entre 0.01 y 100")]
        [Display(Name = "Porcentaje")]
        public decimal PORCENTAJE { get; set; }   
        
        public List<string> CargosSeleccionados { get; set; }
        public List<string> GradosSeleccionados { get; set; }
        public List<decimal> EsquemasSeleccionados { get; set; }
        /// <summary>
        /// Element type is decimal?, so the list can hold null entries, unlike
        /// EsquemasSeleccionados.
        /// </summary>
        public List<decimal?> SucursalesSeleccionadas { get; set; }
        public string CodCentroCosto { get; set; }
        #endregion
    }
}
