/*
 * Holds one detail row of a NUMVINCULACION for an employee. Most values that VinculacionDet_MPP
 * stores as codes, such as CODESQUEMA, CODCARGOEMPRESA and CODSITUACIONLABORAL, appear here as
 * text fields like ESQUEMA, CARGOEMPRESA and SITUACIONLABORAL. BASICO is the only non-key number.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class VinculacionDet_M
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal VINCULACIONDET { get; set; }

        public decimal NUMVINCULACION { get; set; }

        /// <summary>
        /// Both dates are nullable, so a row may have no start or end, and nothing checks their
        /// order.
        /// </summary>
        public DateTime? FECHAINI { get; set; }

        public DateTime? FECHAFIN { get; set; }

        public string ESQUEMA { get; set; }

        public string CARGOEMPRESA { get; set; }

        public string NIVELCONTRATACION { get; set; }

        public string FRECUENCIA { get; set; }

        public string CENTROCOSTO { get; set; }

        /// <summary>
        /// Non-nullable, so an unset BASICO reads as 0 rather than null.
        /// </summary>
        public decimal BASICO { get; set; }

        public string SITUACIONLABORAL { get; set; }

        public string ENCARGO { get; set; }

        public string GRUPORIESGO { get; set; }

        public string SUCURSAL { get; set; }

        public string DEPENDENCIA { get; set; }

        public string VINCULACIONNOVEDAD { get; set; }

        public string AREA { get; set; }

        public string CIUDADUBICACIONLABORAL { get; set; }

        public string AREAEDUCATIVA { get; set; }

        public string NIVELEDUCACION { get; set; }

        public string NIVELDICTA { get; set; }

        public string VINCULACIONTIPO { get; set; }
        
        public string ACTOADMINISTRATIVO { get; set; }

        public DateTime? FECHAACTOADMINISTRATIVO { get; set; }

        public string NUMEROACTOADMINISTRATIVO { get; set; }

        public string AREAEDUCATIVATECNICA { get; set; }

        public string GRADO { get; set; }

        public string GRADOENCARGO { get; set; }

        /// <summary>
        /// These dates are separate from FECHAINI and FECHAFIN and are not derived from them here.
        /// </summary>
        public DateTime? FECHAINILIQ { get; set; }

        public DateTime? FECHAFINLIQ { get; set; }

        public string DEPENDENCIAENCARGO { get; set; }

        public string CENTROCOSTOENCARGO { get; set; }

        /// <summary>
        /// Text kept next to the numeric CODEMPLEADO; this class does not keep the two in step.
        /// </summary>
        public string EMPLEADO { get; set; }
    }
}
