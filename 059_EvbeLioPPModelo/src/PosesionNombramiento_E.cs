/*
 * PosesionNombramiento_E gathers an administrative act's type, number and date with report type,
 * format and the ELABORO, REVISO and APROBO strings. ActualizarNombramiento_E pairs a previous
 * act's type, number and date with a new act's, plus a confirmation flag.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PosesionNombramiento_E
    {
        public decimal CODACTOADMINTIPO { get; set; }
        public string CODACTOADMINNUMERO { get; set; }
        public DateTime FECHAACTOADMIN { get; set; }
        /// <summary>
        /// CODTIPONOMBRAMIENTO is an int, while the act type codes are decimal.
        /// </summary>
        public int CODTIPONOMBRAMIENTO { get; set; }
        public string REPORTETIPO { get; set; }
        public string ELABORO { get; set; }
        public string REVISO { get; set; }
        public string APROBO { get; set; }
        public bool ESPRORROGA { get; set; }
        public string FORMATO { get; set; }
        public string REPORTEVINCULACION { get; set; }
        public string EMPLEADONOMBRAMIENTO { get; set; }
        public string EMPLEADOTERMINACION { get; set; }
    }

    public class ActualizarNombramiento_E
    {
        /// <summary>
        /// All dates in ActualizarNombramiento_E are non-nullable, so an unset previous or new act
        /// date reads DateTime.MinValue rather than null, and PROCESOCONFIRMADO defaults to false.
        /// </summary>
        public decimal CODACTOADMINTIPOANTERIOR { get; set; }
        public string CODACTOADMINNUMEROANTERIOR { get; set; }
        public DateTime FECHAACTOADMINANTERIOR { get; set; }
        public decimal CODACTOADMINTIPONUEVO { get; set; }
        public string CODACTOADMINNUMERONUEVO { get; set; }
        public DateTime FECHAACTOADMINNUEVO { get; set; }
        public bool PROCESOCONFIRMADO { get; set; }
    }
}
