/*
 * HorarioNormativo_MPP holds one schedule row: a name, a workday-type code, a state, a date range,
 * start and end times split into hours and minutes, and a position-type code.
 * HorarioNormativoFiltro repeats every field. Its value types are nullable, so any field can be
 * left null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class HorarioNormativo_MPP
    {
        public decimal CODHORARIONORMATIVO { get; set; }

        public string HORARIONORMATIVO { get; set; }

        public decimal CODTIPOJORNADA { get; set; }

        public string ESTADO { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        /// <summary>
        /// Each time is kept as two decimals. For 07:30 to 16:00, HORAINI is 7, MININI is 30,
        /// HORAFIN is 16 and MINFIN is 0. Nothing in the class checks the ranges or that the end
        /// comes after the start.
        /// </summary>
        public decimal HORAINI { get; set; }
        public decimal HORAFIN { get; set; }

        public decimal MININI { get; set; }
        public decimal MINFIN { get; set; }

        /// <summary>
        /// TIPOJORNADA and CARGOTIPO are [NotMapped]. They are not read from or saved to the table,
        /// so they hold only what code assigns.
        /// </summary>
        [NotMapped]
        public string TIPOJORNADA { get; set; }

        public string CODCARGOTIPO { get; set; }

        [NotMapped]
        public string CARGOTIPO { get; set; }
    }

    public class HorarioNormativoFiltro
    {
        public decimal? CODHORARIONORMATIVO { get; set; }

        public string HORARIONORMATIVO { get; set; }

        public decimal? CODTIPOJORNADA { get; set; }

        public string ESTADO { get; set; }

        public DateTime? FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public decimal? HORAINI { get; set; }
        public decimal? HORAFIN { get; set; }

        public decimal? MININI { get; set; }
        public decimal? MINFIN { get; set; }

        public string TIPOJORNADA { get; set; }

        public string CODCARGOTIPO { get; set; }

        public string CARGOTIPO { get; set; }
    }
}
