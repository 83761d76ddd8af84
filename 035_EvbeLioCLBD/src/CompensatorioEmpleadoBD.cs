/*
 * Reads and writes rows of CompensatorioEmpleado_TCL, keyed by the pair NumVinculacion and
 * CodCompensatorioProceso, each holding a number of Horas. The constructor builds one connection
 * and four parameterized commands once, and each call only binds new values to them. Insertar,
 * Actualizar and Eliminar check a permission, look up the employee's CodEmpleado in
 * Vinculacion_TPP, run their command, and reload the row through the three-argument Seleccionar.
 * That reload lets them send a JSON snapshot of the row to the audit trail. Other methods run
 * single-value queries on commands they create and dispose themselves.
 */
namespace EvbeLio.CL.BD {
    using System;
    using System.Data;
    using System.Data.Common;
    using EVROLIN.HG.BD;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PP.BD;
    using EVROLIN.HG.Comun;

    /// <summary>
    /// Holds one dataset and one connection for its whole life, and every command it builds, stored
    /// or local, is created on that connection.
    /// </summary>
    public class CompensatorioEmpleadoBD : BaseBD {
        /// <summary>
        /// Supplies the tables behind both Tabla properties; Seleccionar loads rows into its
        /// CompensatorioEmpleado table and replaces what that table held.
        /// </summary>
        private CompensatorioEmpleadoDs dsCompensatorioEmpleado;

        private IDbConnection cnBD;
        private IDbCommand dcSel;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;

        /// <summary>
        /// Each CommandText gets its parameter placeholders from CrearParam, which also registers
        /// the parameter on that command. ValorParam later fills those parameters by name, so the
        /// names here must match the ones used in the other methods.
        /// </summary>
        public CompensatorioEmpleadoBD(Motor MotorBD) : base(MotorBD) {
            this.dsCompensatorioEmpleado = new CompensatorioEmpleadoDs();

            this.cnBD = Motor.CrearConnection();
            this.dcSel = Motor.CrearCommand(this.cnBD);
            this.dcIns = Motor.CrearCommand(this.cnBD);
            this.dcUpd = Motor.CrearCommand(this.cnBD);
            this.dcDel = Motor.CrearCommand(this.cnBD);

            this.dcSel.CommandText = "SELECT NumVinculacion, CodCompensatorioProceso, Horas FROM CompensatorioEmpleado_TCL WHERE NumVinculacion = " + Motor.CrearParam(this.dcSel, "NumVinculacion") + " AND CodCompensatorioProceso = " + Motor.CrearParam(this.dcSel, "CodCompensatorioProceso");
            this.dcIns.CommandText = "INSERT INTO CompensatorioEmpleado_TCL ( NumVinculacion, CodCompensatorioProceso, Horas) VALUES (" + Motor.CrearParam(this.dcIns, "NumVinculacion") + ", " + Motor.CrearParam(this.dcIns, "CodCompensatorioProceso") + ", " + Motor.CrearParam(this.dcIns, "Horas") + ")";
            this.dcUpd.CommandText = "UPDATE CompensatorioEmpleado_TCL SET Horas = " + Motor.CrearParam(this.dcUpd, "Horas") + " WHERE NumVinculacion = " + Motor.CrearParam(this.dcUpd, "NumVinculacion") + " AND CodCompensatorioProceso = " + Motor.CrearParam(this.dcUpd, "CodCompensatorioProceso");
            this.dcDel.CommandText = "DELETE FROM CompensatorioEmpleado_TCL WHERE NumVinculacion = " + Motor.CrearParam(this.dcDel, "NumVinculacion") + " AND CodCompensatorioProceso = " + Motor.CrearParam(this.dcDel, "CodCompensatorioProceso");
        }

        /// <summary>
        /// Descarga de memoria el BD.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Only an explicit dispose releases the connection and commands. The fields are set to
            // null in both cases, so any later call on this object fails when it reaches a
            // command. The base class is disposed last.
            if(disposing) {
                this.cnBD.Dispose();
                this.dcSel.Dispose();
                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcDel.Dispose();
            }
            this.cnBD = null;
            this.dcSel = null;
            this.dcIns = null;
            this.dcUpd = null;
            this.dcDel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table is looked up by name on every read, so it reflects the latest Seleccionar
        /// load.
        /// </summary>
        public DataTable TablaCompensatorioEmpleado {
            get {
                return dsCompensatorioEmpleado.Tables["CompensatorioEmpleado"];
            }
        }

        /// <summary>
        /// Nothing in this class fills this table; it only exposes it from the dataset.
        /// </summary>
        public DataTable TablaCompensatorioEmpleadoFiltro {
            get {
                return dsCompensatorioEmpleado.Tables["CompensatorioEmpleadoFiltro"];
            }
        }

