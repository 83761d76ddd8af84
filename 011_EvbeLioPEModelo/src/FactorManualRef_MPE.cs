/*
 * Declares seven small records: a factor value per CODPRESTACION, four lookup types of decimal
 * code and name, a pairing of a factor collection code with a factor code, and a configuration
 * row. The configuration row keeps ACTIVA and its four type choices as strings and names a
 * CODCOLECCIONFACTOR. ColeccionFactor_MPE links that same code to individual CODFACTOR values.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class FactorManualRef_MPE
    {
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// CODFACTOR is a string key, and VALOR is the decimal amount for that factor on one
        /// CODPRESTACION.
        /// </summary>
        public string CODFACTOR { get; set; }
        public decimal VALOR { get; set; }
    }

    public class FactorManualTipoOperacion_MPE
    {
        public decimal CODFACTORMANUALTIPOOPERACION { get; set; }
        public string FACTORMANUALTIPOOPERACION { get; set; }
    }

    public class FactorManualTipoValor_MPE
    {
        public decimal CODFACTORMANUALTIPOVALOR { get; set; }
        public string FACTORMANUALTIPOVALOR { get; set; }
    }

    public class FactorManualTipoAgrupacion_MPE
    {        
        public decimal CODFACTORMANUALTIPOAGRUPACION { get; set; }
        public string FACTORMANUALTIPOAGRUPACION { get; set; }
    }

    public class FactorManualTipoCalculo_MPE
    {
        public decimal CODFACTORMANUALTIPOCALCULO { get; set; }
        public string FACTORMANUALTIPOCALCULO { get; set; }
    }

    public class ColeccionFactor_MPE
    {
        public string CODCOLECCIONFACTOR { get; set; }
        public string CODFACTOR { get; set; }

    }

    public class FactorManualConfiguracion_MPE
    {
        public decimal CODFACTORMANUALTIPO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        /// <summary>
        /// ACTIVA is a string flag, not a bool, so its accepted values come from whoever fills it.
        /// </summary>
        public string ACTIVA { get; set; }
        public string CODCOLECCIONFACTOR { get; set; }
        public string TIPOOPERACION { get; set; }
        public string TIPOVALOR { get; set; }
        public string TIPOAGRUPACION { get; set; }
        public string TIPOCALCULO { get; set; }
    }
}
