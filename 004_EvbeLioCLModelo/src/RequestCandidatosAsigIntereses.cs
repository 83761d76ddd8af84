using System;
using System.Collections.Generic;
using EvbeLio.PE.Modelo;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Clase para pasar los parámetros para el proceso de calculo de cesantias
    /// </summary>
    public class RequestCandidatosAsigIntereses
    {
        /// <summary>
        /// All lists start null. A null CodEmpleado leaves the employee unset, and Validar defaults
        /// to false.
        /// </summary>
        public DateTime Fecha { get; set; }
        public decimal CodEntidad { get; set; }
        public List<EmpleadoPrescripcion_MPE> listaPrescripciones { get; set; }
        public Decimal? CodEmpleado { get; set; }
        public Boolean Validar { get; set; }
        public List<PagoCesantia_MCL> ListaPagoCesantia { get; set; }
        public List<ValoresCesantias_MPE> ValoresCesantias { get; set; }
    }
}
