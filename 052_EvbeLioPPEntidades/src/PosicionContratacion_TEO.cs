/*
 * Describes a hiring position that stores codes next to their names for the position, its CARGO,
 * its unit and its state. It has a non-nullable start date and an optional end date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class PosicionContratacion_TEO
    {
        [Key]
        public string CODPOSICION { get; set; }
        public string POSICION { get; set; }
        public string CODCARGO { get; set; }
        public string CARGO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODESTADO { get; set; }
        public string ESTADO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
    }
}
