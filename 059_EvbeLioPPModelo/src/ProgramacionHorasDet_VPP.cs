/*
 * Row of an hours programming detail: codes for the programming, distribution, employee,
 * vinculación, states and hour type, plus requested hours, accepted hours and a start time.
 * Properties marked NotMapped are skipped by Entity Framework, so they are never read from a
 * column. The two lists and the display fields below stay null or zero until other code fills
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHorasDet_VPP
    {
        public decimal CODPROGRAMACION { get; set; }
        public decimal CODPROGRAMACIONDET { get; set; }
        public decimal CODDISTRIBUCIOBOLSAHORA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public decimal CODESTADOPROGRAMACIONHORAS { get; set; }
        public decimal CODESTADOEJECUCIONHORA { get; set; }
        public decimal CODTIPOHORA { get; set; }
        public decimal CODSUBTIPOHORA { get; set; }
        public decimal HORAS { get; set; }
        public decimal HORASACEPTADAS { get; set; }
        public DateTime FECHAHORAINI { get; set; }
        /// <summary>
        /// Accepted and executed hours are separate lists; being unmapped, they stay null unless
        /// assigned.
        /// </summary>
        [NotMapped]
        public List<ProgHorasAceptadas_MPP> ListaProgHorasAceptadas { get; set; }
        [NotMapped]
        public List<ProgHorasEjecutadas_MPP> ListaProgHorasEjecutadas { get; set; }
        /// <summary>
        /// Datos que la vista no trae: ProgramacionHorasDetBD (CompletarVista) los llena desde la
        /// programación, la vinculación del empleado, la línea y su observación.
        /// </summary>
        [NotMapped]
        public DateTime FECHAHORAFIN { get; set; }
        [NotMapped]
        public string CODCONCEPTO { get; set; }
        [NotMapped]
        public string NOMBRE { get; set; }
        [NotMapped]
        public string DEPENDENCIA { get; set; }
        [NotMapped]
        public string CARGOEMPRESA { get; set; }
        [NotMapped]
        public string OBSERVACION { get; set; }
        [NotMapped]
        public decimal CODEMPLEADORESPONSABLE { get; set; }
        [NotMapped]
        public string EMPLEADORESPONSABLE { get; set; }
        /// <summary>
        /// Unmapped like every field below FECHAHORAINI; nothing here derives it from HORAS and
        /// HORASACEPTADAS.
        /// </summary>
        [NotMapped]
        public decimal HORASRECHAZADAS { get; set; }
    }
}
