/*
 * Reads and writes employee fund affiliations in FondoXEmpleado_TPP, whose rows are keyed by
 * employee, fund, fund type and affiliation date, and sends permission checks and audit records
 * through Motor. The constructor prepares parameterized commands on one shared connection, and the
 * methods only assign parameter values before running them, so parameter names used later must
 * match those created there. Insertar, Actualizar and Borrar read the affected row into a separate
 * audit dataset with the five-argument Seleccionar and serialize it as JSON for
 * Motor.Auditoria.Pista. The four-argument Seleccionar and SeleccionarFondoxFecha instead fill the
 * dataset that callers read through DataSource and DataSourceFondos. Other methods run one-off
 * queries for counts, open affiliations, search filters and existence checks on related tables.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class FondoXEmpleadoBD : BaseBD
    {
        /// <summary>
        /// Caller-facing data: its FondoXEmpleado_TPP table is filled by the four-argument
        /// Seleccionar, and its FondoXEmpleado table by SeleccionarFondoxFecha.
        /// </summary>
        private FondoXEmpleadoDs dsFondoXEmpleado;
        /// <summary>
        /// Kept apart from dsFondoXEmpleado so that the snapshots taken inside Insertar, Actualizar
        /// and Borrar never replace the rows callers read through DataSource.
        /// </summary>
        private FondoXEmpleadoDs dsFondoXEmpleadoAuditoria;
        /// <summary>
        /// Each command gets its parameters once in the constructor, and methods only assign
        /// values, so the same command object is reused on every call.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcUpdFecha;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelf;
        private IDbCommand dcSelFecha;
        private IDbCommand dcSelFiltro;
        private IDbCommand dcSelDesafiliar;
        private IDbConnection cnBD;
        /// <summary>
        /// daDatos, daDatos2 and daDatos3 wrap dcSel, dcSelFecha and dcSelf, so a fill runs with
        /// whatever parameter values that command holds at that moment.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatos2;
        private IDbDataAdapter daDatos3;
        /// <summary>
        /// daFiltro, dsFiltro and dcSelDesafiliar stay null until CargarDesafiliar creates them,
        /// and each call to it replaces them.
        /// </summary>
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;

        public FondoXEmpleadoBD(Motor MotorBD) : base(MotorBD)
        {
            dsFondoXEmpleado = new FondoXEmpleadoDs();
            dsFondoXEmpleadoAuditoria = new FondoXEmpleadoDs();

            // Every command this class creates through Motor.CrearCommand shares this connection.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcUpdFecha = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelf = Motor.CrearCommand(cnBD);
            dcSelFecha = Motor.CrearCommand(cnBD);

            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatos2 = Motor.CrearDataAdapter(dcSelFecha);
            daDatos3 = Motor.CrearDataAdapter(dcSelf);

            // CrearParam adds a parameter to the command and returns its placeholder, which keeps
            // the SQL text and the parameter list in step; the three date columns are typed
            // DbType.Date.
            dcIns.CommandText = "Insert into FondoXEmpleado_TPP(CodEmpleado,CodFondo,CodFondoTipo,FechaAfiliacion,FechaDesafiliacion,FechaEfectiva,NovedadTipo) " + 
                "values(" + Motor.CrearParam(dcIns, "CodEmpleado") + "," + 
                Motor.CrearParam(dcIns, "CodFondo") + "," + 
                Motor.CrearParam(dcIns, "CodFondoTipo") + "," + 
                Motor.CrearParam(dcIns, "FechaAfiliacion", DbType.Date) + "," + 
                Motor.CrearParam(dcIns, "FechaDesafiliacion", DbType.Date) + "," + 
                Motor.CrearParam(dcIns, "FechaEfectiva", DbType.Date) + "," + 
                Motor.CrearParam(dcIns, "NovedadTipo") + ")";

            // Changes only the end date, the effective date and the novelty type. The four key
            // columns sit in the WHERE clause, so Actualizar cannot move an affiliation to another
            // key.
            dcUpd.CommandText = "Update FondoXEmpleado_TPP set FechaDesafiliacion=" + Motor.CrearParam(dcUpd, "FechaDesafiliacion", DbType.Date) + "," +
                            "FechaEfectiva=" + Motor.CrearParam(dcUpd, "FechaEfectiva", DbType.Date) + "," +
                            "NovedadTipo=" + Motor.CrearParam(dcUpd, "NovedadTipo") +
                            " where  CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + 
                            " And CodFondo=" + Motor.CrearParam(dcUpd, "CodFondo") + 
                            " And CodFondoTipo=" + Motor.CrearParam(dcUpd, "CodFondoTipo") + 
                            " And FechaAfiliacion=" + Motor.CrearParam(dcUpd, "FechaAfiliacion", DbType.Date);

            dcDel.CommandText = "Delete from FondoXEmpleado_TPP " +
                                " where  CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") +
                                " And CodFondo=" + Motor.CrearParam(dcDel, "CodFondo") +
                                " And CodFondoTipo=" + Motor.CrearParam(dcDel, "CodFondoTipo") +
                                " And FechaAfiliacion=" + Motor.CrearParam(dcDel, "FechaAfiliacion", DbType.Date);

            // Uses the same four-column key as dcUpd and dcDel, so it returns the rows those
            // commands would change or delete.
            dcSel.CommandText = "Select CodEmpleado,CodFondo,CodFondoTipo,FechaAfiliacion,FechaDesafiliacion,FechaEfectiva,NovedadTipo from FondoXEmpleado_TPP " +
                                " where  CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") +
                                " And CodFondo=" + Motor.CrearParam(dcSel, "CodFondo") +
                                " And CodFondoTipo=" + Motor.CrearParam(dcSel, "CodFondoTipo") +
                                " And FechaAfiliacion=" + Motor.CrearParam(dcSel, "FechaAfiliacion", DbType.Date);

            dcSelf.CommandText = "Select count(1) from FondoXEmpleado_TPP " +
                                " where  CodEmpleado=" + Motor.CrearParam(dcSelf, "CodEmpleado");

            // Unlike dcUpd, this leaves CodFondo out, so it ends every row that shares employee,
            // fund type and affiliation date, whatever the fund.
            dcUpdFecha.CommandText = "Update FondoXEmpleado_TPP set  FechaDesafiliacion=" + Motor.CrearParam(dcUpdFecha, "FechaDesafiliacion", DbType.Date) + " where  CodEmpleado=" + Motor.CrearParam(dcUpdFecha, "CodEmpleado") +
                                     " And CodFondoTipo=" + Motor.CrearParam(dcUpdFecha, "CodFondoTipo") +
                                     " And FechaAfiliacion=" + Motor.CrearParam(dcUpdFecha, "FechaAfiliacion", DbType.Date);

            // Keeps rows affiliated strictly before FechaCorte whose end date is on or after it or
            // empty. A row ending the day after the cut matches, one ending the day before does
            // not, and one starting on the cut day does not. The second reference uses
            // NombreParam, so one FechaCorte parameter serves both tests.
            dcSelFecha.CommandText = "Select FechaAfiliacion, CodEmpleado, CodFondoTipo From FondoXEmpleado_TPP " +
                                " where  CodEmpleado=" + Motor.CrearParam(dcSelFecha, "CodEmpleado") +
                                " And FechaAfiliacion < " + Motor.CrearParam(dcSelFecha, "FechaCorte", DbType.Date) +
                                " And (FechaDesafiliacion >=" + Motor.NombreParam("FechaCorte") + " or FechaDesafiliacion is null)" +
                                " And CodFondoTipo=" + Motor.CrearParam(dcSelFecha, "CodFondoTipo");
        }

        /// <summary>
        /// Releases the connection, dsFondoXEmpleado and the commands named below only when
        /// disposing is true; BaseBD.Dispose runs last either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsFondoXEmpleado.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcUpdFecha.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFecha.Dispose();
            }
            cnBD = null;
            dsFondoXEmpleado = null;
            dcIns = null;
            dcUpd = null;
            dcUpdFecha = null;
            dcDel = null;
            dcSel = null;
            dcSelFecha = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks the insert permission first, writes the row, then reads it back into the audit
        /// dataset so the trail records the stored values. FechaDesafiliacion is an object so that
        /// DBNull.Value can be passed for an affiliation that is still open.
        /// </summary>
        public void Insertar(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, DateTime FechaAfiliacion, 
            object FechaDesafiliacion, DateTime FechaEfectiva, decimal NovedadTipo)
        {
            // Verificar la seguridad
            Motor.Seguridad.Permiso("FondoXEmpleado", "I");
            // Especificar los valores de los parámetros
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "CodFondo", CodFondo);
            Motor.ValorParam(dcIns, "CodFondoTipo", CodFondoTipo);
            Motor.ValorParam(dcIns, "FechaAfiliacion", FechaAfiliacion);
            Motor.ValorParam(dcIns, "FechaDesafiliacion", FechaDesafiliacion);
            Motor.ValorParam(dcIns, "FechaEfectiva", FechaEfectiva);
            Motor.ValorParam(dcIns, "NovedadTipo", NovedadTipo);
            // Ejecutar el comando
            Motor.EjecutarNoQuery(dcIns);
            // Seleccionar el nuevo registro
            Seleccionar(CodEmpleado, CodFondo, CodFondoTipo, FechaAfiliacion, false);
            // Guardar los datos en la bitacora
            string sql;
            // The JSON of the freshly read table becomes the audit entry, tagged with the employee
            // code and action I.
            sql = Motor.Auditoria.SerializarJson(dsFondoXEmpleadoAuditoria.Tables["FondoXEmpleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "FondoXEmpleado", "I", sql);
        }

        /// <summary>
        /// Records a before image and an after image around the update. dcUpd's values are set
        /// first; this does no harm because the five-argument Seleccionar fills dcSel, a separate
        /// command.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, DateTime FechaAfiliacion,
            object FechaDesafiliacion, DateTime FechaEfectiva, decimal NovedadTipo)
        {
            // Verificar la seguridad
            Motor.Seguridad.Permiso("FondoXEmpleado", "U");
            // Especificar los valores de los parámetros
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodFondo", CodFondo);
            Motor.ValorParam(dcUpd, "CodFondoTipo", CodFondoTipo);
            Motor.ValorParam(dcUpd, "FechaAfiliacion", FechaAfiliacion);
            Motor.ValorParam(dcUpd, "FechaDesafiliacion", FechaDesafiliacion);
            Motor.ValorParam(dcUpd, "FechaEfectiva", FechaEfectiva);
            Motor.ValorParam(dcUpd, "NovedadTipo", NovedadTipo);
            // Extraer el registro especificado
            Seleccionar(CodEmpleado, CodFondo, CodFondoTipo, FechaAfiliacion, false);
            // Guardar los datos en la bitacora
            string sqlAnt;
            // Must happen before EjecutarNoQuery; read afterwards, this snapshot would equal the
            // after image and the audit would show no change.
            sqlAnt = Motor.Auditoria.SerializarJson(dsFondoXEmpleadoAuditoria.Tables["FondoXEmpleado_TPP"]);
            // Ejecutar el comando
            Motor.EjecutarNoQuery(dcUpd);
            // Extraer el registro actualizado
            Seleccionar(CodEmpleado, CodFondo, CodFondoTipo, FechaAfiliacion, false);
            string sql;
            // Guardar los datos en la bitacora
            sql = Motor.Auditoria.SerializarJson(dsFondoXEmpleadoAuditoria.Tables["FondoXEmpleado_TPP"]);
            // The after image is passed before the before image, the same order Borrar uses with
            // an empty after image.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "FondoXEmpleado", "U", sql, sqlAnt);
        }

        /// <summary>
        /// Ends the affiliation through dcUpdFecha, so every fund row with this employee, fund type
        /// and affiliation date is closed. Unlike Insertar, Actualizar and Borrar, it reads no
        /// snapshot: the audit entry carries only the key text under Desafiliar.
        /// </summary>
        public void CerrarFondo(decimal CodEmpleado, decimal CodFondoTipo, DateTime FechaAfiliacion, DateTime FechaDesafiliacion)
        {
            string pistaAnt = " CodEmpleado=" + CodEmpleado.ToString() + " CodFondoTipo=" + CodFondoTipo.ToString() + "FechaAfiliacion=" + FechaAfiliacion.ToString();
            // Especificar los valores de los parámetros
            Motor.ValorParam(dcUpdFecha, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpdFecha, "CodFondoTipo", CodFondoTipo);
            Motor.ValorParam(dcUpdFecha, "FechaAfiliacion", FechaAfiliacion);
            Motor.ValorParam(dcUpdFecha, "FechaDesafiliacion", FechaDesafiliacion);
            // Ejecutar el comando
            Motor.EjecutarNoQuery(dcUpdFecha);
            // Guardar los datos en la bitacora
            Motor.Auditoria.Pista(CodEmpleado, "PP", "Desafiliar", "U", pistaAnt);
        }
        /// <summary>
        /// Counts rows with this employee, fund type and affiliation date, the same match
        /// dcUpdFecha uses, so 0 means CerrarFondo would change nothing. The values go into the SQL
        /// text, with the date formatted by Motor.Sql.Fecha.
        /// </summary>
        public decimal ContarFondoxFecha(decimal CodEmpleado, decimal CodFondoTipo, DateTime FechaAfiliacion)
        {
            string sql;
            sql = "Select count(*) from FondoXEmpleado_TPP  Where CodEmpleado = " + CodEmpleado.ToString() + " and CodFondoTipo = " + CodFondoTipo.ToString() +
                " and FechaAfiliacion=" + Motor.Sql.Fecha(FechaAfiliacion);
            return decimal.Parse(Motor.LeerEscalar(sql).ToString());
        }

        /// <summary>
        /// Fills the FondoXEmpleado table, read via DataSourceFondos, with this fund type's
        /// affiliations open at Fecha, under the Desafiliar read permission; the audit stores only
        /// the keys.
        /// </summary>
        public void SeleccionarFondoxFecha(decimal CodEmpleado, decimal CodFondoTipo, DateTime Fecha)
        {
            string pistaAnt = " CodEmpleado=" + CodEmpleado.ToString() + " CodFondoTipo=" + CodFondoTipo.ToString();
            // Verificar la seguridad
            Motor.Seguridad.Permiso("Desafiliar", "S");
            // Especificar los valores de los parámetros
            Motor.ValorParam(dcSelFecha, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSelFecha, "CodFondoTipo", CodFondoTipo);
            // Set once, this value feeds both the strict comparison and the inclusive comparison
            // in dcSelFecha.
            Motor.ValorParam(dcSelFecha, "FechaCorte", Fecha);
            // Extraer el registro especificado
            Motor.CargarDatos(dsFondoXEmpleado, daDatos2, "FondoXEmpleado");
            // Guardar los datos en la bitacora
            Motor.Auditoria.Pista(CodEmpleado, "PP", "FondoXEmpleado", "S", pistaAnt);
        }

        /// <summary>
        /// Permission-checked, audited read of one affiliation into dsFondoXEmpleado, where
        /// DataSource exposes it; the audit stores the loaded table as JSON.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, DateTime FechaAfiliacion)
        {
            // Verificar la seguridad
            Motor.Seguridad.Permiso("FondoXEmpleado", "S");
            // Especificar los valores de los parámetros
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodFondo", CodFondo);
            Motor.ValorParam(dcSel, "CodFondoTipo", CodFondoTipo);
            Motor.ValorParam(dcSel, "FechaAfiliacion", FechaAfiliacion);
            // Extraer el registro especificado
            Motor.CargarDatos(dsFondoXEmpleado, daDatos, "FondoXEmpleado_TPP");
            string sql;
            // Guardar los datos en la bitacora
            sql = Motor.Auditoria.SerializarJson(dsFondoXEmpleado.Tables["FondoXEmpleado_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "FondoXEmpleado", "S", sql);
        }
        /// <summary>
        /// Returns how many affiliation rows the employee has, via dcSelf, after the read
        /// permission check; Convert.ToInt32 turns the scalar count into the result.
        /// </summary>
        public int SeleccionarFondoxEmpleado(decimal CodEmpleado)
        {
            // Verificar la seguridad
            Motor.Seguridad.Permiso("FondoXEmpleado", "S");
            // Especificar los valores de los parámetros
            Motor.ValorParam(dcSelf, "CodEmpleado", CodEmpleado);

            int Resultado = Convert.ToInt32(Motor.LeerEscalar(dcSelf, 0));
            string sql;
            // Guardar los datos en la bitacora
            sql = Motor.Auditoria.SerializarJson(dsFondoXEmpleado.Tables["FONDOXEMPLEADO_VUPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "FondoXEmpleado", "S", sql);

            return Resultado;
        }

        /// <summary>
        /// Read used by the write methods: it skips the permission check and fills
        /// dsFondoXEmpleadoAuditoria, leaving dsFondoXEmpleado untouched.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, DateTime FechaAfiliacion, bool auditoriaConsulta)
        {
            // Loads unless the provider is Oledb while Motor.TransaccionActiva is true; in that
            // one case nothing is read.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.Oledb || Motor.Certificado.ProveedorBD == EnumProveedorBD.Oledb && !Motor.TransaccionActiva)
            {
                // NO Verificar la seguridad
                // Especificar los valores de los parámetros
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "CodFondo", CodFondo);
                Motor.ValorParam(dcSel, "CodFondoTipo", CodFondoTipo);
                Motor.ValorParam(dcSel, "FechaAfiliacion", FechaAfiliacion);
                // Extraer el registro especificado
                Motor.CargarDatos(dsFondoXEmpleadoAuditoria, daDatos, "FondoXEmpleado_TPP");
            }
        }

        /// <summary>
        /// Reads the row into the audit dataset while it still exists, deletes it, then records the
        /// deleted values as the previous image with an empty new image.
        /// </summary>
        public void Borrar(decimal CodEmpleado, decimal CodFondo, decimal CodFondoTipo, DateTime FechaAfiliacion)
        {
            // Verificar la seguridad
            Motor.Seguridad.Permiso("FondoXEmpleado", "D");
            // Especificar los valores de los parámetros
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "CodFondo", CodFondo);
            Motor.ValorParam(dcDel, "CodFondoTipo", CodFondoTipo);
            Motor.ValorParam(dcDel, "FechaAfiliacion", FechaAfiliacion);
            // Extraer el registro especificado
            Seleccionar(CodEmpleado, CodFondo, CodFondoTipo, FechaAfiliacion, false);
            // Guardar los datos en la bitacora
            string sql;
            // Taken before dcDel runs, because afterwards the select finds no row.
            sql = Motor.Auditoria.SerializarJson(dsFondoXEmpleadoAuditoria.Tables["FondoXEmpleado_TPP"]);
            // Ejecutar el comando
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "FondoXEmpleado", "D", "", sql);
        }
        /// <summary>
        /// Returns, as text, the affiliation date of an open row (one with no end date) for the
        /// employee and fund type. The query has no ORDER BY, so with several open rows the
        /// returned date is not fixed by this code.
        /// </summary>
        public string VerificaRegistro(decimal CodEmpleado, decimal CodFondoTipo)
        {
            string sql;
            sql = "Select FechaAfiliacion From FondoXEmpleado_TPP " +
                 " Where CodEmpleado=" + CodEmpleado.ToString() + " and CodFondoTipo=" + CodFondoTipo.ToString() + " and FechaDesafiliacion is null";
            string Resultado = Motor.LeerEscalar(sql, "").ToString();
            return Resultado;
        }
        /// <summary>
        /// Builds a command whose text holds only AND conditions, one for each filter given. It
        /// must be joined to a statement and a WHERE clause elsewhere before it can run.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodFondoTipo, object CodFondo, string FechaAfiliacion, object NovedadTipo)
        {
            IDbCommand dcComando;
            dcComando = Motor.CrearCommand(cnBD);
            {

                // An argument counts as absent when its text is empty, which also covers
                // DBNull.Value; a null reference throws at ToString.
                if (CodEmpleado.ToString() != "")
                    dcComando.CommandText += " AND CODEMPLEADO =" + Motor.CrearParam(dcComando, "CODEMPLEADO", CodEmpleado.ToString());
                if (CodFondoTipo.ToString() != "")
                    dcComando.CommandText += " AND CODFONDOTIPO=" + Motor.CrearParam(dcComando, "CODFONDOTIPO", CodFondoTipo.ToString());
                if (CodFondo.ToString() != "")
                    dcComando.CommandText += " AND CODFONDO=" + Motor.CrearParam(dcComando, "CODFONDO", CodFondo.ToString());
                // The date filter applies only when EsFecha accepts the text. The date is parsed,
                // cut to a short date string and written into the SQL as a literal through
                // Motor.Sql.Fecha, not as a parameter.
                if (EVROLIN.HG.Comun.Validar.EsFecha(FechaAfiliacion))
                    dcComando.CommandText += " AND FECHAAFILIACION=" + Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(FechaAfiliacion).ToShortDateString());
                if (NovedadTipo.ToString() != "(todo)")
                    dcComando.CommandText += " AND NOVEDADTIPO=" + Motor.CrearParam(dcComando, "NOVEDADTIPO", NovedadTipo.ToString());

            }
            // Nothing here disposes the command; whoever receives it owns it.
            return dcComando;
        }

        /// <summary>
        /// Loads the affiliation dates of the employee's open rows for this fund type into the
        /// Desafiliar table of a new dsFiltro, which DataSourceDesafiliar returns.
        /// </summary>
        public void CargarDesafiliar(decimal CodEmpleado, decimal CodFondoTipo)
        {

            string sql;
            sql = "Select FechaAfiliacion " +
                " From FondoXEmpleado_TPP " +
                " Where CodEmpleado = " + CodEmpleado.ToString() + " and CodFondoTipo=" + CodFondoTipo.ToString() + " and FechaDesafiliacion is null";

            dcSelDesafiliar = Motor.CrearCommand(cnBD);
            dsFiltro = new FondoXEmpleadoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelDesafiliar);
            dcSelDesafiliar.CommandText = sql;
            Motor.CargarDatos(dsFiltro, daFiltro, "Desafiliar");
            dcSelDesafiliar.Dispose();
            dsFiltro.Dispose();
        }

        public DataTable DataSourceFiltro
        {
            // dsFiltro is null until CargarDesafiliar has run, so reading this property or
            // DataSourceDesafiliar earlier throws.
            get { return (dsFiltro.Tables["Filtro"]); }
        }
        public DataTable DataSourceDesafiliar
        {
            get { return (dsFiltro.Tables["Desafiliar"]); }
        }
        public DataTable DataSource
        {
            get { return (dsFondoXEmpleado.Tables["FondoXEmpleado_TPP"]); }
        }

        public DataTable DataSourceFondos
        {
            get { return (dsFondoXEmpleado.Tables["FondoXEmpleado"]); }
        }

        /// <summary>
        /// True when the employee has a VINCULACIONDET_TPP row with TIPOREG 2 linked to the
        /// VINCULACION_TPP row whose FECHAINGRESOEMPRESA is the latest for that NUMVINCULACION.
        /// </summary>
        public bool ValidarExistenciaEmpleados(decimal CodEmpleado)
        {
            using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
            {
                dcComando.CommandText = "SELECT 1 FROM EMPLEADO_TPP EMP " +
                                        "INNER JOIN VINCULACIONDET_TPP VDE ON VDE.CODEMPLEADO= EMP.CODEMPLEADO " +
                                        "INNER JOIN VINCULACION_TPP VIN ON VIN.NUMVINCULACION= VDE.NUMVINCULACION " +
                                        "AND VIN.CODEMPLEADO= VDE.CODEMPLEADO " +
                                        "AND VIN.FECHAINGRESOEMPRESA= (SELECT MAX(VIN2.FECHAINGRESOEMPRESA ) " +
                                        "FROM   VINCULACION_TPP VIN2 " +
                                        "WHERE VIN2.NUMVINCULACION= VIN.NUMVINCULACION) " +
                                        "WHERE EMP.CODEMPLEADO = " + Motor.CrearParam(dcComando, "CodEmpleado", CodEmpleado) + " AND VDE.TIPOREG=2";
                decimal cantidad = decimal.Parse(Motor.LeerEscalar(dcComando, 0).ToString());
                // SELECT 1 yields 1 for any match, and every other value read, 0 included, returns
                // false; this holds for all four Validar methods.
                if (cantidad == 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True when a TERCEROS_TCL row has CodFondo as its CODTERCERO.
        /// </summary>
        public bool ValidarExistenciaCodFondo(decimal CodFondo)
        {
            using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
            {
                dcComando.CommandText = "SELECT 1 FROM TERCEROS_TCL TER WHERE TER.CODTERCERO = " + Motor.CrearParam(dcComando, "CODTERCERO", CodFondo);
                decimal cantidad = decimal.Parse(Motor.LeerEscalar(dcComando, 0).ToString());

                if (cantidad == 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True when FONDOTIPO_TPP contains the given fund type.
        /// </summary>
        public bool ValidarExistenciaCodFondoTipo(decimal CodFondoTipo)
        {
            using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
            {
                dcComando.CommandText = "SELECT 1 FROM FONDOTIPO_TPP FDT WHERE FDT.CODFONDOTIPO= " + Motor.CrearParam(dcComando, "CODFONDOTIPO", CodFondoTipo);
                decimal cantidad = decimal.Parse(Motor.LeerEscalar(dcComando, 0).ToString());

                if (cantidad == 1)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True when FONDOXTIPO_TPP links this fund type to this fund, which is stored as
        /// CODTERCERO.
        /// </summary>
        public bool ValidarRelacionFondo(decimal CodFondoTipo, decimal CodFondo)
        {
            using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
            {
                dcComando.CommandText = "SELECT 1 FROM FONDOXTIPO_TPP FXT WHERE FXT.CODFONDOTIPO= " + Motor.CrearParam(dcComando, "CODFONDOTIPO", CodFondoTipo) +
                    " AND FXT.CODTERCERO = " + Motor.CrearParam(dcComando, "CODTERCERO", CodFondo);
                decimal cantidad = decimal.Parse(Motor.LeerEscalar(dcComando, 0).ToString());

                if (cantidad == 1)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Despite its name, this returns FECHADESAFILIACION, the end date, as the raw object
        /// LeerEscalar gives. No affiliation date narrows the match, so with several rows the one
        /// read is not fixed by this code.
        /// </summary>
        public object ObtenerFechaAfiliacioEmpleado(decimal CodEmpleado, decimal CodFondoTipo)
        {
            IDbCommand dccomando;
            using (dccomando = Motor.CrearCommand(cnBD))
            {
                dccomando.CommandText = "SELECT FECHADESAFILIACION FROM FONDOXEMPLEADO_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(dccomando, "CODEMPLEADO", CodEmpleado) +
                                        " AND CODFONDOTIPO=" + Motor.CrearParam(dccomando, "CODFONDOTIPO", CodFondoTipo);
                return Motor.LeerEscalar(dccomando, "");
            }
        }
        /// <summary>
        /// Sets the end date on every row of this employee and fund type, whatever the fund or
        /// affiliation date, unlike CerrarFondo, which also matches the affiliation date.
        /// </summary>
        public void ActualizarFechaDesafiliacioEmpleado(decimal CodEmpleado, decimal CodFondoTipo, DateTime Fecha)
        {
            IDbCommand dccomando;
            using (dccomando = Motor.CrearCommand(cnBD))
            {
                dccomando.CommandText = "UPDATE FONDOXEMPLEADO_TPP SET FECHADESAFILIACION=" + Motor.CrearParam(dccomando, "Fecha", Fecha) +
                                        " WHERE CODEMPLEADO=" + Motor.CrearParam(dccomando, "CODEMPLEADO", CodEmpleado) +
                                        " AND CODFONDOTIPO=" + Motor.CrearParam(dccomando, "CODFONDOTIPO", CodFondoTipo);
                Motor.EjecutarNoQuery(dccomando);
            }
        }

        /// <summary>
        /// Returns a new DataTable with every column of all the employee's rows, separate from this
        /// class's datasets; String.Format writes the code straight into the SQL text.
        /// </summary>
        public DataTable ObtenerFondoEmpleado(decimal CodEmpleado)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = String.Format("SELECT* FROM FondoXEmpleado_TPP Where CodEmpleado={0}", CodEmpleado);
                DataTable DataSource = new DataTable();
                Motor.CargarDatos(DataSource, Comando);
                return DataSource;
            }
        }
    }
}
