/*
 * Runs the SQL reads and updates for the employment-link detail rows in VinculacionDet_TPP and the
 * related occurrence-history tables, and exposes the DataSet tables this data-access class holds.
 * Every query builds a command with Motor.CrearCommand on the shared cnBD connection (one method
 * opens its own connection instead), binds values through Motor.CrearParam/ValorParam, and reads
 * one value with Motor.LeerEscalar, passing a fallback. Many occurrence queries choose the latest
 * date of an occurrence as the larger of MAX(FECHAFIN) and MAX(FECHAINI). Text fragments switch
 * between TOP 1 and ROWNUM = 1 depending on Motor.Certificado.ProveedorBD, so the same code serves
 * SqlClient and OracleClient.
 */
using System;
using System.Data;
using System.Linq;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.BD
{
    public partial class VinculacionDetBD : BaseBD
    {
        #region añadido
        /// <summary>
        /// Returns ORIGENOCURRENCIA from the detail view row whose start or end date equals the
        /// occurrence's latest date.
        /// </summary>
        public string ObtenerNovedadFechaxOcurrenciaHistoria(decimal CodOcurrencia)
        {
            string ExisteNovedadFecha;
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // The subquery picks MAX(FECHAFIN) only when it is non-null and later than
                // MAX(FECHAINI). For example, with latest start on day 10 and latest end on day 25
                // it yields day 25; when every FECHAFIN is null it falls back to day 10. The row
                // limit is TOP 1 on SqlClient and ROWNUM = 1 on OracleClient, and any other
                // provider gets no limit.
                dcCertificacion.CommandText = "SELECT" + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? " TOP 1 " : string.Empty) + @"  VOCURRENCIAHISTORIA.ORIGENOCURRENCIA
                    FROM OCURRENCIAHISTORIADETALLE_VUEO VOCURRENCIAHISTORIA WHERE CODOCURRENCIA = " + Motor.CrearParam(dcCertificacion, "codOcurrencia") + " AND (FECHAINI = (SELECT (CASE WHEN MAX(FECHAFIN) > MAX(FECHAINI) AND MAX(FECHAFIN) IS NOT NULL THEN MAX(FECHAFIN) ELSE MAX(FECHAINI) END) FROM OCURRENCIAHISTORIA_TEO where CODOCURRENCIA = VOCURRENCIAHISTORIA.CODOCURRENCIA) OR FECHAFIN = (SELECT (CASE WHEN MAX(FECHAFIN) > MAX(FECHAINI) AND MAX(FECHAFIN) IS NOT NULL THEN MAX(FECHAFIN) ELSE MAX(FECHAINI) END) FROM OCURRENCIAHISTORIA_TEO where CODOCURRENCIA = VOCURRENCIAHISTORIA.CODOCURRENCIA))" + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM = 1 " : string.Empty) + " ORDER BY FECHA";
                Motor.ValorParam(dcCertificacion, "codOcurrencia", CodOcurrencia);
                // The fallback is DBNull.Value, whose ToString is an empty string, so callers can
                // test for an empty result rather than null.
                ExisteNovedadFecha = Motor.LeerEscalar(dcCertificacion, DBNull.Value).ToString();
            }
            return ExisteNovedadFecha;
        }

        /// <summary>
        /// Returns "1" when the latest date of the occurrence, counting only history rows with
        /// state 1, 2 or 3, is strictly later than FechaIni, and "0" otherwise.
        /// </summary>
        public string VerificaFechaIniOcurrenciaRetiro(decimal CodOcurrencia, DateTime FechaIni)
        {
            string FechaIniTrasladoValida = "0";
            DateTime FechaOcurrencia;
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // Uses the same latest-date rule as the other occurrence queries. Here the
                // aggregate is limited to CODESTADOOCURRENCIA 1–3, so history rows in other states
                // cannot move the date.
                dcCertificacion.CommandText = "SELECT (CASE WHEN MAX(FECHAFIN) > MAX(FECHAINI) AND MAX(FECHAFIN) IS NOT NULL THEN MAX(FECHAFIN) ELSE MAX(FECHAINI) END) AS FECHAOCURRENCIA  FROM OCURRENCIAHISTORIA_TEO    Where CODOCURRENCIA = " + Motor.CrearParam(dcCertificacion, "codOcurrencia") + @" AND CODESTADOOCURRENCIA IN(1,2,3)";
                Motor.ValorParam(dcCertificacion, "codOcurrencia", CodOcurrencia);
                FechaOcurrencia = Convert.ToDateTime(Motor.LeerEscalar(dcCertificacion, new DateTime()).ToString());
            }
            // The comparison is strict. If the latest date equals FechaIni the result stays "0";
            // the sibling method below tests the opposite direction.
            if (FechaOcurrencia > FechaIni)
                FechaIniTrasladoValida = "1";
            return FechaIniTrasladoValida;
        }

        /// <summary>
        /// Mirror of VerificaFechaIniOcurrenciaRetiro, built on the same query. It returns "1" only
        /// when FechaIni is strictly later than the occurrence's latest date for states 1–3.
        /// </summary>
        public string VerificaFechaIniOcurrencia(decimal CodOcurrencia, DateTime FechaIni)
        {
            string FechaIniTrasladoValida = "0";
            DateTime FechaOcurrencia;
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                dcCertificacion.CommandText = "SELECT (CASE WHEN MAX(FECHAFIN) > MAX(FECHAINI) AND MAX(FECHAFIN) IS NOT NULL THEN MAX(FECHAFIN) ELSE MAX(FECHAINI) END) AS FECHAOCURRENCIA  FROM OCURRENCIAHISTORIA_TEO    Where CODOCURRENCIA = " + Motor.CrearParam(dcCertificacion, "codOcurrencia") + @" AND CODESTADOOCURRENCIA IN(1,2,3)";
                Motor.ValorParam(dcCertificacion, "codOcurrencia", CodOcurrencia);
                FechaOcurrencia = Convert.ToDateTime(Motor.LeerEscalar(dcCertificacion, new DateTime()).ToString());
            }
            // When the two dates are equal, both this method and VerificaFechaIniOcurrenciaRetiro
            // return "0".
            if (FechaIni > FechaOcurrencia)
                FechaIniTrasladoValida = "1";
            return FechaIniTrasladoValida;
        }

        /// <summary>
        /// Returns the CODESTADOOCURRENCIA of the history row whose FECHAINI equals the
        /// occurrence's latest date, considering only states 1 through 5.
        /// </summary>
        public string ObtenerEstadoxOcurrenciaHistoria(decimal CodOcurrencia)
        {
            string ExisteNovedadFecha;
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // The outer query and the subquery both use the single codOcurrencia parameter.
                // The subquery refers to it through Motor.NombreParam instead of creating a second
                // parameter. Only FECHAINI is matched, so a latest date taken from FECHAFIN
                // matches a row only if some row also starts on that day.
                dcCertificacion.CommandText = "SELECT " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "TOP 1" : string.Empty) + @" CODESTADOOCURRENCIA AS ESTADOOCURRENCIA  FROM OCURRENCIAHISTORIA_TEO 
                                   Where CODOCURRENCIA =" + Motor.CrearParam(dcCertificacion, "codOcurrencia") + " AND CODESTADOOCURRENCIA IN(1,2,3,4,5)  AND FECHAINI = (SELECT (CASE WHEN MAX(FECHAFIN) > MAX(FECHAINI) AND MAX(FECHAFIN) IS NOT NULL THEN MAX(FECHAFIN) ELSE MAX(FECHAINI) END) AS FECHAOCURRENCIA  FROM OCURRENCIAHISTORIA_TEO  Where CODOCURRENCIA =" + Motor.NombreParam("codOcurrencia") + " AND CODESTADOOCURRENCIA IN(1,2,3,4,5)) " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM = 1 " : string.Empty);
                Motor.ValorParam(dcCertificacion, "codOcurrencia", CodOcurrencia);
                // The result is the state code as text, or an empty string via the DBNull.Value
                // fallback.
                ExisteNovedadFecha = Motor.LeerEscalar(dcCertificacion, DBNull.Value).ToString();
            }
            return ExisteNovedadFecha;
        }

        /// <summary>
        /// Like ObtenerNovedadFechaxOcurrenciaHistoria, but the latest date comes only from history
        /// rows whose FECHAFIN is non-null and on or after FechaIni. Rows of the view are matched
        /// only on FECHAFIN.
        /// </summary>
        public string ObtenerNovedadFechaxOcurrenciaHistoriaVacacionesAusencias(decimal CodOcurrencia, DateTime FechaIni)
        {
            string ExisteNovedadFecha;
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // FechaIni is created with DbType.Date and its value is assigned afterwards by
                // ValorParam, so both calls must use the same name "FechaIni".
                dcCertificacion.CommandText = "SELECT " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "TOP 1" : string.Empty) + @" VOCURRENCIAHISTORIA.ORIGENOCURRENCIA
                    FROM OCURRENCIAHISTORIADETALLE_VUEO VOCURRENCIAHISTORIA WHERE CODOCURRENCIA = " + Motor.CrearParam(dcCertificacion, "codOcurrencia") + " AND (FECHAFIN = (SELECT (CASE WHEN MAX(FECHAFIN) > MAX(FECHAINI) AND MAX(FECHAFIN) IS NOT NULL THEN MAX(FECHAFIN) ELSE MAX(FECHAINI) END) FROM OCURRENCIAHISTORIA_TEO where CODOCURRENCIA = VOCURRENCIAHISTORIA.CODOCURRENCIA AND FECHAFIN IS NOT NULL AND FECHAFIN >= " + Motor.CrearParam(dcCertificacion, "FechaIni", DbType.Date) + "))" + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM = 1 " : string.Empty) + " ORDER BY FECHA";
                Motor.ValorParam(dcCertificacion, "codOcurrencia", CodOcurrencia);
                Motor.ValorParam(dcCertificacion, "FechaIni", FechaIni);
                ExisteNovedadFecha = Motor.LeerEscalar(dcCertificacion, DBNull.Value).ToString();
            }
            return ExisteNovedadFecha;
        }

        /// <summary>
        /// Returns "1" when the latest date among history rows with CODORIGENOCURRENCIA 4 or 5 is
        /// on or after FechaIni. Unlike the other Verifica methods, it filters by origin rather
        /// than state and uses an inclusive comparison.
        /// </summary>
        public string VerificaFechaIniOcurrenciaRetiroConVacacionesAusencias(decimal CodOcurrencia, DateTime FechaIni)
        {
            string FechaIniTrasladoValida = "0";
            DateTime FechaOcurrencia;
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // The same latest-date expression as the other Verifica methods, restricted here
                // to origins 4 and 5.
                dcCertificacion.CommandText = "SELECT (CASE WHEN MAX(FECHAFIN) > MAX(FECHAINI) AND MAX(FECHAFIN) IS NOT NULL THEN MAX(FECHAFIN) ELSE MAX(FECHAINI) END) AS FECHAOCURRENCIA  FROM OCURRENCIAHISTORIA_TEO    Where CODOCURRENCIA = " + Motor.CrearParam(dcCertificacion, "codOcurrencia") + @" AND CODORIGENOCURRENCIA IN(4,5)";
                Motor.ValorParam(dcCertificacion, "codOcurrencia", CodOcurrencia);
                FechaOcurrencia = Convert.ToDateTime(Motor.LeerEscalar(dcCertificacion, new DateTime()).ToString());
            }
            // This comparison is inclusive, so equal dates give "1" here, while
            // VerificaFechaIniOcurrenciaRetiro gives "0" for equal dates.
            if (FechaOcurrencia >= FechaIni)
                FechaIniTrasladoValida = "1";
            return FechaIniTrasladoValida;
        }

        /// <summary>
        /// Overwrites cargo and grado on every detail row of the vinculación whose FechaIni is
        /// strictly after Fecha, and stamps FechaModificacion. Values are written into the SQL text
        /// as literals through Motor.Sql.Cadena and Motor.Sql.Fecha rather than as parameters.
        /// </summary>
        public void ActulizarRegistroMayoraFecha(decimal NumVinculacion, string Fecha, string CodCargoEmpresa, string Grado, object CodEncargo, object GradoEncargo)
        {
            string strSql;
            string strCampos = "";
            strSql = @" Update VinculacionDet_TPP set CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargoEmpresa) + ", Grado=" + Motor.Sql.Cadena(Grado) + ", FechaModificacion=" + Motor.Sql.Now();
            // CodEncargo and GradoEncargo are written only when CodEncargo is not DBNull.
            // Otherwise the existing encargo columns are left as they are rather than cleared.
            if (CodEncargo != DBNull.Value)
            {
                strCampos = ", CodEncargo=" + Motor.Sql.Cadena(CodEncargo.ToString()) + ", GradoEncargo=" + Motor.Sql.Cadena(GradoEncargo.ToString());
            }
            // strCampos stays empty when no encargo is given, so the WHERE clause follows the
            // FechaModificacion assignment directly.
            strSql += strCampos + " Where FechaIni>" + Motor.Sql.Fecha(Fecha) + " and NumVinculacion=" + NumVinculacion.ToString();
            // The command is kept in the class field dcUpdActulizar and disposed right after it
            // runs.
            dcUpdActulizar = Motor.CrearCommand(cnBD);
            dcUpdActulizar.CommandText = strSql;
            Motor.EjecutarNoQuery(dcUpdActulizar);
            dcUpdActulizar.Dispose();
        }
        /// <summary>
        /// Converts projected detail rows (TipoReg = 3) whose FechaIni is on or before Fecha to the
        /// given TipoReg, then records an audit trail entry.
        /// </summary>
        public void ActualizarTipoRegProyectados(decimal NumVinculacion, string Fecha, decimal TipoReg)
        {
            string strSql;
            string strKey = " NumVinculacion=" + NumVinculacion.ToString() + "Fecha=" + Fecha + " TipoReg=" + TipoReg.ToString();
            // Only rows currently marked TipoReg = 3 are touched, so calling again with the same
            // arguments changes nothing further.
            strSql = @" Update VinculacionDet_TPP set TipoReg=" + TipoReg.ToString() + ",  FechaModificacion=" + Motor.Sql.Now() + " Where TipoReg=3 and FechaIni<=" + Motor.Sql.Fecha(Fecha) + " and NumVinculacion=" + NumVinculacion.ToString();
            dcUpdActulizar = Motor.CrearCommand(cnBD);
            dcUpdActulizar.CommandText = strSql;
            Motor.EjecutarNoQuery(dcUpdActulizar);
            dcUpdActulizar.Dispose();
            // The audit entry is written only after the update has run. If EjecutarNoQuery throws,
            // no trail is recorded. The last argument records the prior TipoReg value, 3.
            Motor.Auditoria.Pista(NumVinculacion, "PP", "VinculacionDet", "U", strKey, "TipoReg=3");
        }

        /// <summary>
        /// Metodo para traer la tabla de DataSource
        /// </summary>
        public DataTable DataSource
        {
            // Untyped view of the same VinculacionDet_TPP table that TablaVinculacionDetalle and
            // TablaVinculacionDet return as the typed DataTable.
            get { return dsVinculacionDet.Tables["VinculacionDet_TPP"]; }
        }

        public VinculacionDetDs.VinculacionDet_TPPDataTable TablaVinculacionDetalle
        {
            get
            {
                VinculacionDetDs.VinculacionDet_TPPDataTable datTabla;
                // The cast to the typed table throws InvalidCastException if the DataSet holds a
                // plain DataTable under this name.
                datTabla = (VinculacionDetDs.VinculacionDet_TPPDataTable)(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
                return datTabla;
            }
        }
        #endregion
        #region Propiedades
        /// <summary>
        /// Metodo para traer la tabla con los filtros
        /// </summary>
        public DataTable DataSourceFiltro
        {
            // Reads the "Filtro" table from dsFiltro; the property returns null if that table is
            // absent.
            get { return dsFiltro.Tables["Filtro"]; }
        }

        /// <summary>
        /// Metodo para traer la tabla a confirmar
        /// </summary>
        public DataTable DataSourceConfirmar
        {
            // Reads the "Confirmar" table from dsConfirmar; the property returns null if that
            // table is absent.
            get { return dsConfirmar.Tables["Confirmar"]; }
        }

        /// <summary>
        /// Returns the highest VinculacionDet of the vinculación among rows where VinculacionDet
        /// equals RealVinculacionDet.
        /// </summary>
        public decimal ObtieneVinculacionReal(decimal dNumVinculacion)
        {
            string strSql = "";
            // The number is embedded through Motor.Sql.Numero rather than bound as a parameter.
            strSql = "Select max(VinculacionDet) vReal from VinculacionDet_TPP where VinculacionDet=RealVinculacionDet and  NumVinculacion=" + Motor.Sql.Numero(dNumVinculacion.ToString());
            string strmsj = Motor.LeerEscalar(strSql, "0").ToString();
            // The fallback "0" lets decimal.Parse produce 0 rather than fail on an empty value.
            return decimal.Parse(strmsj);
        }

        /// <summary>
        /// Returns how many EsquemaGrupoDet_TCL rows link CodEsquema to the group code stored in
        /// configuration 117, or 0 when that configuration is empty.
        /// </summary>
        public decimal ValidaEducador(decimal CodEsquema)
        {
            string strSql;
            string strResul = "";
            decimal dCuenta;
            dCuenta = 0;
            // The configuration value is read as text and later used as the CodEsquemaGrupo
            // number.
            strSql = "Select Configuracion From Configuracion_TH Where CodConfiguracion=117";
            strResul = Motor.LeerEscalar(strSql, "").ToString();
            // With an empty configuration the count query is skipped and dCuenta stays 0.
            if (strResul != "")
            {
                strSql = "Select count(*) from EsquemaGrupoDet_TCL where CodEsquemaGrupo=" + Motor.Sql.Numero(strResul.ToString()) + " and CodEsquema=" + Motor.Sql.Numero(CodEsquema.ToString());
                // A count above 0 means the scheme belongs to the configured group.
                dCuenta = decimal.Parse(Motor.LeerEscalar(strSql, 0).ToString());
            }
            return dCuenta;
        }

        /// <summary>
        /// Finds the detail row to treat as latest. It first tries the row with TipoReg = 2; if
        /// there is none, it takes the row dated at the newest TipoReg = 1 start date; if that also
        /// fails, it returns 0.
        /// </summary>
        public decimal ObtenerVinculacionDetUltima(decimal NumVinculacion)
        {
            object valor;
            using (IDbConnection cn = Motor.CrearConnection())
            {
                // Intentar obtener VinculacionDet con TipoReg = 2
                using (IDbCommand dcCertificacion = Motor.CrearCommand(cn))
                {
                    // Both queries run on a connection created here, not on cnBD, and the
                    // connection is disposed when the outer using block ends.
                    dcCertificacion.CommandText = @"SELECT VinculacionDet FROM VinculacionDet_TPP WHERE NumVinculacion = " +
                        Motor.CrearParam(dcCertificacion, "NumVinculacion", NumVinculacion)
                        + " AND TipoReg = " + Motor.CrearParam(dcCertificacion, "TipoReg", 2m);
                    valor = Motor.LeerEscalar(dcCertificacion, DBNull.Value);
                }

                // Si no se encontró con TipoReg = 2, intentar con TipoReg = 1
                if (valor == DBNull.Value)
                {
                    // Runs only when the TipoReg = 2 lookup came back as the DBNull fallback.
                    using (IDbCommand dcCertificacion = Motor.CrearCommand(cn))
                    {
                        // The TipoReg filter applies only inside the MAX subquery. Any detail row
                        // of the vinculación that starts on that newest TipoReg = 1 date can
                        // match, whatever its own TipoReg.
                        dcCertificacion.CommandText = @"SELECT vd.VinculacionDet 
                            FROM VinculacionDet_TPP vd 
                            WHERE vd.NumVinculacion = " + Motor.CrearParam(dcCertificacion, "NumVinculacion", NumVinculacion)
                            + @" AND vd.FechaIni IS NOT null
                            AND vd.FechaIni = (
                                SELECT MAX(v.FechaIni) 
                                FROM VinculacionDet_TPP v 
                                WHERE 
                                    v.NumVinculacion = vd.NumVinculacion 
                                    AND v.FechaIni IS NOT null 
                                    AND TipoReg = " + Motor.CrearParam(dcCertificacion, "TipoReg", 1m) + @"
                            )";
                        // valor keeps DBNull.Value if neither query finds a row, and the return
                        // statement below maps that to 0.
                        valor = Motor.LeerEscalar(dcCertificacion, DBNull.Value);
                    }
                }
            }

            // Retornar el valor como decimal, o 0 si es DBNull
            return valor == DBNull.Value ? 0 : decimal.Parse(valor.ToString());
        }

        /// <summary>
        /// Metodo para traer la tabla
        /// </summary>
        public VinculacionDetDs.VinculacionDet_TPPDataTable TablaVinculacionDet
        {
            get
            {
                VinculacionDetDs.VinculacionDet_TPPDataTable datTabla;
                datTabla = (VinculacionDetDs.VinculacionDet_TPPDataTable)(dsVinculacionDet.Tables["VinculacionDet_TPP"]);
                return datTabla;
            }
        }

        public decimal OcurrenciaXDependenciaCargoEmpresa(string CodDependencia, string CodCargoEmpresa, DateTime Fecha)
        {
            // Returns OcurrenciaCargo for the dependency and company cargo whose validity range
            // covers Fecha. An open FechaFin counts as still valid.
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // CodDependencia and CodCargoEmpresa receive their values when created. Fecha is
                // created with DbType.DateTime, reused through NombreParam for the FechaFin test,
                // and assigned afterwards.
                dcCertificacion.CommandText = "SELECT OcurrenciaCargo FROM CargoDependencia_TEO WHERE CodDependencia = " + Motor.CrearParam(dcCertificacion, "CodDependencia", CodDependencia) + " AND CodCargoEmpresa = " + Motor.CrearParam(dcCertificacion, "CodCargoEmpresa", CodCargoEmpresa) + " AND FechaIni <= " + Motor.CrearParam(dcCertificacion, "Fecha", DbType.DateTime) + " AND (FechaFin >= " + Motor.NombreParam("Fecha") + " OR FechaFin IS NULL)";
                Motor.ValorParam(dcCertificacion, "Fecha", Fecha);
                // The fallback 0 yields 0 when nothing matches.
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Determina el número de ocupados de planta en una dependencia y cargoEmpresa
        /// </summary>
        public decimal NumeroOcupadosPlanta(decimal NumVinculacion,
                                            string CodDependencia,
                                            string CodCargoEmpresa,
                                            DateTime Fecha)
        {
            // Counts detail rows of other vinculaciones, whose NumVinculacion differs from the one
            // given, that occupy the post at Fecha. To count, a row must be a TipoReg 1 or 2 row
            // in force on that date, placed in the dependency directly or by encargo, and attached
            // to a vinculación in state 1.
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // The effective cargo is CodEncargo when present, otherwise CodCargoEmpresa, so a
                // person on encargo counts against the encargo cargo. The last condition keeps
                // only situaciones laborales whose TipoSituacionLaboral, combined by
                // Motor.Sql.BitAnd with TipoSL_OcupaVacante, equals that mask.
                string sel = "SELECT COUNT(*)" +
                        " FROM VinculacionDet_TPP vd, SituacionLaboral_TPP sl," +
                        "\tVinculacion_TPP v " +
                        "WHERE sl.CodSituacionLaboral = vd.CodSituacionLaboral " +
                        "AND vd.TipoReg IN (1, 2) " +
                        "AND vd.NumVinculacion <> " + Motor.CrearParam(dcCertificacion, "NumVinculacion", NumVinculacion) +
                        " AND ( vd.CodDependencia = " + Motor.CrearParam(dcCertificacion, "CodDependencia", CodDependencia) +
                        " OR vd.CodDependenciaEncargo = " + Motor.NombreParam("CodDependencia") + " ) " +
                        "AND (CASE WHEN vd.CodEncargo IS NULL THEN vd.CodCargoEmpresa ELSE vd.CodEncargo END) = " + Motor.CrearParam(dcCertificacion, "CodCargoEmpresa", CodCargoEmpresa) +
                        " AND vd.FechaIni <= " + Motor.CrearParam(dcCertificacion, "Fecha", DbType.DateTime) +
                        " AND (vd.FechaFin >= " + Motor.NombreParam("Fecha") + " OR vd.FechaFin IS NULL) " +
                        "AND v.NumVinculacion = vd.NumVinculacion " +
                        "AND v.CodVinculacionEstado = 1 " +
                        "AND " + Motor.Sql.BitAnd("sl.TipoSituacionLaboral", TipoSL_OcupaVacante) + " = " + TipoSL_OcupaVacante.ToString();
                // The SQL is built into a local string first and then assigned; Fecha is bound
                // after the text is complete.
                dcCertificacion.CommandText = sel;
                Motor.ValorParam(dcCertificacion, "Fecha", Fecha);
                // Returns the COUNT(*) as a decimal, with 0 as the fallback.
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Determina el número de vacantes de planta en una dependencia y cargoEmpresa
        /// </summary>
        public decimal NumeroVacantesPlanta(decimal NumVinculacion,
                                            string CodDependencia,
                                            string CodCargoEmpresa,
                                            DateTime Fecha)
        {
            // Uses the same occupied-post filter as NumeroOcupadosPlanta. It then counts only rows
            // that are vacated at Fecha by at least one of three cases: an absence record, a
            // vacation record, or a confirmed retirement before Fecha.
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // The absence branch links Ausencia_TSS to NovVinculacion_TPP with Origen 2
                // through SecuenciaAusencia. The vacation branch links VacacionesTomadas_TCL with
                // Origen 4 through Proceso. Both require the novelty's situación to pass the
                // BitAnd test with 8 and a period that covers Fecha.
                dcCertificacion.CommandText =
                    "SELECT COUNT(*)" +
                        " FROM VinculacionDet_TPP vd, SituacionLaboral_TPP sl," +
                        "\tVinculacion_TPP v " +
                        "WHERE sl.CodSituacionLaboral = vd.CodSituacionLaboral " +
                        "AND vd.TipoReg IN (1, 2) " +
                        "AND vd.NumVinculacion <> " + Motor.CrearParam(dcCertificacion, "NumVinculacion", NumVinculacion) +
                        " AND ( vd.CodDependencia = " + Motor.CrearParam(dcCertificacion, "CodDependencia", CodDependencia) +
                        " OR vd.CodDependenciaEncargo = " + Motor.NombreParam("CodDependencia") + " ) " +
                        "AND (CASE WHEN vd.CodEncargo IS NULL THEN vd.CodCargoEmpresa ELSE vd.CodEncargo END) = " + Motor.CrearParam(dcCertificacion, "CodCargoEmpresa", CodCargoEmpresa) +
                        " AND vd.FechaIni <= " + Motor.CrearParam(dcCertificacion, "Fecha", DbType.DateTime) +
                        " AND (vd.FechaFin >= " + Motor.NombreParam("Fecha") + " OR vd.FechaFin IS NULL) " +
                        "AND v.NumVinculacion = vd.NumVinculacion " +
                        "AND v.CodVinculacionEstado = 1 " +
                        "AND " + Motor.Sql.BitAnd("sl.TipoSituacionLaboral", TipoSL_OcupaVacante) + " = " + TipoSL_OcupaVacante.ToString() +
                        " AND (EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " Ausencia_TSS a," +
                            " NovVinculacion_TPP nv," +
                            " SituacionLaboral_TPP s" +
                            " WHERE " +
                            " nv.NumVinculacion = a.NumVinculacion" +
                            " AND nv.Origen = " + (new Decimal(2).ToString()) +
                            " AND nv.DetOrigen = a.SecuenciaAusencia" +
                            " AND a.NumVinculacion = vd.NumVinculacion" +
                            " AND a.VinculacionDet = vd.VinculacionDet" +
                            " AND a.FechaInicio <= " + Motor.NombreParam("Fecha") +
                            " AND a.FechaFin >= " + Motor.NombreParam("Fecha") +
                            " AND s.CodSituacionLaboral = nv.CodSituacionLaboral" +
                            " AND " + Motor.Sql.BitAnd("s.TipoSituacionLaboral", 8) + " = " + 8.ToString() +
                            ") OR EXISTS (" +
                            " SELECT 'X'" +
                            " FROM " +
                            " VacacionesTomadas_TCL vt," +
                            " NovVinculacion_TPP nv," +
                            " SituacionLaboral_TPP s" +
                            " WHERE " +
                            " nv.NumVinculacion = vt.NumVinculacion" +
                            " AND nv.Origen = " + (new Decimal(4).ToString()) +
                            " AND nv.DetOrigen = vt.Proceso" +
                            " AND vt.NumVinculacion = vd.NumVinculacion" +
                            " AND vt.FechaIni <= " + Motor.NombreParam("Fecha") +
                            " AND vt.FechaFin >= " + Motor.NombreParam("Fecha") +
                            " AND s.CodSituacionLaboral = nv.CodSituacionLaboral" +
                            " AND " + Motor.Sql.BitAnd("s.TipoSituacionLaboral", 8) + " = " + 8.ToString() +
                            ") OR EXISTS (" +
                            " SELECT 'X'" +
                            " FROM Vinculacion_TPP vi" +
                            " WHERE vi.NumVinculacion = vd.NumVinculacion" +
                            " AND vi.RetiroFecha < " + Motor.NombreParam("Fecha") +
                            " AND vi.RetiroConfirmado = 'S' ))";
                // A single Fecha parameter serves all the date tests in the main query and in the
                // EXISTS subqueries, and it is assigned once here.
                Motor.ValorParam(dcCertificacion, "Fecha", Fecha);
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Metodo para evaluar si existe una vinculacion con fecha anterior a la ingresada
        /// </summary>
        public bool ExisteVinculacionMenorAFecha(decimal NumVinculacion, DateTime Fecha)
        {
            object dTemp;
            // Checks whether the vinculación's FechaIngresoEmpresa is strictly earlier than Fecha;
            // equal dates return false.
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                dcCertificacion.CommandText = "SELECT 'X' FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcCertificacion, "NumVinculacion", NumVinculacion) + " AND FechaIngresoEmpresa < " + Motor.CrearParam(dcCertificacion, "Fecha", DbType.DateTime);
                Motor.ValorParam(dcCertificacion, "Fecha", Fecha);
                dTemp = Motor.LeerEscalar(dcCertificacion, DBNull.Value);
            }
            // Any returned row yields 'X', so a non-DBNull result means at least one match.
            if (dTemp != DBNull.Value)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Metodo para evaluar si existe una vinculacionDet con fecha igual a la ingresada
        /// </summary>
        public bool ExisteVinculacionDetXFechaIni(decimal NumVinculacion, DateTime FechaIni)
        {
            object dTemp;
            // The FechaIni comparison is exact DateTime equality, so a stored time of day other
            // than the one passed will not match.
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                dcCertificacion.CommandText = "SELECT 'X' FROM VinculacionDet_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcCertificacion, "NumVinculacion", NumVinculacion) + " AND FechaIni = " + Motor.CrearParam(dcCertificacion, "FechaIni", DbType.DateTime);
                Motor.ValorParam(dcCertificacion, "FechaIni", FechaIni);
                dTemp = Motor.LeerEscalar(dcCertificacion, DBNull.Value);
            }
            // Returns true as soon as any detail row matches; how many rows match does not matter.
            if (dTemp != DBNull.Value)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the NumVinculacion of the employee's TipoReg = 2 detail that is in force at the
        /// cut date, on a vinculación not retired before that date, or 0.
        /// </summary>
        public decimal VinculacionActual(decimal CodEmpleado, string fechaCorte)
        {
            // fechaCorte comes in as text and is converted with Fecha.ParseFecha before it is
            // bound.
            DateTime fechaCorte2 = Fecha.ParseFecha(fechaCorte);
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // The same FechaIni parameter bounds the detail's start and end and the
                // vinculación's RETIROFECHA. A retirement on the cut date itself still counts as
                // current.
                dcCertificacion.CommandText = @"SELECT vd.NumVinculacion " +
                    @" FROM VinculacionDet_TPP vd " +
                    " INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION AND" +
                    " V.CODEMPLEADO = VD.CODEMPLEADO " +
                    " WHERE vd.CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) +
                                " AND TipoReg = " + (new Decimal(2).ToString()) +
                                " AND VD.FECHAINI <= " + Motor.CrearParam(dcCertificacion, "FechaIni", fechaCorte2) +
                                " AND ((VD.FECHAFIN >= " + Motor.NombreParam("FechaIni") +
                                " OR VD.FECHAFIN IS NULL) AND (V.RETIROFECHA IS NULL OR V.RETIROFECHA >= " + Motor.NombreParam("FechaIni") + "))";

                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Same filter as VinculacionActual, but it returns both NumVinculacion and VinculacionDet,
        /// read through a data reader instead of a scalar.
        /// </summary>
        public (decimal numVinculacion, decimal vinculacionDet) VinculacionActualDet(decimal CodEmpleado, string fechaCorte)
        {
            DateTime fechaCorte2 = Fecha.ParseFecha(fechaCorte);
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // vd.TipoReg is qualified here, while VinculacionActual leaves TipoReg
                // unqualified.
                dcCertificacion.CommandText =
                    @"SELECT vd.NumVinculacion, vd.VinculacionDet " +
                    @" FROM VinculacionDet_TPP vd " +
                    " INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION AND" +
                    " V.CODEMPLEADO = VD.CODEMPLEADO " +
                    " WHERE vd.CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) +
                                " AND vd.TipoReg = " + (new Decimal(2).ToString()) +
                                " AND VD.FECHAINI <= " + Motor.CrearParam(dcCertificacion, "FechaIni", fechaCorte2) +
                                " AND ((VD.FECHAFIN >= " + Motor.NombreParam("FechaIni") +
                                " OR VD.FECHAFIN IS NULL) AND (V.RETIROFECHA IS NULL OR V.RETIROFECHA >= " + Motor.NombreParam("FechaIni") + "))";

                try
                {
                    // Opens the shared cnBD connection directly, so it must not already be open.
                    // The finally block closes it even when reading throws.
                    cnBD.Open();
                    using (IDataReader Reader = dcCertificacion.ExecuteReader())
                    {
                        // Only the first row is read. Both columns are read with GetDecimal, so
                        // they must come back as decimal values.
                        if (Reader.Read())
                        {
                            decimal numVinculacion = Reader.GetDecimal(0);
                            decimal vinculacionDet = Reader.GetDecimal(1);

                            return (numVinculacion, vinculacionDet);
                        }
                        else
                        {
                            // (0, 0) signals that no current detail exists at the cut date.
                            return (0, 0);
                        }
                    }
                }
                finally
                {
                    // Closing here leaves cnBD closed for the next method that relies on Motor to
                    // open it.
                    cnBD.Close();
                }
            }
        }

        /// <summary>
        /// Returns the current TipoReg = 2 VinculacionDet for the employee. With a cut date it
        /// applies VinculacionActual's filters; with an empty fechaCorte it ignores dates entirely.
        /// </summary>
        public decimal VinculacionDetActual(decimal CodEmpleado, string fechaCorte)
        {
            // An empty string becomes default(DateTime), the marker the next branch tests for.
            DateTime fechaCorte2 = !fechaCorte.Equals(string.Empty) ? Fecha.ParseFecha(fechaCorte) : new DateTime();
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // Any parsed date other than default(DateTime) selects the date-filtered query.
                if (!fechaCorte2.Equals(new DateTime()))
                {
                    dcCertificacion.CommandText = @"SELECT vd.VinculacionDet " +
                    @" FROM VinculacionDet_TPP vd " +
                    " INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION AND" +
                    " V.CODEMPLEADO = VD.CODEMPLEADO " +
                    " WHERE vd.CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) +
                                    " AND vd.TipoReg = " + (new Decimal(2).ToString()) +
                                    " AND VD.FECHAINI <= " + Motor.CrearParam(dcCertificacion, "FechaIni", fechaCorte2) +
                                    " AND ((VD.FECHAFIN >= " + Motor.NombreParam("FechaIni") +
                                    " OR VD.FECHAFIN IS NULL) AND (V.RETIROFECHA IS NULL OR V.RETIROFECHA >= " + Motor.NombreParam("FechaIni") + "))";
                }
                else
                {
                    // Without a date, any TipoReg = 2 detail of the employee qualifies, with no
                    // check on the vinculación or on retirement.
                    dcCertificacion.CommandText = "SELECT VinculacionDet FROM VinculacionDet_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) + " AND TipoReg = " + (new Decimal(2).ToString());
                }
                // Returns the first value Motor.LeerEscalar reads, or 0 when nothing is found.
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Returns the VinculacionDet of the employee's TipoReg = 2 detail in force at fecha.
        /// Unlike VinculacionDetActual, it does not join Vinculacion_TPP, so a retirement date is
        /// not considered.
        /// </summary>
        public decimal VinculacionDetFecha(decimal CodEmpleado, string fecha)
        {
            DateTime fecha2 = Fecha.ParseFecha(fecha);
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // The fechaCorte parameter is bound with its value and reused through NombreParam
                // for the open-ended FechaFin test.
                dcCertificacion.CommandText = "SELECT VinculacionDet FROM VinculacionDet_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) + " AND TipoReg = " + (new Decimal(2).ToString()) + " and fechaini <=" + Motor.CrearParam(dcCertificacion, "fechaCorte", fecha2) + " and (fechaFin >= " + Motor.NombreParam("fechaCorte") + " Or fechaFin is Null)";
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Same as VinculacionDetFecha but returns the NumVinculacion of that TipoReg = 2 detail.
        /// </summary>
        public decimal VinculacionFecha(decimal CodEmpleado, string fecha)
        {
            DateTime fecha2 = Fecha.ParseFecha(fecha);
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // A detail with a null fechaFin counts as in force for any fecha on or after its
                // fechaini.
                dcCertificacion.CommandText = "SELECT NumVinculacion FROM VinculacionDet_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) + " AND TipoReg = " + (new Decimal(2).ToString()) + " and fechaini <=" + Motor.CrearParam(dcCertificacion, "fechaCorte", fecha2) + " and (fechaFin >= " + Motor.NombreParam("fechaCorte") + " Or fechaFin is Null)";
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Método para obtener segun un fecha la vinculación del empledo no importa si esta activa ni inactiva.
        /// </summary>
        public decimal VinculacionFechaInactiva(decimal CodEmpleado, string fecha)
        {
            // Drops the TipoReg filter, so any detail of the employee whose dates cover fecha can
            // supply the NumVinculacion.
            DateTime fecha2 = Fecha.ParseFecha(fecha);
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // Without a TipoReg filter, several details may cover fecha. The value returned is
                // whatever Motor.LeerEscalar reads first.
                dcCertificacion.CommandText = "SELECT NumVinculacion FROM VinculacionDet_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) + " and fechaini <=" + Motor.CrearParam(dcCertificacion, "fechaCorte", fecha2) + " and (fechaFin >= " + Motor.NombreParam("fechaCorte") + " Or fechaFin is Null)";
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Returns the VinculacionDet of any detail of the employee whose dates cover fecha,
        /// whatever its TipoReg.
        /// </summary>
        public decimal VinculacionDetFechaInactivo(decimal CodEmpleado, string fecha)
        {
            DateTime fecha2 = Fecha.ParseFecha(fecha);
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // The date filter is the same as in VinculacionFechaInactiva, and the query
                // returns the detail number instead of the vinculación number.
                dcCertificacion.CommandText = "SELECT VinculacionDet FROM VinculacionDet_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) + " and fechaini <=" + Motor.CrearParam(dcCertificacion, "fechaCorte", fecha2) + " and (fechaFin >= " + Motor.NombreParam("fechaCorte") + " Or fechaFin is Null)";
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Runs the same query as VinculacionDetFechaInactivo: any TipoReg, dates covering fecha,
        /// returning VinculacionDet or 0.
        /// </summary>
        public decimal VinculacionDetXFecha(decimal CodEmpleado, string fecha)
        {
            DateTime fecha2 = Fecha.ParseFecha(fecha);
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // With an open fechaFin, a detail matches every fecha from its fechaini onward.
                dcCertificacion.CommandText = "SELECT VinculacionDet FROM VinculacionDet_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) + " and fechaini <=" + Motor.CrearParam(dcCertificacion, "fechaCorte", fecha2) + " and (fechaFin >= " + Motor.NombreParam("fechaCorte") + " Or fechaFin is Null)";
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Runs the same query as VinculacionFechaInactiva, returning the NumVinculacion of any
        /// detail whose dates cover fecha, or 0.
        /// </summary>
        public decimal VinculacionXFecha(decimal CodEmpleado, string fecha)
        {
            DateTime fecha2 = Fecha.ParseFecha(fecha);
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                // Returns 0 through the fallback when no detail covers fecha.
                dcCertificacion.CommandText = "SELECT NumVinculacion FROM VinculacionDet_TPP WHERE CodEmpleado = " + Motor.CrearParam(dcCertificacion, "CodEmpleado", CodEmpleado) + " and fechaini <=" + Motor.CrearParam(dcCertificacion, "fechaCorte", fecha2) + " and (fechaFin >= " + Motor.NombreParam("fechaCorte") + " Or fechaFin is Null)";
                return decimal.Parse(Motor.LeerEscalar(dcCertificacion, 0).ToString());
            }
        }

        /// <summary>
        /// Returns the Codcentrocosto of one detail row identified by NumVinculacion and
        /// VinculacionDet.
        /// </summary>
        public string CodCentroCosto(decimal NumVinculacion,decimal VinculacionDet)
        {
            using (IDbCommand dcCertificacion = Motor.CrearCommand(cnBD))
            {
                dcCertificacion.CommandText = "SELECT Codcentrocosto " +
                                               " FROM VinculacionDet_TPP " +
                                               " WHERE NumVinculacion = " + Motor.CrearParam(dcCertificacion, "NumVinculacion", NumVinculacion) +
                                                     " AND VinculacionDet = " + Motor.CrearParam(dcCertificacion, "VinculacionDet", VinculacionDet);
               
                // The fallback "" makes the method return an empty string rather than null when
                // nothing is read.
                return Motor.LeerEscalar(dcCertificacion, "").ToString();
            }
        }
        #endregion
    }
}
