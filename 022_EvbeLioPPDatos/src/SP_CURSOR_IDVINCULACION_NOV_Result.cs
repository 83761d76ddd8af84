/*
 * Holds one result row of SP_CURSOR_IDVINCULACION_NOV, with one auto-property per returned column
 * and no logic of its own. The nullable properties can hold a missing value. The non-nullable
 * ones, NIVELCONTRATACION, CODAREA, SALARIO and CODVINCULACIONNOVEDAD, read 0 on a new instance
 * until they are set.
 */
using System;

namespace EvbeLio.PP.Datos
{
    /// <summary>
    /// Fila de SP_CURSOR_IDVINCULACION_NOV: un ingreso de personal en un rango de fechas.
    /// </summary>
    public class SP_CURSOR_IDVINCULACION_NOV_Result
    {
        public string CEDULA { get; set; }

        public string NOMBRE1 { get; set; }

        public string NOMBRE2 { get; set; }

        public string APELLIDO1 { get; set; }

        public string APELLIDO2 { get; set; }

        /// <summary>
        /// The dates are nullable, so a missing birth, contract-start or retirement date reads as
        /// null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }

        public decimal? CODGENERO { get; set; }

        public string GENERO { get; set; }

        public string GRUPOSANGUINEO { get; set; }

        public string EMAIL { get; set; }

        public string NUMEROCELULAR { get; set; }

        public decimal NIVELCONTRATACION { get; set; }

        public string TIPOCONTRATO { get; set; }

        public string CODDEPENDENCIA { get; set; }

        public string DEPENDENCIA { get; set; }

        public string CODCENTROCOSTO { get; set; }

        public string CENTROCOSTO { get; set; }

        public decimal? CODSUCURSAL { get; set; }

        public string COMPANIA { get; set; }

        public decimal CODAREA { get; set; }

        public string CODCARGO { get; set; }

        public string CARGO { get; set; }

        public decimal SALARIO { get; set; }

        public decimal CODVINCULACIONNOVEDAD { get; set; }

        public string NOVEDAD { get; set; }

        public string NUMEROCONTRATO { get; set; }

        public DateTime? FECHAINICIOCONTRATO { get; set; }

        public DateTime? FECHARETIRO { get; set; }
    }
}
