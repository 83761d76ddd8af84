/*
 * Answers questions for the employee-evaluation screens through the shared Motor helper by
 * building SQL text, reading a single value with LeerEscalar or filling a DataTable with
 * CargarDatos, and returning the value directly or through ref parameters. Most lookups are keyed
 * by the pair NumVinculacion plus VinculacionDet, which ObtieneNumVinculacion and
 * ObtieneVinculacionDet derive from an employee and a cutoff date, so those two usually come
 * first. Some methods reuse the class's cnBD connection, while ObtenerEvaluacionReferencia,
 * ObtenerPorcentajeEscala, ObtenerDatosEmpleado and ObtenerDependencia open and dispose their own.
 * ActualizaCalificacionEmpleado is the one method that writes, storing grades for a single
 * evaluation row.
 */
using EVROLIN.HG.BD;
using EvbeLio.ED.Modelo;
using System;
using System.Data;

namespace EvbeLio.ED.BD
{

    public partial class EvaluacionEmpleado2BD : BaseBD
    {
        /// <summary>
        /// Counts active evaluations of class 1 that are not a previous version and in which the
        /// signed-in user (Motor.Certificado.Usuario) appears on some EVALUACIONEMPLEADO2_TED row
        /// as either immediate boss or evaluator; returns true only when that count parses to more
        /// than zero.
        /// </summary>
        public bool CargarEvaluacionAdmi()
        {
            string sSql;
            string sResul;
            bool xResul = false;

            sSql = @"SELECT 
                      COUNT(CODEVALUACION) X
                    FROM
                        EVALUACION_TED EV
                    WHERE
                        EV.ESTADO = 'A'
                        AND(EXISTS(
                            SELECT
                                'X'
                            FROM
                                EVALUACIONEMPLEADO2_TED EE
                            WHERE
                                EE.CODEVALUACION = EV.CODEVALUACION
                                AND EE.CODEMPLEADOJEFEINMEDIATO = " + Motor.Certificado.Usuario + @")
    
                                OR EXISTS(
                            SELECT
                                'X'
                            FROM
                                EVALUACIONEMPLEADO2_TED EE
                            WHERE
                                EE.CODEVALUACION = EV.CODEVALUACION
                                AND EE.CODEMPLEADOEVALUADOR =" + Motor.Certificado.Usuario + @")
                        )
                        AND EV.CODEVALUACIONCLASE = 1
                        AND EV.ESVERSIONANTERIOR = 'N'
                    ORDER BY
                        1";
            // The scalar is read as text and parsed as a decimal, so a count of 3 gives true and 0
            // or a blank result gives false.
            sResul = Motor.LeerEscalar(sSql, "0").ToString();
            if (!string.IsNullOrWhiteSpace(sResul) && decimal.Parse(sResul) > decimal.Zero)
                xResul = true;
            else
                xResul = false;
            return xResul;
        }

        /// <summary>
        /// Checks for active, current-version evaluations in which the signed-in user is the
        /// evaluator on at least one row whose ESTADO is not 'A'.
        /// </summary>
        public bool CargarEvaluacionDocente()
        {
            string sSql;
            string sResul;
            bool xResul = false;

            // The query returns two columns with CODIGO first, but only the single value
            // LeerEscalar yields is tested below.
            sSql = @"SELECT
                        E.CODEVALUACION   CODIGO,
                        E.EVALUACION      DESCRIPCION
                    FROM
                        EVALUACION_TED E
                    WHERE
                        E.ESTADO = 'A'
                        AND E.ESVERSIONANTERIOR = 'N'
                        AND EXISTS (
                            SELECT
                                1
                            FROM
                                EVALUACIONEMPLEADO2_TED EE
                            WHERE
                                EE.CODEVALUACION = E.CODEVALUACION
                                AND EE.CODEMPLEADOEVALUADOR =" + Motor.Certificado.Usuario + @"
                                AND EE.ESTADO <> 'A'
                        )
    
                    ORDER BY
                        1";
            // True means the value came back non-blank and parsed to a number above zero; any
            // evaluation code greater than zero therefore counts as found.
            sResul = Motor.LeerEscalar(sSql, "0").ToString();
            if (!string.IsNullOrWhiteSpace(sResul) && decimal.Parse(sResul) > decimal.Zero)
                xResul = true;
            else
                xResul = false;
            return xResul;
        }

