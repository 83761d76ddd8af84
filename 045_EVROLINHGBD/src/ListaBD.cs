/*
 * Data access for Lista_TH header rows and removal of their ListaDet_TH detail rows, using
 * parameterized commands built once on a single connection. Each write checks the permission
 * through Motor.Seguridad, sets the parameters, runs the command, reloads the row into dsLista
 * with the overload that skips both permission and audit, and passes the serialized JSON to
 * Motor.Auditoria.Pista. CargarFiltro loads the current user's lists into dsFiltro and returns a
 * command that carries only the extra AND conditions. The two LsSel subclasses limit selectors to
 * the current user's lists, and one of them also limits by type.
 */
using System;
using EVROLIN.HG.Comun;
using System.Data;


namespace EVROLIN.HG.BD {
    /// <summary>
    /// BD de Lista
    /// </summary>
    /// 
    public class ListaBD : BaseBD {
        /// <summary>
        /// Holds whatever Seleccionar loaded last; DataSource and every audit snapshot read from
        /// it.
        /// </summary>
        public ListaDs dsLista;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcVaciar;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Every command in this class, including those made in CargarFiltro and TieneDatosLista,
        /// runs on this one connection.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so the CodLista value set on dcSel decides which rows CargarDatos fetches.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Set only by CargarFiltro; stays null until that method runs.
        /// </summary>
        public DataSet dsFiltro;

        #region Construccion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor</param>
        public ListaBD(Motor MotorBD) : base(MotorBD) {
            dsLista = new ListaDs();
            // Creamos el connection y los demas comandos que no viajan en una transaccion
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcVaciar = Motor.CrearCommand(cnBD);

            daDatos = Motor.CrearDataAdapter(dcSel);

            // CrearParam adds the parameter and returns its placeholder text; the names given here
            // must match those later passed to ValorParam.
            dcIns.CommandText = "Insert Into Lista_TH(CodLista,Descripcion,Tipo,Usuario) " +
                                "Values(" +
                                Motor.CrearParam(dcIns, "CodLista") + "," +
                                Motor.CrearParam(dcIns, "Descripcion") + "," +
                                Motor.CrearParam(dcIns, "Tipo") + "," +
                                Motor.CrearParam(dcIns, "Usuario") + ")";

            // Usuario is not part of the update, so the owning user never changes after insert.
            dcUpd.CommandText = "Update Lista_TH Set " +
                                " Descripcion=" + Motor.CrearParam(dcUpd, "Descripcion") +
                                ", Tipo=" + Motor.CrearParam(dcUpd, "Tipo") +
                                " Where CodLista=" + Motor.CrearParam(dcUpd, "CodLista");

            dcSel.CommandText = "Select * From Lista_TH Where CodLista=" + Motor.CrearParam(dcSel, "CodLista");

            dcDel.CommandText = "Delete from Lista_TH Where CodLista=" + Motor.CrearParam(dcDel, "CodLista");

            // Targets the detail table only; the Lista_TH header row stays in place.
            dcVaciar.CommandText = "Delete from ListaDet_TH Where CodLista=" + Motor.CrearParam(dcVaciar, "CodLista");
        }

        /// <summary>
        /// Cerrando la BD
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                cnBD.Dispose();
                dsLista.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcVaciar.Dispose();
            }
            cnBD = null;
            dsLista = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcVaciar = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Metodos

