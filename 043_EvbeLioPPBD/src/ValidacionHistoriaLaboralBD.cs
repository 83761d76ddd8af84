/*
 * Reads and writes records of labor-history inconsistencies in InconsistenciaHistLab_TPP. It also
 * reads employee and inconsistency data and mail settings. The constructor opens no connection but
 * builds one connection plus reusable insert and update commands. Each write fills those commands
 * by parameter name, runs them, then writes an audit trail entry. Each query method builds a new
 * command in the shared dcConsultar field on the same connection, so no two queries on one
 * instance may overlap. CorreoPorPista must run before RolCorreo and Plantilla hold useful values.
 */
#region Using

using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;

#endregion

namespace EvbeLio.PP.BD
{
    public class ValidacionHistoriaLaboralBD:BaseBD
    {
        #region Declaraciones

        /// <summary>
        /// Built once in the constructor and reused on each call, so its parameter values carry
        /// over from one insert to the next.
        /// </summary>
        IDbCommand dcInsertar;
        /// <summary>
        /// Replaced by a new command in each query method, so it always holds the command of the
        /// most recent query.
        /// </summary>
        IDbCommand dcConsultar;
        IDbCommand dcActualizar;
        IDbCommand dcEliminar;
        /// <summary>
        /// The single connection that all commands of this instance share.
        /// </summary>
        IDbConnection cnBD;

        IDbDataAdapter daConsultas;

        string sRolCorreo;
        string sCodCorreoPlantilla;

        /// <summary>
        /// The seven flags are separate powers of two, so one int can hold any mix of them. For
        /// example FechaInicio | FechaFin gives 3, and adding Ciudad gives 67.
        /// </summary>
        const int T_REF_FECHAINICIO = 1;
        const int T_REF_FECHAFIN = 2;
        const int T_REF_ACTOADMVO = 4;
        const int T_REF_FECHAACTOADMVO = 8;
        const int T_REF_NUMACTOADMVO = 16;
        const int T_REF_DEPENDENCIA = 32;
        const int T_REF_CIUDAD = 64;

        public int FechaInicio
        {
            get { return T_REF_FECHAINICIO; }
        }

        public int FechaFin
        {
            get { return T_REF_FECHAFIN; }
        }

        public int ActoAdmvo
        {
            get { return T_REF_ACTOADMVO; }
        }

        public int FechaActoAdmvo
        {
            get { return T_REF_FECHAACTOADMVO; }
        }

        public int NumActoAdmvo
        {
            get { return T_REF_NUMACTOADMVO; }
        }

        public int Dependencia
        {
            get { return T_REF_DEPENDENCIA; }
        }

        public int Ciudad
        {
            get { return T_REF_CIUDAD; }
        }

        /// <summary>
        /// Holds the role read by the last successful CorreoPorPista call.
        /// </summary>
        public string RolCorreo
        {
            get { return sRolCorreo; }
            set { sRolCorreo = value; }
        }

        /// <summary>
        /// Holds the mail template code read by the last successful CorreoPorPista call.
        /// </summary>
        public string Plantilla
        {
            get { return sCodCorreoPlantilla; }
            set { sCodCorreoPlantilla = value; }
        }

        #endregion

        #region Constructores

        public ValidacionHistoriaLaboralBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = MotorBD.CrearConnection();
            dcInsertar = Motor.CrearCommand(cnBD);
            dcActualizar = Motor.CrearCommand(cnBD);
            dcEliminar = Motor.CrearCommand(cnBD);

