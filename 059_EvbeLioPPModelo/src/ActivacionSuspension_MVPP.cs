/*
 * Flat row describing an employee binding together with three candidate actions: suspension,
 * activation and retirement. Each candidate has a string flag and optional codes, texts and date.
 * The row also carries the chosen action and the current situation and novelty, with no behavior
 * of its own.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class ActivacionSuspension_MVPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMPLEADO { get; set; }
        public string TIPOPRESTACION { get; set; }
        public decimal CODPENSIONADOTIPO { get; set; }
        public string PENSIONADOTIPO { get; set; }
        public string ERRORSUSACTRET { get; set; }

        /// <summary>
        /// Each candidate group pairs a string flag with nullable code and date fields, so a
        /// candidate that does not apply can leave its details null. The flag's values are not
        /// constrained here.
        /// </summary>
        public string POSIBLESUSPENSION { get; set; }
        public decimal? SUSPENSIONCODSITUACION { get; set; }
        public string SUSPENSIONSITUACION { get; set; }
        public decimal? SUSPENSIONCODNOVEDAD { get; set; }
        public string SUSPENSIONNOVEDAD { get; set; }
        public DateTime? SUSPENSIONFECHA { get; set; }

        public string POSIBLEACTIVACION { get; set; }
        public decimal? ACTIVACIONCODSITUACION { get; set; }
        public string ACTIVACIONSITUACION { get; set; }
        public decimal? ACTIVACIONCODNOVEDAD { get; set; }
        public string ACTIVACIONNOVEDAD { get; set; }
        public DateTime? ACTIVACIONFECHA { get; set; }

        public string POSIBLERETIRO { get; set; }
        public decimal? RETIROCODCAUSA { get; set; }
        public string RETIROCAUSA { get; set; }
        public DateTime? RETIROFECHA { get; set; }

        /// <summary>
        /// CODACCION, FECHA and CODPENSIONADOACCION are nullable, unlike CODVINCULACIONESTADO, so a
        /// row may have no chosen action while its binding-state code still reads 0 when unset.
        /// </summary>
        public decimal? CODACCION { get; set; }
        public string ACCION { get; set; }
        public DateTime? FECHA { get; set; }
        public string SITUACION { get; set; }
        public string NOVEDAD { get; set; }
        public decimal? CODPENSIONADOACCION { get; set; }
        public decimal CODVINCULACIONESTADO { get; set; }
        public string VINCULACIONESTADO { get; set; }
        /// <summary>
        /// SITUACIONACTUAL and NOVEDADACTUAL sit beside the SITUACION and NOVEDAD texts of the
        /// action, and nothing here ties the two pairs together.
        /// </summary>
        public string SITUACIONACTUAL { get; set; }
        public string NOVEDADACTUAL { get; set; }
    }
}
