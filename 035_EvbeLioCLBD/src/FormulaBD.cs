/*
 * Reads and writes rows of the Formula_TCL table, keyed by the pair CodFormulaGrupo and
 * CodConcepto, through commands built once in the constructor on a single connection from Motor.
 * Insertar, Actualizar and Borrar check a permission, fill parameter values, run their command and
 * write an audit trail entry. That entry's JSON comes from reloading the affected row into
 * dsFormula with the three-argument Seleccionar overload, which skips the permission check and the
 * audit. CargarFiltro builds a joined search query from whichever filters are non-empty and loads
 * it into dsFiltro, which DataSourceFiltro reads. Two helpers return a count or a priority read as
 * a scalar.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Data.SqlClient;

namespace EvbeLio.CL.BD
{
    public class FormulaBD : BaseBD
    {

        #region Variables

        //Dataset
        private FormulaDs dsFormula;

        // Commandos de la base de datos
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        /// <summary>
        /// Shared by both Seleccionar overloads and wrapped by daDatos, so the key values set on it
        /// just before CargarDatos decide which row is loaded.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Rebuilt by each CargarFiltro call; CargarFiltroII declares its own local command of the
        /// same name and does not touch this field.
        /// </summary>
        private IDbCommand dcSelFiltro;

        // Conexion a la base de datos
        private IDbConnection cnBD;

        // Adaptadores con los que se llenara la tabla de la base de datos
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Recreated around dcSelFiltro on every CargarFiltro call.
        /// </summary>
        private IDbDataAdapter daFiltro;

        //Dataset
        public DataSet dsFiltro;


        #endregion

        #region //Constructor
        //Constructor de la clase 
        public FormulaBD(Motor MotorBD
            ): base(MotorBD)
        {
            // Each command is created on cnBD and gets its parameters once, here, via CrearParam,
            // whose return value is placed in the SQL text; later methods only assign values by
            // the same names with ValorParam, so a renamed parameter must change in both places.
            dsFormula = new FormulaDs();

            //Conexion BD
            cnBD = Motor.CrearConnection();

            //Comandos SQL que se conectaran a la base de datos
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // Only the select command gets an adapter; insert, update and delete run through
            // EjecutarNoQuery.
            daDatos = Motor.CrearDataAdapter(dcSel);

            //Comando INSERT 
            dcIns.CommandText = "Insert into Formula_TCL(CodFormulaGrupo,CodConcepto,Prioridad,FormulaFuente,Formula,TipoProceso,TipoRetact,Obs) " 
            + "values(" + Motor.CrearParam(dcIns,"CodFormulaGrupo") + "," + Motor.CrearParam(dcIns,"CodConcepto") 
            + "," + Motor.CrearParam(dcIns,"Prioridad") + "," + Motor.CrearParam(dcIns,"FormulaFuente") + "," 
            + Motor.CrearParam(dcIns,"Formula") + "," + Motor.CrearParam(dcIns,"TipoProceso") + "," + Motor.CrearParam(dcIns,"TipoRetact") + "," 
            + Motor.CrearParam(dcIns,"Obs") + ")";
             
            //Comando UPDATE       
            dcUpd.CommandText = "Update Formula_TCL set Prioridad=" + Motor.CrearParam(dcUpd,"Prioridad") + ",FormulaFuente=" + Motor.CrearParam(dcUpd,"FormulaFuente") + ",Formula=" + Motor.CrearParam(dcUpd,"Formula") + ",TipoProceso=" + Motor.CrearParam(dcUpd,"TipoProceso") + ",TipoRetact=" + Motor.CrearParam(dcUpd,"TipoRetact") + ",Obs=" + Motor.CrearParam(dcUpd,"Obs") + " where " 
             + " CodFormulaGrupo=" + Motor.CrearParam(dcUpd,"CodFormulaGrupo") + " And CodConcepto=" + Motor.CrearParam(dcUpd,"CodConcepto");
             
            //Comando DELETE
            dcDel.CommandText = "Delete from Formula_TCL " 
            + " where CodFormulaGrupo=" + Motor.CrearParam(dcDel,"CodFormulaGrupo") + " And CodConcepto=" + Motor.CrearParam(dcDel,"CodConcepto");
             
            //Comando SELECT
            dcSel.CommandText ="Select CodFormulaGrupo,CodConcepto,Prioridad,FormulaFuente,Formula,TipoProceso,TipoRetact,Obs "
            + " from Formula_TCL " 
            + " where CodFormulaGrupo=" + Motor.CrearParam(dcSel,"CodFormulaGrupo") + " And CodConcepto=" + Motor.CrearParam(dcSel,"CodConcepto");
            
        }

        #endregion

        #region // Dispose
        /// <summary>
        /// Disposes the connection, the dataset and the four fixed commands only when disposing is
        /// true, but clears the references in both cases before handing off to the base class;
        /// after this, any method or property that uses these fields finds them null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsFormula.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }

            // Asignar a nulo los recursos
            cnBD = null;
            dsFormula = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            // Liberar recursos desde la base
            base.Dispose(disposing);

        }
        #endregion




        #region // Metodos


        /// <summary>
        /// Inserts one row with all eight columns, taking Obs as an object, then reloads the new
        /// row by its key and records its JSON as the audit entry with action I.
        /// </summary>
        public void Insertar(decimal CodFormulaGrupo, String CodConcepto, decimal Prioridad, String FormulaFuente, String Formula, String TipoProceso, String TipoRetact, object Obs)
        {

            //Verifica los permisos del objeto con respecto al usuario actual, contra la tabla Permisos
            Motor.Seguridad.Permiso("Formula", "I");
            Motor.ValorParam(dcIns,"CodFormulaGrupo", CodFormulaGrupo );
            Motor.ValorParam(dcIns,"CodConcepto", CodConcepto );
            Motor.ValorParam(dcIns,"Prioridad", Prioridad );
            Motor.ValorParam(dcIns,"FormulaFuente", FormulaFuente );
            Motor.ValorParam(dcIns,"Formula", Formula );
            Motor.ValorParam(dcIns,"TipoProceso", TipoProceso );
            Motor.ValorParam(dcIns,"TipoRetact", TipoRetact );
            Motor.ValorParam(dcIns,"Obs", Obs );
            Motor.EjecutarNoQuery(dcIns);
            //Trae la ultima tupla insertada
            Seleccionar(CodFormulaGrupo, CodConcepto,true);
            // The audit JSON is whatever Formula_TCL holds after the reload, so the insert has to
            // run first for the new row to appear in it.
            string sDatos = Motor.Auditoria.SerializarJson(this.dsFormula.Tables["Formula_TCL"]);
            Motor.Auditoria.Pista("CL","Formula", "I", sDatos);
        
        }

        
         /// <summary>
         /// Changes the six non-key columns of the row matching the two codes, so the key itself
         /// cannot be changed here. The row is read before and after the update, so the audit entry
         /// carries both the new JSON and the previous one.
         /// </summary>
         public void Actualizar(decimal CodFormulaGrupo, String CodConcepto, decimal Prioridad, String FormulaFuente, String Formula, String TipoProceso, String TipoRetact, object Obs)
        {

            //Verifica los permisos del objeto con respecto al usuario actual, contra la tabla Permisos
            Motor.Seguridad.Permiso("Formula", "U");
            Motor.ValorParam(dcUpd,"CodFormulaGrupo", CodFormulaGrupo );
            Motor.ValorParam(dcUpd,"CodConcepto", CodConcepto );
            Motor.ValorParam(dcUpd,"Prioridad", Prioridad );
            Motor.ValorParam(dcUpd,"FormulaFuente", FormulaFuente );
            Motor.ValorParam(dcUpd,"Formula", Formula );
            Motor.ValorParam(dcUpd,"TipoProceso", TipoProceso );
            Motor.ValorParam(dcUpd,"TipoRetact", TipoRetact );
            Motor.ValorParam(dcUpd,"Obs", Obs );

            // This reload has to come before EjecutarNoQuery; run afterwards, it would read the
            // new values and sDatosAnt would equal sDatos.
            Seleccionar(CodFormulaGrupo, CodConcepto,true);
            string sDatosAnt = Motor.Auditoria.SerializarJson(this.dsFormula.Tables["Formula_TCL"]);
            Motor.EjecutarNoQuery(dcUpd);
            
            Seleccionar(CodFormulaGrupo,CodConcepto,true);
            string sDatos = Motor.Auditoria.SerializarJson(this.dsFormula.Tables["Formula_TCL"]);
            Motor.Auditoria.Pista("CL","Formula", "U", sDatos, sDatosAnt);

        }

        /// <summary>
        /// Loads the row for the key pair into Formula_TCL, checking the S permission and auditing
        /// the read. Insertar, Actualizar and Borrar call the three-argument overload instead,
        /// which does neither.
        /// </summary>
        public void Seleccionar(decimal CodFormulaGrupo, String CodConcepto) 
        {
            //Verifica los permisos del objeto con respecto al usuario actual, contra la tabla Permisos
            Motor.Seguridad.Permiso("Formula", "S");
            Motor.ValorParam(dcSel,"CodFormulaGrupo", CodFormulaGrupo );
            Motor.ValorParam(dcSel,"CodConcepto", CodConcepto );
            //Carga los datos
            Motor.CargarDatos(this.dsFormula, daDatos, this.dsFormula.Formula_TCL.TableName); 
            string sDatos = Motor.Auditoria.SerializarJson(this.dsFormula.Tables["Formula_TCL"]);
            Motor.Auditoria.Pista("CL","Formula", "S", sDatos);
        }

        /// <summary>
        /// The condition reduces to this: load unless the provider is OLE DB while a transaction is
        /// active. In that case nothing is read, and Formula_TCL keeps its earlier contents, which
        /// callers then serialize for the audit.
        /// </summary>
        public void Seleccionar(decimal CodFormulaGrupo, String CodConcepto, bool auditoriaConsulta) 
        {
            if (this.Motor.Certificado.ProveedorBD != EVROLIN.HG.BD.EnumProveedorBD.Oledb || (this.Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.Oledb && this.Motor.TransaccionActiva == false))
            {
                Motor.ValorParam(dcSel,"CodFormulaGrupo", CodFormulaGrupo );
                Motor.ValorParam(dcSel,"CodConcepto", CodConcepto );
                //Trae el datos del registro si es un comando SELECT
                Motor.CargarDatos(this.dsFormula, daDatos, this.dsFormula.Formula_TCL.TableName); 
             }
        }

        public void Borrar(decimal CodFormulaGrupo, String CodConcepto) 
        {

            //Borra un registro de la tabla Formula y la menciona en la auditoria

            //Verifica los permisos del objeto con respecto al usuario actual, contra la tabla Permisos
            Motor.Seguridad.Permiso("Formula", "D");
            Motor.ValorParam(dcDel,"CodFormulaGrupo", CodFormulaGrupo );
            Motor.ValorParam(dcDel,"CodConcepto", CodConcepto );
            // The row is captured before the delete runs, since afterwards it no longer exists;
            // the audit call passes it as the previous data and an empty string as the new data.
            Seleccionar(CodFormulaGrupo, CodConcepto,true);
            string sDatos = Motor.Auditoria.SerializarJson(this.dsFormula.Tables["Formula_TCL"]);
            Motor.EjecutarNoQuery(dcDel);
            
            //Guarda en la tabla de Auditoria
            Motor.Auditoria.Pista("CL","Formula", "D", "", sDatos);

        }

        /// <summary>
        /// A filter left as an empty string adds nothing, but null is not treated as empty and
        /// passes its check. For example, CodConcepto "A1" with all other arguments empty runs the
        /// base query plus " and F.CodConcepto = " and the parameter text from CrearParam, listing
        /// that concept's formulas across all groups.
        /// </summary>
        public void CargarFiltro( string CodConcepto,  string Concepto,  string TipoRetact,  string CodFormulaGrupo,  string TipoConcepto) 
        {
            //Descripcion: Este metodo realiza consultas Like al Identificador  Nombre.
            //Si no existe concordancia con algun parametro trae todos los registros de la tabla del filtro correspondiente.

            String SQLFiltro;
            String SQLWhereF;

            // Joins each formula to its concept, its group and the CLCTC domain entry, whose
            // Descripcion is returned as TipoConcepto. Every optional filter starts with "and", so
            // it extends this WHERE clause.
            SQLFiltro = "Select  F.CodFormulaGrupo CodFormulaGrupo,  F.CodConcepto CodConcepto,  Concepto,  FormulaGrupo,  Descripcion TipoConcepto,  FormulaFuente" 
            + " From "
            + " Formula_TCL F, "
            + " Concepto_TCL C, "
            + " FormulaGrupo_TCL FG, "
            + " Dominio_TH D "
            + " Where "
            + " C.CodConcepto = F.CodConcepto "
            + " and FG.CodFormulaGrupo = F.CodFormulaGrupo "
            + " and D.CodDominio = 'CLCTC' and D.Codigo = C.TipoConcepto";

            SQLWhereF = "";
            dcSelFiltro = Motor.CrearCommand(cnBD);
            if (CodConcepto != "")
            {
                // A null CodConcepto reaches ToString here and throws.
                SQLWhereF = SQLWhereF + " and F.CodConcepto = " + Motor.CrearParam(dcSelFiltro, "CodConcepto", CodConcepto.ToString());
            }
            if (Concepto != "")
            {
                // The condition text for Concepto comes from DividirParaLike, which receives
                // dcSelFiltro.
                SQLWhereF = SQLWhereF + " and " + Motor.Sql.DividirParaLike(Concepto, "Concepto", dcSelFiltro);
            }
            if (TipoRetact != "")
            {
                SQLWhereF = SQLWhereF + " and TipoRetact =  " + Motor.CrearParam(dcSelFiltro, "TipoRetact", TipoRetact);
            }
                        
                        
                        if (CodFormulaGrupo != "")
            {
                SQLWhereF = SQLWhereF + " and F.CodFormulaGrupo =" + Motor.CrearParam(dcSelFiltro, "CodFormulaGrupo", CodFormulaGrupo);
            }
            if (TipoConcepto != "")
            {
                SQLWhereF = SQLWhereF + " and C.TipoConcepto = " + Motor.CrearParam(dcSelFiltro, "TipoConcepto", TipoConcepto);
            }

            // A new FormulaFltDs replaces dsFiltro on every call, and the command text is set only
            // after every filter parameter has been created on it.
            dsFiltro = new EvbeLio.CL.BD.FormulaFltDs(); 
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = SQLFiltro + SQLWhereF;
            Motor.CargarDatos(dsFiltro , daFiltro, "Filtro",true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();

        }


        /// <summary>
        /// Creates a fresh command and, for each non-empty argument, appends one and-condition with
        /// its parameter to the command's text. It returns the command without running or disposing
        /// it, so the caller holds it.
        /// </summary>
        public IDbCommand CargarFiltroII( string CodConcepto,  string Concepto,  string TipoRetact,  string CodFormulaGrupo,  string TipoConcepto) 
        {
            //Descripcion: Este metodo realiza consultas Like al Identificador  Nombre.
            //Si no existe concordancia con algun parametro trae todos los registros de la tabla del filtro correspondiente.

            IDbCommand dcSelFiltro;
            
            dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (CodConcepto != "")
                {
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and CodConcepto = " + Motor.CrearParam(dcSelFiltro, "CodConcepto", CodConcepto.ToString());
                }
                if (Concepto != "")
                {
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and " + Motor.Sql.DividirParaLike(Concepto, "Concepto", dcSelFiltro);
                }
                if (TipoRetact != "")
                {
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and TipoRetact = " + Motor.CrearParam(dcSelFiltro, "TipoRetact", TipoRetact);
                }
                if (CodFormulaGrupo != "")
                {
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and CodFormulaGrupo =" + Motor.CrearParam(dcSelFiltro, "CodFormulaGrupo", CodFormulaGrupo);
                }
                if (TipoConcepto != "")
                {
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " and TipoConcepto = " + Motor.CrearParam(dcSelFiltro, "TipoConcepto", TipoConcepto);
                }
            }
            return dcSelFiltro;
        }

        /// <summary>
        /// Counts the Formula_TCL rows with this concept and group, so 0 means the pair is not used
        /// yet. The scalar is parsed through its text, so a count of 1 comes back as 1m. The using
        /// block disposes the command even though the return happens inside it.
        /// </summary>
        public decimal ValidaConceptoXGrupo (String CodConcepto, decimal CodFormulaGrupo)
        {
            IDbCommand dcCount;
            using (dcCount = Motor.CrearCommand(cnBD))
            {
                dcCount.CommandText = "Select count(*) From Formula_TCL " 
                + " Where CodConcepto = " + Motor.CrearParam(dcCount, "CodConcepto", CodConcepto) 
                + " and CodFormulaGrupo = " + Motor.CrearParam(dcCount, "CodFormulaGrupo", CodFormulaGrupo);
                object obj = Motor.LeerEscalar(dcCount, 0);
                return decimal.Parse(obj.ToString());
            }
        }

        /// <summary>
        /// Runs a parameterless Prioridad query over EsquemaFormula_VCL joined to Concepto_TCL and
        /// parses the scalar's text as a decimal; a result that is not numeric text makes
        /// decimal.Parse throw.
        /// </summary>
        public decimal ValidaPrioridad ()
        {
            string SQLEF = "Select  Prioridad "
            + " From "
            + " EsquemaFormula_VCL EF, "
            + " Concepto_TCL C "
            + " Where "
            + " C.CodConcepto = EF.CodConcepto ";
            object obj = Motor.LeerEscalar(SQLEF, 0);
            decimal Prioridad = decimal.Parse(obj.ToString());
            return Prioridad;
        }



        #endregion

        #region // Propiedades
        /// <summary>
        /// dsFiltro is assigned only by CargarFiltro, so that call has to come first; before it,
        /// the field is null.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }

        /// <summary>
        /// Exposes the rows last loaded by either Seleccionar overload, including the reloads done
        /// by Insertar, Actualizar and Borrar.
        /// </summary>
        public DataTable DataSource
        {
            get { return this.dsFormula.Tables["Formula_TCL"]; }
        }

        #endregion
       
    }
}
