/*
 * Reads and writes delivery periods in DotacionEntrega_TPP and fills or clears their detail and
 * employee rows from liquidation lines with concept 'DOTAC'. The constructor opens one connection
 * and builds every fixed parameterized command once; each write method sets that command's
 * parameters, checks a permission through Motor.Seguridad, runs the command and records an audit
 * trail through Motor.Auditoria. Before-and-after audit snapshots come from the two-argument
 * Seleccionar, which refills a separate dataset so that DataSource keeps what the public
 * Seleccionar loaded. The count helpers instead build literal SQL text and parse the scalar Motor
 * returns.
 */
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using System;
using System.Data;
using System.Data.Odbc;
using System.Web.UI.WebControls;
 
namespace EvbeLio.PP.BD {
    public class DotacionEntregaBD: EVROLIN.HG.BD.BaseBD {
    
        private DotacionEntregaDs dsDotacionEntrega;
        /// <summary>
        /// Snapshot dataset refilled by Seleccionar(code, false) and serialized to JSON for the
        /// audit trails, kept apart from dsDotacionEntrega so an audit reload never replaces the
        /// rows DataSource shows.
        /// </summary>
        private DotacionEntregaDs dsDotacionEntregaAuditoria;
        private IDbCommand dcIns;
        private IDbCommand dcInsDet;
        private IDbCommand dcInsDetEmpleado;
        private IDbCommand dcDelDet;
        private IDbCommand dcDelDetEmpleado;
        private IDbCommand dcUpd;
        private IDbCommand dcUpdSec;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Single connection shared by every command here, including the filter commands built
        /// later in CargarFiltro and CargarFiltroII.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        private DotacionEntregaFltDs dsFiltro;

