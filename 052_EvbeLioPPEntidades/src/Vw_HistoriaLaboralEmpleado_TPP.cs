/*
 * Holds one entry of an employee's work history as public get/set properties, with no logic or
 * checks of its own.
 */
using System;

namespace EvbeLio.PP.Entidades
{
    /// <summary>
    /// Historia laboral de un empleado (vista).
    /// </summary>
    public class Vw_HistoriaLaboralEmpleado_TPP
    {
        public decimal CODEMPLEADO { get; set; }

        public string EMPRESA { get; set; }

        public string TIPOEMPRESA { get; set; }

        public string PAIS { get; set; }

        public string CIUDAD { get; set; }

        public string DIRECCION { get; set; }

        public string TELEFONO { get; set; }

        public string CORREO { get; set; }

        public string CARGO { get; set; }

        /// <summary>
        /// Both dates are nullable, so an unset start or leaving date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? FECHAINICIO { get; set; }

        public DateTime? FECHARETIRO { get; set; }

        public string CAUSARETIRO { get; set; }
    }
}
