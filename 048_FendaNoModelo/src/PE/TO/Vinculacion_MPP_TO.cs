/*
 * Holds one vinculación of an employee: payroll and company entry dates, status and calendar
 * codes, NOMBRAMIENTOFECHA and POSESION data, and the retirement details.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class Vinculacion_MPP_TO
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// Both entry dates are non-nullable, so an unset one reads as DateTime.MinValue.
        /// </summary>
        public System.DateTime FECHAINGRESONOMINA { get; set; }
        public System.DateTime FECHAINGRESOEMPRESA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public decimal CODCALENDARIO { get; set; }
        public Nullable<System.DateTime> NOMBRAMIENTOFECHA { get; set; }
        public Nullable<System.DateTime> POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        /// <summary>
        /// Every retirement field is nullable or a string, so a vinculación without retirement
        /// leaves them all null.
        /// </summary>
        public Nullable<System.DateTime> RETIROFECHA { get; set; }
        public Nullable<System.DateTime> RETIROFECHALIQ { get; set; }
        public Nullable<decimal> RETIROCODACTOADMINISTRATIVO { get; set; }
        public Nullable<System.DateTime> RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public Nullable<decimal> CODCAUSARETIRO { get; set; }
        public System.DateTime FECHACREACION { get; set; }
        /// <summary>
        /// RETIROCONFIRMADO and RETIRODESLIGAR are string flags, not bools.
        /// </summary>
        public string RETIROCONFIRMADO { get; set; }
        public string RETIRODESLIGAR { get; set; }
    }
}
