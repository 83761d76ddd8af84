/*
 * Carries one employment link as flat properties plus one formatting method. The appointment,
 * possession, continuity and retirement dates are nullable. FECHAINGRESONOMINA,
 * FECHAINGRESOEMPRESA and FECHACREACION are not nullable and read as DateTime.MinValue when never
 * set. DescripcionVinculacion reads only NUMVINCULACION and FECHAINGRESOEMPRESA from the instance
 * and takes the name from its caller.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    /// <summary>
    /// Una vinculación del empleado como la entrega VinculacionPrc: los campos de Vinculacion_MSS y la
    /// situación laboral de su detalle.
    /// </summary>
    public class VinculacionModelView
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public DateTime FECHAINGRESONOMINA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        public decimal CODVINCULACIONCATEGORIA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public decimal CODVACACIONESMETODO { get; set; }
        public decimal CODCALENDARIO { get; set; }
        public decimal? NOMBRAMIENTOCODACTOADMIN { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        public string CONTINUIDAD { get; set; }
        public string CONTINUIDADEMPRESA { get; set; }
        public DateTime? CONTINUIDADFECHA { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public decimal? ORIGEN { get; set; }
        public string RETIROCONFIRMADO { get; set; }
        public decimal? CODCONTINUIDADMOTIVO { get; set; }
        public decimal? CODEMPRESACONTINUIDAD { get; set; }
        public decimal? CODEMPRESATRASLADO { get; set; }
        public string RetiroDesligar { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public decimal? CODSITUACIONLABORAL { get; set; }

        /// <summary>
        /// Texto de la vinculación para una lista: número, nombre del empleado y fecha de ingreso a la empresa.
        /// </summary>
        public string DescripcionVinculacion(string nombreCompleto)
        {
            // The "#0" pattern prints the number with no decimal places. The "/" in the date
            // pattern becomes the current culture's date separator. For NUMVINCULACION 7 and the
            // name "Nombre", the text starts "7 - Nombre - ". A null name leaves that part empty,
            // and an unset FECHAINGRESOEMPRESA prints DateTime.MinValue.
            return NUMVINCULACION.ToString("#0") + " - " + nombreCompleto + " - " + FECHAINGRESOEMPRESA.ToString("dd/MM/yyyy");
        }
    }
}
