/*
 * Reads and updates data for parent contributors (padre cotizante) in two ways: Entity Framework
 * queries through _fmContexto, and raw SQL through DapperBD on the FM connection or on a
 * connection string the caller passes in. It looks up UPC values, DISPO liquidation totals and
 * novedades. It picks the active user with the lightest workload, controls an explicit context
 * transaction, builds monthly-payment search queries and updates a payment's role state. The
 * transaction methods share the Transaction property: IniciarTransaccion must run before
 * ConfirmarTransaccion or CancelarTransaccion, and each of those clears the property. The two
 * filter methods assemble inner SQL strings, wrap each one in an outer template and run them in
 * sequence, concatenating the rows.
 */
using Dapper;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.PE.PEParticular;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public partial class PadreCotizanteBD : BaseBD
    {
        /// <summary>
        /// Finds the UPC range for a zone whose age bounds contain edad inclusively at both ends.
        /// For example, edad 44 matches a range of 19 to 44. If ranges overlap, whichever row
        /// FirstOrDefault returns wins, and 0 comes back when nothing matches.
        /// </summary>
        public decimal ObtenerValorUPC(decimal edad, decimal codZonaCiudad)
        {
            RangoUPC_MH rango = _fmContexto.RangoUPC_MH.Where(x => x.EDADDESDE <= edad && x.EDADHASTA >= edad && x.CODZONACIUDAD == codZonaCiudad).FirstOrDefault();
            return (rango?.VALORUPC ?? 0);
        }

        /// <summary>
        /// Returns the DISPO total for the employee's most recent payroll date. Only liquidations
        /// in state H are counted, reached through any of the employee's vinculaciones. For
        /// example, rows of 100 and 50 on the latest date and 80 on an earlier one give 150.
        /// </summary>
        public decimal ObtenerValorDISPO(decimal codEmpleado)
        {
            // The join reaches the employee through NUMVINCULACION, since liquidations carry only
            // the vinculacion number. ToList runs the filtered query once and keeps the rows in
            // memory.
            var listaLiquidaciones = _fmContexto.Liquidacion_MCL
                .Join(_fmContexto.Vinculacion_MPP,
                l => l.NUMVINCULACION,
                v => v.NUMVINCULACION,
                (l, v) => new { l, v })
                .Where(v => v.v.CODEMPLEADO == codEmpleado && v.l.CODCONCEPTO == "DISPO" && v.l.ESTADO == "H")
                .Select(l => l.l).ToList();

            // An empty result returns 0 here, so the LastOrDefault below always has a group to
            // read.
            if (listaLiquidaciones == null || !listaLiquidaciones.Any())
                return 0;

            // Grouping sums every liquidation sharing a payroll date, and the ascending order puts
            // the latest date last.
            var lista = listaLiquidaciones
                .GroupBy(x => x.FECHANOMINA)
                .Select(x => new { FechaNomina = x.Key, Valor = x.Sum(y => y.VALOR) })
                .OrderBy(x => x.FechaNomina);

            return lista.LastOrDefault().Valor;
        }

        /// <summary>
        /// The inner join keeps only novedades that have a matching NovedadPadreCotizante row. The
        /// first pair matching the document number and type is returned, or null when none matches.
        /// </summary>
        public PadreCotizanteViewModel TraerNovedadXNovedadPadreCotizante(string numDoc, decimal codTipoDoc)
        {
            return _fmContexto.Novedad_MFM.Join(_fmContexto.NovedadPadreCotizante_MFM,
                 n => n.CODNOVEDAD,
                 np => np.CODNOVEDAD,
                 (n, np) => new { n, np }).Where(x => x.n.NUMERODOCUMENTO == numDoc && x.n.CODTIPODOCUMENTO == codTipoDoc)
                 .Select(x => new PadreCotizanteViewModel() { Novedad = x.n, NovedadPadreCotizante = x.np }).FirstOrDefault();
        }

        /// <summary>
        /// Picks the active user in the role who holds the fewest novedades in the given state.
        /// Users with no novedades count as zero, so they are chosen first. Ties are returned in
        /// whatever order the database yields. An empty string comes back when no user qualifies.
        /// </summary>
        public async Task<string> BuscarUsuarioAsignar(decimal codEstadoNovedad, decimal codTipoNoveadad = 0)
        {
            string rolUsuario = "PadreCotizanteAfiliaciones";
            using (DapperBD dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                // The LEFT JOIN keeps users who have no novedades, and the CASE counts only
                // matched rows, so those users get CANTIDAD 0 instead of 1.
                string sql = $@"
            SELECT T.USUARIO FROM (
                 SELECT RU.USUARIO, SUM(CASE WHEN NV.CODNOVEDAD IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                 FROM (
                  SELECT DISTINCT RU.USUARIO 
                  FROM ROLUSUARIO_TH RU  
                  WHERE RU.ROL ='{rolUsuario}'
                    AND RU.USUARIO IN (SELECT USUARIO FROM USUARIO_TH WHERE INACTIVO = 'N')
                 ) RU
                 LEFT JOIN NOVEDAD_TFM NV
                  ON NV.USUARIOASIGNADO = RU.USUARIO
                  AND NV.CODESTADONOVEDAD = :codEstadoNovedad
                 GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
                var parametros = new DynamicParameters();
                parametros.Add("codEstadoNovedad", codEstadoNovedad, DbType.Decimal);
                var resultado = await dapperBD.SeleccionarLista<UsuarioAsignado>(sql, parametros, CommandType.Text);
                // Yields an empty string when the list is null, has no rows or the user value is
                // null, and the caller gets a string in every case.
                string respuesta = resultado != null ? resultado.FirstOrDefault()?.USUARIO?.ToString() ?? "" : "";
                return respuesta;
            }
        }

        public void IniciarTransaccion()
        {
            // Later work on _fmContexto joins this transaction until it is committed or rolled
            // back.
            Transaction = _fmContexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccion()
        {
            // Commit, dispose and clear let a new transaction start afterwards. Calling this
            // without IniciarTransaccion dereferences a null Transaction.
            Transaction.Commit();
            Transaction.Dispose();
            Transaction = null;
        }

        public void CancelarTransaccion()
        {
            // Mirrors ConfirmarTransaccion: it undoes the work, then disposes and clears the
            // property so the next IniciarTransaccion starts fresh.
            Transaction.Rollback();
            Transaction.Dispose();
            Transaction = null;
        }

        /// <summary>
        /// Builds the monthly-payment search for a user. The base query picks payment rows assigned
        /// to usuarioAsignado whose novedad is a child of a padre cotizante novedad from the given
        /// source. State, date, name or document conditions are then added, each inner query is
        /// joined back to PADREPAGOMENSUAL_MFM ordered by regional, and all rows are returned in
        /// one list.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroPagoMensualItem>> CargarFiltroPagoMensualPrincipal(PadreCotizanteFiltroPagoMensual filtro, string usuarioAsignado)
        {
            try
            {
                using (var dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
                {
                    // @QUERY is a text placeholder replaced by string substitution further down,
                    // not a bind parameter.
                    var listaNovedadesQueryTemplate = @"SELECT p.IDPADREPAGOMENSUAL, p.CODESTADOPAGO, p.CODESTADONOVEDAD, p.CODNOVEDAD, p.NUMDOCUMENTO, p.CODTIPODOCUMENTO, p.CONSECUTIVO, p.USUARIOASIGNADO, p.CODESTADOROL " +
                        "FROM PADREPAGOMENSUAL_MFM p INNER JOIN (@QUERY) T ON p.IDPADREPAGOMENSUAL = T.IDPADREPAGOMENSUAL " +
                        "ORDER BY T.DIRECCIONREGIONAL";

                    var parametros = new DynamicParameters();
                    parametros.Add("codNovedadPadreCotizante", filtro.CODNOVEDADPADRE, DbType.Decimal);
                    parametros.Add("ccf", filtro.CODCCF, DbType.Decimal);
                    parametros.Add("usuarioAsignado", usuarioAsignado, DbType.String);

                    var listaNovedadesQuery = @"SELECT PP.IDPADREPAGOMENSUAL, NV.DIRECCIONREGIONAL, NV.CODCCF FROM (SELECT * FROM NOVEDAD_TFM WHERE CODNOVEDADPADRE IN (SELECT CODNOVEDAD FROM NOVEDADPADRECOTIZANTE_TFM WHERE CODNOVEDADPADREFUENTE = :codNovedadPadreCotizante)) NV INNER JOIN PADREPAGOMENSUAL_MFM PP ON NV.CODNOVEDAD = PP.CODNOVEDAD INNER JOIN CAJACOMPENSACION CCF ON NV.CODCCF = CCF.CODCAJACOMPENSACION WHERE 1=1 AND PP.USUARIOASIGNADO = :usuarioAsignado #CCF#";

                    // A CCF code above zero adds the compensation-fund filter. Otherwise the #CCF#
                    // marker is removed so the SQL stays valid.
                    if (filtro.CODCCF > 0)
                    {
                        listaNovedadesQuery = listaNovedadesQuery.Replace("#CCF#", "AND CCF.CODCAJACOMPENSACION = :ccf");
                    }
                    else
                    {
                        listaNovedadesQuery = listaNovedadesQuery.Replace("#CCF#", "");
                    }

                    // After the state block this list holds exactly one query. A document number
                    // appends a second one, and a name search extends the first.
                    var queryConRegional = new List<string>();
                    var parametrosEstado = new DynamicParameters();
                    // When a specific role state is chosen, the base query is used without the
                    // payment-state or date conditions.
                    if (filtro.CODESTADOROL != null && filtro.CODESTADOROL != "0")
                    {
                        queryConRegional.Add(listaNovedadesQuery);
                        parametrosEstado.Add("codEstadoRol", filtro.CODESTADOROL.ToDecimal(), DbType.Decimal);
                    }
                    else
                    {
                        // With no role state chosen, results are limited to CODESTADOPAGO 1 and
                        // the configured FiltroEstadoFacturacionActivado state. For example,
                        // FechaDesde alone adds ">= :fechaDesde"; both dates give one query
                        // bounded on both sides.
                        if (filtro.FechaDesde != null || filtro.FechaHasta != null)
                        {
                            if (filtro.FechaDesde != null)
                            {
                                queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol AND PP.FECHACREACIONREGISTRO >= :fechaDesde");
                                parametrosEstado.Add("codEstadoRol", Applicationsettings.ConfiguradorAplicacion.FiltroEstadoFacturacionActivado, DbType.Decimal);
                                parametrosEstado.Add("fechaDesde", filtro.FechaDesde, DbType.Date);
                            }

                            if (filtro.FechaHasta != null)
                            {
                                // When both dates are set, the upper bound is appended to the
                                // query the FechaDesde branch already added, instead of creating a
                                // second query.
                                if (filtro.FechaDesde != null)
                                    queryConRegional[0] += " AND PP.FECHACREACIONREGISTRO <= :fechaHasta";
                                else
                                    queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol AND PP.FECHACREACIONREGISTRO <= :fechaHasta");
                                // Adding codEstadoRol a second time replaces the earlier entry of
                                // the same name with the same value.
                                parametrosEstado.Add("codEstadoRol", Applicationsettings.ConfiguradorAplicacion.FiltroEstadoFacturacionActivado, DbType.Decimal);
                                parametrosEstado.Add("fechaHasta", filtro.FechaHasta, DbType.Date);
                            }
                        }
                        else
                        {
                            queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol");
                            parametrosEstado.Add("codEstadoRol", Applicationsettings.ConfiguradorAplicacion.FiltroEstadoFacturacionActivado, DbType.Decimal);
                        }
                    }
                    // Merges the state and date parameters into the main set, so every query below
                    // is bound with all of them.
                    parametros.AddDynamicParams(parametrosEstado);

                    // The name search runs only when no document number is given. Each
                    // space-separated word becomes its own uppercase LIKE condition, and all of
                    // them must match. For example, "juan perez" binds nombre1 to %JUAN% and
                    // nombre2 to %PEREZ%.
                    if (string.IsNullOrWhiteSpace(filtro.NUMERODOCUMENTO))
                    {
                        if (!string.IsNullOrWhiteSpace(filtro.NOMBRERAIZ))
                        {
                            var palabras = filtro.NOMBRERAIZ.Split(" ");
                            var lista = new List<string>();
                            var param = 1;

                            foreach (var palabra in palabras)
                            {
                                var condicionTercero = @"AND CONDICIONTERCERO";
                                var condicion = $@"(UPPER(NOMBRERAZONSOCIAL) LIKE :nombre{param})";
                                parametros.Add($"nombre{param}", "%" + palabra.ToUpper() + "%");
                                param++;

                                // The state block has already added a query by this point, so each
                                // word condition is appended to queryConRegional[0].
                                if (!queryConRegional.Any())
                                    queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol {condicionTercero.Replace("CONDICIONTERCERO", condicion)} AND PP.FECHACREACIONREGISTRO BETWEEN :fechaDesde AND :fechaHasta");
                                else
                                    queryConRegional[0] += $" {condicionTercero.Replace("CONDICIONTERCERO", condicion)}";
                            }
                        }
                    }
                    else
                    {
                        // A document number adds a separate query, and its rows are appended after
                        // the first query's rows. The single value is compared with both
                        // TIPODOCUMENTO and NUMERODOCUMENTO.
                        queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol AND (NV.TIPODOCUMENTO = :numerodocumento1 OR NV.NUMERODOCUMENTO = :numerodocumento1) AND PP.FECHACREACIONREGISTRO BETWEEN :fechaDesde AND :fechaHasta");
                        parametros.Add($"numerodocumento1", filtro.NUMERODOCUMENTO);
                    }

                    var listaNovedadesPorRegionalQuery = new List<string>();
                    foreach (var q in queryConRegional)
                    {
                        // Substitutes each inner query into the template so the outer select
                        // returns full payment rows ordered by DIRECCIONREGIONAL.
                        var qr = listaNovedadesQueryTemplate.Replace("@QUERY", q);
                        listaNovedadesPorRegionalQuery.Add(qr);
                    }

                    var listaNovedadesPorRegional = new List<PadreCotizanteFiltroPagoMensualItem>();
                    // The queries run one after another with the same parameter set. Results are
                    // concatenated in list order, and a row matched by both queries appears twice.
                    foreach (var q in listaNovedadesPorRegionalQuery)
                    {
                        listaNovedadesPorRegional.AddRange(await dapperBD.SeleccionarLista<PadreCotizanteFiltroPagoMensualItem>(q, parametros, CommandType.Text));
                    }

                    return listaNovedadesPorRegional;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Follows the same construction as CargarFiltroPagoMensualPrincipal, with these
        /// differences: queries run on the connection built from cadenaConexionParticular; the
        /// output includes DIRECCIONREGIONAL; the name filter goes through a CAJACOMPENSACION
        /// subquery; and codEstadoRol always comes from the filter instead of configuration.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroPagoMensualItem>> CargarFiltroPagoMensualPrincipal2(PadreCotizanteFiltroPagoMensual filtro, string usuarioAsignado, string cadenaConexionParticular)
        {
            try
            {
                // Two DapperBD instances are created, and the queries below use dapperBD2, the one
                // on cadenaConexionParticular.
                using (var dapperBD1 = new DapperBD(Motor, Motor.CadenaConexionFM))
                using (var dapperBD2 = new DapperBD(Motor, cadenaConexionParticular))
                {
                    // Unlike the first method, this template projects T.DIRECCIONREGIONAL, so each
                    // returned row carries its regional.
                    var listaNovedadesQueryTemplate = @"SELECT p.IDPADREPAGOMENSUAL, T.DIRECCIONREGIONAL, p.CODESTADOPAGO, p.CODESTADONOVEDAD, p.CODNOVEDAD, p.NUMDOCUMENTO, p.CODTIPODOCUMENTO, p.CONSECUTIVO, p.USUARIOASIGNADO, p.CODESTADOROL " +
                        "FROM PADREPAGOMENSUAL_MFM p INNER JOIN (@QUERY) T ON p.IDPADREPAGOMENSUAL = T.IDPADREPAGOMENSUAL " +
                        "ORDER BY T.DIRECCIONREGIONAL";

                    var parametros = new DynamicParameters();
                    parametros.Add("codNovedadPadreCotizante", filtro.CODNOVEDADPADRE, DbType.Decimal);
                    parametros.Add("ccf", filtro.CODCCF, DbType.Decimal);
                    parametros.Add("usuarioAsignado", usuarioAsignado, DbType.String);

                    var listaNovedadesQuery = @"SELECT PP.IDPADREPAGOMENSUAL, NV.DIRECCIONREGIONAL FROM (SELECT * FROM NOVEDAD_TFM WHERE CODNOVEDADPADRE IN (SELECT CODNOVEDAD FROM NOVEDADPADRECOTIZANTE_TFM WHERE CODNOVEDADPADREFUENTE = :codNovedadPadreCotizante)) NV INNER JOIN PADREPAGOMENSUAL_MFM PP ON NV.CODNOVEDAD = PP.CODNOVEDAD INNER JOIN CAJACOMPENSACION CCF ON NV.CODCCF = CCF.CODCAJACOMPENSACION WHERE 1=1 AND PP.USUARIOASIGNADO = :usuarioAsignado #CCF#";

                    if (filtro.CODCCF > 0)
                    {
                        listaNovedadesQuery = listaNovedadesQuery.Replace("#CCF#", "AND CCF.CODCAJACOMPENSACION = :ccf");
                    }
                    else
                    {
                        listaNovedadesQuery = listaNovedadesQuery.Replace("#CCF#", "");
                    }

                    var queryConRegional = new List<string>();
                    // The branching matches the first method, but here the date parameters go
                    // straight into parametros and codEstadoRol is bound afterwards.
                    if (filtro.CODESTADOROL != null && filtro.CODESTADOROL != "0")
                    {
                        queryConRegional.Add(listaNovedadesQuery);
                    }
                    else
                    {
                        if (filtro.FechaDesde != null || filtro.FechaHasta != null)
                        {
                            if (filtro.FechaDesde != null)
                            {
                                queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol AND PP.FECHACREACIONREGISTRO >= :fechaDesde");
                                parametros.Add("fechaDesde", filtro.FechaDesde, DbType.Date);
                            }

                            if (filtro.FechaHasta != null)
                            {
                                if (filtro.FechaDesde != null)
                                    queryConRegional[0] += " AND PP.FECHACREACIONREGISTRO <= :fechaHasta";
                                else
                                    queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol AND PP.FECHACREACIONREGISTRO <= :fechaHasta");
                                parametros.Add("fechaHasta", filtro.FechaHasta, DbType.Date);
                            }
                        }
                        else
                        {
                            queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol");
                        }
                    }
                    // Binding after all branches means every branch that references :codEstadoRol
                    // uses the filter's own CODESTADOROL converted to decimal.
                    parametros.Add("codEstadoRol", filtro.CODESTADOROL.ToDecimal(), DbType.Decimal);

                    if (string.IsNullOrWhiteSpace(filtro.NUMERODOCUMENTO))
                    {
                        if (!string.IsNullOrWhiteSpace(filtro.NOMBRERAIZ))
                        {
                            var palabras = filtro.NOMBRERAIZ.Split(" ");
                            var lista = new List<string>();
                            var param = 1;

                            foreach (var palabra in palabras)
                            {
                                // Each word restricts the results to payments whose compensation
                                // fund has a NOMBRERAZONSOCIAL containing that word in uppercase.
                                var condicionTercero = @"AND CODCAJACOMPENSACION IN
                (SELECT CODCAJACOMPENSACION FROM CAJACOMPENSACION WHERE CONDICIONTERCERO)";

                                var condicion = $@"(UPPER(NOMBRERAZONSOCIAL) LIKE :nombre{param})";
                                parametros.Add($"nombre{param}", "%" + palabra.ToUpper() + "%");
                                param++;

                                if (!queryConRegional.Any())
                                    queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol {condicionTercero.Replace("CONDICIONTERCERO", condicion)} AND PP.FECHACREACIONREGISTRO BETWEEN :fechaDesde AND :fechaHasta");
                                else
                                    queryConRegional[0] += $" {condicionTercero.Replace("CONDICIONTERCERO", condicion)}";
                            }
                        }
                    }
                    else
                    {
                        // TIPODOCUMENTO and NUMERODOCUMENTO are unqualified here, so they resolve
                        // against whichever joined table exposes those columns.
                        queryConRegional.Add($"{listaNovedadesQuery} AND PP.CODESTADOPAGO = 1 AND PP.CODESTADOROL = :codEstadoRol AND (TIPODOCUMENTO = :numerodocumento1 OR NUMERODOCUMENTO = :numerodocumento1) AND PP.FECHACREACIONREGISTRO BETWEEN :fechaDesde AND :fechaHasta");
                        parametros.Add($"numerodocumento1", filtro.NUMERODOCUMENTO);
                    }

                    var listaNovedadesPorRegionalQuery = new List<string>();
                    foreach (var q in queryConRegional)
                    {
                        var qr = listaNovedadesQueryTemplate.Replace("@QUERY", q);
                        listaNovedadesPorRegionalQuery.Add(qr);
                    }

                    var listaNovedadesPorRegional = new List<PadreCotizanteFiltroPagoMensualItem>();
                    foreach (var q in listaNovedadesPorRegionalQuery)
                    {
                        // Each wrapped query runs on the connection from cadenaConexionParticular,
                        // and the rows are appended in order.
                        listaNovedadesPorRegional.AddRange(await dapperBD2.SeleccionarLista<PadreCotizanteFiltroPagoMensualItem>(q, parametros, CommandType.Text));
                    }

                    return listaNovedadesPorRegional;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task<PadreCotizantePagoMensualDetalle> CargarPagoMensualidadDetalle(decimal codNovedad, string numeroDocumento, decimal consecutivo)
        {
            using (DapperBD dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
            {
                // Selects active TipoIteracionPadreCotizante rows ordered by their code, then maps
                // a single record from that result.
                string querys = $@"SELECT * FROM TipoIteracionPadreCotizante_TMFM WHERE ACTIVO = 1 ORDER BY CODTIPOITERACIONPAD";

                return await dapperBD.SeleccionarRegistroUnico<PadreCotizantePagoMensualDetalle>(querys);
            }
        }

        /// <summary>
        /// Sets CODESTADOROL on one monthly payment and stamps the session user and the database
        /// CURRENT_DATE as the modification data. The affected-row count is not checked, so an
        /// unknown IDPADREPAGOMENSUAL changes nothing and raises no error.
        /// </summary>
        public async Task ActualizarEstadoPagoMensual(PadreCotizantePagoMensualDetalle modelo)
        {
            try
            {
                string sql = $@"
                        UPDATE PADREPAGOMENSUAL_MFM SET USUARIOMODIFICACIONREGISTRO = :usuarioModificacion, FECHAMODIFICACIONREGISTRO = CURRENT_DATE, CODESTADOROL = :estado WHERE IDPADREPAGOMENSUAL = :idpago
                        ;";

                using (DapperBD dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM))
                {
                    var resultado = await dapperBD.Execute(sql, new
                    {
                        estado = modelo.codEstadoRol,
                        idpago = modelo.IDPADREPAGOMENSUAL,
                        usuarioModificacion = modelo.UsuarioRegistroSesion.Usuario
                    });
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