            // Each Motor.CrearParam call adds a named parameter to the command and returns the
            // placeholder text spliced in here. Insertar later fills each parameter by that exact
            // name, including the spelling "CodDepueracionProceso", so renaming on one side alone
            // breaks the pairing. The four date parameters are typed DbType.Date.
            dcInsertar.CommandText = ("INSERT INTO INCONSISTENCIAHISTLAB_TPP  (CODINCONSISTENCIAHISTLAB, CODTIPOINCONSISTENCIA, CODNOVEDAD, NOVEDAD, CODEMPLEADO, FECHAINICIO, FECHAFIN, CODACTOADMVO, FECHAACTOADMVO, NUMACTOADMVO, CODUBICACIONLABORAL, CODDEPENDENCIA, OBSERVACIONESEMPLEADO, CODACCIONSECRETARIA, OBSERVACIONESSECRETARIA, ESTADO, FECHAREPORTE, CODDEPURACIONPROCESO) VALUES (" + (Motor.CrearParam(dcInsertar, "CodInconsistenciaHistLab") + ("," + (Motor.CrearParam(dcInsertar, "CodTipoInconsistencia") + ("," + (Motor.CrearParam(dcInsertar, "CodNovedad") + ("," + (Motor.CrearParam(dcInsertar, "Novedad") + ("," + (Motor.CrearParam(dcInsertar, "CodEmpleado") + ("," + (Motor.CrearParam(dcInsertar, "FechaInicio", System.Data.DbType.Date) + ("," + (Motor.CrearParam(dcInsertar, "FechaFin", System.Data.DbType.Date) + ("," + (Motor.CrearParam(dcInsertar, "CodActoAdmvo") + ("," + (Motor.CrearParam(dcInsertar, "FechaActoAdmvo", System.Data.DbType.Date) + ("," + (Motor.CrearParam(dcInsertar, "NumActoAdmvo") + ("," + (Motor.CrearParam(dcInsertar, "CodUbicacionLaboral") + ("," + (Motor.CrearParam(dcInsertar, "CodDependencia") + ("," + (Motor.CrearParam(dcInsertar, "ObservacionesEmpleado") + ("," + (Motor.CrearParam(dcInsertar, "CodAccionSecretaria") + ("," + (Motor.CrearParam(dcInsertar, "ObservacionesSecretaria") + ("," + (Motor.CrearParam(dcInsertar, "Estado") + ("," + (Motor.CrearParam(dcInsertar, "FechaReporte", System.Data.DbType.Date) + ("," + (Motor.CrearParam(dcInsertar, "CodDepueracionProceso") + ")"))))))))))))))))))))))))))))))))))));
            // The WHERE clause matches on the key, the process and the employee together. A call
            // whose employee does not own the record changes no rows. The key's parameter is named
            // "CodInconsistenciaHistoria", which Actualizar must use.
            dcActualizar.CommandText = ("update InconsistenciaHistLab_TPP set CodTipoInconsistencia = " + (Motor.CrearParam(dcActualizar, "CodTipoInconsistencia") + (",CodNovedad = " + (Motor.CrearParam(dcActualizar, "CodNovedad") + (",Novedad = " + (Motor.CrearParam(dcActualizar, "Novedad") + (",FechaInicio = " + (Motor.CrearParam(dcActualizar, "FechaInicio", System.Data.DbType.Date) + (",FechaFin = " + (Motor.CrearParam(dcActualizar, "FechaFin", System.Data.DbType.Date) + (",CodActoAdmvo = " + (Motor.CrearParam(dcActualizar, "CodActoAdmvo") + (",FechaActoAdmvo = " + (Motor.CrearParam(dcActualizar, "FechaActoAdmvo", System.Data.DbType.Date) + (",NumActoAdmvo = " + (Motor.CrearParam(dcActualizar, "NumActoAdmvo") + (",CodUbicacionLaboral = " + (Motor.CrearParam(dcActualizar, "CodUbicacionLaboral") + (",CodDependencia = " + (Motor.CrearParam(dcActualizar, "CodDependencia") + (",ObservacionesEmpleado = " + (Motor.CrearParam(dcActualizar, "ObservacionesEmpleado") + (" where CodInconsistenciaHistLab = " + (Motor.CrearParam(dcActualizar, "CodInconsistenciaHistoria") + (" and CodDepuracionProceso = " + (Motor.CrearParam(dcActualizar, "CodDepuracionProceso") + " and CodEmpleado = " + Motor.CrearParam(dcActualizar, "CodEmpleado")))))))))))))))))))))))))));
        }

