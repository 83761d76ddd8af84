/*
 * Answers the pensioner-scheme queries with raw SQL through _contexto.Database.SqlQuery, passing
 * each value as a parameter built by Motor.CrearParamEF. The two queries for earlier pensions
 * share the PENSIONES_DOCUMENTO select and the FiltroPensionesDocumento WHERE clause. Each one
 * reshapes the column list with string Replace to fit its own result type.
 * ObtenerPensionReconocida writes its own query, keyed by vinculación.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using PensionSustitucion = FendaNo.Modelo.PE.TO.PensionSustitucion_TO;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Consultas del esquema de pensionados que PensionadoPrc.AccionEsquemaPensionados hace sobre esta clase:
    /// pensiones previas del documento (para sustitución o mesadas de herederos) y los datos de una pensión reconocida.
    /// </summary>
    public partial class PrestacionPensionBD
    {
        /// <summary>
        /// The columns have no aliases, so SqlQuery maps each one to a property by its column name.
        /// Both callers depend on the exact text of the date column pair and of the leading "SELECT
        /// P.CODPRESTACION, ". If that text changes, their Replace calls match nothing and the
        /// columns stay as they are.
        /// </summary>
        private const string PENSIONES_DOCUMENTO = "SELECT P.CODPRESTACION, PE.NUMVINCULACION, V.CODVINCULACIONTIPO, VT.VINCULACIONTIPO, P.CODTIPOPRESTACION, TP.TIPOPRESTACION, P.NUMERORESOLUCION, P.FECHARESOLUCION, P.IDENTIFICADOR, P.FECHASTATUS, P.FECHAEFECTIVA FROM PENSION_TPP P"
            + " INNER JOIN PENSIONADO_TPP PE ON PE.CODPENSION = P.CODPENSION INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = PE.CODEMPLEADO INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = PE.NUMVINCULACION"
            + " LEFT JOIN VINCULACIONTIPO_TPP VT ON VT.CODVINCULACIONTIPO = V.CODVINCULACIONTIPO LEFT JOIN TIPOPRESTACION_TPE TP ON TP.CODTIPOPRESTACION = P.CODTIPOPRESTACION";

        /// <summary>
        /// Builds the WHERE and ORDER BY tail. Each value becomes a parameter through the
        /// parametros list, and the caller passes that same list to SqlQuery, so both must be one
        /// list. A null or empty type list leaves out the IN clause, and rows come back oldest
        /// resolution first.
        /// </summary>
        private string FiltroPensionesDocumento(List<object> parametros, string numDocumento, decimal codTipoDocumento, List<decimal> listaTipoPrestacion)
        {
            string filtro = " WHERE E.NUMDOCUMENTO = " + Motor.CrearParamEF(parametros, numDocumento) + " AND E.CODTIPODOCUMENTO = " + Motor.CrearParamEF(parametros, codTipoDocumento);
            if (listaTipoPrestacion != null && listaTipoPrestacion.Count > 0)
                filtro += " AND P.CODTIPOPRESTACION IN (" + string.Join(",", listaTipoPrestacion.Select(t => Motor.CrearParamEF(parametros, t))) + ")";
            return filtro + " ORDER BY P.FECHARESOLUCION";
        }

        /// <summary>Pensiones previas del documento (de los tipos de prestación dados, si se dan) para una sustitución pensional</summary>
        public List<PensionSustitucion> ObtenerPensionSustitucionPrevia(string numDocumento, decimal codTipoDocumento, List<decimal> listaTipoPrestacion = null)
        {
            var parametros = new List<object>();
            // Removing the pair of date columns leaves the select ending at P.IDENTIFICADOR. The
            // filter is appended after that.
            string consulta = PENSIONES_DOCUMENTO.Replace(", P.FECHASTATUS, P.FECHAEFECTIVA", "") + FiltroPensionesDocumento(parametros, numDocumento, codTipoDocumento, listaTipoPrestacion);
            return _contexto.Database.SqlQuery<PensionSustitucion>(consulta, parametros.ToArray()).ToList();
        }

        /// <summary>Pensiones previas del documento (de los tipos de prestación dados, si se dan) para las mesadas de herederos</summary>
        public List<PensionMesadaHerederos> ObtenerPensionMesadaHerederosPrevia(string numDocumento, decimal codTipoDocumento, List<decimal> listaTipoPrestacion = null)
        {
            var parametros = new List<object>();
            // CODPRESTACION is dropped from the select, and the two dates are aliased to
            // FechaStatus and FechaEfectividad so SqlQuery can match them to the result properties
            // by name.
            string consulta = PENSIONES_DOCUMENTO.Replace("SELECT P.CODPRESTACION, ", "SELECT ").Replace("P.FECHASTATUS, P.FECHAEFECTIVA", "P.FECHASTATUS AS FechaStatus, P.FECHAEFECTIVA AS FechaEfectividad")
                + FiltroPensionesDocumento(parametros, numDocumento, codTipoDocumento, listaTipoPrestacion);
            return _contexto.Database.SqlQuery<PensionMesadaHerederos>(consulta, parametros.ToArray()).ToList();
        }

        /// <summary>Datos de la pensión reconocida del pensionado de la vinculación; null si no tiene</summary>
        public PensionReconocidaPensionado ObtenerPensionReconocida(decimal numVinculacion)
        {
            var parametros = new List<object>();
            // ValorEfectividad and ValorMesada both read MESADAFECHAEFECTIVA, and NumeroMesadas is
            // always returned as a NULL cast to DECIMAL. Every column is aliased to the property
            // name of PensionReconocidaPensionado.
            string consulta = "SELECT P.NUMERORESOLUCION AS NumeroResolucion, P.FECHARESOLUCION AS FechaActo, TP.TIPOPRESTACION AS TipoPension, P.MESADAFECHASTATUS AS ValorStatus, P.MESADAFECHAEFECTIVA AS ValorEfectividad, P.MESADAFECHAEFECTIVA AS ValorMesada, CAST(NULL AS DECIMAL) AS NumeroMesadas, VT.VINCULACIONTIPO AS TipoVinculacion, P.FECHASTATUS AS FechaStatus, P.FECHAEFECTIVA AS FechaEfectividad, V.FECHAINGRESONOMINA AS FechaIngresoNomina, P.IDENTIFICADOR AS IdentificadorRef"
                + " FROM PENSION_TPP P INNER JOIN PENSIONADO_TPP PE ON PE.CODPENSION = P.CODPENSION INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = PE.NUMVINCULACION"
                + " LEFT JOIN VINCULACIONTIPO_TPP VT ON VT.CODVINCULACIONTIPO = V.CODVINCULACIONTIPO LEFT JOIN TIPOPRESTACION_TPE TP ON TP.CODTIPOPRESTACION = P.CODTIPOPRESTACION"
                + " WHERE PE.NUMVINCULACION = " + Motor.CrearParamEF(parametros, numVinculacion);
            // The query has no ORDER BY, so if a vinculación has several pensions, the row
            // returned is whichever one the database yields first.
            return _contexto.Database.SqlQuery<PensionReconocidaPensionado>(consulta, parametros.ToArray()).FirstOrDefault();
        }
    }
}
