/*
 * Reads and writes a role matrix held in three tables: header rows in MATRIZROLES_TSS, detail rows
 * in MATRIZROLESREGISTRO_TSS, and a catalog of items in matrizrolesitem_tss split by TIPO 1, 2 and
 * 3. The constructor builds one connection and a set of reusable commands and adapters on it. Each
 * public method rewrites the text of one command and usually checks a permission through
 * Motor.Seguridad before running it; the write methods and some reads then record an audit entry
 * through Motor.Auditoria. Loaders fill named tables of a single MatrizRolesDs, and the DataSource
 * properties expose those tables, so a loader must run before its property is read.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.SO.BD;

namespace EvbeLio.SO.BD
{
    public class MatrizRolesBD : BaseBD
    {
        private MatrizRolesDs dsMatrizRoles;
        private IDbConnection cnBD;
        /// <summary>
        /// Commands are reused across calls, so any method that adds parameters clears them first;
        /// otherwise parameters left from an earlier call would stay attached to the new text.
        /// </summary>
        private IDbCommand dcSelRolItem, dcInsMatriz, dcSelDetalle, dcInsDetalle, dcSelMatriz, dcUpdDetalle, dcUpdverificacion, dcUpdverificacionHistorico, dcSelRegistroRol;
        /// <summary>
        /// Adapters wrap the commands whose results are loaded into the DataSet; dcSelDetalle,
        /// dcInsMatriz and the update commands are run directly rather than through these adapters.
        /// </summary>
        private IDbDataAdapter daRol, daMatriz, daInsRegistroRol, daMatrizdetalle, daMatrizVista, daVerificacion, daDetalle;

        /// <summary>
        /// Every command is created on the same cnBD, so all statements issued by one instance
        /// share that connection; dcSelDetalle and dcUpdverificacionHistorico get no adapter
        /// because they are only read as a scalar or executed.
        /// </summary>
        public MatrizRolesBD(Motor motor)
            : base(motor)
        {
            cnBD = Motor.CrearConnection();
            dsMatrizRoles = new MatrizRolesDs();
            dcSelRolItem = Motor.CrearCommand(cnBD);
            daRol = Motor.CrearDataAdapter(dcSelRolItem);
            dcInsMatriz = Motor.CrearCommand(cnBD);
            daMatriz = Motor.CrearDataAdapter(dcInsMatriz);
            dcSelDetalle = Motor.CrearCommand(cnBD);
            dcInsDetalle = Motor.CrearCommand(cnBD);
            daMatrizdetalle = Motor.CrearDataAdapter(dcInsDetalle);
            dcSelMatriz = Motor.CrearCommand(cnBD);
            daMatrizVista = Motor.CrearDataAdapter(dcSelMatriz);
            dcUpdDetalle = Motor.CrearCommand(cnBD);
            daDetalle = Motor.CrearDataAdapter(dcUpdDetalle);
            dcUpdverificacion = Motor.CrearCommand(cnBD);
            dcUpdverificacionHistorico = Motor.CrearCommand(cnBD);
            daVerificacion = Motor.CrearDataAdapter(dcUpdverificacion);
            dcSelRegistroRol = Motor.CrearCommand(cnBD);
            daInsRegistroRol = Motor.CrearDataAdapter(dcSelRegistroRol);
        }

        /// <summary>
        /// CargarRoles, CargarConformacion and CargarResponsabilidad differ only in the TIPO
        /// filter; all three fill the same table name through the same adapter, so DataSourceRol
        /// exposes whatever the latest of these calls leaves there.
        /// </summary>
        public void CargarRoles()
        {
            Motor.Seguridad.Permiso("matrizrolesitem", "S");
            dcSelRolItem.CommandText = "select codmatrizitem,item from matrizrolesitem_tss where tipo = 1 ";
            Motor.CargarDatos(dsMatrizRoles, daRol, "matrizrolesitem_tss");
        }

        public void CargarConformacion()
        {
            Motor.Seguridad.Permiso("matrizrolesitem", "S");
            dcSelRolItem.CommandText = "select codmatrizitem,item from matrizrolesitem_tss where tipo = 2 ";
            Motor.CargarDatos(dsMatrizRoles, daRol, "matrizrolesitem_tss");
        }

        /// <summary>
        /// oCodRol plays no part in the query; the result depends only on TIPO 3.
        /// </summary>
        public void CargarResponsabilidad(string oCodRol)
        {
            Motor.Seguridad.Permiso("matrizrolesitem", "S");
            dcSelRolItem.CommandText = "select codmatrizitem,item from matrizrolesitem_tss where tipo = 3 ";
            Motor.CargarDatos(dsMatrizRoles, daRol, "matrizrolesitem_tss");
        }

        public void CargarMatriz(string oCodMatriz)
        {
            Motor.Seguridad.Permiso("MATRIZROLESREGISTRO_TSS", "S");
            dcSelMatriz.Parameters.Clear();
            // Each item code is returned twice: the aliases ending in 1 keep the raw codes, while
            // the unsuffixed aliases carry the item text looked up in the catalog. NIT comes from
            // the header row, and only detail rows with ESTADO 1 are loaded.
            dcSelMatriz.CommandText = "select CODREGISTRO, (SELECT NIT FROM matrizroles_tss WHERE codmatriz = t1.CODMATRIZ) NIT, " +
                "CODITEMROL CODITEMROL1, CODITEMCONFORMACION CODITEMCONFORMACION1, CODITEMRESPONSABILIDAD CODITEMRESPONSABILIDAD1, " +
                "(select item from matrizrolesitem_tss where codmatrizitem = t1.CODITEMROL ) CODITEMROL," +
                "(select item from matrizrolesitem_tss where codmatrizitem = t1.CODITEMCONFORMACION ) CODITEMCONFORMACION," +
                "(select item from  matrizrolesitem_tss \r\n                where codmatrizitem = t1.CODITEMRESPONSABILIDAD ) CODITEMRESPONSABILIDAD" +
                " from MATRIZROLESREGISTRO_TSS t1 \r\n                where CODMATRIZ = " + Motor.CrearParam(dcSelMatriz, "CODMATRIZ", oCodMatriz) + " and ESTADO = " + Motor.CrearParam(dcSelMatriz, "ESTADO", 1);

            Motor.CargarDatos(dsMatrizRoles, daMatrizVista, "MATRIZROLESREGISTRO_TSS");
        }

        public DataTable DataSourceRol
        {
            get { return dsMatrizRoles.Tables["matrizrolesitem_tss"]; }
        }

        public DataTable DataSourceMatriz
        {
            get { return dsMatrizRoles.Tables["MATRIZROLESREGISTRO_TSS"]; }
        }

        public DataTable DataSource
        {
            get { return dsMatrizRoles.Tables["MATRIZROLES_TSS"]; }
        }

        public void InsertarMatriz(string oCodMatriz, string oNit, string oCodUsuario, string oCodRegistro, decimal CodEmpresa)
        {
            // Formatting today as yyyy-MM-dd and converting it back drops the time of day, so a
            // call made at 14:30 stores that day at 00:00:00.
            object oFechaRegistra = DateTime.Now.ToString("yyyy-MM-dd");
            object oEstado = "1";
            Motor.Seguridad.Permiso("MATRIZROLES_TSS ", "I");
            dcInsMatriz.Parameters.Clear();
            // Each CrearParam call is given the command it belongs to, and the string it returns
            // is spliced into the SQL text at the matching value position. ESTADO always starts at
            // "1" for a new header.
            dcInsMatriz.CommandText = "INSERT INTO MATRIZROLES_TSS (nit,CODUSUARIO,ESTADO,CODMATRIZ,FECHAREGISTRA,CODREGISTRO, CODEMPRESA) VALUES (" + Motor.CrearParam(dcInsMatriz, "Nit", oNit)
                + ", " + Motor.CrearParam(dcInsMatriz, "CODUSUARIO", oCodUsuario) + "," + Motor.CrearParam(dcInsMatriz, "ESTADO", oEstado) + "," + Motor.CrearParam(dcInsMatriz, "CODMATRIZ", oCodMatriz) + "," + Motor.CrearParam(dcInsMatriz, "FECHAREGISTRA", Convert.ToDateTime(oFechaRegistra))
                + "," + Motor.CrearParam(dcInsMatriz, "CODREGISTRO", oCodRegistro) + "," + Motor.CrearParam(dcInsMatriz, "CODEMPRESA", CodEmpresa) + ")";
            Motor.EjecutarNoQuery(dcInsMatriz);

            // Calling ToString on each argument means a null oNit, oCodUsuario, oCodMatriz or
            // oCodRegistro throws here, after the insert has already run.
            string oAuditoria = string.Format("NIT ={0},CODUSUARIO={1},ESTADO={2},CODMATRIZ={3},FECHAREGISTRA={4},CODREGISTRO={5}", oNit.ToString(), oCodUsuario.ToString(), oEstado.ToString(), oCodMatriz.ToString(), oFechaRegistra.ToString(), oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "MATRIZROLES_TSS ", "I", oAuditoria);
        }

        /// <summary>
        /// Returns 1 only when a detail row already has this exact combination of matrix, role,
        /// conformation and responsibility codes; the caller can use it to avoid inserting a
        /// duplicate with InsertarDetalleMatriz.
        /// </summary>
        public int VerificarExistenciaDetalle(string oCodMatriz, string oItemRol, string oItemconformacion, string oItemResponsabilidad)
        {
            int vCodItem = 0;
            Motor.Seguridad.Permiso("MATRIZROLESREGISTRO_TSS ", "S");
            dcSelDetalle.Parameters.Clear();
            dcSelDetalle.CommandText = "SELECT 1 FROM  MATRIZROLESREGISTRO_TSS WHERE CODMATRIZ = " + Motor.CrearParam(dcSelDetalle, "CODMATRIZ", oCodMatriz) + " AND CODITEMROL = " + Motor.CrearParam(dcSelDetalle, "CODITEMROL", oItemRol) + " AND CODITEMCONFORMACION = " + Motor.CrearParam(dcSelDetalle, "CODITEMCONFORMACION", oItemconformacion) + " AND CODITEMRESPONSABILIDAD = " + Motor.CrearParam(dcSelDetalle, "CODITEMRESPONSABILIDAD", oItemResponsabilidad);
            // Convert.ToInt32 turns the scalar into the int result, so a matching row yields 1
            // from the SELECT 1 query.
            vCodItem = Convert.ToInt32(Motor.LeerEscalar(dcSelDetalle, 0));

            string oAuditoria = string.Format("CODMATRIZ={0} CODITEMROL={1} CODITEMCONFORMACION={2} CODITEMRESPONSABILIDAD ={3}", oCodMatriz.ToString(), oItemRol.ToString(), oItemconformacion.ToString(), oItemResponsabilidad.ToString());
            Motor.Auditoria.Pista("SO", "MATRIZROLESREGISTRO_TSS ", "S", oAuditoria);

            return vCodItem;
        }

        public void InsertarDetalleMatriz(string oCodRegistro, string oCodMatriz, string oItemRol, string oItemconformacion, string oItemResponsabilidad)
        {
            object oFechaRegistra = DateTime.Now.ToString("yyyy-MM-dd");
            object oEstado = "1";
            Motor.Seguridad.Permiso("MATRIZROLESREGISTRO_TSS ", "I");
            dcInsDetalle.Parameters.Clear();
            // Detail rows are stored with ESTADO "1", which is the only state CargarMatriz shows.
            dcInsDetalle.CommandText = "INSERT INTO MATRIZROLESREGISTRO_TSS (CODREGISTRO,CODMATRIZ,CODITEMROL,CODITEMCONFORMACION,CODITEMRESPONSABILIDAD,ESTADO,FECHAREGISTRA) VALUES (" + Motor.CrearParam(dcInsDetalle, "CODREGISTRO", oCodRegistro)
                + ", " + Motor.CrearParam(dcInsDetalle, "CODMATRIZ", oCodMatriz) + "," + Motor.CrearParam(dcInsDetalle, "CODITEMROL", oItemRol) + "," + Motor.CrearParam(dcInsDetalle, "CODITEMCONFORMACION", oItemconformacion) + "," + Motor.CrearParam(dcInsDetalle, "CODITEMRESPONSABILIDAD", oItemResponsabilidad) + "," + Motor.CrearParam(dcInsDetalle, "ESTADO", oEstado) + "," + Motor.CrearParam(dcInsDetalle, "FECHAREGISTRA", Convert.ToDateTime(oFechaRegistra))
                + ")";
            Motor.EjecutarNoQuery(dcInsDetalle);

            string oAuditoria = string.Format("CODREGISTRO={0} CODMATRIZ={1} CODITEMROL={2} CODITEMCONFORMACION={3} CODITEMRESPONSABILIDAD ={4}" + "FECHAREGISTRA={5}", oCodRegistro.ToString(), oCodMatriz.ToString(), oItemRol.ToString(), oItemconformacion.ToString(), oItemResponsabilidad, oFechaRegistra.ToString());
            Motor.Auditoria.Pista("SO", "MATRIZROLESREGISTRO_TSS ", "I", oAuditoria);
        }

        /// <summary>
        /// oCodMatriz is matched against CODREGISTRO in both updates, so the caller passes the
        /// header's registro code here.
        /// </summary>
        public void InsertarVerificarMatriz(string oCodMatriz, object oUsuario, string oEstado, object oFechaVigencia)
        {
            object oFechaVerifica = DateTime.Now.ToString("yyyy-MM-dd");
            Motor.Seguridad.Permiso("MATRIZROLES_TSS ", "U");

            // State "3" demotes the earlier state-3 headers of the same NIT to 5 before the target
            // is updated. Example: a NIT has A in state 3 and B is verified with "3"; A becomes 5,
            // then B becomes 3. Running the steps in the other order would demote B as well.
            if (oEstado == "3")
            {
                dcUpdverificacionHistorico.Parameters.Clear();
                dcUpdverificacionHistorico.CommandText = "UPDATE MATRIZROLES_TSS SET ESTADO =5  WHERE  ESTADO = 3 " +
                    "AND NIT IN (SELECT NIT FROM MATRIZROLES_TSS WHERE CODREGISTRO =" + Motor.CrearParam(dcUpdverificacionHistorico, "CODREGISTRO", oCodMatriz) + ")";

                Motor.EjecutarNoQuery(dcUpdverificacionHistorico);
            }

            dcUpdverificacion.Parameters.Clear();
            // oFechaVigencia must be convertible by Convert.ToDateTime, and the verification date
            // is today with the time dropped.
            dcUpdverificacion.CommandText = "UPDATE MATRIZROLES_TSS SET ESTADO =" + Motor.CrearParam(dcUpdverificacion, "ESTADO", oEstado) + ",FECHAVERIFICA =" + Motor.CrearParam(dcUpdverificacion, "FECHAVERIFICA", Convert.ToDateTime(oFechaVerifica)) + ",USUARIOVERIFICA =" + Motor.CrearParam(dcUpdverificacion, "CODUSUARIO", oUsuario) + ",FECHAVIGENCIA =" + Motor.CrearParam(dcUpdverificacion, "FECHAVIGENCIA", Convert.ToDateTime(oFechaVigencia)) + " WHERE  CODREGISTRO =" + Motor.CrearParam(dcUpdverificacion, "CODREGISTRO", oCodMatriz);

            Motor.EjecutarNoQuery(dcUpdverificacion);

            string oAuditoria = string.Format("ESTADO ={0}, CODUSUARIO={1}, CODMATRIZ={2}", oEstado.ToString(), oUsuario.ToString(), oCodMatriz.ToString());
            Motor.Auditoria.Pista("SO", "MATRIZROLES_TSS ", "U", oAuditoria);
        }

        /// <summary>
        /// The delete removes a detail row by CODREGISTRO; oCodUsuario is used only in the audit
        /// text.
        /// </summary>
        public void BorrarItem(decimal oCodRegistro, object oCodUsuario)
        {
            object oFechaRegistra = DateTime.Now.ToString("yyyy-MM-dd");
            Motor.Seguridad.Permiso("MATRIZROLESREGISTRO_TSS", "D");
            dcUpdDetalle.Parameters.Clear();
            dcUpdDetalle.CommandText = "DELETE FROM MATRIZROLESREGISTRO_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcUpdDetalle, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcUpdDetalle);

            string oAuditoria = string.Format(" CODUSUARIO={0} CODREGISTRO={1}", oCodUsuario.ToString(), oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "MATRIZROLESREGISTRO_TSS", "D", oAuditoria);
        }

        /// <summary>
        /// Convert.ToString turns a null or DBNull result into an empty string, so a matrix with no
        /// header row returns "".
        /// </summary>
        public string ValidaEstadoMatriz(decimal CodMatriz)
        {
            string anElement = "select t1.ESTADO from matrizroles_tss t1 WHERE t1.CODMATRIZ = " + CodMatriz.ToString();
            string mvarIdRol = Convert.ToString(Motor.LeerEscalar(anElement, ""));
            return mvarIdRol;
        }

        /// <summary>
        /// Returns the catalog code of the item with this text and TIPO. Base must not be null
        /// because its Length is read; when Base is empty, the BASEROL filter is omitted.
        /// </summary>
        public decimal ValidaItem(string Valor, string Tipo, string Base)
        {
            // This command is created per call and disposed by the using block, so it is not
            // affected by parameters on the shared commands.
            using (IDbCommand dcValidaItem = Motor.CrearCommand(cnBD))
            {
                dcValidaItem.CommandText = "select CODMATRIZITEM from matrizrolesITEM_tss WHERE ITEM = " + Motor.CrearParam(dcValidaItem, "ITEM", Valor) + " AND TIPO = " + Motor.CrearParam(dcValidaItem, "TIPO", Tipo) + " ";
                if (Base.Length > 0)
                {
                    dcValidaItem.CommandText += "AND BASEROL = " + Motor.CrearParam(dcValidaItem, "BASEROL", Base);
                }
                // Convert.ToDecimal turns the scalar into the returned item code.
                decimal mvarIdRol = Convert.ToDecimal(Motor.LeerEscalar(dcValidaItem, "0"));
                return mvarIdRol;
            }
        }

        /// <summary>
        /// The header row is deleted by CODREGISTRO through dcUpdDetalle, the same command that
        /// BorrarItem uses; clearing its parameters keeps the two deletes from mixing.
        /// </summary>
        public void BorrarRegistro(decimal oCodRegistro)
        {
            object oFechaRegistra = DateTime.Now.ToString("yyyy-MM-dd");
            Motor.Seguridad.Permiso("MATRIZROLES_TSS", "D");
            dcUpdDetalle.Parameters.Clear();
            dcUpdDetalle.CommandText = "DELETE FROM MATRIZROLES_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcUpdDetalle, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcUpdDetalle);

            string oAuditoria = string.Format(" CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "MATRIZROLES_TSS", "D", oAuditoria);
        }

        /// <summary>
        /// oCodMatriz is matched against CODREGISTRO. The single header row is loaded into the
        /// MATRIZROLES_TSS table that DataSource exposes.
        /// </summary>
        public void CargarRegistro(string oCodMatriz)
        {
            Motor.Seguridad.Permiso("MATRIZROLES_TSS", "S");
            dcSelRegistroRol.Parameters.Clear();
            dcSelRegistroRol.CommandText = "select  \r\n                        CODMATRIZ,\r\n                        NIT,\r\n                        CODUSUARIO,\r\n                        ESTADO,\r\n                        FECHAREGISTRA,\r\n                        CODREGISTRO FROM  MATRIZROLES_TSS WHERE CODREGISTRO = " + Motor.CrearParam(dcSelRegistroRol, "CODREGISTRO", oCodMatriz);

            Motor.CargarDatos(dsMatrizRoles, daInsRegistroRol, "MATRIZROLES_TSS");

            string oAuditoria = string.Format("CODREGISTRO={0}", oCodMatriz.ToString());
            Motor.Auditoria.Pista("SO", "MATRIZROLES_TSS", "S", oAuditoria);
        }

        /// <summary>
        /// The DataSet and the connection are disposed only when called with disposing true; the
        /// fields are set to null in both paths, and base disposal runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsMatrizRoles.Dispose();
                cnBD.Dispose();
            }
            dsMatrizRoles = null;
            cnBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The returned command is created on cnBD and is not disposed here, so the caller owns it.
        /// The NIT condition is appended only when oNit's text is non-empty; oNit must not be null.
        /// </summary>
        public IDbCommand CargarFiltro(object oNit)
        {
            IDbCommand dcMatrizRol = Motor.CrearCommand(cnBD);
            {
                if (oNit.ToString() != "")
                    dcMatrizRol.CommandText += " AND " + Motor.Sql.DividirParaLike(oNit.ToString(), "NIT", dcMatrizRol) + " order by 1 desc";
                return dcMatrizRol;
            }
        }

        /// <summary>
        /// The cast requires the scalar to be a string; any other result type, such as DBNull,
        /// throws InvalidCastException instead of returning a value.
        /// </summary>
        public string Responsabilidad(decimal CodResponsabilidad)
        {
            string anElement = "Select Item From matrizrolesitem_tss where Tipo = 3 AND CodMatrizItem=" + CodResponsabilidad.ToString();
            string mvarResponsabilidad = (string)Motor.LeerEscalar(anElement, "");
            return mvarResponsabilidad;
        }
    }
}
