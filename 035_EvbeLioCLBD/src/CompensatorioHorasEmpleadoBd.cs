/*
 * Stores one MaximoHorasXMes value per NumVinculacion in CompensatorioHorasEmpleado_TCL. The
 * constructor prepares the insert, update and delete commands once, and a select loads the whole
 * table into a typed DataSet. Each write first looks up the employee code in Vinculacion_TPP and
 * checks the permission for its action letter. It then runs its command and records an audit trail
 * entry carrying a JSON snapshot of the loaded table. The loaded table is shared state:
 * Seleccionar fills it, GetDataSource exposes it, and every audit snapshot serializes whatever it
 * holds at that moment.
 */
namespace EvbeLio.CL.BD
{
    using Modelo;
    using EVROLIN.HG.BD;
    using System.Data;

    public class CompensatorioHorasEmpleadoBd : BaseBD
    {
        /// <summary>
        /// This typed DataSet's CompensatorioHorasEmpleado_TCL table is the buffer that Seleccionar
        /// fills and that each write method serializes for its audit entry.
        /// </summary>
        private CompensatorioEmpleadoHoraDs DsCompensatorio;

        /// <summary>
        /// All commands share cnBD and keep their parameters between calls, so each write only
        /// assigns values by name through ValorParam before executing.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;

        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro; 

        public CompensatorioHorasEmpleadoBd(Motor MotorBD) : base(MotorBD)
        {
            this.DsCompensatorio = new CompensatorioEmpleadoHoraDs();
            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.dcDel = this.Motor.CrearCommand(this.cnBD);
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            // CrearParam registers a named parameter on the command and returns the text spliced
            // into the SQL; the actual values are assigned later through ValorParam.
            this.dcIns.CommandText = "insert into CompensatorioHorasEmpleado_TCL" + " (NumVinculacion,MaximoHorasXMes)" + " values (" + this.Motor.CrearParam(this.dcIns, "NumVinculacion") + "," + this.Motor.CrearParam(this.dcIns, "MaximoHorasXMes") + ")";
            // Only MaximoHorasXMes is changed, and NumVinculacion is the row key, so a key with no
            // row leaves the table unchanged.
            this.dcUpd.CommandText = " update CompensatorioHorasEmpleado_TCL" + " set MaximoHorasXMes =  " + this.Motor.CrearParam(this.dcUpd, "MaximoHorasXMes") + " where NumVinculacion = " + this.Motor.CrearParam(this.dcUpd, "NumVinculacion");
            // Reads every row with no parameters, ordered by the first column, NumVinculacion.
            this.dcSel.CommandText = "select NumVinculacion,MaximoHorasXMes" + " from CompensatorioHorasEmpleado_TCL order by 1";
            this.dcDel.CommandText = " delete from CompensatorioHorasEmpleado_TCL" + "  where NumVinculacion = " + this.Motor.CrearParam(this.dcDel, "NumVinculacion");
        }

        public void Seleccionar()
        {
            // A new data adapter is built on each call, and CargarDatos fills the DataSet table of
            // that name.
            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);
            this.Motor.CargarDatos(this.DsCompensatorio, this.daDatos, "CompensatorioHorasEmpleado_TCL");
        }

        /// <summary>
        /// Creates a new command on cnBD and, only for a nonzero code, appends an AND condition on
        /// NumVinculacion whose parameter value is the code's text; for example, 125 adds the
        /// condition with value "125", while 0 leaves the text as created.
        /// </summary>
        public IDbCommand SeleccionarFiltro(decimal CodEmpleado)
        {
            IDbCommand CommandSelFiltro;
            using (CommandSelFiltro = this.Motor.CrearCommand(this.cnBD))
            {
                if (CodEmpleado != 0)
                    CommandSelFiltro.CommandText += (" AND NumVinculacion = " + this.Motor.CrearParam(CommandSelFiltro, "NumVinculacion", CodEmpleado.ToString()));
            }

            return CommandSelFiltro;
        }