        /// <summary>
        /// The order is permission, parameters, insert, reload, audit, so the audit holds the row
        /// as it was stored.
        /// </summary>
        public void Insertar(decimal CodLista, string Descripcion, string Tipo, string Usuario) {
            // Verificando el permiso de Insertar
            Motor.Seguridad.Permiso("Lista", "I");

            // Asignando los parametros de entrada
            // ADVERTENCIA!!!   Parametros solo asignados para el caso Insertar, si se quiere Auditar Antes de Ejecutar
            Motor.ValorParam(dcIns, "CodLista", CodLista);
            Motor.ValorParam(dcIns, "Descripcion", Descripcion);
            Motor.ValorParam(dcIns, "Tipo", Tipo);
            Motor.ValorParam(dcIns, "Usuario", Usuario);

            Motor.EjecutarNoQuery(dcIns);
            // The reload checks no permission and writes no separate read audit.
            Seleccionar(CodLista, true);
            string Serz = Motor.Auditoria.SerializarJson(dsLista.Tables["Lista_TH"]);
            Motor.Auditoria.Pista("HG", "Lista", "I", Serz);
        }
        /// <summary>
        /// Read for callers: it checks permission "S" and audits the rows it loaded.
        /// </summary>
        public void Seleccionar(decimal CodLista) {
            // Verificando el permiso de Seleccionar
            Motor.Seguridad.Permiso("Lista", "S");

            // Asignando los parametros de entrada
            Motor.ValorParam(dcSel, "CodLista", CodLista);

            Motor.CargarDatos(dsLista, daDatos, "Lista_TH");

            // Auditoria Consulta Exitosa o SELECT 
            string SerSel = Motor.Auditoria.SerializarJson(dsLista.Tables["Lista_TH"]);
            Motor.Auditoria.Pista("HG", "Lista", "S", SerSel);
        }
        /// <summary>
        /// Loads only when the provider is not SqlClient or when no transaction is active. Under
        /// SqlClient inside a transaction it does nothing, and dsLista keeps its previous contents
        /// for the snapshot that follows.
        /// </summary>
        public void Seleccionar(decimal CodLista, bool auditoriaConsulta) {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient ||
                 (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && Motor.TransaccionActiva == false))
            {
                // Asignando los parametros de entrada
                Motor.ValorParam(dcSel, "CodLista", CodLista);

                // Invocando el DataAdapter en la BD
                Motor.CargarDatos(dsLista, daDatos, "Lista_TH");
            }
        }
        /// <summary>
        /// Snapshots the row before it is deleted, so the audit keeps the content that was removed.
        /// </summary>
        public void Borrar(decimal CodLista) {
            // Verificando el permiso de Borrar
            Motor.Seguridad.Permiso("Lista", "D");

            // Asignando los parametros de entrada
            // ADVERTENCIA!!!   Parametros solo asignados para el caso Borrar, si se quiere Auditar Antes de Ejecutar
            Motor.ValorParam(dcDel, "CodLista", CodLista);

            // This has to run before EjecutarNoQuery; after the delete the select would find no
            // row.
            Seleccionar(CodLista, true);
            string Serz = Motor.Auditoria.SerializarJson(dsLista.Tables["Lista_TH"]);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("HG", "Lista", "D", Serz);
        }

        /// <summary>
        /// Removes every detail row of the list under the "D" permission of Lista; the audit
        /// records the header row, not the detail rows removed.
        /// </summary>
        public void Vaciar(decimal CodLista) {
            // Verificando el permiso de Borrar
            Motor.Seguridad.Permiso("Lista", "D");

            // Asignando los parametros de entrada
            Motor.ValorParam(dcVaciar, "CodLista", CodLista);

            Seleccionar(CodLista, true);
            string Serz = Motor.Auditoria.SerializarJson(dsLista.Tables["Lista_TH"]);
            Motor.EjecutarNoQuery(dcVaciar);
            Motor.Auditoria.Pista("HG", "Lista", "D", Serz);
        }
        /// <summary>
        /// Takes a before and an after snapshot around the update; Pista gets the after state
        /// first, then the before state.
        /// </summary>
        public void Actualizar(decimal CodLista, string Descripcion, string Tipo) {
            // Verificando el permiso de Actualizar
            Motor.Seguridad.Permiso("Lista", "U");

            // Asignando los parametros de entrada
            // ADVERTENCIA!!!   Parametros solo asignados para el caso Actualizar, si se quiere Auditar Antes de Ejecutar
            Motor.ValorParam(dcUpd, "CodLista", CodLista);
            Motor.ValorParam(dcUpd, "Descripcion", Descripcion);
            Motor.ValorParam(dcUpd, "Tipo", Tipo);

            Seleccionar(CodLista, true);
            string SerAntes = Motor.Auditoria.SerializarJson(dsLista.Tables["Lista_TH"]);

            Motor.EjecutarNoQuery(dcUpd);
            Seleccionar(CodLista, true);
            string SerDes = Motor.Auditoria.SerializarJson(dsLista.Tables["Lista_TH"]);
            Motor.Auditoria.Pista("HG", "Lista", "U", SerDes, SerAntes);
        }

        /// <summary>
        /// First loads all of the current user's lists, with a count of their detail rows as
        /// Elementos, into the Filtro table of dsFiltro. It then builds a second command that holds
        /// only " AND ..." clauses for the filters that are not empty. For example, empty CodLista
        /// and Tipo with Descripcion "abc" give a single AND clause from DividirParaLike. Each
        /// argument has ToString called on it, so none may be null.
        /// </summary>
        public IDbCommand CargarFiltro(Object CodLista, Object Descripcion, Object Tipo)
        {
            IDbCommand oComando = Motor.CrearCommand(cnBD);
            oComando.CommandText = "Select L.CodLista Codigo, L.Descripcion Descripcion, L.Tipo Tipo,(Select Count(*) From ListaDet_TH LD where LD.CODLISTA=L.CODLISTA) Elementos from Lista_TH L" +
                                    " Where Usuario= " + Motor.CrearParam(oComando, "Usuario", Motor.Certificado.UsuarioBD.ToString());//Esta es la condicion principal de acceso

            dsFiltro = new ListaFltDs();

            // Carga todo el resultado del comando en el dataset para manejarlo fácilmente
            daFiltro = Motor.CrearDataAdapter(oComando);
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            oComando.Dispose();
            dsFiltro.Dispose();

            IDbCommand oCm;
            using (oCm = Motor.CrearCommand(cnBD))
            {
                // A filter whose text is "" adds no condition.
                if (CodLista.ToString() != "") oCm.CommandText = oCm.CommandText + " AND CODLISTA =" + Motor.CrearParam(oCm, "CODLISTA", CodLista.ToString());
                if (Descripcion.ToString() != "") oCm.CommandText = oCm.CommandText + " AND " + Motor.Sql.DividirParaLike(Descripcion.ToString(), "DESCRIPCION", oCm);
                if (Tipo.ToString() != "") oCm.CommandText = oCm.CommandText + " AND " + Motor.Sql.DividirParaLike(Tipo.ToString(), "TIPO", oCm);
            }
            return oCm;
        }

        /// <summary>
        /// Reads dsFiltro, so it needs CargarFiltro to have run first.
        /// </summary>
        public DataTable DataSourceFiltro {
            get {
                return dsFiltro.Tables["Filtro"];
            }
        }
        public DataTable DataSource {
            get {
                return dsLista.Tables["Lista_TH"];
            }
        }

        /// <summary>
        /// Counts the list's detail rows. The scalar is parsed through its text, so a count of 3
        /// reads as 3 and gives true, while 0 gives false.
        /// </summary>
        public bool TieneDatosLista(decimal CodLista) {
            using (IDbCommand oComando = Motor.CrearCommand(cnBD))
            {
                oComando.CommandText = "Select Count(*) Registros From ListaDet_TH Where CodLista=" + Motor.CrearParam(oComando, "CodLista", CodLista);
                decimal Valor = decimal.Parse(Motor.LeerEscalar(oComando, 0).ToString());
                if (Valor > 0)
                    return true;
                else
                    return false;
            }
        }
        #endregion
    }

    #region LsSel

    /// <summary>
    /// Clase ListaLsSel
    /// </summary>
    public class ListaLsSel : LsSel {

        #region Construccion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">MotorBD</param>
        /// <param name="AgregarItemTodo">AgregarItemTodo</param>
        public ListaLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Lista_TH", "CodLista", "Descripcion", false) {
            // Motor.Sql.Cadena turns the user name into a literal, so the selector offers only
            // lists owned by the current database user.
            Condicion = "Usuario=" + Motor.Sql.Cadena(Motor.Certificado.UsuarioBD.ToString());
            this.AgregarItemTodo = AgregarItemTodo;
        }
        #endregion
    }

    /// <summary>
    /// Clase ListaLiqLsSel
    /// </summary>
    public class ListaLiqLsSel : LsSel
    {
        #region Construccion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">MotorBD</param>
        /// <param name="AgregarItemTodo">AgregarItemTodo</param>
        public ListaLiqLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "Lista_TH", "CodLista", "Descripcion", false)
        {
            // Same user restriction plus a fixed type, so only that type of list appears.
            Condicion = "Usuario=" + Motor.Sql.Cadena(Motor.Certificado.UsuarioBD.ToString()) + " AND TIPO='Liquidacion Empleado'";
            this.AgregarItemTodo = AgregarItemTodo;
        }
        #endregion
    }
    #endregion
}
