/*
 * Holds one employment-link row of an employee as plain auto-properties for Entity Framework to
 * fill, plus four NotMapped objects that other code attaches after the query. Non-nullable types
 * mark columns that every row must carry, and nullable types let NULL arrive as null.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
namespace EvbeLio.SS.Modelo
{
    /// <summary>
    /// One employment link (table VINCULACION_TPP) of an employee, as the recovery screens read it
    /// (BDContextoRecobro, RecobroBD, VinculacionEmpleadoBD).
    /// </summary>
    public class Vinculacion_MSS
    {
        /// <summary>
        /// Entity Framework maps each public property by its name unless configured otherwise, so
        /// renaming a property changes the column it reads.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        /// <summary>
        /// These are non-nullable DateTime and decimal values, so a NULL in these columns cannot be
        /// read into them and the row must have a value.
        /// </summary>
        public DateTime FECHAINGRESONOMINA { get; set; }
        public DateTime FECHAINGRESOEMPRESA { get; set; }
        public decimal CODVINCULACIONCATEGORIA { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public decimal CODVACACIONESMETODO { get; set; }
        public decimal CODCALENDARIO { get; set; }
        /// <summary>
        /// Nomination, possession and retirement each carry an administrative act as a code, a date
        /// and a number, and all of these are nullable.
        /// </summary>
        public decimal? NOMBRAMIENTOCODACTOADMIN { get; set; }
        public DateTime? NOMBRAMIENTOFECHA { get; set; }
        public string NOMBRAMIENTONUMERO { get; set; }
        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }
        public DateTime? POSESIONFECHA { get; set; }
        public string POSESIONNUMERO { get; set; }
        /// <summary>
        /// These flags are kept as text, so whatever value the column holds passes through
        /// unchanged.
        /// </summary>
        public string CONTINUIDAD { get; set; }
        public string CONTINUIDADEMPRESA { get; set; }
        public DateTime? CONTINUIDADFECHA { get; set; }
        public DateTime? RETIROFECHA { get; set; }
        public DateTime? RETIROFECHALIQ { get; set; }
        public decimal? RETIROCODACTOADMINISTRATIVO { get; set; }
        public DateTime? RETIROFECHAACTOADMINISTRATIVO { get; set; }
        public string RETIRONUMEROACTOADMINISTRATIVO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
        /// <summary>
        /// The creation date is required, while the modification and monitoring dates may be null.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public string USUARIO { get; set; }
        public decimal? DETORIGEN { get; set; }
        public decimal? DETORIGEN2 { get; set; }
        public decimal? ORIGEN { get; set; }
        public string RETIROCONFIRMADO { get; set; }
        public decimal? CODCONTINUIDADMOTIVO { get; set; }
        public decimal? CODEMPRESACONTINUIDAD { get; set; }
        public decimal? CODEMPRESATRASLADO { get; set; }
        public string RETIRODESLIGAR { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        /// <summary>
        /// Navigation objects that the code fills after the query; Entity Framework ignores them.
        /// </summary>
        [NotMapped]
        public VinculacionDetalle_MSS VinculacionDetalle { get; set; }
        /// <summary>
        /// This property is not mapped, so it stays null after a query until code sets it.
        /// </summary>
        [NotMapped]
        public SituacionLaboral_MSS SituacionLaboralActual { get; set; }
        [NotMapped]
        public Area_MSS Area { get; set; }
        [NotMapped]
        public Ciudad_MTH Ciudad { get; set; }
    }
}
