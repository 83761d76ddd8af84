/*
 * Salary row with CODEMPLEADO and CONSECUTIVO, required start and end dates, a factor code and
 * name and a decimal VALOR; HistoriaSalarialCetil carries the factor and value by Anio and Mes
 * instead of dates.
 */
using EvbeLio.GE.Modelo;
using System;

namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilHistoriaSalarial_MPP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        public string CODFACTOR { get; set; }

        public string FACTOR { get; set; }

        public decimal VALOR { get; set; }
    }
}
