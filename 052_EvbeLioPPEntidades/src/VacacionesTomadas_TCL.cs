/*
 * Entity holding a period's start, end, return and liquidation dates, a state, a type, optional
 * administrative act fields and audit fields. The four period dates are non-nullable and must be
 * set before saving.
 */
using System;
using System.ComponentModel.DataAnnotations;
using EvbeLio.PP;


/*INICIO METADADOS*/
namespace EvbeLio.PP.Entidades

{
    public class VacacionesTomadas_TCL
    {
        /// <summary>
        /// With NUMVINCULACION as the only key, a context tracks at most one instance per
        /// NUMVINCULACION value.
        /// </summary>
        [Key]
        public decimal NUMVINCULACION { get; set; }
        public decimal PROCESO { get; set; }
        public string ESTADO { get; set; }
        public DateTime FECHALIQUIDACION { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public DateTime FECHARETORNO { get; set; }
        public string TIPO { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string USUARIO { get; set; }
        public string DESLIGAR { get; set; }

    }

}

/*FIN METADADOS*/