        /// <summary>
        /// Builds a command on the class's cnBD connection whose text is only a run of AND
        /// conditions appended to what CrearCommand produced.
        /// </summary>
        public IDbCommand CargarFiltroII(
                object CodEvaluacion, object CodEmpleado,
                object CodEvaluacionMotivo)
        {
            IDbCommand cmd;
            cmd = Motor.CrearCommand(cnBD);
            {
                // The class 2 condition is always appended, whatever the arguments are.
                cmd.CommandText += " AND codevaluacionclase = 2 ";
                // An argument whose string form is "0" adds no condition; for example
                // CodEvaluacion 5 with the other two at 0 adds only the codevaluacion clause after
                // the class clause.
                if (CodEvaluacion.ToString() != "0")
                    cmd.CommandText += " AND codevaluacion = " + Motor.Sql.Numero(CodEvaluacion.ToString());
                if (CodEmpleado.ToString() != "0")
                    cmd.CommandText +=" AND codempleado = " + Motor.Sql.Numero(CodEmpleado.ToString());
                if (CodEvaluacionMotivo.ToString() != "0")
                    cmd.CommandText +=" AND codevaluacionmotivo = " + Motor.Sql.Numero(CodEvaluacionMotivo.ToString());
            }
            return cmd;
        }

        /// <summary>
        /// Exposes the table named "Filtro" of the dsFiltro data set; the DataTableCollection
        /// indexer gives null when no table has that name.
        /// </summary>
        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }

        /// <summary>
        /// Computes the next free Secuencia for an evaluation and employee pair as the highest
        /// existing one plus one.
        /// </summary>
        public decimal SiguienteSecuencia(decimal CodEvaluacion, decimal CodEmpleado)
        {
            string sSql;
            string sResul;

            sSql = "Select max(Secuencia)  From EvaluacionEmpleado2_TED Where CodEvaluacion="
                + CodEvaluacion.ToString() + " and CodEmpleado=" + CodEmpleado.ToString();
            sResul = Motor.LeerEscalar(sSql, "0").ToString();

            // A highest Secuencia of 3 yields 4; when the scalar comes back as "0" the first
            // sequence is 1. A blank or non-numeric scalar would make decimal.Parse throw.
            return decimal.Parse(sResul) + decimal.One;
        }

        /// <summary>
        /// Finds the VinculacionDet of the employee's contract detail in force at the cutoff date,
        /// limited to TipoReg 1 or 2.
        /// </summary>
        public decimal ObtieneVinculacionDet(decimal CodEmpleado, DateTime FechaCorte)
        {
            string sSql;
            decimal xResul;

            xResul = decimal.Zero;

            // A row is in force when it started on or before the cutoff and either ends on or
            // after it or has no end; ordering by FechaIni descending puts the latest-starting
            // period first.
            sSql = "select VinculacionDet from VinculacionDet_TPP where CodEmpleado="
                + Motor.Sql.Numero(CodEmpleado.ToString()) + " and FechaIni <= " + Motor.Sql.Fecha(FechaCorte)
                + " and (fechafin > = " + Motor.Sql.Fecha(FechaCorte) + " or fechafin is null) and TipoReg in (1,2) order by FechaIni desc";

            xResul = decimal.Parse(Motor.LeerEscalar(sSql, 0).ToString());

            return xResul;
        }