        /// <summary>
        /// Se cargan los datos de la tabla CompensatorioEmpleado al dataset Tabla.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, decimal CodCompensatorioProceso) {
            // The permission check comes before any read, so a denied caller triggers no query and
            // no audit entry.
            Motor.Seguridad.Permiso("CompensatorioEmpleado", "S");
            //Se obtiene el código de empleado según el NumVinculacion
            decimal CodigoEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion), 0).ToString());

            Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSel, "CodCompensatorioProceso", CodCompensatorioProceso);
            Motor.CargarDatos(this.TablaCompensatorioEmpleado, dcSel);

            // The audit receives the rows just loaded. For example, NumVinculacion 15 and
            // CodCompensatorioProceso 3 load at most the rows matching both keys, and that JSON is
            // stored under the action "S".
            string strConsulta = Motor.Auditoria.SerializarJson(this.TablaCompensatorioEmpleado);
            Motor.Auditoria.Pista(CodigoEmpleado, "CL", "CompensatorioEmpleado", "S", strConsulta);
        }

        /// <summary>
        /// Se cargan los datos de la tabla CompensatorioEmpleado al dataset Tabla.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, decimal CodCompensatorioProceso, Boolean auditoriaConsulta) {
            // Loading happens unless the provider is SQLite and a transaction is active. In that
            // one case nothing is read, and TablaCompensatorioEmpleado keeps its earlier contents.
            // The auditoriaConsulta argument is not read, and this overload makes no permission
            // check and no audit entry.
            if(Motor.Certificado.ProveedorBD != EnumProveedorBD.SQLite || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SQLite && !Motor.TransaccionActiva)) {
                Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSel, "CodCompensatorioProceso", CodCompensatorioProceso);
                Motor.CargarDatos(this.TablaCompensatorioEmpleado, dcSel);
            }
        }

        /// <summary>
        /// Se inserta un registro en la tabla CompensatorioEmpleado.
        /// </summary>
        public void Insertar(decimal NumVinculacion, decimal CodCompensatorioProceso, decimal Horas) {
            Motor.Seguridad.Permiso("CompensatorioEmpleado", "I");
            // Built here but not passed on anywhere in this method.
            string strConsulta = String.Format("NumVinculacion={0}, CodCompensatorioProceso={1}, Horas={2}", NumVinculacion, CodCompensatorioProceso, Horas);

            //Se obtiene el código de empleado según el NumVinculacion
            decimal CodigoEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion), 0).ToString());

            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "CodCompensatorioProceso", CodCompensatorioProceso);
            Motor.ValorParam(dcIns, "Horas", Horas);
            // Runs before the reload below, so the audit snapshot shows the row as stored after
            // the insert.
            Motor.EjecutarNoQuery(dcIns);

            this.Seleccionar(NumVinculacion, CodCompensatorioProceso, true);
            string tablaJsonDespues = Motor.Auditoria.SerializarJson(this.TablaCompensatorioEmpleado);
            Motor.Auditoria.Pista(CodigoEmpleado, "CL", "CompensatorioEmpleado", "I", tablaJsonDespues);
        }

        /// <summary>
        /// Se actualiza un registro en la tabla CompensatorioEmpleado.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, decimal CodCompensatorioProceso, decimal Horas) {
            Motor.Seguridad.Permiso("CompensatorioEmpleado", "U");
            //Se obtiene el código de empleado según el NumVinculacion
            decimal CodigoEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion), 0).ToString());

            // Binding the update values first does not affect the reload that follows, because the
            // reload uses the separate dcSel command.
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "CodCompensatorioProceso", CodCompensatorioProceso);
            Motor.ValorParam(dcUpd, "Horas", Horas);

            // This snapshot must be taken before EjecutarNoQuery runs, because it is the only
            // record of the old Horas value. For example, it holds 8 before an update to 10, and
            // the second snapshot holds 10.
            this.Seleccionar(NumVinculacion, CodCompensatorioProceso, true);
            string tablaJsonAntes = Motor.Auditoria.SerializarJson(this.TablaCompensatorioEmpleado);

            Motor.EjecutarNoQuery(dcUpd);

            this.Seleccionar(NumVinculacion, CodCompensatorioProceso, true);
            string tablaJsonDespues = Motor.Auditoria.SerializarJson(this.TablaCompensatorioEmpleado);
            // Pista takes the after state first and the before state last.
            Motor.Auditoria.Pista(CodigoEmpleado, "CL", "CompensatorioEmpleado", "U", tablaJsonDespues, tablaJsonAntes);
        }

        /// <summary>
        /// Se elimina un registro en la tabla CompensatorioEmpleado.
        /// </summary>
        public void Eliminar(decimal NumVinculacion, decimal CodCompensatorioProceso) {
            Motor.Seguridad.Permiso("CompensatorioEmpleado", "D");
            //Se obtiene el código de empleado según el NumVinculacion
            decimal CodigoEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion), 0).ToString());

            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDel, "CodCompensatorioProceso", CodCompensatorioProceso);

            // The delete has not run yet when this reload happens. The audit receives an empty
            // string as the after state.
            this.Seleccionar(NumVinculacion, CodCompensatorioProceso, true);
            string tablaJsonAntes = Motor.Auditoria.SerializarJson(this.TablaCompensatorioEmpleado);

            Motor.EjecutarNoQuery(dcDel);

            // The before state goes in the last argument, in the same place as in Actualizar.
            Motor.Auditoria.Pista(CodigoEmpleado, "CL", "CompensatorioEmpleado", "D", "", tablaJsonAntes);
        }

        /// <summary>
        /// Método encargado de cargar la tabla de filtro
        /// </summary>
        public IDbCommand CargarFiltro(object CodCompensatorioProceso, object CompensatorioProceso, object CodEmpleado, object Empleado) {
            // Builds only the conditions of a filter, and the caller owns and disposes the
            // returned command. Each criterion is skipped only when it equals DBNull.Value; any
            // other value is turned to text with ToString.
            IDbCommand dcFil;

            dcFil = Motor.CrearCommand(cnBD);
            {
                // Each active criterion appends a clause that begins with " AND", so the command
                // text is a chain of conditions to be combined with a query elsewhere. For
                // example, only CodEmpleado set to 7 gives " AND CODEMPLEADO = " plus one
                // parameter holding "7".
                if(CodCompensatorioProceso != System.DBNull.Value)
                    dcFil.CommandText += " AND CODCOMPENSATORIOPROCESO = " + Motor.CrearParam(dcFil, "CODCOMPENSATORIOPROCESO", CodCompensatorioProceso.ToString());
                // The name criteria go through DividirParaLike with the column name and the
                // command, which builds the LIKE clause and adds its parameters to dcFil.
                if(CompensatorioProceso != System.DBNull.Value)
                    dcFil.CommandText += " AND " + Motor.Sql.DividirParaLike(CompensatorioProceso.ToString(), "COMPENSATORIOPROCESO", dcFil);
                if(CodEmpleado != System.DBNull.Value)
                    dcFil.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcFil, "CODEMPLEADO", CodEmpleado.ToString());
                if(Empleado != System.DBNull.Value)
                    dcFil.CommandText += " AND " + Motor.Sql.DividirParaLike(Empleado.ToString(), "EMPLEADO", dcFil);
            }
            return dcFil;
        }

        /// <summary>
        /// Método encargado de traerse las horas sumarizadas de compensatorio.
        /// </summary>
        public decimal HorasCompensatorio(decimal NumVinculacion) {
            // This local hides the dcSel field, so the using block disposes only this temporary
            // command and leaves the stored one intact.
            IDbCommand dcSel;

            using (dcSel = Motor.CrearCommand(cnBD)) {
                // Sums Horas over every process of the vinculación rather than reading a single
                // row.
                dcSel.CommandText = "SELECT SUM(Horas) FROM CompensatorioEmpleado_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
                return decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
            }
        }

        /// <summary>
        /// Método encargado de traerse las horas asociadas a un proceso de compensatorio.
        /// </summary>
        public decimal HorasCompensatorioProceso(decimal NumVinculacion, decimal CodCompensatorioProceso) {
            IDbCommand dcSel;

            using (dcSel = Motor.CrearCommand(cnBD)) {
                dcSel.CommandText = "SELECT Horas FROM CompensatorioEmpleado_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion) + " AND CodCompensatorioProceso = " + Motor.CrearParam(dcSel, "CodCompensatorioProceso", CodCompensatorioProceso);
                // Reads Horas for one key pair; the value is parsed as a decimal, with 0 given to
                // LeerEscalar as its default.
                return decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
            }
        }

        /// <summary>
        /// Método encargado de traerse las horas sumarizadas de dispfrute de compensatorio.
        /// </summary>
        public decimal HorasCompensatorioDisfrute(decimal NumVinculacion) {
            IDbCommand dcSel;

            using (dcSel = Motor.CrearCommand(cnBD)) {
                // Same sum pattern as HorasCompensatorio, but it reads CompensatorioDisfrute_TCL,
                // another table that this class does not otherwise touch.
                dcSel.CommandText = "SELECT SUM(Horas) FROM CompensatorioDisfrute_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
                return decimal.Parse(Motor.LeerEscalar(dcSel, 0).ToString());
            }
        }

        /// <summary>
        /// Método encargado de cargar el proceso de compensatorio según el codigo.
        /// </summary>
        public String CargarCompensatorioProceso(decimal CodCompensatorioProceso) {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD)) {
                dcSel.CommandText = "SELECT CompensatorioProceso FROM CompensatorioProceso_VICL WHERE CodCompensatorioProceso = " + Motor.CrearParam(dcSel, "CodCompensatorioProceso", CodCompensatorioProceso);
                // Returns the CompensatorioProceso text from CompensatorioProceso_VICL for one
                // code, taking the scalar through ToString.
                return Motor.LeerEscalar(dcSel, "").ToString();
            }
        }
    }
}
