/*
 * Storage shape for one detail line of an hours schedule. It holds its keys, start and end
 * date-times, hour count, codes and confirmation data. It also has optional links to the line it
 * reprograms.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class ProgramacionHorasDet_MPP
    {

        public decimal CODPROGRAMACION { get; set; }
        public decimal CODPROGRAMACIONDET { get; set; }
        public decimal? CODDISTRIBUCIOBOLSAHORA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        /// <summary>
        /// Unlike the filter class, these date-times are not nullable, so they default to
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime FECHAHORAINI { get; set; }
        public DateTime FECHAHORAFIN { get; set; }
        public decimal HORAS { get; set; }
        public decimal? CODJORNADALABORAL { get; set; }
        public decimal? CODHORARIONORMATIVO { get; set; }
        public decimal? CODSUBTIPOHORA { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal CODESTADOEJECUCIONHORA { get; set; }
        public DateTime FECHAULTIMAACTUALIZACION { get; set; }
        public string CONFIRMACIONREGISTRO { get; set; }
        public DateTime? FECHACONFIRMACION { get; set; }
        public string OBSERVACIONRECHAZO { get; set; }

        /// <summary>
        /// A string flag, read together with the two origin keys below.
        /// </summary>
        public string ESREPROGRAMACION { get; set; }
        public decimal? CODPROGRAMACIONORIGEN { get; set; }
        public decimal? CODPROGRAMACIONDETORIGEN { get; set; }

        /// <summary>
        /// NotMapped excludes these four from the data mapping, so hour and minute values live only
        /// in memory and are never stored.
        /// </summary>
        [NotMapped]
        public decimal HORAINI { get; set; }
        [NotMapped]
        public decimal HORAFIN { get; set; }
        [NotMapped]
        public decimal MININI { get; set; }
        [NotMapped]
        public decimal MINFIN { get; set; }

    }
}
