/*
 * Plain holder of three text values and two optional dates, with no behavior of its own.
 */
using System;

namespace EvbeLio.PP.Proceso
{
    public class DatosHosvital
    {
        public string ESCALAFON { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string CAUSARETIRO { get; set; }
        public string NUEVOTIPOAFILIACION { get; set; }
        public DateTime? FECHARETIRO { get; set; }
    }
}
