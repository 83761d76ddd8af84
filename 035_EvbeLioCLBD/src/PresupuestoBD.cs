/*
 * Reads and writes rows of Presupuesto_TCL through the Motor object it is given. The constructor
 * builds parameterised insert, update, delete and select-by-key commands once, all on one shared
 * connection; Insertar, Actualizar, Borrar and Seleccionar then only fill those parameters and run
 * them. Each of these four methods first calls Motor.Seguridad.Permiso with an action letter (I,
 * U, S or D) and, after running, records the values as text through Motor.Auditoria.Pista.
 * CargarFiltro builds a separate search query joined with PresupuestoEstado_TCL from whichever
 * criteria are not empty, and the Valida methods run one-off count queries.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Administra los datos de los capitulos presupuestales
    /// </summary>
    public class PresupuestoBD : BaseBD
    {
        #region Variables Globales de la Clase

        /// <summary>
        /// Typed dataset that Seleccionar fills through daDatos and that DataSource reads.
        /// </summary>
        private PresupuestoDs dsPresupuesto;
        /// <summary>
        /// The four CRUD commands are built once in the constructor and reused on every call, while
        /// dcSelFiltro is created anew by each CargarFiltro call.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel, dcSelFiltro;
        private IDbConnection cnBD;
        /// <summary>
        /// daDatos wraps dcSel, and daFiltro wraps whichever dcSelFiltro the last CargarFiltro call
        /// created.
        /// </summary>
        private IDbDataAdapter daDatos, daFiltro;
        private PresupuestoFltDs dsFiltro;
        #endregion

        #region Constructor y destructor de la clase
        /// <summary>
        /// Constructor de la clase Presupuesto
        /// </summary>
        /// <param name="MotorBD"></param>
        public PresupuestoBD(Motor MotorBD) : base(MotorBD)
        {
            dsPresupuesto = new PresupuestoDs();
            //Inicializar el objeto IDbConnection
            cnBD = Motor.CrearConnection();
            // All four commands are created on cnBD, the one connection this object owns and
            // disposes.
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter is tied to dcSel here, so Seleccionar only has to set the CodPresupuesto
            // parameter before loading.
            daDatos = Motor.CrearDataAdapter(dcSel);
            // Each placeholder comes from Motor.CrearParam under a name, and the public methods
            // later set values through Motor.ValorParam using the same names, so renaming a
            // parameter means changing it in both places.
            dcIns.CommandText = "Insert into Presupuesto_TCL(" +
                "CodPresupuesto,"+
 "Presupuesto,"+
 "CodPresupuestoEstado) values(" +
 Motor.CrearParam(dcIns, "CodPresupuesto") + "," +
 Motor.CrearParam(dcIns, "Presupuesto") + "," +
 Motor.CrearParam(dcIns, "CodPresupuestoEstado") + ")";
            // Only Presupuesto and CodPresupuestoEstado are rewritten; CodPresupuesto is the only
            // condition in the where clause, so Actualizar cannot change the code itself.
            dcUpd.CommandText = "Update Presupuesto_TCL set " +
                "Presupuesto=" + Motor.CrearParam(dcUpd, "Presupuesto")+","+
 "CodPresupuestoEstado=" + Motor.CrearParam(dcUpd, "CodPresupuestoEstado") + 
 " where "+
 "CodPresupuesto=" + Motor.CrearParam(dcUpd, "CodPresupuesto");
            // Removes every row whose CodPresupuesto matches the parameter.
            dcDel.CommandText = "Delete from Presupuesto_TCL " + 
                " where " +
 "CodPresupuesto=" + Motor.CrearParam(dcDel, "CodPresupuesto");
            dcSel.CommandText = "Select CodPresupuesto,Presupuesto,CodPresupuestoEstado"+
                " from Presupuesto_TCL "+
                " where "+
 " CodPresupuesto=" + Motor.CrearParam(dcSel, "CodPresupuesto");
        }

        /// <summary>
        /// Destructor de la clase
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // When disposing is true, the connection, the dataset and the four CRUD commands are
            // disposed; in both cases the fields are then set to null and the base class does its
            // own cleanup.
            if (disposing)
            {
                cnBD.Dispose();
                dsPresupuesto.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsPresupuesto = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Métodos Públicos de la Clase
        /// <summary>
        /// Inserta los datos de un capitulo presupuestal
        /// </summary>
        public void Insertar(decimal CodPresupuesto, String Presupuesto, decimal CodPresupuestoEstado)
        {
            // The audit text is built before the permission check, so a null Presupuesto throws on
            // ToString here before anything is checked or run. For example, (7, "Gastos", 1) gives
            // " CodPresupuesto=7 Presupuesto=Gastos CodPresupuestoEstado=1".
            string parametros = " CodPresupuesto=" + CodPresupuesto.ToString() +
 " Presupuesto=" + Presupuesto.ToString() +
 " CodPresupuestoEstado=" + CodPresupuestoEstado.ToString();
            // Permission for action "I" on "Presupuesto" is requested before any parameter is set
            // or the insert runs.
            Motor.Seguridad.Permiso("Presupuesto", "I");
            Motor.ValorParam(dcIns, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcIns, "Presupuesto", Presupuesto);
            Motor.ValorParam(dcIns, "CodPresupuestoEstado", CodPresupuestoEstado);
            // Pista comes after EjecutarNoQuery, so if the insert throws, no audit entry is
            // written.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "Presupuesto", "I", parametros);
        }
        /// <summary>
        /// Actualiza los datos de un capitulo presupuestal
        /// </summary>
        public void Actualizar(decimal CodPresupuesto, String Presupuesto, decimal CodPresupuestoEstado)
        {
            string parametros = " CodPresupuesto=" + CodPresupuesto.ToString() +
 " Presupuesto=" + Presupuesto.ToString() +
 " CodPresupuestoEstado=" + CodPresupuestoEstado.ToString() ;
            // Follows the same order as Insertar, with action code "U": permission, parameters,
            // update, then audit entry.
            Motor.Seguridad.Permiso("Presupuesto", "U");
            Motor.ValorParam(dcUpd, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcUpd, "Presupuesto", Presupuesto);
            Motor.ValorParam(dcUpd, "CodPresupuestoEstado", CodPresupuestoEstado);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "Presupuesto", "U", parametros);
        }
        /// <summary>
        /// Busca un capitulo presupuestal por su codigo
        /// </summary>
        public void Seleccionar(decimal CodPresupuesto)
        {
            string parametros = " CodPresupuesto=" + CodPresupuesto.ToString();
            Motor.Seguridad.Permiso("Presupuesto", "S");
            // Only the key needs setting, because daDatos already wraps dcSel.
            Motor.ValorParam(dcSel, "CodPresupuesto", CodPresupuesto);
            // Loads into the "Presupuesto_TCL" table of dsPresupuesto, which is the table name
            // that DataSource reads.
            Motor.CargarDatos(dsPresupuesto, daDatos, "Presupuesto_TCL");
            Motor.Auditoria.Pista("CL", "Presupuesto", "S", parametros);            
        }
        /// <summary>
        /// Borrar un capitulo presupuestal
        /// </summary>
        public void Borrar(decimal CodPresupuesto)
        {
            // The audit text holds only the key, since that is all the delete uses.
            string parametros = " CodPresupuesto=" + CodPresupuesto.ToString();
            Motor.Seguridad.Permiso("Presupuesto", "D");
            Motor.ValorParam(dcDel, "CodPresupuesto", CodPresupuesto);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "Presupuesto", "D", parametros);            
        }
        /// <summary>
        /// Retorna un dataTable el cual está lleno de datos de un capitulo 
        /// presupuestal
        /// </summary>
        public DataTable DataSource
        {
            // Reads the table that Seleccionar loads into.
            get { return dsPresupuesto.Tables["Presupuesto_TCL"]; }
        }
        /// <summary>
        /// Carga el filtro de busqueda de un capitulo presupuestal
        /// </summary>
        public void CargarFiltro(object CodPresupuesto, String Presupuesto, object CodPresupuestoEstado)
        {
            // Each criterion is tested through ToString: an empty result skips it, and a null
            // argument throws.
            string sSql;
            string sWhere = "";
            //Inicializar variables
            dcSelFiltro = Motor.CrearCommand(cnBD);
            // A new command, dataset and adapter are made on each call and stored in fields, so
            // DataSourceFiltro reads from whichever was made last.
            dsFiltro = new PresupuestoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            //Valores del Where
            sSql ="SELECT P.CodPresupuesto,P.Presupuesto,E.PresupuestoEstado,E.Opciones " +
                "From Presupuesto_TCL P, PresupuestoEstado_TCL E " +
                "where P.CodPresupuestoEstado = E.CodPresupuestoEstado ";
            // Criteria go into the SQL text as literals through Motor.Sql helpers rather than as
            // parameters, and each one starts with " And" because the base query already ends with
            // the join condition. For example, CodPresupuesto 5 with the other two empty appends
            // only " And P.CodPresupuesto=" followed by what Motor.Sql.Numero("5") returns.
            if (CodPresupuesto.ToString() != "")
                sWhere += " And P.CodPresupuesto=" + Motor.Sql.Numero(CodPresupuesto.ToString());
            if (Presupuesto.ToString() != "")
                sWhere += " And " + Motor.Sql.DividirParaLike(Presupuesto, "P.Presupuesto");
            if (CodPresupuestoEstado.ToString() != "")
                sWhere += " And P.CodPresupuestoEstado=" + Motor.Sql.Numero(CodPresupuestoEstado.ToString());
            //Ejecutar comando
            dcSelFiltro.CommandText = sSql + sWhere;
            // Fills the table "Filtro", which is the name DataSourceFiltro reads.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            //Cerrar conexion y destruir objetos temporales
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
        /// <summary>
        /// Retonar el comando para el filtro de busqueda de un capitulo
        /// presupuestal
        /// </summary>
        public IDbCommand CargarFiltroII(object CodPresupuesto, String Presupuesto, object CodPresupuestoEstado)
        {
            // Unlike CargarFiltro, this method adds values as parameters created with CrearParam
            // and returns the command without running it; its text holds only the appended
            // conditions, each starting with " And " and using unprefixed column names.
            IDbCommand dcFiltro;
            dcFiltro = Motor.CrearCommand(cnBD);
            { 
            //Valores del Where
            if (CodPresupuesto.ToString() != "")
                dcFiltro.CommandText = dcFiltro.CommandText + " And CodPresupuesto =" + Motor.CrearParam(dcFiltro, "CodPresupuesto",
                    CodPresupuesto.ToString());
            // This call passes dcFiltro to DividirParaLike as well, using the overload that
            // receives the command.
            if (Presupuesto.ToString() != "")
                dcFiltro.CommandText = dcFiltro.CommandText + 
                    " And " + Motor.Sql.DividirParaLike(Presupuesto, "Presupuesto", dcFiltro);
            if (CodPresupuestoEstado.ToString() != "")
                dcFiltro.CommandText = dcFiltro.CommandText + " And CodPresupuestoEstado =" + Motor.CrearParam(dcFiltro, "CodPresupuestoEstado",
                    CodPresupuestoEstado.ToString());
            }
            //Entregar el comando
             return dcFiltro;
        }

        /// <summary>
        /// Returns true when no row has this CodPresupuesto and false when at least one does.
        /// </summary>
        public bool ValidaCodPresupuesto(decimal CodPresupuesto)
        {
            decimal numero;
            IDbCommand dcValida = Motor.CrearCommand(cnBD);
            try
            {
                //Valores del Where
                dcValida.CommandText = "Select Count(CodPresupuesto) " +
                    "From Presupuesto_TCL " +
                    "Where CodPresupuesto=" + Motor.CrearParam(dcValida, "CodPresupuesto", CodPresupuesto.ToString());
                // The count is converted to text and parsed as a decimal, with 0 passed as the
                // second argument to LeerEscalar.
                numero = decimal.Parse(Motor.LeerEscalar(dcValida, 0).ToString());
                if (numero > 0)
                    return false;
                else
                    return true; 
            }
            finally
            {
                //Cerrar conexion y destruir objetos temporales
                if (dcValida != null)
                    dcValida.Dispose();
            }
        }

        /// <summary>
        /// Returns true when at least one row has CodPresupuestoEstado '3', the only state value
        /// this query checks; the using block disposes the command on every path.
        /// </summary>
        public bool ValidaExistePresupuestoEjecucion()
        {
            decimal numero;
            using (IDbCommand dcValida = Motor.CrearCommand(cnBD))
            {

                //Valores del Where
                dcValida.CommandText = "Select Count(CodPresupuestoEstado) " +
                    "From Presupuesto_TCL " +
                    "Where CodPresupuestoEstado='3'";
                numero = decimal.Parse(Motor.LeerEscalar(dcValida, 0).ToString());
                if (numero > 0)
                    return true;
                else
                    return false; 
            }
        }
        /// <summary>
        /// Retorna un dataTable el cual está lleno de datos de un filtro de 
        /// busqueda de un capitulo presupuestal
        /// </summary>
        public DataTable DataSourceFiltro
        {
            // Reads the "Filtro" table loaded by CargarFiltro.
            get { return dsFiltro.Tables["Filtro"]; }
        }        
        #endregion
    }
}
