/*
 * Two record shapes with the same document, employee, cargo and dependencia fields. They differ
 * only in their last member: a nullable VINCULACIONTITULAR on the _MUEO class versus a
 * non-nullable NUMVINCULACION on the _VUEO class.
 */
using System;

namespace EvbeLio.EO.Modelo
{
    public class EstablecimientoInstitucionRectorProv_MUEO
    {
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMPLEADO { get; set; }
        public string NIVELCONTRATACION { get; set; }
        /// <summary>
        /// Non-nullable, so an unset FECHAPOSESION reads as DateTime.MinValue.
        /// </summary>
        public DateTime FECHAPOSESION { get; set; }
        public string CODCARGO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal? VINCULACIONTITULAR { get; set; }
    }

    public class EstablecimientoInstitucionRector_VUEO
    {
        public string TIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string EMPLEADO { get; set; }
        public string NIVELCONTRATACION { get; set; }
        public DateTime FECHAPOSESION { get; set; }
        public string CODCARGO { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
    }
}
