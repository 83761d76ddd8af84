/*
 * Reads and writes benefit-process data with raw SQL run through Entity Framework's
 * Database.SqlQuery and ExecuteSqlCommand. Most methods build the SQL text step by step, and each
 * Motor.CrearParamEF call registers a value in a local list that is then passed to the query as
 * its parameter array. The read methods cover grade and service data, labor-history rows and the
 * two request filter lists, plus the start and end dates of the salary history. Some methods use
 * the shared _contexto, while others open their own BDContextoPrestacionesEconomicas and dispose
 * it when done. The two TransaccionSiguientePaso overloads run several updates inside one
 * transaction and commit only after all of them succeed.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using ProcesoPrestacion_MPE = EvbeLio.PE.Modelo.ProcesoPrestacion_MPE;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// DAO del proceso de Prestaciones Economicas
    /// </summary>
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Cargar informacion escalafon y fecha efecto fiscales
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public InformacionEscalafon CargarInformacionEscalafon(decimal codEmpleado)
        {

            // Each Motor.CrearParamEF call below fills this list, and its contents go to SqlQuery
            // as the parameter array.
            List<object> parametros = new List<object>();

            // The latest escalafon row per employee is the one with the greatest FECHAINI. When
            // that row has a GRADO, all four values come from it; otherwise all four come from the
            // detail row, so a result never mixes the two sources. The detail row is the latest by
            // FECHAINI among rows with TIPOREG 1 or 2 whose CODESQUEMA is listed under alias
            // 'IXDEDOR_DESQU'. The alias check appears both inside the MAX subquery and outside it,
            // so the chosen row meets the same filters as the MAX.
            string query = @"
                SELECT
                CASE WHEN ES.GRADO IS NOT NULL THEN ES.GRADO ELSE VD.GRADO END GRADO
                , CASE WHEN ES.GRADO IS NOT NULL THEN ES.FECHAEFECTOSFISCALES ELSE VD.FECHAINI END FECHAEFECTOSFISCALES
                , CASE WHEN ES.GRADO IS NOT NULL THEN ES.NUMEROACTOADMINISTRATIVO ELSE VD.NUMEROACTOADMINISTRATIVO END NUMEROACTOADMINISTRATIVO
                , CASE WHEN ES.GRADO IS NOT NULL THEN ES.FECHAACTOADMINISTRATIVO ELSE VD.FECHAACTOADMINISTRATIVO END FECHAACTOADMINISTRATIVO
                FROM VINCULACIONDET_TPP VD
                LEFT JOIN (
                    SELECT
                    ES.CODEMPLEADO
                    , ES.GRADO
                    , ES.FECHAINI FECHAEFECTOSFISCALES
                    , ES.NUMRESOLUCION NUMEROACTOADMINISTRATIVO
                    , ES.FECHARESOLUCION FECHAACTOADMINISTRATIVO
                    FROM ESCALAFONHISTORIA_TGE ES
                    WHERE ES.FECHAINI = (
                        SELECT MAX(ES2.FECHAINI) FROM ESCALAFONHISTORIA_TGE ES2
                        WHERE ES2.CODEMPLEADO = ES.CODEMPLEADO
                    )
                ) ES ON ES.CODEMPLEADO = VD.CODEMPLEADO
                WHERE VD.CODEMPLEADO = " + Motor.CrearParamEF(parametros, codEmpleado) + @"
                AND VD.FECHAINI IS NOT NULL
                AND VD.TIPOREG IN (1, 2)
                AND VD.FECHAINI = (
                    SELECT MAX(VD2.FECHAINI) FROM VINCULACIONDET_TPP VD2
                    WHERE VD2.CODEMPLEADO = VD.CODEMPLEADO
                    AND VD2.FECHAINI IS NOT NULL
                    AND VD2.TIPOREG IN (1, 2)
                    AND EXISTS ( SELECT 1 FROM ALIASNUMERODET_TH AN WHERE AN.CODALIASNUMERO = 'IXDEDOR_DESQU' AND AN.CODENTRADA = VD2.CODESQUEMA )
                )
                AND EXISTS ( SELECT 1 FROM ALIASNUMERODET_TH AN WHERE AN.CODALIASNUMERO = 'IXDEDOR_DESQU' AND AN.CODENTRADA = VD.CODESQUEMA )";

            // Returns null when no detail row qualifies. If several rows share the latest
            // FECHAINI, the query yields several rows and only the first one the database returns
            // is kept.
            var ret = _contexto.Database.SqlQuery<InformacionEscalafon>(query, parametros.ToArray()).FirstOrDefault();

            return ret;
        }

        /// <summary>
        /// Cargar tiempo vinculacion
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<TiempoVinculacion> CargarTiempoVinculacion(decimal codEmpleado, decimal codEntidad, bool cargarVinculacionesInactivas, decimal codPrestacionEconomicaActual, DateTime fechaFin)
        {
            List<object> parametros = new List<object>();

            // Every row is tagged with the constant origin 'V'. Only codEmpleado and, in one
            // branch, fechaFin are used as filters.
            string query = @"
                SELECT V.NUMVINCULACION, V.FECHAINGRESOEMPRESA FECHAINGRESO, V.RETIROFECHA FECHARETIRO, V.NOMBRAMIENTOFECHA, V.NOMBRAMIENTONUMERO, V.POSESIONFECHA,
                V.POSESIONNUMERO, 'V' ORIGEN
                FROM VINCULACION_TPP V
                WHERE V.CODEMPLEADO = " + Motor.CrearParamEF(parametros, codEmpleado);

            // With inactive loading on, all of the employee's state-2 vinculaciones are returned
            // and fechaFin is ignored. Otherwise a single entry date is chosen: the latest
            // FECHAINGRESOEMPRESA among state-1 rows that is strictly before fechaFin. Example:
            // state-1 entries in March of year Y and July of year Y+8, with fechaFin in year Y+5,
            // pick the March one. When no state-1 row is earlier than fechaFin, MAX is NULL,
            // nothing equals it, and the list comes back empty.
            if (cargarVinculacionesInactivas)
                query += " AND V.CODVINCULACIONESTADO = 2";
            else
            {
                // The outer row is not filtered by state here, so any of the employee's
                // vinculaciones with that same entry date is returned.
                query += @"
                    AND V.FECHAINGRESOEMPRESA = (
                        SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2
                        WHERE V2.CODEMPLEADO = V.CODEMPLEADO
                        AND V2.CODVINCULACIONESTADO = 1
                        AND V2.FECHAINGRESOEMPRESA < " + Motor.CrearParamEF(parametros, fechaFin) + @"
                    )";
            }

            var ret = _contexto.Database.SqlQuery<TiempoVinculacion>(query, parametros.ToArray()).ToList();

            return ret;
        }

        /// <summary>
        /// Cargar dias ausentismo vinculacion
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public List<VinculacionDetAusencia> CargarVinculacionDetAusencia(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin, string situacionesLaboralesAusencias)
        {
            List<object> parametros = new List<object>();

            // BETWEEN includes both ends and is applied to FECHAINI only, so a detail row is kept
            // when it starts inside the window, whatever its FECHAFIN. The situation list is split
            // on commas, and each entry is stripped of spaces and single quotes and becomes its
            // own string parameter. For example, "'3', '7'" gives two parameters and IN (p1, p2).
            // The parameters are created in the same order they appear in the text.
            string query = @"
                SELECT FECHAINI, FECHAFIN
                FROM VINCULACIONDET_TPP
                WHERE NUMVINCULACION = " + Motor.CrearParamEF(parametros, numVinculacion) + @"
                AND FECHAINI IS NOT NULL
                AND TIPOREG IN (1, 2)
                AND FECHAINI BETWEEN " + Motor.CrearParamEF(parametros, fechaIni) + " AND " + Motor.CrearParamEF(parametros, fechaFin) + @"
                AND CODSITUACIONLABORAL IN (" + string.Join(", ", (situacionesLaboralesAusencias ?? string.Empty)
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(situacion => Motor.CrearParamEF(parametros, situacion.Trim().Trim('\'')))) + ")";

            // Each result row maps onto VinculacionDetAusencia by its FECHAINI and FECHAFIN column
            // names.
            var ret = _contexto.Database.SqlQuery<VinculacionDetAusencia>(query, parametros.ToArray()).ToList();

            return ret;
        }

        /// <summary>
        /// Uses the instance's Motor, so the query runs on a context built from the current
        /// connection settings.
        /// </summary>
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad)
        {
            return CargarHistoriaLaboral(Motor, codPrestacionEconomica, codEmpleado, codEntidad);
        }

        /// <summary>
        /// Opens its own context from the given motor instead of using _contexto, so a caller can
        /// point it at another connection.
        /// </summary>
        public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(Motor motor, decimal codPrestacionEconomica, decimal codEmpleado, decimal codEntidad)
        {
            try
            {
                using (BDContextoPrestacionesEconomicas contexto = new BDContextoPrestacionesEconomicas(motor))
                {
                    // The benefit and entity codes are registered again in each of the three
                    // branches, so this list ends up with nine entries: six for those codes and
                    // three for the employee.
                    List<object> parametros = new List<object>();

                    // The UNION has three branches. The first returns every qualifying detail row
                    // from VINCULACIONDET_VIPP, flagged 'N'/'N'. The second adds one 'Retiro' row
                    // per vinculación with a confirmed retirement, using the retirement date as
                    // both FECHAINI and FECHAFIN. The third adds one 'Vinculacion' row spanning
                    // entry date to retirement date. Both synthetic branches take BASICO from the
                    // vinculación's latest qualifying detail row. Columns must line up by position
                    // across branches, which is why constants and parameters are wrapped in
                    // ConvNumber. UNION also drops exact duplicate rows, and the whole result is
                    // sorted by FECHAINI.
                    string query = @"
                        SELECT
                        " + Motor.Sql.ConvNumber("0") + @" CODHISTORIALABORAL
                        , " + Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codPrestacionEconomica)) + @" CODPRESTACIONECONOMICA
                        , " + Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad)) + @" CODENTIDAD
                        , VD.VINCULACIONNOVEDAD NOVEDAD
                        , VD.ACTOADMINISTRATIVO
                        , VD.NUMEROACTOADMINISTRATIVO
                        , VD.FECHAACTOADMINISTRATIVO
                        , V.POSESIONFECHA
                        , VD.FECHAINI
                        , VD.FECHAFIN
                        , VD.BASICO
                        , VD.BASICOENCARGO
                        , 'N' ESNOVEDADRETIRO
                        , VD.NUMVINCULACION
                        , VD.VINCULACIONDET
                        , " + Motor.Sql.ConvNumber("0") + @" CODHISTORIALABCONSOLIDADA
                        , VD.CODEMPLEADO
                        , 'N' ESNOVEDADVINCULACION
                        , VD.CODVINCULACIONNOVEDAD CODNOVEDAD
                        , VD.CODACTOADMINISTRATIVO
                        , V.POSESIONCODACTOADMINISTRATIVO
                        , V.POSESIONNUMERO
                        , NULL DIASAUSENCIAS
                        FROM VINCULACIONDET_VIPP VD
                        INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION
                        WHERE V.CODEMPLEADO = " + Motor.CrearParamEF(parametros, codEmpleado) + @"
                        AND V.CODVINCULACIONESTADO IN (1, 2)
                        AND VD.TIPOREG IN (1, 2)
                        AND VD.FECHAINI IS NOT NULL 
                        AND " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('IXDEDOR_DESQU', " + Motor.Sql.ConvChar("VD.CODESQUEMA") + @") = '1'
                        UNION
                        SELECT 
                        " + Motor.Sql.ConvNumber("0") + @" CODHISTORIALABORAL
                        , " + Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codPrestacionEconomica)) + @" CODPRESTACIONECONOMICA
                        , " + Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad)) + @" CODENTIDAD
                        , 'Retiro' NOVEDAD
                        , AA.ACTOADMINISTRATIVO
                        , V.RETIRONUMEROACTOADMINISTRATIVO NUMEROACTOADMINISTRATIVO
                        , V.RETIROFECHAACTOADMINISTRATIVO FECHAACTOADMINISTRATIVO
                        , V.POSESIONFECHA
                        , V.RETIROFECHA FECHAINI
                        , V.RETIROFECHA FECHAFIN
                        , VD.BASICO
                        , VD.BASICOENCARGO
                        , 'S' ESNOVEDADRETIRO
                        , VD.NUMVINCULACION
                        , VD.VINCULACIONDET
                        , " + Motor.Sql.ConvNumber("0") + @" CODHISTORIALABCONSOLIDADA
                        , V.CODEMPLEADO
                        , 'S' ESNOVEDADVINCULACION
                        , " + Motor.Sql.ConvNumber("0") + @" CODNOVEDAD
                        , V.RETIROCODACTOADMINISTRATIVO CODACTOADMINISTRATIVO
                        , V.POSESIONCODACTOADMINISTRATIVO
                        , V.POSESIONNUMERO
                        , NULL DIASAUSENCIAS
                        FROM VINCULACION_TPP V
                        INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                        LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO = V.RETIROCODACTOADMINISTRATIVO
                        WHERE V.CODEMPLEADO = " + Motor.CrearParamEF(parametros, codEmpleado) + @"
                        AND V.RETIROFECHA IS NOT NULL AND V.RETIROCONFIRMADO IS NOT NULL AND V.RETIROCONFIRMADO = 'S'
                        AND V.CODVINCULACIONESTADO IN (1, 2)
                        AND VD.TIPOREG IN (1, 2)
                        AND VD.FECHAINI IS NOT NULL 
                        AND " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('IXDEDOR_DESQU', " + Motor.Sql.ConvChar("VD.CODESQUEMA") + @") = '1'
                        AND VD.FECHAINI = (
                            SELECT MAX(VD2.FECHAINI)
                            FROM VINCULACIONDET_TPP VD2
                            WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION
                            AND VD2.TIPOREG IN (1, 2)
                            AND VD2.FECHAINI IS NOT NULL
                            AND " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('IXDEDOR_DESQU', " + Motor.Sql.ConvChar("VD2.CODESQUEMA") + @") = '1' 
                        )
                        UNION
                        SELECT 
                        " + Motor.Sql.ConvNumber("0") + @" CODHISTORIALABORAL
                        , " + Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codPrestacionEconomica)) + @" CODPRESTACIONECONOMICA
                        , " + Motor.Sql.ConvNumber(Motor.CrearParamEF(parametros, codEntidad)) + @" CODENTIDAD
                        , 'Vinculacion' NOVEDAD
                        , AA.ACTOADMINISTRATIVO
                        , V.NOMBRAMIENTONUMERO NUMEROACTOADMINISTRATIVO
                        , V.NOMBRAMIENTOFECHA FECHAACTOADMINISTRATIVO
                        , V.POSESIONFECHA
                        , V.FECHAINGRESOEMPRESA FECHAINI
                        , V.RETIROFECHA FECHAFIN
                        , VD.BASICO
                        , VD.BASICOENCARGO
                        , 'N' ESNOVEDADRETIRO
                        , VD.NUMVINCULACION
                        , VD.VINCULACIONDET
                        , " + Motor.Sql.ConvNumber("0") + @" CODHISTORIALABCONSOLIDADA
                        , V.CODEMPLEADO
                        , 'S' ESNOVEDADVINCULACION
                        , " + Motor.Sql.ConvNumber("0") + @" CODNOVEDAD
                        , V.NOMBRAMIENTOCODACTOADMIN CODACTOADMINISTRATIVO
                        , V.POSESIONCODACTOADMINISTRATIVO
                        , V.POSESIONNUMERO
                        , NULL DIASAUSENCIAS
                        FROM VINCULACION_TPP V
                        INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                        LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO = V.NOMBRAMIENTOCODACTOADMIN
                        WHERE V.CODEMPLEADO = " + Motor.CrearParamEF(parametros, codEmpleado) + @"
                        AND V.CODVINCULACIONESTADO IN (1, 2)
                        AND VD.TIPOREG IN (1, 2)
                        AND VD.FECHAINI IS NOT NULL 
                        AND " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('IXDEDOR_DESQU', " + Motor.Sql.ConvChar("VD.CODESQUEMA") + @") = '1'
                        AND VD.FECHAINI = (
                            SELECT MAX(VD2.FECHAINI)
                            FROM VINCULACIONDET_TPP VD2
                            WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION
                            AND VD2.TIPOREG IN (1, 2)
                            AND VD2.FECHAINI IS NOT NULL
                            AND " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('IXDEDOR_DESQU', " + Motor.Sql.ConvChar("VD2.CODESQUEMA") + @") = '1' 
                        )
                        ORDER BY FECHAINI";

                    // Rows are materialized into HistoriaLaboral_MPE_TO by matching column names
                    // to properties.
                    var ret = contexto.Database.SqlQuery<HistoriaLaboral_MPE>(query, parametros.ToArray()).ToList();

                    return ret;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message carries the
                // certificate entity, the three codes and the original message. Only ex.Message is
                // carried over from the original exception.
                throw new Exception(string.Format("Params: {0}-{1}-{2}-{3}. Error: {4}",
                    motor.Certificado.Entidad, codPrestacionEconomica, codEmpleado, codEntidad, ex.Message));
            }
        }

        /// <summary>
        /// Cargar filtro validacion informacion certificacion
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public List<FiltroItem> CargarFiltroValidacionInformacion(FiltroViewModel filtro, bool validarUsuario, string estadosValidos)
        {
            // The view's columns are returned as they stand. Each optional filter adds its own AND
            // clause only when its value is present, so an empty filter returns every row for the
            // connection.
            List<object> parametros = new List<object>();

            // Rows are limited to the current certificate's entity, and rows without an employee
            // are excluded.
            string query = "SELECT * FROM FILTROCERTIFICACION_VPE FC WHERE FC.CODCONEXION = " + Motor.CrearParamEF(parametros, Motor.Certificado.Entidad) + " AND FC.CODEMPLEADO IS NOT NULL";

            // USUARIOCERTIFICADO holds pipe-separated user names. Wrapping both the column and the
            // user in pipes forces a whole-name match. For example, "AB|CD" becomes "|AB|CD|",
            // which matches LIKE '%|CD|%' but not '%|C|%'. Motor.Sql.Concat() supplies the
            // concatenation operator for the current engine.
            if (validarUsuario)
                query += " AND '|' " + Motor.Sql.Concat() + " FC.USUARIOCERTIFICADO " + Motor.Sql.Concat() + " '|' LIKE '%|' " + Motor.Sql.Concat() + " " + Motor.CrearParamEF(parametros, Motor.Certificado.Usuario) + " " + Motor.Sql.Concat() + " '|%'";

            if (filtro.CodSolicitante.HasValue)
                query += " AND FC.CODSOLICITANTE = " + Motor.CrearParamEF(parametros, filtro.CodSolicitante.Value);

            if (filtro.CodEmpleado.HasValue)
                query += " AND FC.CODEMPLEADO = " + Motor.CrearParamEF(parametros, filtro.CodEmpleado.Value);

            // estadosValidos is appended verbatim after the column name, so the caller must pass
            // the operator together with its operand, such as an IN list. Unlike the other
            // filters, it is not turned into a parameter.
            if (!string.IsNullOrWhiteSpace(estadosValidos))
                query += " AND FC.CODESTADOPRESTACION " + estadosValidos;

            // When this and estadosValidos are both given, a row must satisfy both conditions.
            if (filtro.CodEstadoSolicitud.HasValue)
                query += " AND FC.CODESTADOPRESTACION = " + Motor.CrearParamEF(parametros, filtro.CodEstadoSolicitud.Value);

            // When only a start date is given, the end defaults to 31 December of next year. When
            // only an end date is given, the start defaults to 1 January of last year. Both
            // defaults are written back into filtro, so the caller sees them after the call. Both
            // ends of BETWEEN are inclusive.
            if (filtro.FechaIniSolicitud.HasValue)
            {
                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);

                query += " AND FC.FECHASOLICITUD BETWEEN " + Motor.CrearParamEF(parametros, filtro.FechaIniSolicitud.Value) + " AND " + Motor.CrearParamEF(parametros, filtro.FechaFinSolicitud.Value);
            }
            else
            if (filtro.FechaFinSolicitud.HasValue)
            {
                filtro.FechaIniSolicitud = new DateTime(DateTime.Now.Year - 1, 1, 1);

                query += " AND FC.FECHASOLICITUD BETWEEN " + Motor.CrearParamEF(parametros, filtro.FechaIniSolicitud.Value) + " AND " + Motor.CrearParamEF(parametros, filtro.FechaFinSolicitud.Value);
            }

            if (filtro.CodTipoSolicitante.HasValue)
                query += " AND FC.CODTIPOSOLICITANTE = " + Motor.CrearParamEF(parametros, filtro.CodTipoSolicitante.Value);

            if (filtro.CodAlertaTerminos.HasValue)
                query += " AND FC.CODESTADOTIEMPO = " + Motor.CrearParamEF(parametros, filtro.CodAlertaTerminos.Value);

            // ORDENESTADO and ORDENTRAMITE come from the view, so the list is ordered first by
            // state, then by procedure order, then by request date.
            query += " ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD";

            // Runs on the shared _contexto, not on a context of its own.
            var ret = _contexto.Database.SqlQuery<FiltroItem>(query, parametros.ToArray()).ToList();

            return ret;
        }

        /// <summary>
        /// Cargar filtro validacion documental
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public List<FiltroItem> CargarFiltroValidacionDocumental(FiltroViewModel filtro, bool validarUsuario, string estadosValidos)
        {
            // Follows the same clause-building steps as CargarFiltroValidacionInformacion, with
            // two differences: it reads FILTROVALDOCUMENTOS_VPE, and it does not exclude rows with
            // a null employee.
            List<object> parametros = new List<object>();

            string query = "SELECT * FROM FILTROVALDOCUMENTOS_VPE FVD WHERE FVD.CODCONEXION = " + Motor.CrearParamEF(parametros, Motor.Certificado.Entidad);

            // The user check here is an exact equality on USUARIODOCUMENTOS, not a match inside a
            // pipe-separated list.
            if (validarUsuario)
                query += " AND FVD.USUARIODOCUMENTOS = " + Motor.CrearParamEF(parametros, Motor.Certificado.Usuario);

            if (filtro.CodSolicitante.HasValue)
                query += " AND FVD.CODSOLICITANTE = " + Motor.CrearParamEF(parametros, filtro.CodSolicitante.Value);

            if (filtro.CodEmpleado.HasValue)
                query += " AND FVD.CODEMPLEADO = " + Motor.CrearParamEF(parametros, filtro.CodEmpleado.Value);

            // As in the certification filter, estadosValidos is appended verbatim and must already
            // include its operator.
            if (!string.IsNullOrWhiteSpace(estadosValidos))
                query += " AND FVD.CODESTADOPRESTACION " + estadosValidos;

            if (filtro.CodEstadoSolicitud.HasValue)
                query += " AND FVD.CODESTADOPRESTACION = " + Motor.CrearParamEF(parametros, filtro.CodEstadoSolicitud.Value);

            // Applies the same date defaults as the certification filter and writes them back into
            // filtro.
            if (filtro.FechaIniSolicitud.HasValue)
            {
                if (!filtro.FechaFinSolicitud.HasValue)
                    filtro.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);

                query += " AND FVD.FECHASOLICITUD BETWEEN " + Motor.CrearParamEF(parametros, filtro.FechaIniSolicitud.Value) + " AND " + Motor.CrearParamEF(parametros, filtro.FechaFinSolicitud.Value);
            }
            else
            if (filtro.FechaFinSolicitud.HasValue)
            {
                filtro.FechaIniSolicitud = new DateTime(DateTime.Now.Year - 1, 1, 1);

                query += " AND FVD.FECHASOLICITUD BETWEEN " + Motor.CrearParamEF(parametros, filtro.FechaIniSolicitud.Value) + " AND " + Motor.CrearParamEF(parametros, filtro.FechaFinSolicitud.Value);
            }

            if (filtro.CodTipoSolicitante.HasValue)
                query += " AND FVD.CODTIPOSOLICITANTE = " + Motor.CrearParamEF(parametros, filtro.CodTipoSolicitante.Value);

            if (filtro.CodAlertaTerminos.HasValue)
                query += " AND FVD.CODESTADOTIEMPO = " + Motor.CrearParamEF(parametros, filtro.CodAlertaTerminos.Value);

            query += " ORDER BY ORDENESTADO, ORDENTRAMITE, FECHASOLICITUD";

            var ret = _contexto.Database.SqlQuery<FiltroItem>(query, parametros.ToArray()).ToList();

            return ret;
        }

        /// <summary>
        /// Transaccion avanzar paso
        /// </summary>
        /// <param name="codProcesoPrestacion"></param>
        /// <param name="codEstadoPaso"></param>
        public void TransaccionSiguientePaso(decimal codPrestacionEconomica, decimal? codEstadoPrestacion, decimal codProcesoPrestacion, decimal codEstadoPaso, ProcesoPrestacion_MPE procesoPrestacionNuevo)
        {
            // All the helper calls below receive this context, so their writes share one
            // transaction. If any of them throws, Commit is never reached, and disposing the
            // uncommitted transaction rolls back every write made so far.
            using (var contexto = new BDContextoPrestacionesEconomicas(Motor))
            {
                using (var contextTransaction = contexto.Database.BeginTransaction())
                {
                    // A null state skips the benefit update, while the process step is always
                    // updated.
                    if (codEstadoPrestacion != null)
                        ActualizarEstadoPrestacion(codPrestacionEconomica, codEstadoPrestacion.Value, contexto);

                    // The current step's state is updated first; a new step is then inserted only
                    // when one is supplied.
                    ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso, contexto);

                    if (procesoPrestacionNuevo != null)
                        InsertarProcesoPrestacion(procesoPrestacionNuevo, contexto);

                    contextTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// Each optional update runs only when its flag is set and the data it needs is present on
        /// prestacionEconomica. The current step's update and the optional new-step insert always
        /// run last, and everything commits together.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionEconomica_MPE prestacionEconomica, decimal codProcesoPrestacion, decimal codEstadoPaso, ProcesoPrestacion_MPE procesoPrestacionNuevo
            , bool actualizarEstadoPrestacion = true, bool actualizarFechaSolicitud = false, bool actualizarRadicadoYAsignacion = false, bool actualizarUsuarioCertificado = false
            , bool actualizarUsuarioDocumentos = false, bool actualizarUsuarioGalbedex = false)
        {
            using (var contexto = new BDContextoPrestacionesEconomicas(Motor))
            {
                using (var contextTransaction = contexto.Database.BeginTransaction())
                {
                    // A CODESTADOPRESTACION of zero or less skips the state update even when the
                    // flag is set.
                    if (actualizarEstadoPrestacion && prestacionEconomica.CODESTADOPRESTACION > 0)
                        ActualizarEstadoPrestacion(prestacionEconomica, contexto);

                    if (actualizarFechaSolicitud && prestacionEconomica.FECHASOLICITUD != null)
                    {
                        ActualizarFechaSolicitudPrestacion(prestacionEconomica, contexto);
                        // FECHASOLICITUD was checked for null just above, so this conversion
                        // receives a value.
                        ActualizarFechaFinPrestacionRetroactiva(prestacionEconomica.CODPRESTACIONECONOMICA, Convert.ToDateTime(prestacionEconomica.FECHASOLICITUD), contexto);
                    }

                    if (actualizarRadicadoYAsignacion && !string.IsNullOrWhiteSpace(prestacionEconomica.NUMERONURF) 
                        && prestacionEconomica.FECHANURF != null && !string.IsNullOrWhiteSpace(prestacionEconomica.USUARIOASIGNADO))
                    {
                        ActualizarRadicadoYAsignacion(prestacionEconomica, contexto);
                        // If both date branches run, this call comes after the request-date one,
                        // so the retroactive end date is computed last from FECHANURF.
                        ActualizarFechaFinPrestacionRetroactiva(prestacionEconomica.CODPRESTACIONECONOMICA, Convert.ToDateTime(prestacionEconomica.FECHANURF), contexto);
                    }

                    if (actualizarUsuarioCertificado && !string.IsNullOrWhiteSpace(prestacionEconomica.USUARIOCERTIFICADO))
                        ActualizarUsuarioCertificado(prestacionEconomica, contexto);

                    if (actualizarUsuarioDocumentos && !string.IsNullOrWhiteSpace(prestacionEconomica.USUARIODOCUMENTOS))
                        ActualizarUsuarioDocumentos(prestacionEconomica, contexto);

                    if (actualizarUsuarioGalbedex && !string.IsNullOrWhiteSpace(prestacionEconomica.USUARIOFOMAG))
                        ActualizarUsuarioGalbedex(prestacionEconomica, contexto);

                    // Runs on every call, whatever the flags are set to.
                    ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso, contexto);

                    if (procesoPrestacionNuevo != null)
                        InsertarProcesoPrestacion(procesoPrestacionNuevo, contexto);

                    // Commit is reached only after every step above has succeeded.
                    contextTransaction.Commit();
                }
            }
        }

        /// <summary>
        /// Eliminar historia salarial
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        public void EliminarHistoriaSalarial(decimal codPrestacionEconomica)
        {
            // Deletes every HISTORIASALARIAL_TPE row of the benefit. The code is formatted
            // straight into the SQL text, and the command runs on _contexto, outside any
            // transaction opened by TransaccionSiguientePaso. The affected-row count that
            // ExecuteSqlCommand returns is discarded.
            string query = string.Format("DELETE FROM HISTORIASALARIAL_TPE WHERE CODPRESTACIONECONOMICA = {0}", codPrestacionEconomica);

            _contexto.Database.ExecuteSqlCommand(query);
        }

        /// <summary>
        /// Cargar fecha desde de la historia salarial (es la fecha inicio de vinculacionDet mas reciente)
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public DateTime? HistoriaSalarialFechaDesde(Motor motor, decimal codEmpleado)
        {
            using (var contexto = new BDContextoPrestacionesEconomicas(motor))
            {
                // Takes the latest FECHAINI over all of the employee's detail rows, without the
                // TIPOREG or scheme filters used by the other queries. With no rows, MAX gives a
                // single NULL row, so the result is null.
                string query = string.Format(@"SELECT MAX(FECHAINI) FECHAINI FROM VINCULACIONDET_TPP WHERE CODEMPLEADO = {0} AND FECHAINI IS NOT NULL", codEmpleado);

                DateTime? ret = contexto.Database.SqlQuery<DateTime?>(query).FirstOrDefault();

                return ret;
            }
        }

        /// <summary>
        /// Cargar fecha hasta de la historia salarial (es el retiro del empleado o la fecha actual)
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public DateTime? HistoriaSalarialFechaHasta(Motor motor, decimal codEmpleado)
        {
            using (var contexto = new BDContextoPrestacionesEconomicas(motor))
            {
                List<object> parametros = new List<object>();

                // The current time is read once on the application side and passed in as a
                // parameter.
                DateTime fechaActual = DateTime.Now;

                // Each vinculación contributes its retirement date when that retirement is
                // confirmed with 'S', and the current time otherwise; MAX then takes the latest of
                // these. For example, one confirmed retirement plus one open vinculación yields
                // the current time. An employee with no vinculaciones gets null.
                string query = @"SELECT MAX(CASE
                    WHEN RETIROFECHA IS NOT NULL AND RETIROCONFIRMADO = 'S' THEN RETIROFECHA
                    ELSE " + Motor.CrearParamEF(parametros, fechaActual) + @" END) FECHA
                    FROM VINCULACION_TPP
                    WHERE CODEMPLEADO = " + Motor.CrearParamEF(parametros, codEmpleado);

                DateTime? ret = contexto.Database.SqlQuery<DateTime?>(query, parametros.ToArray()).FirstOrDefault();

                return ret;
            }
        }
    }
}
