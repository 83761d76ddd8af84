/*
 * Holds an optional start and end date plus their Ref-suffixed counterparts, all nullable.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionCes
    {
        public DateTime? FECHAINICIAL { get; set; }
        public DateTime? FECHAFINAL { get; set; }
        public DateTime? FECHAINICIALREF { get; set; }
        public DateTime? FECHAFINALREF { get; set; }
    }
}
