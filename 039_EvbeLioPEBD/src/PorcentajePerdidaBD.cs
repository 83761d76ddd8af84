/*
 * Handles the `PorcentajePerdida_TPE` table through raw commands and a DataSet, with a permission
 * check and an audit trail entry on each operation. The connection, three commands and the data
 * adapter are created once in the constructor and reused. `Seleccionar` loads rows into the
 * DataSet, and `DataSource` exposes that table. `Insertar` and `Actualizar` call `Seleccionar`
 * again to capture the stored row as JSON for the audit trail. An insert records the state after
 * the change; an update records the state before and after.
 */
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.PE.BD
{
    public class PorcentajePerdidaBD : BaseBD
    {
        /// <summary>
        /// Filled by `Seleccionar`. Its `PorcentajePerdida_TPE` table is what `DataSource` returns
        /// and what every audit entry serializes.
        /// </summary>
        private PorcentajePerdidaDs dsPorcentajePerdida;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcSel;
        private IDbDataAdapter daDatos;

        public PorcentajePerdidaBD(Motor motor) : base(motor)
        {
            this.dsPorcentajePerdida = new PorcentajePerdidaDs();
            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            // The adapter is bound to `dcSel`, so changing `dcSel`'s text changes what
            // `CargarDatos` loads.
            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);
        }

        /// <summary>
        /// Requires the "S" permission. Because the command is reused, old parameters are cleared
        /// before the placeholder returned by `CrearParam` is built into the text. An audit entry
        /// is written only when `aplicaAuditoria` is true.
        /// </summary>
        public void Seleccionar(decimal codPrestacionEconomica, bool aplicaAuditoria = false)
        {
            this.Motor.Seguridad.Permiso("PorcentajePerdida", "S");
            this.dcSel.Parameters.Clear();
            this.dcSel.CommandText = "SELECT codprestacioneconomica, valor FROM PorcentajePerdida_TPE WHERE codprestacioneconomica = " +
                                     this.Motor.CrearParam(this.dcSel, "CodPrestacionEconomica", codPrestacionEconomica);
            this.Motor.CargarDatos(this.dsPorcentajePerdida, this.daDatos, "PorcentajePerdida_TPE");

            if (aplicaAuditoria)
            {
                string json = this.Motor.Auditoria.SerializarJson(this.DataSource);
                this.Motor.Auditoria.Pista("PE", "PorcentajePerdida", "S", json);
            }
        }

        /// <summary>
        /// Requires the "I" permission. After the insert, the row is read back without auditing
        /// that read, and the stored row is serialized for a single "I" audit entry.
        /// </summary>
        public void Insertar(decimal codPrestacionEconomica, decimal valor)
        {
            this.Motor.Seguridad.Permiso("PorcentajePerdida", "I");
            this.dcIns.Parameters.Clear();
            this.dcIns.CommandText = $"INSERT INTO PorcentajePerdida_TPE (codprestacioneconomica, valor) VALUES (" +
                                     $"{this.Motor.CrearParam(this.dcIns, "CodPrestacionEconomica", codPrestacionEconomica)}, " +
                                     $"{this.Motor.CrearParam(this.dcIns, "Valor", valor)})";
            this.Motor.EjecutarNoQuery(this.dcIns);
            this.Seleccionar(codPrestacionEconomica);
            string json = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.Auditoria.Pista("PE", "PorcentajePerdida", "I", json);
        }

        /// <summary>
        /// Order matters: the select before execution captures the old row and the select after
        /// captures the new one. `Pista` receives the final JSON first, then the initial JSON.
        /// </summary>
        public void Actualizar(decimal codPrestacionEconomica, decimal valor)
        {
            this.Motor.Seguridad.Permiso("PorcentajePerdida", "U");
            this.dcUpd.Parameters.Clear();
            this.dcUpd.CommandText = $"UPDATE PorcentajePerdida_TPE SET " +
                                     $"valor = {this.Motor.CrearParam(this.dcUpd, "Valor", valor)} " +
                                     $"WHERE codprestacioneconomica = {this.Motor.CrearParam(this.dcUpd, "CodPrestacionEconomica", codPrestacionEconomica)}";
            this.Seleccionar(codPrestacionEconomica);
            string jsonIni = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.EjecutarNoQuery(this.dcUpd);
            this.Seleccionar(codPrestacionEconomica);
            string jsonFin = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.Auditoria.Pista("PE", "PorcentajePerdida", "U", jsonFin, jsonIni);
        }
        
        /// <summary>
        /// Reflects only what the last `Seleccionar` call loaded.
        /// </summary>
        public DataTable DataSource => this.dsPorcentajePerdida.Tables["PorcentajePerdida_TPE"];

        /// <summary>
        /// The DataSet, connection and commands are disposed only on the managed path, and the
        /// references are cleared in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dsPorcentajePerdida.Dispose();
                this.cnBD.Dispose();
                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcSel.Dispose();
            }
            this.dsPorcentajePerdida = null;
            this.cnBD = null;
            this.dcIns = null;
            this.dcUpd = null;
            this.dcSel = null;
            base.Dispose(disposing);
        }
    }
}