        public DotacionEntregaBD(Motor MotorBD): base(MotorBD) {

            dsDotacionEntrega = new DotacionEntregaDs();
            dsDotacionEntregaAuditoria = new DotacionEntregaDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDet = Motor.CrearCommand(cnBD);
            dcInsDetEmpleado = Motor.CrearCommand(cnBD);
            dcDelDet = Motor.CrearCommand(cnBD);
            dcDelDetEmpleado = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpdSec = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // Both Seleccionar overloads load through this adapter, so dcSel's parameter must be
            // set right before each load.
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcIns.CommandText = "Insert into DotacionEntrega_TPP(CodDotacionEntrega,FechaIni,FechaFin,Estado) values(" + 
				Motor.CrearParam(dcIns, "CodDotacionEntrega") + "," + Motor.CrearParam(dcIns, "FechaIni") + "," + Motor.CrearParam(dcIns, "FechaFin") + "," +
				Motor.CrearParam(dcIns, "Estado") + ")" ;
            dcUpd.CommandText = "Update DotacionEntrega_TPP set FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni") + ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin") + ",Estado=" + 
				Motor.CrearParam(dcUpd, "Estado") + " where CodDotacionEntrega=" + Motor.CrearParam(dcUpd, "CodDotacionEntrega") ;
			dcDel.CommandText = "Delete from DotacionEntrega_TPP  where CodDotacionEntrega=" + Motor.CrearParam(dcDel,"CodDotacionEntrega") ;
			dcSel.CommandText = "Select CodDotacionEntrega,FechaIni,FechaFin,Estado from DotacionEntrega_TPP  where CodDotacionEntrega=" 
				+ Motor.CrearParam(dcSel,"CodDotacionEntrega") ;
			dcUpdSec.CommandText = "Update Secuencia_TH set Secuencia=" + Motor.CrearParam(dcUpdSec, "Secuencia") + " where CodSecuencia=" + Motor.CrearParam(dcUpdSec, "CodSecuencia") + "";
            // For one period in state 'P', adds a detail row for each 'DOTAC' liquidation line
            // dated inside the period and each dotation element assigned to that employee, with
            // delivery date, reference and observation left null. The parameter is created once
            // and named again by NombreParam, so one value fills both places. NOT EXISTS skips
            // vinculation/element pairs already present, so a rerun adds only the missing rows.
            dcInsDet.CommandText = @"
                INSERT INTO DOTACIONENTREGADET_TPP(CODDOTACIONENTREGA, NUMVINCULACION, VINCULACIONDET, CODELEMENTODOTACION, TALLA, CANTIDAD, FECHAENTREGA, REFENTREGA, OBS) 
                SELECT 
                    DE.CODDOTACIONENTREGA ,
                    L.NUMVINCULACION,
                    L.VINCULACIONDET,
                    D.CODELEMENTODOTACION,
                    D.TALLA,
                    D.CANTIDAD,
                    NULL,
                    NULL,
                    NULL
                FROM LIQUIDACION_TCL L
                    INNER JOIN DOTACION_TPP D ON L.CODEMPLEADO = D.CODEMPLEADO
                    INNER JOIN DOTACIONENTREGA_TPP DE ON L.FECHA >= DE.FECHAINI AND L.FECHA <= DE.FECHAFIN
                WHERE 1 = 1
                    AND L.CODCONCEPTO = 'DOTAC'
                    AND NOT EXISTS(SELECT 1 FROM DOTACIONENTREGADET_TPP DED
                        where DED.CODDOTACIONENTREGA = " + Motor.CrearParam(dcInsDet, "CodDotacionEntrega") + @"
                        AND DED.NUMVINCULACION = L.NUMVINCULACION
                        AND DED.VINCULACIONDET = L.VINCULACIONDET
                        AND DED.CODELEMENTODOTACION = D.CODELEMENTODOTACION)
                    AND DE.ESTADO = 'P'
                    AND DE.CODDOTACIONENTREGA = " + Motor.NombreParam("CodDotacionEntrega");
            // Adds one employee row in state 'P' per NumVinculacion and VinculacionDet; GROUP BY
            // collapses several liquidation lines of the same vinculation into one row. It takes
            // only lines with CodProcedencia 1 and periods in state 'I' or 'P', and NOT EXISTS
            // makes reruns add only new vinculations.
            dcInsDetEmpleado.CommandText = @"
                INSERT INTO DOTACIONENTREGAEMPLEADO_TPP(CODDOTACIONENTREGA, NUMVINCULACION, VINCULACIONDET, ESTADO) 
                SELECT M.CODDOTACIONENTREGA, M.NUMVINCULACION, M.VINCULACIONDET, M.ESTADO FROM ( SELECT
                    DE.CODDOTACIONENTREGA ,
                    L.NUMVINCULACION,
                    L.VINCULACIONDET,
                    'P' ESTADO
                FROM LIQUIDACION_TCL L
                INNER JOIN DOTACIONENTREGA_TPP DE ON L.FECHA >= DE.FECHAINI AND L.FECHA <= DE.FECHAFIN
                WHERE 1 = 1
                    AND L.CODCONCEPTO = 'DOTAC'
                    AND L.CODPROCEDENCIA=1
                    AND NOT EXISTS(SELECT 1 FROM DOTACIONENTREGAEMPLEADO_TPP DED
                        WHERE DED.CODDOTACIONENTREGA = " + Motor.CrearParam(dcInsDetEmpleado, "CodDotacionEntrega") + @"
                        AND DED.NUMVINCULACION = L.NUMVINCULACION
                        AND DED.VINCULACIONDET = L.VINCULACIONDET)
                    AND DE.ESTADO IN ('I', 'P')
                    AND DE.CODDOTACIONENTREGA = " + Motor.NombreParam("CodDotacionEntrega") + " GROUP BY DE.CODDOTACIONENTREGA ,\r\n                    L.NUMVINCULACION,\r\n                    L.VINCULACIONDET) M";
            // Only undelivered detail rows (null FechaEntrega) are removed, so rows already marked
            // as delivered survive a regeneration.
            dcDelDet.CommandText = "Delete from DotacionEntregaDet_TPP where CodDotacionEntrega=" + Motor.CrearParam(dcDelDet, "CodDotacionEntrega")+" and FechaEntrega is null";
            // Keeps an employee row when any detail row of the same period and NumVinculacion has
            // a delivery date; the match ignores VinculacionDet.
            dcDelDetEmpleado.CommandText = @"DELETE DotacionEntregaEmpleado_TPP 
                                             WHERE CodDotacionEntrega = " + Motor.CrearParam(dcDelDetEmpleado, "CodDotacionEntrega") + @" 
                                                   AND NOT EXISTS ( SELECT 1 FROM DOTACIONENTREGADET_TPP DE 
                                                                    WHERE DE.CODDOTACIONENTREGA = DotacionEntregaEmpleado_TPP.CODDOTACIONENTREGA AND 
                                                                          DE.NUMVINCULACION = DotacionEntregaEmpleado_TPP.NUMVINCULACION AND
                                                                          FECHAENTREGA IS NOT NULL) ";
        }
      /// <summary>
      /// Connection, dataset and commands are released only when disposing is true; the references
      /// are cleared in both cases before the base class runs.
      /// </summary>
      protected override void Dispose(bool disposing) {

            if (disposing) { 
              cnBD.Dispose(); 
              dsDotacionEntrega.Dispose(); 
              dcIns.Dispose();
              dcInsDet.Dispose();
              dcInsDetEmpleado.Dispose();
              dcDelDet.Dispose();
              dcDelDetEmpleado.Dispose();
              dcUpd.Dispose();
              dcUpdSec.Dispose();
              dcDel.Dispose();
              dcSel.Dispose();
            }

            cnBD = null;
            dsDotacionEntrega = null; 
            dcIns =null;
            dcInsDet = null;
            dcInsDetEmpleado = null;
            dcDelDet = null;
            dcDelDetEmpleado = null;
			dcUpd =null;
            dcUpdSec = null;
			dcDel = null;
			dcSel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserts the header, then reloads it into the audit dataset so the trail holds the row as
        /// stored.
        /// </summary>
        public void Insertar(string CodDotacionEntrega, DateTime FechaIni, DateTime FechaFin, string Estado){

            Motor.Seguridad.Permiso("DotacionEntrega", "I");
            Motor.ValorParam(dcIns, "CodDotacionEntrega", CodDotacionEntrega);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.EjecutarNoQuery(dcIns);
            Seleccionar(CodDotacionEntrega, false);
            string pistaDespues = Motor.Auditoria.SerializarJson(dsDotacionEntregaAuditoria.Tables["DotacionEntrega_TPP"]);
            Motor.Auditoria.Pista("PP", "DotacionEntrega", "I", pistaDespues);
        }

        public void Actualizar(string CodDotacionEntrega, DateTime FechaIni, DateTime FechaFin, string Estado){

            Motor.Seguridad.Permiso("DotacionEntrega", "U");
            Motor.ValorParam(dcUpd, "CodDotacionEntrega", CodDotacionEntrega);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            // This reload must come before the update runs so that pistaAntes holds the old
            // values; the second reload after it gives pistaDespues.
            Seleccionar(CodDotacionEntrega, false);
            string pistaAntes = Motor.Auditoria.SerializarJson(dsDotacionEntregaAuditoria.Tables["DotacionEntrega_TPP"]);
            Motor.EjecutarNoQuery(dcUpd);
            Seleccionar(CodDotacionEntrega, false);
            string pistaDespues = Motor.Auditoria.SerializarJson(dsDotacionEntregaAuditoria.Tables["DotacionEntrega_TPP"]);
            Motor.Auditoria.Pista("PP", "DotacionEntrega", "U", pistaDespues, pistaAntes);
        }

        /// <summary>
        /// Loads the period into dsDotacionEntrega for DataSource, after checking the select
        /// permission, and logs a select trail with the loaded rows.
        /// </summary>
        public void Seleccionar(string CodDotacionEntrega){

			Motor.Seguridad.Permiso("DotacionEntrega", "S");
			Motor.ValorParam(dcSel, "CodDotacionEntrega", CodDotacionEntrega);
			Motor.CargarDatos(dsDotacionEntrega, daDatos, "DotacionEntrega_TPP");
			string pistaDespues = Motor.Auditoria.SerializarJson(dsDotacionEntrega.Tables["DotacionEntrega_TPP"]);
			Motor.Auditoria.Pista("PP", "DotacionEntrega", "S",pistaDespues);
        }

        /// <summary>
        /// Reloads the audit dataset with no permission check and no trail. On SqlClient while a
        /// transaction is active the load is skipped, and the table keeps whatever the previous
        /// load left in it.
        /// </summary>
        public void Seleccionar(string CodDotacionEntrega, bool auditoriaConsulta){

            if (Motor.Certificado.ProveedorBD != EVROLIN.HG.BD.EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.SqlClient && !Motor.TransaccionActiva)) 
            {
                Motor.ValorParam(dcSel, "CodDotacionEntrega", CodDotacionEntrega);
                Motor.CargarDatos(dsDotacionEntregaAuditoria, daDatos, "DotacionEntrega_TPP");
            }
        }

