/*
 * Reads and writes drill report rows in SIMULACROINFORME_TSS, which are keyed by their planning
 * record, along with the support rows linked to them in SIMULACROINFORMESOP_TSS. The constructor
 * opens one shared connection from Motor and prepares the parameterized update, delete and select
 * statements once. The support statements are rebuilt on every call. Each public operation first
 * passes Motor.Seguridad.Permiso with a table name and a letter code, then binds values and runs
 * through Motor, and most of them then write an audit entry with Motor.Auditoria.Pista. Loaded
 * rows land in one shared dataset, so Seleccionar or CargarSoporte must run before DataSource or
 * DataSourceSoporte has rows to show.
 */
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.SO.BD
{
    public class SimulacroInformeBD : BaseBD
    {
        /// <summary>
        /// Shared result store: Seleccionar and CargarSoporte each fill their own named table in
        /// it, and the DataSource properties read those tables back.
        /// </summary>
        private SimulacroInformeDs dsPrincipal;
        private IDbCommand dcIns;
        /// <summary>
        /// Reused by both InsertarSoporte and EliminarSoporte, which overwrite its text and clear
        /// its parameters each time, so the two must not run on it at once.
        /// </summary>
        private IDbCommand dcInsDatos;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Holds the support-row query that CargarSoporte builds; daDatosFecha runs it.
        /// </summary>
        private IDbCommand dcSelFechas;
        private IDbCommand dcSelCC;
        private IDbCommand dcSelGeneral;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// The single connection every command in this class is created on, including each command
        /// returned by CargarFiltro.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosFecha;
        private IDbDataAdapter daDatosCC;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daSelGeneral;
        /// <summary>
        /// DataSourceFiltro reads its "Filtro" table, so this must be assigned before that property
        /// is used.
        /// </summary>
        public DataSet dsFiltro;

        public SimulacroInformeBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsPrincipal = new SimulacroInformeDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);
            // Each adapter is bound to one select command, so a fill runs whatever text and
            // parameter values that command holds at that moment.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
            // Writes every report column in one statement, matching CODPLANEACION against a
            // parameter named CODREGISTRO, so the key passed in is the planning record's code.
            dcUpd.CommandText = "Update SIMULACROINFORME_TSS set HorasTotalEvacuacion=" + Motor.CrearParam(dcUpd, "HorasTotalEvacuacion") + ", MinutosTotalEvacuacion=" + Motor.CrearParam(dcUpd, "MinutosTotalEvacuacion") + ", HorasTotalEjercicio=" + Motor.CrearParam(dcUpd, "HorasTotalEjercicio") + ", MinutosTotalEjercicio=" + Motor.CrearParam(dcUpd, "MinutosTotalEjercicio") + ", ItemFase1=" + Motor.CrearParam(dcUpd, "ItemFase1") + ", HorasFase1=" + Motor.CrearParam(dcUpd, "HorasFase1") + ", MinutosFase1=" + Motor.CrearParam(dcUpd, "MinutosFase1") + ", SegundosFase1=" + Motor.CrearParam(dcUpd, "SegundosFase1") + ", ItemFase2=" + Motor.CrearParam(dcUpd, "ItemFase2") + ", HorasFase2=" + Motor.CrearParam(dcUpd, "HorasFase2") + ", MinutosFase2=" + Motor.CrearParam(dcUpd, "MinutosFase2") + ", SegundosFase2=" + Motor.CrearParam(dcUpd, "SegundosFase2") + ", ItemFase3=" + Motor.CrearParam(dcUpd, "ItemFase3") + ", HorasFase3=" + Motor.CrearParam(dcUpd, "HorasFase3") + ", MinutosFase3=" + Motor.CrearParam(dcUpd, "MinutosFase3") + ", SegundosFase3=" + Motor.CrearParam(dcUpd, "SegundosFase3") + ", ItemFase4=" + Motor.CrearParam(dcUpd, "ItemFase4") + ", HorasFase4=" + Motor.CrearParam(dcUpd, "HorasFase4") + ", MinutosFase4=" + Motor.CrearParam(dcUpd, "MinutosFase4") + ", SegundosFase4=" + Motor.CrearParam(dcUpd, "SegundosFase4") + ", ItemFase5=" + Motor.CrearParam(dcUpd, "ItemFase5") + ", HorasFase5=" + Motor.CrearParam(dcUpd, "HorasFase5") + ", MinutosFase5=" + Motor.CrearParam(dcUpd, "MinutosFase5") + ", SegundosFase5=" + Motor.CrearParam(dcUpd, "SegundosFase5") + ", ItemFase6=" + Motor.CrearParam(dcUpd, "ItemFase6") + ", HorasFase6=" + Motor.CrearParam(dcUpd, "HorasFase6") + ", MinutosFase6=" + Motor.CrearParam(dcUpd, "MinutosFase6") + ", SegundosFase6=" + Motor.CrearParam(dcUpd, "SegundosFase6") + ", Fortalezas=" + Motor.CrearParam(dcUpd, "Fortalezas") + ", LeccionesAprendidas=" + Motor.CrearParam(dcUpd, "LeccionesAprendidas") + ", Accion=" + Motor.CrearParam(dcUpd, "Accion") + ", CedulaEvaluador=" + Motor.CrearParam(dcUpd, "CedulaEvaluador") + ", NombreEvaluador=" + Motor.CrearParam(dcUpd, "NombreEvaluador") + " where CODPLANEACION=" + Motor.CrearParam(dcUpd, "CODREGISTRO");
            dcDel.CommandText = "Delete from SIMULACROINFORME_TSS  where CODPLANEACION=" + Motor.CrearParam(dcDel, "CODREGISTRO");
            // The join pulls the date and location fields from the planning row, so a report only
            // comes back when its planning row exists.
            dcSel.CommandText = "Select t.CodRegistro, t1.FechaElaboracion, t1.CodSeccional, t1.CodCiudad, t1.CodEdificio, t.HorasTotalEvacuacion, t.MinutosTotalEvacuacion, t.HorasTotalEjercicio, t.MinutosTotalEjercicio, t.ItemFase1, t.HorasFase1, t.MinutosFase1, t.SegundosFase1, t.ItemFase2, t.HorasFase2, t.MinutosFase2, t.SegundosFase2, t.ItemFase3, t.HorasFase3, t.MinutosFase3, t.SegundosFase3, t.ItemFase4, t.HorasFase4, t.MinutosFase4, t.SegundosFase4, t.ItemFase5, t.HorasFase5, t.MinutosFase5, t.SegundosFase5, t.ItemFase6, t.HorasFase6, t.MinutosFase6, t.SegundosFase6, t.Fortalezas, t.LeccionesAprendidas, t.Accion, t.CedulaEvaluador, t.NombreEvaluador from SIMULACROINFORME_TSS t INNER JOIN SIMULACROPLANEACION_TSS t1 ON (t.CODPLANEACION = t1.CODREGISTRO)  where t1.CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
        }

        protected override void Dispose(bool disposing)
        {
            // The commands and dataset are disposed only on the explicit path; the fields are
            // cleared in both cases before the base class finishes.
            if (disposing)
            {
				cnBD.Dispose();
				dsPrincipal.Dispose();
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }
            cnBD = null;
            dsPrincipal = null;
            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;
            base.Dispose(disposing);
        }

        public void Actualizar(object CodRegistro, object HorasTotalEvacuacion, object MinutosTotalEvacuacion, object HorasTotalEjercicio, object MinutosTotalEjercicio, object ItemFase1, object HorasFase1, object MinutosFase1, object SegundosFase1, object ItemFase2, object HorasFase2, object MinutosFase2, object SegundosFase2, object ItemFase3, object HorasFase3, object MinutosFase3, object SegundosFase3, object ItemFase4, object HorasFase4, object MinutosFase4, object SegundosFase4, object ItemFase5, object HorasFase5, object MinutosFase5, object SegundosFase5, object ItemFase6, object HorasFase6, object MinutosFase6, object SegundosFase6, object Fortalezas, object LeccionesAprendidas, object Accion, object CedulaEvaluador, object NombreEvaluador)
        {
            // The audit text is built first, calling ToString on every argument, so a null
            // argument throws before the permission check or any database work. For example,
            // CodRegistro=5 and HorasTotalEvacuacion=1 start the text as " CodRegistro=5
            // HorasTotalEvacuacion=1".
            string datosOriginales = " CodRegistro=" + CodRegistro.ToString() + " HorasTotalEvacuacion=" + HorasTotalEvacuacion.ToString() + " MinutosTotalEvacuacion=" + MinutosTotalEvacuacion.ToString() + " HorasTotalEjercicio=" + HorasTotalEjercicio.ToString() + " MinutosTotalEjercicio=" + MinutosTotalEjercicio.ToString() + " ItemFase1=" + ItemFase1.ToString() + " HorasFase1=" + HorasFase1.ToString() + " MinutosFase1=" + MinutosFase1.ToString() + " SegundosFase1=" + SegundosFase1.ToString() + " ItemFase2=" + ItemFase2.ToString() + " HorasFase2=" + HorasFase2.ToString() + " MinutosFase2=" + MinutosFase2.ToString() + " SegundosFase2=" + SegundosFase2.ToString() + " ItemFase3=" + ItemFase3.ToString() + " HorasFase3=" + HorasFase3.ToString() + " MinutosFase3=" + MinutosFase3.ToString() + " SegundosFase3=" + SegundosFase3.ToString() + " ItemFase4=" + ItemFase4.ToString() + " HorasFase4=" + HorasFase4.ToString() + " MinutosFase4=" + MinutosFase4.ToString() + " SegundosFase4=" + SegundosFase4.ToString() + " ItemFase5=" + ItemFase5.ToString() + " HorasFase5=" + HorasFase5.ToString() + " MinutosFase5=" + MinutosFase5.ToString() + " SegundosFase5=" + SegundosFase5.ToString() + " ItemFase6=" + ItemFase6.ToString() + " HorasFase6=" + HorasFase6.ToString() + " MinutosFase6=" + MinutosFase6.ToString() + " SegundosFase6=" + SegundosFase6.ToString() + " Fortalezas=" + Fortalezas.ToString() + " LeccionesAprendidas=" + LeccionesAprendidas.ToString() + " Accion=" + Accion.ToString() + " CedulaEvaluador=" + CedulaEvaluador.ToString() + " NombreEvaluador=" + NombreEvaluador.ToString();
            // The "U" permission for the report table is checked before any value is bound or SQL
            // runs.
            Motor.Seguridad.Permiso("SIMULACROINFORME_TSS", "U");
            Motor.ValorParam(dcUpd, "CodRegistro", CodRegistro);
            Motor.ValorParam(dcUpd, "HorasTotalEvacuacion", HorasTotalEvacuacion);
            Motor.ValorParam(dcUpd, "MinutosTotalEvacuacion", MinutosTotalEvacuacion);
            Motor.ValorParam(dcUpd, "HorasTotalEjercicio", HorasTotalEjercicio);
            Motor.ValorParam(dcUpd, "MinutosTotalEjercicio", MinutosTotalEjercicio);
            Motor.ValorParam(dcUpd, "ItemFase1", ItemFase1);
            Motor.ValorParam(dcUpd, "HorasFase1", HorasFase1);
            Motor.ValorParam(dcUpd, "MinutosFase1", MinutosFase1);
            Motor.ValorParam(dcUpd, "SegundosFase1", SegundosFase1);
            Motor.ValorParam(dcUpd, "ItemFase2", ItemFase2);
            Motor.ValorParam(dcUpd, "HorasFase2", HorasFase2);
            Motor.ValorParam(dcUpd, "MinutosFase2", MinutosFase2);
            Motor.ValorParam(dcUpd, "SegundosFase2", SegundosFase2);
            Motor.ValorParam(dcUpd, "ItemFase3", ItemFase3);
            Motor.ValorParam(dcUpd, "HorasFase3", HorasFase3);
            Motor.ValorParam(dcUpd, "MinutosFase3", MinutosFase3);
            Motor.ValorParam(dcUpd, "SegundosFase3", SegundosFase3);
            Motor.ValorParam(dcUpd, "ItemFase4", ItemFase4);
            Motor.ValorParam(dcUpd, "HorasFase4", HorasFase4);
            Motor.ValorParam(dcUpd, "MinutosFase4", MinutosFase4);
            Motor.ValorParam(dcUpd, "SegundosFase4", SegundosFase4);
            Motor.ValorParam(dcUpd, "ItemFase5", ItemFase5);
            Motor.ValorParam(dcUpd, "HorasFase5", HorasFase5);
            Motor.ValorParam(dcUpd, "MinutosFase5", MinutosFase5);
            Motor.ValorParam(dcUpd, "SegundosFase5", SegundosFase5);
            Motor.ValorParam(dcUpd, "ItemFase6", ItemFase6);
            Motor.ValorParam(dcUpd, "HorasFase6", HorasFase6);
            Motor.ValorParam(dcUpd, "MinutosFase6", MinutosFase6);
            Motor.ValorParam(dcUpd, "SegundosFase6", SegundosFase6);
            Motor.ValorParam(dcUpd, "Fortalezas", Fortalezas);
            Motor.ValorParam(dcUpd, "LeccionesAprendidas", LeccionesAprendidas);
            Motor.ValorParam(dcUpd, "Accion", Accion);
            Motor.ValorParam(dcUpd, "CedulaEvaluador", CedulaEvaluador);
            Motor.ValorParam(dcUpd, "NombreEvaluador", NombreEvaluador);
            // Pista below is reached only if this call returns without throwing, so a failed
            // update leaves no audit entry.
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SO", "SIMULACROINFORME_TSS", "U", datosOriginales);
        }

        /// <summary>
        /// Loads the report joined with the planning row whose code matches, filling dsPrincipal's
        /// SIMULACROINFORME_TSS table for DataSource.
        /// </summary>
        public void Seleccionar(decimal CodRegistro)
        {
            string datosOriginales = " CodRegistro=" + CodRegistro.ToString();
            Motor.Seguridad.Permiso("SIMULACROINFORME_TSS", "S");
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
            // The table name given here must match the one DataSource reads, or the property will
            // not see these rows.
            Motor.CargarDatos(dsPrincipal, daDatos, "SIMULACROINFORME_TSS");
            Motor.Auditoria.Pista("SO", "SIMULACROINFORME_TSS", "S", datosOriginales);
        }

        /// <summary>
        /// Removes the report rows whose CODPLANEACION equals the given planning code, then audits
        /// with the "D" code.
        /// </summary>
        public void Borrar(decimal CodRegistro)
        {
            string datosOriginales = " CodRegistro=" + CodRegistro.ToString();
            Motor.Seguridad.Permiso("SIMULACROINFORME_TSS", "D");
            Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "SIMULACROINFORME_TSS", "D", datosOriginales);
        }

        /// <summary>
        /// Returns a new command on the shared connection whose text is only a run of " AND ..."
        /// conditions, one for each argument whose text is not empty, with its parameters attached.
        /// If all three are empty, the text stays empty. A null argument throws on ToString.
        /// </summary>
        public IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio)
        {
            IDbCommand Filtro;
            Filtro = Motor.CrearCommand(cnBD);
            {
                // Example: CodSeccional=3 with the other two arguments empty yields just " AND
                // CODSECCIONAL = " followed by the parameter placeholder.
                if (CodSeccional.ToString() != "") Filtro.CommandText += " AND CODSECCIONAL = " + Motor.CrearParam(Filtro, "CODSECCIONAL", CodSeccional.ToString());
                // City and building conditions are built by Motor.Sql.DividirParaLike, which is
                // handed the command along with the text and column name.
                if (CodCiudad.ToString() != "") Filtro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", Filtro);
                if (CodEdificio.ToString() != "") Filtro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODEDIFICIO", Filtro);
                return Filtro;
            }
        }

        public DataTable DataSourceFiltro
        {
            get
            {
                // Looks up the "Filtro" table by name on dsFiltro, not on dsPrincipal.
                return dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Reads the table filled by Seleccionar.
        /// </summary>
        public DataTable DataSource { get { return dsPrincipal.Tables["SIMULACROINFORME_TSS"]; } }

        /// <summary>
        /// Adds one support row linking a record code, a drill code and a support code, then audits
        /// the insert with the "I" code.
        /// </summary>
        public void InsertarSoporte(object oCodigoRegistro, object oCodigoSimulacro, object oCodSoporte)
        {
            Motor.Seguridad.Permiso("SIMULACROINFORMESOP_TSS ", "I");
            // Clearing first drops parameters left over from an earlier insert or delete on this
            // shared command, so only the three below are bound.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO SIMULACROINFORMESOP_TSS (CODREGISTRO, CODSIMULACRO, CodSoporte) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODSIMULACRO", oCodigoSimulacro) + ", " + Motor.CrearParam(dcInsDatos, "CodSoporte", oCodSoporte) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);

            // The audit text is built after the insert. For example, 7, 2 and 9 give
            // "CODREGISTRO=7,CODSIMULACRO=2,CodSoporte=9".
            string datosOriginales = string.Format("CODREGISTRO={0},CODSIMULACRO={1},CodSoporte={2}", oCodigoRegistro.ToString(), oCodigoSimulacro.ToString(), oCodSoporte.ToString());
            Motor.Auditoria.Pista("SO", "SIMULACROINFORMESOP_TSS ", "I", datosOriginales);
        }

        /// <summary>
        /// Loads every support row for one drill code into dsPrincipal's SIMULACROINFORMESOP_TSS
        /// table; unlike the other operations, it writes no audit entry.
        /// </summary>
        public void CargarSoporte(decimal oCodigoLista)
        {
            Motor.Seguridad.Permiso("SIMULACROINFORMESOP_TSS", "S");
            // The query text and parameter are rebuilt on every call, so the old parameter is
            // cleared before the new one is created.
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODSIMULACRO, CodSoporte
				from  SIMULACROINFORMESOP_TSS
                where CODSIMULACRO = " + Motor.CrearParam(dcSelFechas, "CODSIMULACRO", oCodigoLista);

            Motor.CargarDatos(dsPrincipal, daDatosFecha, "SIMULACROINFORMESOP_TSS");
        }

        /// <summary>
        /// Reads the table filled by CargarSoporte.
        /// </summary>
        public DataTable DataSourceSoporte { get { return dsPrincipal.Tables["SIMULACROINFORMESOP_TSS"]; } }

        /// <summary>
        /// Deletes support rows by their own CODREGISTRO rather than by drill code, reusing the
        /// shared insert command.
        /// </summary>
        public void EliminarSoporte(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("SIMULACROINFORMESOP_TSS ", "D");
            // Cleared for the same reason as in InsertarSoporte, since this command's last text
            // and parameters may be from an insert.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM SIMULACROINFORMESOP_TSS " +
                " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);

            // Audit text such as "CODREGISTRO=7" is recorded only after the delete runs without
            // throwing.
            string datosOriginales = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "SIMULACROINFORMESOP_TSS ", "D", datosOriginales);
        }


    }
}
