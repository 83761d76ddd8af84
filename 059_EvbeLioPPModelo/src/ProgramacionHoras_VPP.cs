/*
 * Holds one hour-schedule row: the period, the responsible employee and dependency, the state, the
 * report, update and rejection dates, a rejection reason and five hour totals. PORCENTAJEEJECUCION
 * works out an execution percentage from executed and scheduled hours each time it is read. It and
 * CODEMPLEADO are [NotMapped].
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using AutoMapper.Configuration.Annotations;

namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHoras_VPP
    {
        public decimal CODPROGRAMACION { get; set; }
        public string PROGRAMACION { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal CODEMPLEADORESPONSABLE { get; set; }
        public string EMPLEADORESPONSABLE { get; set; }
        public string CODDEPENDENCIARESPONSABLE { get; set; }
        public string DEPENDENCIARESPONSABLE { get; set; }
        public decimal CODESTADOPROGRAMACIONHORAS { get; set; }
        public string ESTADOPROGRAMACIONHORAS { get; set; }
        public DateTime? FECHAREPORTE { get; set; }
        public DateTime? FECHAULTIMAACTUALIZACION { get; set; }
        public string MOTIVORECHAZO { get; set; }
        public DateTime? FECHARECHAZO { get; set; }
        public decimal HORASPROGRAMADAS { get; set; }
        public decimal HORASACEPTADAS { get; set; }
        public decimal HORASEJECUTADAS { get; set; }
        public decimal HORASPENDIENTES { get; set; }
        public decimal HORASRECHAZADAS { get; set; }

        [NotMapped]
        public decimal PORCENTAJEEJECUCION
        {
            get
            {
                // The HORASPROGRAMADAS > 0 check avoids a DivideByZeroException from decimal
                // division, and it gives 0 when the plan is zero or negative. For example, 7 of 12
                // hours gives 58.33, which rounds to 58. Math.Round on decimal uses banker's
                // rounding, so 1 of 8 hours gives 12.5, which rounds to 12. Executed hours above
                // the plan give more than 100.
                return HORASPROGRAMADAS > 0 ? Math.Round(HORASEJECUTADAS / HORASPROGRAMADAS * 100, 0) : 0;
            }
        }

        /// <summary>
        /// CODEMPLEADO is not mapped, so it is not loaded with the row and stays 0 unless code sets
        /// it.
        /// </summary>
        [NotMapped]
        public decimal CODEMPLEADO { get; set; }
    }
}