        /// <summary>
        /// The row is captured before deletion; the trail then gets an empty after-state and the
        /// captured before-state.
        /// </summary>
        public void Borrar(string CodDotacionEntrega){

            Motor.Seguridad.Permiso("DotacionEntrega", "D");
            Motor.ValorParam(dcDel, "CodDotacionEntrega", CodDotacionEntrega);
			Seleccionar(CodDotacionEntrega, false);
            string pistaAntes = Motor.Auditoria.SerializarJson(dsDotacionEntregaAuditoria.Tables["DotacionEntrega_TPP"]);
			Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("PP", "DotacionEntrega", "D", "",pistaAntes);
        }
        
        /// <summary>
        /// Stores a new value for one Secuencia_TH row under the DotacionEntrega update permission;
        /// the trail records only the sequence code, not the value written.
        /// </summary>
        public void Secuencia(string CodSecuencia, decimal Secuencia){

            string Prm=" CodSecuencia="+CodSecuencia.ToString();
			Motor.Seguridad.Permiso("DotacionEntrega", "U");
            Motor.ValorParam(dcUpdSec, "CodSecuencia", CodSecuencia);
            Motor.ValorParam(dcUpdSec, "Secuencia", Secuencia);
            Motor.EjecutarNoQuery(dcUpdSec);
           
            Motor.Auditoria.Pista("PP", "DotacionEntrega", "U",Prm);
        }

