/*
 * Same four fields and types as PresupuestoDotacionE: a budget code and name with non-nullable
 * start and end dates.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PresupuestoDotacion_MPP
    {
        public decimal CODPRESUPUESTO { get; set; }
        public string PRESUPUESTO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
    }
}
