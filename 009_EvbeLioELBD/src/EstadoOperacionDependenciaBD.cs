/*
 * Reads and writes the detail rows of a bulletin in BoletinDet_TEO and the dependencies attached
 * to it, and answers role and lookup queries about employees, links and configuration texts. All
 * commands are built on one connection, cnBD, opened in the constructor, so every method here
 * shares it. List-style methods fill named tables of dsEstadoOperacionDependencia through
 * Motor.CargarDatos, and callers read the rows through the Boletin, BoletinDet, BoletinDependencia
 * and Dependencia properties. Scalar methods return -1, "N" or an empty string when no row comes
 * back. Insertar and Actualizar also write an audit trail through Motor.Auditoria after the
 * statement runs.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    ///Descripción de Clase
    ///@File: \EO\BD\EO.BD\EstadoOperacionDependenciaBD.cs
    ///@Descripción: Implementación de las operaciones primordiales sobre multiples
    ///registros de la tabla BoletinDet_TEO
    /// </summary>
    public class EstadoOperacionDependenciaBD : BaseBD
    {
        /// <summary>
        /// Commands bound to cnBD. Only dcIns gets a working statement, built once in the
        /// constructor; Insertar just assigns its parameter values on each call.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel, dcSelFiltro;
        /// <summary>
        /// Single connection shared by every command of this instance. The reader methods open and
        /// close it themselves; the others leave that to Motor.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Holds the tables filled by the Cargar and Seleccionar methods. Each call replaces what
        /// Motor.CargarDatos loads into the named table, and the public properties below read from
        /// it.
        /// </summary>
        public EstadoOperacionDependenciaDs dsEstadoOperacionDependencia;

        /// <summary>
        /// The connection must exist before any command, because each command is created against
        /// cnBD.
        /// </summary>
        public EstadoOperacionDependenciaBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dsEstadoOperacionDependencia = new EstadoOperacionDependenciaDs();

            // The insert text is built once, with each placeholder coming from Motor.CrearParam,
            // so Insertar can reuse the same command by only changing values. FechaHora is
            // declared as DbType.Date with size 0; the other parameters take Motor's default type.
            dcIns.CommandText =
                "Insert into BoletinDet_TEO " +
                    "(CodBoletin,CodConexion,SecuenciaBoletinDet,CodEmpleado,EmpleadoTipo,FechaHora,CodBoletinDependencia,CodBoletinEstado,Obs,PorcentajeCeseActividades) " +
                "values ( " +
                     Motor.CrearParam(dcIns, "CodBoletin") + "," +
                     Motor.CrearParam(dcIns, "CodConexion") + "," +
                     Motor.CrearParam(dcIns, "SecuenciaBoletinDet") + "," +
                     Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                     Motor.CrearParam(dcIns, "EmpleadoTipo") + "," +
                     Motor.CrearParam(dcIns, "FechaHora", DbType.Date, 0) + "," +
                     Motor.CrearParam(dcIns, "CodBoletinDependencia") + "," +
                     Motor.CrearParam(dcIns, "CodBoletinEstado") + "," +
                     Motor.CrearParam(dcIns, "Obs") + "," +
                     Motor.CrearParam(dcIns, "PorcentajeCeseActividades") + 
                ")";
            dcUpd.CommandText = "";
            dcSel.CommandText = "";
        }

        /// <summary>
        /// Standard dispose pattern. Managed objects are released only when disposing is true,
        /// while the fields are cleared in both cases, before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The connection is disposed before the commands that reference it.
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }

            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            
            base.Dispose(disposing);
        }

        #region Implementación Operaciones Generales

        #region Insertar BoletinDependencia

        /// <summary>
        /// Insertar
        /// </summary>
        /// <param name="CodBoletin"></param>
        /// <param name="CodConexion"></param>
        /// <param name="CodBoletinDependencia"></param>
        /// <param name="BoletinDependencia"></param>
        /// <param name="CodEmpleadoResponsable"></param>
        /// <param name="CodDependenciaTipo"></param>
        /// <param name="EmpleadoResponsable"></param>
        /// <param name="CodAlterno"></param>
        public void InsertarBoletinDependencia(decimal CodBoletin, string CodConexion, string CodBoletinDependencia, string BoletinDependencia, decimal CodEmpleadoResponsable, decimal CodDependenciaTipo, string EmpleadoResponsable, object CodAlterno)
        {
            // A new command is created on each call and disposed by the using block. The insert
            // targets BoletinDependencia_TEO, not the BoletinDet_TEO table used by dcIns.
            using (IDbCommand dcInsBoletinDependencia = Motor.CrearCommand(cnBD))
            {

                dcInsBoletinDependencia.CommandText =
                    "Insert into BoletinDependencia_TEO " +
                        "(CodBoletin,CodConexion,CodBoletinDependencia,BoletinDependencia,CodEmpleadoResponsable,CodDependenciaTipo,EmpleadoResponsable,CodAlterno) " +
                    "Values (" +
                        Motor.CrearParam(dcInsBoletinDependencia, "CodBoletin") + "," +
                        Motor.CrearParam(dcInsBoletinDependencia, "CodConexion") + "," +
                        Motor.CrearParam(dcInsBoletinDependencia, "CodBoletinDependencia") + "," +
                        Motor.CrearParam(dcInsBoletinDependencia, "BoletinDependencia") + "," +
                        Motor.CrearParam(dcInsBoletinDependencia, "CodEmpleadoResponsable") + "," +
                        Motor.CrearParam(dcInsBoletinDependencia, "CodDependenciaTipo") + "," +
                        Motor.CrearParam(dcInsBoletinDependencia, "EmpleadoResponsable") + "," +
                        Motor.CrearParam(dcInsBoletinDependencia, "CodAlterno") + ")";

                Motor.ValorParam(dcInsBoletinDependencia, "CodBoletin", CodBoletin);
                Motor.ValorParam(dcInsBoletinDependencia, "CodConexion", CodConexion);
                Motor.ValorParam(dcInsBoletinDependencia, "CodBoletinDependencia", CodBoletinDependencia);
                Motor.ValorParam(dcInsBoletinDependencia, "BoletinDependencia", BoletinDependencia);
                Motor.ValorParam(dcInsBoletinDependencia, "CodEmpleadoResponsable", CodEmpleadoResponsable);
                Motor.ValorParam(dcInsBoletinDependencia, "CodDependenciaTipo", CodDependenciaTipo);
                Motor.ValorParam(dcInsBoletinDependencia, "EmpleadoResponsable", EmpleadoResponsable);
                // CodAlterno is typed object so the caller can pass DBNull.Value for a missing
                // alternate code.
                Motor.ValorParam(dcInsBoletinDependencia, "CodAlterno", CodAlterno);

                Motor.EjecutarNoQuery(dcInsBoletinDependencia);
            }
        }

        #endregion

        #region Seleccionar

        /// <summary>
        /// Leer BoletinDependenciaBD
        /// </summary>
        public void Seleccionar(decimal CodBoletin)
        {
            // Fills the BoletinDet table with every detail row of one bulletin, whatever its
            // connection or employee.
            using (IDbCommand dcList = Motor.CrearCommand(cnBD))
            {
                dcList.CommandText =
                    " SELECT CODBOLETIN," +
                        "CODCONEXION," +
                        "SECUENCIABOLETINDET," +
                        "CODEMPLEADO," +
                        "EMPLEADOTIPO," +
                        "FECHAHORA," +
                        "CODBOLETINDEPENDENCIA," +
                        "CODBOLETINESTADO," +
                        "OBS " +
                " FROM BOLETINDET_TEO " +
                " WHERE CodBoletin = " + Motor.CrearParam(dcList, "CodBoletin");
                Motor.ValorParam(dcList, "CodBoletin", CodBoletin);

                // The command is run by EjecutarNoQuery and then again by CargarDatos, which loads
                // its result set into BoletinDet.
                Motor.EjecutarNoQuery(dcList);
                Motor.CargarDatos(BoletinDet, dcList);

            }
        }

        #endregion

        /// <summary>
        /// Insertar
        /// </summary>
        /// <param name="CodBoletin"></param>
        /// <param name="CodConexion"></param>
        /// <param name="SecuenciaBoletinDet"></param>
        /// <param name="CodEmpleado"></param>
        /// <param name="EmpleadoTipo"></param>
        /// <param name="FechaHora"></param>
        /// <param name="CodBoletinDependencia"></param>
        /// <param name="CodBoletinEstado"></param>
        /// <param name="Obs"></param>
        /// <param name="PorcentajeCeseActividades"></param>
        public void Insertar(decimal CodBoletin, string CodConexion, decimal SecuenciaBoletinDet, decimal CodEmpleado, string EmpleadoTipo, DateTime FechaHora, object CodBoletinDependencia, decimal CodBoletinEstado, string Obs, decimal PorcentajeCeseActividades)
        {
            // The audit text is built before any parameter is set. A null CodConexion,
            // EmpleadoTipo or Obs throws NullReferenceException here, so nothing is inserted.
            // DBNull.Value for CodBoletinDependencia prints as an empty string.
            string auditLog =
                " CodBoletin=" + CodBoletin.ToString() +
                " CodConexion=" + CodConexion.ToString() +
                " CodEmpleado=" + CodEmpleado.ToString() +
                " EmpleadoTipo=" + EmpleadoTipo.ToString() +
                " FechaHora=" + FechaHora.ToString() +
                " CodBoletinDependencia=" + CodBoletinDependencia.ToString() +
                " CodBoletinEstado=" + CodBoletinEstado.ToString() +
                " Obs=" + Obs.ToString();
            // Values are written into the shared dcIns parameters, so two calls on the same
            // instance must not overlap.
            Motor.ValorParam(dcIns, "CodBoletin", CodBoletin);
            Motor.ValorParam(dcIns, "CodConexion", CodConexion);
            Motor.ValorParam(dcIns, "SecuenciaBoletinDet", SecuenciaBoletinDet);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "EmpleadoTipo", EmpleadoTipo);
            Motor.ValorParam(dcIns, "FechaHora", FechaHora);
            Motor.ValorParam(dcIns, "CodBoletinDependencia", CodBoletinDependencia);
            Motor.ValorParam(dcIns, "CodBoletinEstado", CodBoletinEstado);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "PorcentajeCeseActividades", PorcentajeCeseActividades);
            Motor.EjecutarNoQuery(dcIns);
            // The trail entry (module "EO", table "BoletinDet", action "I") is written only after
            // EjecutarNoQuery returns.
            Motor.Auditoria.Pista("EO", "BoletinDet", "I", auditLog);

        }
        /// <summary>
        /// Actualizar
        /// </summary>
        /// <param name="CodBoletin"></param>
        /// <param name="CodConexion"></param>
        /// <param name="SecuenciaBoletinDet"></param>
        /// <param name="CodBoletinEstado"></param>
        /// <param name="Obs"></param>
        /// <param name="PorcentajeCeseActividades"></param>
        public void Actualizar(decimal CodBoletin, string CodConexion, decimal SecuenciaBoletinDet, decimal CodBoletinEstado, string Obs, decimal PorcentajeCeseActividades)
        {
            // Changes the state, observation and percentage of one detail row, found by its
            // three-part key CodBoletin, CodConexion and SecuenciaBoletinDet. FechaHora is not
            // taken from the caller; it is reset to the database clock.
            using (IDbCommand dcUp = Motor.CrearCommand(cnBD))
            {
                string auditLog =
                    " CodBoletin=" + CodBoletin.ToString() +
                    " CodConexion=" + CodConexion.ToString() +
                    " SecuenciaBoletinDet=" + SecuenciaBoletinDet.ToString() +
                    " CodBoletinEstado=" + CodBoletinEstado.ToString() +
                    " Obs=" + Obs.ToString() +
                    "PorcentajeCeseActividades=" + PorcentajeCeseActividades.ToString();

                // Motor.Sql.Now() puts the engine's current-time expression into the text itself,
                // so the stored time is the server's, not the client's.
                dcUp.CommandText =
                    "UPDATE BoletinDet_TEO " +
                    " Set CodBoletinEstado = " + Motor.CrearParam(dcUp, "CodBoletinEstado") +
                        ",FechaHora = " + Motor.Sql.Now() +
                        ", Obs = " + Motor.CrearParam(dcUp, "Obs") +
                        ", PorcentajeCeseActividades =  " + Motor.CrearParam(dcUp, "PorcentajeCeseActividades") +
                    " WHERE CodBoletin = " + Motor.CrearParam(dcUp, "CodBoletin") +
                        " And CodConexion = " + Motor.CrearParam(dcUp, "CodConexion") +
                        " And SecuenciaBoletinDet =" + Motor.CrearParam(dcUp, "SecuenciaBoletinDet");
                // Values are assigned by name, so their order need not follow the placeholders in
                // the text.
                Motor.ValorParam(dcUp, "CodBoletinEstado", CodBoletinEstado);
                Motor.ValorParam(dcUp, "Obs", Obs);
                Motor.ValorParam(dcUp, "CodBoletin", CodBoletin);
                Motor.ValorParam(dcUp, "CodConexion", CodConexion);
                Motor.ValorParam(dcUp, "SecuenciaBoletinDet", SecuenciaBoletinDet);
                Motor.ValorParam(dcUp, "PorcentajeCeseActividades", PorcentajeCeseActividades);

                Motor.EjecutarNoQuery(dcUp);
                // The "U" trail entry is written only after the update has run. A key that matches
                // no row still produces an audit entry.
                Motor.Auditoria.Pista("EO", "BoletinDet", "U", auditLog);

            }
        }
        #endregion
        #region Implementación Operaciones Adicionales

        /// <summary>
        /// Finds an employee's existing detail row for a bulletin, connection and dependency. It
        /// returns that row's SecuenciaBoletinDet, or -1 when there is none. For example,
        /// CodBoletin 5, connection "C1", employee 77 and DBNull.Value look for a row whose
        /// CodBoletinDependencia is null.
        /// </summary>
        public decimal ExisteRegistro(decimal CodBoletin, string CodConexion, decimal CodEmpleado, object CodBoletinDependencia)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                        "Select SecuenciaBoletinDet " +
                        " From BoletinDet_TEO " +
                        " Where CodBoletin =  " + Motor.CrearParam(dcSql, "CodBoletin") +
                        " And CodConexion = " + Motor.CrearParam(dcSql, "CodConexion") +
                        " And CodEmpleado = " + Motor.CrearParam(dcSql, "CodEmpleado");

                // DBNull.Value switches the filter to IS NULL, because a comparison with = NULL
                // never matches in SQL.
                if (CodBoletinDependencia != DBNull.Value)
                {
                    dcSql.CommandText += " And CodBoletinDependencia = " + Motor.CrearParam(dcSql, "CodBoletinDependencia");
                    Motor.ValorParam(dcSql, "CodBoletinDependencia", CodBoletinDependencia);
                }
                else
                {
                    dcSql.CommandText += " And CodBoletinDependencia is null";
                }

                Motor.ValorParam(dcSql, "CodBoletin", CodBoletin);
                Motor.ValorParam(dcSql, "CodConexion", CodConexion);
                Motor.ValorParam(dcSql, "CodEmpleado", CodEmpleado);

                // The (decimal) cast needs the value read from the database to be a boxed decimal.
                // The -1m default keeps the same type when no row is found.
                return (decimal)Motor.LeerEscalar(dcSql, -1m);
            }
        }

        /// <summary>
        /// Returns the bulletin that closes next today. fechahoracierre is parsed with the format
        /// read from configuration 1217, with "DD/MM/YYYY HH:MI AM" as the default. For example,
        /// with closing times of 09:00, 14:00 and 18:00 today and a server time of 10:30, the
        /// subquery's minimum future time is 14:00, so that bulletin's code is returned. After
        /// 18:00 nothing matches and -1 comes back.
        /// </summary>
        public decimal CargarBoletinActivo()
        {
            string vFecha = Motor.LeerConfiguracion(1217, "DD/MM/YYYY HH:MI AM");

            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                // The format string is put into the SQL text as a literal, not passed as a
                // parameter. to_date and Trunc are Oracle functions, and Trunc drops the time, so
                // only closing times on the current date are compared.
                dcSql.CommandText =
                    " SELECT CODBOLETIN " +
                        " FROM BOLETIN_TEO " +
                        " WHERE to_date(fechahoracierre,'" + vFecha + "') =   " +
                        " (SELECT min(to_date(fechahoracierre,'" + vFecha + "'))  " +
                                    " FROM boletin_teo   " +
                                    " WHERE to_date(fechahoracierre,'" + vFecha + "')> " + Motor.Sql.Now() +
                                    " AND Trunc(to_date(fechahoracierre,'" + vFecha + "')) = Trunc( " + Motor.Sql.Now() + "))";

                return (decimal)Motor.LeerEscalar(dcSql, -1m);
            }
        }

        /// <summary>
        /// Loads into the Boletin table every bulletin whose closing date is today, with
        /// FechaHoraCierre converted to a date, ordered by code. Configuration 1217 is read again
        /// on each call.
        /// </summary>
        public void CargarBoletin()
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                string vFecha = Motor.LeerConfiguracion(1217, "DD/MM/YYYY HH:MI AM");

                dcSql.CommandText = " Select CodBoletin, Boletin, to_date(FechahoraCierre,'" + vFecha + "')FechaHoraCierre" +
                            " From Boletin_TEO" +
                            " WHERE Trunc(to_date(fechahoracierre,'" + vFecha + "')) = Trunc( " + Motor.Sql.Now() + ") " +
                            " ORDER BY CodBoletin";

                Motor.CargarDatos(Boletin, dcSql);
            }
        }

        /// <summary>
        /// Counts the dependencies registered for a bulletin and connection in
        /// boletindependencia_teo. Here CrearParam takes the value directly, so no ValorParam call
        /// follows.
        /// </summary>
        public decimal ConteoDependencias(string CodConexion, decimal CodBoletin)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                    " SELECT COUNT(*)  FROM boletindependencia_teo " +
                        " WHERE CODCONEXION = " + Motor.CrearParam(dcSql, "CodConexion", CodConexion) +
                        " AND CodBoletin =  " + Motor.CrearParam(dcSql, "CodBoletin", CodBoletin);

                return (decimal)Motor.LeerEscalar(dcSql, -1m);
            }
        }

        /// <summary>
        /// Fills the Dependencia table with the dependencies whose type has Opciones 1 or 4, whose
        /// structure has estado 'A', and which have Activa 'S'. The query has no parameters, so the
        /// result is the same for every caller.
        /// </summary>
        public void CargarDependencias()
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                    @" select d.CodDependencia, d.Dependencia, dp.Opciones, d.CodAlterno
                                        From Dependencia_TEO d,Dependenciatipo_teo dp, estructura_teo eo 
                                        Where eo.codestructura = d.codestructura
                                        and dp.coddependenciatipo = d.coddependenciatipo
                                        And dp.Opciones in (1,4)
                                        And eo.estado = 'A'
                                        And Activa ='S'";

                Motor.CargarDatos(Dependencia, dcSql);
            }
        }

        /// <summary>
        /// Fills BoletinDet with readable detail rows for a bulletin and connection. CodEmpleado -1
        /// means all employees. In that case a first query adds the rows with no dependency under a
        /// fixed label, joined with UNION ALL to the rows that have a dependency. Any other value
        /// keeps only that employee's rows with a dependency.
        /// </summary>
        public void CargarDetalle(decimal CodBoletin, string CodConexion, decimal CodEmpleado)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText = "";

                if (CodEmpleado == -1)
                {
                    // Both halves of the union select six columns in the same order, as UNION ALL
                    // requires.
                    dcSql.CommandText =
                        " Select bdt.EmpleadoTipo, bdt.FechaHora, 'SECRETARIA DE EDUCACION' BoletinDependencia, " +
                            "be.BoletinEstado, bdt.porcentajeceseactividades,Obs" +
                        " From BoletinDet_TEO bdt, BoletinEstado_TEO be" +
                        " Where bdt.CodBoletinEstado =  be.CodBoletinEstado " +
                            " and bdt.codboletindependencia is null" +
                            " And bdt.CodBoletin = " + Motor.CrearParam(dcSql, "CodBoletin", CodBoletin) +
                            " And bdt.CodConexion = " + Motor.CrearParam(dcSql, "CodConexion", CodConexion) +
                        " union all ";
                }

                // The += appends to the empty text or to the union prefix. The bulletin and
                // connection parameters are created again for this half under the same names.
                dcSql.CommandText +=
                    " Select bdt.EmpleadoTipo, bdt.FechaHora, bdp.BoletinDependencia, " +
                    "be.BoletinEstado,bdt.porcentajeceseactividades, Obs" +
                    " From BoletinDet_TEO bdt, BoletinDependencia_Teo bdp, BoletinEstado_TEO be" +
                    " Where bdt.CodBoletin = bdp.CodBoletin" +
                        " And bdt.codboletindependencia = bdp.codboletindependencia" +
                        " And bdt.CodBoletinEstado =  be.CodBoletinEstado" +
                        " And bdt.CodConexion = bdp.CodConexion" +
                        " And bdt.CodBoletin = " + Motor.CrearParam(dcSql, "CodBoletin", CodBoletin) +
                        " And bdt.CodConexion = " + Motor.CrearParam(dcSql, "CodConexion", CodConexion);

                // The employee filter sits after the union, so it applies only to the second
                // select. That select is also the only one when CodEmpleado is not -1.
                if (CodEmpleado != -1)
                {
                    dcSql.CommandText += " And bdt.CodEmpleado = " + Motor.CrearParam(dcSql, "CodEmpleado", CodEmpleado);
                }

                // Ordinal ordering: column 1 (EmpleadoTipo) descending, then column 4
                // (BoletinEstado) ascending, across both halves.
                dcSql.CommandText += " order by 1 desc,4";

                Motor.CargarDatos(BoletinDet, dcSql);
            }
        }

        /// <summary>
        /// Looks up the employee holding, as encargo, a position whose cargo has CODCARGOOFICIAL
        /// '1000', with a link valid now. A null fechafin counts as open. CODEMPLEADO comes first,
        /// so it is the value returned, or -1.
        /// </summary>
        public decimal RectorEncargado(string CodDependencia)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                // The dependency parameter is on the left of LIKE, so it is a prefix match. For
                // example, CodDependencia "0102" matches a link whose coddependenciaencargo is
                // "01", because "0102" LIKE "01%".
                dcSql.CommandText =
                    "SELECT vd.CODEMPLEADO, vd.coddependencia,vd.codencargo cargo " +
                        " FROM VINCULACIONDET_TPP vd " +
                        " WHERE vd.codencargo IN (select ce.codcargoempresa from cargoempresa_tpp ce , cargo_tpp c " +
                            " where ce.codcargo = c.codcargo AND c.CODCARGOOFICIAL = '1000') " +
                        " And vd.fechaini <=" + Motor.Sql.Now() + " and (vd.fechafin >= " + Motor.Sql.Now() + "  OR vd.fechafin is null) " +
                        " And " + Motor.CrearParam(dcSql, "CodDependencia", CodDependencia) + " LIKE vd.coddependenciaencargo" + Motor.Sql.Concat() + "'%'";

                return (decimal)Motor.LeerEscalar(dcSql, -1m);
            }
        }
        /// <summary>
        /// Same lookup as RectorEncargado, but it matches the link's own codcargoempresa and
        /// coddependencia instead of the encargo columns.
        /// </summary>
        public decimal Rector(string CodDependencia)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                       "SELECT vd.CODEMPLEADO, vd.coddependencia,vd.codcargoempresa  cargo " +
                        " FROM VINCULACIONDET_TPP vd " +
                        " WHERE vd.codcargoempresa IN (select ce.codcargoempresa from cargoempresa_tpp ce , cargo_tpp c " +
                        " where ce.codcargo = c.codcargo AND c.CODCARGOOFICIAL = '1000') " +
                        " And vd.fechaini <=" + Motor.Sql.Now() + "  and (vd.fechafin >= " + Motor.Sql.Now() + "  OR vd.fechafin is null) " +
                        " And " + Motor.CrearParam(dcSql, "CodDependencia", CodDependencia) + " LIKE vd.coddependencia" + Motor.Sql.Concat() + "'%'";

                return (decimal)Motor.LeerEscalar(dcSql, -1m);
            }
        }



        /// <summary>
        /// EmpleadoTipo "R" hands the work to CargarDatosUsuarioRector. Any other type runs the
        /// same query as CargarDatosUsuarioSecretario. Empleado and Cargo are ref outputs and keep
        /// their incoming values when no row is found.
        /// </summary>
        public void CargarDatosUsuario(decimal CodEmpleado, String EmpleadoTipo, ref String Empleado, ref String Cargo)
        {
            // A rector's name and position come from the links, as CargarDatosUsuarioRector reads them.
            if (EmpleadoTipo == "R")
            {
                CargarDatosUsuarioRector(CodEmpleado, ref Empleado, ref Cargo);
                return;
            }
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                  " Select e.nombres || e.apellidos Empleado ,it.infoadicionaltipo cargo from Empleado_vipp e,infoadicional_tpp ia, infoadicionaltipo_tpp it " +
                      " where e.codempleado = ia.codempleado " +
                      " and it.codinfoadicionaltipo = ia.codinfoadicionaltipo" +
                      " And it.codinfoadicionaltipo ='ESSEC'" +
                      " And e.CodEmpleado = " + Motor.CrearParam(dcSql, "CodEmpleado", CodEmpleado);
                // The connection is opened by hand for the reader and closed in finally, so it is
                // released even when the read throws.
                IDataReader dr;
                try
                {
                    cnBD.Open();
                    using (dr = Motor.CrearDataReader(dcSql))
                    {
                        // Only the first row is used; any others are ignored.
                        if (dr.Read())
                        {
                            Empleado = dr["Empleado"].ToString();
                            Cargo = dr["Cargo"].ToString();
                        }
                    }
                    dr.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
        }

        /// <summary>
        /// Reads the name and cargo of an employee through link details with TipoReg 2. Names are
        /// joined with the engine's concatenation operator from Motor.Sql. Without a match, the ref
        /// values stay as they came in.
        /// </summary>
        public void CargarDatosUsuarioRector(decimal CodEmpleado, ref String Empleado, ref String Cargo)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                    "Select e.nombres " + Motor.Sql.Concat() + " e.apellidos Empleado , c.Cargo from Empleado_vipp e,Vinculacion_TPP v, VinculacionDet_TPP vd,Cargo_tpp c, cargoempresa_tpp ce " +
                        " where e.CodEmpleado = v.CodEmpleado " +
                        " And vd.Numvinculacion =  v.NumVinculacion " +
                        " And vd.CodCargoempresa = ce.codcargoempresa " +
                        " And c.codcargo = ce.codcargo " +
                        " And TipoReg = 2 " +
                        " And vd.CodEmpleado = " + Motor.CrearParam(dcSql, "CodEmpleado", CodEmpleado);
                IDataReader dr;
                try
                {
                    cnBD.Open();
                    using (dr = Motor.CrearDataReader(dcSql))
                    {
                        if (dr.Read())
                        {
                            Empleado = dr["Empleado"].ToString();
                            Cargo = dr["Cargo"].ToString();
                        }
                    }
                    dr.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
        }


        /// <summary>
        /// Reads the name and the additional-information type for an employee who has an 'ESSEC'
        /// record. It does not check fechaini or fechafin, unlike EsSecretario.
        /// </summary>
        public void CargarDatosUsuarioSecretario(decimal CodEmpleado, ref String Empleado, ref String Cargo)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                  " Select e.nombres || e.apellidos Empleado ,it.infoadicionaltipo cargo from Empleado_vipp e,infoadicional_tpp ia, infoadicionaltipo_tpp it " +
                      " where e.codempleado = ia.codempleado " +
                      " and it.codinfoadicionaltipo = ia.codinfoadicionaltipo" +
                      " And it.codinfoadicionaltipo ='ESSEC'" +
                      " And e.CodEmpleado = " + Motor.CrearParam(dcSql, "CodEmpleado", CodEmpleado);
                IDataReader dr;
                try
                {
                    // Opening cnBD here needs it to be closed beforehand; the finally block
                    // restores that state for the next reader method.
                    cnBD.Open();
                    using (dr = Motor.CrearDataReader(dcSql))
                    {
                        if (dr.Read())
                        {
                            Empleado = dr["Empleado"].ToString();
                            Cargo = dr["Cargo"].ToString();
                        }
                    }
                    dr.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
        }

        /// <summary>
        /// True when the employee has a currently valid link whose cargo or encargo has
        /// CODCARGOOFICIAL '1000'. The exists clause makes the query return a single 'S' or no row,
        /// and no row falls back to "N".
        /// </summary>
        public Boolean EsRector(decimal CodEmpleado)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                String from = "";
                // Oracle cannot SELECT a constant without a table, so it needs FROM dual; other
                // engines get no FROM clause.
                if (Motor.Certificado.TipoBD == EnumTipoBD.Oracle) from = " From dual ";
                dcSql.CommandText =
                    " Select 'S' " + from +
                    " where exists (SELECT * FROM Vinculacion_TPP v, VINCULACIONDET_TPP vd " +
                    " WHERE v.NumVinculacion = vd.NumVinculacion  " +
                    " AND (vd.codcargoempresa IN (select ce.codcargoempresa from cargoempresa_tpp ce , cargo_tpp c " +
                        " where ce.codcargo = c.codcargo AND c.CODCARGOOFICIAL = '1000') " +
                    " OR vd.codencargo IN (select ce.codcargoempresa from cargoempresa_tpp ce , cargo_tpp c " +
                        " where ce.codcargo = c.codcargo AND c.CODCARGOOFICIAL = '1000')) " +
                    " And vd.fechaini <= " + Motor.Sql.Now() + " and (vd.fechafin >= " + Motor.Sql.Now() + "  OR vd.fechafin is null) " +
                    " And v.CodEmpleado =  " + Motor.CrearParam(dcSql, "CodEmpleado", CodEmpleado) + ")";
                return (Motor.LeerEscalar(dcSql, "N").ToString() == "S");
            }
        }
        /// <summary>
        /// True when the employee has an 'ESSEC' record in InfoAdicional_TPP that is valid now. A
        /// null fechaini or fechafin leaves that side of the range open.
        /// </summary>
        public Boolean EsSecretario(decimal CodEmpleado)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                " Select 'S'  from InfoAdicional_TPP" +
                    "   where Codempleado = " + Motor.CrearParam(dcSql, "CodEmpleado", CodEmpleado) +
                    " and CodInfoAdicionalTipo = 'ESSEC' " +
                    " And  (fechaini <=" + Motor.Sql.Now() + " or fechaini is null) " +
                    " and (fechafin >= " + Motor.Sql.Now() + "  OR fechafin is null )";
                return (Motor.LeerEscalar(dcSql, "N").ToString() == "S");
            }
        }

        /// <summary>
        /// Fills BoletinDependencia with the code and name of each dependency of a bulletin and
        /// connection. CodEmpleado -1 lists them all; any other value keeps only those where that
        /// employee is the responsible one.
        /// </summary>
        public void CargarBoletinDependencia(decimal CodBoletin, string CodConexion, decimal CodEmpleado)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                    "Select CodBoletinDependencia, BoletinDependencia " +
                       " From BoletinDependencia_TEO " +
                        " Where CodBoletin = " + Motor.CrearParam(dcSql, "CodBoletin", CodBoletin) +
                        " And CodConexion = " + Motor.CrearParam(dcSql, "CodConexion", CodConexion);

                if (CodEmpleado != -1)
                    dcSql.CommandText += " And CodEmpleadoResponsable = " + Motor.CrearParam(dcSql, "CodEmpleado", CodEmpleado);

                Motor.CargarDatos(BoletinDependencia, dcSql);
            }
        }

        /// <summary>
        /// Joins the Texto rows of one configuration text in Parrafo order, with no separator. For
        /// example, paragraphs "Hola " and "mundo" give "Hola mundo". Without rows the result is an
        /// empty string.
        /// </summary>
        public String ObtenerTextoReferencia(decimal CodConfiguracion)
        {
            String strConsulta = "";
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                // CodConfiguracion is formatted into the SQL text with ToString(), not sent as a
                // parameter.
                dcSql.CommandText =
                    " Select Texto " +
                    "   from ConfiguracionTexto_TH " +
                    "  where CodConfiguracionTexto= " + CodConfiguracion.ToString() +
                    "  order by Parrafo";
                IDataReader dr;
                try
                {
                    cnBD.Open();
                    using (dr = Motor.CrearDataReader(dcSql))
                    {
                        while (dr.Read())
                        {
                            strConsulta += dr["Texto"].ToString();
                        }
                    }
                    dr.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
            return strConsulta;
        }

        /// <summary>
        /// Returns Nombres and Apellidos joined with no separator, for example "ANA" and "RUIZ"
        /// give "ANARUIZ". It returns an empty string when the employee does not exist.
        /// </summary>
        public String ObtenerEmpleadoResponsable(decimal CodEmpleadoResponsable)
        {
            String strResponsable = "";
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                    "Select Nombres " + Motor.Sql.Concat() + "Apellidos " +
                        " from Empleado_Vipp " +
                        " where CodEmpleado = " + Motor.CrearParam(dcSql, ("CodEmpleadoResponsable"));
                Motor.ValorParam(dcSql, "CodEmpleadoResponsable", CodEmpleadoResponsable);
                // The direct (String) cast needs the read value to be a string or null.
                strResponsable = (String)Motor.LeerEscalar(dcSql, "");
            }
            return strResponsable;
        }

        /// <summary>
        /// Counts rows for a connection and bulletin in BoletionDetPriorizada_VREO, in the same way
        /// as ConteoDependencias.
        /// </summary>
        public decimal ConteoDependenciasDet(string CodConexion, decimal CodBoletin)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                dcSql.CommandText =
                    " SELECT COUNT(*)  FROM BoletionDetPriorizada_VREO " +
                        " WHERE CODCONEXION = " + Motor.CrearParam(dcSql, "CodConexion", CodConexion) +
                        " AND CodBoletin =  " + Motor.CrearParam(dcSql, "CodBoletin", CodBoletin);

                return (decimal)Motor.LeerEscalar(dcSql, -1m);
            }
        }
        /// <summary>
        /// Returns the string "S" or "N", not a Boolean. It is "S" when the employee is the
        /// immediate boss or the evaluator in EvaluacionEmpleado2_TED, or is the value stored in
        /// configuration 6081.
        /// </summary>
        public String EsJefeInmediato(decimal CodEmpleado)
        {
            using (IDbCommand dcSql = Motor.CrearCommand(cnBD))
            {
                // One parameter is created by CrearParam, and its placeholder is repeated with
                // Motor.NombreParam, so the single value is used three times. Because of SQL
                // precedence, the 1 = 1 AND (...) group is OR-ed with the configuration check.
                dcSql.CommandText =
                    @"Select 'S' from Empleado_TPP
                                where 1 = 1
                                AND (CodEmpleado in (Select CodEmpleadoJefeInmediato from EvaluacionEmpleado2_TED where CodEmpleadoJefeInmediato = " + Motor.CrearParam(dcSql, "CodEmpleado", CodEmpleado) + @")
                                    OR(CodEmpleado in (Select CODEMPLEADOEVALUADOR from EvaluacionEmpleado2_TED where CODEMPLEADOEVALUADOR = " + Motor.NombreParam("CodEmpleado") + @")))
                                OR CodEmpleado in(Select cast(Configuracion as int) from Configuracion_TH where CodConfiguracion = 6081 and Configuracion = " + Motor.NombreParam("CodEmpleado") + ")";

                return Motor.LeerEscalar(dcSql, "N").ToString();

            }
        }
        #endregion

        //Devuelve la tabla Boletin
        public DataTable Boletin
        {
            // Looks the table up by name. The DataTableCollection indexer returns null when the
            // dataset has no table with that name.
            get { return dsEstadoOperacionDependencia.Tables["Boletin"]; }
        }
        //Devuelve la tabla BoletinDet
        public DataTable BoletinDet
        {
            // Both Seleccionar and CargarDetalle load into this table, so it holds the result of
            // whichever ran last.
            get { return dsEstadoOperacionDependencia.Tables["BoletinDet"]; }
        }
        //Devuelve la tabla BoletinDependencia
        public DataTable BoletinDependencia
        {
            // Filled by CargarBoletinDependencia.
            get { return dsEstadoOperacionDependencia.Tables["BoletinDependencia"]; }
        }
        //Devuelve la tabla Dependencia
        public DataTable Dependencia
        {
            // Filled by CargarDependencias.
            get { return dsEstadoOperacionDependencia.Tables["Dependencia"]; }
        }

    }
}
