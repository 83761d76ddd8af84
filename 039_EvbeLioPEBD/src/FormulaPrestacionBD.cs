/*
 * Reads, inserts, updates and deletes rows of FormulaPrestacion_TPE, keyed by factor code, benefit
 * type and official type, and records audit trails of the changes. Each public operation first
 * asks Motor.Seguridad for a permission letter (S, I, U or D). It then fills one of four reusable
 * commands, all sharing the single connection created in the constructor. Seleccionar loads the
 * matching row into a shared dataset that DataSource exposes, and the write methods call it to
 * take before or after snapshots, which are serialized to JSON and passed to
 * Motor.Auditoria.Pista. Because every method reloads the same dataset, DataSource reflects
 * whichever selection ran last.
 */
using System;
using System.Data;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PE.BD {
    public class FormulaPrestacionBD : BaseBD {
        /// <summary>
        /// Single dataset reused by every Seleccionar call; audit snapshots are serialized from it,
        /// so after a write it holds that method's final selection.
        /// </summary>
        private FormulaPrestacionDs dsFormulaPrestacion;
        private IDbConnection cnBD;
        /// <summary>
        /// One command per operation, built once and refilled on each call; all four run on cnBD.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcSel, dcDel;
        /// <summary>
        /// Bound to dcSel, so it executes whatever query Seleccionar last placed there.
        /// </summary>
        private IDbDataAdapter daDatos;

        public FormulaPrestacionBD(Motor motor) : base(motor) {
            dsFormulaPrestacion = new FormulaPrestacionDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        public void Seleccionar(string codFactor, decimal codTipoPrestacion, decimal codTipoFuncionario, bool aplicaAuditoria = false) {
            Motor.Seguridad.Permiso("FormulaPrestacion", "S");
            // dcSel is reused, so parameters from the previous selection are dropped before
            // CrearParam adds new ones; the placeholder text it returns is spliced into the SQL.
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codfactor, codtipoprestacion, codtipofuncionario, prioridad, formulafuente, formula, observaciones, codtipopromedio, prioridaddescuento " +
                "FROM FormulaPrestacion_TPE " +
                "WHERE codfactor = " + Motor.CrearParam(dcSel, "CodFactor", codFactor) +
                " AND codtipoprestacion = " + Motor.CrearParam(dcSel, "CodTipoPrestacion", codTipoPrestacion) +
                " AND codtipofuncionario = " + Motor.CrearParam(dcSel, "CodTipoFuncionario", codTipoFuncionario);
            // Loads the result into the table named FormulaPrestacion_TPE, the same name
            // DataSource reads back.
            Motor.CargarDatos(dsFormulaPrestacion, daDatos, "FormulaPrestacion_TPE");
            // The write methods call Seleccionar with the default false and record their own
            // trail, so only direct selections requested with true are audited here.
            if (aplicaAuditoria) {
                string serializado = Motor.Auditoria.SerializarJson(DataSource);
                Motor.Auditoria.Pista("PE", "FormulaPrestacion", "S", serializado);
            }
        }

        /// <summary>
        /// Builds a new command whose text is only a chain of AND conditions, one for each argument
        /// that is not DBNull. Example: codFactor "A" with the other two DBNull gives " AND
        /// CODFACTOR = " plus one placeholder and one parameter; all three DBNull leave the text
        /// empty with no parameters.
        /// </summary>
        public IDbCommand CargarFiltro(object codFactor, object codTipoPrestacion, object codTipoFuncionario) {
            IDbCommand dcFiltro;
            dcFiltro = Motor.CrearCommand(cnBD);
            {
                if (codFactor != DBNull.Value) dcFiltro.CommandText += " AND CODFACTOR = " + Motor.CrearParam(dcFiltro, "CodFactor", codFactor);
                if (codTipoPrestacion != DBNull.Value) dcFiltro.CommandText += " AND CODTIPOPRESTACION = " + Motor.CrearParam(dcFiltro, "CodTipoPrestacion", codTipoPrestacion);
                if (codTipoFuncionario != DBNull.Value) dcFiltro.CommandText += " AND CODTIPOFUNCIONARIO = " + Motor.CrearParam(dcFiltro, "CodTipoFuncionario", codTipoFuncionario);
                return dcFiltro;
            }
        }

        /// <summary>
        /// Parameters are added in the column order of the INSERT list; observaciones and
        /// prioridadDescuento are typed object so callers can pass DBNull.
        /// </summary>
        public void Insertar(string codFactor, decimal codTipoPrestacion, decimal codTipoFuncionario, decimal prioridad, string formulaFuente, string formula, object observaciones, decimal codTipoPromedio, object prioridadDescuento) {
            Motor.Seguridad.Permiso("FormulaPrestacion", "I");
            dcIns.Parameters.Clear();
            dcIns.CommandText = "INSERT INTO FormulaPrestacion_TPE (codfactor, codtipoprestacion, codtipofuncionario, prioridad, formulafuente, formula, observaciones, codtipopromedio, prioridaddescuento) " +
                "VALUES (" + Motor.CrearParam(dcIns, "CodFactor", codFactor) +
                ", " + Motor.CrearParam(dcIns, "CodTipoPrestacion", codTipoPrestacion) +
                ", " + Motor.CrearParam(dcIns, "CodTipoFuncionario", codTipoFuncionario) +
                ", " + Motor.CrearParam(dcIns, "Prioridad", prioridad) +
                ", " + Motor.CrearParam(dcIns, "FormulaFuente", formulaFuente) +
                ", " + Motor.CrearParam(dcIns, "Formula", formula) +
                ", " + Motor.CrearParam(dcIns, "Observaciones", observaciones) +
                ", " + Motor.CrearParam(dcIns, "CodTipoPromedio", codTipoPromedio) +
                ", " + Motor.CrearParam(dcIns, "PrioridadDescuento", prioridadDescuento) + ")";
            // The row is inserted first and then read back by its key, so the audit trail holds
            // the values as stored.
            Motor.EjecutarNoQuery(dcIns);
            Seleccionar(codFactor, codTipoPrestacion, codTipoFuncionario);
            string serializado = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "FormulaPrestacion", "I", serializado);
        }

        public void Actualizar(string codFactor, decimal codTipoPrestacion, decimal codTipoFuncionario, decimal prioridad, string formulaFuente, string formula, object observaciones, decimal codTipoPromedio, object prioridadDescuento) {
            Motor.Seguridad.Permiso("FormulaPrestacion", "U");
            dcUpd.Parameters.Clear();
            dcUpd.CommandText = "UPDATE FormulaPrestacion_TPE " +
                "SET prioridad = " + Motor.CrearParam(dcUpd, "Prioridad", prioridad) +
                ",  formulafuente = " + Motor.CrearParam(dcUpd, "FormulaFuente", formulaFuente) +
                ",  formula = " + Motor.CrearParam(dcUpd, "Formula", formula) +
                ",  observaciones = " + Motor.CrearParam(dcUpd, "Observaciones", observaciones) +
                ",  codtipopromedio = " + Motor.CrearParam(dcUpd, "CodTipoPromedio", codTipoPromedio) +
                ",  prioridaddescuento = " + Motor.CrearParam(dcUpd, "PrioridadDescuento", prioridadDescuento) + " " +
                "WHERE codfactor = " + Motor.CrearParam(dcUpd, "CodFactor", codFactor) +
                " AND codtipoprestacion = " + Motor.CrearParam(dcUpd, "CodTipoPrestacion", codTipoPrestacion) +
                " AND codtipofuncionario = " + Motor.CrearParam(dcUpd, "CodTipoFuncionario", codTipoFuncionario);
            // The current row is selected and serialized before the update runs, giving the prior
            // state. After execution it is reloaded, so Pista receives the new state first and the
            // old one second.
            Seleccionar(codFactor, codTipoPrestacion, codTipoFuncionario);
            string serializado = Motor.Auditoria.SerializarJson(DataSource);
            Motor.EjecutarNoQuery(dcUpd);
            Seleccionar(codFactor, codTipoPrestacion, codTipoFuncionario);
            string serializado2 = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "FormulaPrestacion", "U", serializado2, serializado);
        }

        public void Eliminar(string codFactor, decimal codTipoPrestacion, decimal codTipoFuncionario) {
            Motor.Seguridad.Permiso("FormulaPrestacion", "D");
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM FormulaPrestacion_TPE " +
                "WHERE codfactor = " + Motor.CrearParam(dcDel, "CodFactor", codFactor) +
                " AND codtipoprestacion = " + Motor.CrearParam(dcDel, "CodTipoPrestacion", codTipoPrestacion) +
                " AND codtipofuncionario = " + Motor.CrearParam(dcDel, "CodTipoFuncionario", codTipoFuncionario);
            // The snapshot must be taken before the delete executes, since afterwards no row
            // matches the key.
            Seleccionar(codFactor, codTipoPrestacion, codTipoFuncionario);
            string serializado = Motor.Auditoria.SerializarJson(DataSource);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("PE", "FormulaPrestacion", "D", serializado);
        }

        /// <summary>
        /// Returns the table filled by the most recent Seleccionar, including the calls made inside
        /// Insertar, Actualizar and Eliminar.
        /// </summary>
        public DataTable DataSource {
            get {
                return dsFormulaPrestacion.Tables["FormulaPrestacion_TPE"];
            }
        }

        protected override void Dispose(bool disposing) {
            // The dataset, connection and commands are disposed only when disposing is true; the
            // fields are set to null in both paths before the base class finishes.
            if (disposing) {
                dsFormulaPrestacion.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }
            dsFormulaPrestacion = null;
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            dcDel = null;
            base.Dispose(disposing);
        }
    }
}
