/*
 * Reads, inserts and updates contract rows keyed by NumVinculacion, and answers lookups on them
 * and on related catalog tables. The constructor builds parameterized SELECT, INSERT and UPDATE
 * commands on one connection taken from Motor. The public methods then check permissions, fill
 * parameters by name, run the command and write an audit trail. Two datasets are kept apart: one
 * feeds callers through DataSource, the other is reloaded only to take audit snapshots. Two small
 * list classes at the end set up LsSel with a table, a key column and a display expression.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;
using System.Linq;

namespace EvbeLio.PP.BD
{
    public class ContratoBD: BaseBD
    {
        #region Atributos
        /// <summary>
        /// Filled only by the one-argument Seleccionar and exposed through DataSource, so it
        /// reflects the last explicit read, not later inserts or updates.
        /// </summary>
        private ContratoDs dsContrato;
        /// <summary>
        /// Reloaded by the two-argument Seleccionar for audit snapshots, so taking them never
        /// changes what DataSource shows.
        /// </summary>
        private ContratoDs dsContratoAuditoria;
        /// <summary>
        /// Shared by all three commands built in the constructor.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcSel;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        /// <summary>
        /// Bound to dcSel, so each CargarDatos call through it runs the SELECT with whatever
        /// NumVinculacion value was last set on dcSel.
        /// </summary>
        private IDbDataAdapter daDatos;
        public const string CONTRATO = "CONTRATO";
        /// <summary>
        /// Allow-list for ObtenerCampoContrato. A requested field must equal one of these names,
        /// ignoring case, before it is concatenated into SQL.
        /// </summary>
        private static readonly string[] CamposContrato = new string[]
        {
            "NUMVINCULACION", "CODCONTRATOTIPO", "NUMCONTRATO", "NUMCDP", "FECHACDP",
            "VALORTOTAL", "CODUNIDADPRESUPUESTAL", "CODFUENTEPRESUPUESTAL", "CODCUENTAPRESUPUESTAL", "OBS", "OBJETOCONTRATO",
            "OBLIGACIONESCONTRATO", "REGIMENEMPLEADO", "NUMREGISTROPRESUPUESTAL", "FECHAREGISTROPRESUPUESTAL",
            "FECHAAPROBACIONPOLIZA", "NUMPOLIZA", "CODENTIDADASEGURADORA", "VALORCUOTA"
        };
        #endregion Atributos
        #region Constructores
        /// <summary>
        /// CrearParam is called with the command each placeholder belongs to, and its result is
        /// spliced into that command's SQL text. The names given here are the names ValorParam must
        /// use later, so renaming one side alone breaks the binding.
        /// </summary>
        public ContratoBD(Motor MotorBD) : base(MotorBD)
        {
            this.dsContrato = new ContratoDs();
            this.dsContratoAuditoria = new ContratoDs();
            this.cnBD = this.Motor.CrearConnection();
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);
            // Returns at most the rows for a single NumVinculacion. The column list matches
            // CamposContrato.
            this.dcSel.CommandText = "SELECT "
                                                    + "NUMVINCULACION, "
                                                    + "CODCONTRATOTIPO, "
                                                    + "NUMCONTRATO, "
                                                    + "NUMCDP, "
                                                    + "FECHACDP, "
                                                    + "VALORTOTAL, "
                                                    + "CODUNIDADPRESUPUESTAL, "
                                                    + "CODFUENTEPRESUPUESTAL, "
                                                    + "CODCUENTAPRESUPUESTAL, "
                                                    + "OBS, "
                                                    + "OBJETOCONTRATO, "
                                                    + "OBLIGACIONESCONTRATO, "
                                                    + "REGIMENEMPLEADO, "
                                                    + "NUMREGISTROPRESUPUESTAL, "
                                                    + "FECHAREGISTROPRESUPUESTAL, "
                                                    + "FECHAAPROBACIONPOLIZA, "
                                                    + "NUMPOLIZA, "
                                                    + "CODENTIDADASEGURADORA, "
                                                    + "VALORCUOTA "
                                                    + " FROM Contrato_TPP "
                                                    + " WHERE "
                                                    + "NumVinculacion = " + this.Motor.CrearParam(this.dcSel, "NumVinculacion")
                                                    ;
            // Placeholders follow the column list one for one. The three date columns are created
            // with DbType.Date, and the rest are left to CrearParam's default.
            this.dcIns.CommandText = "INSERT INTO CONTRATO_TPP "
                                                    + "( NUMVINCULACION, CODCONTRATOTIPO, NUMCONTRATO, NUMCDP, FECHACDP, "
                                                    + " VALORTOTAL, CODUNIDADPRESUPUESTAL, CODFUENTEPRESUPUESTAL, CODCUENTAPRESUPUESTAL, OBS, OBJETOCONTRATO, "
                                                    + "OBLIGACIONESCONTRATO, REGIMENEMPLEADO,NUMREGISTROPRESUPUESTAL,FECHAREGISTROPRESUPUESTAL, "
                                                    + "FECHAAPROBACIONPOLIZA, NUMPOLIZA,CODENTIDADASEGURADORA,VALORCUOTA) "
                                                    + " VALUES ("
                                                    + this.Motor.CrearParam(this.dcIns, "NumVinculacion") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "CodContratoTipo") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "NumContrato") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "NumCDP") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "FechaCDP", System.Data.DbType.Date) + ","
                                                    + this.Motor.CrearParam(this.dcIns, "ValorTotal") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "CodUnidadPresupuestal") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "CodFuentePresupuestal") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "CodCuentaPresupuestal") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "Obs") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "ObjetoContrato") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "ObligacionesContrato") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "RegimenEmpleado") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "NumRegistroPresupuestal") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "FechaRegistroPresupuestal", System.Data.DbType.Date) + ","
                                                    + this.Motor.CrearParam(this.dcIns, "FechaAprobacionPoliza", System.Data.DbType.Date) + ","
                                                    + this.Motor.CrearParam(this.dcIns, "NumPoliza") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "CodEntidadAseguradora") + ","
                                                    + this.Motor.CrearParam(this.dcIns, "ValorCuota") 
                                                    + ")";
            // Every column except NumVinculacion is overwritten, so callers must pass current
            // values for fields they do not mean to change. NumVinculacion appears only in the
            // WHERE clause.
            this.dcUpd.CommandText = "UPDATE CONTRATO_TPP SET "
                + " CodContratoTipo =" + this.Motor.CrearParam(this.dcUpd, "CodContratoTipo") + ","
                + " NumContrato =" + this.Motor.CrearParam(this.dcUpd, "NumContrato") + ","
                + " NumCDP =" + this.Motor.CrearParam(this.dcUpd, "NumCDP") + ","
                + " FechaCDP =" + this.Motor.CrearParam(this.dcUpd, "FechaCDP", System.Data.DbType.Date) + ","
                + " ValorTotal =" + this.Motor.CrearParam(this.dcUpd, "ValorTotal") + ","
                + " ValorCuota =" + this.Motor.CrearParam(this.dcUpd, "ValorCuota") + ","
                + " CodUnidadPresupuestal =" + this.Motor.CrearParam(this.dcUpd, "CodUnidadPresupuestal") + ","
                + " CodFuentePresupuestal =" + this.Motor.CrearParam(this.dcUpd, "CodFuentePresupuestal") + ","
                + " CodCuentaPresupuestal =" + this.Motor.CrearParam(this.dcUpd, "CodCuentaPresupuestal") + ","
                + " Obs =" + this.Motor.CrearParam(this.dcUpd, "Obs") + ","
                + " ObjetoContrato =" + this.Motor.CrearParam(this.dcUpd, "ObjetoContrato") + ","
                + " ObligacionesContrato =" + this.Motor.CrearParam(this.dcUpd, "ObligacionesContrato") + ","
                + " RegimenEmpleado =" + this.Motor.CrearParam(this.dcUpd, "RegimenEmpleado") + ","
                + " NumRegistroPresupuestal =" + this.Motor.CrearParam(this.dcUpd, "NumRegistroPresupuestal") + ","
                + " FechaRegistroPresupuestal =" + this.Motor.CrearParam(this.dcUpd, "FechaRegistroPresupuestal", System.Data.DbType.Date) + ","
                + " FechaAprobacionPoliza =" + this.Motor.CrearParam(this.dcUpd, "FechaAprobacionPoliza", System.Data.DbType.Date) + ","
                + " NumPoliza =" + this.Motor.CrearParam(this.dcUpd, "NumPoliza") + ","
                + " CodEntidadAseguradora =" + this.Motor.CrearParam(this.dcUpd, "CodEntidadAseguradora")

                + " WHERE NumVinculacion =" + this.Motor.CrearParam(this.dcUpd, "NumVinculacion")
                ;
        }

        /// <summary>
        /// Managed members are disposed only when disposing is true, but the fields are nulled in
        /// both cases. Any method called afterwards fails on a null reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Revisa si el recurso no ha sido liberado
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dsContrato.Dispose();
                this.dcSel.Dispose();
                this.dcIns.Dispose();
                this.dcUpd.Dispose();
            }
            this.cnBD = null;
            this.dsContrato = null;
            this.dcSel = null;
            this.dcIns = null;
            this.dcUpd = null;

            base.Dispose(disposing);
        }
        #endregion Constructores

        #region Metodos Públicos
        /// <summary>
        /// The permission check comes before the parameter is set, so a refused NumVinculacion
        /// never reaches the database. After loading, the whole Contrato table is serialized and
        /// logged with action "S".
        /// </summary>
        public void Seleccionar(decimal NumVinculacion)
        {
            this.Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            this.Motor.ValorParam(this.dcSel, "NumVinculacion", NumVinculacion);

            this.Motor.CargarDatos(this.dsContrato, this.daDatos, "Contrato");
            string jsonData = this.Motor.Auditoria.SerializarJson(this.dsContrato.Tables["Contrato"]);
            this.Motor.Auditoria.Pista("PP", "Contrato", "S", jsonData);
        }
        /// <summary>
        /// The condition reduces to "not (SqlClient with an active transaction)". In that one case
        /// nothing is loaded and the audit dataset keeps its previous contents, possibly empty. For
        /// example, inside a SqlClient transaction, Insertar logs whatever was loaded before.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, bool esAuditoriaConsulta)
        {
            if (this.Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !this.Motor.TransaccionActiva))
            {
                this.Motor.Seguridad.PermisoVinculacion(NumVinculacion);
                this.Motor.ValorParam(this.dcSel, "NumVinculacion", NumVinculacion);
                this.Motor.CargarDatos(this.dsContratoAuditoria, this.daDatos, "Contrato");
            }
        }
        /// <summary>
        /// Parameter order differs from Actualizar: here ValorCuota is last. Checks the
        /// "Empleado"/"I" permission and vinculacion access, binds every field, runs the INSERT,
        /// then reloads and logs the new row.
        /// </summary>
        public void Insertar(decimal NumVinculacion, decimal CodContratoTipo, string NumContrato, decimal NumCDP, object FechaCDP, decimal ValorTotal, string CodUnidadPresupuestal, string CodFuentePresupuestal, string CodCuentaPresupuestal, object Obs, object ObjetoContrato, string ObligacionesContrato, string RegimenEmpleado, object NumRegistroPresupuestal, object FechaRegistroPresupuestal, object FechaAprobacionPoliza, string NumPoliza, object CodEntidadAseguradora, object ValorCuota)
        {
            this.Motor.Seguridad.Permiso("Empleado", "I");
            this.Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            this.Motor.ValorParam(this.dcIns, "NumVinculacion", NumVinculacion);
            this.Motor.ValorParam(this.dcIns, "CodContratoTipo", CodContratoTipo);
            this.Motor.ValorParam(this.dcIns, "NumContrato", NumContrato);
            this.Motor.ValorParam(this.dcIns, "NumCDP", NumCDP);
            this.Motor.ValorParam(this.dcIns, "FechaCDP", FechaCDP);
            this.Motor.ValorParam(this.dcIns, "ValorTotal", ValorTotal);
            this.Motor.ValorParam(this.dcIns, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            this.Motor.ValorParam(this.dcIns, "CodFuentePresupuestal", CodFuentePresupuestal);
            this.Motor.ValorParam(this.dcIns, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            this.Motor.ValorParam(this.dcIns, "Obs", Obs);
            // Null or DBNull becomes a single space, so the ObjetoContrato column always receives
            // a non-null string.
            if (ObjetoContrato == null || ObjetoContrato == DBNull.Value)
                ObjetoContrato = " ";
            this.Motor.ValorParam(this.dcIns, "ObjetoContrato", ObjetoContrato);
            this.Motor.ValorParam(this.dcIns, "ObligacionesContrato", ObligacionesContrato);
            this.Motor.ValorParam(this.dcIns, "RegimenEmpleado", RegimenEmpleado);
            this.Motor.ValorParam(this.dcIns, "NumRegistroPresupuestal", NumRegistroPresupuestal);
            this.Motor.ValorParam(this.dcIns, "FechaRegistroPresupuestal", FechaRegistroPresupuestal);
            this.Motor.ValorParam(this.dcIns, "FechaAprobacionPoliza", FechaAprobacionPoliza);
            this.Motor.ValorParam(this.dcIns, "NumPoliza", NumPoliza);
            this.Motor.ValorParam(this.dcIns, "CodEntidadAseguradora", CodEntidadAseguradora);
            this.Motor.ValorParam(this.dcIns, "ValorCuota", ValorCuota);
            this.Motor.EjecutarNoQuery(this.dcIns);
            // Reloads the just-inserted row into the audit dataset so the trail records what the
            // database holds.
            this.Seleccionar(NumVinculacion, true);
            string jsonData = this.Motor.Auditoria.SerializarJson(this.dsContratoAuditoria.Tables["Contrato"]);
            // Unlike the read trail, this overload also receives NumVinculacion.
            this.Motor.Auditoria.Pista(NumVinculacion,"PP", "Contrato", "I", jsonData);
        }
        /// <summary>
        /// ValorCuota is the seventh argument here but the last in Insertar. Positional callers
        /// must follow each signature separately.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, decimal CodContratoTipo, string NumContrato, decimal NumCDP, object FechaCDP, decimal ValorTotal, object ValorCuota, string CodUnidadPresupuestal, string CodFuentePresupuestal, string CodCuentaPresupuestal, object Obs, object ObjetoContrato, string ObligacionesContrato, string RegimenEmpleado, object NumRegistroPresupuestal, object FechaRegistroPresupuestal, object FechaAprobacionPoliza, string NumPoliza, object CodEntidadAseguradora)
        {
            this.Motor.Seguridad.Permiso("Empleado", "U");
            this.Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            this.Motor.ValorParam(this.dcUpd, "NumVinculacion", NumVinculacion);
            this.Motor.ValorParam(this.dcUpd, "CodContratoTipo", CodContratoTipo);
            this.Motor.ValorParam(this.dcUpd, "NumContrato", NumContrato);
            this.Motor.ValorParam(this.dcUpd, "NumCDP", NumCDP);
            this.Motor.ValorParam(this.dcUpd, "FechaCDP", FechaCDP);
            this.Motor.ValorParam(this.dcUpd, "ValorTotal", ValorTotal);
            this.Motor.ValorParam(this.dcUpd, "ValorCuota", ValorCuota);
            this.Motor.ValorParam(this.dcUpd, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            this.Motor.ValorParam(this.dcUpd, "CodFuentePresupuestal", CodFuentePresupuestal);
            this.Motor.ValorParam(this.dcUpd, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            this.Motor.ValorParam(this.dcUpd, "Obs", Obs);
            // Same substitution as in Insertar: a missing ObjetoContrato is stored as " ".
            if (ObjetoContrato == null || ObjetoContrato == DBNull.Value)
                ObjetoContrato = " ";
            this.Motor.ValorParam(this.dcUpd, "ObjetoContrato", ObjetoContrato);
            this.Motor.ValorParam(this.dcUpd, "ObligacionesContrato", ObligacionesContrato);
            this.Motor.ValorParam(this.dcUpd, "RegimenEmpleado", RegimenEmpleado);
            this.Motor.ValorParam(this.dcUpd, "NumRegistroPresupuestal", NumRegistroPresupuestal);
            this.Motor.ValorParam(this.dcUpd, "FechaRegistroPresupuestal", FechaRegistroPresupuestal);
            this.Motor.ValorParam(this.dcUpd, "FechaAprobacionPoliza", FechaAprobacionPoliza);
            this.Motor.ValorParam(this.dcUpd, "NumPoliza", NumPoliza);
            this.Motor.ValorParam(this.dcUpd, "CodEntidadAseguradora", CodEntidadAseguradora);
            // The before-image must be taken and serialized before the UPDATE runs. Reading it
            // afterwards would capture the new values twice.
            this.Seleccionar(NumVinculacion, true); 
            string jsonDato = this.Motor.Auditoria.SerializarJson(this.dsContratoAuditoria.Tables["Contrato"]);
            this.Motor.EjecutarNoQuery(this.dcUpd);
            // Second reload captures the after-image.
            this.Seleccionar(NumVinculacion, true);
            string jsonData = this.Motor.Auditoria.SerializarJson(this.dsContratoAuditoria.Tables["Contrato"]);
            // The new snapshot is passed before the old one.
            this.Motor.Auditoria.Pista(NumVinculacion, "PP", "Contrato", "U", jsonData, jsonDato);
        }
        #endregion Métodos públicos

        #region Métodos Públicos Auxiliares
        /// <summary>
        /// Returns the Contrato table of dsContrato as last filled by the one-argument Seleccionar.
        /// </summary>
        public System.Data.DataTable DataSource
        {
            get { return this.dsContrato.Tables["Contrato"]; }
        }
        /// <summary>
        /// Counts rows with a non-null numcontrato for the vinculacion. NumVinculacion is written
        /// into the SQL as a decimal literal, and the scalar, with fallback 0, is parsed back
        /// through its string form. For example, two contracts give 2.
        /// </summary>
        public decimal VerificarContratoVinculacion(decimal NumVinculacion)
        {
            string strSQL = "";
            strSQL = " Select COUNT(numcontrato) from contrato_tpp where numvinculacion=" + NumVinculacion.ToString();     
            decimal exite=Decimal.Parse(this.Motor.LeerEscalar(strSQL, 0).ToString());
            return exite;
        }
        public string ObtenerCampoContrato(decimal NumVinculacion,string campo)
        {
            string strSQL = "";
            // A null campo becomes "" and is trimmed before matching. For example, " obs " matches
            // "OBS", and the canonical name from the list, not the caller's text, goes into the
            // query.
            string columna = CamposContrato.FirstOrDefault(c => string.Equals(c, (campo ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
            // Unknown or empty field names are refused with ArgumentException before any SQL is
            // built.
            if (columna == null)
                throw new ArgumentException("Campo de contrato no válido.", "campo");
            strSQL = " Select " + columna + " from contrato_tpp where numvinculacion=" + NumVinculacion.ToString();
            object valor = this.Motor.LeerEscalar(strSQL, " ");
            // Both branches yield valor.ToString(). Whatever LeerEscalar returns, including the "
            // " given as its second argument if it hands that back, is returned in string form.
            string campoSalida = (valor.ToString() != "") ? valor.ToString() : "";
            return campoSalida;
        }

        /// <summary>
        /// Looks up the unit's name by code. Null becomes "" and each single quote is doubled so
        /// the code stays inside the literal, so O'B is sent as 'O''B'.
        /// </summary>
        public string ObtenerUnidadPresupuestal(string CodUnidadPresupuestal)
        {
            string strSQL = "";
            strSQL = " Select unidadpresupuestal from unidadpresupuestal_tcl where codunidadpresupuestal='" + (CodUnidadPresupuestal ?? "").Replace("'", "''") + "'";
            object valor = this.Motor.LeerEscalar(strSQL, " ");
            string unidadpresupuestal = (valor.ToString() != "") ? valor.ToString() : "";
            return unidadpresupuestal;
        }
        /// <summary>
        /// Same lookup pattern against the fuentepresupuestal catalog, with the same quote doubling
        /// and null handling.
        /// </summary>
        public string ObtenerFuentePresupuestal(string CodFuentePresupuestal)
        {
            string strSQL = "";
            strSQL = " Select fuentepresupuestal from fuentepresupuestal_tcl where codfuentepresupuestal='" + (CodFuentePresupuestal ?? "").Replace("'", "''") + "'";
            object valor = this.Motor.LeerEscalar(strSQL, " ");
            string fuentepresupuestal = (valor.ToString() != "") ? valor.ToString() : "";
            return fuentepresupuestal;
        }
        /// <summary>
        /// Same lookup pattern against the cuentapresupuestal catalog.
        /// </summary>
        public string ObtenerCuentaPresupuestal(string CodCuentaPresupuestal)
        {
            string strSQL = "";
            strSQL = " Select cuentapresupuestal from cuentapresupuestal_tcl where codcuentapresupuestal='" + (CodCuentaPresupuestal ?? "").Replace("'", "''") + "'";
            object valor = this.Motor.LeerEscalar(strSQL, " ");
            string cuentapresupuestal = (valor.ToString() != "") ? valor.ToString() : "";
            return cuentapresupuestal;
        }
        #endregion Métodos Públicos
        /// <summary>
        /// Same lookup pattern, reading the insurer's name from EntidadAseguradora_TPP by its code.
        /// </summary>
        public string ObtenerEntidadAseguradora(string CodEntidadAseguradora)
        {
            string strSQL = "";
            strSQL = " Select EntidadAseguradora from EntidadAseguradora_TPP where CodEntidadAseguradora='" + (CodEntidadAseguradora ?? "").Replace("'", "''") + "'";
            object valor = this.Motor.LeerEscalar(strSQL, " ");
            string EntidadAseguradora = (valor.ToString() != "") ? valor.ToString() : "";
            return EntidadAseguradora;
        }

       
    }
  
    #region Listas de Selección
    /// <summary>
    /// Selection list over ContratoTipo_TPP, keyed by CodContratoTipo and showing ContratoTipo.
    /// </summary>
    public class TipoContratoLsSel : LsSel
    {
        public TipoContratoLsSel(Motor MotorBD)
            : base(MotorBD, "ContratoTipo_TPP", "CodContratoTipo", "ContratoTipo", false)
        {
        }
    }

    /// <summary>
    /// The display expression joins a literal '[', the Obligatorio column, ']', a space and
    /// REQUISITOCONTRATO using MotorBD.Sql.Concat(). For example, Obligatorio S with text X shows
    /// as "[S] X".
    /// </summary>
    public class RequisitoPagoLsSel : LsSel
    {
        public RequisitoPagoLsSel(Motor MotorBD)
            : base(MotorBD, "REQUISITOCONTRATO_TPP", "CodRequisito", "'['" + MotorBD.Sql.Concat() + "Obligatorio" + MotorBD.Sql.Concat() + "']'" + MotorBD.Sql.Concat() + "' '" + MotorBD.Sql.Concat() + "REQUISITOCONTRATO", false)
        {
        }
    }



    #endregion Listas de Selección
}
