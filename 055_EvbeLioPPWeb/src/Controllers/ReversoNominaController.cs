/*
 * Declares two data-only classes for reversals, with upper-case property names and no logic or
 * validation.
 */
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Carries a reversal's keys, OBSERVACION, IDMM, FECHAREVERSION, ESTADOREVISION and
    /// CODEMPLEADO; all numeric fields are decimal.
    /// </summary>
    public class ReversoGestionarNominaViewModel
    {

        public decimal CODREVERSONOMINA { get; set; }
        public decimal CODIGOPENSIONADO { get; set; }
        public decimal NUMEROVINCULACION { get; set; }
        public decimal CODIGOPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public string IDMM { get; set; }
        public DateTime FECHAREVERSION { get; set; }
        public decimal ESTADOREVISION { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }

    /// <summary>
    /// Until it is set, FECHAREVERSION holds DateTime.MinValue and the strings hold null, since no
    /// defaults are given.
    /// </summary>
    public class PrestacionReverso_M
    {
        public decimal CODREVERSO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }        
        public DateTime FECHAREVERSION { get; set; }
        public string USUARIOREVERSO { get; set; }
        public string MODULO { get; set; }
        public decimal ESTADOOBS { get; set; }
        
                
    }
}
