/*
 * Consolidated labor history row for one employee, link and link detail, followed by small helper
 * types. These are a basic employee name pair, an absence date range, a fuller employee record
 * that converts implicitly into two other employee model types, and a salary factor record. The
 * consolidated row mixes stored columns with unmapped values that exist only in memory, such as
 * the retirement check and the private fund data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class HistoriaLabConsolidada_MPP
    {
        public decimal CODHISTORIALABCONSOLIDADA { get; set; }

        public decimal CODENTIDAD { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public decimal VINCULACIONDET { get; set; }

        public string ESNOVEDADVINCULACION { get; set; }

        public decimal CODESTADOHISTORIALAB { get; set; }

        public decimal CODNOVEDAD { get; set; }
        public string NOVEDAD { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public decimal BASICO { get; set; }

        public decimal? BASICOENCARGO { get; set; }

        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }

        public string NUMEROACTOADMINISTRATIVO { get; set; }

        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }

        public decimal? POSESIONCODACTOADMINISTRATIVO { get; set; }

        public string POSESIONNUMERO { get; set; }

        public DateTime? POSESIONFECHA { get; set; }

        /// <summary>
        /// Compares NOVEDAD with "Retiro" exactly and case-sensitively, so a null or differently
        /// cased value gives false. It reads the NOVEDAD text, not CODNOVEDAD.
        /// </summary>
        [NotMapped]
        public bool EsNovedadRetiro { get { return NOVEDAD == "Retiro"; } }

        /// <summary>
        /// These four unmapped values are neither loaded nor saved with the row. They start at
        /// false or null and keep whatever the caller sets.
        /// </summary>
        [NotMapped]
        public bool EsFondoPrivado { get; set; }
        [NotMapped]
        public decimal? CodPensionFondoPrivado { get; set; }
        [NotMapped]
        public decimal? CodFondoPrivado { get; set; }
        [NotMapped]
        public decimal? Semanas { get; set; }

        public decimal? DIASAUSENCIAS { get; set; }

        public DateTime FECHACREACION { get; set; }

        public string USUARIOCREACION { get; set; }

        public string CODCONEXIONCREACION { get; set; }

        /// <summary>
        /// Non-nullable, unlike most modification dates in this model, so a row that was never
        /// modified still holds DateTime.MinValue unless something assigns it.
        /// </summary>
        public DateTime FECHAMODIFICACION { get; set; }

        public string USUARIOMODIFICACION { get; set; }

        public string CODCONEXIONMODIFICACION { get; set; }

        public decimal? CODMOTIVOHISTORIASOL { get; set; }

        public string OBSERVACIONSOL { get; set; }

        public decimal? CODMOTIVOHISTORIARES { get; set; }

        public string OBSERVACIONRES { get; set; }
    }

    public class EmpleadoBasico_M
    {
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
    }

    public class VinculacionDetAusencia
    {
        /// <summary>
        /// FECHAINI always has a value, while FECHAFIN may be null.
        /// </summary>
        public DateTime FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }
    }

    /// <summary>
    /// Both operators below copy the same eight fields into a new object, so later edits to the
    /// result do not change this instance. A null source converts to null instead of throwing. A
    /// field added to this class is not carried over until both initializers are updated.
    /// </summary>
    public class Empleado
    {
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }

        /// <summary>
        /// El mismo empleado como lo guardan los modelos de FendaNo.Modelo.PE (GestionarFalloViewModel_TO).
        /// </summary>
        public static implicit operator FendaNo.Modelo.PE.Empleado_MPE(Empleado e) => e == null ? null : new FendaNo.Modelo.PE.Empleado_MPE
        {
            CODEMPLEADO = e.CODEMPLEADO, NOMBRES = e.NOMBRES, APELLIDOS = e.APELLIDOS, TIPODOCUMENTO = e.TIPODOCUMENTO,
            NUMDOCUMENTO = e.NUMDOCUMENTO, EMAIL = e.EMAIL, MOVIL = e.MOVIL, CODTIPODOCUMENTO = e.CODTIPODOCUMENTO
        };

        /// <summary>
        /// El mismo empleado como lo guardan los modelos TO (PrestacionRecursoViewModel_TO).
        /// </summary>
        public static implicit operator FendaNo.Modelo.PE.TO.Empleado_TO(Empleado e) => e == null ? null : new FendaNo.Modelo.PE.TO.Empleado_TO
        {
            CODEMPLEADO = e.CODEMPLEADO, NOMBRES = e.NOMBRES, APELLIDOS = e.APELLIDOS, TIPODOCUMENTO = e.TIPODOCUMENTO,
            NUMDOCUMENTO = e.NUMDOCUMENTO, EMAIL = e.EMAIL, MOVIL = e.MOVIL, CODTIPODOCUMENTO = e.CODTIPODOCUMENTO
        };
    }

    public class FactorSalarial
    {
        public string CARGO { get; set; }
        /// <summary>
        /// The dates are held as strings, so any parsing or date ordering is left to the caller.
        /// FACTOR maps text keys to text values and is null until assigned.
        /// </summary>
        public string FECHADESDE { get; set; }
        public string FECHAHASTA { get; set; }
        public System.Collections.Generic.Dictionary<string, string> FACTOR { get; set; }
    }
}