        /// <summary>
        /// Finds NumVinculacion with the same date window as ObtieneVinculacionDet but without the
        /// TipoReg filter, so the two lookups can match different rows when other register types
        /// overlap the cutoff.
        /// </summary>
        public decimal ObtieneNumVinculacion(decimal CodEmpleado, DateTime FechaCorte)
        {
            string sSql;
            decimal xResul;

            xResul = decimal.Zero;

            // Ordering by FechaIni descending puts the most recently started period first.
            sSql = "select NumVinculacion from VinculacionDet_TPP " +
                " where CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) + " and FechaIni <= "
                + Motor.Sql.Fecha(FechaCorte) + " and (fechafin > = "
                + Motor.Sql.Fecha(FechaCorte) + " or fechafin is null) order by FechaIni desc";

            xResul = decimal.Parse(Motor.LeerEscalar(sSql, 0).ToString());

            return xResul;
        }

        /// <summary>
        /// Reads CodEsquema for the contract detail identified by the NumVinculacion and
        /// VinculacionDet pair; the scalar must parse as a decimal.
        /// </summary>
        public decimal ObtieneCodEsquema(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sSql;
            decimal xResul;

            xResul = decimal.Zero;

            sSql = "select CodEsquema from VinculacionDet_TPP where " +
                " NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()) +
                " and VinculacionDet=" + Motor.Sql.Numero(VinculacionDet.ToString());

            xResul = decimal.Parse(Motor.LeerEscalar(sSql, 0).ToString());

            return xResul;
        }

        /// <summary>
        /// Joins the contract detail to NIVELDICTA_TPP to return the level name as text for the
        /// given pair.
        /// </summary>
        public string ObtieneNivelDicta(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sSql;
            string xResul;

            sSql = @" select NIVELDICTA from NIVELDICTA_TPP ND,VINCULACIONDET_TPP VD 
                    where ND.CODNIVELDICTA=VD.CODNIVELDICTA
                    and VD.NUMVINCULACION=" + Motor.Sql.Numero(NumVinculacion.ToString()) +
                    " and VD.VINCULACIONDET=" + Motor.Sql.Numero(VinculacionDet.ToString());

            xResul = Motor.LeerEscalar(sSql, 0).ToString();

            return xResul;
        }

        /// <summary>Obtener el evaluacion de referencia</summary>
        public DataTable ObtenerEvaluacionReferencia(decimal CodEvaluacion, decimal CodEmpleado)
        {
            // Uses its own connection and command, released by the using blocks once CargarDatos
            // has filled the table, which the caller keeps.
            DataTable dtbTmp = new DataTable();
            using (var cnBD = Motor.CrearConnection())
            using (var cmd = Motor.CrearCommand(cnBD))
            {
                // Filters by parameters created through CrearParam and returns SECUENCIA plus the
                // evaluation name joined with the literal " - Normal" using the engine's
                // concatenation operator, only for rows whose CODEVALUACIONORIGEN is 1.
                cmd.CommandText = @"select EE.SECUENCIA, E.EVALUACION" + Motor.Sql.Concat() + "' - Normal' EVALUACIONDESC  " +
                    " from EVALUACIONEMPLEADO2_TED EE, EVALUACION_TED E where EE.CODEVALUACION = E.CODEVALUACION " +
                    " and EE.CODEVALUACION=" + Motor.CrearParam(cmd, "CodEvaluacion", CodEvaluacion) +
                    " and EE.CODEMPLEADO=" + Motor.CrearParam(cmd, "CodEmpleado", CodEmpleado) +
                    " and EE.CODEVALUACIONORIGEN = 1";
                Motor.CargarDatos(dtbTmp, cmd);
                return dtbTmp;
            }
        }

