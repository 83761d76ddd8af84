/*
 * General data about one evaluado and evaluation; the three evaluation dates are non-nullable, so
 * an unset value shows DateTime.MinValue, and CodDependencia is a string, unlike the decimal
 * codes.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaluadoInfoGeneralEL
    {
        public decimal CodEvaluacion { get; set; }
        public string Evaluacion { get; set; }
        public DateTime FechaInicioEvaluacion { get; set; }
        public DateTime FechaFinEvaluacion { get; set; }
        public DateTime FechaCierreEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
        public string Cargo { get; set; }
        public string PropositoEmpleo { get; set; }
    }
}
