/*
 * Reads and writes rows of PresupuestoDet_TCL, which are keyed by four values: a numeric
 * CodPresupuesto plus unit, source and account codes held as strings. The constructor builds the
 * insert, update, delete and select commands once on one shared connection. Each public write or
 * read requests Motor.Seguridad.Permiso first and records Motor.Auditoria.Pista afterwards.
 * CargarFiltro joins detail rows with their header, the header's state and three catalogue tables
 * to produce a search result that carries descriptions. The Valida methods and
 * OpcionEstadoPresupuesto run one-off lookups that return a code's description, one row's initial
 * appropriation, or the Opciones value of a header's state.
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
    public class PresupuestoDetBD : BaseBD
    {
        #region Variables Globales de la Clase

        /// <summary>
        /// Typed dataset that Seleccionar fills and DataSource reads.
        /// </summary>
        private PresupuestoDetDs dsPresupuestoDet;
        /// <summary>
        /// The four CRUD commands share cnBD and are built once, while dcSelFiltro is replaced on
        /// each CargarFiltro call.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel, dcSelFiltro, dcSelVista;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos, daFiltro, daVista;
        /// <summary>
        /// Replaced on each CargarFiltro call; DataSourceFiltro reads from whichever was made last.
        /// </summary>
        private PresupuestoDetFltDs dsFiltro;
        public DataSet dsVista;
        #endregion

        #region Constructor y destructor de la clase
        /// <summary>
        /// Constructor de la clase PresupuestoDet
        /// </summary>
        /// <param name="MotorBD"></param>
        public PresupuestoDetBD(Motor MotorBD) : base(MotorBD)
        {
            dsPresupuestoDet = new PresupuestoDetDs();
            //Inicializar el objeto IDbConnection
            cnBD = Motor.CrearConnection();
            // All four commands are created on cnBD, the one connection this object owns and
            // disposes.
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // daDatos wraps dcSel, so Seleccionar only sets the four key parameters before
            // loading.
            daDatos = Motor.CrearDataAdapter(dcSel);
            // Inserts six values; each placeholder name here must match the name Insertar passes
            // to Motor.ValorParam.
            dcIns.CommandText = "Insert into PresupuestoDet_TCL(" +
                "CodPresupuesto,"+
 "CodUnidadPresupuestal,"+
 "CodFuentePresupuestal,"+
 "CodCuentaPresupuestal,"+
 "ApropiacionInicial,"+
 "Obs) values(" +
 Motor.CrearParam(dcIns, "CodPresupuesto") + "," +
 Motor.CrearParam(dcIns, "CodUnidadPresupuestal") + "," +
 Motor.CrearParam(dcIns, "CodFuentePresupuestal") + "," +
 Motor.CrearParam(dcIns, "CodCuentaPresupuestal") + "," +
 Motor.CrearParam(dcIns, "ApropiacionInicial") + "," +
 Motor.CrearParam(dcIns, "Obs") + ")";
            // Only ApropiacionInicial and Obs are rewritten. All four codes form the where clause,
            // so a row is matched only when all four agree, and Actualizar cannot change any part
            // of the key.
            dcUpd.CommandText = "Update PresupuestoDet_TCL set " +
                "ApropiacionInicial=" + Motor.CrearParam(dcUpd, "ApropiacionInicial")+","+
 "Obs=" + Motor.CrearParam(dcUpd, "Obs") + 
 " where "+
 "CodPresupuesto=" + Motor.CrearParam(dcUpd, "CodPresupuesto") + " And " +
 "CodUnidadPresupuestal=" + Motor.CrearParam(dcUpd, "CodUnidadPresupuestal") + " And " +
 "CodFuentePresupuestal=" + Motor.CrearParam(dcUpd, "CodFuentePresupuestal") + " And " +
 "CodCuentaPresupuestal=" + Motor.CrearParam(dcUpd, "CodCuentaPresupuestal");
            // Deletes the rows that match all four key values.
            dcDel.CommandText = "Delete from PresupuestoDet_TCL " + 
                " where " +
 "CodPresupuesto=" + Motor.CrearParam(dcDel, "CodPresupuesto") + " And " +
 "CodUnidadPresupuestal=" + Motor.CrearParam(dcDel, "CodUnidadPresupuestal") + " And " +
 "CodFuentePresupuestal=" + Motor.CrearParam(dcDel, "CodFuentePresupuestal") + " And " +
 "CodCuentaPresupuestal=" + Motor.CrearParam(dcDel, "CodCuentaPresupuestal");
            // Uses the same four-part key as the update and delete; the listed columns are the
            // ones Seleccionar loads.
            dcSel.CommandText = "Select CodPresupuesto,CodUnidadPresupuestal,CodFuentePresupuestal,CodCuentaPresupuestal,ApropiacionInicial,Obs"+
                " from PresupuestoDet_TCL "+
                " where "+
 " CodPresupuesto=" + Motor.CrearParam(dcSel, "CodPresupuesto") + " And " +
 "CodUnidadPresupuestal=" + Motor.CrearParam(dcSel, "CodUnidadPresupuestal") + " And " +
 "CodFuentePresupuestal=" + Motor.CrearParam(dcSel, "CodFuentePresupuestal") + " And " +
 "CodCuentaPresupuestal=" + Motor.CrearParam(dcSel, "CodCuentaPresupuestal");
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
                dsPresupuestoDet.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsPresupuestoDet = null;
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
        public void Insertar(decimal CodPresupuesto, String CodUnidadPresupuestal, 
            String CodFuentePresupuestal, String CodCuentaPresupuestal, 
            decimal ApropiacionInicial, object Obs)
        {
            // The audit text is built before the permission check, so a null code string or a null
            // Obs throws on ToString here before anything runs. For example, (7, "U1", "F2", "C3",
            // 1500, DBNull.Value) gives " CodPresupuesto=7 CodUnidadPresupuestal=U1
            // CodFuentePresupuestal=F2 CodCuentaPresupuestal=C3 ApropiacionInicial=1500 Obs=",
            // because DBNull.Value renders as an empty string.
            string parametros = " CodPresupuesto=" + CodPresupuesto.ToString() +
 " CodUnidadPresupuestal=" + CodUnidadPresupuestal.ToString() +
 " CodFuentePresupuestal=" + CodFuentePresupuestal.ToString() +
 " CodCuentaPresupuestal=" + CodCuentaPresupuestal.ToString() +
 " ApropiacionInicial=" + ApropiacionInicial.ToString() +
 " Obs=" + Obs.ToString();
            // Permission for action "I" on "PresupuestoDet" is requested before any parameter is
            // set or the insert runs.
            Motor.Seguridad.Permiso("PresupuestoDet", "I");
            Motor.ValorParam(dcIns, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcIns, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            Motor.ValorParam(dcIns, "CodFuentePresupuestal", CodFuentePresupuestal);
            Motor.ValorParam(dcIns, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.ValorParam(dcIns, "ApropiacionInicial", ApropiacionInicial);
            // Obs is passed on as the object received, so the caller decides how an absent note is
            // represented.
            Motor.ValorParam(dcIns, "Obs", Obs);
            // The insert runs before Pista, so if it throws, no audit entry is written.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "PresupuestoDet", "I", parametros);
        }
        /// <summary>
        /// Actualiza los datos de un capitulo presupuestal
        /// </summary>
        public void Actualizar(decimal CodPresupuesto, String CodUnidadPresupuestal, 
            String CodFuentePresupuestal, String CodCuentaPresupuestal, 
            decimal ApropiacionInicial, object Obs)
        {
            string parametros = " CodPresupuesto=" + CodPresupuesto.ToString() +
 " CodUnidadPresupuestal=" + CodUnidadPresupuestal.ToString() +
 " CodFuentePresupuestal=" + CodFuentePresupuestal.ToString() +
 " CodCuentaPresupuestal=" + CodCuentaPresupuestal.ToString() +
 " ApropiacionInicial=" + ApropiacionInicial.ToString() +
 " Obs=" + Obs.ToString();
            // Follows the same order as Insertar, with action code "U": permission, six
            // parameters, update, then audit entry.
            Motor.Seguridad.Permiso("PresupuestoDet", "U");
            Motor.ValorParam(dcUpd, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcUpd, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            Motor.ValorParam(dcUpd, "CodFuentePresupuestal", CodFuentePresupuestal);
            Motor.ValorParam(dcUpd, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.ValorParam(dcUpd, "ApropiacionInicial", ApropiacionInicial);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "PresupuestoDet", "U", parametros);
        }
        /// <summary>
        /// Busca un capitulo presupuestal por su codigo
        /// </summary>
        public void Seleccionar(decimal CodPresupuesto, String CodUnidadPresupuestal, 
            String CodFuentePresupuestal, String CodCuentaPresupuestal)
        {
            string parametros = " CodPresupuesto=" + CodPresupuesto.ToString() +
 " CodUnidadPresupuestal=" + CodUnidadPresupuestal.ToString() +
 " CodFuentePresupuestal=" + CodFuentePresupuestal.ToString() +
 " CodCuentaPresupuestal=" + CodCuentaPresupuestal.ToString();
            // Action code "S"; only the four key parameters are set, because daDatos already wraps
            // dcSel.
            Motor.Seguridad.Permiso("PresupuestoDet", "S");
            Motor.ValorParam(dcSel, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcSel, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            Motor.ValorParam(dcSel, "CodFuentePresupuestal", CodFuentePresupuestal);
            Motor.ValorParam(dcSel, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            // Loads into the "PresupuestoDet_TCL" table, which is the name DataSource reads.
            Motor.CargarDatos(dsPresupuestoDet, daDatos, "PresupuestoDet_TCL");
            Motor.Auditoria.Pista("CL", "PresupuestoDet", "S", parametros);            
        }
        /// <summary>
        /// Borrar un capitulo presupuestal
        /// </summary>
        public void Borrar(decimal CodPresupuesto, String CodUnidadPresupuestal, 
            String CodFuentePresupuestal, String CodCuentaPresupuestal)
        {
            string parametros = " CodPresupuesto=" + CodPresupuesto.ToString() +
 " CodUnidadPresupuestal=" + CodUnidadPresupuestal.ToString() +
 " CodFuentePresupuestal=" + CodFuentePresupuestal.ToString() +
 " CodCuentaPresupuestal=" + CodCuentaPresupuestal.ToString();
            // Action code "D"; the delete uses only the four key values, and the audit text
            // records only those.
            Motor.Seguridad.Permiso("PresupuestoDet", "D");
            Motor.ValorParam(dcDel, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcDel, "CodUnidadPresupuestal", CodUnidadPresupuestal);
            Motor.ValorParam(dcDel, "CodFuentePresupuestal", CodFuentePresupuestal);
            Motor.ValorParam(dcDel, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "PresupuestoDet", "D", parametros);            
        }
        /// <summary>
        /// Retorna un dataTable el cual está lleno de datos de un capitulo 
        /// presupuestal
        /// </summary>
        public DataTable DataSource
        {
            // Reads the table that Seleccionar loads into.
            get { return dsPresupuestoDet.Tables["PresupuestoDet_TCL"]; }
        }
        /// <summary>
        /// Carga el filtro de busqueda de un capitulo presupuestal
        /// </summary>
        public void CargarFiltro(object CodPresupuesto, String CodUnidadPresupuestal, 
            String CodFuentePresupuestal, object CodCuentaPresupuestal)
        {
            // Each criterion is tested through ToString: an empty result skips it, and a null
            // argument throws.
            string sSql;
            string sWhere = "";
            //Inicializar variables
            dcSelFiltro = Motor.CrearCommand(cnBD);
            // A new command, dataset and adapter are created on every call and stored in fields.
            dsFiltro = new PresupuestoDetFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            //Valores del Where
            sSql ="Select P.CodPresupuesto, P.Presupuesto, PE.PresupuestoEstado, PD.CodUnidadPresupuestal, UP.UnidadPresupuestal, PD.CodFuentePresupuestal, FP.FuentePresupuestal, PD.CodCuentaPresupuestal, CP.CuentaPresupuestal, PE.Opciones " +
                "From PresupuestoDet_TCL PD, Presupuesto_TCL P, PresupuestoEstado_TCL PE, UnidadPresupuestal_TCL UP, FuentePresupuestal_TCL FP, CuentaPresupuestal_TCL CP " +
                "Where P.CodPresupuesto=PD.CodPresupuesto And P.CodPresupuestoEstado=PE.CodPresupuestoEstado And PD.CodUnidadPresupuestal=UP.CodUnidadPresupuestal And PD.CodFuentePresupuestal=FP.CodFuentePresupuestal And PD.CodCuentaPresupuestal=CP.CodCuentaPresupuestal";
            // CodPresupuesto goes into the text through Motor.Sql.Numero and the three codes
            // through Motor.Sql.Cadena, all as literals rather than parameters. For example,
            // giving only CodFuentePresupuestal "F2" appends " And PD.CodFuentePresupuestal="
            // followed by what Cadena("F2") returns, after the five join conditions.
            if (CodPresupuesto.ToString() != "")
                sWhere += " And PD.CodPresupuesto=" + Motor.Sql.Numero(CodPresupuesto.ToString());
            if (CodUnidadPresupuestal.ToString() != "")
                sWhere += " And PD.CodUnidadPresupuestal=" + Motor.Sql.Cadena(CodUnidadPresupuestal);
            if (CodFuentePresupuestal.ToString() != "")
                sWhere += " And PD.CodFuentePresupuestal=" + Motor.Sql.Cadena(CodFuentePresupuestal.ToString());
            if (CodCuentaPresupuestal.ToString() != "")
                sWhere += " And PD.CodCuentaPresupuestal=" + Motor.Sql.Cadena(CodCuentaPresupuestal.ToString());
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
        public IDbCommand CargarFiltroII(object CodPresupuesto, String CodUnidadPresupuestal, 
            String CodFuentePresupuestal, object CodCuentaPresupuestal)
        {
            // Unlike CargarFiltro, this method adds values as parameters through CrearParam and
            // returns the command without running it; its text holds only the appended conditions,
            // each starting with " And ".
            IDbCommand dcFiltro;
            dcFiltro = Motor.CrearCommand(cnBD);
            { 
            //Valores del Where
            if (CodPresupuesto.ToString() != "")
                dcFiltro.CommandText = dcFiltro.CommandText + " And CodPresupuesto=" + Motor.CrearParam(dcFiltro, "CodPresupuesto",
                    CodPresupuesto.ToString());
            // CodUnidadPresupuestal is passed as the string itself and the others through
            // ToString; for a string, both give the same text.
            if (CodUnidadPresupuestal.ToString() != "")
                dcFiltro.CommandText = dcFiltro.CommandText + " And CodUnidadPresupuestal=" + Motor.CrearParam(dcFiltro, "CodUnidadPresupuestal",
                    CodUnidadPresupuestal);
            if (CodFuentePresupuestal.ToString() != "")
                dcFiltro.CommandText = dcFiltro.CommandText + " And CodFuentePresupuestal=" + Motor.CrearParam(dcFiltro, "CodFuentePresupuestal",
                    CodFuentePresupuestal.ToString());
            if (CodCuentaPresupuestal.ToString() != "")
                dcFiltro.CommandText = dcFiltro.CommandText + " And CodCuentaPresupuestal=" + Motor.CrearParam(dcFiltro, "CodCuentaPresupuestal",
                    CodCuentaPresupuestal.ToString());
            }
            //Entregar el comando
             return dcFiltro;
        }
        /// <summary>
        ///Valida que el codigo del presupuesto exista
        ///el metodo devuelve la descrpcion del presupuesto
        /// </summary>
        public String ValidaPresupuesto(decimal CodPresupuesto)
        {
            //Definiciones
            using (IDbCommand dcValida = Motor.CrearCommand(cnBD))
            {
                //Valores del select
                dcValida.CommandText = "Select Presupuesto " +
                    "From Presupuesto_TCL " +
                    "Where CodPresupuesto=" + Motor.CrearParam(dcValida, "CodPresupuesto", CodPresupuesto.ToString());
                // Returns the header's description as text, with "" passed as the second argument
                // to LeerEscalar.
                return Motor.LeerEscalar(dcValida, "").ToString();
            }

        }
        /// <summary>
        ///Valida que el codigo de la unidad presupuestal exista
        ///el metodo devuelve la descripcion de la unidad presupuestal
        /// </summary>
        public String ValidaUnidadPresupuestal(String CodUnidadPresupuestal)
        {
            using (IDbCommand dcValida = Motor.CrearCommand(cnBD))
            {
                //Valores del select
                dcValida.CommandText = "Select UnidadPresupuestal " +
                    "From UnidadPresupuestal_TCL " +
                    "Where CodUnidadPresupuestal=" + Motor.CrearParam(dcValida, "CodUnidadPresupuestal", CodUnidadPresupuestal);
                // Returns the unit's description as text, with "" passed as the second argument to
                // LeerEscalar.
                return Motor.LeerEscalar(dcValida, "").ToString();
            }
        }
        /// <summary>
        ///Valida que el codigo de la fuente presupuestal exista
        ///el metodo devuelve la descrpcion de la fuente presupuestal
        /// </summary>
        public String ValidaFuentePresupuestal(String CodFuentePresupuestal)
        {
            using (IDbCommand dcValida = Motor.CrearCommand(cnBD))
            {
                //Valores del select
                dcValida.CommandText = "Select FuentePresupuestal " +
                    "From FuentePresupuestal_TCL " +
                    "Where CodFuentePresupuestal=" + Motor.CrearParam(dcValida, "CodFuentePresupuestal", CodFuentePresupuestal);
                return Motor.LeerEscalar(dcValida, "").ToString();
            }
        }
        /// <summary>
        ///Valida que el codigo de la cuenta presupuestal exista
        ///el metodo devuelve la descrpcion de la cuenta presupuestal
        /// </summary>
        public String ValidaCuentaPresupuestal(String CodCuentaPresupuestal)
        {
            // Only accounts with EsGrupo 'N' and Activo 'S' match, so the code of a group or
            // inactive account is handled the same way as a code that is not in the table.
            using (IDbCommand dcValida = Motor.CrearCommand(cnBD))
            {
                //Valores del select
                dcValida.CommandText = "Select CuentaPresupuestal " +
                    "From CuentaPresupuestal_TCL " +
                    "Where EsGrupo='N' And Activo='S' And CodCuentaPresupuestal=" + Motor.CrearParam(dcValida, "CodCuentaPresupuestal", CodCuentaPresupuestal);
                // Returns the account's description as text, with "" passed as the second argument
                // to LeerEscalar.
                return Motor.LeerEscalar(dcValida, "").ToString();
            }
        }
        /// <summary>
        ///Devuelve la apropiacion inicial de un detalle de presupuesto
        /// </summary>
        public decimal ValidaApropiacionIncial(decimal CodPresupuesto,
            String CodUnidadPresupuestal, String CodFuentePresupuestal,
            String CodCuentaPresupuestal)
        {
            // CodPresupuesto is written into the text as a literal through Motor.Sql.Numero, while
            // the other three key parts are parameters.
            using (IDbCommand dcValida = Motor.CrearCommand(cnBD))
            {
                //Valores del select
                dcValida.CommandText = "Select ApropiacionInicial " +
                    "From PresupuestoDet_TCL " +
                    "Where CodPresupuesto=" + Motor.Sql.Numero(CodPresupuesto.ToString()) + 
                    " And CodUnidadPresupuestal=" + Motor.CrearParam(dcValida, "CodUnidadPresupuestal", CodUnidadPresupuestal) +
                    " And CodFuentePresupuestal=" + Motor.CrearParam(dcValida, "CodFuentePresupuestal", CodFuentePresupuestal) +
                    " And CodCuentaPresupuestal=" + Motor.CrearParam(dcValida, "CodCuentaPresupuestal", CodCuentaPresupuestal);
                // The scalar is converted to text and parsed with decimal.Parse, so text that is
                // not a decimal throws FormatException.
                return decimal.Parse(Motor.LeerEscalar(dcValida, 0).ToString());
            }
        }
        /// <summary>
        ///Valida el codigo del presupuesto del estado
        ///el metodo devuelve las opciones de PresupuestoEstado PE
        /// </summary>
        public Int32 OpcionEstadoPresupuesto(decimal CodPresupuesto)
        {
            //Definiciones
            using (IDbCommand dcValidaCodPresupuesto = Motor.CrearCommand(cnBD))
            {
                //Valores del select
                dcValidaCodPresupuesto.CommandText = "Select PE.Opciones " +
                    "From Presupuesto_TCL P, PresupuestoEstado_TCL PE " +
                    " Where P.CodPresupuesto=" +
                    Motor.CrearParam(dcValidaCodPresupuesto, "CodPresupuesto", CodPresupuesto.ToString()) +
                    " And P.CodPresupuestoEstado=PE.CodPresupuestoEstado";
                // Opciones comes from PresupuestoEstado_TCL through the header's
                // CodPresupuestoEstado join and is parsed with Int32.Parse, so text that is not an
                // integer throws FormatException.
                return Int32.Parse(Motor.LeerEscalar(dcValidaCodPresupuesto, 0).ToString());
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
