/*
 * Gives access to the FormulaGrupo_TCL table through a caller-supplied Motor. The constructor
 * builds one connection and four parameterized commands once, and the insert, update, select and
 * delete methods then only set parameter values and run them. Each of those four methods first
 * calls Motor.Seguridad.Permiso with an operation letter (I, U, S or D) and writes an audit entry
 * through Motor.Auditoria.Pista after the database call returns. Seleccionar fills the typed
 * dataset read by DataSource, while CargarFiltro builds a query from literal values and loads the
 * table read by DataSourceFiltro.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class FormulaGrupoBD : BaseBD
    {
        #region/*---Atributos---*/
        /// <summary>
        /// Reused across Seleccionar calls; its "FormulaGrupo_TCL" table is what DataSource
        /// returns.
        /// </summary>
        private FormulaGrupoDs dsFormulaGrupo;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// One connection created in the constructor and shared by every command this class builds.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;
        #endregion/*---Atributos---*/
        #region/*---Constructores y destructores---*/
        public FormulaGrupoBD(Motor MotorBD) : base(MotorBD)
        {
            dsFormulaGrupo = new FormulaGrupoDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so CargarDatos in Seleccionar runs the keyed select built
            // below.
            daDatos = Motor.CrearDataAdapter(dcSel);
            // CrearParam registers a parameter on the command and returns its placeholder text;
            // the names used here must match the names later passed to ValorParam.
            dcIns.CommandText = "Insert into FormulaGrupo_TCL(CodFormulaGrupo,FormulaGrupo,Obs)" +
                                " values(" + Motor.CrearParam(dcIns, "CodFormulaGrupo")
                                + "," + Motor.CrearParam(dcIns, "FormulaGrupo")
                                + "," + Motor.CrearParam(dcIns, "Obs")
                                + ")";
            dcUpd.CommandText = "Update FormulaGrupo_TCL set FormulaGrupo=" + Motor.CrearParam(dcUpd, "FormulaGrupo")
                                +",Obs=" + Motor.CrearParam(dcUpd, "Obs")
                                +" where  CodFormulaGrupo=" + Motor.CrearParam(dcUpd, "CodFormulaGrupo");
            dcDel.CommandText = "Delete from FormulaGrupo_TCL  where  CodFormulaGrupo=" + Motor.CrearParam(dcDel, "CodFormulaGrupo");
            dcSel.CommandText = "Select CodFormulaGrupo,FormulaGrupo,Obs from FormulaGrupo_TCL  where  CodFormulaGrupo=" + Motor.CrearParam(dcSel, "CodFormulaGrupo");
        }

        /// <summary>
        /// The connection, dataset and four commands are disposed only when disposing is true, but
        /// the fields are cleared in both cases before base cleanup runs.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dsFormulaGrupo.Dispose();
                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcDel.Dispose();
                this.dcSel.Dispose();
            }
            cnBD = null;
            dsFormulaGrupo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        #endregion/*---Constructores y destructores---*/
        #region/*---Metodos---*/
        public void Insertar(Decimal CodFormulaGrupo,String FormulaGrupo,Object Obs)
        { 
            // Example: code 5, name "A" and Obs "x" give " CodFormulaGrupo=5 FormulaGrupo=A
            // Obs=x".
            string auditoria = " CodFormulaGrupo=" + CodFormulaGrupo.ToString() + " FormulaGrupo=" + FormulaGrupo.ToString() + " Obs=" + Obs.ToString();
            // Comes before any parameter is set, so nothing is executed unless the permission call
            // returns; the audit entry is written only after EjecutarNoQuery returns.
            Motor.Seguridad.Permiso("FormulaGrupo", "I");
            Motor.ValorParam(dcIns, "CodFormulaGrupo", CodFormulaGrupo);
            Motor.ValorParam(dcIns, "FormulaGrupo", FormulaGrupo);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "FormulaGrupo", "I", auditoria);
        }

        public void Actualizar(Decimal CodFormulaGrupo,String FormulaGrupo,Object Obs)
        { 
            string auditoria = " CodFormulaGrupo=" + CodFormulaGrupo.ToString() + " FormulaGrupo=" + FormulaGrupo.ToString() + " Obs=" + Obs.ToString();
            Motor.Seguridad.Permiso("FormulaGrupo", "U");
            // Parameters are assigned by name, so the key used in the where clause can be set
            // first.
            Motor.ValorParam(dcUpd, "CodFormulaGrupo", CodFormulaGrupo);
            Motor.ValorParam(dcUpd, "FormulaGrupo", FormulaGrupo);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "FormulaGrupo", "U", auditoria);
        }

        public void Seleccionar(Decimal CodFormulaGrupo)
        {
            string auditoria = " CodFormulaGrupo=" + CodFormulaGrupo.ToString();
            Motor.Seguridad.Permiso("FormulaGrupo", "S");
            Motor.ValorParam(dcSel, "CodFormulaGrupo", CodFormulaGrupo);
            // Results go into the "FormulaGrupo_TCL" table of dsFormulaGrupo.
            Motor.CargarDatos(dsFormulaGrupo, daDatos, "FormulaGrupo_TCL");
            Motor.Auditoria.Pista("CL", "FormulaGrupo", "S",auditoria);
        }

        public void Borrar(Decimal CodFormulaGrupo)
        {
            string auditoria = " CodFormulaGrupo=" + CodFormulaGrupo.ToString();
            Motor.Seguridad.Permiso("FormulaGrupo", "D");
            // Only the key is needed; the delete matches on CodFormulaGrupo alone.
            Motor.ValorParam(dcDel, "CodFormulaGrupo", CodFormulaGrupo);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "FormulaGrupo", "D", auditoria);
        }

        public void CargarFiltro(Object CodFormulaGrupo,Object FormulaGrupo)
        {
            string sql;
            string where = "";
            sql = "Select  CodFormulaGrupo,  FormulaGrupo  From  FormulaGrupo_TCL ";
            // An empty string skips this filter; otherwise the value is parsed as Decimal and
            // written back in invariant culture, so a comma-decimal input such as "12,5" becomes
            // 12.5 in the SQL, and non-numeric text throws FormatException.
            if (CodFormulaGrupo.ToString() != "") where = where + " Where CodFormulaGrupo = " + Decimal.Parse(CodFormulaGrupo.ToString()).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (FormulaGrupo.ToString() != "")
            {
                // The first condition added opens with Where and a later one with and; with both
                // arguments given the text reads " Where CodFormulaGrupo = 3 and FormulaGrupo = "
                // followed by the value returned by Motor.Sql.Cadena.
                if (where == "") where = where + " Where FormulaGrupo = " + Motor.Sql.Cadena(FormulaGrupo.ToString());
                else where = where + " and FormulaGrupo = " + Motor.Sql.Cadena(FormulaGrupo.ToString());
            }
            // A new command, dataset and adapter are created on every call and stored in the
            // fields.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new FormulaGrupoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = sql+where;
            // Rows land in a table named "Filtro", the name DataSourceFiltro looks up.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
        public IDbCommand CargarFiltroII(Object CodFormulaGrupo,Object FormulaGrupo)
        {
            IDbCommand dcSelFiltro;
            using(dcSelFiltro=Motor.CrearCommand(cnBD))
            {
                // One AND clause is appended per non-empty argument, each bound to a parameter
                // that CrearParam creates with the argument's string form as its value.
                if (CodFormulaGrupo.ToString() != "") dcSelFiltro.CommandText = dcSelFiltro.CommandText +" AND CodFormulaGrupo = "+Motor.CrearParam(dcSelFiltro,"CodFormulaGrupo",CodFormulaGrupo.ToString());
                if (FormulaGrupo.ToString() != "") dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND FormulaGrupo = "+Motor.CrearParam(dcSelFiltro,"FormulaGrupo",FormulaGrupo.ToString());
            }
            return dcSelFiltro;
        }
        #endregion/*---Metodos---*/
        #region/*---Propiedad---*/
        public System.Data.DataTable DataSourceFiltro
        {
            // dsFiltro stays null until CargarFiltro has run, so it must be called first.
            get { return dsFiltro.Tables["Filtro"]; }
        }

        public System.Data.DataTable DataSource
        {
            // Holds the rows loaded by the most recent Seleccionar call.
            get { return dsFormulaGrupo.Tables["FormulaGrupo_TCL"]; }
        }
        #endregion/*---Propiedad---*/
    }
}
