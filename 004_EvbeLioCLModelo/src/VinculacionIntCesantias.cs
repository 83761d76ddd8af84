/*
 * Plain data holder. FechaIngresoEmpresa is non-nullable while FechaPosesion and FechaRetiro are
 * nullable, and the vinculacion state is kept as both a code and a description string.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class VinculacionIntCesantias
    {

        public Decimal NumVinculacion { get; set; }

        public Decimal CodEmpleado { get; set; }

        public Decimal CodEntidad { get; set; }
        
        public string Entidad { get; set; }

        public DateTime FechaIngresoEmpresa { get; set; }

        public DateTime? FechaPosesion { get; set; }

        public DateTime? FechaRetiro { get; set; }

        public Decimal CodEstadoVinculacion { get; set; }

        public string EstadoVinculacion { get; set; }
    }
}
