using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class EmpleadoPrescripcion_MPE
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public DateTime FECHACORTE { get; set; }
        /// <summary>
        /// Both dates are non-nullable. An unset one reads as DateTime.MinValue.
        /// </summary>
        public DateTime FECHAPRESCRIPCION { get; set; }
    }
}
