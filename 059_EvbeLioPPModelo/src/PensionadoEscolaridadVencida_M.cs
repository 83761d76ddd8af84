/*
 * Flags a pensioner's vinculación for a schooling notice or expiry, with a birth date and mail
 * address.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoEscolaridadVencida_M
    {
        public decimal NumVinculacion { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public bool EsAviso { get; set; }
        public bool EsVencimiento { get; set; }
        public string Correo { get; set; }
    }
}