        /// <summary>
        /// Counts all detail rows of the period; the code goes into the text as a quoted literal,
        /// and the scalar is parsed through its string form.
        /// </summary>
        public decimal LeerExistenciaDotacionEntregaDet(String sCodDotacionEntrega)
        {
            string sSql = "Select count(*) from DotacionEntregaDet_TPP where CodDotacionEntrega=" + Motor.Sql.Cadena(sCodDotacionEntrega);
            decimal lnResult = decimal.Parse(Motor.LeerEscalar(sSql).ToString());
            return lnResult;
        }

        /// <summary>
        /// Same count restricted to undelivered rows, those with null FechaEntrega.
        /// </summary>
        public decimal LeerNoEntregadaDotacionEntregaDet(String sCodDotacionEntrega)
        {
            string sSql = "Select count(*) from DotacionEntregaDet_TPP where CodDotacionEntrega=" + Motor.Sql.Cadena(sCodDotacionEntrega) + " and FechaEntrega is null";
            decimal lnResult = decimal.Parse(Motor.LeerEscalar(sSql).ToString());
            return lnResult;
        }

        /// <summary>
        /// Returns the current value stored for this sequence code in Secuencia_TH, parsed to
        /// decimal from the scalar's text.
        /// </summary>
        public decimal ConsecutivoDotacionEntrega(string CodSecuencia){
            string sql = "";
            sql = " Select Secuencia from Secuencia_TH Where CodSecuencia=" + Motor.Sql.Cadena(CodSecuencia.ToString());
            decimal Conse = decimal.Parse(Motor.LeerEscalar(sql,0).ToString());
            return Conse;
        }

