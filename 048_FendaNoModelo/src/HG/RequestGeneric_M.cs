/*
 * Holds one decimal number, one text value and one date as a generic request.
 */
using System;

namespace FendaNo.Modelo.HG
{
    public class RequestGeneric_M
    {
        public decimal Numero { get; set; }
        public string Cadema { get; set; }
        public DateTime Fecha { get; set; }
    }
}