        /// <summary>Obtener el porcentaje de evaluacion y la escala segun el evaluado</summary>
        public void ObtenerPorcentajeEscala(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia,
            ref decimal PorcentajeEvaluacion, ref string Escala, ref decimal Calificacion)
        {
            // Outputs are reset first so a missing row leaves zero, empty text and zero rather
            // than the caller's earlier values.
            PorcentajeEvaluacion = decimal.Zero;
            Escala = "";
            Calificacion = decimal.Zero;
            DataTable dtbTmp = new DataTable();
            using (var cnBD = Motor.CrearConnection())
            using (var cmd = Motor.CrearCommand(cnBD))
            {
                // PORCENTAJE is evaluated attributes times 100 over model attributes, rounded to
                // two decimals and forced to 0 if either count is 0 (8 of 10 gives 80).
                // CALIFICACION is the sum of attribute grades for the same sequence, and the scale
                // row chosen is the one of the evaluation's class whose VALORINICIAL to VALORFINAL
                // range holds that sum.
                cmd.CommandText = @"select CONS.PORCENTAJE,CONS.CALIFICACION,EE.DESCRIPCION " +
                    " from ( select VD.PORCENTAJEEVALUADO PORCENTAJE, " +
                    " (select SUM(CALIFICACION) CALIFICACION from EVALUACIONEMPLEADOATRIBUTO_TED " +
                    " where CODEMPLEADO=" + Motor.Sql.Numero(CodEmpleado.ToString()) +
                    " and CODEVALUACION=" + Motor.Sql.Numero(CodEvaluacion.ToString()) +
                    " and SECUENCIA=" + Motor.Sql.Numero(Secuencia.ToString()) + " group by CODEMPLEADO, CODEVALUACION " + 
                    " ) CALIFICACION " +
                    " from (select case when ATRIBUTOSEVALUADOS = 0 OR ATRIBUTOSMODELO = 0 then 0 else ROUND(ATRIBUTOSEVALUADOS*100/ATRIBUTOSMODELO,2) end  PORCENTAJEEVALUADO " +
                    " from EVALUACIONEMPLEADO2_VED where CODEVALUACION=" + Motor.Sql.Numero(CodEvaluacion.ToString()) +
                    " and CODEMPLEADO=" + Motor.Sql.Numero(CodEmpleado.ToString()) +
                    " and SECUENCIA=" + Motor.Sql.Numero(Secuencia.ToString()) + " ) VD) CONS," +
                    " EVALUACIONESCALA_TED EE where CONS.CALIFICACION BETWEEN EE.VALORINICIAL AND EE.VALORFINAL " +
                    " and EE.CODEVALUACIONCLASE = (select codevaluacionclase from evaluacion_ted where CODEVALUACION = " 
                    + Motor.Sql.Numero(CodEvaluacion.ToString()) +")";

                Motor.CargarDatos(dtbTmp, cmd);
                // No row comes back when no scale range contains the sum or the sum is NULL
                // because no attributes were graded; only the first row is read, and each column
                // is copied only when it is not DBNull.
                if (dtbTmp.Rows.Count < 1) return;
                if (dtbTmp.Rows[0]["PORCENTAJE"] != System.DBNull.Value)
                    PorcentajeEvaluacion = decimal.Parse(dtbTmp.Rows[0]["PORCENTAJE"].ToString());
                if (dtbTmp.Rows[0]["DESCRIPCION"] != System.DBNull.Value)
                    Escala = dtbTmp.Rows[0]["DESCRIPCION"].ToString();
                if (dtbTmp.Rows[0]["CALIFICACION"] != System.DBNull.Value)
                    Calificacion = decimal.Parse(dtbTmp.Rows[0]["CALIFICACION"].ToString());
                return;
            }
        }