        /// <summary>
        /// Fills detail rows for the period through dcInsDet; the audit trail records the header
        /// row reloaded afterwards, not the detail rows added.
        /// </summary>
        public void InsertarDotacionEntregaDet(String CodDotacionEntrega)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "I");
            Motor.ValorParam(dcInsDet, "CodDotacionEntrega", CodDotacionEntrega);
            Motor.EjecutarNoQuery(dcInsDet);
            Seleccionar(CodDotacionEntrega, false);
            string pistaDespues = Motor.Auditoria.SerializarJson(dsDotacionEntregaAuditoria.Tables["DotacionEntrega_TPP"]);
            Motor.Auditoria.Pista("PP", "DotacionEntregaDet", "I", pistaDespues);
        }

        /// <summary>
        /// Fills employee rows through dcInsDetEmpleado and logs the reloaded header row under the
        /// DotacionEntregaDet entity.
        /// </summary>
        public void InsertarDotacionEntregaEmpleado(String CodDotacionEntrega)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "I");
            Motor.ValorParam(dcInsDetEmpleado, "CodDotacionEntrega", CodDotacionEntrega);
            Motor.EjecutarNoQuery(dcInsDetEmpleado);
            Seleccionar(CodDotacionEntrega, false);
            string pistaDespues = Motor.Auditoria.SerializarJson(dsDotacionEntregaAuditoria.Tables["DotacionEntrega_TPP"]);
            Motor.Auditoria.Pista("PP", "DotacionEntregaDet", "I", pistaDespues);
        }

        /// <summary>
        /// Counts distinct vinculations among the period's detail rows; here the code is formatted
        /// as a number, unlike the other counts.
        /// </summary>
        public decimal IncluidosDotacionEntregaDet(string CodDotacionEntrega)
        {
            string consul;
            consul = " Select COUNT( DISTINCT NUMVINCULACION) from DotacionEntregaDet_TPP Where CodDotacionEntrega=" + Motor.Sql.Numero(CodDotacionEntrega);
            decimal cuenta = decimal.Parse(Motor.LeerEscalar(consul, 0).ToString());
            return cuenta;
        }

        /// <summary>
        /// Counts the period's employee rows, with the code quoted as a string.
        /// </summary>
        public decimal IncluidosDotacionEntregaEmpleado(string CodDotacionEntrega)
        {
            string consul;
            consul = " SELECT COUNT(1) from DotacionEntregaEmpleado_TPP Where CodDotacionEntrega = " + Motor.Sql.Cadena(CodDotacionEntrega);
            decimal cuenta = decimal.Parse(Motor.LeerEscalar(consul, 0).ToString());
            return cuenta;
        }

        /// <summary>
        /// Captures the header before removing the undelivered detail rows, then logs it as the
        /// before-state.
        /// </summary>
        public void EliminarDotacionEntregaDet(String CodDotacionEntrega)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "D");
            Motor.ValorParam(dcDelDet, "CodDotacionEntrega", CodDotacionEntrega);
            Seleccionar(CodDotacionEntrega, false);
            string pistaAntes = Motor.Auditoria.SerializarJson(dsDotacionEntregaAuditoria.Tables["DotacionEntrega_TPP"]);
            Motor.EjecutarNoQuery(dcDelDet);
            Motor.Auditoria.Pista("PP", "DotacionEntregaDet", "D", "", pistaAntes);
        }

        /// <summary>
        /// Same order as the detail removal: check permission, capture header, run
        /// dcDelDetEmpleado, log.
        /// </summary>
        public void EliminarDotacionEntregaEmpleado(String CodDotacionEntrega)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "D");
            Motor.ValorParam(dcDelDetEmpleado, "CodDotacionEntrega", CodDotacionEntrega);
            Seleccionar(CodDotacionEntrega, false);
            string pistaAntes = Motor.Auditoria.SerializarJson(dsDotacionEntregaAuditoria.Tables["DotacionEntrega_TPP"]);
            Motor.EjecutarNoQuery(dcDelDetEmpleado);
            Motor.Auditoria.Pista("PP", "DotacionEntregaDet", "D", "", pistaAntes);
        }

        /// <summary>
        /// Counts periods whose range contains either given date. With an existing period from day
        /// 10 to 20, a new range 15–25 gives 1 because 15 falls inside; a range 5–30 gives 0, since
        /// neither end lies inside.
        /// </summary>
        public decimal EstaEnIntervalo(string FechaIni, string FechaFin)
        {
            string consul;
            consul = " Select COUNT(*) from DotacionEntrega_TPP Where " + Motor.Sql.Fecha(FechaIni) + " between FechaIni and FechaFin or " + Motor.Sql.Fecha(FechaFin) + " between FechaIni and FechaFin";
            decimal cuenta = decimal.Parse(Motor.LeerEscalar(consul, 0).ToString());
            return cuenta;
        }

        /// <summary>
        /// Same overlap count, but a non-blank code excludes that period, so a period being edited
        /// is not counted against itself; a blank code excludes nothing.
        /// </summary>
        public decimal EstaEnIntervalo2(string FechaIni, string FechaFin, string CodDotacionEntrega)
        {
            string consul;
            consul = " Select COUNT(1) from DotacionEntrega_TPP Where (" + Motor.Sql.Fecha(FechaIni) + " between FechaIni and FechaFin or " + Motor.Sql.Fecha(FechaFin) + " between FechaIni and FechaFin)";
            if (!string.IsNullOrWhiteSpace(CodDotacionEntrega)) consul += " AND CodDotacionEntrega <> " + Motor.Sql.Cadena(CodDotacionEntrega);
            decimal cuenta = decimal.Parse(Motor.LeerEscalar(consul, 0).ToString());
            return cuenta;
        }

        /// <summary>
        /// Rows from the last call to the public Seleccionar.
        /// </summary>
        public DataTable DataSource {
		    get { return dsDotacionEntrega.Tables["DotacionEntrega_TPP"];}
	    }
        /// <summary>
        /// Selects all periods, or only those whose code starts with the given text when it is not
        /// empty (prefix 'ab' becomes LIKE 'ab%'), into the "Filtro" table.
        /// </summary>
        public void CargarFiltro(Object CodDotacionEntrega,string FechaIni )  
		{
			string filtroSql;
			string filtroSqlLista="";
			string whereOAnd = " Where ";
			filtroSql = "Select CodDotacionEntrega, FechaIni, FechaFin, Estado From DotacionEntrega_TPP";
			if (CodDotacionEntrega.ToString()!="")
			{
				filtroSqlLista=whereOAnd + "CodDotacionEntrega like " + Motor.Sql.Cadena(CodDotacionEntrega.ToString() + "%");
				whereOAnd=" And ";
			}
			// A new command, dataset and adapter are made on each call on the shared connection;
			// the command and dataset are disposed once loading ends.
			dcSelFiltro = Motor.CrearCommand(cnBD);
			dsFiltro = new DotacionEntregaFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
			dcSelFiltro.CommandText=filtroSql + filtroSqlLista; 
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}
		/// <summary>
		/// Returns a new command on the shared connection whose text starts empty: for a non-empty
		/// code it becomes " AND " plus the clause DividirParaLike builds, which also receives the
		/// command, otherwise it stays empty.
		/// </summary>
		public IDbCommand CargarFiltroII(Object CodDotacionEntrega ,string FechaIni)
		{
			IDbCommand dcSelFiltroII; 
			dcSelFiltroII = Motor.CrearCommand(cnBD);
			{
				if (CodDotacionEntrega.ToString()!="")
					dcSelFiltroII.CommandText = dcSelFiltroII.CommandText + " AND " + Motor.Sql.DividirParaLike(CodDotacionEntrega.ToString(), "coddotacionentrega", dcSelFiltroII);
			}
			return dcSelFiltroII ;
		}
		/// <summary>
		/// Table from the dataset made by the last CargarFiltro; dsFiltro is null until that method
		/// has run once.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get {return dsFiltro.Tables["Filtro"];}
		}
    } 

	
   
}
