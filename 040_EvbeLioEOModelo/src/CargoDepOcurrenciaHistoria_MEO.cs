/*
 * One history entry for a position occurrence: occurrence and consecutive numbers, action,
 * change-reason code, notes, date, user, and new and previous values, both kept as strings.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class CargoDepOcurrenciaHistoria_MEO
    {
        public decimal CODOCURRENCIA { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public String ACCION { get; set; }

        public decimal CODMOTIVOCAMBIOOCURRENCIA { get; set; }

        public String OBSERVACIONES { get; set; }

        public DateTime FECHA { get; set; }

        public String USUARIO { get; set; }

        public String VALOR { get; set; }

        public String VALORANTERIOR { get; set; }

    }
}
