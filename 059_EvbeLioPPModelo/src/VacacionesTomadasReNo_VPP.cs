/*
 * Holds one vacation period for an employee and a link number. It has a process number, start, end
 * and return dates, and optional administrative act code, text, date and number. Here the act's
 * date and number are named ACTOADMINISTRATIVOFECHA and ACTOADMINISTRATIVONUMERO, unlike the other
 * ReNo views.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class VacacionesTomadasReNo_VPP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public decimal PROCESO { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        public DateTime FECHARETORNO { get; set; }

        public decimal? CODACTOADMINISTRATIVO { get; set; }

        public string ACTOADMINISTRATIVO { get; set; }

        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }

        public string ACTOADMINISTRATIVONUMERO { get; set; }
    }
}
