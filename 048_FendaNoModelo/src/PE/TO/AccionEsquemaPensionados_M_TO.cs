/*
 * Plain property bag naming an employee both by CodEmpleado and by document type and number, plus
 * a date, a NumvinculacionRef, a CodTipoPrestacion and a radicado number.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class AccionEsquemaPensionados_M_TO
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime Fecha { get; set; }
        /// <summary>
        /// Stays null until assigned, since nothing here creates it; CodTipoPrestacion below holds
        /// a single code.
        /// </summary>
        public List<decimal> TipoPrestacionLista { get; set; }
        
        public decimal NumvinculacionRef { get; set; }  
        public decimal CodTipoPrestacion { get; set; }  
        public string NumeroRadicado { get; set; }
    }
}
