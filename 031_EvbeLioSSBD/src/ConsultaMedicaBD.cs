/*
 * Wraps the ConsultaMedica_TSS table with permission-checked, audited insert, update, delete and
 * single-record select operations, plus a builder for optional filter conditions. The constructor
 * opens one connection object and prepares four parameterised commands whose SQL never changes
 * afterwards, so each public method only binds values and runs the matching command. Every data
 * method follows the same order: build an audit text, ask Motor.Seguridad for the permission, bind
 * and execute, then write the trail through Motor.Auditoria. Seleccionar fills an internal dataset
 * that DataSource then exposes. The small LsSel subclasses configure list sources over the related
 * lookup tables and view.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD
{
    public class ConsultaMedicaBD : BaseBD
    {
        /// <summary>
        /// Filled by Seleccionar through daDatos and read back through DataSource, so its contents
        /// reflect the most recent selection.
        /// </summary>
        private ConsultaMedicaDs dsConsultaMedica;
        /// <summary>
        /// Built once in the constructor on the shared cnBD connection; later calls only overwrite
        /// parameter values, so the same command objects are reused on every call.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel;
        private IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so loading data through it runs the key-filtered select with whatever
        /// CodConsultaMedica value was bound last.
        /// </summary>
        private IDbDataAdapter daDatos;

        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Created in the constructor and read only through DataSourceFiltro, which returns its
        /// Filtro table.
        /// </summary>
        private ConsultaMedicaFltDs dsFiltro;

        /// <summary>
        /// Motor.CrearParam returns the placeholder text spliced into each statement, and
        /// ValorParam later sets values by that same name, so the names here and in the methods
        /// must match exactly.
        /// </summary>
        public ConsultaMedicaBD(Motor MotorBD) : base(MotorBD)
        {
            dsConsultaMedica = new ConsultaMedicaDs();
            dsFiltro = new ConsultaMedicaFltDs();
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // The column list and the placeholder list follow the same order; adding or moving a
            // column means changing both in step. Fecha is the one parameter declared with
            // DbType.Date and size 0, the others use CrearParam's default form.
            dcIns.CommandText = 
                "Insert into ConsultaMedica_TSS(" +
                    "CodConsultaMedica," +
                    "CodAreaMedica," +
                    "CodConsultaTipo," +
                    "CodEmpleado," +
                    "Fecha," +
                    "CodConsultaMotivo," +
                    "CodEmpleadoAutoriza," +
                    "Remitido," +
                    "RegistroMedico," +
                    "CodConsultaMedicaRemite,"+
                    "ImpresionDiagnostica," +
                    "Obs" +
                    ") values(" +
                    Motor.CrearParam(dcIns,"CodConsultaMedica") + "," + 
                    Motor.CrearParam(dcIns,"CodAreaMedica") + "," + 
                    Motor.CrearParam(dcIns,"CodConsultaTipo") + "," + 
                    Motor.CrearParam(dcIns,"CodEmpleado") + "," + 
                    Motor.CrearParam(dcIns,"Fecha",DbType.Date,0) + "," + 
                    Motor.CrearParam(dcIns,"CodConsultaMotivo") + "," + 
                    Motor.CrearParam(dcIns,"CodEmpleadoAutoriza") + "," + 
                    Motor.CrearParam(dcIns,"Remitido") + "," + 
                    Motor.CrearParam(dcIns,"RegistroMedico") + "," +
                    Motor.CrearParam(dcIns,"CodConsultaMedicaRemite") + "," +
                    Motor.CrearParam(dcIns,"ImpresionDiagnostica")+","+
                    Motor.CrearParam(dcIns,"Obs") + ")";

            // Every column except the key is overwritten, so callers must supply all values, not
            // just the changed ones; the key appears only in the where clause.
            dcUpd.CommandText =
                "Update ConsultaMedica_TSS set " +
                    "CodAreaMedica=" + Motor.CrearParam(dcUpd,"CodAreaMedica") + "," +
                    "CodConsultaTipo=" + Motor.CrearParam(dcUpd,"CodConsultaTipo") + "," +
                    "CodEmpleado=" + Motor.CrearParam(dcUpd,"CodEmpleado") + "," +
                    "Fecha=" + Motor.CrearParam(dcUpd,"Fecha",DbType.Date,0) + "," +
                    "CodConsultaMotivo=" + Motor.CrearParam(dcUpd,"CodConsultaMotivo") + "," +
                    "CodEmpleadoAutoriza=" + Motor.CrearParam(dcUpd,"CodEmpleadoAutoriza") + "," +
                    "Remitido=" + Motor.CrearParam(dcUpd,"Remitido") + "," +
                    "RegistroMedico=" + Motor.CrearParam(dcUpd,"RegistroMedico") + "," +
                    "CodConsultaMedicaRemite=" + Motor.CrearParam(dcUpd,"CodConsultaMedicaRemite") + "," +
                    "ImpresionDiagnostica=" + Motor.CrearParam(dcUpd,"ImpresionDiagnostica") + "," +
                    "Obs=" + Motor.CrearParam(dcUpd,"Obs") + 
                    " where " +
                    "CodConsultaMedica=" + Motor.CrearParam(dcUpd,"CodConsultaMedica");

            // Removes only rows whose key equals the bound CodConsultaMedica.
            dcDel.CommandText =
                "Delete from ConsultaMedica_TSS " + 
                " where " +
                "CodConsultaMedica=" + Motor.CrearParam(dcDel,"CodConsultaMedica");

            // Returns the same twelve columns as the insert, limited to rows matching one
            // CodConsultaMedica.
            dcSel.CommandText =
                "Select " +
                    "CodConsultaMedica," +
                    "CodAreaMedica," +
                    "CodConsultaTipo," +
                    "CodEmpleado," +
                    "Fecha," +
                    "CodConsultaMotivo," +
                    "CodEmpleadoAutoriza," +
                    "Remitido," +
                    "RegistroMedico," +
                    "CodConsultaMedicaRemite,"+
                    "ImpresionDiagnostica," +
                    "Obs" +
                    " from ConsultaMedica_TSS " + 
                " where " +
                "CodConsultaMedica=" + Motor.CrearParam(dcSel,"CodConsultaMedica");
        }

        /// <summary>
        /// With disposing true the connection, dataset and four commands are released; the fields
        /// are set to null in either case, so any method called afterwards dereferences null and
        /// the object must not be reused.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsConsultaMedica.Dispose();

                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsConsultaMedica = null;

            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Binds all twelve values to dcIns and runs it through Motor.EjecutarNoQuery.
        /// RegistroMedico, CodConsultaMedicaRemite, ImpresionDiagnostica and Obs are typed object
        /// and passed to ValorParam unchanged.
        /// </summary>
        public void Insertar(decimal CodConsultaMedica,decimal CodAreaMedica,decimal CodConsultaTipo,decimal CodEmpleado,DateTime Fecha,decimal CodConsultaMotivo,decimal CodEmpleadoAutoriza,string Remitido,object RegistroMedico,object CodConsultaMedicaRemite,object ImpresionDiagnostica,object Obs)
        {
            // Each pair starts with a space, so CodConsultaMedica 5 and CodAreaMedica 2 begin the
            // text as " CodConsultaMedica=5 CodAreaMedica=2"; Fecha uses DateTime.ToString and so
            // follows the current culture.
            string sDatosAuditoria =
                " CodConsultaMedica=" + CodConsultaMedica.ToString() +
                " CodAreaMedica=" + CodAreaMedica.ToString() +
                " CodConsultaTipo=" + CodConsultaTipo.ToString() +
                " CodEmpleado=" + CodEmpleado.ToString() +
                " Fecha=" + Fecha.ToString() +
                " CodConsultaMotivo=" + CodConsultaMotivo.ToString() +
                " CodEmpleadoAutoriza=" + CodEmpleadoAutoriza.ToString() +
                " Remitido=" + Remitido.ToString() +
                " CodConsultaMedicaRemite=" + CodConsultaMedicaRemite.ToString() +
                " Obs=" + Obs.ToString();
            // Runs before any parameter is bound or command executed, so a permission check that
            // throws stops the call before the database is touched.
            Motor.Seguridad.Permiso("ConsultaMedica", "I"); 

            Motor.ValorParam(dcIns,"CodConsultaMedica",CodConsultaMedica);
            Motor.ValorParam(dcIns,"CodAreaMedica",CodAreaMedica);
            Motor.ValorParam(dcIns,"CodConsultaTipo",CodConsultaTipo);
            Motor.ValorParam(dcIns,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcIns,"Fecha",Fecha);
            Motor.ValorParam(dcIns,"CodConsultaMotivo",CodConsultaMotivo);
            Motor.ValorParam(dcIns,"CodEmpleadoAutoriza",CodEmpleadoAutoriza);
            Motor.ValorParam(dcIns,"Remitido",Remitido);
            Motor.ValorParam(dcIns,"RegistroMedico",RegistroMedico);
            Motor.ValorParam(dcIns,"CodConsultaMedicaRemite",CodConsultaMedicaRemite); 
            Motor.ValorParam(dcIns,"ImpresionDiagnostica",ImpresionDiagnostica);
            Motor.ValorParam(dcIns,"Obs",Obs);
 
            Motor.EjecutarNoQuery(dcIns);
            // Placed after execution, so if EjecutarNoQuery throws, no trail entry is written for
            // the failed insert.
            Motor.Auditoria.Pista("SS", "ConsultaMedica", "I", sDatosAuditoria);
        }
        /// <summary>
        /// Same binding and ordering as Insertar but against dcUpd, whose where clause uses the
        /// CodConsultaMedica value; a key with no row runs without changing anything at this level.
        /// </summary>
        public void Actualizar(decimal CodConsultaMedica,decimal CodAreaMedica,decimal CodConsultaTipo,decimal CodEmpleado,DateTime Fecha,decimal CodConsultaMotivo,decimal CodEmpleadoAutoriza,string Remitido,object RegistroMedico,object CodConsultaMedicaRemite,object ImpresionDiagnostica,object Obs)
        {
            string sDatosAuditoria =
                " CodConsultaMedica=" + CodConsultaMedica.ToString() + 
                " CodAreaMedica=" + CodAreaMedica.ToString() +
                " CodConsultaTipo=" + CodConsultaTipo.ToString() +
                " CodEmpleado=" + CodEmpleado.ToString() +
                " Fecha=" + Fecha.ToString() +
                " CodConsultaMotivo=" + CodConsultaMotivo.ToString() +
                " CodEmpleadoAutoriza=" + CodEmpleadoAutoriza.ToString() +
                " Remitido=" + Remitido.ToString() +
                " CodConsultaMedicaRemite=" + CodConsultaMedicaRemite.ToString() +
                " Obs=" + Obs.ToString();
            // The "U" action code distinguishes this check and its trail entry from insert, select
            // and delete.
            Motor.Seguridad.Permiso("ConsultaMedica", "U"); 

            Motor.ValorParam(dcUpd,"CodConsultaMedica",CodConsultaMedica);
            Motor.ValorParam(dcUpd,"CodAreaMedica",CodAreaMedica);
            Motor.ValorParam(dcUpd,"CodConsultaTipo",CodConsultaTipo);
            Motor.ValorParam(dcUpd,"CodEmpleado",CodEmpleado);
            Motor.ValorParam(dcUpd,"Fecha",Fecha);
            Motor.ValorParam(dcUpd,"CodConsultaMotivo",CodConsultaMotivo);
            Motor.ValorParam(dcUpd,"CodEmpleadoAutoriza",CodEmpleadoAutoriza);
            Motor.ValorParam(dcUpd,"Remitido",Remitido);
            Motor.ValorParam(dcUpd,"RegistroMedico",RegistroMedico);
            Motor.ValorParam(dcUpd,"CodConsultaMedicaRemite",CodConsultaMedicaRemite); 
            Motor.ValorParam(dcUpd,"ImpresionDiagnostica",ImpresionDiagnostica);
            Motor.ValorParam(dcUpd,"Obs",Obs);
            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista("SS", "ConsultaMedica", "U", sDatosAuditoria);
        }
        /// <summary>
        /// Binds the key and lets Motor.CargarDatos fill the ConsultaMedica_TSS table of
        /// dsConsultaMedica through daDatos, which runs dcSel.
        /// </summary>
        public void Seleccionar(decimal CodConsultaMedica)
        {
            string sDatosAuditoria =
                " CodConsultaMedica=" + CodConsultaMedica.ToString();
            Motor.Seguridad.Permiso("ConsultaMedica", "S");
            Motor.ValorParam(dcSel,"CodConsultaMedica",CodConsultaMedica);
            Motor.CargarDatos(dsConsultaMedica, daDatos, "ConsultaMedica_TSS");

            Motor.Auditoria.Pista("SS", "ConsultaMedica", "S", sDatosAuditoria);
        }
        /// <summary>
        /// Deletes by key only; the audit text therefore records just the key, not the removed
        /// values.
        /// </summary>
        public void Borrar(decimal CodConsultaMedica)
        {
            string sDatosAuditoria =
                " CodConsultaMedica=" + CodConsultaMedica.ToString();
            Motor.Seguridad.Permiso("ConsultaMedica", "D");

            Motor.ValorParam(dcDel,"CodConsultaMedica",CodConsultaMedica);
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("SS", "ConsultaMedica", "D", sDatosAuditoria);
        }
        /// <summary>
        /// Returns the table filled by Seleccionar; it holds whatever the last selection loaded.
        /// </summary>
        public DataTable DataSource 
        { 
            get 
            { 
                return dsConsultaMedica.Tables["ConsultaMedica_TSS"]; 
            } 
        }

        /// <summary>
        /// Creates a new command on the shared connection each call and returns it without storing
        /// it, so the caller owns the returned command. Each argument whose ToString is empty is
        /// skipped; the others each append one condition starting with " AND".
        /// </summary>
        public IDbCommand CargarFiltro(object CodAreaMedica, object CodConsultaTipo, object CodEmpleado, object oFecha, object CodConsultaMotivo)
        {
            IDbCommand dcFiltro;
            dcFiltro = Motor.CrearCommand(cnBD);
            {
                // Example: CodAreaMedica 3 with the other four arguments empty leaves the text as
                // " AND CODAREAMEDICA = " followed by the placeholder, and the value travels as
                // the string "3".
                if (CodAreaMedica.ToString() != "")
                    dcFiltro.CommandText += " AND CODAREAMEDICA = " + Motor.CrearParam(dcFiltro, "CODAREAMEDICA", CodAreaMedica.ToString());
                if (CodConsultaTipo.ToString() != "")
                    dcFiltro.CommandText += " AND CODCONSULTATIPO = " + Motor.CrearParam(dcFiltro, "CODCONSULTATIPO", CodConsultaTipo.ToString());
                if (CodEmpleado.ToString() != "")
                    dcFiltro.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcFiltro, "CODEMPLEADO", CodEmpleado.ToString());
                // The date is not bound as a parameter: the text is parsed by Fecha.ParseFecha,
                // cut to its short date string and rendered into SQL literal text by
                // Motor.Sql.Fecha.
                if (oFecha.ToString() != "")
                    dcFiltro.CommandText += " AND FECHA=" + Motor.Sql.Fecha(Fecha.ParseFecha(oFecha.ToString()).ToShortDateString());
                if (CodConsultaMotivo.ToString() != "")
                    dcFiltro.CommandText += " AND CODCONSULTAMOTIVO = " + Motor.CrearParam(dcFiltro, "CODCONSULTAMOTIVO", CodConsultaMotivo.ToString());
            }
            // The text holds only the joined conditions; with every argument empty it stays as the
            // new command left it.
            return dcFiltro;
        }
        /// <summary>
        /// Returns the Filtro table of dsFiltro, which is created empty in the constructor.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }
    }

    /// <summary>
    /// Passes the table, key column, display column and false to LsSel, then sets the
    /// AgregarItemTodo flag from the caller.
    /// </summary>
    public class AreaMedicaLsSel : LsSel
    {
        public AreaMedicaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "AreaMedica_TSS", "CodAreaMedica", "AreaMedica", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
    public class ConsultaTipoLsSel : LsSel
    {
        public ConsultaTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ConsultaTipo_TSS", "CodConsultaTipo", "ConsultaTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Unlike the other list sources this reads ConsultaMedica_VISS and sets AgregarItemNinguno
    /// rather than AgregarItemTodo.
    /// </summary>
    public class ConsultaMedicaLsSel : LsSel
    {
        public ConsultaMedicaLsSel(Motor MotorBD, bool AgregarItemNinguno)
            : base(MotorBD, "ConsultaMedica_VISS", "CodConsultaMedica", "ConsultaMedica", false)
        {
            this.AgregarItemNinguno = AgregarItemNinguno;
        }
    }

    /// <summary>
    /// Same pattern as AreaMedicaLsSel, over ConsultaMotivo_TSS keyed by CodConsultaMotivo.
    /// </summary>
    public class ConsultaMotivoLsSel : LsSel
    {
        public ConsultaMotivoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ConsultaMotivo_TSS", "CodConsultaMotivo", "ConsultaMotivo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
