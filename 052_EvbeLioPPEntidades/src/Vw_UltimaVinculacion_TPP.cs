/*
 * Holds an employee's latest link data as public get/set properties with no logic of their own.
 */
using System;

namespace EvbeLio.PP.Entidades
{
    /// <summary>
    /// Última vinculación de un empleado (vista).
    /// </summary>
    public class Vw_UltimaVinculacion_TPP
    {
        public decimal CODEMPLEADO { get; set; }

        public string TIPOVINCULACION { get; set; }

        /// <summary>
        /// Both dates are nullable and stay null until set.
        /// </summary>
        public DateTime? FECHAINICIO { get; set; }

        public DateTime? FECHARETIRO { get; set; }

        public string CARGO { get; set; }

        public string GRADO { get; set; }

        public string SECCIONAL { get; set; }

        public string DEPENDENCIA { get; set; }
    }
}