        /// <summary>Obtiene el: nivel dicta, codigo ciudad, ciudad, codigo cargo, cargo del empleado evaluado</summary>
        public void ObtenerDatosEmpleado(decimal NumVinculacion, decimal VinculacionDet,
            ref string NivelDicta, ref decimal CodCiudad, ref string Ciudad, ref decimal CodCargo, ref string Cargo)
        {
            // Every output is cleared first so that an unmatched pair returns empty strings and
            // zero codes.
            NivelDicta = "";
            CodCiudad = decimal.Zero;
            CodCargo = decimal.Zero;
            Cargo = "";
            Ciudad = "";
            DataTable dtbTmp = new DataTable();
            using (var cnBD = Motor.CrearConnection())
            using (var cmd = Motor.CrearCommand(cnBD))
            {
                // The job code is CODENCARGO when present and CODCARGOEMPRESA otherwise, and the
                // same choice drives the join to CARGOEMPRESA_TPP. Because all joins are inner, a
                // missing level, job or city gives no row and leaves the cleared defaults.
                cmd.CommandText = @"select ND.NIVELDICTA, VD.CODCIUDADUBICACIONLABORAL,CD.CIUDAD, 
                    CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END CODCARGOEMPRESA, CE.CARGOEMPRESA 
                    from NIVELDICTA_TPP ND,VINCULACIONDET_TPP VD, CARGOEMPRESA_TPP CE, CIUDAD_TH CD 
                    where ND.CODNIVELDICTA=VD.CODNIVELDICTA
                    AND CE.CODCARGOEMPRESA = CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END
                    AND VD.CODCIUDADUBICACIONLABORAL=CD.CODCIUDAD
                    and VD.NUMVINCULACION=" + Motor.Sql.Numero(NumVinculacion.ToString()) +
                    " and VD.VINCULACIONDET=" + Motor.Sql.Numero(VinculacionDet.ToString());

                Motor.CargarDatos(dtbTmp, cmd);
                // Only the first row is read, and a DBNull column keeps its default.
                if (dtbTmp.Rows.Count < 1) return;
                if (dtbTmp.Rows[0]["NIVELDICTA"] != System.DBNull.Value)
                    NivelDicta = dtbTmp.Rows[0]["NIVELDICTA"].ToString();
                if (dtbTmp.Rows[0]["CODCIUDADUBICACIONLABORAL"] != System.DBNull.Value)
                    CodCiudad = decimal.Parse(dtbTmp.Rows[0]["CODCIUDADUBICACIONLABORAL"].ToString());
                if (dtbTmp.Rows[0]["CIUDAD"] != System.DBNull.Value)
                    Ciudad = dtbTmp.Rows[0]["CIUDAD"].ToString();
                if (dtbTmp.Rows[0]["CODCARGOEMPRESA"] != System.DBNull.Value)
                    CodCargo = decimal.Parse(dtbTmp.Rows[0]["CODCARGOEMPRESA"].ToString());
                if (dtbTmp.Rows[0]["CARGOEMPRESA"] != System.DBNull.Value)
                    Cargo = dtbTmp.Rows[0]["CARGOEMPRESA"].ToString();
                return;
            }
        }

        /// <summary>Obtiene la: dependencia del empleado evaluado</summary>
        public void ObtenerDependencia(decimal NumVinculacion, decimal VinculacionDet, bool bEsAdminPeriodoPrueba, ref string CodDependencia, ref string Dependencia)
        {
            // CodDependencia starts as the text "0" and Dependencia as empty, and both stay that
            // way when no row matches.
            Dependencia = "";
            CodDependencia = "0";
            DataTable dtbTmp = new DataTable();
            using (var cnBD = Motor.CrearConnection())
            using (var cmd = Motor.CrearCommand(cnBD))
            {
                // Dependgobierna is the governing unit's name taken from the left join when one is
                // found, or the unit's own name otherwise; CODDEPENDENCIA is always the unit's own
                // code, not the governing one.
                cmd.CommandText = @"  Select CASE WHEN d2.Dependencia IS NULL THEN dep.Dependencia ELSE d2.Dependencia END Dependgobierna,DEP.CODDEPENDENCIA CODDEPENDENCIA
                                            From  DEPENDENCIA_TEO DEP,
                                                  DependenciaGobiernaXTipo2_VREO dg 
                                            LEFT JOIN Dependencia_TEO d2 ON d2.CodDependencia = dg.CodDependenciaGobierna,
                                            VinculacionDet_TPP vd
                                          where  ";
                // With bEsAdminPeriodoPrueba true the unit is always the contract's
                // CodDependencia; otherwise CodDependenciaEncargo is used whenever it is not NULL.
                if (!bEsAdminPeriodoPrueba)
                    cmd.CommandText += "dg.CodDependencia = CASE WHEN vd.CodDependenciaEncargo IS NULL THEN vd.CodDependencia ELSE vd.CodDependenciaEncargo END ";
                else
                    cmd.CommandText += "dg.CodDependencia = vd.CodDependencia ";
                cmd.CommandText += @"
                                    AND dep.CodDependencia = dg.CodDependencia
                                    and VD.NUMVINCULACION = " + Motor.Sql.Numero(NumVinculacion.ToString()) + @"
                                    and vd.VINCULACIONDET= " + Motor.Sql.Numero(VinculacionDet.ToString());

                Motor.CargarDatos(dtbTmp, cmd);
                if (dtbTmp.Rows.Count < 1) return;
                // Only the first returned row is used, and null columns keep the defaults set
                // above.
                if (dtbTmp.Rows[0]["Dependgobierna"] != System.DBNull.Value)
                    Dependencia = dtbTmp.Rows[0]["Dependgobierna"].ToString();
                if (dtbTmp.Rows[0]["CODDEPENDENCIA"] != System.DBNull.Value)
                    CodDependencia = dtbTmp.Rows[0]["CODDEPENDENCIA"].ToString();
                return;
            }
        }

