/*
 * Reads and writes collective-vacation headers in VacacionesColectivas_TCL and their
 * per-vinculacion detail rows in VacacionesColectivasDet_TCL, plus lookups against vinculacion and
 * vacation-entitlement tables. Header insert, select, update and delete, and the delete of all of
 * a header's detail rows, go through five commands built once in the constructor and reused with
 * fresh parameter values. Most other methods build a short-lived command on the same connection
 * inside a using block. Loaded rows land in tables of one shared VacacionesColectivasDs, so
 * TablaVacacionesColectivas holds whatever the last Seleccionar loaded, and the header write
 * methods serialize it for before and after audit JSON. Detail rows are pending while
 * ProcesoTomadas and MensajeError are both null, and most filters, counts and deletes key on that
 * distinction.
 */
#region
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
#endregion

#pragma warning disable CS1591

namespace EvbeLio.CL.BD
{
    public class VacacionesColectivasBD : BaseBD
    {
        /// <summary>
        /// The single connection shared by the five prepared commands and by every command later
        /// made through Motor.CrearCommand(cnBD); it is released in Dispose.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Prepared commands: the constructor registers their parameters once through CrearParam,
        /// so the methods that use them only set values through ValorParam and must bind every name
        /// the SQL text contains before executing.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcSel;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        /// <summary>
        /// Unlike the other four, this one targets the detail table; only BorrarDet uses it.
        /// </summary>
        private IDbCommand dcDelDet;

        /// <summary>
        /// Backing DataSet for the four Tabla properties, which look their tables up by name;
        /// Seleccionar, CargarReversar, EmpleadosFiltrados and CargarParaProcesar fill those tables
        /// in place rather than returning new ones.
        /// </summary>
        private VacacionesColectivasDs dsVacacionesColectivas;

        /// <summary>
        /// The SQL text of the prepared commands is fixed here, so adding a column means changing
        /// this text and the matching ValorParam calls in Insertar or Actualizar together.
        /// </summary>
        public VacacionesColectivasBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcDelDet = Motor.CrearCommand(cnBD);
            dsVacacionesColectivas = new VacacionesColectivasDs();

