/*
 * Reads, inserts, updates and deletes rows of Novedad_TPE, keyed by factor code, employee code and
 * consecutive number, checking a permission before each operation and writing an audit entry. One
 * dataset, select command and adapter are shared: Seleccionar fills the dataset table that
 * DataSource exposes. The write methods reuse Seleccionar to take snapshots of the affected row,
 * which they serialize to JSON for the audit trail. Each write rebuilds its own command's text and
 * parameters on every call. Two helper queries build literal SQL through Motor.Sql and read a
 * single scalar.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using System.Data.Common;

namespace EvbeLio.PE.BD
{
    public class NovedadBD : BaseBD
    {
        /// <summary>
        /// Holds the Novedad_TPE table that Seleccionar fills and DataSource returns; every write
        /// method overwrites its contents by calling Seleccionar.
        /// </summary>
        private NovedadDs dsNovedad;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        private IDbDataAdapter daDatos;

        public NovedadBD(Motor motor)
            : base(motor)
        {
            this.dsNovedad = new NovedadDs();
            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            this.dcDel = this.Motor.CrearCommand(this.cnBD);
            // The adapter is bound to dcSel once here, so Seleccionar only has to change that
            // command's text and parameters before loading.
            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);
        }

        /// <summary>
        /// Loads the rows matching the three key values into DataSource. The audit entry is written
        /// only when aplicaAuditoria is true; the write methods pass false and then log their own
        /// entry.
        /// </summary>
        public void Seleccionar(string codFactor, decimal codEmpleado, decimal consecutivo, bool aplicaAuditoria = false)
        {
            this.Motor.Seguridad.Permiso("Novedad", "S");
            // The same command object is reused on every call, so parameters from the previous
            // call are cleared before new ones are added.
            this.dcSel.Parameters.Clear();
            this.dcSel.CommandText = "SELECT codfactor, codempleado, consecutivo, fecha, valor FROM Novedad_TPE WHERE codfactor = " + this.Motor.CrearParam(this.dcSel, "CodFactor", codFactor) + " and codempleado = " + this.Motor.CrearParam(this.dcSel, "CodEmpleado", codEmpleado) + " and consecutivo = " + this.Motor.CrearParam(this.dcSel, "Consecutivo", consecutivo);
            this.Motor.CargarDatos(this.dsNovedad, this.daDatos, "Novedad_TPE");
            if (aplicaAuditoria)
            {
                string json = this.Motor.Auditoria.SerializarJson(this.DataSource);
                this.Motor.Auditoria.Pista("PE", "Novedad", "S", json);
            }
        }

        /// <summary>
        /// Builds a new command rather than reusing dcSel, and appends one condition for each
        /// argument that is not DBNull.Value. For example, passing values for codFactor and
        /// codEmpleado and DBNull.Value for fecha appends two conditions.
        /// </summary>
        public IDbCommand CargarFiltro(object codFactor, object codEmpleado, object fecha)
        {
            this.Motor.Seguridad.Permiso("Novedad", "S");
            IDbCommand dcSel = this.Motor.CrearCommand(this.cnBD);
            {
                if (codFactor != DBNull.Value) dcSel.CommandText += " AND CODFACTOR = " + this.Motor.CrearParam(dcSel, "CodFactor", codFactor);
                if (codEmpleado != DBNull.Value) dcSel.CommandText += " AND CODEMPLEADO = " + this.Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado);
                if (fecha != DBNull.Value) dcSel.CommandText += " AND FECHA = " + this.Motor.CrearParam(dcSel, "Fecha", fecha);
                return dcSel;
            }
        }

        public void Insertar(string codFactor, decimal codEmpleado, decimal consecutivo, DateTime fecha, decimal valor)
        {
            this.Motor.Seguridad.Permiso("Novedad", "I");
            this.dcIns.Parameters.Clear();
            this.dcIns.CommandText = "INSERT INTO Novedad_TPE (codfactor, codempleado, consecutivo, fecha, valor) VALUES (" + this.Motor.CrearParam(this.dcIns, "CodFactor", codFactor) + ", " + this.Motor.CrearParam(this.dcIns, "CodEmpleado", codEmpleado) + ", " + this.Motor.CrearParam(this.dcIns, "Consecutivo", consecutivo) + ", " + this.Motor.CrearParam(this.dcIns, "Fecha", fecha) + ", " + this.Motor.CrearParam(this.dcIns, "Valor", valor) + ")";
            this.Motor.EjecutarNoQuery(this.dcIns);
            // The row is read back after the insert, so the audit JSON reflects what was stored.
            this.Seleccionar(codFactor, codEmpleado, consecutivo, false);
            string json = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.Auditoria.Pista("PE", "Novedad", "I", json);
        }

        public void Actualizar(string codFactor, decimal codEmpleado, decimal consecutivo, DateTime fecha, decimal valor)
        {
            this.Motor.Seguridad.Permiso("Novedad", "U");
            this.dcUpd.Parameters.Clear();
            this.dcUpd.CommandText = "UPDATE Novedad_TPE SET fecha = " + this.Motor.CrearParam(this.dcUpd, "Fecha", fecha) + ",  valor = " + this.Motor.CrearParam(this.dcUpd, "Valor", valor) + " WHERE codfactor = " + this.Motor.CrearParam(this.dcUpd, "CodFactor", codFactor) + " AND codempleado = " + this.Motor.CrearParam(this.dcUpd, "CodEmpleado", codEmpleado) + " AND consecutivo = " + this.Motor.CrearParam(this.dcUpd, "Consecutivo", consecutivo);
            // The UPDATE is prepared but not yet run; this snapshot becomes valorAnt. Running
            // EjecutarNoQuery before this read would record the new values as the previous ones.
            this.Seleccionar(codFactor, codEmpleado, consecutivo, false);
            string valorAnt = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.EjecutarNoQuery(this.dcUpd);
            // A second read after the update gives the new values, which are logged next to
            // valorAnt.
            this.Seleccionar(codFactor, codEmpleado, consecutivo, false);
            string json = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.Auditoria.Pista("PE", "Novedad", "U", json, valorAnt);
        }

        public void Eliminar(string codFactor, decimal codEmpleado, decimal consecutivo)
        {
            this.Motor.Seguridad.Permiso("Novedad", "D");
            this.dcDel.Parameters.Clear();
            this.dcDel.CommandText = "DELETE FROM Novedad_TPE WHERE codfactor = " + this.Motor.CrearParam(this.dcDel, "CodFactor", codFactor) + " AND codempleado = " + this.Motor.CrearParam(this.dcDel, "CodEmpleado", codEmpleado) + " AND consecutivo = " + this.Motor.CrearParam(this.dcDel, "Consecutivo", consecutivo);
            // The row is serialized before the DELETE runs, because afterwards there would be
            // nothing left to read for the audit entry.
            this.Seleccionar(codFactor, codEmpleado, consecutivo, false);
            string json = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.EjecutarNoQuery(this.dcDel);
            this.Motor.Auditoria.Pista("PE", "Novedad", "D", json);
        }

        public bool ExisteNovedadEnFecha(string codFactor, decimal codEmpleado, DateTime fecha)
        {
            // Builds literal SQL with Motor.Sql formatting helpers instead of command parameters;
            // the employee code is inserted with ToString.
            string comando = "SELECT 1 FROM Novedad_TPE WHERE codfactor = " + this.Motor.Sql.Cadena(codFactor) + " AND codempleado = " + codEmpleado.ToString() + " AND fecha = " + this.Motor.Sql.Fecha(fecha);
            // The scalar is converted to an int and then to a bool, so a returned 1 gives true and
            // 0 gives false.
            return Convert.ToBoolean(Convert.ToInt32(this.Motor.LeerEscalar(comando, 0)));
        }

        public decimal ObtenerMaxConsecutivo(string codFactor, decimal codEmpleado)
        {
            string comando = "SELECT MAX(consecutivo) FROM Novedad_TPE WHERE codfactor = " + this.Motor.Sql.Cadena(codFactor) + " AND codempleado = " + codEmpleado.ToString();
            return Convert.ToDecimal(this.Motor.LeerEscalar(comando, 0));
        }

        public DataTable DataSource
        {
            get
            {
                return this.dsNovedad.Tables["Novedad_TPE"];
            }
        }

        /// <summary>
        /// When disposing is true, the dataset, the connection and the four commands are disposed.
        /// In both cases the fields are then set to null before the base class runs its own
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dsNovedad.Dispose();
                this.cnBD.Dispose();
                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcSel.Dispose();
                this.dcDel.Dispose();
            }
            this.dsNovedad = null;
            this.cnBD = null;
            this.dcIns = null;
            this.dcUpd = null;
            this.dcSel = null;
            this.dcDel = null;
            base.Dispose(disposing);
        }
    }
}