        /// <summary>Obtiene la: fecha ingreso la empresa</summary>
        public string ObtenerFechaIngresoEmpresa(decimal NumVinculacion)
        {
            string sSql;
            string sResul;

            // Returns the entry date as whatever text the scalar's ToString produces, or the
            // result of the empty default that is passed to LeerEscalar.
            sSql = "select FECHAINGRESOEMPRESA from VINCULACION_TPP where NUMVINCULACION=" + Motor.Sql.Numero(NumVinculacion.ToString());

            sResul = Motor.LeerEscalar(sSql, "").ToString();

            return sResul;
        }

        /// <summary>
        /// Reads CodNivelContratacion for the pair; the scalar must parse as a decimal.
        /// </summary>
        public decimal ObtieneCodNivelContratacion(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sSql;
            decimal xResul;

            xResul = decimal.Zero;

            sSql = "select CodNivelContratacion from VinculacionDet_TPP where " +
                " NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString()) +
                " and VinculacionDet=" + Motor.Sql.Numero(VinculacionDet.ToString());

            xResul = decimal.Parse(Motor.LeerEscalar(sSql, 0).ToString());

            return xResul;
        }

        /// <summary>
        /// Maps a company job code to its CodCargo, quoting the code as a string literal through
        /// Motor.Sql.Cadena.
        /// </summary>
        public string LeeCodCargo(string CodCargoEmpresa)
        {
            string sSql;
            string xResul = "";

            sSql = "Select CodCargo from CargoEmpresa_TPP where CodCargoEmpresa="
                     + Motor.Sql.Cadena(CodCargoEmpresa.ToString());

            // The result is a direct cast, not a conversion, so the scalar must already be a
            // string or null.
            xResul = (string)Motor.LeerEscalar(sSql, "");

            return xResul;
        }

        /// <summary>
        /// Takes VinculacionDet first and NumVinculacion second, the reverse of most other methods
        /// here; it returns the job code without looking at CODENCARGO.
        /// </summary>
        public string BuscaCodCargoEmpresa(decimal VinculacionDet, decimal NumVinculacion)
        {
            string sSql;
            string xResul = "";

            sSql = "Select CodCargoEmpresa from VinculacionDet_TPP where " +
                " VinculacionDet=" + Motor.Sql.Numero(VinculacionDet.ToString()) +
                " and NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString());

            xResul = (string)Motor.LeerEscalar(sSql, "");

            return xResul;
        }

        /// <summary>
        /// Returns CODENCARGO when it is set and CODCARGOEMPRESA otherwise, the same precedence
        /// used in ObtenerDatosEmpleado.
        /// </summary>
        public string BuscarCodEncargo(decimal VinculacionDet, decimal NumVinculacion)
        {
            string xResul = "";
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            // Runs on the class's cnBD connection and calls the LeerEscalar overload that takes
            // the command and no default value.
            cmd.CommandText = @"Select case when CODENCARGO is not null then CODENCARGO else CODCARGOEMPRESA end CARGO 
                            from VINCULACIONDET_TPP 
                            where NUMVINCULACION=" + Motor.Sql.Numero(NumVinculacion.ToString()) +
                             " and VINCULACIONDET=" + Motor.Sql.Numero(VinculacionDet.ToString());

            xResul = (string)Motor.LeerEscalar(cmd);

            return xResul;
        }

