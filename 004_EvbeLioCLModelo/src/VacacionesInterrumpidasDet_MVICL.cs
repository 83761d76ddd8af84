/*
 * Holds one record with required start and end dates for the interruption and a nullable
 * PROCESOINTERRUPCION.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class VacacionesInterrumpidasDet_MVICL
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal PERIODO { get; set; }
        public DateTime FECHAFININTERRUPCION { get; set; }
        public DateTime FECHAINIINTERRUPCION { get; set; }
        public decimal? PROCESOINTERRUPCION { get; set; }
    }
}
