/*
 * Holds one row of SP_TNV_RETORNAEMPLEADOSACTIVOS as plain settable properties: an employee's
 * document, names, address and city, contract type, dependency, cost center, position, branch,
 * area and contract data.
 */
using System;

namespace EvbeLio.PP.Datos
{
    /// <summary>
    /// Fila de SP_TNV_RETORNAEMPLEADOSACTIVOS: un empleado activo a una fecha de corte.
    /// </summary>
    public class SP_TNV_RETORNAEMPLEADOSACTIVOS_Result
    {
        public string NUMDOCUMENTO { get; set; }

        public string APELLIDO { get; set; }

        public string NOMBRE { get; set; }

        public string DIRECCION { get; set; }

        public decimal CODCIUDAD { get; set; }

        public string CIUDADRESIDENCIA { get; set; }

        public decimal CODTIPOCONTRATO { get; set; }

        public string TIPOCONTRATO { get; set; }

        public string CODDEPENDENCIA { get; set; }

        public string DEPENDENCIA { get; set; }

        public string CODCCOSTO { get; set; }

        public string CCOSTO { get; set; }

        public string CODCARGO { get; set; }

        public string NOMCARGO { get; set; }

        /// <summary>
        /// The only nullable code in the row, so a row may arrive without a branch.
        /// </summary>
        public decimal? CODSUCURSAL { get; set; }

        public decimal CODAREA { get; set; }

        public string NUMEROCONTRATO { get; set; }

        /// <summary>
        /// Nullable, so a row can carry no contract start date.
        /// </summary>
        public DateTime? FECHAINICIOCONTRATO { get; set; }
    }
}