        public DataTable GetDataSource
        {
            get
            {
                // Returns the table as last loaded, so its rows depend on which reload ran most
                // recently.
                return this.DsCompensatorio.Tables["CompensatorioHorasEmpleado_TCL"];
            }
        }

        /// <summary>
        /// The snapshot is serialized before EjecutarNoQuery, so the audit entry keeps the data as
        /// it stood before the delete, passed after an empty string in the old-data position that
        /// Actualizar also uses.
        /// </summary>
        public void Borrar(decimal dNumVinculacion)
        {
            // Reads CodEmpleado for the given NumVinculacion through LeerEscalar with default 0
            // and parses its text as decimal; the audit trail is keyed by this employee code
            // rather than by NumVinculacion.
            var CodEmpleado = decimal.Parse(this.Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + this.Motor.Sql.Numero(dNumVinculacion), 0)?.ToString());
            // The permission for action D is checked before any parameter is assigned or any
            // command runs.
            this.Motor.Seguridad.Permiso("CompensatorioHorasEmpleado", "D");
            this.Motor.ValorParam(this.dcDel, "NumVinculacion", dNumVinculacion);
            SeleccionarFiltro(CodEmpleado);
            string Datos = this.Motor.Auditoria.SerializarJson(GetDataSource);
            this.Motor.EjecutarNoQuery(this.dcDel);
            this.Motor.Auditoria.Pista(CodEmpleado, "CL", "CompensatorioHorasEmpleado", "D","", Datos);
        }

        /// <summary>
        /// The row is written before the snapshot is taken, so the serialized table is passed as
        /// the only data argument to the audit entry.
        /// </summary>
        public void Insertar(decimal dNumVinculacion, decimal dHorasExtras)
        {
            var CodEmpleado = decimal.Parse(this.Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + this.Motor.Sql.Numero(dNumVinculacion), 0)?.ToString());
            this.Motor.Seguridad.Permiso("CompensatorioHorasEmpleado", "I");
            this.Motor.ValorParam(this.dcIns, "NumVinculacion", dNumVinculacion);
            this.Motor.ValorParam(this.dcIns, "MaximoHorasXMes", dHorasExtras);
            this.Motor.EjecutarNoQuery(this.dcIns);
            SeleccionarFiltro(CodEmpleado);
            string Datos = this.Motor.Auditoria.SerializarJson(GetDataSource);
            this.Motor.Auditoria.Pista(CodEmpleado, "CL", "CompensatorioHorasEmpleado", "I", Datos);
        }

        /// <summary>
        /// The whole table is reloaded both before and after the update, so the audit entry
        /// receives the new state first and the old state second.
        /// </summary>
        public void Actualizar(decimal dNumVinculacion, decimal dHorasExtras)
        {
            var CodEmpleado = decimal.Parse(this.Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + this.Motor.Sql.Numero(dNumVinculacion), 0)?.ToString());
            this.Motor.Seguridad.Permiso("CompensatorioHorasEmpleado", "U");
            this.Motor.ValorParam(this.dcUpd, "NumVinculacion", dNumVinculacion);
            this.Motor.ValorParam(this.dcUpd, "MaximoHorasXMes", dHorasExtras);
            // Clearing the DataSet before each reload makes each snapshot reflect that load alone
            // rather than rows left from an earlier one.
            this.DsCompensatorio.Clear();
            Seleccionar();
            string DatosViejos = this.Motor.Auditoria.SerializarJson(GetDataSource);
            this.Motor.EjecutarNoQuery(this.dcUpd);
            this.DsCompensatorio.Clear();
            Seleccionar();
            string DatosNuevos = this.Motor.Auditoria.SerializarJson(GetDataSource);
            this.Motor.Auditoria.Pista(CodEmpleado, "CL", "CompensatorioHorasEmpleado", "U", DatosNuevos, DatosViejos);
        }
    }
}
