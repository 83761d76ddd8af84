/*
 * One log row: its own decimal key, an employee code, FUNCIONALIDAD and REFERENCIA strings, and a
 * DateTime.
 */
using System;

namespace EvbeLio.HG.Modelo
{
    public class LogHabeasData_MH
    {
        public decimal CODLOGHABEASDATA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string FUNCIONALIDAD { get; set; }
        public string REFERENCIA { get; set; }
        public DateTime FECHA { get; set; }
    }
}
