/*
 * Organizational unit record in which every field through FECHAINI is Required, while only the
 * unit code has a length cap of 10. All values are strings, including level, flags and dates, so
 * this class does no numeric or date parsing. The end date, remarks, administrative-act fields,
 * alternate code and responsible employee are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class DependenciaModel
    {
        [Required]
        [MaxLength(10)]
        public String CODDEPENDENCIA { get; set; }
        [Required]
        public String DEPENDENCIA { get; set; }
        [Required]
        public String CODPADRE { get; set; }
        [Required]
        public String NIVEL { get; set; }
        [Required]
        public String ESGRUPO { get; set; }
        [Required]
        public String CODESTRUCTURA { get; set; }
        [Required]
        public String CODDEPENDENCIATIPO { get; set; }
        [Required]
        public String ACTIVA { get; set; }
        [Required]
        public String FECHAINI { get; set; }
        /// <summary>
        /// Not Required, so an open-ended unit can be sent without an end date.
        /// </summary>
        public String FECHAFIN { get; set; }
        public String OBS { get; set; }
        public String CODACTOADMINISTRATIVO { get; set; }
        public String ACTOADMINISTRATIVOFECHA { get; set; }
        public String ACTOADMINISTRATIVONUMERO { get; set; }

        public String CODALTERNO { get; set; }
        public String CODEMPLEADORESPONSABLE { get; set; }

    }
}
