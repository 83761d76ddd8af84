/*
 * Data access for employee-to-work-zone rows in EmpleadoXZonaTrabajo_TSO: select by key, insert,
 * update, delete, and checks for an existing zone or an active employee. Each command is built on
 * one connection created from Motor. Every CRUD method first calls Seguridad.Permiso with an
 * operation letter and ends by writing an audit trail entry through Auditoria.Pista. Seleccionar
 * fills an internal dataset that callers read through DataSource.
 */
using System;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.SO.BD
{
    public class EmpleadoXZonaTrabajoBD : BaseBD
    {
        #region Varibales

        /// <summary>
        /// Holds the result of Seleccionar; DataSource returns its EmpleadoXZonaTrabajo_TSO table.
        /// </summary>
        private EmpleadoXZonaTrabajoDs dsEmpleadoXZonaTrabajo;
        private EmpleadoXZonaTrabajoFltDs dsEmpleadoXZonaTrabajoFlt;

        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Built over dcSel in the constructor, so whatever text Seleccionar puts into dcSel is
        /// what this adapter runs.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates one connection and four commands bound to it; all are released in Dispose.
        /// </summary>
        public EmpleadoXZonaTrabajoBD(Motor motor)
            : base(motor)
        {
            dsEmpleadoXZonaTrabajo = new EmpleadoXZonaTrabajoDs();
            dsEmpleadoXZonaTrabajoFlt = new EmpleadoXZonaTrabajoFltDs();

            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.dcDel = this.Motor.CrearCommand(this.cnBD);
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Sets dcSel to a parameterised query and loads the rows into dsEmpleadoXZonaTrabajo
        /// through daDatos, which wraps dcSel. The permission check runs first, so a denied caller
        /// never reaches the query.
        /// </summary>
        public void Seleccionar(decimal codEmpleadoXZonaTrabajo)
        {
            this.Motor.Seguridad.Permiso("EmpleadoXZonaTrabajo", "S");

            // Programar la busqueda
            this.dcSel.CommandText =
            "SELECT codempleadoxzonatrabajo, codempleado, codzona" +
            " FROM EmpleadoXZonaTrabajo_TSO WHERE codempleadoxzonatrabajo = " + this.Motor.CrearParam(this.dcSel, "CodEmpleadoXZonaTrabajo", codEmpleadoXZonaTrabajo);

            // Obtener una tabla
            this.Motor.CargarDatos(this.dsEmpleadoXZonaTrabajo, this.daDatos, "EmpleadoXZonaTrabajo_TSO");

            String datosOriginales = string.Format(" CodEmpleadoXZonaTrabajo={0}", codEmpleadoXZonaTrabajo.ToString());
            Motor.Auditoria.Pista("SO", "EmpleadoXZonaTrabajo", "S", datosOriginales);
        }

        /// <summary>
        /// Returns a new command whose text holds only " AND ..." clauses, one per argument that is
        /// not DBNull.Value. With both arguments DBNull.Value, the text stays empty and no
        /// parameters are added. The caller owns the returned command.
        /// </summary>
        public IDbCommand CargarFiltro(object codEmpleado, object codZona)
        {
            IDbCommand dcFiltro = this.Motor.CrearCommand(cnBD);
            {
                this.Motor.Seguridad.Permiso("EmpleadoXZonaTrabajo", "S");

                if (codEmpleado != DBNull.Value)
                    dcFiltro.CommandText += " AND CODEMPLEADO = " + this.Motor.CrearParam(dcFiltro, "CODEMPLEADO", codEmpleado.ToString());
                if (codZona != DBNull.Value)
                    dcFiltro.CommandText += " AND CODZONATRABAJO = " + this.Motor.CrearParam(dcFiltro, "CODZONA", codZona.ToString());
                return dcFiltro;
            }
        }

        /// <summary>
        /// The caller supplies the key codEmpleadoXZonaTrabajo. The audit text records all three
        /// inserted values.
        /// </summary>
        public void Insertar(decimal codEmpleadoXZonaTrabajo, decimal codEmpleado, string codZona)
        {
            this.Motor.Seguridad.Permiso("EmpleadoXZonaTrabajo", "I");

            this.dcIns.CommandText = "INSERT INTO EmpleadoXZonaTrabajo_TSO (codempleadoxzonatrabajo, codempleado, codzona)" +
                " VALUES (" + this.Motor.CrearParam(this.dcIns, "CodEmpleadoXZonaTrabajo", codEmpleadoXZonaTrabajo) + ", " +
                                 "" + this.Motor.CrearParam(this.dcIns, "CodEmpleado", codEmpleado) + ", " +
                                 "" + this.Motor.CrearParam(this.dcIns, "CodZona", codZona) + ")";
            this.Motor.EjecutarNoQuery(this.dcIns);

            String datosNuevos = string.Format(" CodEmpleadoXZonaTrabajo={0} CodEmpleado={1} CodZona={2}", codEmpleadoXZonaTrabajo.ToString(),
                                                                                                           codEmpleado.ToString(),
                                                                                                           codZona);
            Motor.Auditoria.Pista("SO", "EmpleadoXZonaTrabajo", "I", datosNuevos);

        }

        /// <summary>
        /// Changes only codempleado for the given key; codzona is left as it is.
        /// </summary>
        public void Actualizar(decimal codEmpleadoXZonaTrabajo, decimal codEmpleado)
        {
            this.Motor.Seguridad.Permiso("EmpleadoXZonaTrabajo", "U");

            this.dcUpd.CommandText = "UPDATE EmpleadoXZonaTrabajo_TSO" +
                " SET codempleado = " + this.Motor.CrearParam(this.dcUpd, "CodEmpleado", codEmpleado) +
                " WHERE codempleadoxzonatrabajo = " + this.Motor.CrearParam(this.dcUpd, "CodEmpleadoXZonaTrabajo", codEmpleadoXZonaTrabajo);
            this.Motor.EjecutarNoQuery(this.dcUpd);

            String datosNuevos = string.Format(" codEmpleadoXZonaTrabajo={0} CodEmpleado={1}", codEmpleadoXZonaTrabajo.ToString(),
                                                                                                        codEmpleado.ToString());
            Motor.Auditoria.Pista("SO", "EmpleadoXZonaTrabajo", "U", datosNuevos);
        }

        /// <summary>
        /// Deletes by key and audits the key that was removed.
        /// </summary>
        public void Borrar(decimal codEmpleadoXZonaTrabajo)
        {
            this.Motor.Seguridad.Permiso("EmpleadoXZonaTrabajo", "D");

            this.dcDel.CommandText = "DELETE FROM EmpleadoXZonaTrabajo_TSO" +
                " WHERE codempleadoxzonatrabajo = " + this.Motor.CrearParam(this.dcDel, "CodEmpleadoXZonaTrabajo", codEmpleadoXZonaTrabajo);
            this.Motor.EjecutarNoQuery(this.dcDel);

            String datosOriginales = string.Format(" CodEmpleadoXZonaTrabajo={0}", codEmpleadoXZonaTrabajo.ToString());
            Motor.Auditoria.Pista("SO", "EmpleadoXZonaTrabajo", "D", datosOriginales);
        }

        public DataTable DataSource
        {
            // Empty until Seleccionar has loaded the table.
            get { return this.dsEmpleadoXZonaTrabajo.Tables["EmpleadoXZonaTrabajo_TSO"]; }

        }

        public DataTable DataSourceFiltro
        {
            get { return this.dsEmpleadoXZonaTrabajoFlt.Tables["Filtro"]; }
        }

        /// <summary>
        /// Metodo que valida si un empleado ya tiene asociada una zona de trabajo
        /// </summary>
        public bool ExisteEmpleadoXZonaTrabajo(decimal codEmpleadoXZonaTrabajo, decimal codEmpleado, ref string codZona)
        {
            // Excludes the row with the given key, so checking a row that is being edited does not
            // match itself. Example: employee 7 has row 3 in zone "Z1". Calling with key 3 finds
            // no other row and returns false. Calling with key 0 returns true and sets codZona to
            // "Z1".
            string selectZonaPorEmpleado = "SELECT codzona FROM EmpleadoXZonaTrabajo_TSO WHERE codempleadoxzonatrabajo <> "
                + codEmpleadoXZonaTrabajo.ToString()
                + " AND codEmpleado = " + codEmpleado.ToString();

            // The scalar result is written into the ref argument, so the caller receives the found
            // zone. LeerEscalar is called with string.Empty as its second argument.
            codZona = (string)Motor.LeerEscalar(selectZonaPorEmpleado, string.Empty);

            // A null or empty zone counts as no other assignment.
            if (string.IsNullOrEmpty(codZona))
                return false;
            return true;
            }

        /// <summary>
        /// Metodo que valida si un empleado es activo
        /// </summary>
        public bool EsEmpleadoActivo(decimal codEmpleado)
        {
            // Looks for any VinculacionDet_TPP row for the employee with tiporeg equal to 2. The
            // literal 'activo' only makes the query return a non-empty value when such a row
            // exists.
            string selectEmpleadoActivo = "SELECT 'activo' FROM VinculacionDet_TPP WHERE codEmpleado = " + codEmpleado.ToString() + " AND tiporeg = 2";
                
            string existeEmpleado = (string)Motor.LeerEscalar(selectEmpleadoActivo, string.Empty);
            // No matching row, or an empty result, means the employee is not treated as active.
            if (string.IsNullOrEmpty(existeEmpleado))
                return false;

            return true;
        }

        /// <summary>
        /// Managed objects are disposed only when disposing is true. The fields are set to null in
        /// either case before the base class disposes its own state.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dsEmpleadoXZonaTrabajo.Dispose();
                this.dsEmpleadoXZonaTrabajoFlt.Dispose();
                this.cnBD.Dispose();
                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcDel.Dispose();
                this.dcSel.Dispose();
            }
            this.dsEmpleadoXZonaTrabajo = null;
            this.dsEmpleadoXZonaTrabajoFlt = null;
            this.cnBD = null;
            this.dcIns = null;
            this.dcUpd = null;
            this.dcDel = null;
            this.dcSel = null;
            base.Dispose(disposing);
        }
        #endregion
    }
}