            // CrearParam's return value is concatenated into the SQL as the placeholder, so the
            // VALUES list is the placeholders in column order; each name must match a ValorParam
            // name in Insertar exactly, and DIASCALENDARIO receives the Dias argument.
            dcIns.CommandText = "INSERT INTO VacacionesColectivas_TCL(CodVacacionesColectivas, VacacionesColectivas, FechaIni, FechaLiquidacion, DIASCALENDARIO, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,FECHAFINAL,FECHARETORNO,DIASHABILES,OBSERVACION ) VALUES(" + Motor.CrearParam(dcIns, "CodVacacionesColectivas") + "," + Motor.CrearParam(dcIns, "VacacionesColectivas") + "," + Motor.CrearParam(dcIns, "FechaIni") + "," + Motor.CrearParam(dcIns, "FechaLiquidacion") + "," + Motor.CrearParam(dcIns, "DIASCALENDARIO") + "," + Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + Motor.CrearParam(dcIns, "ActoAdministrativoFecha") + "," + Motor.CrearParam(dcIns, "ActoAdministrativoNumero") + "," + Motor.CrearParam(dcIns, "FECHAFINAL") + "," + Motor.CrearParam(dcIns, "FECHARETORNO") + "," + Motor.CrearParam(dcIns, "DIASHABILES") + "," + Motor.CrearParam(dcIns, "OBSERVACION") + ")";
            // Reads back every column dcIns writes, keyed only on the header code; both
            // Seleccionar overloads load its result into TablaVacacionesColectivas.
            dcSel.CommandText = "SELECT CodVacacionesColectivas, VacacionesColectivas, FechaIni, FechaLiquidacion, DIASCALENDARIO, Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, FECHAFINAL,FECHARETORNO,DIASHABILES,OBSERVACION FROM VacacionesColectivas_TCL WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcSel, "CodVacacionesColectivas");
            // CodVacacionesColectivas appears only in the WHERE clause, so the key itself cannot
            // be changed through Actualizar; every other column is overwritten on each call.
            dcUpd.CommandText = "UPDATE VacacionesColectivas_TCL SET VacacionesColectivas = " + Motor.CrearParam(dcUpd, "VacacionesColectivas") + ", FechaIni = " + Motor.CrearParam(dcUpd, "FechaIni") + ", FechaLiquidacion = " + Motor.CrearParam(dcUpd, "FechaLiquidacion") + ", DIASCALENDARIO = " + Motor.CrearParam(dcUpd, "DIASCALENDARIO") + ", Estado = " + Motor.CrearParam(dcUpd, "Estado") + ", CodActoAdministrativo = " + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ", ActoAdministrativoFecha = " + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha") + ", ActoAdministrativoNumero = " + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") + ", FECHAFINAL = " + Motor.CrearParam(dcUpd, "FECHAFINAL") + ", FECHARETORNO = " + Motor.CrearParam(dcUpd, "FECHARETORNO") + ", DIASHABILES = " + Motor.CrearParam(dcUpd, "DIASHABILES") + ", OBSERVACION = " + Motor.CrearParam(dcUpd, "OBSERVACION") + " WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcUpd, "CodVacacionesColectivas");
            dcDel.CommandText = "DELETE FROM VacacionesColectivas_TCL WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcDel, "CodVacacionesColectivas");
            // Removes every detail row of one header in a single statement, whatever its
            // ProcesoTomadas or MensajeError.
            dcDelDet.CommandText = "DELETE FROM VacacionesColectivasDet_TCL WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcDelDet, "CodVacacionesColectivas");


        }

        /// <summary>
        /// Members are disposed only when disposing is true, but the fields are nulled on both
        /// paths, so any later method call fails with a NullReferenceException rather than reaching
        /// a disposed object; base.Dispose runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcIns.Dispose();
                dcSel.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcDelDet.Dispose();
                dsVacacionesColectivas.Dispose();

            }

            cnBD = null;
            dcIns = null;
            dcSel = null;
            dcUpd = null;
            dcDel = null;
            dcDelDet = null;
            dsVacacionesColectivas = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Object parameters go to ValorParam unchanged, so the value and type written for
        /// those columns are whatever the caller supplies.
        /// </summary>
        public void Insertar(decimal CodVacacionesColectivas, String VacacionesColectivas, DateTime FechaIni, DateTime FechaLiquidacion, decimal Dias, String Estado, Object CodActoAdministrativo, Object ActoAdministrativoFecha, Object ActoAdministrativoNumero, Object FechaFinal, Object FechaRetorno, Object DiasHabiles, Object Observacion)
        {
            // The permission call comes before any parameter is bound or any SQL runs.
            Motor.Seguridad.Permiso("VacacionesColectivas", "I");

            Motor.ValorParam(dcIns, "CodVacacionesColectivas", CodVacacionesColectivas);
            Motor.ValorParam(dcIns, "VacacionesColectivas", VacacionesColectivas);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcIns, "DIASCALENDARIO", Dias);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "FECHAFINAL", FechaFinal);
            Motor.ValorParam(dcIns, "FECHARETORNO", FechaRetorno);
            Motor.ValorParam(dcIns, "DIASHABILES", DiasHabiles);
            Motor.ValorParam(dcIns, "OBSERVACION", Observacion);

            Motor.EjecutarNoQuery(dcIns);

            // Reloads the new row through the two-argument overload, which makes no "S" permission
            // call and adds no select audit entry, so the insert leaves a single "I" trail entry.
            // Under SqlClient with an active transaction that overload loads nothing, and the JSON
            // below is then built from the table's earlier contents.
            Seleccionar(CodVacacionesColectivas, true);

            string cadena = Motor.Auditoria.SerializarJson(TablaVacacionesColectivas);
            Motor.Auditoria.Pista("CL", "VacacionesColectivas", "I", cadena);
        }

        /// <summary>
        /// Public read path: permission call, load into the shared table, then an "S" audit entry
        /// holding the table serialized after the load.
        /// </summary>
        public void Seleccionar(decimal CodVacacionesColectivas)
        {
            Motor.Seguridad.Permiso("VacacionesColectivas", "S");
            Motor.ValorParam(dcSel, "CodVacacionesColectivas", CodVacacionesColectivas);

            Motor.CargarDatos(TablaVacacionesColectivas, dcSel, false);

            string cadena = Motor.Auditoria.SerializarJson(TablaVacacionesColectivas);
            Motor.Auditoria.Pista("CL", "VacacionesColectivas", "S", cadena);
        }

        /// <summary>
        /// Internal read with no permission call and no audit entry. It loads only when the
        /// provider is not SqlClient or no transaction is active; otherwise it does nothing and
        /// TablaVacacionesColectivas keeps what it held before.
        /// </summary>
        public void Seleccionar(decimal CodVacacionesColectivas, Boolean auditoriaConsulta)
        {
            // Example: provider SqlClient with TransaccionActiva true makes both sides false and
            // skips the load; any other provider loads whatever the transaction state.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient | (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "CodVacacionesColectivas", CodVacacionesColectivas);
                // The load lands in the shared table, which Insertar, Actualizar and Borrar
                // serialize right after calling this.
                Motor.CargarDatos(TablaVacacionesColectivas, dcSel, false);
            }
        }

        /// <summary>
        /// Every column except the key is overwritten, so callers must pass current values for the
        /// fields they do not mean to change.
        /// </summary>
        public void Actualizar(decimal CodVacacionesColectivas, String VacacionesColectivas, DateTime FechaIni, DateTime
            FechaLiquidacion, decimal Dias, String
            Estado, Object CodActoAdministrativo, Object ActoAdministrativoFecha, Object ActoAdministrativoNumero, Object FechaFinal, Object FechaRetorno, Object DiasHabiles, Object Observacion)
        {

            Motor.Seguridad.Permiso("VacacionesColectivas", "U");

            // dcUpd can be bound before the pre-read because the pre-read runs on dcSel, a
            // separate command, and leaves these values as they are.
            Motor.ValorParam(dcUpd, "CodVacacionesColectivas", CodVacacionesColectivas);
            Motor.ValorParam(dcUpd, "VacacionesColectivas", VacacionesColectivas);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcUpd, "DIASCALENDARIO", Dias);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcUpd, "FECHAFINAL", FechaFinal);
            Motor.ValorParam(dcUpd, "FECHARETORNO", FechaRetorno);
            Motor.ValorParam(dcUpd, "DIASHABILES", DiasHabiles);
            Motor.ValorParam(dcUpd, "OBSERVACION", Observacion);

            Seleccionar(CodVacacionesColectivas, true); // Trae la consulta antes de actualizar para la auditoria
            string cadena1 = Motor.Auditoria.SerializarJson(TablaVacacionesColectivas);

            // Run between the two snapshots so the trail entry can carry the new JSON (cadena2)
            // and then the old (cadena1), in that argument order.
            Motor.EjecutarNoQuery(dcUpd);

            Seleccionar(CodVacacionesColectivas, true); // Trae la consulta despues de actualizar para la auditoria

            string cadena2 = Motor.Auditoria.SerializarJson(TablaVacacionesColectivas);
            Motor.Auditoria.Pista("CL", "VacacionesColectivas", "U", cadena2, cadena1);

        }

        /// <summary>
        /// Deletes only the header row; detail rows are removed by BorrarDet or the BorrarLista
        /// overloads, not here.
        /// </summary>
        public void Borrar(decimal CodVacacionesColectivas)
        {

            Motor.Seguridad.Permiso("VacacionesColectivas", "D");

            // dcDel can be bound before the pre-read because the pre-read runs on dcSel.
            Motor.ValorParam(dcDel, "CodVacacionesColectivas", CodVacacionesColectivas);

            Seleccionar(CodVacacionesColectivas, true); // Trae la consulta antes de eliminar para la auditoria
            string cadena = Motor.Auditoria.SerializarJson(TablaVacacionesColectivas);

            // The snapshot above is taken first because after the delete Seleccionar would find no
            // row; the audit entry carries only that old state.
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "VacacionesColectivas", "D", cadena);
        }

        /// <summary>
        /// Deletes every detail row of the header through dcDelDet, with no permission call and no
        /// audit entry, unlike the header methods above.
        /// </summary>
        public void BorrarDet(decimal CodVacacionesColectivas)
        {
            Motor.ValorParam(dcDelDet, "CodVacacionesColectivas", CodVacacionesColectivas);

            Motor.EjecutarNoQuery(dcDelDet);
        }

        /// <summary>
        /// DataTableCollection's string indexer returns null for an unknown name, so a table
        /// renamed in VacacionesColectivasDs makes the matching property return null rather than
        /// throw.
        /// </summary>
        public DataTable TablaVacacionesColectivas => dsVacacionesColectivas.Tables["VacacionesColectivas"];

        public DataTable TablaVacacionesColectivasDet => dsVacacionesColectivas.Tables["VacacionesColectivasDet"];

        public DataTable TablaEmpleadosFiltrados => dsVacacionesColectivas.Tables["EmpleadosFiltrados"];

        public DataTable TablaEmpleadosAProcesar => dsVacacionesColectivas.Tables["EmpleadosAProcesar"];

        /// <summary>
        /// Returns one detail row, chosen by header and vinculacion, as a new DataTable instead of
        /// filling the DataSet. Under SqlClient with an active transaction it returns an empty
        /// DataTable, and the callers below then serialize an empty table as their before or after
        /// state.
        /// </summary>
        public DataTable Seleccionar(decimal CodVacacionesColectivas, decimal NumVinculacion)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient | (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                IDbCommand dcSeleccionar;

                using (dcSeleccionar = Motor.CrearCommand(cnBD))
                {
                    // The three-argument CrearParam takes the value directly, so these one-off
                    // commands need no separate ValorParam call.
                    dcSeleccionar.CommandText =
                        "SELECT VCD.CODVACACIONESCOLECTIVAS, VCD.NUMVINCULACION, VCD.PROCESOTOMADAS, VCD.MENSAJEERROR " +
                        "FROM VACACIONESCOLECTIVASDET_TCL VCD " +
                        "WHERE VCD.CODVACACIONESCOLECTIVAS=" +
                        Motor.CrearParam(dcSeleccionar, "CODVACACIONESCOLECTIVAS", CodVacacionesColectivas) +
                        " AND VCD.NUMVINCULACION=" + Motor.CrearParam(dcSeleccionar, "NUMVINCULACION", NumVinculacion);
                    return Motor.CargarDatos(dcSeleccionar);
                }
            }
            return new DataTable();
        }

        /// <summary>
        /// Adds one vinculacion to a header's detail, writing only the two key columns;
        /// ProcesoTomadas and MensajeError are left out of the insert, and a row with both null is
        /// what the pending filters and deletes below look for.
        /// </summary>
        public void InsertarLista(decimal CodVacacionesColectivas, decimal NumVinculacion)
        {
            IDbCommand dcInsertarLista;
            using (dcInsertarLista = Motor.CrearCommand(cnBD))
            {
                dcInsertarLista.CommandText = "INSERT INTO VacacionesColectivasDet_TCL(CodVacacionesColectivas, NumVinculacion) VALUES(" + Motor.CrearParam(dcInsertarLista, "CodVacacionesColectivas", CodVacacionesColectivas) + "," + Motor.CrearParam(dcInsertarLista, "NumVinculacion", NumVinculacion) + ")";

                Motor.EjecutarNoQuery(dcInsertarLista);
                // Reads the new row back through Seleccionar(code, vinculacion) and records it
                // against NumVinculacion, so the trail entry is tied to the employee link as well
                // as to the module.
                string cadena = Motor.Auditoria.SerializarJson(Seleccionar(CodVacacionesColectivas, NumVinculacion));
                Motor.Auditoria.Pista(NumVinculacion, "CL", "VACACIONESCOLECTIVAS", "S", cadena);
            }
        }

        /// <summary>
        /// Removes one vinculacion from a header whatever its processing state; the row is
        /// serialized before the delete and passed as the old state, with an empty string as the
        /// new one.
        /// </summary>
        public void BorrarLista(decimal CodVacacionesColectivas, decimal NumVinculacion)
        {
            IDbCommand dcBorrarLista;
            using (dcBorrarLista = Motor.CrearCommand(cnBD))
            {
                dcBorrarLista.CommandText = "DELETE FROM VacacionesColectivasDet_TCL WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcBorrarLista, "CodVacacionesColectivas", CodVacacionesColectivas) + " AND NumVinculacion = " + Motor.CrearParam(dcBorrarLista, "NumVinculacion", NumVinculacion);
                // Taken before EjecutarNoQuery, since afterwards Seleccionar would return no row
                // for this pair.
                string cadena = Motor.Auditoria.SerializarJson(Seleccionar(CodVacacionesColectivas, NumVinculacion));

                Motor.EjecutarNoQuery(dcBorrarLista);
                Motor.Auditoria.Pista(NumVinculacion, "CL", "VACACIONESCOLECTIVAS", "D", "", cadena);
            }
        }

        /// <summary>
        /// Deletes only the pending detail rows of a header and reports whether there were any;
        /// processed and errored rows stay. Example: five rows, two with ProcesoTomadas set and one
        /// with MensajeError set, count 2, so both pending rows are deleted and it returns true;
        /// with no pending rows nothing is deleted and it returns false.
        /// </summary>
        public bool BorrarLista(decimal CodVacacionesColectivas)
        {
            decimal nroIniciado;
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                nroIniciado = 0;
                dcConsulta.CommandText = "Select count(*) From VacacionesColectivasDet_TCL Where ProcesoTomadas IS NULL AND MensajeError IS NULL AND CodVacacionesColectivas=" + Motor.CrearParam(dcConsulta, "CodVacacionesColectivas", CodVacacionesColectivas);
                // Convert.ToDecimal turns whatever numeric type the provider returns for count(*)
                // into decimal, with 0 handed to LeerEscalar as its fallback.
                nroIniciado = Convert.ToDecimal(Motor.LeerEscalar(dcConsulta, 0));
                if (nroIniciado > 0)
                {
                    using (IDbCommand dcBorrar = Motor.CrearCommand(cnBD))
                    {

                        dcBorrar.CommandText = "DELETE FROM VacacionesColectivasDet_TCL WHERE ProcesoTomadas IS NULL AND MensajeError IS NULL AND CodVacacionesColectivas = " + Motor.CrearParam(dcBorrar, "CodVacacionesColectivas", CodVacacionesColectivas);
                        Motor.EjecutarNoQuery(dcBorrar);

                        // The audit text is the DELETE statement itself, so it shows parameter
                        // placeholders rather than the header code.
                        Motor.Auditoria.Pista("CL", "VACACIONESCOLECTIVAS", "D", "Compensacion y Laboral / Novedades / Vacaciones / Vacaciones Colectivas: " + dcBorrar.CommandText);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True when the header has at least one pending detail row whose header row exists, since
        /// the inner join drops detail rows without a header. DISTINCT collapses any number of
        /// matches into one 'true', and Boolean.Parse, which ignores case and surrounding spaces,
        /// accepts that text or the "false" fallback.
        /// </summary>
        public bool ValidarEmpleadosIniciados(decimal CodVacacionesColectivas)
        {
            using (IDbCommand dcValidar = Motor.CrearCommand(cnBD))
            {
                dcValidar.CommandText = @"SELECT  DISTINCT('true')  
                                        FROM   vacacionescolectivasdet_tcl VCD    
                                        inner join vacacionescolectivas_tcl VC on vc.codvacacionescolectivas=vcd.codvacacionescolectivas
                                        WHERE  
                                        vcd.codvacacionescolectivas= " + Motor.CrearParam(dcValidar, "CodVacacionesColectivas", CodVacacionesColectivas) + @"
                                        and vcd.procesotomadas is null
                                        and vcd.mensajeerror is null";
                return (Boolean.Parse(Motor.LeerEscalar(dcValidar, "false").ToString()));
            }
        }

        /// <summary>
        /// Same outcome rule as BorrarLista(decimal): counts pending rows through the header join
        /// and, when there are any, deletes them and returns true; false means nothing was pending
        /// and no delete ran.
        /// </summary>
        public bool BorrarEmpleadosIniciado(decimal CodVacacionesColectivas)
        {
            decimal nroIniciado;
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                nroIniciado = 0;

                dcConsulta.CommandText = @"SELECT  count(vcd.numvinculacion)  
                                        FROM   vacacionescolectivasdet_tcl VCD    
                                        inner join vacacionescolectivas_tcl VC on vc.codvacacionescolectivas=vcd.codvacacionescolectivas
                                        WHERE  
                                        vcd.codvacacionescolectivas= " + Motor.CrearParam(dcConsulta, "CodVacacionesColectivas", CodVacacionesColectivas) + @"
                                        and vcd.procesotomadas is null
                                        and vcd.mensajeerror is null";
                nroIniciado = Convert.ToDecimal(Motor.LeerEscalar(dcConsulta, 0));
                if (nroIniciado > 0)
                {
                    using (IDbCommand dcBorrar = Motor.CrearCommand(cnBD))
                    {

                        // The outer WHERE and the subquery both compare against the header code,
                        // but only the first placeholder comes from CrearParam; the subquery names
                        // the same parameter through NombreParam, so dcBorrar carries one
                        // parameter value for both.
                        dcBorrar.CommandText = @"delete FROM VacacionesColectivasDet_TCL
                                                WHERE
                                                codvacacionescolectivas = " + Motor.CrearParam(dcBorrar, "CodVacacionesColectivas", CodVacacionesColectivas) + @"
                                                and numvinculacion in (
                                                SELECT vcd.numvinculacion
                                                FROM   vacacionescolectivasdet_tcl VCD
                                                inner join vacacionescolectivas_tcl VC on vc.codvacacionescolectivas = vcd.codvacacionescolectivas
                                                WHERE
                                                vcd.codvacacionescolectivas = " + Motor.NombreParam("CodVacacionesColectivas") + @"
                                                and vcd.procesotomadas is null
                                                and vcd.mensajeerror is null)";
                        Motor.EjecutarNoQuery(dcBorrar);

                        Motor.Auditoria.Pista("CL", "VACACIONESCOLECTIVAS", "D", "Compensacion y Laboral / Novedades / Vacaciones / Vacaciones Colectivas: " + dcBorrar.CommandText);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Builds only a chain of AND conditions, each added when its argument is not an empty
        /// string, so the text begins with " AND". Codes and Estado are bound as parameters, while
        /// each date is parsed by Fecha.ParseFecha and written into the SQL by Motor.Sql.Fecha.
        /// Example: FechaIni and Estado set and the rest empty gives " AND FECHAINI &gt;=
        /// &lt;date&gt; AND ESTADO = &lt;placeholder&gt;".
        /// </summary>
        public IDbCommand CargarFiltro(String CodVacacionesColectivas, String FechaIni, String FechaFin, String FechaLiquidacion, String Estado)
        {
            using (IDbCommand dcCargarFiltro = Motor.CrearCommand(cnBD))
            {
                if (CodVacacionesColectivas != "")
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND CODVACACIONESCOLECTIVAS = " + Motor.CrearParam(dcCargarFiltro, "CODVACACIONESCOLECTIVAS", CodVacacionesColectivas);
                if (FechaIni != "")
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND FECHAINI >= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni).ToShortDateString());
                if (FechaFin != "")
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND FECHAFINAL <= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin).ToShortDateString());
                if (FechaLiquidacion != "")
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND FECHALIQUIDACION = " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaLiquidacion).ToShortDateString());
                if (Estado != "")
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND ESTADO = " + Motor.CrearParam(dcCargarFiltro, "ESTADO", Estado);

                return dcCargarFiltro;
            }
        }

        /// <summary>
        /// Reads the VacacionesColectivasDet_VICL view with NumVinculacion always first, followed
        /// by the caller's Campos text. Campos and Orden go into the SQL as text, while the header
        /// and employee codes are parameters; CodEmpleado or Estado equal to DBNull.Value adds no
        /// filter.
        /// </summary>
        public IDbCommand CargarFiltroDetalle(string Campos, String Orden, decimal CodVacacionesColectivas, object CodEmpleado, object Estado)
        {
            using (IDbCommand dcCargarFiltro = Motor.CrearCommand(cnBD))
            {
                dcCargarFiltro.CommandText = "SELECT NumVinculacion," + Campos + " From VacacionesColectivasDet_VICL WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcCargarFiltro, "CodVacacionesColectivas", CodVacacionesColectivas);
                // CodEmpleado goes through ToString and Decimal.Parse, so it must hold numeric
                // text; anything else throws FormatException.
                if (CodEmpleado != DBNull.Value)
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND CodEmpleado = " + Motor.CrearParam(dcCargarFiltro, "CodEmpleado", Decimal.Parse(CodEmpleado.ToString()));
                if (Estado != DBNull.Value)
                {
                    // "I" means pending (both columns null), "P" processed (ProcesoTomadas set),
                    // "E" errored (MensajeError set); any other letter adds nothing. Example:
                    // CodEmpleado 57, Estado "E" and an empty Orden give "... AND CodEmpleado =
                    // <placeholder> AND MensajeError IS NOT null" with no ORDER BY.
                    if (Estado.ToString() == "I")
                        dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND ProcesoTomadas IS null AND MensajeError IS null";
                    if (Estado.ToString() == "P")
                        dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND ProcesoTomadas IS NOT null";
                    if (Estado.ToString() == "E")
                        dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND MensajeError IS NOT null";
                }
                if (Orden != "")
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " ORDER BY " + Orden;

                return dcCargarFiltro;
            }
        }

        /// <summary>
        /// Builds WHERE fragments only, with no SELECT: CODVINCULACIONESTADO = 1 is always added,
        /// and the header code only when it is above zero, so 0 or a negative code keeps every
        /// header in scope. The Estado letters mean the same as in the five-argument overload.
        /// </summary>
        public IDbCommand CargarFiltroDetalle(decimal CodVacacionesColectivas, object CodEmpleado, object Estado)
        {
            using (IDbCommand dcCargarFiltro = Motor.CrearCommand(cnBD))
            {
                dcCargarFiltro.CommandText += " AND CODVINCULACIONESTADO = 1";
                if (CodVacacionesColectivas > 0)
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND CODVACACIONESCOLECTIVAS = " + Motor.CrearParam(dcCargarFiltro, "CODVACACIONESCOLECTIVAS", CodVacacionesColectivas);
                if (CodEmpleado != DBNull.Value)
                    dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND CodEmpleado = " + Motor.CrearParam(dcCargarFiltro, "CodEmpleado", Decimal.Parse(CodEmpleado.ToString()));
                if (Estado != DBNull.Value)
                {
                    if (Estado.ToString() == "I")
                        dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND ProcesoTomadas IS null AND MensajeError IS null";
                    if (Estado.ToString() == "P")
                        dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND ProcesoTomadas IS NOT null";
                    if (Estado.ToString() == "E")
                        dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND MensajeError IS NOT null";
                }

                return dcCargarFiltro;
            }
        }

        /// <summary>
        /// Returns the header's description text as a string, with "" handed to LeerEscalar as its
        /// fallback.
        /// </summary>
        public String VacacionesColectivas(decimal CodVacacionesColectivas)
        {
            using (IDbCommand dcNombre = Motor.CrearCommand(cnBD))
            {
                dcNombre.CommandText = " SELECT VacacionesColectivas FROM VacacionesColectivas_TCL WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcNombre, "CodVacacionesColectivas", CodVacacionesColectivas);

                return Motor.LeerEscalar(dcNombre, "").ToString();
            }
        }

        /// <summary>
        /// Runs only a SELECT and deletes nothing: true when a detail row under an existing header
        /// links NumVinculacion to that ProcesoTomadas. The capitalized 'True' literal parses
        /// because Boolean.Parse ignores case.
        /// </summary>
        public bool Borrar(decimal NumVinculacion, decimal ProcesoTomadas)
        {
            IDbCommand dcValidarBorrar;

            using (dcValidarBorrar = Motor.CrearCommand(cnBD))
            {
                dcValidarBorrar.CommandText =
                    "select " +
                    "'True' " +
                    "from vacacionescolectivasdet_tcl vcd " +
                    "inner join vacacionescolectivas_tcl vc on vc.codvacacionescolectivas=vcd.codvacacionescolectivas " +
                    "where  " +
                    "vcd.NumVinculacion = " + Motor.CrearParam(dcValidarBorrar, "NumVinculacion", NumVinculacion) + @"
                    and vcd.procesotomadas=" +
                    Motor.CrearParam(dcValidarBorrar, "procesotomadas", ProcesoTomadas);
                return Boolean.Parse(Motor.LeerEscalar(dcValidarBorrar, "false").ToString());
            }
        }

        /// <summary>
        /// Reads the header's Estado code; 'I' and 'P' are the values that
        /// VacacionesColectivasEnIniciado and VacacionesColectivasEnProceso match.
        /// </summary>
        public String Estado(decimal CodVacacionesColectivas)
        {
            using (IDbCommand dcEstado = Motor.CrearCommand(cnBD))
            {
                dcEstado.CommandText = " SELECT Estado FROM VacacionesColectivas_TCL WHERE CodVacacionesColectivas = " +
                                       Motor.CrearParam(dcEstado, "CodVacacionesColectivas", CodVacacionesColectivas);

                return Motor.LeerEscalar(dcEstado, "").ToString();
            }
        }

        /// <summary>
        /// True when the vinculacion appears in the detail of any existing header, whatever that
        /// header's state or the row's processing result.
        /// </summary>
        public Boolean ValidarEmpleadoVacacionesColectiva(decimal NumVinculacion)
        {
            using (IDbCommand dcValidar = Motor.CrearCommand(cnBD))
            {
                dcValidar.CommandText = @"SELECT  'true' 
                                        FROM   vacacionescolectivasdet_tcl VCD    
                                        inner join vacacionescolectivas_tcl VC on vc.codvacacionescolectivas=vcd.codvacacionescolectivas
                                        WHERE   vcd.NumVinculacion = " + Motor.CrearParam(dcValidar, "NumVinculacion", NumVinculacion);

                return Boolean.Parse(Motor.LeerEscalar(dcValidar, "false").ToString());
            }
        }

        /// <summary>
        /// Joins taken-vacation detail to entitlement rows on both NumVinculacion and Periodo, so
        /// it is true only when the entitlement row for the period of that process's taken row has
        /// the given Estado.
        /// </summary>
        public Boolean ExistenVacacionesDerechoXEstado(decimal NumVinculacion, decimal ProcesoTomadas, String Estado)
        {
            using (IDbCommand dcExisten = Motor.CrearCommand(cnBD))
            {
                dcExisten.CommandText = "SELECT 'true' FROM VacacionesTomadasDet_TCL vt, VacacionesDerecho_TCL vd WHERE vd.NumVinculacion = vt.NumVinculacion AND vd.Periodo = vt.Periodo AND vt.NumVinculacion = " + Motor.CrearParam(dcExisten, "NumVinculacion", NumVinculacion) + " AND vt.Proceso = " + Motor.CrearParam(dcExisten, "ProcesoTomadas", ProcesoTomadas) + " AND vd.Estado = " + Motor.CrearParam(dcExisten, "Estado", Estado);

                return Boolean.Parse(Motor.LeerEscalar(dcExisten, "false").ToString());
            }
        }

        /// <summary>
        /// Checks whether the vinculacion is already in another header whose Estado is 'I'; the
        /// header passed in is excluded so it does not count against itself. Example: vinculacion
        /// 500 in headers 10 and 12, both 'I': called with 10 it returns true because of 12, and if
        /// 500 is only in header 10 it returns false.
        /// </summary>
        public Boolean VacacionesColectivasEnIniciado(decimal NumVinculacion, decimal CodVacacionesColectivas)
        {
            using (IDbCommand dcExisten = Motor.CrearCommand(cnBD))
            {
                dcExisten.CommandText = @"SELECT
                                         'true'
                                       FROM
                                           vacacionescolectivasdet_tcl VCD
                                           inner join vacacionescolectivas_tcl VC on vc.codvacacionescolectivas=vcd.codvacacionescolectivas
                                        WHERE
                                          vc.estado='I'
                                          AND vc.codvacacionescolectivas <>" + CodVacacionesColectivas + @"
                                          AND vcd.NumVinculacion = " + Motor.CrearParam(dcExisten, "NumVinculacion", NumVinculacion);
                return Boolean.Parse(Motor.LeerEscalar(dcExisten, "false").ToString());
            }
        }

        /// <summary>
        /// Same shape as the check above, matching other headers whose Estado is 'P' instead of
        /// 'I'.
        /// </summary>
        public Boolean VacacionesColectivasEnProceso(decimal NumVinculacion, decimal CodVacacionesColectivas)
        {
            using (IDbCommand dcExisten = Motor.CrearCommand(cnBD))
            {
                dcExisten.CommandText = @"SELECT
                                         'true'
                                       FROM
                                           vacacionescolectivasdet_tcl VCD
                                           inner join vacacionescolectivas_tcl VC on vc.codvacacionescolectivas=vcd.codvacacionescolectivas
                                        WHERE
                                          vc.estado='P'
                                         AND vc.codvacacionescolectivas <>" + CodVacacionesColectivas + @"
                                          AND vcd.NumVinculacion = " + Motor.CrearParam(dcExisten, "NumVinculacion", NumVinculacion);
                return Boolean.Parse(Motor.LeerEscalar(dcExisten, "false").ToString());
            }
        }

        /// <summary>
        /// Finds the entitlement period tied to the given process, limited to entitlement rows with
        /// no CodNomina and no FechaFin. The value is parsed from text, with 0 handed to
        /// LeerEscalar as the fallback.
        /// </summary>
        public decimal PeriodoDerechoXProcesoTomadas(decimal NumVinculacion, decimal ProcesoTomadas)
        {
            using (IDbCommand dcPeriodo = Motor.CrearCommand(cnBD))
            {
                dcPeriodo.CommandText = "SELECT vd.Periodo FROM VacacionesTomadasDet_TCL vt, VacacionesDerecho_TCL vd WHERE vd.NumVinculacion = vt.NumVinculacion AND vd.Periodo = vt.Periodo AND vd.CodNomina IS NULL AND vd.FechaFin IS NULL AND vt.NumVinculacion = " + Motor.CrearParam(dcPeriodo, "NumVinculacion", NumVinculacion) + " AND vt.Proceso = " + Motor.CrearParam(dcPeriodo, "ProcesoTomadas", ProcesoTomadas);

                return decimal.Parse(Motor.LeerEscalar(dcPeriodo, 0).ToString());
            }
        }

        /// <summary>
        /// Deletes exactly one entitlement row, keyed by vinculacion and period, with no permission
        /// call and no audit entry.
        /// </summary>
        public void BorrarVacacionesDerecho(decimal NumVinculacion, decimal Periodo)
        {
            using (IDbCommand dcValidar = Motor.CrearCommand(cnBD))
            {
                dcValidar.CommandText = "DELETE FROM VacacionesDerecho_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcValidar, "NumVinculacion", NumVinculacion) + " AND Periodo = " + Motor.CrearParam(dcValidar, "Periodo", Periodo);

                Motor.EjecutarNoQuery(dcValidar);
            }
        }

        /// <summary>
        /// Changes only the header's Estado and audits the UPDATE text, which holds placeholders
        /// rather than the new value or the code.
        /// </summary>
        public void ActualizarEstado(decimal CodVacacionesColectivas, String Estado)
        {
            using (IDbCommand dcActualizar = Motor.CrearCommand(cnBD))
            {
                dcActualizar.CommandText = "UPDATE VacacionesColectivas_TCL SET Estado = " + Motor.CrearParam(dcActualizar, "Estado", Estado) + " WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcActualizar, "CodVacacionesColectivas", CodVacacionesColectivas);


                Motor.EjecutarNoQuery(dcActualizar);
                Motor.Auditoria.Pista("CL", "VACACIONESCOLECTIVAS", "U", "Compensacion y Laboral / Novedades / Vacaciones / Vacaciones Colectivas: " + dcActualizar.CommandText);
            }
        }

        /// <summary>
        /// Sets one detail row's MensajeError; a non-null message takes the row out of the pending
        /// set and into the "E" filter. The row is serialized before and after the update, and
        /// Pista receives the after state first and the before state second, as in Actualizar.
        /// </summary>
        public void ActualizarMensajeError(decimal CodVacacionesColectivas, decimal NumVinculacion, Object MensajeError)
        {
            using (IDbCommand dcActualizar = Motor.CrearCommand(cnBD))
            {
                dcActualizar.CommandText = "UPDATE VacacionesColectivasDet_TCL SET MensajeError = " + Motor.CrearParam(dcActualizar, "MensajeError", MensajeError) + " WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcActualizar, "CodVacacionesColectivas", CodVacacionesColectivas) + " AND NumVinculacion = " + Motor.CrearParam(dcActualizar, "NumVinculacion", NumVinculacion);

                string cadena1 = Motor.Auditoria.SerializarJson(Seleccionar(CodVacacionesColectivas, NumVinculacion));

                Motor.EjecutarNoQuery(dcActualizar);

                string cadena2 = Motor.Auditoria.SerializarJson(Seleccionar(CodVacacionesColectivas, NumVinculacion));

                Motor.Auditoria.Pista(NumVinculacion, "CL", "VACACIONESCOLECTIVAS", "D", cadena2, cadena1);
            }
        }

        /// <summary>
        /// Records the process on one detail row; once ProcesoTomadas is not null the row drops out
        /// of CargarParaProcesar and the pending counts and matches the "P" filter. The audit
        /// follows the same before and after pattern as ActualizarMensajeError.
        /// </summary>
        public void ActualizarProcesoTomadas(decimal CodVacacionesColectivas, decimal NumVinculacion, Object ProcesoTomadas)
        {
            using (IDbCommand dcActualizar = Motor.CrearCommand(cnBD))
            {
                dcActualizar.CommandText = "UPDATE VacacionesColectivasDet_TCL SET ProcesoTomadas = " + Motor.CrearParam(dcActualizar, "ProcesoTomadas", ProcesoTomadas) + " WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcActualizar, "CodVacacionesColectivas", CodVacacionesColectivas) + " AND NumVinculacion = " + Motor.CrearParam(dcActualizar, "NumVinculacion", NumVinculacion);

                string cadena1 = Motor.Auditoria.SerializarJson(Seleccionar(CodVacacionesColectivas, NumVinculacion));

                Motor.EjecutarNoQuery(dcActualizar);

                string cadena2 = Motor.Auditoria.SerializarJson(Seleccionar(CodVacacionesColectivas, NumVinculacion));

                Motor.Auditoria.Pista(NumVinculacion, "CL", "VACACIONESCOLECTIVAS", "D", cadena2, cadena1);
            }
        }

        /// <summary>
        /// Loads into TablaVacacionesColectivasDet the header's detail rows already touched by
        /// processing, whether processed or errored; pending rows are left out.
        /// </summary>
        public void CargarReversar(decimal CodVacacionesColectivas)
        {
            using (IDbCommand dcCargar = Motor.CrearCommand(cnBD))
            {
                dcCargar.CommandText =
                    "SELECT CodVacacionesColectivas, NumVinculacion, ProcesoTomadas, MensajeError FROM VacacionesColectivasDet_TCL WHERE (ProcesoTomadas IS NOT null OR MensajeError IS NOT null) AND CodVacacionesColectivas = " +
                    Motor.CrearParam(dcCargar, "CodVacacionesColectivas", CodVacacionesColectivas);
                Motor.CargarDatos(TablaVacacionesColectivasDet, dcCargar, false);
            }

        }

        /// <summary>
        /// Fills TablaEmpleadosFiltrados with candidate vinculaciones for a header:
        /// CodVinculacionEstado 1, a TipoReg 2 detail row, an esquema in configuration value 141,
        /// and not yet in this header's detail. Opcion picks one extra filter, and any value not
        /// listed in the switch adds nothing.
        /// </summary>
        public void EmpleadosFiltrados(decimal CodVacacionesColectivas, String Opcion, String Lista)
        {
            using (IDbCommand dcEmpleados = Motor.CrearCommand(cnBD))
            {
                // The configuration text goes verbatim inside IN (...), so it must already be a
                // comma-separated list of SQL values; its fallback is "1".
                String Esquemas = Motor.LeerConfiguracion(141, "1").ToString();

                dcEmpleados.CommandText =
                    "SELECT v.NumVinculacion " +
                    "FROM Vinculacion_VIPP v, VinculacionDet_TPP vd " +
                    "WHERE vd.NumVinculacion = v.NumVinculacion " +
                    "AND v.CodVinculacionEstado = 1 " +
                    "AND vd.TipoReg = 2 " +
                    "AND NOT EXISTS ( " +
                    "  SELECT 'X' FROM VacacionesColectivasDet_TCL vc " +
                    "  WHERE  vc.NumVinculacion = v.NumVinculacion " +
                    "  AND vc.CodVacacionesColectivas = " + Motor.CrearParam(dcEmpleados, "CodVacacionesColectivas", CodVacacionesColectivas) + " ) " +
                    "AND vd.CodEsquema IN (" + Esquemas + ") ";

                switch (Opcion)
                {
                    case "Empleado": //Empleado
                        // Each Lista item becomes its own parameter through ListaParametros. With
                        // Opcion "Esquema" both esquema IN lists apply, so the result is their
                        // overlap: configuration "1,2" and Lista "2,3" leave only esquema 2.
                        dcEmpleados.CommandText = dcEmpleados.CommandText + " AND v.CodEmpleado IN (" + ListaParametros(dcEmpleados, "Lista", Lista) + ")";
                        break;
                    case "Esquema": //Esquema
                        dcEmpleados.CommandText = dcEmpleados.CommandText + " AND vd.CodEsquema IN (" + ListaParametros(dcEmpleados, "Lista", Lista) + ")";
                        break;
                    case "CentroCosto": //CentroCosto
                        dcEmpleados.CommandText = dcEmpleados.CommandText + " AND vd.CodCentroCosto IN (" + ListaParametros(dcEmpleados, "Lista", Lista) + ")";
                        break;
                    case "Cargo": //CargoEmpresa
                        dcEmpleados.CommandText = dcEmpleados.CommandText + " AND vd.CodCargoEmpresa IN (" + ListaParametros(dcEmpleados, "Lista", Lista) + ")";
                        break;
                    case "Sucursal": //Sucursal
                        dcEmpleados.CommandText = dcEmpleados.CommandText + " AND vd.CodSucursal IN (" + ListaParametros(dcEmpleados, "Lista", Lista) + ")";
                        break;
                    // Takes the cost-centre list from VALORGRUPO_TCL group 'VACOLC' instead of
                    // Lista. A row with a CodCentroCostoEncargo is matched on that code only;
                    // otherwise CODCENTROCOSTO is used. Example: regular centre 7 with encargo 9
                    // does not match a group holding 7, but matches one holding 9.
                    case "CentroCostoP": //CentroCostoProceso
                        // A group element counts only when both vc1.fechaini and
                        // SiNulo(vc1.fechafinal, Now) lie between vg1.fechaini and
                        // SiNulo(vg1.fechafin, vc1.fechafinal). replace strips spaces from the
                        // stored element before comparing it with the code, and NombreParam reuses
                        // the header-code parameter created for the NOT EXISTS above.
                        dcEmpleados.CommandText = dcEmpleados.CommandText + @" AND ((VD.CODCENTROCOSTO IN 
                        ((SELECT
                        replace(vg1.elemento,' ','') as elemento
                        FROM
                        VALORGRUPO_TCL VG1,VACACIONESCOLECTIVAS_TCL VC1
                        WHERE
                        VC1.CODVACACIONESCOLECTIVAS = " + Motor.NombreParam("CodVacacionesColectivas") + @"
                        AND VG1.GRUPO = 'VACOLC'
                        AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + @" BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @")) AND VD.CodCentroCostoEncargo IS NULL) OR (VD.CodCentroCostoEncargo 
                        IN ((SELECT
                        replace(vg1.elemento,' ','') as elemento
                        FROM
                        VALORGRUPO_TCL VG1,VACACIONESCOLECTIVAS_TCL VC1
                        WHERE
                        VC1.CODVACACIONESCOLECTIVAS = " + Motor.NombreParam("CodVacacionesColectivas") + @"
                        AND VG1.GRUPO = 'VACOLC'
                        AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + @" BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"))))";
                        break;
                    // Same pattern with group 'VACOLD', matching CODDEPENDENCIA, or
                    // CodDependenciaEncargo when that column is set.
                    case "Dependencia": //Dependencia
                        dcEmpleados.CommandText = dcEmpleados.CommandText + @" AND ((VD.CODDEPENDENCIA IN 
                        ((SELECT
                        replace(vg1.elemento,' ','') as elemento
                        FROM
                        VALORGRUPO_TCL VG1, VACACIONESCOLECTIVAS_TCL VC1
                        WHERE
                        VC1.CODVACACIONESCOLECTIVAS = " + Motor.NombreParam("CodVacacionesColectivas") + @"
                        AND VG1.GRUPO = 'VACOLD'
                        AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + @" BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @")) AND VD.CodDependenciaEncargo IS NULL) OR (VD.CodDependenciaEncargo 
                        IN ((SELECT
                        replace(vg1.elemento,' ','') as elemento
                        FROM
                        VALORGRUPO_TCL VG1, VACACIONESCOLECTIVAS_TCL VC1
                        WHERE
                        VC1.CODVACACIONESCOLECTIVAS = " + Motor.NombreParam("CodVacacionesColectivas") + @"
                        AND VG1.GRUPO = 'VACOLD'
                        AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + @" BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"))))";
                        break;
                    default:
                        dcEmpleados.CommandText = dcEmpleados.CommandText + "";
                        break;
                }

                if (Motor.LeerConfiguracion(6261, "N") == "S") //excluir cargos 
                {
                    // Configuration 6262 is placed verbatim inside NOT IN (...); its fallback here
                    // is the quoted text '0'.
                    String CargosXCodigo = Motor.LeerConfiguracion(6262, "'0'").ToString();
                    dcEmpleados.CommandText = dcEmpleados.CommandText + " AND VD.CODCARGOEMPRESA NOT IN (" + CargosXCodigo + ")";
                }

                // Collapses a vinculacion with several TipoReg 2 detail rows into a single result
                // row.
                dcEmpleados.CommandText += " GROUP BY v.NumVinculacion";

                Motor.CargarDatos(TablaEmpleadosFiltrados, dcEmpleados, false);
            }
        }

        /// <summary>
        /// Turns a comma-separated list into one parameter per item, named nombre plus its index,
        /// and returns their placeholders joined by commas for an IN list. Items are trimmed of
        /// spaces and then of single quotes, so "'10', 20" yields Lista0 = "10" and Lista1 = "20".
        /// A null or empty list still yields one parameter holding an empty string, so the IN list
        /// is never empty.
        /// </summary>
        private string ListaParametros(IDbCommand dc, string nombre, string lista)
        {
            string[] elementos = (lista ?? "").Split(',');
            string[] marcas = new string[elementos.Length];
            for (int i = 0; i < elementos.Length; i++)
                marcas[i] = Motor.CrearParam(dc, nombre + i, elementos[i].Trim().Trim('\''));
            return String.Join(",", marcas);
        }

        /// <summary>
        /// Fills TablaEmpleadosAProcesar with each unprocessed detail row of the header and that
        /// header's dates, day counts and act data. Only rows with ProcesoTomadas null are read, so
        /// Estado has no "P" branch here: "I" narrows to rows without MensajeError and "E" to rows
        /// with one.
        /// </summary>
        public void CargarParaProcesar(decimal CodVacacionesColectivas, object CodEmpleado, object Estado)
        {
            using (IDbCommand dcCargarFiltro = Motor.CrearCommand(cnBD))
            {
                dcCargarFiltro.CommandText = "SELECT" +
                                 " vcd.NumVinculacion," +
                                 " vc.FechaIni," +
                                 " vc.FechaFinal," +
                                 " vc.FechaLiquidacion," +
                                 " vc.DIASCALENDARIO," +
                                 " vc.DiasHabiles," +
                                 " vc.FechaRetorno," +
                                 " vc.CodActoAdministrativo," +
                                 " vc.ActoAdministrativoFecha," +
                                 " vc.ActoAdministrativoNumero," +
                                 " vcd.codvacacionescolectivas" +
                                 " FROM" +
                                 " VacacionesColectivasDet_TCL vcd" +
                                 " Inner Join VacacionesColectivas_TCL vc on vcd.CodVacacionesColectivas = vc.CodVacacionesColectivas" +
                                 " Inner Join Vinculacion_TPP v on v.NumVinculacion = vcd.NumVinculacion" +
                                 " WHERE" +
                                 " vcd.ProcesoTomadas IS null" +
                                 " AND vc.CodVacacionesColectivas = " + Motor.CrearParam(dcCargarFiltro, "CodVacacionesColectivas", CodVacacionesColectivas);
                // A CodEmpleado of DBNull.Value, or one whose text is "0", means every employee;
                // any other value must parse as a decimal.
                if (CodEmpleado != DBNull.Value)
                    if (CodEmpleado.ToString() != "0")
                        dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND v.CodEmpleado = " + Motor.CrearParam(dcCargarFiltro, "CodEmpleado", Decimal.Parse(CodEmpleado.ToString()));
                if (Estado != DBNull.Value)
                {
                    if (Estado.ToString() == "I")
                        dcCargarFiltro.CommandText += " AND vcd.MensajeError IS null";
                    if (Estado.ToString() == "E")
                        dcCargarFiltro.CommandText += " AND vcd.MensajeError IS NOT null";

                }

                Motor.CargarDatos(TablaEmpleadosAProcesar, dcCargarFiltro, false);
            }
        }

        /// <summary>
        /// Reads the vinculacion's CodVacacionesMetodo through ToString and decimal.Parse, with 0
        /// handed to LeerEscalar as its fallback.
        /// </summary>
        public decimal CodVacacionesMetodo(decimal NumVinculacion)
        {
            using (IDbCommand dcMet = Motor.CrearCommand(cnBD))
            {
                dcMet.CommandText = "SELECT CodVacacionesMetodo FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcMet, "NumVinculacion", NumVinculacion);
                return decimal.Parse(Motor.LeerEscalar(dcMet, 0).ToString());
            }
        }

        /// <summary>
        /// The value is turned into text and parsed back with DateTime.Parse, both under the
        /// current culture; the fallback handed to LeerEscalar is the DateTime built in the call.
        /// </summary>
        public DateTime FechaIngresoEmpresa(decimal NumVinculacion)
        {
            using (IDbCommand dcMet = Motor.CrearCommand(cnBD))
            {
                dcMet.CommandText = "SELECT FechaIngresoEmpresa FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcMet, "NumVinculacion", NumVinculacion);
                return DateTime.Parse(Motor.LeerEscalar(dcMet, new DateTime(1900, 1, 1)).ToString());
            }
        }

        /// <summary>
        /// Returns the raw scalar as an object, with DBNull.Value handed to LeerEscalar as its
        /// fallback, so the result may be DBNull.Value rather than null.
        /// </summary>
        public object ProcesoTomadas(decimal CodVacacionesColectivas, decimal NumVinculacion)
        {
            using (IDbCommand dcNombre = Motor.CrearCommand(cnBD))
            {
                dcNombre.CommandText = " SELECT ProcesoTomadas FROM VacacionesColectivasDet_TCL WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcNombre, "CodVacacionesColectivas", CodVacacionesColectivas) + " AND NumVinculacion = " + Motor.CrearParam(dcNombre, "NumVinculacion", NumVinculacion);

                return Motor.LeerEscalar(dcNombre, DBNull.Value);
            }
        }

        /// <summary>
        /// Same lookup as ProcesoTomadas, reading MensajeError for the same header and vinculacion
        /// pair.
        /// </summary>
        public object MensajeError(decimal CodVacacionesColectivas, decimal NumVinculacion)
        {
            using (IDbCommand dcNombre = Motor.CrearCommand(cnBD))
            {
                dcNombre.CommandText = " SELECT MensajeError FROM VacacionesColectivasDet_TCL WHERE CodVacacionesColectivas = " + Motor.CrearParam(dcNombre, "CodVacacionesColectivas", CodVacacionesColectivas) + " AND NumVinculacion = " + Motor.CrearParam(dcNombre, "NumVinculacion", NumVinculacion);

                return Motor.LeerEscalar(dcNombre, DBNull.Value);

            }
        }

        /// <summary>
        /// True when the vinculacion's RetiroFechaLiq falls strictly before FechaIni. The FechaIni
        /// parameter is created with DbType.DateTime and 0, then set to FechaIni by ValorParam, so
        /// it is bound as a date.
        /// </summary>
        public Boolean EstaEnRetiroFechaLiq(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand dcRetiro = Motor.CrearCommand(cnBD))
            {
                dcRetiro.CommandText =
                    " SELECT 'true' " +
                    "FROM Vinculacion_TPP " +
                    "WHERE NumVinculacion = " + Motor.CrearParam(dcRetiro, "NumVinculacion", NumVinculacion) + " " +
                    "AND RetiroFechaLiq < " + Motor.CrearParam(dcRetiro, "FechaIni", DbType.DateTime, 0);
                Motor.ValorParam(dcRetiro, "FechaIni", FechaIni);

                return Boolean.Parse(Motor.LeerEscalar(dcRetiro, false).ToString());
            }
        }

        /// <summary>
        /// True when the employee code has a vinculaciondet_tpp row with tiporeg 2; the value bound
        /// is Codempleado even though the parameter is named NumVinculacion.
        /// </summary>
        public Boolean validarEmpleadoActivo(decimal Codempleado)
        {
            using (IDbCommand dcEmple = Motor.CrearCommand(cnBD))
            {
                dcEmple.CommandText = @"
                                        select 
                                            DISTINCT('true') 
                                        from 
                                            vinculaciondet_tpp
                                        where 
                                            tiporeg=2 
                                            and codempleado=" + Motor.CrearParam(dcEmple, "NumVinculacion", Codempleado);
                return Boolean.Parse(Motor.LeerEscalar(dcEmple, false).ToString());
            }
        }

        /// <summary>
        /// Same query without the tiporeg filter, with 1=1 keeping the WHERE valid on its own, so
        /// it is true when the employee has any vinculaciondet_tpp row.
        /// </summary>
        public Boolean ValidarEmpleadoExiste(decimal Codempleado)
        {
            using (IDbCommand dcEmple = Motor.CrearCommand(cnBD))
            {
                dcEmple.CommandText = @"
                                        select 
                                            DISTINCT('true') 
                                        from vinculaciondet_tpp 
                                        where 
                                           1=1 
                                            and codempleado=" + Motor.CrearParam(dcEmple, "NumVinculacion", Codempleado);
                return Boolean.Parse(Motor.LeerEscalar(dcEmple, false).ToString());
            }
        }

        /// <summary>
        /// Counts distinct vinculaciones with CodVinculacionEstado 1 in the configured esquemas and
        /// returns the count as text. Only "CentroCostoP" and "Dependencia" add a filter, using the
        /// same VALORGRUPO_TCL rules as EmpleadosFiltrados, and any other Opcion counts every
        /// candidate. Unlike EmpleadosFiltrados it does not exclude vinculaciones already in the
        /// header's detail, and COUNT(distinct) removes duplicates without a GROUP BY.
        /// </summary>
        public String ContarEmpleadosFiltrados(String Opcion, decimal dCodVacacionesColectivas)
        {
            using (IDbCommand dcEmpleados = Motor.CrearCommand(cnBD))
            {
                String Esquemas = Motor.LeerConfiguracion(141, "1").ToString();

                // The SQL line comments sit inside a verbatim string, so each one ends at its own
                // line break, and the literal ends on a new line so the clauses appended below are
                // not swallowed by the last comment. Joining these lines into one would comment
                // out the rest of the query.
                dcEmpleados.CommandText = @"SELECT
                    COUNT(distinct v.NumVinculacion)
                    FROM
                    Vinculacion_VIPP v,
                    VinculacionDet_TPP vd
                    WHERE
                    vd.NumVinculacion = v.NumVinculacion
                    AND v.CodVinculacionEstado = 1 -- Activo
                    AND vd.TipoReg = 2 -- Registro en planta actual
                    AND vd.CodEsquema IN (" + Esquemas + @") -- Solo personal administrativo 
					";

                switch (Opcion)
                {
                    case "CentroCostoP": //CentroCostoProceso
                        // Here the first subquery registers the header code with CrearParam, and
                        // the second reuses it by name through NombreParam; the Dependencia case
                        // below does the same.
                        dcEmpleados.CommandText = dcEmpleados.CommandText + @" AND ((VD.CODCENTROCOSTO IN 
                        ((SELECT
                        replace(vg1.elemento,' ','') as elemento
                        FROM
                        VALORGRUPO_TCL VG1,VACACIONESCOLECTIVAS_TCL VC1
                        WHERE
                        1=1
                        AND VC1.CODVACACIONESCOLECTIVAS = " + Motor.CrearParam(dcEmpleados, "CodVacacionesColectivas", dCodVacacionesColectivas) + @"
                        AND VG1.GRUPO = 'VACOLC'
                        AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + @" BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @")) AND VD.CodCentroCostoEncargo IS NULL) OR (VD.CODCENTROCOSTOENCARGO 
                        IN ((SELECT
                        replace(vg1.elemento,' ','') as elemento
                        FROM
                        VALORGRUPO_TCL VG1,VACACIONESCOLECTIVAS_TCL VC1
                        WHERE
                        1=1
                        AND VC1.CODVACACIONESCOLECTIVAS = " + Motor.NombreParam("CodVacacionesColectivas") + @"
                        AND VG1.GRUPO = 'VACOLC'
                        AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + @" BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"))))";
                        break;
                    case "Dependencia": //Dependencia
                        dcEmpleados.CommandText = dcEmpleados.CommandText + @" AND ((VD.CODDEPENDENCIA IN 
                        ((SELECT
                        replace(vg1.elemento,' ','') as elemento
                        FROM
                        VALORGRUPO_TCL VG1, VACACIONESCOLECTIVAS_TCL VC1
                        WHERE
                        1=1
                        AND VC1.CODVACACIONESCOLECTIVAS = " + Motor.CrearParam(dcEmpleados, "CodVacacionesColectivas", dCodVacacionesColectivas) + @"
                        AND VG1.GRUPO = 'VACOLD'
                        AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + @" BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @")) AND VD.CodDependenciaEncargo IS NULL) OR (VD.CodDependenciaEncargo 
                        IN ((SELECT
                        replace(vg1.elemento,' ','') as elemento
                        FROM
                        VALORGRUPO_TCL VG1, VACACIONESCOLECTIVAS_TCL VC1
                        WHERE
                        1=1
                        AND VC1.CODVACACIONESCOLECTIVAS = " + Motor.NombreParam("CodVacacionesColectivas") + @"
                        AND VG1.GRUPO = 'VACOLD'
                        AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + @" BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + @"))))";
                        break;
                    default:
                        dcEmpleados.CommandText = dcEmpleados.CommandText + "";
                        break;
                }

                if (Motor.LeerConfiguracion(6261, "N") == "S") //excluir cargos 
                {
                    String CargosXCodigo = Motor.LeerConfiguracion(6262, "0").ToString();
                    dcEmpleados.CommandText = dcEmpleados.CommandText + " AND VD.CODCARGOEMPRESA NOT IN (" + CargosXCodigo + ")";
                }

                // Returns the scalar count as text, with "" handed to LeerEscalar as its fallback.
                return Motor.LeerEscalar(dcEmpleados, "").ToString();
            }
        }

        /// <summary>
        /// True when the vinculacion has a detail row with that ProcesoTomadas under a header lying
        /// wholly inside the range, with FECHAINI on or after FechaIni and FECHAFINAL on or before
        /// FechaFin. Example: a header running from day 5 to day 20 matches a range from day 1 to
        /// day 31 but not one from day 10 to day 31.
        /// </summary>
        public Boolean esProcesoColectivas(decimal NumVinculacion, Object ProcesoTomadas, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand dcRetiro = Motor.CrearCommand(cnBD))
            {
                dcRetiro.CommandText =
                    @"select 
                                            DISTINCT('true') 
                                        from 
                                            VacacionesColectivasDet_TCL vcd
                                            inner join VacacionesColectivas_TCL vc on vc.CODVACACIONESCOLECTIVAS = vcd.CODVACACIONESCOLECTIVAS
                                        where vcd.NumVinculacion = " + Motor.CrearParam(dcRetiro, "NumVinculacion", NumVinculacion) + " AND vcd.ProcesoTomadas = " + Motor.CrearParam(dcRetiro, "ProcesoTomadas", ProcesoTomadas) + " AND (vc.FECHAINI >= " + Motor.CrearParam(dcRetiro, "FechaIni", DbType.DateTime, 0) + "      AND vc.FECHAFINAL <= " + Motor.CrearParam(dcRetiro, "FechaFin", DbType.DateTime, 0) + ")";
                Motor.ValorParam(dcRetiro, "FechaIni", FechaIni);
                Motor.ValorParam(dcRetiro, "FechaFin", FechaFin);

                return Boolean.Parse(Motor.LeerEscalar(dcRetiro, false).ToString());
            }
        }

        /// <summary>
        /// Returns the earliest fechaini in frecuencia_tcl as an object, with DBNull.Value handed
        /// to LeerEscalar as its fallback; MIN over an empty table gives SQL NULL.
        /// </summary>
        public object FechaMinimaFrecuencia()
        {
            using (IDbCommand dcValidar = Motor.CrearCommand(cnBD))
            {
                dcValidar.CommandText = @"select min(fechaini) 
                                        from frecuencia_tcl ";

                return Motor.LeerEscalar(dcValidar, DBNull.Value);
            }
        }

    }

}
#pragma warning restore CS1591
