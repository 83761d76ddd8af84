/*
 * Reads and writes course enrollment rows in CursoInscripcion_TBS through the Motor engine, and
 * answers the lookups that enrollment needs. The constructor prepares one parameterized insert,
 * update, delete and select command on a shared connection. Insertar, Actualizar, Borrar and
 * Seleccionar only fill those parameters, check a permission, run the command and write an audit
 * trail entry. Seleccionar must run before DataSource is read, and CargarFiltro before
 * DataSourceFiltro. The other methods run single scalar queries for validation, row numbering and
 * name lookup, and CargarGrid returns a filtered command without running it; a subclass of LsSel
 * bound to the course table closes the file.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// Holds prepared commands as instance state, so one instance serves repeated calls and is
    /// released through Dispose.
    /// </summary>
    public class InscripcionCursoCapacitacionBD : BaseBD
    {
        /// <summary>
        /// Receives rows loaded by Seleccionar; DataSource reads its
        /// InscripcionCursoCapacitacion_TBS table.
        /// </summary>
        InscripcionCursoCapacitacionDs dsInscripcionCursoCapacitacion;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so parameter values set on dcSel in Seleccionar are the ones the fill uses.
        /// </summary>
        IDbDataAdapter daDatos;
        /// <summary>
        /// The filter command, adapter and dataset are rebuilt on every CargarFiltro call rather
        /// than in the constructor.
        /// </summary>
        IDbCommand dcSelFiltro;
        IDbDataAdapter daFiltro;
        InscripcionCursoCapacitacionFltDs dsFiltro;

        /// <summary>
        /// Bit mask tested against a state's Opciones value; the leading zeros are not octal in C#,
        /// so the value is 1.
        /// </summary>
        const int INSCRIBE = 0001;
        /// <summary>
        /// All four commands share cnBD, and each SQL text is built from the placeholder that
        /// Motor.CrearParam returns, so the parameter names here must match those used later with
        /// ValorParam.
        /// </summary>
        public InscripcionCursoCapacitacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsInscripcionCursoCapacitacion = new InscripcionCursoCapacitacionDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcIns.CommandText = "Insert into CursoInscripcion_TBS(CodCursoCapacitacion,Fila,CodEmpleado,TipoDocumento,NumDocumento,Participante,Relacion,FechaInscripcion,CodResultado,Costo,Obs) values(" + Motor.CrearParam(dcIns, "CodCursoCapacitacion") + "," +
                      Motor.CrearParam(dcIns, "Fila") + "," + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "TipoDocumento") + "," + Motor.CrearParam(dcIns, "NumDocumento") + "," +
                      Motor.CrearParam(dcIns, "Participante") + "," + Motor.CrearParam(dcIns, "Relacion") + "," + Motor.CrearParam(dcIns, "FechaInscripcion", DbType.Date) + "," + Motor.CrearParam(dcIns, "CodResultado") + "," +
                      Motor.CrearParam(dcIns, "Costo") + "," + Motor.CrearParam(dcIns, "Obs") + ")";

            // Update and delete locate a row by the pair CodCursoCapacitacion and Fila, so neither
            // key column can be changed through Actualizar.
            dcUpd.CommandText = "Update CursoInscripcion_TBS set CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + ",TipoDocumento=" + Motor.CrearParam(dcUpd, "TipoDocumento") + ",NumDocumento=" + Motor.CrearParam(dcUpd, "NumDocumento") +
                       ",Participante=" + Motor.CrearParam(dcUpd, "Participante") + ",Relacion=" + Motor.CrearParam(dcUpd, "Relacion") + ",FechaInscripcion=" + Motor.CrearParam(dcUpd, "FechaInscripcion", DbType.Date) +
                       ",CodResultado=" + Motor.CrearParam(dcUpd, "CodResultado") + ",Costo=" + Motor.CrearParam(dcUpd, "Costo") + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + " where CodCursoCapacitacion=" + Motor.CrearParam(dcUpd, "CodCursoCapacitacion") + " And Fila=" + Motor.CrearParam(dcUpd, "Fila") + "";

            dcDel.CommandText = "Delete from CursoInscripcion_TBS  where CodCursoCapacitacion=" + Motor.CrearParam(dcDel, "CodCursoCapacitacion") + " And Fila=" + Motor.CrearParam(dcDel, "Fila") + "";

            dcSel.CommandText = "Select CodCursoCapacitacion,Fila,CodEmpleado,TipoDocumento,NumDocumento,Participante,Relacion,FechaInscripcion,CodResultado,Costo,Obs from CursoInscripcion_TBS  where CodCursoCapacitacion=" + Motor.CrearParam(dcSel, "CodCursoCapacitacion") +
                           " And Fila=" + Motor.CrearParam(dcSel, "Fila") + "";

        }
        /// <summary>
        /// With disposing true, it releases the connection, the dataset and the four commands; the
        /// fields are set to null in either case before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsInscripcionCursoCapacitacion.Dispose();

                dcIns.Dispose(); dcUpd.Dispose(); dcDel.Dispose(); dcSel.Dispose();
            }
            cnBD = null;
            dsInscripcionCursoCapacitacion = null;

            dcIns = null; dcUpd = null; dcDel = null; dcSel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the audit text first: a null string argument or a null Obs throws inside
        /// ToString, so nothing reaches the database.
        /// </summary>
        public void Insertar(decimal CodCursoCapacitacion, decimal Fila, decimal CodEmpleado, decimal TipoDocumento, string NumDocumento, string Participante, string Relacion, DateTime FechaInscripcion, string CodResultado, decimal Costo, Object Obs)
        {
            string sAuditoria = " CodCursoCapacitacion=" + CodCursoCapacitacion.ToString() +
                         " Fila=" + Fila.ToString() +
                         " CodEmpleado=" + CodEmpleado.ToString() +
                         " TipoDocumento=" + TipoDocumento.ToString() +
                         " NumDocumento=" + NumDocumento.ToString() +
                         " Participante=" + Participante.ToString() +
                         " Relacion=" + Relacion.ToString() +
                         " FechaInscripcion=" + FechaInscripcion.ToString() +
                         " CodResultado=" + CodResultado.ToString() +
                         " Costo=" + Costo.ToString() +
                         " Obs=" + Obs.ToString() +
                         "";
            // The insert runs only after the "I" permission call, and the trail entry is written
            // only after EjecutarNoQuery returns.
            Motor.Seguridad.Permiso("CursoInscripcion", "I");
            Motor.ValorParam(dcIns, "CodCursoCapacitacion", CodCursoCapacitacion);
            Motor.ValorParam(dcIns, "Fila", Fila);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "TipoDocumento", TipoDocumento);
            Motor.ValorParam(dcIns, "NumDocumento", NumDocumento);
            Motor.ValorParam(dcIns, "Participante", Participante);
            Motor.ValorParam(dcIns, "Relacion", Relacion);
            Motor.ValorParam(dcIns, "FechaInscripcion", FechaInscripcion);
            Motor.ValorParam(dcIns, "CodResultado", CodResultado);
            Motor.ValorParam(dcIns, "Costo", Costo);
            Motor.ValorParam(dcIns, "Obs", Obs);

            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("BS", "InscripcionCursoCapacitacion", "I", sAuditoria);
        }
        /// <summary>
        /// Same steps as Insertar, but CodCursoCapacitacion and Fila only pick the row to change;
        /// every other column is overwritten with the values passed.
        /// </summary>
        public void Actualizar(decimal CodCursoCapacitacion, decimal Fila, decimal CodEmpleado, decimal TipoDocumento, string NumDocumento, string Participante, string Relacion, DateTime FechaInscripcion, string CodResultado, decimal Costo, Object Obs)
        {
            string sAuditoria = " CodCursoCapacitacion=" + CodCursoCapacitacion.ToString() +
                         " Fila=" + Fila.ToString() +
                         " CodEmpleado=" + CodEmpleado.ToString() +
                         " TipoDocumento=" + TipoDocumento.ToString() +
                         " NumDocumento=" + NumDocumento.ToString() +
                         " Participante=" + Participante.ToString() +
                         " Relacion=" + Relacion.ToString() +
                         " FechaInscripcion=" + FechaInscripcion.ToString() +
                         " CodResultado=" + CodResultado.ToString() +
                         " Costo=" + Costo.ToString() +
                         " Obs=" + Obs.ToString() +
                         "";
            Motor.Seguridad.Permiso("CursoInscripcion", "U");
            Motor.ValorParam(dcUpd, "CodCursoCapacitacion", CodCursoCapacitacion);
            Motor.ValorParam(dcUpd, "Fila", Fila);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "TipoDocumento", TipoDocumento);
            Motor.ValorParam(dcUpd, "NumDocumento", NumDocumento);
            Motor.ValorParam(dcUpd, "Participante", Participante);
            Motor.ValorParam(dcUpd, "Relacion", Relacion);
            Motor.ValorParam(dcUpd, "FechaInscripcion", FechaInscripcion);
            Motor.ValorParam(dcUpd, "CodResultado", CodResultado);
            Motor.ValorParam(dcUpd, "Costo", Costo);
            Motor.ValorParam(dcUpd, "Obs", Obs);

            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("BS", "InscripcionCursoCapacitacion", "U", sAuditoria);
        }
        /// <summary>
        /// Sets the key on dcSel and loads the matching row into the shared dataset through
        /// daDatos; read the result with DataSource afterwards.
        /// </summary>
        public void Seleccionar(decimal CodCursoCapacitacion, decimal Fila)
        {
            string sAuditoria = " CodCursoCapacitacion=" + CodCursoCapacitacion.ToString() +
                         " Fila=" + Fila.ToString() +
                         "";
            Motor.Seguridad.Permiso("CursoInscripcion", "S");
            Motor.ValorParam(dcSel, "CodCursoCapacitacion", CodCursoCapacitacion);
            Motor.ValorParam(dcSel, "Fila", Fila);

            Motor.CargarDatos(dsInscripcionCursoCapacitacion, daDatos, "InscripcionCursoCapacitacion_TBS");
            Motor.Auditoria.Pista("BS", "InscripcionCursoCapacitacion", "S", sAuditoria);
        }
        /// <summary>
        /// Deletes the row with this course and Fila after the "D" permission call; the trail
        /// records only the two key values.
        /// </summary>
        public void Borrar(decimal CodCursoCapacitacion, decimal Fila)
        {
            string sAuditoria = " CodCursoCapacitacion=" + CodCursoCapacitacion.ToString() +
                         " Fila=" + Fila.ToString() +
                         "";
            Motor.Seguridad.Permiso("CursoInscripcion", "D");
            Motor.ValorParam(dcDel, "CodCursoCapacitacion", CodCursoCapacitacion);
            Motor.ValorParam(dcDel, "Fila", Fila);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("BS", "InscripcionCursoCapacitacion", "D", sAuditoria);
        }
        /// <summary>
        /// Returns the table by name, so reading it before Seleccionar has filled the dataset may
        /// give no table.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return dsInscripcionCursoCapacitacion.Tables["InscripcionCursoCapacitacion_TBS"];
            }
        }
        /// <summary>
        /// Returns the CursoCapacitacion column of the course with this code, cast to string from
        /// the scalar Motor.LeerEscalar returns.
        /// </summary>
        public string ValidaCursoCapacitacion(decimal CodCursoCapacitacion)
        {
            string sSql;
            string sSqlSel = "";
            sSql = "Select CursoCapacitacion from CursoCapacitacion_TBS where CodCursoCapacitacion=" + CodCursoCapacitacion.ToString() + "";
            sSqlSel = (string)(Motor.LeerEscalar(sSql, ""));
            return sSqlSel;
        }
        /// <summary>
        /// Joins enrollments with employees, courses and course states, and adds one AND condition
        /// for each argument that is not an empty string. For example, CodCursoCapacitacion "12"
        /// with the others empty adds only "And CI.CodCursoCapacitacion=" plus a parameter holding
        /// Motor.Sql.Numero("12").
        /// </summary>
        public void CargarFiltro(string CodCursoCapacitacion, string NumDocumento, string Participante, string CodEmpleado, string Relacion, string FechaInscripcion, string CodResultado)
        {
            string sSql;
            string sSqlWhere = "";
            dcSelFiltro = Motor.CrearCommand(cnBD);

            sSql = "Select CI.CodCursoCapacitacion,CI.Fila, CI.NumDocumento, CI.Participante, E.Empleado, CC.CursoCapacitacion, CI.FechaInscripcion, ES.Opciones "
                 + "From CursoInscripcion_TBS CI, Empleado_VIPP E, CursoCapacitacion_TBS CC, Estado_TBS ES " +
                   " Where CI.CodEmpleado = E.CodEmpleado " +
                   " and CI.CodCursoCapacitacion = CC.CodCursoCapacitacion and CC.CodEstado=ES.CodEstado";

            if (CodCursoCapacitacion != "") sSqlWhere = sSqlWhere + " And CI.CodCursoCapacitacion=" + Motor.CrearParam(dcSelFiltro, "CodCursoCapacitacion", Motor.Sql.Numero(CodCursoCapacitacion)) + "";
            if (NumDocumento != "") sSqlWhere = sSqlWhere + " And CI.NumDocumento=" + Motor.CrearParam(dcSelFiltro, "NumDocumento", Motor.Sql.Numero(NumDocumento)) + "";
            // The participant name goes through DividirParaLike, which returns a whole condition
            // tied to dcSelFiltro instead of a single parameter placeholder.
            if (Participante != "") sSqlWhere = sSqlWhere + " And " + Motor.Sql.DividirParaLike(Participante, "Participante", dcSelFiltro) + "";
            if (CodEmpleado != "") sSqlWhere = sSqlWhere + " And CI.CodEmpleado=" + Motor.CrearParam(dcSelFiltro, "CodEmpleado", Motor.Sql.Numero(CodEmpleado)) + "";
            if (Relacion != "") sSqlWhere = sSqlWhere + " And CI.Relacion=" + Motor.CrearParam(dcSelFiltro, "Relacion", Relacion) + "";
            if (FechaInscripcion != "") sSqlWhere = sSqlWhere + " And CI.FechaInscripcion=" + Motor.CrearParam(dcSelFiltro, "FechaInscripcion", Fecha.ParseFecha(FechaInscripcion)) + "";
            if (CodResultado != "") sSqlWhere = sSqlWhere + " And CI.CodResultado=" + Motor.CrearParam(dcSelFiltro, "CodResultado", CodResultado) + "";

            // The adapter is created before CommandText is set; this works because it holds the
            // same command object, which receives its text on the next line.
            dsFiltro = new InscripcionCursoCapacitacionFltDs(); daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = sSql + sSqlWhere + " Order By CI.CodCursoCapacitacion,CI.FechaInscripcion";

            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();

        }
        /// <summary>
        /// Uses IsNullOrWhiteSpace, so blank or null filters are skipped here, whereas CargarFiltro
        /// compares only with "". Each filter appends " AND ..." to the new command's text, and the
        /// command comes back unexecuted for the caller to complete and run.
        /// </summary>
        public IDbCommand CargarGrid(string CodCursoCapacitacion, string NumDocumento, string Participante, string CodEmpleado, string Relacion, string FechaInscripcion, string CodResultado)
        {
            var dcSel = Motor.CrearCommand(cnBD);
            {
                if (!string.IsNullOrWhiteSpace(CodCursoCapacitacion)) dcSel.CommandText += " AND CODCURSOCAPACITACION = " + Motor.CrearParam(dcSel, "CODCURSOCAPACITACION", Motor.Sql.Numero(CodCursoCapacitacion));
                if (!string.IsNullOrWhiteSpace(NumDocumento)) dcSel.CommandText += " AND NUMDOCUMENTO = " + Motor.CrearParam(dcSel, "NUMDOCUMENTO", Motor.Sql.Numero(NumDocumento));
                if (!string.IsNullOrWhiteSpace(Participante)) dcSel.CommandText += " AND " + Motor.Sql.DividirParaLike(Participante, "PARTICIPANTE", dcSel);
                if (!string.IsNullOrWhiteSpace(CodEmpleado)) dcSel.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", Motor.Sql.Numero(CodEmpleado));
                if (!string.IsNullOrWhiteSpace(Relacion)) dcSel.CommandText += " AND RELACION = " + Motor.CrearParam(dcSel, "RELACION", Relacion);
                // An inscription date that Validar.EsFecha rejects is dropped without an error, so
                // the query runs without a date condition.
                if (!string.IsNullOrWhiteSpace(FechaInscripcion) && Validar.EsFecha(FechaInscripcion.ToString())) dcSel.CommandText += " And FechaInscripcion=" + Motor.CrearParam(dcSel, "FechaInscripcion", Fecha.ParseFecha(FechaInscripcion));
                if (!string.IsNullOrWhiteSpace(CodResultado)) dcSel.CommandText += " AND CODRESULTADO = " + Motor.CrearParam(dcSel, "CODRESULTADO", CodResultado);
                return dcSel;
            }
        }
        /// <summary>
        /// Returns true when the course has no enrollment with this document number, meaning the
        /// participant may still be enrolled; a count of 1 or more gives false.
        /// </summary>
        public bool ControlInscrito(string CodCursoCapacitacion, string NumDocParticipante)
        {
            string sSql = "Select count(*)Participantes from CursoInscripcion_TBS Where CodCursoCapacitacion = " + Motor.Sql.Numero(CodCursoCapacitacion)
                            + " And NumDocumento=" + Motor.Sql.Numero(NumDocParticipante);
            decimal dCantRegistros = decimal.Parse(Motor.LeerEscalar(sSql, 0).ToString());
            if (dCantRegistros == 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Counts whether the course is in state 'F'. If it is not, the result is true. If it is,
        /// the result is true only when the configuration value read first equals "S". For example,
        /// a course in 'F' with configuration "F" gives false.
        /// </summary>
        public bool ControlEstadoCur(string CodCursoCapacitacion)
        {
            string sSql;
            long nCantRegistros;
            string sConfigNuevo = Motor.LeerConfiguracion(6165, "F");

            sSql = @"SELECT COUNT(1) 
                        FROM CURSOCAPACITACION_TBS CUR
                        WHERE CUR.CODCURSOCAPACITACION = " + Motor.Sql.Numero(CodCursoCapacitacion) + @"AND 
                        CUR.CODESTADO IN ('F')";

            nCantRegistros = long.Parse(Motor.LeerEscalar(sSql, 0).ToString());
            if (nCantRegistros > 0)
            {
                if (sConfigNuevo.Equals("S"))
                    return true;
                else
                    return false;

            }
            else
                return true;
        }

        /// <summary>
        /// Reads the Opciones value of the course's state and tests its lowest bit. For example,
        /// Opciones 5 gives 5 &amp; 1 = 1, so true, and 4 gives 0, so false.
        /// </summary>
        public bool ControlInscribe(decimal CodCursoCapacitacion)
        {
            string sSql = "select ES.Opciones from CursoCapacitacion_TBS CC, Estado_TBS ES where CC.CodEstado=ES.CodEstado and CodCursoCapacitacion=" + CodCursoCapacitacion + "";
            int dCodOpcion = int.Parse((Motor.LeerEscalar(sSql, 0).ToString()));
            if ((dCodOpcion & INSCRIBE) == INSCRIBE)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Looks up CodTipoDocumento in Empleado_TPP, using the given document number as
        /// CodEmpleado, and parses the scalar as a decimal.
        /// </summary>
        public decimal TipoDocParticipante(string NumDocParticipante)
        {
            string sSql = "Select CodTipoDocumento from Empleado_TPP Where CodEmpleado = " + Motor.Sql.Numero(NumDocParticipante) + "";
            decimal dCodTipoDoc = decimal.Parse(Motor.LeerEscalar(sSql, 0).ToString());
            return dCodTipoDoc;
        }

        /// <summary>
        /// Takes the employee name from Empleado_VIPP by the same CodEmpleado match.
        /// </summary>
        public string NombreParticipante(string NumDocParticipante)
        {
            string sSql = "Select Empleado from Empleado_VIPP Where CodEmpleado = " + Motor.Sql.Numero(NumDocParticipante) + "";
            string sNombreParticipante = Motor.LeerEscalar(sSql, 0).ToString();

            // Names longer than 40 characters are cut to their first 40, so a 55-character name
            // loses its last 15.
            if (sNombreParticipante.Length > 40) return sNombreParticipante.Substring(0, 40);

            return sNombreParticipante;
        }
        /// <summary>
        /// Reads the Filtro table of the dataset that the last CargarFiltro call created.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Fila is the table-wide maximum plus one, not counted per course. For example, a largest
        /// Fila of 41 in any course makes the next row 42.
        /// </summary>
        public decimal CalcularFila()
        {
            string sSql = "Select max(Fila) from CursoInscripcion_TBS";
            string sFila = Motor.LeerEscalar(sSql, "0").ToString();
            return decimal.Parse(sFila) + 1;
        }
    }
    /// <summary>
    /// Passes the course table, its code column and its name column to LsSel with false as the last
    /// base argument.
    /// </summary>
    public class CursoCapacitacionLsSel : LsSel
    {
        public CursoCapacitacionLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "CursoCapacitacion_TBS", "CodCursoCapacitacion", "CursoCapacitacion", false)
        {
            // The caller's choice is applied after base construction and replaces that false.
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