        public string LeeCodCargoEmpresa(decimal CodEmpleado, decimal CodEvaluacion)
        {
            string sSql;
            string xResul = "";

            // Matches the evaluation row to the contract detail on employee, NumVinculacion and
            // VinculacionDet, so the job returned is the one recorded for the evaluated contract
            // and ignores any acting assignment; any sequence of the evaluation can match.
            sSql = "Select VD.CodCargoEmpresa from VinculacionDet_TPP VD,EvaluacionEmpleado2_TED EE2 " +
                                " where EE2.CodEmpleado=VD.CodEmpleado and EE2.VinculacionDet=VD.VinculacionDet " +
                                " and EE2.NumVinculacion=VD.NumVinculacion and EE2.CodEmpleado=" +
                                Motor.Sql.Numero(CodEmpleado.ToString()) +
                                " and EE2.CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());

            xResul = (string)Motor.LeerEscalar(sSql, "");

            return xResul;
        }

        /// <summary>
        /// Returns the job name for a company job code, or the text that LeerEscalar gives for its
        /// empty default.
        /// </summary>
        public string ObtieneCargoEmpresa(string CodCargoEmpresa)
        {
            string sSql;
            string xResul = "";

            sSql = "Select CargoEmpresa from CargoEmpresa_TPP where CodCargoEmpresa="
                     + Motor.Sql.Cadena(CodCargoEmpresa.ToString());

            xResul = (string)Motor.LeerEscalar(sSql, "");

            return xResul;
        }

        /// <summary>
        /// Adds up the CalificacionEvaluacion of partial (Tipo 'P') rows for one evaluation and
        /// employee whose FechaCorte falls in a window derived from TipoEvaluacion and the cutoff
        /// year.
        /// </summary>
        public decimal EvaluacionesParciales(decimal CodEvaluacion, decimal CodEmpleado, DateTime FechaCorte, string TipoEvaluacion)
        {
            string sSql;
            string sValor = "";

            DateTime FechaInicio = FechaCorte;
            DateTime FechaFin = FechaCorte;
            // For a cutoff in year Y, "S" spans 1 Feb Y to 31 Jul Y and "A" spans 1 Aug Y-1 to 31
            // Jan Y; any other value leaves both ends at the cutoff date itself, a one-day window.
            if (TipoEvaluacion == "S")
            {
                FechaInicio = new DateTime(FechaCorte.Year, 02, 01);
                FechaFin = new DateTime(FechaCorte.Year, 07, 31);
            }
            else if (TipoEvaluacion == "A")
            {
                FechaInicio = new DateTime(FechaCorte.Year - 1, 08, 01);
                FechaFin = new DateTime(FechaCorte.Year, 01, 31);
            }

            // Both ends are passed as ToShortDateString text, which follows the current culture's
            // short date format.
            sSql = "Select sum(E2.CalificacionEvaluacion) from EvaluacionEmpleado2_TED E2, Evaluacion_TED E " +
                                " where E2.CodEvaluacion =" + Motor.Sql.Numero(CodEvaluacion.ToString()) +
                                " and E2.CodEvaluacion = E.CodEvaluacion and E2.Tipo= 'P' " +
                                " and E2.CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) +
                                " and E2.FechaCorte between " + Motor.Sql.Fecha(FechaInicio.Date.ToShortDateString()) +
                                " and " + Motor.Sql.Fecha(FechaFin.Date.ToShortDateString());
            sValor = Motor.LeerEscalar(sSql, "0").ToString();

            return decimal.Parse(sValor);
        }

