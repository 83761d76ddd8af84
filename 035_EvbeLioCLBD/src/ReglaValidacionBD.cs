/*
 * Wraps the ReglaValidacion_TCL table for the rest of the program: it inserts, updates, deletes
 * and loads rules by code, builds filter commands, and runs two counting or lookup queries. The
 * constructor prepares four parameterized commands on one connection, and each public operation
 * refills their parameters before running them. Insertar, Actualizar, Seleccionar and Borrar all
 * follow the same order: a permission check for the action letter, parameter values, execution,
 * then an audit entry. Seleccionar fills the shared dataset that DataSource and DataSourceFiltro
 * both expose, so it must run before those properties hold rows.
 */
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;



namespace EvbeLio.CL.BD {
    /// <summary>Esta clase tiene los metodos encargados de actualizar la información en la Base de Datos</summary>

    public class ReglaValidacionBD : BaseBD  {

        #region Atributos
        /// <summary>
        /// Holds the rows that Seleccionar loads; both DataTable properties read its
        /// ReglaValidacion_TCL table.
        /// </summary>
        private  ReglaValidacionDs dsReglaValidacion;
        /// <summary>
        /// The commands are built once in the constructor, all share cnBD, and are reused on every
        /// call with new parameter values.
        /// </summary>
        private  IDbCommand  dcIns;
        private  IDbCommand  dcUpd;
        private  IDbCommand  dcDel;
        private  IDbCommand  dcSel;
        private  IDbCommand  dcSelFiltro;
        private  IDbConnection  cnBD;
        private  IDbDataAdapter  daDatos;
        private  IDbDataAdapter  daFiltro;
        #endregion
        #region Constructores

        /// <summary>
        /// The connection is created before the commands that use it, and dcSel exists before the
        /// adapter that wraps it. For each name, the text returned by CrearParam is spliced into
        /// the SQL, and ValorParam later fills that same name.
        /// </summary>
        public ReglaValidacionBD(Motor MotorBD) : base (MotorBD) {
            dsReglaValidacion=new ReglaValidacionDs();
            cnBD   =Motor.CrearConnection();
            dcIns=Motor.CrearCommand(cnBD);
            dcUpd=Motor.CrearCommand(cnBD);
            dcDel=Motor.CrearCommand(cnBD);
            dcSel=Motor.CrearCommand(cnBD);
            daDatos=Motor.CrearDataAdapter(dcSel);
            dcIns.CommandText="Insert into ReglaValidacion_TCL(CodReglaValidacion,ReglaValidacion,Formula,Posfijo,MensajeError)" + 
                        " values(" +  Motor.CrearParam(dcIns,"CodReglaValidacion") + "," +  Motor.CrearParam(dcIns,"ReglaValidacion") + "," +  Motor.CrearParam(dcIns,"Formula") + "," +  Motor.CrearParam(dcIns,"Posfijo") + "," +  Motor.CrearParam(dcIns,"MensajeError") + ")";

            // CodReglaValidacion appears only in the WHERE clause, so an update never changes a
            // rule's code.
            dcUpd.CommandText="Update ReglaValidacion_TCL set ReglaValidacion=" +  Motor.CrearParam(dcUpd,"ReglaValidacion") + ",Formula=" +  Motor.CrearParam(dcUpd,"Formula") + ",Posfijo=" +  Motor.CrearParam(dcUpd,"Posfijo") + ",MensajeError=" +  Motor.CrearParam(dcUpd,"MensajeError") + " where  CodReglaValidacion=" +  Motor.CrearParam(dcUpd,"CodReglaValidacion");

            dcDel.CommandText="Delete from ReglaValidacion_TCL  where CodReglaValidacion=" +  Motor.CrearParam(dcDel,"CodReglaValidacion");

            dcSel.CommandText="Select CodReglaValidacion,ReglaValidacion,Formula,Posfijo,MensajeError from ReglaValidacion_TCL " +
                              " where CodReglaValidacion=" +  Motor.CrearParam(dcSel,"CodReglaValidacion");

        }

        #endregion
        #region Destructores
        /// <summary>
        /// When disposing is true, the connection, the dataset and the four prepared commands are
        /// released. The fields are set to null in either case before the base class is called.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                cnBD.Dispose();
                dsReglaValidacion.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD =null;
            dsReglaValidacion=null;
            dcIns=null;
            dcUpd=null;
            dcDel=null;
            dcSel=null;
            base.Dispose (disposing);
        }

        #endregion

