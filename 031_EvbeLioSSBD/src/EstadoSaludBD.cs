/*
 * Reads and writes health-status records in EstadoSalud_TSS, each keyed by the pair CodEstadoSalud
 * and CodEmpleado. The constructor builds fixed insert, update, delete and select commands on one
 * connection, and each public method only fills in their parameters before running one. Every
 * operation runs in the same order: build an audit string, call Motor.Seguridad.Permiso, set the
 * values, execute, then write the string with Motor.Auditoria.Pista. Seleccionar loads into an
 * internal DataSet that DataSource exposes, and CargarFiltro returns a condition-only command
 * rather than running a query.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.SS.Modelo;
using EvbeLio.HG.Modelo;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// EvbeLio.SS.Modelo.EstadoSalud: Clase persistente, BD.
    /// </summary>
    #region Clase: EstadoSaludBD
    public class EstadoSaludBD : BaseBD
    {
        #region Atributos
        /// <summary>
        /// Holds the rows that Seleccionar loads; DataSource reads its EstadoSalud_TSS table, so it
        /// is empty until Seleccionar runs.
        /// </summary>
        private EstadoSaludDs dsEstadoSalud;
        /// <summary>
        /// The four commands are created once on cnBD and reused; each call overwrites the
        /// parameter values set by the previous call.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so loading through this adapter runs the keyed select with whatever key
        /// values were last set.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Created in the constructor, so DataSourceFiltro can be read at any time; its Filtro
        /// table is the one that property returns.
        /// </summary>
        private EstadoSaludFltDs dsFiltro;
        #endregion

        #region Constructores
        public EstadoSaludBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsEstadoSalud = new EstadoSaludDs();
            dsFiltro = new EstadoSaludFltDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            // Motor.CrearParam adds a named parameter to the command and returns the placeholder
            // text spliced into the SQL, so these names must match the ones later passed to
            // Motor.ValorParam.
            dcIns.CommandText = "Insert into EstadoSalud_TSS("
                + "CodEstadoSalud," +
                "CodEmpleado," +
                "Fecha," +
                "Obs," +
                "CodEmpleadoResponsable," +
                "RegistroMedico," +
                "CodEscalaValores"
                + ") values("
                + Motor.CrearParam(dcIns, "CodEstadoSalud") + ","
                + Motor.CrearParam(dcIns, "CodEmpleado") + ","
                + Motor.CrearParam(dcIns, "Fecha") + ","
                + Motor.CrearParam(dcIns, "Obs") + ","
                + Motor.CrearParam(dcIns, "CodEmpleadoResponsable") + ","
                + Motor.CrearParam(dcIns, "RegistroMedico") + ","
                + Motor.CrearParam(dcIns, "CodEscalaValores")
                + ")";
            // The key columns appear only in the where clause, so Actualizar changes the other
            // five columns and can never change a record's CodEstadoSalud or CodEmpleado.
            dcUpd.CommandText = "Update EstadoSalud_TSS set "
                + "Fecha=" + Motor.CrearParam(dcUpd, "Fecha") + ","
                + "Obs=" + Motor.CrearParam(dcUpd, "Obs") + ","
                + "CodEmpleadoResponsable=" + Motor.CrearParam(dcUpd, "CodEmpleadoResponsable") + ","
                + "RegistroMedico=" + Motor.CrearParam(dcUpd, "RegistroMedico") + ","
                + "CodEscalaValores=" + Motor.CrearParam(dcUpd, "CodEscalaValores")
                + " where CodEstadoSalud=" + Motor.CrearParam(dcUpd, "CodEstadoSalud")
                + " And CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado");
            dcDel.CommandText = "Delete from EstadoSalud_TSS "
                + " where CodEstadoSalud=" + Motor.CrearParam(dcDel, "CodEstadoSalud")
                + " And CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado");
            // Filters on both key columns, so the adapter loads only the rows whose pair of codes
            // matches the values set in Seleccionar.
            dcSel.CommandText = "Select CodEstadoSalud,CodEmpleado,Fecha,Obs,CodEmpleadoResponsable,RegistroMedico,CodEscalaValores from EstadoSalud_TSS "
                + " where CodEstadoSalud=" + Motor.CrearParam(dcSel, "CodEstadoSalud")
                + " And CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado");
        }
        #endregion

        #region Métodos
        #region Dispose
        /// <summary>
        /// Managed objects are disposed only when disposing is true, but the fields are set to null
        /// in both cases, and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsEstadoSalud.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsEstadoSalud = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Insertar
        /// <summary>
        /// Obs, RegistroMedico and CodEscalaValores must not be null, since ToString is called on
        /// each to build the audit string before the permission check or the insert runs.
        /// </summary>
        public void Insertar(decimal CodEstadoSalud, decimal CodEmpleado, DateTime Fecha, object Obs,
        decimal CodEmpleadoResponsable, string RegistroMedico, object CodEscalaValores)
        {
            String Pista = " CodEstadoSalud=" + CodEstadoSalud.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " Fecha=" + Fecha.ToString()
                + " Obs=" + Obs.ToString()
                + " CodEmpleadoResponsable=" + CodEmpleadoResponsable.ToString()
                + " RegistroMedico=" + RegistroMedico.ToString()
                + " CodEscalaValores=" + CodEscalaValores.ToString()
            ;
            // The permission check comes before any value is set, and the audit line comes after
            // execution, so if either call throws, no row is written and no audit entry is
            // recorded.
            Motor.Seguridad.Permiso("EstadoSalud", "I");
            Motor.ValorParam(dcIns, "CodEstadoSalud", CodEstadoSalud);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "Fecha", Fecha);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "CodEmpleadoResponsable", CodEmpleadoResponsable);
            Motor.ValorParam(dcIns, "RegistroMedico", RegistroMedico);
            Motor.ValorParam(dcIns, "CodEscalaValores", CodEscalaValores);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SS", "EstadoSalud", "I", Pista);
        }
        #endregion

        #region Actualizar
        public void Actualizar(decimal CodEstadoSalud, decimal CodEmpleado, DateTime Fecha, object Obs,
    decimal CodEmpleadoResponsable, string RegistroMedico, object CodEscalaValores)
        {
            String Pista = " CodEstadoSalud=" + CodEstadoSalud.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " Fecha=" + Fecha.ToString()
                + " Obs=" + Obs.ToString()
                + " CodEmpleadoResponsable=" + CodEmpleadoResponsable.ToString()
                + " RegistroMedico=" + RegistroMedico.ToString()
                + " CodEscalaValores=" + CodEscalaValores.ToString()
            ;
            // Requires the update right; the key values bound below select the row, and the other
            // five values replace its columns.
            Motor.Seguridad.Permiso("EstadoSalud", "U");
            Motor.ValorParam(dcUpd, "CodEstadoSalud", CodEstadoSalud);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "Fecha", Fecha);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "CodEmpleadoResponsable", CodEmpleadoResponsable);
            Motor.ValorParam(dcUpd, "RegistroMedico", RegistroMedico);
            Motor.ValorParam(dcUpd, "CodEscalaValores", CodEscalaValores);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SS", "EstadoSalud", "U", Pista);
        }
        #endregion

        #region Seleccionar
        public void Seleccionar(decimal CodEstadoSalud, decimal CodEmpleado)
        {
            String Pista = " CodEstadoSalud=" + CodEstadoSalud.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
            ;
            Motor.Seguridad.Permiso("EstadoSalud", "S");
            Motor.ValorParam(dcSel, "CodEstadoSalud", CodEstadoSalud);
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            // Loads into the table name that DataSource reads, so callers must run Seleccionar
            // before reading DataSource for this record.
            Motor.CargarDatos(dsEstadoSalud, daDatos, "EstadoSalud_TSS");
            Motor.Auditoria.Pista("SS", "EstadoSalud", "S", Pista);
        }
        #endregion

        #region Borrar
        public void Borrar(decimal CodEstadoSalud, decimal CodEmpleado)
        {
            String Pista = " CodEstadoSalud=" + CodEstadoSalud.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
            ;
            // Requires the delete right; the row is removed by the key pair alone, and the audit
            // string holds only those two codes.
            Motor.Seguridad.Permiso("EstadoSalud", "D");
            Motor.ValorParam(dcDel, "CodEstadoSalud", CodEstadoSalud);
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SS", "EstadoSalud", "D", Pista);
        }
        #endregion

        #region DataSourceDef
        public DataTable DataSource
        {
            get { return dsEstadoSalud.Tables["EstadoSalud_TSS"]; }
        }
        #endregion

        #region CargarFiltro
        /// <summary>
        /// Creates a new command on the shared connection and adds one condition starting with "
        /// AND" for each argument whose string form is not empty; the command is returned
        /// unexecuted, and the caller owns and disposes it.
        /// </summary>
        public IDbCommand CargarFiltro(decimal CodEmpleado, object oFecha, object RegistroMedico)
        {
            var cmd = Motor.CrearCommand(cnBD);
            {
                if (CodEmpleado.ToString() != "")
                    cmd.CommandText = cmd.CommandText + " AND CODEMPLEADO = " + Motor.CrearParam(cmd, "CODEMPLEADO", CodEmpleado.ToString());
                // The date is parsed with ParseFecha, cut to its short date form, and embedded as
                // a literal through Motor.Sql.Fecha instead of as a parameter; oFecha must not be
                // null, since ToString is called on it first.
                if (oFecha.ToString() != "")
                    cmd.CommandText = cmd.CommandText + " AND FECHA = " + Motor.Sql.Fecha((EVROLIN.HG.Comun.Fecha.ParseFecha(oFecha.ToString())).ToShortDateString());
                // RegistroMedico is bound as a named parameter and must not be null, since its
                // string form is tested before it is used.
                if (RegistroMedico.ToString() != "")
                    cmd.CommandText = cmd.CommandText + " AND REGISTROMEDICO=" + Motor.CrearParam(cmd, "REGISTROMEDICO", RegistroMedico.ToString());
                return cmd;
            }
        }
        #endregion

        #region DataSourceFiltro
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
        #endregion
        #endregion
    }
    #endregion
}
