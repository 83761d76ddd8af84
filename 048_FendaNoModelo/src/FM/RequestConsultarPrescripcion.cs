/*
 * Entity, employee and date inputs with lists of PagoCesantia_MCL and PrestacionEconomica_MPE.
 * Both lists start null, and Fecha defaults to DateTime.MinValue.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class RequestConsultarPrescripcion
    {
        public decimal CodEntidad { get; set; }
        public decimal CodEmpleado { get; set; }
        public DateTime Fecha { get; set; }
        public List<PagoCesantia_MCL> PagoCesantia { get; set; }
        public List<PrestacionEconomica_MPE> PrestacionesEconomicas { get; set; }
    }
}
