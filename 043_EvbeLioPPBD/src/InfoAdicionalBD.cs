/*
 * Reads and writes one employee's additional-information rows in InfoAdicional_TPP, keyed by
 * employee code plus info type, through four commands built once in the constructor on a single
 * shared connection. Each write method checks a permission letter, fills the reused command's
 * parameters, and records an audit trail whose JSON comes from rereading the row into a separate
 * audit dataset, so audit reads leave the table behind DataSource untouched. Update and delete
 * capture the row before executing; insert and update reread it afterwards. A few helpers run ad
 * hoc scalar queries for a date field, an existence check and an economic-activity lookup.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class InfoAdicionalBD : BaseBD
    {
        private InfoAdicionalDs dsInfoAdicional;
        /// <summary>
        /// Separate dataset filled only by the three-argument Seleccionar; the write methods
        /// serialize it for the audit trail.
        /// </summary>
        private InfoAdicionalDs dsInfoAdicionalAuditoria;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Single connection shared by every command, including the ones created later in
        /// ValidaActividadEconomica and CargarFiltro.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;
        public InfoAdicionalBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsInfoAdicional = new InfoAdicionalDs();
            dsInfoAdicionalAuditoria = new InfoAdicionalDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            daDatos = Motor.CrearDataAdapter(dcSel);

            // Commands are built once here and reused: each CrearParam call registers a named
            // parameter on its command and its returned text is spliced into the SQL as the
            // placeholder, so later calls only set values with ValorParam.
            dcIns.CommandText = "Insert into InfoAdicional_TPP(CodEmpleado,CodInfoAdicionalTipo,Valor,FechaIni,FechaFin) values(" + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "CodInfoAdicionalTipo") + "," + Motor.CrearParam(dcIns, "Valor") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date) + ")";
            dcUpd.CommandText = "Update InfoAdicional_TPP set  Valor=" + Motor.CrearParam(dcUpd, "Valor") + ",  FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date) + ", FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date) + " where  CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + " And CodInfoAdicionalTipo=" + Motor.CrearParam(dcUpd, "CodInfoAdicionalTipo");
            dcDel.CommandText = "Delete from InfoAdicional_TPP  where  CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + " And CodInfoAdicionalTipo=" + Motor.CrearParam(dcDel, "CodInfoAdicionalTipo");
            // The select returns only CodEmpleado, CodInfoAdicionalTipo and Valor, so audit JSON
            // built from it carries no FechaIni or FechaFin.
            dcSel.CommandText = "Select CodEmpleado,CodInfoAdicionalTipo,Valor from InfoAdicional_TPP  where  CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + " And CodInfoAdicionalTipo=" + Motor.CrearParam(dcSel, "CodInfoAdicionalTipo");
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsInfoAdicional.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            // Fields are nulled even when disposing is false, so any later call on this instance
            // fails with a NullReferenceException.
            cnBD = null;
            dsInfoAdicional = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        public void Insertar(decimal CodEmpleado, string CodInfoAdicionalTipo, string Valor, object FechaIni, object FechaFin)
        {
            Motor.Seguridad.Permiso("InfoAdicional", "I");
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "CodInfoAdicionalTipo", CodInfoAdicionalTipo);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.EjecutarNoQuery(dcIns);

            // Reread after the insert so the audit JSON holds the row as stored.
            this.Seleccionar(CodEmpleado, CodInfoAdicionalTipo, false);
            string vjson = Motor.Auditoria.SerializarJson(this.dsInfoAdicionalAuditoria.Tables["InfoAdicional_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InfoAdicional", "I", vjson);
        }
        public void Actualizar(decimal CodEmpleado, string CodInfoAdicionalTipo, string Valor, object FechaIni, object FechaFin)
        {
            Motor.Seguridad.Permiso("InfoAdicional", "U");
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodInfoAdicionalTipo", CodInfoAdicionalTipo);
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);

            // Order matters: snapshot before the update, execute, snapshot again, then Pista
            // receives the after JSON first and the before JSON second.
            this.Seleccionar(CodEmpleado, CodInfoAdicionalTipo, false);
            string vjsonAntes = Motor.Auditoria.SerializarJson(this.dsInfoAdicionalAuditoria.Tables["InfoAdicional_TPP"]);
            Motor.EjecutarNoQuery(dcUpd);
            this.Seleccionar(CodEmpleado, CodInfoAdicionalTipo, false);
            string vjsonDespues = Motor.Auditoria.SerializarJson(this.dsInfoAdicionalAuditoria.Tables["InfoAdicional_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InfoAdicional", "U", vjsonDespues, vjsonAntes);
        }
        public void Seleccionar(decimal CodEmpleado, string CodInfoAdicionalTipo)
        {
            Motor.Seguridad.Permiso("InfoAdicional", "S");
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodInfoAdicionalTipo", CodInfoAdicionalTipo);
            // Loads into dsInfoAdicional, the table DataSource returns; the read itself is then
            // recorded in the audit trail with action S.
            Motor.CargarDatos(dsInfoAdicional, daDatos, "InfoAdicional_TPP");
            string vjson = Motor.Auditoria.SerializarJson(this.dsInfoAdicional.Tables["InfoAdicional_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InfoAdicional", "S", vjson);
        }
        public void Seleccionar(decimal CodEmpleado, string CodInfoAdicionalTipo, bool auditoriaConsulta)
        {
            // Loads only when the provider is not OracleClient or no transaction is active;
            // otherwise dsInfoAdicionalAuditoria keeps whatever an earlier load left, and callers
            // serialize that. No permission check is made here.
            if ((Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient)
                || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "CodInfoAdicionalTipo", CodInfoAdicionalTipo);
                Motor.CargarDatos(dsInfoAdicionalAuditoria, daDatos, "InfoAdicional_TPP");
            }
        }
        public void Borrar(decimal CodEmpleado, string CodInfoAdicionalTipo)
        {
            Motor.Seguridad.Permiso("InfoAdicional", "D");
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "CodInfoAdicionalTipo", CodInfoAdicionalTipo);
            // The row is captured before deleting so the trail keeps the old values; the new-value
            // JSON passed to Pista is empty.
            this.Seleccionar(CodEmpleado, CodInfoAdicionalTipo, false);
            string vjson = Motor.Auditoria.SerializarJson(this.dsInfoAdicionalAuditoria.Tables["InfoAdicional_TPP"]);
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista(CodEmpleado, "PP", "InfoAdicional", "D", "", vjson);
        }
        public string ObtenerCampoFecha(decimal CodEmpleado, string CodInfoAdicionalTipo, string campo)
        {
            // campo is concatenated into the SQL text, so it must pass EsNombreColumna: for
            // example FechaIni passes, while 1Fecha and Fecha;x throw ArgumentException.
            if (!EsNombreColumna(campo))
                throw new ArgumentException("Nombre de columna no válido.", "campo");
            string strSQL = "";
            strSQL = " Select " + campo + " from infoadicional_tpp where codempleado=" + CodEmpleado.ToString() + " AND codinfoadicionaltipo = " + Motor.Sql.Cadena(CodInfoAdicionalTipo);
            object valor = Motor.LeerEscalar(strSQL, DBNull.Value);
            string vretorno;

            // LeerEscalar was given DBNull.Value as its fallback, so no row and a null column both
            // yield an empty string.
            if (valor != DBNull.Value)
                vretorno = valor.ToString(); else vretorno = "";


            return vretorno;
        }
        private static bool EsNombreColumna(string nombre)
        {
            // Accepts only non-empty names made of letters, digits and underscores that do not
            // start with a digit.
            if (string.IsNullOrEmpty(nombre) || char.IsDigit(nombre[0]))
                return false;
            foreach (char c in nombre)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }
        public string ValidaActividadEconomica(string CodActividad)
        {
            // A local command on the shared connection, disposed by using; it shadows the dcSel
            // field, so the reusable select and its parameters stay untouched.
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "select Actividad from ACTIVIDADECONOMICA_TH WHERE codActividad=" + Motor.CrearParam(dcSel, "codActividad", CodActividad) + " AND ACTIVO= " + Motor.CrearParam(dcSel, "ACTIVO", "S") + "";
                // Returns Actividad for the given code among rows with ACTIVO equal to S, with ""
                // passed as LeerEscalar's fallback value.
                return Motor.LeerEscalar(dcSel, "").ToString();
            }
        }
        public IDbCommand CargarFiltro(object CodEmpleado, object CodInfoAdicionalTipo)
        {
            IDbCommand dcQuery;
            dcQuery = Motor.CrearCommand(cnBD);
            {
                // Each non-empty argument appends one AND clause with its own parameter; empty
                // strings are skipped, a null argument throws from ToString, and the returned
                // command is not disposed here.
                if (CodEmpleado.ToString() != "")
                    dcQuery.CommandText = dcQuery.CommandText + " AND CODEMPLEADO =" + Motor.CrearParam(dcQuery, "CODEMPLEADO", CodEmpleado.ToString());
                if (CodInfoAdicionalTipo.ToString() != "")
                    dcQuery.CommandText = dcQuery.CommandText + " AND CODINFOADICIONALTIPO=" + Motor.CrearParam(dcQuery, "CODINFOADICIONALTIPO", CodInfoAdicionalTipo.ToString());
            }
            return dcQuery;
        }
        public bool ValidaInfoAdicionalExiste(decimal CodEmpleado, string CodInfoAdicionalTipo)
        {
            string strSQL = "Select CodInfoAdicionalTipo From InfoAdicional_TPP Where  CodEmpleado = " + CodEmpleado.ToString() + " and CodInfoAdicionalTipo = " + Motor.Sql.Cadena(CodInfoAdicionalTipo) + "";
            // Convert.ToString turns null or DBNull into "", so any non-empty key read back means
            // the row exists.
            string id = Convert.ToString(Motor.LeerEscalar(strSQL, ""));
            if (id == "") return false; else return true;
        }
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }
        public DataTable DataSource
        {
            get
            {
                return dsInfoAdicional.Tables["InfoAdicional_TPP"];
            }
        }
    }
}
