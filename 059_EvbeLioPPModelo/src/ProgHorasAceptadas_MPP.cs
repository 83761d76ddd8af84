/*
 * Holds accepted hours for one programación detail and vinculación: the hours, start and end
 * date-times, registration date, observations and a reprogrammed flag.
 */
using System;


namespace EvbeLio.PP.Modelo
{
    public class ProgHorasAceptadas_MPP
    {
       public decimal CODPROGHORAACEPTADA { get; set; }
       public decimal CODPROGRAMACION { get; set; }
       public decimal CODPROGRAMACIONDET { get; set; }
       public decimal NUMVINCULACION { get; set; }
       public decimal VINCULACIONDET { get; set; }
       /// <summary>
       /// As a decimal, HORASACEPTADAS can hold fractional hours.
       /// </summary>
       public decimal HORASACEPTADAS { get; set; }
       public DateTime FECHAHORAINI { get; set; }
       public DateTime FECHAHORAFIN { get; set; }
       public DateTime FECHAREGISTRO { get; set; }
       public string OBSERVACIONES { get; set; }
       public string REPROGRAMADO { get; set; }
    }
}