        /// <summary>
        /// Writes CalificacionEvaluacion and CalificacionFinal to the single row identified by
        /// evaluation, employee and sequence.
        /// </summary>
        public void ActualizaCalificacionEmpleado(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CalificacionEvaluacion, decimal CalificacionFinal)
        {
            IDbCommand cmd = Motor.CrearCommand(cnBD);
            cmd.CommandText = "Update EvaluacionEmpleado2_TED " +
                                "set CalificacionEvaluacion=" + Motor.CrearParam(cmd, "CalificacionEvaluacion") +
                                ", CalificacionFinal=" + Motor.CrearParam(cmd, "CalificacionFinal") +
                                " where CodEvaluacion=" + Motor.CrearParam(cmd, "CodEvaluacion") +
                                " And CodEmpleado=" + Motor.CrearParam(cmd, "CodEmpleado") +
                                " And Secuencia=" + Motor.CrearParam(cmd, "Secuencia");
            // Placeholders are created inside the command text first and given values afterwards;
            // the three keys are passed as strings and the two grades as decimals.
            Motor.ValorParam(cmd, "CodEvaluacion", CodEvaluacion.ToString());
            Motor.ValorParam(cmd, "CodEmpleado", CodEmpleado.ToString());
            Motor.ValorParam(cmd, "Secuencia", Secuencia.ToString());
            Motor.ValorParam(cmd, "CalificacionEvaluacion", CalificacionEvaluacion);
            Motor.ValorParam(cmd, "CalificacionFinal", CalificacionFinal);

            Motor.EjecutarNoQuery(cmd);
            cmd.Dispose();
        }

        /// <summary>
        /// Returns CalificacionFinal from a normal (Tipo 'N') evaluation of type 1 whose FechaCorte
        /// falls between 31 Jul of the previous year and 1 Jan of the cutoff year.
        /// </summary>
        public decimal SemestralAnterior(decimal CodEmpleado, DateTime FechaCorte)
        {
            string sSql;
            string sValor = "";

            // These bounds differ from the "A" window in EvaluacionesParciales, and they are
            // passed as full DateTime.ToString text rather than as short dates.
            DateTime FechaInicio = new DateTime(FechaCorte.Year - 1, 07, 31);
            DateTime FechaFin = new DateTime(FechaCorte.Year, 01, 01);

            sSql = "Select CalificacionFinal from EvaluacionEmpleado2_TED E2, Evaluacion_TED E " +
                                 " where E2.CodEvaluacion = E.CodEvaluacion and E.CodEvaluacionTipo=1 and E2.Tipo='N' " +
                                 " and E2.CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) +
                                 " and E2.FechaCorte between " + Motor.Sql.Fecha(FechaInicio.Date.ToString()) +
                                 " and " + Motor.Sql.Fecha(FechaFin.Date.ToString());
            sValor = Motor.LeerEscalar(sSql, "0").ToString();

            return decimal.Parse(sValor);
        }

        /// <summary>
        /// Sums the raw Calificacion of every element row for the evaluation, employee and
        /// sequence; the text read back must parse as a decimal.
        /// </summary>
        public decimal AcumulaCalificacionEvaluacion(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string sSql;
            string sValor = "";

            sSql = "Select sum(Calificacion) from EvaluacionEmpleadoElemento_TED " +
                                " where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString()) +
                                " and CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) +
                                " and Secuencia=" + Motor.Sql.Numero(Secuencia.ToString());
            sValor = Motor.LeerEscalar(sSql, "0").ToString();
            return decimal.Parse(sValor);
        }

        /// <summary>
        /// The same sum as AcumulaCalificacionEvaluacion, but over CalificacionPonderada, the
        /// weighted grade column.
        /// </summary>
        public decimal AcumulaCalificacionPonderada(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string sSql;
            string sValor = "";

            sSql = "Select sum(CalificacionPonderada) from EvaluacionEmpleadoElemento_TED " +
                                " where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString()) +
                                " and CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) +
                                " and Secuencia=" + Motor.Sql.Numero(Secuencia.ToString());
            sValor = Motor.LeerEscalar(sSql, "0").ToString();
            return decimal.Parse(sValor);
        }

    }
}
