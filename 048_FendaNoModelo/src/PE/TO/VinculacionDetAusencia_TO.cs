/*
 * Describes an absence span: FECHAINI is non-nullable, while FECHAFIN may be null.
 */
using System;
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class VinculacionDetAusencia_TO
    {
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
    }
}
