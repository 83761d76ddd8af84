/*
 * Reads and writes objectives grouped under a matrix. Matrix rows live in MATRIZOBJETIVOGO_TSS and
 * objective rows in OBJETIVOGO_TSS, and the class also reads indicator and goal rows. The
 * constructor prepares the fixed insert, update, delete and select commands once, all on one
 * connection taken from Motor. Each write method fills parameters, asks Motor.Seguridad for the
 * permission, runs the command and only then records an audit entry. The load methods fill the
 * typed datasets that the DataSource properties expose, so a load has to run before its property
 * is read. Several helper methods build SQL text directly and return one scalar.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using System.Data;


namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Each instance owns its connection, commands and datasets, and Dispose releases part of them.
    /// </summary>
    public class ObjetivoGOBD : BaseBD
    {
        /// <summary>
        /// Filled by Seleccionar and CargarObjetivos, and read through DataSource.
        /// </summary>
        ObjetivoGODs dsObjetivo;
        /// <summary>
        /// Filled by CargarIndicadores and read through DataSourceIndicador.
        /// </summary>
        IndicadorGODs dsIndicador;
        /// <summary>
        /// Filled by CargarMetas and read through DataSourceMeta.
        /// </summary>
        MetaGODs dsMeta;



        /// <summary>
        /// Its text and parameters are set once in the constructor. Each call only assigns new
        /// parameter values.
        /// </summary>
        IDbCommand dcIns;
        IDbCommand dcInsMatriz;


        IDbCommand dcUpd;

        /// <summary>
        /// Its text is rebuilt on every approval in InsertarVerificarMatriz, after its parameters
        /// are cleared.
        /// </summary>
        IDbCommand dcUpdHistorico;

        IDbCommand dcDel;
        IDbCommand dcDelMatriz;

        IDbCommand dcSel;
        /// <summary>
        /// CargarObjetivos, CargarIndicadores and CargarMetas share this command. Each replaces its
        /// text and parameters, so calls on one instance must not run at the same time.
        /// </summary>
        IDbCommand dcSelGeneral;
        IDbCommand dcSelFiltro;

        IDbConnection cnBD;

        /// <summary>
        /// The adapters hold their commands, so a change to dcSelGeneral's text changes what
        /// daSelGeneral runs.
        /// </summary>
        IDbDataAdapter daDatos;
        IDbDataAdapter daFiltro;
        IDbDataAdapter daSelGeneral;
        public DataSet dsFiltro;

        public ObjetivoGOBD(Motor MotorBD)
            : base(MotorBD)
        {
            this.dsObjetivo = new ObjetivoGODs();
            this.dsIndicador = new IndicadorGODs();
            this.dsMeta = new MetaGODs();

            // Every command below is created on this single connection.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsMatriz = Motor.CrearCommand(cnBD);



            dcUpd = Motor.CrearCommand(cnBD);
            dcUpdHistorico= Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcDelMatriz = Motor.CrearCommand(cnBD);

            dcSel = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);

            daDatos = Motor.CrearDataAdapter(dcSel);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
            
            // Motor.CrearParam both adds the parameter to the command and returns the placeholder
            // text spliced into the SQL.
            dcIns.CommandText = "Insert into OBJETIVOGO_TSS(CODOBJETIVO,OBJETIVO, CODMATRIZ) " +
            "values(" + Motor.CrearParam(dcIns, "CODOBJETIVO") + "," + Motor.CrearParam(dcIns, "OBJETIVO") + "," + Motor.CrearParam(dcIns, "CODMATRIZ") + ")";

            dcInsMatriz.CommandText = "Insert into MATRIZOBJETIVOGO_TSS(CODMATRIZ,FECHA, USUARIO, ESTADO, CODEMPRESA) " +
            "values(" + Motor.CrearParam(dcInsMatriz, "CODMATRIZ") + "," + Motor.CrearParam(dcInsMatriz, "FECHA") + "," + Motor.CrearParam(dcInsMatriz, "USUARIO") + "," + Motor.CrearParam(dcInsMatriz, "ESTADO") + "," + Motor.CrearParam(dcInsMatriz, "CODEMPRESA") + ")";
    
            dcUpd.CommandText = "Update OBJETIVOGO_TSS set OBJETIVO=" + Motor.CrearParam(dcUpd, "OBJETIVO")+
               " where CODOBJETIVO=" + Motor.CrearParam(dcUpd, "CODOBJETIVO");

            dcDel.CommandText = "Delete from OBJETIVOGO_TSS " +
            " where CODOBJETIVO=" + Motor.CrearParam(dcDel, "CODOBJETIVO");
            
            dcDelMatriz.CommandText = "Delete from MATRIZOBJETIVOGO_TSS " +
             " where CODMATRIZ=" + Motor.CrearParam(dcDelMatriz, "CODMATRIZ");


            dcSel.CommandText = "Select CODOBJETIVO,OBJETIVO from OBJETIVOGO_TSS " +
            " where CODOBJETIVO=" + Motor.CrearParam(dcSel, "CODOBJETIVO");

        }

        /// <summary>
        /// With disposing true, disposes the connection, dsObjetivo and the insert, update, delete
        /// and select commands. Those fields are then set to null whatever disposing is, and the
        /// base class runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsObjetivo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsObjetivo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Objetivo.ToString() throws on a null Objetivo before the permission check or the insert
        /// runs. The audit entry is written only after EjecutarNoQuery returns.
        /// </summary>
        public void Insertar(decimal CodObjetivo, String Objetivo, String CodMatriz)
        {
            string sValores = " CodObjetivo=" + CodObjetivo.ToString() +
            " Objetivo=" + Objetivo.ToString();
            Motor.Seguridad.Permiso("OBJETIVOGO", "I");
            Motor.ValorParam(dcIns, "CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcIns, "CodMatriz", CodMatriz);
            Motor.ValorParam(dcIns, "Objetivo", Objetivo);

            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SO", "OBJETIVOGO", "I", sValores);
        }

        /// <summary>
        /// Every new matrix starts with ESTADO 1, and FECHA takes the current local date and time.
        /// A null Usuario throws while the audit text is built, before anything is inserted.
        /// </summary>
        public void InsertarMatriz(decimal CodMatriz, String  Usuario, String CodEmpresa)
        {
            string sValores = " CodMatriz=" + CodMatriz.ToString() +
            " Usuario=" + Usuario.ToString();
            Motor.Seguridad.Permiso("MATRIZOBJETIVOGO_TSS", "I");
            Motor.ValorParam(dcInsMatriz, "CODMATRIZ", CodMatriz);
            Motor.ValorParam(dcInsMatriz, "USUARIO", Usuario);
            Motor.ValorParam(dcInsMatriz, "FECHA", System.DateTime.Now);
            Motor.ValorParam(dcInsMatriz, "ESTADO", 1);
            Motor.ValorParam(dcInsMatriz, "CODEMPRESA", CodEmpresa);

            Motor.EjecutarNoQuery(dcInsMatriz);
            Motor.Auditoria.Pista("SO", "MATRIZOBJETIVOGO_TSS", "I", sValores);
        }


    /// <summary>
    /// Changes only the OBJETIVO text of the row matched by its code. The matrix link is left
    /// untouched.
    /// </summary>
    public void Actualizar(decimal CodObjetivo, String Objetivo)
        {
            string sValores = " CodObjetivo=" + CodObjetivo.ToString() +
            " Objetivo=" + Objetivo.ToString();
            Motor.Seguridad.Permiso("OBJETIVOGO", "U");
            Motor.ValorParam(dcUpd, "CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcUpd, "Objetivo", Objetivo);


            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SO", "OBJETIVOGO", "U", sValores);
        }
        /// <summary>
        /// Fills dsObjetivo's OBJETIVOGO_TSS table with the two columns CODOBJETIVO and OBJETIVO
        /// through daDatos, which wraps dcSel.
        /// </summary>
        public void Seleccionar(decimal CodObjetivo)
        {

            string sValores = " CodObjetivo=" + CodObjetivo.ToString();
            Motor.Seguridad.Permiso("OBJETIVOGO", "S");
            Motor.ValorParam(dcSel, "CodObjetivo", CodObjetivo);
            Motor.CargarDatos(dsObjetivo, daDatos, "OBJETIVOGO_TSS");
            Motor.Auditoria.Pista("SO", "OBJETIVOGO", "S", sValores);
        }

        /// <summary>
        /// Deletes the objective by code, and the audit entry follows the delete.
        /// </summary>
        public void Borrar(decimal CodObjetivo)
        {

            string sValores = " CodObjetivo=" + CodObjetivo.ToString();
            Motor.Seguridad.Permiso("OBJETIVOGO", "D");
            Motor.ValorParam(dcDel, "CodObjetivo", CodObjetivo);

            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "OBJETIVOGO", "D", sValores);
        }



        /// <summary>
        /// The command removes only the matrix row. It does not touch rows in OBJETIVOGO_TSS that
        /// carry the same CODMATRIZ.
        /// </summary>
        public void BorrarMatriz(decimal CodMatriz)
        {

            string sValores = " CodMatriz=" + CodMatriz.ToString();
            Motor.Seguridad.Permiso("MATRIZOBJETIVOGO", "D");
            Motor.ValorParam(dcDelMatriz, "CODMATRIZ", CodMatriz);

            Motor.EjecutarNoQuery(dcDelMatriz);
            Motor.Auditoria.Pista("SO", "MATRIZOBJETIVOGO", "D", sValores);
        }

        /// <summary>
        /// Returns true only when the read yields an empty string, meaning no Objetivo text came
        /// back for the code. For example, an existing code 15 whose text is "Reducir" gives false.
        /// </summary>
        public bool ValidaCodObjetivo(decimal CodObjetivo)
        {
            string strSQL = "Select Objetivo From OBJETIVOGO_TSS where CodObjetivo=" + CodObjetivo.ToString();
            String CodigoObjetivo = (String)Motor.LeerEscalar(strSQL, "");
            if (CodigoObjetivo == "") return true;
            else return false;
        }

        /// <summary>
        /// Convert.ToString turns the numeric state into text, so state 2 comes back as "2". That
        /// is the form InsertarVerificarMatriz compares against.
        /// </summary>
        public String ValidaEstadoMatriz(decimal CodMatriz)
        {
            string strSQL = "select t1.ESTADO from MATRIZOBJETIVOGO_TSS t1 WHERE t1.CODMATRIZ = "+ CodMatriz.ToString();
            String ESTADO = Convert.ToString(Motor.LeerEscalar(strSQL, ""));
            return ESTADO;
        }

        /// <summary>
        /// Joins the objective to its matrix through CODMATRIZ and returns the state of the matrix
        /// that owns the objective, as text.
        /// </summary>
        public String ValidaEstadoMatrizObjetivo(decimal CodObjetivo)
        {
            string strSQL = "select t1.ESTADO from MATRIZOBJETIVOGO_TSS t1, OBJETIVOGO_TSS t2 WHERE t2.CODMATRIZ = t1.CODMATRIZ AND t2.CODOBJETIVO = "+ CodObjetivo.ToString();
            String ESTADO = Convert.ToString(Motor.LeerEscalar(strSQL, ""));
            return ESTADO;
        }


        /// <summary>
        /// Returns the objective's text through a direct cast to String of the scalar read.
        /// </summary>
        public String Objetivo(decimal CodObjetivo)
        {
            string strSQL = "Select Objetivo From OBJETIVOGO_TSS where CodObjetivo=" + CodObjetivo.ToString();
            String Objetivo = (String)Motor.LeerEscalar(strSQL, "");
            return Objetivo;
        }

        /// <summary>
        /// Sets the matrix's state, its verification date, its approving user and its effective
        /// date. Approval to state "2" first archives the company's earlier approved matrix.
        /// </summary>
        public void InsertarVerificarMatriz(String oCodMatriz, Object oUsuario, String oEstado, Object oFechaVigencia)
        {
            // Formatting as yyyy-MM-dd and converting back later keeps only the date. A call at
            // 14:30 stores FECHAVERIFICA as midnight of the same day.
            Object Fecha = System.DateTime.Now.ToString("yyyy-MM-dd");
            Motor.Seguridad.Permiso("MATRIZOBJETIVOGO_TSS ", "U");
            
            // The archive step and the update commit together, so a failure leaves the
            // approved matrix as it was. A caller's own transaction is left to the caller.
            bool bTransaccionPropia = !Motor.TransaccionActiva;
            if (bTransaccionPropia)
                Motor.BeginTransaction();
            try
            {
                // Approving (state "2") first moves every row of the same company already in state 2
                // to state 4, so only this matrix of its company ends up in state 2. Running this after
                // the update below would also move the matrix just approved.
                if (oEstado =="2")
                {
                    dcUpdHistorico.Parameters.Clear();
                    dcUpdHistorico.CommandText = "UPDATE MATRIZOBJETIVOGO_TSS SET ESTADO = 4 " +
                    " WHERE  ESTADO = 2 AND CODEMPRESA = (SELECT CODEMPRESA FROM MATRIZOBJETIVOGO_TSS WHERE CODMATRIZ = " +
                    Motor.CrearParam(dcUpdHistorico, "CODMATRIZ", oCodMatriz) + ")";
                    Motor.EjecutarNoQuery (dcUpdHistorico);
                }


                // The text and parameters are built on a new command on every call, so the shared
                // objective update command keeps its own statement.
                IDbCommand dcUpdMatriz = Motor.CrearCommand(cnBD);
                // Convert.ToDateTime throws on a null or unparseable oFechaVigencia before anything is
                // written. The state-4 move above is then rolled back with it.
                dcUpdMatriz.CommandText =
                     "UPDATE MATRIZOBJETIVOGO_TSS SET ESTADO =" + Motor.CrearParam(dcUpdMatriz, "ESTADO", oEstado)+
                     ",FECHAVERIFICA =" + Motor.CrearParam(dcUpdMatriz, "FECHAVERIFICA", Convert.ToDateTime (Fecha))+
                     ",USUARIOAPROBACION =" +Motor.CrearParam (dcUpdMatriz, "CODUSUARIO", oUsuario)+
                     ",FECHAVIGENCIA =" + Motor.CrearParam(dcUpdMatriz, "FECHAVIGENCIA", Convert.ToDateTime (oFechaVigencia))+ 
                     " WHERE  CODMATRIZ =" + Motor.CrearParam(dcUpdMatriz, "CODMATRIZ",oCodMatriz);
                Motor.EjecutarNoQuery(dcUpdMatriz);
                dcUpdMatriz.Dispose();
                // Audit text is built only after the update succeeds. A null oUsuario throws here,
                // and the changes above are rolled back.
                string sValores = string.Format("ESTADO ={0}, CODUSUARIO={1}, CODMATRIZ={2}", 
                    oEstado.ToString(), oUsuario.ToString(), oCodMatriz.ToString());
                Motor.Auditoria.Pista("SO", "MATRIZOBJETIVOGO_TSS ", "U", sValores);
                if (bTransaccionPropia)
                    Motor.CommitTransaction();
            }
            catch
            {
                if (bTransaccionPropia && Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }



        /// <summary>
        /// Returns a new command that the caller then owns. For each non-empty argument, " AND "
        /// plus a LIKE condition from DividirParaLike is appended to the command's text, and that
        /// call also adds the matching parameters to the command. A null argument throws at
        /// ToString.
        /// </summary>
        public IDbCommand CargarFiltro (object   Objetivo, object CodMatriz)
        {
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (Objetivo.ToString() != "") dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND " +
                 Motor.Sql.DividirParaLike(Objetivo.ToString(), "Objetivo", dcSelFiltro);
                if (CodMatriz.ToString() != "") dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND " +
                Motor.Sql.DividirParaLike(CodMatriz.ToString(), "CODMATRIZ", dcSelFiltro);
                
                
                return dcSelFiltro;
            }
        }
   
        /// <summary>
        /// Returns a fresh command on the shared connection, with no text or parameters set here.
        /// </summary>
        public IDbCommand CargarFiltroMatriz(decimal CodEmpresa)
        {
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {

                return dcSelFiltro;
            }
        }



        /// <summary>
        /// The query uses SELECT *, so after this load DataSource carries every OBJETIVOGO_TSS
        /// column. Seleccionar fills the same table with only two columns.
        /// </summary>
        public void CargarObjetivos(String oCodMatriz)
        {
            Motor.Seguridad.Permiso("OBJETIVOGO_TSS", "S");
            dcSelGeneral.Parameters.Clear();
            dcSelGeneral.CommandText = @"SELECT * FROM OBJETIVOGO_TSS
                where CODMATRIZ = " + Motor.CrearParam(dcSelGeneral, "CODMATRIZ", oCodMatriz);
            Motor.CargarDatos(dsObjetivo, daSelGeneral, "OBJETIVOGO_TSS");

        }


        /// <summary>
        /// Loads the indicators of one objective into dsIndicador. Together with CargarObjetivos
        /// and CargarMetas it walks matrix, then objective, then indicator, then goal, with the
        /// caller passing each code down.
        /// </summary>
        public void CargarIndicadores(String oCodObjetivo)
        {
            Motor.Seguridad.Permiso("INDICADORGO_TSS", "S");
            dcSelGeneral.Parameters.Clear();
            dcSelGeneral.CommandText = @"SELECT * FROM INDICADORGO_TSS
                where CODOBJETIVO = " + Motor.CrearParam(dcSelGeneral, "CODOBJETIVO", oCodObjetivo);
            Motor.CargarDatos(dsIndicador, daSelGeneral, "INDICADORGO_TSS");

        }


        /// <summary>
        /// Loads the goals of one indicator into dsMeta through the shared dcSelGeneral.
        /// </summary>
        public void CargarMetas(String oCodIndicador)
        {
            Motor.Seguridad.Permiso("METAGO_TSS", "S");
            dcSelGeneral.Parameters.Clear();
            dcSelGeneral.CommandText = @"SELECT * FROM METAGO_TSS
                where CODINDICADOR = " + Motor.CrearParam(dcSelGeneral, "CODINDICADOR", oCodIndicador);
            Motor.CargarDatos(dsMeta, daSelGeneral, "METAGO_TSS");

        }


        /// <summary>
        /// Returns the code of the objective with exactly this text inside the given matrix. The 0
        /// passed to LeerEscalar is the value turned into the result when nothing is read.
        /// </summary>
        public decimal ValidaObjetivoImportacion(String Objetivo, decimal CodMatriz)
        {
            // Single quotes are doubled and null counts as empty, so a text such as O'Neil is sent
            // as 'O''Neil'.
            string strSQL = "Select CodObjetivo From OBJETIVOGO_TSS where Objetivo='" + (Objetivo ?? "").Replace("'", "''") + "' AND CodMatriz=" + CodMatriz.ToString();
            decimal ID = Convert.ToDecimal(Motor.LeerEscalar(strSQL,0));
            return ID;
        }

        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }

        /// <summary>
        /// Shows whatever the last Seleccionar or CargarObjetivos call put into the OBJETIVOGO_TSS
        /// table.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsObjetivo.Tables["OBJETIVOGO_TSS"]; }
        }
        public DataTable DataSourceIndicador
        {
            get { return dsIndicador.Tables["INDICADORGO_TSS"]; }
        }
        public DataTable DataSourceMeta
        {
            get { return dsMeta.Tables["METAGO_TSS"]; }
        }

    }

}