        #region Metodos
        public void Insertar(string CodReglaValidacion,string ReglaValidacion,string Formula,string Posfijo,string MensajeError)  {
            string Info=" CodReglaValidacion=" + CodReglaValidacion + " ReglaValidacion=" + ReglaValidacion + " Formula=" + Formula + " Posfijo=" + Posfijo + "MensajeError=" + MensajeError;
            // The permission check comes before any parameter is set or any SQL runs.
            Motor.Seguridad.Permiso("ReglaValidacion", "I");
            Motor.ValorParam(dcIns,"CodReglaValidacion",CodReglaValidacion);
            Motor.ValorParam(dcIns,"ReglaValidacion",ReglaValidacion);
            Motor.ValorParam(dcIns,"Formula",Formula);
            Motor.ValorParam(dcIns,"Posfijo",Posfijo);
            Motor.ValorParam(dcIns,"MensajeError",MensajeError);
            Motor.EjecutarNoQuery(dcIns);
            // The audit entry is written after execution, so it is reached only if the earlier
            // calls return normally.
            Motor.Auditoria.Pista("CL", "ReglaValidacion", "I", Info);


        }
        public void Actualizar(string CodReglaValidacion,string ReglaValidacion,string Formula,string Posfijo,string MensajeError)  {
            string Info=" CodReglaValidacion=" + CodReglaValidacion + " ReglaValidacion=" + ReglaValidacion + " Formula=" + Formula + " Posfijo=" + Posfijo + "MensajeError=" + MensajeError;
            Motor.Seguridad.Permiso("ReglaValidacion", "U");
            Motor.ValorParam(dcUpd,"CodReglaValidacion",CodReglaValidacion);
            Motor.ValorParam(dcUpd,"ReglaValidacion",ReglaValidacion);
            Motor.ValorParam(dcUpd,"Formula",Formula);
            Motor.ValorParam(dcUpd,"Posfijo",Posfijo);
            Motor.ValorParam(dcUpd,"MensajeError",MensajeError);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "ReglaValidacion", "U", Info);
        }

        public void Seleccionar(string CodReglaValidacion ){
            string Info=" CodReglaValidacion=" + CodReglaValidacion ;
            Motor.Seguridad.Permiso("ReglaValidacion", "S");
            Motor.ValorParam(dcSel,"CodReglaValidacion",CodReglaValidacion);
            // Loads the matching row into dsReglaValidacion through daDatos, whose select command
            // is dcSel with the code set just above.
            Motor.CargarDatos(dsReglaValidacion, daDatos, "ReglaValidacion_TCL");
            Motor.Auditoria.Pista("CL", "ReglaValidacion", "S", Info);
        }

        public void Borrar(string CodReglaValidacion){
            string Info=" CodReglaValidacion=" + CodReglaValidacion;
            Motor.Seguridad.Permiso("ReglaValidacion", "D");
            Motor.ValorParam(dcDel,"CodReglaValidacion",CodReglaValidacion);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "ReglaValidacion", "D", Info);
        }

        /// <summary>
        /// Returns a new command on the shared connection that holds only filter conditions, and
        /// the caller receives it. Each non-empty argument adds one " AND ..." clause, and an empty
        /// string adds none. For example, ("R1", "") yields " AND CODREGLAVALIDACION=" followed by
        /// the parameter text for R1.
        /// </summary>
        public IDbCommand CargarFiltro( string CodReglaValidacion,string ReglaValidacion ) {
            IDbCommand dc;
            dc = Motor.CrearCommand(this.cnBD); { 
			    if (CodReglaValidacion !="" ) dc.CommandText = dc.CommandText + " AND " + "CODREGLAVALIDACION="+ Motor.CrearParam(dc,"CODREGLAVALIDACION",CodReglaValidacion);
									            // The name filter is built by
									            // Motor.Sql.DividirParaLike from the given text,
									            // column and command, rather than by a plain
									            // equality test.
									            if (ReglaValidacion !="" ) dc.CommandText = dc.CommandText+ " AND " + Motor.Sql.DividirParaLike(ReglaValidacion,"REGLAVALIDACION",dc) ;
            }
            return dc;
        }
        /// <summary>
        /// Counts the rows that match the concept code, group and concept class, and returns that
        /// count as a decimal. The string values pass through Motor.Sql.Cadena, while the group
        /// number is written directly as text.
        /// </summary>
        public decimal ValidaConceptoXGrupo(string CodConcepto, decimal CodReglaValidacionGrupo, string ClaseConcepto) {
            IDbCommand dc = Motor.CrearCommand(cnBD);
            dc.CommandText = "Select count(*) From ReglaValidacion_TCL " +
                         " Where CodConcepto = " + Motor.Sql.Cadena(CodConcepto)+
                         " and CodReglaValidacionGrupo = " + CodReglaValidacionGrupo.ToString()+
                         " and ClaseConcepto=" + Motor.Sql.Cadena(ClaseConcepto);
            // The scalar is turned into a string and parsed, so decimal.Parse throws a
            // FormatException if the result is not numeric text.
            decimal vParam = decimal.Parse(Motor.LeerEscalar(dc, 0).ToString());
            return vParam;
        }

        /// <summary>
        /// Reads Prioridad from the EsquemaReglaValidacion_VCL view joined to Concepto_TCL on
        /// CodConcepto, using no parameters.
        /// </summary>
        public decimal ValidaPrioridad() {
            IDbCommand dc = Motor.CrearCommand(cnBD);
            dc.CommandText = "Select " +
                        " Prioridad " +
                         " From " +
                         " EsquemaReglaValidacion_VCL EF, " +
                         " Concepto_TCL C " +
                         " Where " +
                         " C.CodConcepto = EF.CodConcepto ";
            decimal vParam = decimal.Parse(Motor.LeerEscalar(dc, 0).ToString());
            return vParam;
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Returns the same table as DataSource, the one filled by Seleccionar.
        /// </summary>
        public DataTable DataSourceFiltro{
            get{
                return dsReglaValidacion.Tables["ReglaValidacion_TCL"];
            }
        }	
        public DataTable DataSource{
            get{
                return dsReglaValidacion.Tables["ReglaValidacion_TCL"];
            }
        }		
        
        #endregion

    }

    /// <summary>
    /// A selection list over ReglaValidacion_TCL that uses CodReglaValidacion as its key and
    /// ReglaValidacion as the shown text.
    /// </summary>
    public class ReglaValidacionLsSel : LsSel  {
    public ReglaValidacionLsSel(Motor MotorBD,bool AgregarItemTodo) : base (MotorBD, "ReglaValidacion_TCL","CodReglaValidacion" ,"ReglaValidacion" ,false){
            // AgregarItemTodo is assigned only after the base constructor has run with false.
            this.AgregarItemTodo =AgregarItemTodo;
        }

    }
}    
