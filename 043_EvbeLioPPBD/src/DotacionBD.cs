/*
 * Reads and writes clothing-allowance ("dotación") data for employees, delivery periods, their
 * employees and details, the elements handed out, and budgets, through two data paths. The first
 * path uses ADO.NET commands built once in the constructor on a single connection, and covers
 * Dotacion_TPP rows and a joined filter query. The second path uses an entity context created
 * lazily and shared by the instance. Entities returned by the Seleccionar and SeleccionarModelo
 * overloads stay tracked, so the Actualizar and Eliminar methods change or remove them and then
 * call SaveChanges. Many methods first check a permission through Motor.Seguridad and record a
 * JSON audit trail through Motor.Auditoria.Pista, and several skip the permission check when
 * EsHumanoEL is true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using EVROLIN.HG.BD; 
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;

namespace EvbeLio.PP.BD
{  
    /// <summary>
    /// Gets Motor from BaseBD and uses it for commands, parameters, security and auditing. Each
    /// instance owns one connection, four prepared commands for Dotacion_TPP and two DataSets, and
    /// Dispose releases the connection, the commands and dsDotacion.
    /// </summary>
    public class DotacionBD : BaseBD
    {  
        // Contexto para el manejo del ModeloDatos     
        private BDContextoDotacion _BDContexto { get; set; }
        /// <summary>
        /// Creates the context on first use and then returns the same one each time. Every method
        /// that uses BDContexto therefore shares one change tracker, so a later SaveChanges writes
        /// the edits made to any entity fetched through it.
        /// </summary>
        private BDContextoDotacion BDContexto { get { 
            if (_BDContexto == null)  _BDContexto = new BDContextoDotacion(Motor);
            return _BDContexto;
        }}
        
        /// <summary>
        /// Filled by the public Seleccionar(decimal, decimal) and exposed through DataSource.
        /// </summary>
        private DotacionDs dsDotacion;
        /// <summary>
        /// Separate from dsDotacion so that the before and after snapshots taken by Insertar,
        /// Actualizar and Borrar do not replace the rows a caller reads through DataSource.
        /// </summary>
        private DotacionDs dsDotacionAuditoria;
        /// <summary>
        /// All four commands run on cnBD. dcSel is also the select command of daDatos, so the
        /// values bound to dcSel decide what both Seleccionar overloads load.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;

        /// <summary>
        /// When true, the methods that test this flag skip their Motor.Seguridad.Permiso call but
        /// still write their audit trail.
        /// </summary>
        public bool EsHumanoEL = false;

        /// <summary>
        /// Builds the SQL text once for the whole life of the instance. Each Motor.CrearParam call
        /// gets a command and a name, and its return value is placed into the SQL. The methods
        /// below bind values with Motor.ValorParam under the same names ("CodEmpleado",
        /// "CodElemento"), so the names must stay in step. The parameter "CodElemento" feeds the
        /// column CodElementoDotacion.
        /// </summary>
        public DotacionBD(Motor MotorBD): base(MotorBD) 
        { 
            dsDotacion = new DotacionDs();
            dsDotacionAuditoria = new DotacionDs();
            cnBD = Motor.CrearConnection(); 
            dcIns = Motor.CrearCommand(cnBD); 
            dcUpd = Motor.CrearCommand(cnBD); 
            dcDel = Motor.CrearCommand(cnBD); 
            dcSel = Motor.CrearCommand(cnBD); 
            daDatos = Motor.CrearDataAdapter(dcSel); 
            // The row key is the pair (CodEmpleado, CodElementoDotacion). Update, Delete and
            // Select all match on that pair, and Update changes only Talla and Cantidad.
            dcIns.CommandText = "Insert into Dotacion_TPP(CodEmpleado,CodElementoDotacion,Talla,Cantidad) values(" + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "CodElemento") + "," + Motor.CrearParam(dcIns, "Talla") + "," + Motor.CrearParam(dcIns, "Cantidad") + ")"; 
            dcUpd.CommandText = "Update Dotacion_TPP set " + "Talla=" + Motor.CrearParam(dcUpd, "Talla") + ",Cantidad=" + Motor.CrearParam(dcUpd, "Cantidad") + " where " + "CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + " And CodElementoDotacion=" + Motor.CrearParam(dcUpd, "CodElemento"); 
            dcDel.CommandText = "Delete from Dotacion_TPP  where " + "CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + " And CodElementoDotacion=" + Motor.CrearParam(dcDel, "CodElemento"); 
            dcSel.CommandText = "Select CodEmpleado,CodElementoDotacion,Talla,Cantidad from Dotacion_TPP  where " + "CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + " And CodElementoDotacion=" + Motor.CrearParam(dcSel, "CodElemento"); 
        }
        /// <summary>
        /// When disposing is true, the connection, dsDotacion and the commands are disposed. The
        /// fields are set to null in either case, so any later call that uses a command throws
        /// NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsDotacion.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsDotacion = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Checks the "I" permission and the employee-level permission before touching the
        /// database. It then inserts the row, reloads it into dsDotacionAuditoria and logs it as
        /// new data. Talla and Cantidad go to the command exactly as passed.
        /// </summary>
        public void Insertar(decimal CodEmpleado,decimal CodElemento,string Talla,object Cantidad)
        {
            Motor.Seguridad.Permiso("Dotacion", "I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado); 
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "CodElemento", CodElemento);
            Motor.ValorParam(dcIns, "Talla", Talla);
            Motor.ValorParam(dcIns, "Cantidad", Cantidad);
            Motor.EjecutarNoQuery(dcIns);
            // Reads the row back after the insert, so the audit records the row as stored rather
            // than the arguments.
            Seleccionar(CodEmpleado,CodElemento, false);
            String sDatosNuevos = Motor.Auditoria.SerializarJson(dsDotacionAuditoria.Tables["Dotacion_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Dotacion", "I", sDatosNuevos);
        }


        /// <summary>
        /// The update parameters are bound before the snapshots. Seleccionar(…, false) binds only
        /// dcSel, so it leaves dcUpd's values unchanged.
        /// </summary>
        public void Actualizar(decimal CodEmpleado,decimal CodElemento,string Talla,object Cantidad)
        {
            Motor.Seguridad.Permiso("Dotacion", "U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado); 
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodElemento", CodElemento);
            Motor.ValorParam(dcUpd, "Talla", Talla);
            Motor.ValorParam(dcUpd, "Cantidad", Cantidad);
            // Must run before EjecutarNoQuery so that sDatosOrigen holds the old Talla and
            // Cantidad. The Pista call at the end receives both the new and the original JSON.
            Seleccionar(CodEmpleado,CodElemento, false);
            String sDatosOrigen = Motor.Auditoria.SerializarJson(dsDotacionAuditoria.Tables["Dotacion_TPP"]);
            Motor.EjecutarNoQuery(dcUpd);
            Seleccionar(CodEmpleado,CodElemento, false);
            String sDatosNuevos = Motor.Auditoria.SerializarJson(dsDotacionAuditoria.Tables["Dotacion_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Dotacion", "U", sDatosNuevos, sDatosOrigen);
        }

        
        /// <summary>
        /// Unlike the three-argument overload, this overload checks the "S" and employee
        /// permissions, loads into dsDotacion (the table read through DataSource) and logs a read.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado,decimal CodElemento)
        {
            Motor.Seguridad.Permiso("Dotacion", "S");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado); 
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodElemento", CodElemento);
            Motor.CargarDatos(dsDotacion, daDatos, "Dotacion_TPP");
            String sDatos = Motor.Auditoria.SerializarJson(dsDotacion.Tables["Dotacion_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Dotacion", "S", sDatos);
        }

		/// <summary>
		/// Used only for audit snapshots: it checks no permission and writes no trail. The
		/// condition reduces to "load unless the provider is SqlClient and a transaction is
		/// active". For example, with SqlClient and TransaccionActiva true, both sides are false
		/// and nothing loads, so dsDotacionAuditoria keeps whatever it held before. With any other
		/// provider it loads whether or not a transaction is active.
		/// </summary>
		public void Seleccionar(decimal CodEmpleado,decimal CodElemento, bool auditoriaConsulta)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "CodElemento", CodElemento);
                Motor.CargarDatos(dsDotacionAuditoria, daDatos, "Dotacion_TPP"); 
            }
        }


        /// <summary>
        /// The snapshot is taken before the delete, since afterwards there is no row to read. The
        /// Pista call passes an empty string as the new data and the snapshot as the original.
        /// </summary>
        public void Borrar(decimal CodEmpleado,decimal CodElemento)
        {
            Motor.Seguridad.Permiso("Dotacion", "D");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado); 
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "CodElemento", CodElemento);
            Seleccionar(CodEmpleado,CodElemento, false);
            String sDatosOrigen = Motor.Auditoria.SerializarJson(dsDotacionAuditoria.Tables["Dotacion_TPP"]);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Dotacion", "D", "", sDatosOrigen);
        }

        private IDbDataAdapter daFiltro;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Public and replaced by each CargarFiltro call. DataSourceFiltro reads its table
        /// "Filtro".
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Joins Dotacion_TPP to Empleado_VIPP and ElementoDotacion_TPP through conditions in the
        /// WHERE clause, so only allowance rows whose employee and element both exist are returned.
        /// Each call creates a new command, adapter and DataSet, and the rows load into the table
        /// "Filtro".
        /// </summary>
        public void CargarFiltro(object CodEmpleado, object CodElemento)
        {
            String sql;
            String cmb = "";
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new DotacionDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            sql = "Select " + 
                "E.Empleado, "+
                "ED.ElementoDotacion ElementoDotacion, "+
                "D.Talla Talla, "+
                "D.Cantidad Cantidad, " +   
                "D.CodEmpleado CodEmpleado, "+
                "D.CodElementoDotacion CodElementoDotacion "+
                   "From Dotacion_TPP D, Empleado_VIPP E, ElementoDotacion_TPP ED Where D.CodEmpleado = E.CodEmpleado " +
                        "  And   D.CodElementoDotacion = ED.CodElementoDotacion "; 
            if (CodEmpleado.ToString() != "") cmb = cmb + " and " +
            "D.CodEmpleado" +
            "= " + Motor.CrearParam(dcSelFiltro, "CodEmpleado", CodEmpleado); 
            if (CodElemento.ToString() != "") cmb = cmb + " and " +
            "D.CodElementoDotacion" +
            "= " + Motor.CrearParam(dcSelFiltro, "CodElementoDotacion", CodElemento); 
            dcSelFiltro.CommandText = sql + cmb;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Returns a new command on cnBD whose text holds only the " and …" conditions for the
        /// non-empty arguments, with unqualified column names and with the parameters already
        /// created. The returned command is not disposed here, so it belongs to the caller.
        /// </summary>
        public IDbCommand CargarFiltroII(object CodEmpleado, object CodElemento)
        {
            String sql;
            IDbCommand dcFiltro;
            dcFiltro = Motor.CrearCommand(cnBD);
            {
                if (CodEmpleado.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " and " + 
                    "CodEmpleado" +
                    "= " + Motor.CrearParam(dcFiltro, "CodEmpleado", CodEmpleado);
                if (CodElemento.ToString() != "")
                    dcFiltro.CommandText = dcFiltro.CommandText + " and " + "CodElementoDotacion" +
                        "= " + Motor.CrearParam(dcFiltro, "CodElementoDotacion", CodElemento);
                
            }
            return dcFiltro;
        }

        /// <summary>
        /// dsFiltro stays null until CargarFiltro has run, and reading this property before that
        /// throws.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Shows the rows from the last call to the public Seleccionar(decimal, decimal). It is
        /// empty until that call.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return dsDotacion.Tables["Dotacion_TPP"];
            }
        }

        /// <summary>
        /// Returns the Empleado column of Empleado_VIPP for the code through Motor.LeerEscalar,
        /// cast to string. It checks no permission and writes no audit trail.
        /// </summary>
        public string ValidarEmpleado(decimal CodEmpleado)
        {
            string Empleado;
            string cm = "Select Empleado from Empleado_VIPP where CodEmpleado='" + CodEmpleado + "'";
            Empleado = (string)Motor.LeerEscalar(cm, "");
            return Empleado;
        }

        //Ayudas//
        public Dotacion_MPP Insertar(Dotacion_MPP Modelo)
        {
            // Uses its own context, which is disposed after the save, rather than the shared
            // BDContexto. The returned entity is therefore not tracked by the context the other
            // methods use.
            Motor.Seguridad.Permiso("Dotacion", "I"); 
            using (BDContextoDotacion bdContext = new BDContextoDotacion(Motor))
            { 
                Modelo = bdContext.Dotacion_MPP.Add(Modelo);
                bdContext.SaveChanges(); 
            }
            return Modelo;
        }

        /// <summary>
        /// Finds the row through SeleccionarModelo, which reads from the shared context, so the
        /// edits to objTerc are tracked and saved by BDContexto.SaveChanges. Only CANTIDAD and
        /// TALLA are copied, and the input Modelo is returned. If no row matches, objTerc is null
        /// and the assignment throws.
        /// </summary>
        public Dotacion_MPP Actualizar(Dotacion_MPP Modelo)
        {
            Motor.Seguridad.Permiso("Dotacion", "U"); 
            Dotacion_MPP objTerc = null; 
            objTerc = SeleccionarModelo(Modelo.CODEMPLEADO, Modelo.CODELEMENTODOTACION); 
            objTerc.CANTIDAD = Modelo.CANTIDAD;
            objTerc.TALLA = Modelo.TALLA;

             
            BDContexto.SaveChanges();
            return Modelo;
        }

        public Dotacion_MPP SeleccionarModelo(decimal CodEmpleado, decimal CodElementoDotacion)
        {
            Dotacion_MPP objReglaTipo = null; 
            using (BDContextoDotacion bdContext = new BDContextoDotacion(Motor))
            {
                objReglaTipo = bdContext.Dotacion_MPP.FirstOrDefault(m => m.CODEMPLEADO == CodEmpleado && m.CODELEMENTODOTACION == CodElementoDotacion); 
            }

            Motor.Seguridad.Permiso("Dotacion", "S");
            // This lookup goes through the shared BDContexto, so the entity it returns can be
            // changed or removed by Actualizar and Eliminar and then saved.
            objReglaTipo = BDContexto.Dotacion_MPP.FirstOrDefault(m => m.CODEMPLEADO == CodEmpleado && m.CODELEMENTODOTACION == CodElementoDotacion); 
            // The trail is keyed by the employee code and records the JSON of the entity, or of
            // null when none matched.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Dotacion", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo)); 
            return objReglaTipo;
        }

        /// <summary>
        /// A zero, null or whitespace field adds no condition, and TALLA is compared without regard
        /// to case. For example, CODEMPLEADO 7 with the other fields empty returns every row of
        /// employee 7. No row cap applies and no permission is checked.
        /// </summary>
        public List<Dotacion_MPP> Filtrar(Dotacion_MPP Modelo)
        {
            var consulta = BDContexto.Dotacion_MPP.Select(m => m);

            if (Modelo.CODEMPLEADO > 0) consulta = consulta.Where(m => m.CODEMPLEADO == Modelo.CODEMPLEADO);
            if (Modelo.CODELEMENTODOTACION > 0) consulta = consulta.Where(m => m.CODELEMENTODOTACION == Modelo.CODELEMENTODOTACION);
            if (Modelo.CANTIDAD.HasValue && Modelo.CANTIDAD.Value > 0) consulta = consulta.Where(m => m.CANTIDAD == Modelo.CANTIDAD.Value);
            if (!String.IsNullOrWhiteSpace(Modelo.TALLA)) consulta = consulta.Where(m => String.Compare(m.TALLA, Modelo.TALLA, true) == 0);
            return consulta.ToList();
        }

        //metodos D
        public List<DotacionEntregaDet_MPP> Filtrar(DotacionEntregaDet_MPP Modelo)
        {
            // Each non-empty field narrows the query, and the period code is compared without
            // regard to case. Results are ordered by element code and capped at
            // HG_LIMITEREGISTROSFILTRO rows.
            var consulta = BDContexto.DotacionEntregaDet_MPP.Select(m => m); 
            if (!String.IsNullOrWhiteSpace(Modelo.CODDOTACIONENTREGA)) consulta = consulta.Where(m => String.Compare(m.CODDOTACIONENTREGA, Modelo.CODDOTACIONENTREGA, true) == 0);
            if (Modelo.NUMVINCULACION > 0) consulta = consulta.Where(m => m.NUMVINCULACION == Modelo.NUMVINCULACION);
            if (Modelo.VINCULACIONDET > 0) consulta = consulta.Where(m => m.VINCULACIONDET == Modelo.VINCULACIONDET); 
            if (Modelo.CODELEMENTODOTACION > 0) consulta = consulta.Where(m => m.CODELEMENTODOTACION == Modelo.CODELEMENTODOTACION);
            return consulta.OrderBy(x => x.CODELEMENTODOTACION).Take(HG_LIMITEREGISTROSFILTRO).ToList();
        }

        /// <summary>
        /// Matches on the delivery period (case-insensitive) and the element. It checks no
        /// permission and writes no audit trail. The list Actualizar below uses it to test whether
        /// a row exists.
        /// </summary>
        public ElementoDotacionEntrega_MPP Seleccionar(ElementoDotacionEntrega_MPP Modelo)
        {
            return BDContexto.ElementoDotacionEntrega_MPP.FirstOrDefault(x => String.Compare(x.CODDOTACIONENTREGA, Modelo.CODDOTACIONENTREGA, true) == 0 && x.CODELEMENTODOTACION == Modelo.CODELEMENTODOTACION);
        }
        /// <summary>
        /// Replaces the set of elements linked to one delivery period. It deletes every existing
        /// row for that period, then adds each item of the list. Only the period taken from the
        /// list's first item (or from CodDotacionEntrega) is cleared.
        /// </summary>
        public List<ElementoDotacionEntrega_MPP> Actualizar(List<ElementoDotacionEntrega_MPP> Modelo, string CodDotacionEntrega = "")
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "U");
            string sCodDotacionEntrega = "";
            if(Modelo != null && (Modelo.Count > 0 || !String.IsNullOrWhiteSpace(CodDotacionEntrega)))
            {
                // With an empty list and a non-blank CodDotacionEntrega, that code is used, so the
                // call only clears the period. Otherwise the first item's period is used. For
                // example, ([], "P1") removes every element of P1 and adds nothing.
                if (Modelo.Count.Equals(0) && !String.IsNullOrWhiteSpace(CodDotacionEntrega)) sCodDotacionEntrega = CodDotacionEntrega; else sCodDotacionEntrega = Modelo.First().CODDOTACIONENTREGA;
                BDContexto.ElementoDotacionEntrega_MPP.RemoveRange(BDContexto.ElementoDotacionEntrega_MPP.Where(x => String.Compare(x.CODDOTACIONENTREGA, sCodDotacionEntrega, true) == 0));
                // Saved before the loop so that the lookups below query a table without the
                // removed rows. Each item whose period was just cleared is then added again.
                BDContexto.SaveChanges();
            }
            

            for (int i = 0; i < Modelo.Count; i++)
            {
                var objTerc = Seleccionar(Modelo[i]);
                if (objTerc == null)
                {
                    objTerc = Modelo[i];
                    // FECHACREACION is set only on items being added, so an item already present
                    // in the database keeps its stored date.
                    objTerc.FECHACREACION = DateTime.Now;
                    BDContexto.ElementoDotacionEntrega_MPP.Add(objTerc);
                }
            }

            // A second save is needed only when items were added.
            if (Modelo != null && Modelo.Count > 0)
            {
                BDContexto.SaveChanges();
            }


            return Modelo;
        }

        public List<ElementoDotacionEntrega_MPP> Filtrar(ElementoDotacionEntrega_MPP Modelo)
        {
            // Blank period code or element code 0 adds no condition. There is no row cap,
            // permission check or audit trail.
            var consulta = BDContexto.ElementoDotacionEntrega_MPP.Select(m => m); 
            if (!String.IsNullOrWhiteSpace(Modelo.CODDOTACIONENTREGA)) consulta = consulta.Where(m => String.Compare(m.CODDOTACIONENTREGA, Modelo.CODDOTACIONENTREGA, true) == 0);
            if (Modelo.CODELEMENTODOTACION > 0) consulta = consulta.Where(m => m.CODELEMENTODOTACION == Modelo.CODELEMENTODOTACION); 
            return consulta.ToList();
        }

        /// <summary>
        /// Records the delivery of each selected element to each selected employee of a period.
        /// When modo is null, it also stamps the delivery date and marks both the details and the
        /// employee entries with state "E". When modo is not null, it only creates or refreshes the
        /// details (user, size, quantity) and leaves the dates and states as they are.
        /// </summary>
        public DotacionEntregaDetE Actualizar(DotacionEntregaDetE Modelo, string modo = null)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "U");
            for (int i = 0; i < Modelo.EmpleadosAsignados.Count(); i++)
            {
                if (!Modelo.EmpleadosAsignados[i].EsSeleccionado) continue;

                DotacionEntregaEmpleado_MPP objEmpleado = Seleccionar(Modelo.EmpleadosAsignados[i].CODDOTACIONENTREGA, Modelo.EmpleadosAsignados[i].NUMVINCULACION, Modelo.EmpleadosAsignados[i].VINCULACIONDET);
                // The employee entry moves to "E" only when modo is null and the period model's
                // ESTADO is not already "E". The change is saved by the SaveChanges at the end.
                if (objEmpleado != null && string.Compare(Modelo.ESTADO, "E") != 0 && modo == null) objEmpleado.ESTADO = "E";

                for (int j = 0; j < Modelo.Elementos.Count(); j++)
                {
                    if (!Modelo.Elementos[j].EsSeleccionado) continue;

                    // The employee at index 0 is never narrowed. For a later employee whose
                    // CODELEMENTODOTACION is, say, 4, only element 4 is processed, and with 0
                    // every selected element is processed.
                    if (i > 0 && Modelo.EmpleadosAsignados[i].CODELEMENTODOTACION > 0 && Modelo.EmpleadosAsignados[i].CODELEMENTODOTACION != Modelo.Elementos[j].CODELEMENTODOTACION) continue;

                    bool bInsertar = false;
                    // The detail key is period, NUMVINCULACION and element. SeleccionarModelo
                    // writes an audit trail for each lookup and checks the "S" permission unless
                    // EsHumanoEL is true.
                    var objDetalle = SeleccionarModelo(Modelo.CODDOTACIONENTREGA, Modelo.EmpleadosAsignados[i].NUMVINCULACION, Modelo.Elementos[j].CODELEMENTODOTACION); 
                    if (objDetalle == null)
                    {
                        objDetalle = new DotacionEntregaDet_MPP();
                        objDetalle.CODDOTACIONENTREGA = Modelo.CODDOTACIONENTREGA;
                        objDetalle.NUMVINCULACION = Modelo.EmpleadosAsignados[i].NUMVINCULACION;
                        objDetalle.VINCULACIONDET = Modelo.EmpleadosAsignados[i].VINCULACIONDET;
                        objDetalle.CODELEMENTODOTACION = Modelo.Elementos[j].CODELEMENTODOTACION;
                        bInsertar = true;
                    }

                    objDetalle.USUARIO = Motor.Certificado.Usuario;
                    // Size and quantity come from the employee row, so every element delivered to
                    // that employee in this call gets the same TALLA and CANTIDAD.
                    objDetalle.TALLA = Modelo.EmpleadosAsignados[i].TALLA;
                    objDetalle.CANTIDAD = Modelo.EmpleadosAsignados[i].CANTIDAD;

                    if (modo == null)
                    {
                        objDetalle.FECHAENTREGA = DateTime.Now;
                        objDetalle.ESTADO = "E";
                    }

                    // New details are saved at once, so a later lookup for the same key in this
                    // call finds the row in the database instead of adding it again.
                    if (bInsertar)
                    {
                        BDContexto.DotacionEntregaDet_MPP.Add(objDetalle);
                        BDContexto.SaveChanges();
                    }
                }
            }

            // Writes the edits to existing details and employee entries, which are tracked because
            // they came from BDContexto.
            BDContexto.SaveChanges();
            return Modelo;
        }

        /// <summary>
        /// Tupla con el total entregado y el total presupuestado
        /// </summary>
        /// <param name="CodPresupuesto">Selector del presupuesto</param>
        /// <returns>Retorna el total entregado y el total presupuestado</returns>
        public Tuple<decimal?, decimal?> VerificarPresupuesto(decimal CodPresupuesto)
        {
            // GroupBy on a constant puts all matching rows into one group, so both sums come from
            // a single query. With no rows for CodPresupuesto the result is null and reading it
            // below throws. Sums over null columns come back as null, hence decimal?.
            var consulta = BDContexto.DotacionPresupuesto_MVIPP.Where(d => d.CODPRESUPUESTO == CodPresupuesto).GroupBy(d => 1).Select(g => new
            {
                TotalEjecutado = g.Sum(m => m.CANTIDADENTREGADA),
                TotalPresupuestado = g.Sum(m => m.CANTIDAD)
            }).FirstOrDefault();
            return new Tuple<decimal?, decimal?>(consulta.TotalEjecutado, consulta.TotalPresupuestado); 
        }

        /// <summary>
        /// Returns the start and end dates of the period with the given code. If no period matches,
        /// consulta is null and building the Tuple throws.
        /// </summary>
        public Tuple<DateTime, DateTime> CodDotacionPorFecha(String CodDotacion)
        {
            var consulta = BDContexto.DotacionEntrega_MPP
                .Where(d => d.CODDOTACIONENTREGA == CodDotacion)
                .Select(d => new
                {
                    FechaIni = d.FECHAINI,
                    FechaFin = d.FECHAFIN
                }).FirstOrDefault(); 
            return new Tuple<DateTime, DateTime>(consulta.FechaIni, consulta.FechaFin);
        }

        /// <summary>
        /// Returns a tracked detail or null, and logs the lookup either way under the period code.
        /// The permission is skipped when EsHumanoEL is true.
        /// </summary>
        public DotacionEntregaDet_MPP SeleccionarModelo(string CodDotacionEntrega, decimal NumVinculacion, decimal CodElementoDotacion)
        {
            if(!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaDet", "S");
            var objReglaTipo = BDContexto.DotacionEntregaDet_MPP.FirstOrDefault(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0 && m.NUMVINCULACION == NumVinculacion && m.CODELEMENTODOTACION == CodElementoDotacion);
            Motor.Auditoria.Pista(CodDotacionEntrega, "PP", "Dotacion", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        /// <summary>
        /// Obtener la dotacion por entrega, por empleado y por dotacion
        /// </summary>
        /// <param name="CodDotacionEntrega"></param>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodElementoDotacion"></param>
        /// <returns></returns>
        public DotacionEntregaEmpleado_MPP SeleccionarModeloEmp(string CodDotacionEntrega, decimal NumVinculacion, decimal CodElementoDotacion, decimal VinculacionDet)
        {
            // Matches on period (case-insensitive), NumVinculacion and VinculacionDet. The result
            // is tracked, so ActualizarEstadoEmp can change its ESTADO and save it.
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaEmpleado", "S");
            var objReglaTipo = BDContexto.DotacionEntregaEmpleado_MPP.FirstOrDefault(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0 && m.NUMVINCULACION == NumVinculacion && m.VINCULACIONDET == VinculacionDet);
            Motor.Auditoria.Pista(CodDotacionEntrega, "PP", "Dotacion", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        /// <summary>
        /// Checks the "D" permission, then removes the tracked detail found by SeleccionarModelo
        /// and saves it at once.
        /// </summary>
        public bool Eliminar(string CodDotacionEntrega, decimal NumVinculacion, decimal CodElementoDotacion)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "D");
            DotacionEntregaDet_MPP objReglaTipo = SeleccionarModelo(CodDotacionEntrega, NumVinculacion, CodElementoDotacion);
            BDContexto.DotacionEntregaDet_MPP.Remove(objReglaTipo);
            BDContexto.SaveChanges();
            return true;
        }

        /// <summary>
        /// Returns any one detail of the period, or null when the period has none, so a caller can
        /// test whether details exist. Each call is audited.
        /// </summary>
        public DotacionEntregaDet_MPP ValidaEmpleado(string CodDotacionEntrega)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "S");
            var objReglaTipo = BDContexto.DotacionEntregaDet_MPP.FirstOrDefault(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0);
            Motor.Auditoria.Pista(CodDotacionEntrega, "PP", "Dotacion", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        /// <summary>
        /// Like ValidaEmpleado, but also limited to one vinculación, so it tells whether that
        /// employee has any element in the period.
        /// </summary>
        public DotacionEntregaDet_MPP ValidaElementos(string CodDotacionEntrega, decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "S");
            var objReglaTipo = BDContexto.DotacionEntregaDet_MPP.FirstOrDefault(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0 && m.NUMVINCULACION == NumVinculacion);
            Motor.Auditoria.Pista(CodDotacionEntrega, "PP", "Dotacion", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        /// <summary>
        /// Returns any one element linked to the period, or null. It checks the
        /// "ElementoDotacionEntrega" permission rather than a detail permission.
        /// </summary>
        public ElementoDotacionEntrega_MPP ValidaElemento(string CodDotacionEntrega)
        {
            Motor.Seguridad.Permiso("ElementoDotacionEntrega", "S");
            var objReglaTipo = BDContexto.ElementoDotacionEntrega_MPP.FirstOrDefault(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0);
            Motor.Auditoria.Pista(CodDotacionEntrega, "PP", "Dotacion", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        /// <summary>
        /// Finds the stored detail by period, vinculación and element, and copies CANTIDAD,
        /// FECHAENTREGA and TALLA onto it before saving. It returns the input Modelo, not the
        /// stored entity. If no detail matches, the copy throws.
        /// </summary>
        public DotacionEntregaDet_MPP Actualizar(DotacionEntregaDet_MPP Modelo)
        {
            Motor.Seguridad.Permiso("DotacionEntregaDet", "U"); 
            DotacionEntregaDet_MPP objReglaTipo = null; 
            objReglaTipo = SeleccionarModelo(Modelo.CODDOTACIONENTREGA, Modelo.NUMVINCULACION, Modelo.CODELEMENTODOTACION);

            objReglaTipo.CANTIDAD = Modelo.CANTIDAD;
            objReglaTipo.CODELEMENTODOTACION = Modelo.CODELEMENTODOTACION;
            objReglaTipo.FECHAENTREGA = Modelo.FECHAENTREGA;
            objReglaTipo.TALLA = Modelo.TALLA;

            BDContexto.SaveChanges();
            return Modelo;
        }

        /// <summary>
        /// Sets ESTADO on each listed detail and saves once, so all changes are written together.
        /// An item with no matching detail throws inside the loop, before SaveChanges runs.
        /// </summary>
        public bool ActualizarEstado(List<DotacionEntregaDetE> Modelo)
        {
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaDet", "U");

            for (int i = 0; i < Modelo.Count; i++)
            {
                DotacionEntregaDet_MPP objReglaTipo = null;
                objReglaTipo = SeleccionarModelo(Modelo[i].CODDOTACIONENTREGA, Modelo[i].NUMVINCULACION, Modelo[i].CODELEMENTODOTACION);

                objReglaTipo.ESTADO = Modelo[i].ESTADO;
            }

            BDContexto.SaveChanges();
            return true;
        }

        /// <summary>
        /// Same pattern as ActualizarEstado for the employee entries, found with
        /// SeleccionarModeloEmp by period, NUMVINCULACION and VINCULACIONDET.
        /// </summary>
        public void ActualizarEstadoEmp(List<DotacionEntregaDetE> Modelo)
        {
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaDet", "U");
            for (int i = 0; i < Modelo.Count; i++)
            {
                DotacionEntregaEmpleado_MPP objReglaTipo = null;
                objReglaTipo = SeleccionarModeloEmp(Modelo[i].CODDOTACIONENTREGA, Modelo[i].NUMVINCULACION, Modelo[i].CODELEMENTODOTACION, Modelo[i].VINCULACIONDET);
                objReglaTipo.ESTADO = Modelo[i].ESTADO;
            }
            BDContexto.SaveChanges();
        }

        /// <summary>
        /// Looks up an element by code through the shared context. It checks no permission but
        /// always writes an audit trail, even when the result is null.
        /// </summary>
        public ElementoDotacion_MPP Seleccionar(decimal CodElementoDotacion)
        {
            ElementoDotacion_MPP objReglaTipo = null; 
            objReglaTipo = BDContexto.ElementoDotacion_MPP.FirstOrDefault(m => m.CODELEMENTODOTACION == CodElementoDotacion); 
            Motor.Auditoria.Pista(CodElementoDotacion, "PP", "ElementoDotacion", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        /// <summary>
        /// Only the element's name is copied. The code identifies the row and is not changed.
        /// </summary>
        public ElementoDotacion_MPP Actualizar(ElementoDotacion_MPP Modelo)
        {
            Motor.Seguridad.Permiso("ElementoDotacion", "U");
            ElementoDotacion_MPP objReglaTipo = null;
            objReglaTipo = Seleccionar(Modelo.CODELEMENTODOTACION);
            objReglaTipo.ELEMENTODOTACION = Modelo.ELEMENTODOTACION; 
            BDContexto.SaveChanges();
            return Modelo;
        }

        /// <summary>
        /// Adds through the shared context and checks no permission. The key comes from the model
        /// as passed.
        /// </summary>
        public ElementoDotacion_MPP Insertar(ElementoDotacion_MPP Modelo)
        { 
            Modelo = BDContexto.ElementoDotacion_MPP.Add(Modelo);
            BDContexto.SaveChanges();
            return Modelo;
        }

        /// <summary>
        /// With a blank CodDotacionEntrega, all elements are candidates. Otherwise an inner join
        /// keeps only the elements linked to that period in ElementoDotacionEntrega_MPP, matching
        /// the code without regard to case. The code and name filters then apply (the name must
        /// match whole, without regard to case), and the rows are ordered by name and capped at
        /// HG_LIMITEREGISTROSFILTRO.
        /// </summary>
        public List<ElementoDotacion_MPP> Filtrar(ElementoDotacion_MPP Modelo, string CodDotacionEntrega)
        {
            var consulta = BDContexto.ElementoDotacion_MPP.Select(m => m);
            if (String.IsNullOrWhiteSpace(CodDotacionEntrega))
            {
                consulta = BDContexto.ElementoDotacion_MPP.Select(m => m);
            }
            else
            {
                consulta = BDContexto.ElementoDotacion_MPP.Join(BDContexto.ElementoDotacionEntrega_MPP, m => m.CODELEMENTODOTACION, e => e.CODELEMENTODOTACION, (m, e) => new { m, e }).Where(x => String.Compare(x.e.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0).Select(x => x.m);
            }
            if (Modelo.CODELEMENTODOTACION > 0) consulta = consulta.Where(m => m.CODELEMENTODOTACION == Modelo.CODELEMENTODOTACION);
            if (!String.IsNullOrWhiteSpace(Modelo.ELEMENTODOTACION)) consulta = consulta.Where(m => String.Compare(m.ELEMENTODOTACION, Modelo.ELEMENTODOTACION, true) == 0); 
            consulta = consulta.OrderBy(m => m.ELEMENTODOTACION).Take(HG_LIMITEREGISTROSFILTRO); 
            return consulta.ToList();
        }

        public DotacionEntrega_MPP Insertar(DotacionEntrega_MPP Modelo)
        {
            // The permission is requested under "DOTACIONENTREGA_TPP", while the update and delete
            // of the same entity use "DotacionEntrega".
            Motor.Seguridad.Permiso("DOTACIONENTREGA_TPP", "I"); 
            Modelo = BDContexto.DotacionEntrega_MPP.Add(Modelo);
            BDContexto.SaveChanges();
            return Modelo;
        }

        /// <summary>
        /// Case-insensitive lookup of a period through the shared context. It checks no permission
        /// and audits under "DotacionEntrega_TPP".
        /// </summary>
        public DotacionEntrega_MPP Seleccionar(string CodDotacionEntrega)
        {
            DotacionEntrega_MPP objReglaTipo = null;
            objReglaTipo = BDContexto.DotacionEntrega_MPP.FirstOrDefault(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0); 
            Motor.Auditoria.Pista(CodDotacionEntrega, "PP", "DotacionEntrega_TPP", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        /// <summary>
        /// Copies the state, both dates and both responsible-employee fields onto the tracked
        /// period. If the code is unknown, Seleccionar returns null and the copy throws.
        /// </summary>
        public DotacionEntrega_MPP Actualizar(DotacionEntrega_MPP Modelo)
        {
            Motor.Seguridad.Permiso("DotacionEntrega", "U"); 
            DotacionEntrega_MPP objReglaTipo = null;

            objReglaTipo = Seleccionar(Modelo.CODDOTACIONENTREGA);

            objReglaTipo.ESTADO = Modelo.ESTADO;
            objReglaTipo.FECHAFIN = Modelo.FECHAFIN;
            objReglaTipo.FECHAINI = Modelo.FECHAINI;
            objReglaTipo.EMPLEADORESPONSABLE = Modelo.EMPLEADORESPONSABLE;
            objReglaTipo.CODEMPLEADORESPONSABLE = Modelo.CODEMPLEADORESPONSABLE;
            BDContexto.SaveChanges();
            return Modelo;
        }

        //Metodos DotacionEntrega_TPP
        public List<DotacionEntrega_MPP> Filtrar(DotacionEntrega_MPP Modelo)
        {
            // Unlike the other filters here, 0 for CODEMPLEADORESPONSABLE is applied as a
            // condition, and only a negative value leaves it out. ESTADO blank or "0" means any
            // state, and the period code must match exactly. Results are ordered by code and
            // capped.
            var consulta = BDContexto.DotacionEntrega_MPP.Select(m => m);
            if (Modelo.CODEMPLEADORESPONSABLE >= 0) consulta = consulta.Where(m => m.CODEMPLEADORESPONSABLE == Modelo.CODEMPLEADORESPONSABLE); 
            if (!String.IsNullOrWhiteSpace(Modelo.ESTADO) && !Modelo.ESTADO.Equals("0")) consulta = consulta.Where(m => String.Compare(m.ESTADO, Modelo.ESTADO, true) == 0); 
            if (!String.IsNullOrWhiteSpace(Modelo.CODDOTACIONENTREGA)) consulta = consulta.Where(m => m.CODDOTACIONENTREGA == Modelo.CODDOTACIONENTREGA); 
            return consulta.OrderBy(x => x.CODDOTACIONENTREGA).Take(HG_LIMITEREGISTROSFILTRO).ToList();
        }

        /// <summary>
        /// Empleados incluidos en un periodo de entrega (DotacionEntregaEmpleado_TPP), con la
        /// dependencia y el cargo de su detalle de vinculación. Un filtro en blanco (o null) no
        /// impone condición; Estado "0" o en blanco trae todos los estados. CODEMPLEADORESPONSABLE
        /// es el empleado de la vinculación. TALLA y CANTIDAD vienen del primer elemento ya
        /// asignado al empleado en el periodo, si lo hay.
        /// </summary>
        public List<DotacionEntregaDetE> Filtrar(string CodDotacionEntrega, string CodDependencia, string CodCargoEmpresa, decimal? CodEmpleadoResponsable, string Estado)
        {
            Motor.Seguridad.Permiso("DotacionEntregaEmpleado", "S");
            // The inner join on (NUMVINCULACION, VINCULACIONDET) makes the dependency, position
            // and employee filters possible. It also drops employee entries that have no
            // VinculacionDet row.
            var consulta = BDContexto.DotacionEntregaEmpleado_MPP
                .Join(BDContexto.VinculacionDet_MPP, e => new { e.NUMVINCULACION, e.VINCULACIONDET }, v => new { v.NUMVINCULACION, v.VINCULACIONDET }, (e, v) => new { e, v });
            if (!String.IsNullOrWhiteSpace(CodDotacionEntrega)) consulta = consulta.Where(x => x.e.CODDOTACIONENTREGA == CodDotacionEntrega);
            if (!String.IsNullOrWhiteSpace(CodDependencia)) consulta = consulta.Where(x => x.v.CODDEPENDENCIA == CodDependencia);
            if (!String.IsNullOrWhiteSpace(CodCargoEmpresa)) consulta = consulta.Where(x => x.v.CODCARGOEMPRESA == CodCargoEmpresa);
            if (CodEmpleadoResponsable.HasValue && CodEmpleadoResponsable.Value > 0) consulta = consulta.Where(x => x.v.CODEMPLEADO == CodEmpleadoResponsable.Value);
            if (!String.IsNullOrWhiteSpace(Estado) && !Estado.Equals("0")) consulta = consulta.Where(x => x.e.ESTADO == Estado);
            // The cap is applied after ordering by NUMVINCULACION and before projecting to the
            // employee entity.
            var empleados = consulta.OrderBy(x => x.e.NUMVINCULACION).Take(HG_LIMITEREGISTROSFILTRO).Select(x => x.e).ToList();

            List<DotacionEntregaDetE> lstModelo = new List<DotacionEntregaDetE>();
            foreach (DotacionEntregaEmpleado_MPP empleado in empleados)
            {
                // Runs one extra query for each employee. There is no OrderBy, so when several
                // details match, the database decides which one supplies TALLA and CANTIDAD.
                DotacionEntregaDet_MPP detalle = BDContexto.DotacionEntregaDet_MPP.FirstOrDefault(d => d.CODDOTACIONENTREGA == empleado.CODDOTACIONENTREGA && d.NUMVINCULACION == empleado.NUMVINCULACION && d.VINCULACIONDET == empleado.VINCULACIONDET);
                lstModelo.Add(new DotacionEntregaDetE
                {
                    CODDOTACIONENTREGA = empleado.CODDOTACIONENTREGA,
                    NUMVINCULACION = empleado.NUMVINCULACION,
                    VINCULACIONDET = empleado.VINCULACIONDET,
                    ESTADO = empleado.ESTADO,
                    TALLA = detalle != null ? detalle.TALLA : null,
                    CANTIDAD = detalle != null ? detalle.CANTIDAD : null,
                    EsSeleccionado = false
                });
            }
            // The trail is keyed by CodDotacionEntrega even when that filter was blank.
            Motor.Auditoria.Pista(CodDotacionEntrega, "PP", "DotacionEntregaEmpleado", "S", Motor.Auditoria.SerializarObjetoJson(lstModelo));
            return lstModelo;
        }

        /// <summary>
        /// Elementos entregados al empleado (en estado "E") que esperan su confirmación de recibido
        /// desde Humano EL, en todas sus vinculaciones.
        /// </summary>
        public List<DotacionEntregaDetE> FiltrarEntregaPorEmpleado(decimal CodEmpleado)
        {
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaDet", "S");
            // The join through VinculacionDet ties details to the employee's code, so details from
            // every vinculación of that employee are included. There is no row cap, and the rows
            // are ordered by period, then element.
            var lstModelo = BDContexto.DotacionEntregaDet_MPP
                .Join(BDContexto.VinculacionDet_MPP, d => new { d.NUMVINCULACION, d.VINCULACIONDET }, v => new { v.NUMVINCULACION, v.VINCULACIONDET }, (d, v) => new { d, v })
                .Where(x => x.v.CODEMPLEADO == CodEmpleado && x.d.ESTADO == "E")
                .OrderBy(x => x.d.CODDOTACIONENTREGA).ThenBy(x => x.d.CODELEMENTODOTACION)
                .Select(x => new DotacionEntregaDetE
                {
                    CODDOTACIONENTREGA = x.d.CODDOTACIONENTREGA,
                    CODELEMENTODOTACION = x.d.CODELEMENTODOTACION,
                    NUMVINCULACION = x.d.NUMVINCULACION,
                    VINCULACIONDET = x.d.VINCULACIONDET,
                    TALLA = x.d.TALLA,
                    CANTIDAD = x.d.CANTIDAD,
                    ESTADO = x.d.ESTADO,
                    EsSeleccionado = false
                }).ToList();
            Motor.Auditoria.Pista(CodEmpleado, "PP", "DotacionEntregaDet", "S", Motor.Auditoria.SerializarObjetoJson(lstModelo));
            return lstModelo;
        }

        /// <summary>
        /// Código del primer periodo de entrega con elementos entregados al empleado (estado "E")
        /// sin confirmar; cadena vacía cuando no hay ninguno.
        /// </summary>
        public string ExisteEntregaDetPendiente(decimal CodEmpleado)
        {
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaDet", "S");
            // Ordering by code before FirstOrDefault returns the lowest matching code as ordered
            // by the database. This method writes no audit trail.
            string sCodDotacionEntrega = BDContexto.DotacionEntregaDet_MPP
                .Join(BDContexto.VinculacionDet_MPP, d => new { d.NUMVINCULACION, d.VINCULACIONDET }, v => new { v.NUMVINCULACION, v.VINCULACIONDET }, (d, v) => new { d, v })
                .Where(x => x.v.CODEMPLEADO == CodEmpleado && x.d.ESTADO == "E")
                .OrderBy(x => x.d.CODDOTACIONENTREGA)
                .Select(x => x.d.CODDOTACIONENTREGA)
                .FirstOrDefault();
            // Turns "none found" into an empty string instead of null.
            return sCodDotacionEntrega ?? string.Empty;
        }

        /// <summary>
        /// Removes the period found by Seleccionar through the shared context. If the code is
        /// unknown, Remove is given null.
        /// </summary>
        public bool Eliminar(string CodDotacionEntrega)
        {
            Motor.Seguridad.Permiso("DotacionEntrega", "D");
            DotacionEntrega_MPP objReglaTipo = Seleccionar(CodDotacionEntrega);
            BDContexto.DotacionEntrega_MPP.Remove(objReglaTipo);
            BDContexto.SaveChanges();
            return true;
        }

        /// <summary>
        /// SeleccionarModelo returns an entity tracked by BDContexto, which lets Remove and
        /// SaveChanges on the same context delete it.
        /// </summary>
        public bool Eliminar(decimal CodEmpleado, decimal CodElementoDotacion)
        {
            Motor.Seguridad.Permiso("Dotacion", "D");
            Dotacion_MPP objReglaTipo = SeleccionarModelo(CodEmpleado, CodElementoDotacion);
            BDContexto.Dotacion_MPP.Remove(objReglaTipo);
            BDContexto.SaveChanges();
            return true;
        }
        //Metodo PresupuestoDotacion_TPP
        public PresupuestoDotacion_MPP Seleccionar(PresupuestoDotacion_MPP Modelo)
        {
            // Matches on CODPRESUPUESTO alone. The audit line below reads the found entity's code,
            // so an unknown code throws there.
            PresupuestoDotacion_MPP objReglaTipo = null;
            objReglaTipo = BDContexto.PresupuestoDotacion_MPP.FirstOrDefault(m => m.CODPRESUPUESTO == Modelo.CODPRESUPUESTO ); 
            Motor.Auditoria.Pista(objReglaTipo.CODPRESUPUESTO, "PP", "PresupuestoDotacion", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        /// <summary>
        /// Reassigning Modelo only changes the local variable, so the caller's object is not
        /// modified. The method returns the tracked row or null, with no permission check or audit.
        /// </summary>
        public PresupuestoElemento_MPP Seleccionar(PresupuestoElemento_MPP Modelo)
        {
            Modelo = BDContexto.PresupuestoElemento_MPP.FirstOrDefault(m => m.CODPRESUPUESTO == Modelo.CODPRESUPUESTO && m.CODELEMENTODOTACION == Modelo.CODELEMENTODOTACION);
            return Modelo;
        }

        /// <summary>
        /// The same filter as for PresupuestoDotacion_MPP, in the shape the API and web lists take.
        /// </summary>
        public List<PresupuestoDotacionE> Filtrar(PresupuestoDotacionE Modelo)
        {
            // Copies only the four shared fields each way, so the result inherits the inner
            // filter's rules and its 100-row cap.
            return Filtrar(new PresupuestoDotacion_MPP { CODPRESUPUESTO = Modelo.CODPRESUPUESTO, PRESUPUESTO = Modelo.PRESUPUESTO, FECHAINI = Modelo.FECHAINI, FECHAFIN = Modelo.FECHAFIN })
                .Select(m => new PresupuestoDotacionE { CODPRESUPUESTO = m.CODPRESUPUESTO, PRESUPUESTO = m.PRESUPUESTO, FECHAINI = m.FECHAINI, FECHAFIN = m.FECHAFIN }).ToList();
        }

        public List<PresupuestoDotacion_MPP> Filtrar(PresupuestoDotacion_MPP Modelo)
        {
            // CODPRESUPUESTO 0, a blank name or DateTime.MinValue adds no condition. The name
            // matches as a case-insensitive substring. The two date bounds are inclusive and keep
            // budgets lying wholly within the range. For example, FECHAINI day 1 and FECHAFIN day
            // 31 keep a budget running from day 5 to day 20. Take(100) has no OrderBy, so which
            // 100 rows come back is not fixed.
            var consulta = BDContexto.PresupuestoDotacion_MPP.Select(m => m); 
            if (Modelo.CODPRESUPUESTO > 0) consulta = consulta.Where(m => m.CODPRESUPUESTO == Modelo.CODPRESUPUESTO); 
            if (!String.IsNullOrWhiteSpace(Modelo.PRESUPUESTO)) consulta = consulta.Where(m => m.PRESUPUESTO.ToUpper().Contains(Modelo.PRESUPUESTO.ToUpper()));
            if (Modelo.FECHAINI > DateTime.MinValue) consulta = consulta.Where(m => m.FECHAINI >= Modelo.FECHAINI);
            if (Modelo.FECHAFIN > DateTime.MinValue) consulta = consulta.Where(m => m.FECHAFIN <= Modelo.FECHAFIN);
            return consulta.Take(100).ToList();
        }

        public List<DotacionPresupuesto_MVIPP> Filtrar(DotacionPresupuesto_MVIPP Modelo)
        {
            // Loads every row of the view into memory. Only Modelo.CODPRESUPUESTO is used
            // afterwards.
            var consulta = BDContexto.DotacionPresupuesto_MVIPP.Select(m =>m);
            List<DotacionPresupuesto_MVIPP> consltaresult = consulta.ToList();
            List<DotacionPresupuesto_MVIPP> consultaFinal = new List<DotacionPresupuesto_MVIPP>();
            // An empty model and an empty period code return all elements, ordered by name and
            // capped, so the result has one row per element in that order.
            List<ElementoDotacion_MPP> elementos = Filtrar(new ElementoDotacion_MPP(), string.Empty);
            foreach (ElementoDotacion_MPP ele in elementos)
            {
                var elementoPresupuesto = new DotacionPresupuesto_MVIPP();
                elementoPresupuesto.CODELEMENTODOTACION = ele.CODELEMENTODOTACION;
                elementoPresupuesto.ELEMENTODOTACION = ele.ELEMENTODOTACION;
                // Elements with no row for the budget keep only their code and name, with the
                // amounts left at their defaults. For example, with elements 1, 2 and 3 and a view
                // row for budget 5 and element 2, the result has three rows, and only the row for
                // element 2 carries amounts.
                if (consltaresult.Any(x => x.CODELEMENTODOTACION == elementoPresupuesto.CODELEMENTODOTACION && x.CODPRESUPUESTO == Modelo.CODPRESUPUESTO))
                {
                    var ele2 = consltaresult.First(x => x.CODELEMENTODOTACION == elementoPresupuesto.CODELEMENTODOTACION && x.CODPRESUPUESTO == Modelo.CODPRESUPUESTO);
                    elementoPresupuesto.CODPRESUPUESTO = ele2.CODPRESUPUESTO;
                    elementoPresupuesto.CANTIDAD = ele2.CANTIDAD;
                    elementoPresupuesto.VALORUNITARIO = ele2.VALORUNITARIO;
                    elementoPresupuesto.VALORTOTAL = ele2.VALORTOTAL;
                    elementoPresupuesto.CANTIDADENTREGADA = ele2.CANTIDADENTREGADA;
                    elementoPresupuesto.VALORENTREGADO = ele2.VALORENTREGADO;
                }
                consultaFinal.Add(elementoPresupuesto);
            }
            return consultaFinal;
        }

        public List<PresupuestoElemento_MPP> Filtrar(PresupuestoElemento_MPP Modelo)
        {
            var consulta = BDContexto.PresupuestoElemento_MPP.Select(m =>m);
            if (Modelo.CODPRESUPUESTO > 0) consulta = consulta.Where(m => m.CODPRESUPUESTO == Modelo.CODPRESUPUESTO);
            if (Modelo.CODELEMENTODOTACION > 0) consulta = consulta.Where(m => m.CODELEMENTODOTACION == Modelo.CODELEMENTODOTACION);
            return consulta.ToList();
        }

        public PresupuestoDotacion_MPP Insertar(PresupuestoDotacion_MPP Modelo)
        {
            Motor.Seguridad.Permiso("PresupuestoDotacion", "I"); 
            // The key always comes from the sequence "PRESUPUESTODOTACION_TPP", replacing any code
            // in the model.
            Modelo.CODPRESUPUESTO = (decimal)Motor.ValorSecuencia("PRESUPUESTODOTACION_TPP");
            Modelo = BDContexto.PresupuestoDotacion_MPP.Add(Modelo);
            BDContexto.SaveChanges();
            return Modelo;
        }

        /// <summary>
        /// Counts budgets that contain the new start or the new end, or that lie wholly inside the
        /// new period, with inclusive bounds. Example: an existing budget from day 10 to day 20 and a
        /// new one from day 15 to day 30 count 1, because 15 falls inside.
        /// </summary>
        public decimal FechaIntervalo(PresupuestoDotacion_MPP Modelo)
        {
            // The third clause catches a new period that encloses an existing one. For example, an
            // existing budget from day 10 to day 20 and a new one from day 5 to day 25 fail the
            // first two clauses but match the third. No budget is excluded by code, so a stored
            // budget whose dates are passed in counts itself.
            int consulta = BDContexto.PresupuestoDotacion_MPP
                .Where(p => ((Modelo.FECHAINI >= p.FECHAINI) && Modelo.FECHAINI <= p.FECHAFIN) ||
                (Modelo.FECHAFIN <= p.FECHAFIN && Modelo.FECHAFIN >= p.FECHAINI) ||
                (Modelo.FECHAINI <= p.FECHAINI && Modelo.FECHAFIN >= p.FECHAFIN))
                .Count();
            return consulta;
        }

        /// <summary>
        /// 0: no se ha repetido
        /// Diferente de cero: reemplazo
        /// </summary>
        /// <param name="FechaIni">Data modificada</param>
        /// <param name="FechaFin"></param>
        /// <returns></returns>
        public decimal ValidarFecha(DateTime FechaIni, DateTime FechaFin)
        {
            // Only the two endpoints are tested, so a period that encloses an existing one returns
            // 0. For example, an existing budget from day 10 to day 20 and a new one from day 5 to
            // day 25 give 0 here, while FechaIntervalo counts 1. With several matches, the
            // database decides which code comes first.
            decimal consulta = BDContexto.PresupuestoDotacion_MPP
                .Where(p => (FechaIni >= p.FECHAINI && FechaIni <= p.FECHAFIN) || (FechaFin >= p.FECHAINI && FechaFin <= p.FECHAFIN))
                .Select(p => p.CODPRESUPUESTO)
                .FirstOrDefault();
            return consulta;
        }

        /// <summary>
        /// Copies the name and dates onto the tracked budget found by code. An unknown code throws
        /// inside Seleccionar.
        /// </summary>
        public PresupuestoDotacion_MPP Actualizar(PresupuestoDotacion_MPP Modelo)
        {
            Motor.Seguridad.Permiso("PresupuestoDotacion", "U"); 
            PresupuestoDotacion_MPP objReglaTipo = null;

            objReglaTipo = Seleccionar(Modelo);
            objReglaTipo.PRESUPUESTO = Modelo.PRESUPUESTO;
            objReglaTipo.FECHAINI = Modelo.FECHAINI;
            objReglaTipo.FECHAFIN = Modelo.FECHAFIN;
            BDContexto.SaveChanges();
            return Modelo;
        }

        /// <summary>
        /// Two passes give a replace. The first removes the stored row for each listed (budget,
        /// element) pair, and the second adds a new row for each item with VALORUNITARIO, CANTIDAD
        /// and VALORTOTAL copied. Elements of the budget that are not in the list are left alone.
        /// </summary>
        public bool Actualizar(List<PresupuestoElemento_MPP> Modelo)
        {
            Motor.Seguridad.Permiso("PresupuestoElemento", "U");

            for (int i = 0; i < Modelo.Count; i++)
            {
                var objTerc = Seleccionar(Modelo[i]);
                if (objTerc != null) BDContexto.PresupuestoElemento_MPP.Remove(objTerc);
            }
            // Saving between the passes makes the second pass's lookups return null for every
            // removed key, so every item is added as a new entity.
            BDContexto.SaveChanges();

            for (int i = 0; i < Modelo.Count; i++)
            {
                bool bInsertar = false;
                var objTerc = Seleccionar(Modelo[i]);
                if (objTerc == null)
                {
                    objTerc = new PresupuestoElemento_MPP();
                    objTerc.CODPRESUPUESTO = Modelo[i].CODPRESUPUESTO;
                    objTerc.CODELEMENTODOTACION = Modelo[i].CODELEMENTODOTACION;
                    bInsertar = true;
                }
                objTerc.VALORUNITARIO = Modelo[i].VALORUNITARIO;
                objTerc.CANTIDAD = Modelo[i].CANTIDAD;
                objTerc.VALORTOTAL = Modelo[i].VALORTOTAL;

                if (bInsertar) BDContexto.PresupuestoElemento_MPP.Add(objTerc);
            }

            BDContexto.SaveChanges();
            return true;
        }

        public bool Eliminar(PresupuestoDotacion_MPP Modelo)
        {
            Motor.Seguridad.Permiso("PresupuestoDotacion", "D");
            // Removes the budget found by Seleccionar, which throws for an unknown code before
            // anything is removed.
            PresupuestoDotacion_MPP objReglaTipo = Seleccionar(Modelo);
            BDContexto.PresupuestoDotacion_MPP.Remove(objReglaTipo);
            BDContexto.SaveChanges();
            return true;
        }

        //metodo DotacionEntregaEmpleado_TPP
        public DotacionEntregaEmpleado_MPP Seleccionar(string CodDotacionEntrega, decimal NumVinculacion, decimal VinculacionDet)
        {
            // The period code is compared with == here, not with the case-insensitive
            // String.Compare used in SeleccionarModeloEmp. This overload also calls Pista without
            // a key argument.
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaEmpleado", "S");
            var objReglaTipo = BDContexto.DotacionEntregaEmpleado_MPP.FirstOrDefault(m => m.CODDOTACIONENTREGA == CodDotacionEntrega && m.NUMVINCULACION == NumVinculacion && m.VINCULACIONDET == VinculacionDet);
            Motor.Auditoria.Pista("PP", "DotacionEntregaEmpleado", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }
        public DotacionEntregaEmpleado_MPP SeleccionarXImportacion(string CodDotacionEntrega, decimal NumVinculacion)
        {
            // Leaves VINCULACIONDET out of the match, so it returns any one entry of the
            // vinculación in the period.
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaEmpleado", "S");
            var objReglaTipo = BDContexto.DotacionEntregaEmpleado_MPP.FirstOrDefault(m => m.CODDOTACIONENTREGA == CodDotacionEntrega && m.NUMVINCULACION == NumVinculacion);
            Motor.Auditoria.Pista("PP", "DotacionEntregaEmpleado", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }
        public bool Eliminar(string CodDotacionEntrega, decimal NumVinculacion, string Estado)
        {
            Motor.Seguridad.Permiso("DotacionEntregaEmpleado", "D");
            // Removes every employee entry of the period and vinculación whose ESTADO equals
            // Estado, then saves, and always returns true.
            BDContexto.DotacionEntregaEmpleado_MPP.RemoveRange(BDContexto.DotacionEntregaEmpleado_MPP.Where(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0 && m.NUMVINCULACION == NumVinculacion && m.ESTADO == Estado));
            BDContexto.SaveChanges();
            return true;
        }
        public ElementoDotacionEntrega_MPP Seleccionar(string CodDotacionEntrega, decimal CodElementoDotacion)
        {
            // Returns an element-to-period link but checks the "DotacionEntregaEmpleado"
            // permission. The period code is compared with ==.
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaEmpleado", "S");
            var objReglaTipo = BDContexto.ElementoDotacionEntrega_MPP.FirstOrDefault(m => m.CODDOTACIONENTREGA == CodDotacionEntrega && m.CODELEMENTODOTACION == CodElementoDotacion);
            Motor.Auditoria.Pista(CodDotacionEntrega, "PP", "DotacionEntregaEmpleado", "S", Motor.Auditoria.SerializarObjetoJson(objReglaTipo));
            return objReglaTipo;
        }

        public DotacionEntregaDet_MPP Insertar(DotacionEntregaDet_MPP Modelo)
        {
            // Adds the detail through the shared context under the "DOTACIONENTREGADET_TPP"
            // permission and saves at once.
            Motor.Seguridad.Permiso("DOTACIONENTREGADET_TPP", "I");
            Modelo = BDContexto.DotacionEntregaDet_MPP.Add(Modelo);
            BDContexto.SaveChanges();
            return Modelo;
        }

        public DotacionEntregaDet_MPP Seleccionar(DotacionEntregaDet_MPP Modelo)
        {
            // Same key as SeleccionarModelo(string, decimal, decimal), but it always checks the
            // permission regardless of EsHumanoEL and writes no audit trail.
            Motor.Seguridad.Permiso("DOTACIONENTREGADET_TPP", "S"); 
            DotacionEntregaDet_MPP objReglaTipo = null; 
            objReglaTipo = BDContexto.DotacionEntregaDet_MPP.FirstOrDefault(m => String.Compare(m.CODDOTACIONENTREGA, Modelo.CODDOTACIONENTREGA, true) == 0 && m.NUMVINCULACION == Modelo.NUMVINCULACION && m.CODELEMENTODOTACION == Modelo.CODELEMENTODOTACION); 
            return objReglaTipo;
        }

        public bool Eliminar(string CodDotacionEntrega, decimal NumVinculacion, decimal VinculacionDet, string Estado)
        {
            Motor.Seguridad.Permiso("DOTACIONENTREGADET_TPP", "D");
            // Deletes every detail of the period, vinculación and VinculacionDet whose ESTADO
            // equals Estado exactly.
            BDContexto.DotacionEntregaDet_MPP.RemoveRange
                 (BDContexto.DotacionEntregaDet_MPP
                 .Where(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0 && m.NUMVINCULACION == NumVinculacion && m.VINCULACIONDET == VinculacionDet && m.ESTADO == Estado));
            BDContexto.SaveChanges();
            return true;
        }
        /// <summary>
        /// A blank Estado counts every detail of the period and vinculación. Otherwise bInvertir
        /// chooses between equal and not equal, both without regard to case. For example, with
        /// details in states E, E and R and Estado "E", false gives 2 and true gives 1.
        /// </summary>
        public decimal ContarPorEstado(string CodDotacionEntrega, decimal NumVinculacion, string Estado,bool bInvertir)
        {
            var consulta = BDContexto.DotacionEntregaDet_MPP.Select(m => m);
            consulta = consulta.Where(m => String.Compare(m.CODDOTACIONENTREGA, CodDotacionEntrega, true) == 0 && m.NUMVINCULACION == NumVinculacion);
            if (!String.IsNullOrWhiteSpace(Estado))
            {
                if (bInvertir) consulta = consulta.Where(m =>  String.Compare(m.ESTADO, Estado, true) != 0); else consulta = consulta.Where(m => String.Compare(m.ESTADO, Estado, true) == 0);
            }
            
            return consulta.Count();
        }
        
        public decimal ValidaFinalizar(DotacionEntregaEmpleado_MPP Modelo)
        {
            // Counts the period's employee entries whose ESTADO is not "R" (ignoring case), so 0
            // means every employee of the period is in state "R".
            var consultarEmpleadosSinFinalizar = BDContexto.DotacionEntregaEmpleado_MPP.Where(m => String.Compare(m.CODDOTACIONENTREGA, Modelo.CODDOTACIONENTREGA, true) == 0 && String.Compare(m.ESTADO, "R", true) != 0);
            return consultarEmpleadosSinFinalizar.Count();
        }
        public DotacionEntregaEmpleado_MPP Actualizar(DotacionEntregaEmpleado_MPP Modelo)
        {
            // Only ESTADO is copied. The entry is found by period, NUMVINCULACION and
            // VINCULACIONDET, and a missing entry makes the assignment throw.
            if (!EsHumanoEL) Motor.Seguridad.Permiso("DotacionEntregaEmpleado", "U");
            DotacionEntregaEmpleado_MPP objReglaTipo = null;
            objReglaTipo = Seleccionar(Modelo.CODDOTACIONENTREGA, Modelo.NUMVINCULACION, Modelo.VINCULACIONDET);
            objReglaTipo.ESTADO = Modelo.ESTADO; 
            BDContexto.SaveChanges();
            return Modelo;
        }
    }
}
