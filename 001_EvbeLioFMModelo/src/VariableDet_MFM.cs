/*
 * One dated value of a variable, keyed by CODVARIABLE and CONSECUTIVO; FECHAFIN is nullable while
 * FECHAINI is required.
 */
using System;


namespace EvbeLio.FM.Modelo
{
    public class VariableDet_MFM
    {
        public string CODVARIABLE { get; set; }
        public decimal CONSECUTIVO { get; set; } 
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal VALOR { get; set; }
        
    }
}
