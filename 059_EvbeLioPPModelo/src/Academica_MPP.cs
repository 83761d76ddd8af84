/*
 * Holds one academic-study record for an employee as a plain property bag with no behavior, mixing
 * decimal codes, free-text names and optional dates.
 */
namespace EvbeLio.PP.Modelo
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class Academica_MPP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal CONSECUTIVO { get; set; }

        /// <summary>
        /// FECHAINI, FECHAFIN and FECHAGRADO are nullable, so a record can exist without any of
        /// these dates. INTENSIDAD, CODMEDIDATIEMPO, PERIODOAPROBADO and CODNIVELEDUCACION are also
        /// optional, while the other decimal codes read 0 when unset.
        /// </summary>
        public Nullable<System.DateTime> FECHAINI { get; set; }

        public decimal CODAREACONOCIMIENTO { get; set; }

        public string PROGRAMA { get; set; }

        public decimal CODINSTITUCION { get; set; }

        public string INSTITUCION { get; set; }

        public Nullable<System.DateTime> FECHAFIN { get; set; }

        public decimal ACREDITADO { get; set; }

        public string CODMODALIDADACADEMICA { get; set; }

        public Nullable<decimal> INTENSIDAD { get; set; }

        public Nullable<decimal> CODMEDIDATIEMPO { get; set; }

        public string CODTIPOESTUDIO { get; set; }

        public Nullable<decimal> PERIODOAPROBADO { get; set; }

        public string TARJETAPROFESIONAL { get; set; }

        public Nullable<decimal> CODNIVELEDUCACION { get; set; }

        public string ACTAGRADO { get; set; }

        public Nullable<System.DateTime> FECHAGRADO { get; set; }

        public string FOLIO { get; set; }

        public string LIBRO { get; set; }
    }
}