        /// <summary>
        /// When disposing is true, releases the connection and the two commands built in the
        /// constructor. When it is false, nothing is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcInsertar.Dispose();
                dcActualizar.Dispose();
            }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Returns the employee's link rows, joined with name, scheme, dependency, post, scheme
        /// group and area. Rows are kept only when the scheme group name starts with DOCENTES or
        /// ADMINISTRATIVOS (case ignored), TIPOREG is 2 and the employee is active ('S').
        /// </summary>
        public DataSet ConsultarEmpleado(string codEmpleado)
        {
            dcConsultar = Motor.CrearCommand(cnBD);
            // ValidarEsquemaGrupo reads CODESQUEMAGRUPO by position 11 of this column list. Adding
            // or reordering columns before it changes what that method reads.
            string sSql = ("SELECT VD.CODEMPLEADO, EM.NOMBRE1, EM.NOMBRE2, EM.APELLIDO1, EM.APELLIDO2, " +
                                " VD.CODESQUEMA, ES.ESQUEMA, " +
                                " VD.CODDEPENDENCIA, DP.DEPENDENCIA, " +
                                " VD.CODCARGOEMPRESA, CE.CARGOEMPRESA, EGD.CODESQUEMAGRUPO, VD.CODAREA, A.AREA, VD.CODAREAEDUCATIVA, " +
                                " DECODE (VD.CODAREAEDUCATIVA,'','No Definido',(SELECT AE.AREAEDUCATIVA FROM AREAEDUCATIVA_TPP AE " +
                                        " WHERE VD.CODAREAEDUCATIVA = AE.CODAREAEDUCATIVA)) AREAEDUCATIVA " +
                                " FROM VINCULACIONDET_TPP VD, EMPLEADO_TPP EM, ESQUEMA_TCL ES, DEPENDENCIA_TEO DP, CARGOEMPRESA_TPP CE, " +
                                "       ESQUEMAGRUPODET_TCL EGD, ESQUEMAGRUPO_TCL EG, AREA_TPP A" +
                                " WHERE VD.CODEMPLEADO = EM.CODEMPLEADO" +
                                " AND VD.CODESQUEMA = ES.CODESQUEMA" +
                                " AND VD.CODDEPENDENCIA = DP.CODDEPENDENCIA" +
                                " AND VD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA " +
                                " AND ES.CODESQUEMA = EGD.CODESQUEMA " +
                                " AND EGD.CODESQUEMAGRUPO=EG.CODESQUEMAGRUPO " +
                                " AND (UPPER(EG.ESQUEMAGRUPO) LIKE 'DOCENTES%' OR UPPER(EG.ESQUEMAGRUPO) LIKE 'ADMINISTRATIVOS%') " +
                                " AND VD.TIPOREG = 2 " +
                                " AND EM.ACTIVO = 'S' " +
                                " AND VD.CODAREA = A.CODAREA AND VD.CODEMPLEADO = " + Motor.CrearParam(dcConsultar, "CodEmpleado")
                         );
            // The parameter is filled before CommandText is assigned. This works because
            // CrearParam has already added the parameter to the command.
            Motor.ValorParam(dcConsultar, "CodEmpleado", codEmpleado);
            dcConsultar.CommandText = sSql;
            DataSet dt = new DataSet();
            
            daConsultas = Motor.CrearDataAdapter(this.dcConsultar);
            daConsultas.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Classifies the employee by the scheme group code in the first row of ConsultarEmpleado.
        /// Code "1" gives "Administrativo", "2", "3" or "4" give "Docente", and any other code
        /// gives "". If the query finds no rows, Rows[0] throws. If it finds several, only the
        /// first is used.
        /// </summary>
        public string ValidarEsquemaGrupo(string codEmpleado)
        {
            DataSet dt = this.ConsultarEmpleado(codEmpleado);
            DataRow dr = dt.Tables[0].Rows[0];
            string sEsquemaGrupo = dr.ItemArray.GetValue(11).ToString();
            switch (sEsquemaGrupo)
            {
                case "1":
                    return "Administrativo";
                case "2":
                    return "Docente";
                case "3":
                    return "Docente";
                case "4":
                    return "Docente";
                default:
                    return  "";
            }

        }

        /// <summary>
        /// Returns EMAIL_M for the employee in the given process and dependency. The value from
        /// Motor.LeerEscalar is turned into a string, so the result depends on what that call gives
        /// when no row matches.
        /// </summary>
        public string ConsultarEmailEmpleado(string CodDepuracionProceso, string CodEmpleado, string CodDependencia)
        {
            dcConsultar = Motor.CrearCommand(cnBD);
            string sSql = ("select EMAIL_M from DEPURACIONEMPLEADO_TPP where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsultar, "CodDepuracionProceso") + " and CODDEPENDENCIA=" + Motor.CrearParam(dcConsultar, "CodDependencia") + " and CodEmpleado = " + Motor.CrearParam(dcConsultar, "CodEmpleado"));
            Motor.ValorParam(dcConsultar, "CodDepuracionProceso", CodDepuracionProceso);
            Motor.ValorParam(dcConsultar, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcConsultar, "CodEmpleado", CodEmpleado);
            dcConsultar.CommandText = sSql;

            string sEmail = Motor.LeerEscalar(dcConsultar, 0).ToString();
            return sEmail;
        }

        /// <summary>
        /// Returns all view rows for the employee in the given process, sorted by inconsistency
        /// code so callers get a stable order.
        /// </summary>
        public DataSet ConsultarInconsistenciasEmpleado(string CodEmpleado, string CodProcesoActivo)
        {
            dcConsultar = Motor.CrearCommand(cnBD);
            string sSql = "select * from validacionhistorialaboral_vpp where CODEMPLEADO = " + Motor.CrearParam(dcConsultar, "CodEmpleado") + " and CodDepuracionProceso = " + Motor.CrearParam(dcConsultar, "CodProceso") + " order by CodInconsistenciahistoria";
            Motor.ValorParam(dcConsultar, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcConsultar, "CodProceso", CodProcesoActivo);
            dcConsultar.CommandText = sSql;
            DataSet dt = new DataSet();

            daConsultas = Motor.CrearDataAdapter(this.dcConsultar);
            daConsultas.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Returns the view rows for one inconsistency, and only when it belongs to the given
        /// employee.
        /// </summary>
        public DataSet ConsultarInconsistenciasPorEmpleado(string CodInconsistencia, string CodEmpleado)
        {
            dcConsultar = Motor.CrearCommand(cnBD);
            string sSql = "select * from validacionhistorialaboral_vpp where CodInconsistenciaHistoria = " + Motor.CrearParam(dcConsultar, "CodInconsistenciaHistoria") + " and CodEmpleado = " + Motor.CrearParam(dcConsultar, "CodEmpleado");
            Motor.ValorParam(dcConsultar, "CodInconsistenciaHistoria", CodInconsistencia);
            Motor.ValorParam(dcConsultar, "CodEmpleado", CodEmpleado);
            dcConsultar.CommandText = sSql;
            DataSet dt = new DataSet();

            daConsultas = Motor.CrearDataAdapter(this.dcConsultar);
            daConsultas.Fill(dt);
            return dt;
        }

        /// <summary>
        /// Reads the opciones value of an inconsistency type and parses it as an int. int.Parse
        /// throws if the text is not an integer. The using block disposes the command held in
        /// dcConsultar. The other query methods are not affected, because each one builds a new
        /// command first.
        /// </summary>
        public int ConsultarOpciones(string CodTipoInconsistencia)
        {
            string sSql;
            using(this.dcConsultar = Motor.CrearCommand(cnBD))
            {
                sSql = ("Select opciones from TipoInconsistencia_tpp where CodTipoInconsistencia =" + Motor.CrearParam(this.dcConsultar, "CodTipoInconsistencia"));
                Motor.ValorParam(dcConsultar, "CodTipoInconsistencia", CodTipoInconsistencia);
                this.dcConsultar.CommandText = sSql;
                return int.Parse(Motor.LeerEscalar(this.dcConsultar, 127).ToString());
            }
        }

        /// <summary>
        /// Inserts one inconsistency record, then writes an "I" audit entry. Sentinels become
        /// database NULL: "%" for the date and text fields, 0 for the decimal codes, and "0" for
        /// CODDEPENDENCIA. Estado, FechaReporte and the process code are always stored as given.
        /// </summary>
        public void Insertar(decimal CODINCONSISTENCIAHISTORIA, decimal CODTIPOINCONSISTENCIA, decimal CODNOVEDAD, string NOVEDAD, decimal CODEMPLEADO, string FECHAINICIO, string FECHAFIN, decimal CODACTOADMVO, string FECHAACTOADMVO, string NUMACTOADMVO, decimal CODUBICACIONLABORAL, string CODDEPENDENCIA, string OBSERVACIONESEMPLEADO, decimal CODACCIONSECRETARIA, string OBSERVACIONESSECRETARIA, decimal ESTADO, string FECHAREPORTE, string CODDEPURACIONPROCESO)
        {
            // The audit text is built from the raw arguments before the sentinels are mapped, so
            // it shows "%" or 0 where the row stores NULL.
            string sPistaAud = "CODINCONSISTENCIAHISTORIA = " + CODINCONSISTENCIAHISTORIA.ToString() + ",CODTIPOINCONSISTENCIA = " + CODTIPOINCONSISTENCIA.ToString() + ",CODNOVEDAD = " + CODNOVEDAD.ToString() + ",NOVEDAD = " + NOVEDAD + ",CODEMPLEADO = " + CODEMPLEADO.ToString() + ",FECHAINICIO = " + FECHAINICIO + ",FECHAFIN = " + FECHAFIN + ",CODACTOADMVO = " + CODACTOADMVO.ToString() + ",FECHAACTOADMVO = " + FECHAACTOADMVO + ",NUMACTOADMVO = " + NUMACTOADMVO + ",CODUBICACIONLABORAL = " + CODUBICACIONLABORAL.ToString() + ",CODDEPENDENCIA = " + CODDEPENDENCIA + ",OBSERVACIONESEMPLEADO = " + OBSERVACIONESEMPLEADO + ",CODACCIONSECRETARIA = " + CODACCIONSECRETARIA.ToString() + ",OBSERVACIONESSECRETARIA = " + OBSERVACIONESSECRETARIA + ",ESTADO = " + ESTADO.ToString() + ",FECHAREPORTE = " + FECHAREPORTE + ",CODDEPURACIONPROCESO =" +CODDEPURACIONPROCESO;

            Motor.ValorParam(dcInsertar, "CodInconsistenciaHistLab", CODINCONSISTENCIAHISTORIA);
            Motor.ValorParam(dcInsertar, "CodTipoInconsistencia", CODTIPOINCONSISTENCIA);
            Motor.ValorParam(dcInsertar, "CodNovedad", CODNOVEDAD);
            Motor.ValorParam(dcInsertar, "Novedad", NOVEDAD);
            Motor.ValorParam(dcInsertar, "CodEmpleado", CODEMPLEADO);

            // For example FECHAINICIO "%" stores NULL, while "01/02/2020" is passed on as text for
            // the Date-typed parameter.
            if (FECHAINICIO == "%") Motor.ValorParam(dcInsertar, "FechaInicio", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "FechaInicio", FECHAINICIO);

            if (FECHAFIN == "%") Motor.ValorParam(dcInsertar, "FechaFin", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "FechaFin", FECHAFIN);

            if (CODACTOADMVO == 0) Motor.ValorParam(dcInsertar, "CodActoAdmvo", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "CodActoAdmvo", CODACTOADMVO);

            if (FECHAACTOADMVO == "%") Motor.ValorParam(dcInsertar, "FechaActoAdmvo", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "FechaActoAdmvo", FECHAACTOADMVO);

            if (NUMACTOADMVO == "%") Motor.ValorParam(dcInsertar, "NumActoAdmvo", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "NumActoAdmvo", NUMACTOADMVO);

            if (CODUBICACIONLABORAL == 0) Motor.ValorParam(dcInsertar, "CodUbicacionLaboral", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "CodUbicacionLaboral", CODUBICACIONLABORAL);

            if (CODDEPENDENCIA == "0") Motor.ValorParam(dcInsertar, "CodDependencia", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "CodDependencia", CODDEPENDENCIA);

            if (OBSERVACIONESEMPLEADO == "%") Motor.ValorParam(dcInsertar, "ObservacionesEmpleado", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "ObservacionesEmpleado", OBSERVACIONESEMPLEADO);

            if (CODACCIONSECRETARIA == 0) Motor.ValorParam(dcInsertar, "CodAccionSecretaria", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "CodAccionSecretaria", CODACCIONSECRETARIA);

            if (OBSERVACIONESSECRETARIA == "%") Motor.ValorParam(dcInsertar, "ObservacionesSecretaria", DBNull.Value);
            else Motor.ValorParam(dcInsertar, "ObservacionesSecretaria", OBSERVACIONESSECRETARIA);

            Motor.ValorParam(dcInsertar, "Estado", ESTADO);
            Motor.ValorParam(dcInsertar, "FechaReporte", FECHAREPORTE);
            Motor.ValorParam(dcInsertar, "CodDepueracionProceso", CODDEPURACIONPROCESO);

            // The audit entry is written only after the insert returns. If the insert throws,
            // nothing is audited. Motor.Certificado.Usuario must parse as a decimal, or the audit
            // step throws after the row has already been written.
            Motor.EjecutarNoQuery(dcInsertar);

            Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "VALIDACIONINFORMACION", "I", sPistaAud);
        }

        /// <summary>
        /// Rewrites the editable fields of one record, using the same sentinel-to-NULL rules as
        /// Insertar. It does not change Estado, the secretary fields or the report date. The record
        /// is found by key, process and employee, and a "U" audit entry follows.
        /// </summary>
        public void Actualizar(decimal CODINCONSISTENCIAHISTORIA, decimal CODTIPOINCONSISTENCIA, decimal CODNOVEDAD, string NOVEDAD, decimal CODEMPLEADO, string FECHAINICIO, string FECHAFIN, decimal CODACTOADMVO, string FECHAACTOADMVO, string NUMACTOADMVO, decimal CODUBICACIONLABORAL, string CODDEPENDENCIA, string OBSERVACIONESEMPLEADO, string CODDEPURACIONPROCESO)
        {
            string sPistaAud = "CODINCONSISTENCIAHISTORIA = " + CODINCONSISTENCIAHISTORIA.ToString() + ",CODTIPOINCONSISTENCIA = " + CODTIPOINCONSISTENCIA.ToString() + ",CODNOVEDAD = " + CODNOVEDAD.ToString() + ",NOVEDAD = " + NOVEDAD + ",CODEMPLEADO = " + CODEMPLEADO.ToString() + ",FECHAINICIO = " + FECHAINICIO + ",FECHAFIN = " + FECHAFIN + ",CODACTOADMVO = " + CODACTOADMVO.ToString() + ",FECHAACTOADMVO = " + FECHAACTOADMVO + ",NUMACTOADMVO = " + NUMACTOADMVO + ",CODUBICACIONLABORAL = " + CODUBICACIONLABORAL.ToString() + ",CODDEPENDENCIA = " + CODDEPENDENCIA + ",OBSERVACIONESEMPLEADO = " + OBSERVACIONESEMPLEADO + ",CODDEPURACIONPROCESO =" + CODDEPURACIONPROCESO;
            
            Motor.ValorParam(dcActualizar, "CodTipoInconsistencia", CODTIPOINCONSISTENCIA);
            Motor.ValorParam(dcActualizar, "CodNovedad", CODNOVEDAD);
            Motor.ValorParam(dcActualizar, "Novedad", NOVEDAD);

            if (FECHAINICIO == "%") Motor.ValorParam(dcActualizar, "FechaInicio", DBNull.Value);
            else Motor.ValorParam(dcActualizar, "FechaInicio", FECHAINICIO);

            if (FECHAFIN == "%") Motor.ValorParam(dcActualizar, "FechaFin", DBNull.Value);
            else Motor.ValorParam(dcActualizar, "FechaFin", FECHAFIN);

            if (CODACTOADMVO == 0) Motor.ValorParam(dcActualizar, "CodActoAdmvo", DBNull.Value);
            else Motor.ValorParam(dcActualizar, "CodActoAdmvo", CODACTOADMVO);

            if (FECHAACTOADMVO == "%") Motor.ValorParam(dcActualizar, "FechaActoAdmvo", DBNull.Value);
            else Motor.ValorParam(dcActualizar, "FechaActoAdmvo", FECHAACTOADMVO);

            if (NUMACTOADMVO == "%") Motor.ValorParam(dcActualizar, "NumActoAdmvo", DBNull.Value);
            else Motor.ValorParam(dcActualizar, "NumActoAdmvo", NUMACTOADMVO);

            if (CODUBICACIONLABORAL == 0) Motor.ValorParam(dcActualizar, "CodUbicacionLaboral", DBNull.Value);
            else Motor.ValorParam(dcActualizar, "CodUbicacionLaboral", CODUBICACIONLABORAL);

            if (CODDEPENDENCIA == "0") Motor.ValorParam(dcActualizar, "CodDependencia", DBNull.Value);
            else Motor.ValorParam(dcActualizar, "CodDependencia", CODDEPENDENCIA);

            if (OBSERVACIONESEMPLEADO == "%") Motor.ValorParam(dcActualizar, "ObservacionesEmpleado", DBNull.Value);
            else Motor.ValorParam(dcActualizar, "ObservacionesEmpleado", OBSERVACIONESEMPLEADO);

            // The key, process and employee fill the WHERE parameters. Every named parameter must
            // be set on each call, because values left from an earlier call would otherwise be
            // reused.
            Motor.ValorParam(dcActualizar, "CodInconsistenciaHistoria", CODINCONSISTENCIAHISTORIA);
            Motor.ValorParam(dcActualizar, "CodDepuracionProceso", CODDEPURACIONPROCESO);
            Motor.ValorParam(dcActualizar, "CodEmpleado", CODEMPLEADO);

            Motor.EjecutarNoQuery(dcActualizar);

            Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "VALIDACIONINFORMACION", "U", sPistaAud);
        }

        /// <summary>
        /// Sets the state of one record chosen by key alone, whatever its employee or process. It
        /// uses its own command, freed by the using block, so it does not touch the shared
        /// commands.
        /// </summary>
        public void ActualizarEstado(decimal CODINCONSISTENCIA, decimal ESTADO)
        {
            string sPistaAud = "CodInconsistencia = " + CODINCONSISTENCIA.ToString() + " ,Estado = " + ESTADO.ToString();
            using (IDbCommand dcEstado = Motor.CrearCommand(cnBD))
            {
                dcEstado.CommandText = "Update InconsistenciaHistLab_TPP set Estado = " + Motor.CrearParam(dcEstado, "Estado") + " Where CodInconsistenciaHistLab = " + Motor.CrearParam(dcEstado, "CodInconsistencia");
                Motor.ValorParam(dcEstado, "Estado", ESTADO);
                Motor.ValorParam(dcEstado, "CodInconsistencia", CODINCONSISTENCIA);

                Motor.EjecutarNoQuery(dcEstado);
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "VALIDACIONINFORMACION", "U", sPistaAud);    
            }
            
        }

        /// <summary>
        /// Sets the same state on every record of the employee in the given process. This can be
        /// zero rows, or many.
        /// </summary>
        public void ActualizarEstado(string CodEmpleado, string CodDepuracionProceso, string Estado)
        {
            string sPistaAud = "CodEmpleado = " + CodEmpleado + " ,CodDepuracionProceso = " + CodDepuracionProceso + " ,Estado = " + Estado;
            using (IDbCommand dcEstado = Motor.CrearCommand(cnBD))
            {
                dcEstado.CommandText = "Update InconsistenciaHistLab_TPP set Estado = " + Motor.CrearParam(dcEstado, "Estado") + " Where CodEmpleado = " + Motor.CrearParam(dcEstado, "CodEmpleado") + " and CodDepuracionProceso = " + Motor.CrearParam(dcEstado, "CodDepuracionProceso");
                Motor.ValorParam(dcEstado, "Estado", Estado);
                Motor.ValorParam(dcEstado, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcEstado, "CodDepuracionProceso", CodDepuracionProceso);

                Motor.EjecutarNoQuery(dcEstado);
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "VALIDACIONINFORMACION", "U", sPistaAud);
            }

        }

        #endregion

        #region Correo

        /// <summary>
        /// Looks up the active mail setting for an object, object detail and action pair. If one is
        /// found, it copies its role and template code into RolCorreo and Plantilla and returns
        /// true. Otherwise it returns false and leaves both properties as they were.
        /// </summary>
        public bool CorreoPorPista(string Objeto, string ObjetoDet, string Accion)
        {
            bool bExisteConf = false;
            dcConsultar = Motor.CrearCommand(cnBD);
            dcConsultar.CommandText = "Select Rol,CodCorreoPlantilla from CorreoPorPistaAuditoria_TH where Objeto=" + Motor.CrearParam(dcConsultar, "Objeto") + " and ObjetoDet=" + Motor.CrearParam(dcConsultar, "ObjetoDet") + " and Accion=" + Motor.CrearParam(dcConsultar, "Accion") + " And Activa='S'";
            Motor.ValorParam(dcConsultar, "Objeto", Objeto);
            Motor.ValorParam(dcConsultar, "ObjetoDet", ObjetoDet);
            Motor.ValorParam(dcConsultar, "Accion", Accion);
            // The reader needs an open connection, so it is opened here and closed in the finally
            // block even if reading throws.
            cnBD.Open();
            try
            {
                using (IDataReader dr = Motor.CrearDataReader(dcConsultar))
                {
                    // Only the first matching row is read. If several active settings match, the
                    // rest are ignored.
                    if (dr.Read())
                    {
                        RolCorreo = dr["Rol"].ToString();
                        Plantilla = dr["CodCorreoPlantilla"].ToString();
                        bExisteConf = true;
                    }
                    dr.Close();
                }
            }
            finally
            {
                cnBD.Close();
            }
            return bExisteConf;
        }



        #endregion
    }
}
