/*
 * Provides permission-checked, audited access to the VacacionesTomadas_TCL header table, with
 * helpers that also write its VacacionesTomadasDet_TCL detail rows. The constructor opens one
 * connection through Motor and prepares parameterized insert, detail-insert, update, delete and
 * select commands whose SQL text is fixed once. Each keyed method then follows the same order:
 * build an audit string, check the permission, set parameter values, run the command and record
 * the audit entry. Seleccionar fills a typed dataset that DataSource reads. CargarFiltro and
 * CargarVacacionesDisponibles build their SQL text on each call into separate datasets that have
 * their own properties, and Insertar and InsertarDet first purge Estado 'R' rows of the same
 * NumVinculacion.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
//*******************************************************
// Base de Datos del objeto Derecho Disfrute            
// Creado desde la plantilla C# Base de Datos
//*******************************************************

    public class VacacionesTomadasBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Typed dataset that lives as long as the object; each Seleccionar call loads into its
        /// VacacionesTomadas_TCL table, which DataSource returns.
        /// </summary>
        VacacionesTomadasDs dsVacacionesTomadas = null;
        /// <summary>
        /// These prepared commands all share cnBD and get their SQL once in the constructor; later
        /// calls only overwrite their parameter values, so one instance cannot interleave two calls
        /// on the same command.
        /// </summary>
        IDbCommand dcIns = null;
        IDbCommand dcUpd = null;
        IDbCommand dcDel = null;
        IDbCommand dcSel = null;
        IDbCommand dcInsDet = null;

        IDbConnection cnBD = null;
        /// <summary>
        /// Built on dcSel, so the values Seleccionar sets on dcSel are the ones the adapter uses
        /// when it loads data.
        /// </summary>
        IDbDataAdapter daDatos = null;

        public const string VACDI = "VACDI";
        public const string VACED = "VACED";
        public const string VACEX = "VACEX";
        public const string VACNS = "VACNS";
        public const string VTDP = "VTDP";
        public const string VNPC = "VNPC";
        public const string VNPD = "VNPD";
        public const string VNPT = "VNPT";

        /// <summary>
        /// Builds everything once: the dataset, the shared connection, the five prepared commands
        /// and the adapter, then assigns each command's SQL.
        /// </summary>
        public VacacionesTomadasBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            dsVacacionesTomadas = new VacacionesTomadasDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDet = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter holds the dcSel object itself, so giving dcSel its CommandText further
            // down is enough for Seleccionar to work.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Each Motor.CrearParam call returns the placeholder text spliced into the SQL under
            // the given name, and Motor.ValorParam later fills that name, so the column list and
            // the values list must stay in the same order.
            dcIns.CommandText = "Insert into VacacionesTomadas_TCL(NumVinculacion,Proceso,Estado,FechaLiquidacion,FechaIni,FechaFin,FechaRetorno,Tipo,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero)" +
                " values(" + Motor.CrearParam(dcIns, "NumVinculacion") +
                "," + Motor.CrearParam(dcIns, "Proceso") +
                "," + Motor.CrearParam(dcIns, "Estado") +
                "," + Motor.CrearParam(dcIns, "FechaLiquidacion") +
                "," + Motor.CrearParam(dcIns, "FechaIni") +
                "," + Motor.CrearParam(dcIns, "FechaFin") +
                "," + Motor.CrearParam(dcIns, "FechaRetorno") +
                "," + Motor.CrearParam(dcIns, "Tipo") +
                "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") +
                "," + Motor.CrearParam(dcIns, "ActoAdministrativoFecha") +
                "," + Motor.CrearParam(dcIns, "ActoAdministrativoNumero") + ")";


            // Only the two detail dates are declared with DbType.Date and size 0; every other
            // parameter here is created without an explicit type.
            dcInsDet.CommandText = "Insert into VacacionesTomadasDet_TCL(NumVinculacion, Proceso, Periodo, TipoDisfrute, FechaIni, FechaFin, Dias)" +
                " values(" + Motor.CrearParam(dcInsDet, "NumVinculacion") +
                "," + Motor.CrearParam(dcInsDet, "Proceso") +
                "," + Motor.CrearParam(dcInsDet, "Periodo") +
                "," + Motor.CrearParam(dcInsDet, "TipoDisfrute") +
                "," + Motor.CrearParam(dcInsDet, "FechaIni", DbType.Date, 0) +
                "," + Motor.CrearParam(dcInsDet, "FechaFin", DbType.Date, 0) +
                "," + Motor.CrearParam(dcInsDet, "Dias") + ")";


            // Keyed on NumVinculacion and Proceso, which are never changed. Every other column is
            // overwritten, so callers must pass the full set of values and not just the ones that
            // changed.
            dcUpd.CommandText = "Update VacacionesTomadas_TCL set Estado=" + Motor.CrearParam(dcUpd, "Estado") +
                ",FechaLiquidacion=" + Motor.CrearParam(dcUpd, "FechaLiquidacion") +
                ",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni") +
                ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin") +
                ",FechaRetorno=" + Motor.CrearParam(dcUpd, "FechaRetorno") +
                ",Tipo=" + Motor.CrearParam(dcUpd, "Tipo") +
                ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") +
                ",ActoAdministrativoFecha=" + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha") +
                ",ActoAdministrativoNumero=" + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") +
                " where NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion") +
                " And Proceso=" + Motor.CrearParam(dcUpd, "Proceso");

            // Removes only the header row; detail rows in VacacionesTomadasDet_TCL with the same
            // NumVinculacion and Proceso are not touched by this command.
            dcDel.CommandText = "Delete from VacacionesTomadas_TCL " +
                " where NumVinculacion=" + Motor.CrearParam(dcDel, "NumVinculacion") +
                " And Proceso=" + Motor.CrearParam(dcDel, "Proceso");

            // Reads at most the rows matching one header key; the result goes to the table named
            // VacacionesTomadas_TCL in dsVacacionesTomadas.
            dcSel.CommandText = "Select NumVinculacion,Proceso,Estado,FechaLiquidacion,FechaIni,FechaFin,FechaRetorno,Tipo,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero from VacacionesTomadas_TCL " +
                " where NumVinculacion=" + Motor.CrearParam(dcSel, "NumVinculacion") +
                " And Proceso=" + Motor.CrearParam(dcSel, "Proceso");

        }
        /// <summary>
        /// When disposing, releases the connection, the dataset and the five commands created in
        /// the constructor, and then clears those fields whether or not it is disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsVacacionesTomadas.Dispose();
                dcIns.Dispose();
                dcInsDet.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsVacacionesTomadas = null;
            dcIns = null;
            dcInsDet = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Inserts one header after clearing this NumVinculacion's Estado 'R' rows. ToString is
        /// called on every argument while building sValores, so none of the Object or string
        /// arguments may be null; pass DBNull.Value for an empty column instead.
        /// </summary>
        public void Insertar(decimal NumVinculacion, decimal Proceso, string Estado, DateTime FechaLiquidacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, string Tipo
            , Object CodActoAdministrativo, Object ActoAdministrativoFecha, Object ActoAdministrativoNumero)
        {

            // Text used only for the audit entry; dates use DateTime.ToString, so their format
            // follows the current culture.
            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString() +
                " Estado=" + Estado.ToString() +
                " FechaLiquidacion=" + FechaLiquidacion.ToString() +
                " FechaIni=" + FechaIni.ToString() +
                " FechaFin=" + FechaFin.ToString() +
                " FechaRetorno=" + FechaRetorno.ToString() +
                " Tipo=" + Tipo.ToString() +
                " CodActoAdministrativo=" + CodActoAdministrativo.ToString() +
                " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() +
                " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString();

            // The permission check comes before the cleanup deletes, so the purge and the insert
            // both run only after it.
            Motor.Seguridad.Permiso("VacacionesTomadas", "I");

            //  Borra anteriores temporales de proceso retroactivo que no se hayan hecho
            Motor.EjecutarNoQuery("Delete from VacacionesTomadasDet_TCL where Numvinculacion=" + NumVinculacion.ToString() +
                " and exists( select  * from VacacionesTomadas_TCL V where Estado='R' and V.Numvinculacion=VacacionesTomadasDet_TCL.Numvinculacion " +
                " and   V.Proceso=VacacionesTomadasDet_TCL.Proceso)");
            // Details must be deleted first because the detail delete finds its rows through
            // EXISTS on these 'R' headers; once the headers are gone, the details would no longer
            // match.
            Motor.EjecutarNoQuery("Delete from VacacionesTomadas_TCL where Estado='R' and Numvinculacion=" + NumVinculacion.ToString());


            // The cleanup above removes every Estado 'R' header of this NumVinculacion, whatever
            // its Proceso, before the new row goes in. An insert with Estado 'R' therefore leaves
            // that row as the only one in that state. The detail rows of the removed headers are
            // deleted just before them.
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "Proceso", Proceso);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "FechaRetorno", FechaRetorno);
            Motor.ValorParam(dcIns, "Tipo", Tipo);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);

            // Runs only after all eleven parameters hold this call's values, since dcIns still
            // carries the previous call's values otherwise.
            Motor.EjecutarNoQuery(dcIns);

            // The audit entry is written only after the insert returns.
            Motor.Auditoria.Pista("CL", "VacacionesTomadas", "I", sValores);
        }


        /// <summary>
        /// Inserts one detail row through dcInsDet. The purge before it is narrower than in
        /// Insertar: it removes only detail rows under any 'R' header of this NumVinculacion that
        /// match both TipoDisfrute and Periodo, and it leaves headers alone. For example, with
        /// Periodo 3, an 'R' detail row for Periodo 4 survives.
        /// </summary>
        public void InsertarDet(decimal NumVinculacion, decimal Proceso
            , decimal Periodo, string TipoDisfrute, DateTime FechaIni, DateTime FechaFin, decimal Dias)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString() +
                " TipoDisfrute=" + TipoDisfrute.ToString() +
                " FechaIni=" + FechaIni.ToString() +
                " FechaFin=" + FechaFin.ToString() +
                " Dias=" + Dias.ToString();

            //  Borra anteriores temporales de proceso retroactivo que no se hayan hecho

            string sSQL = "Delete  From  VacacionesTomadasDet_TCL where NUMVINCULACION= " + NumVinculacion.ToString() +
                " and exists( select  * from VacacionesTomadas_TCL V where Estado='R' and V.Numvinculacion=VacacionesTomadasDet_TCL.Numvinculacion " +
                " and   V.Proceso=VacacionesTomadasDet_TCL.Proceso)" +
                " and TipoDisfrute=" + Motor.Sql.Cadena(TipoDisfrute.ToString()) +
                " and Periodo=" + Periodo.ToString();

            // Checked after the purge SQL is built but before it or the insert runs.
            Motor.Seguridad.Permiso("VacacionesTomadas", "I");
            Motor.EjecutarNoQuery(sSQL);

            Motor.ValorParam(dcInsDet, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcInsDet, "Proceso", Proceso);
            Motor.ValorParam(dcInsDet, "Periodo", Periodo);
            Motor.ValorParam(dcInsDet, "TipoDisfrute", TipoDisfrute);
            Motor.ValorParam(dcInsDet, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsDet, "FechaFin", FechaFin);
            Motor.ValorParam(dcInsDet, "Dias", Dias);

            // Uses the same column order as the dcInsDet text built in the constructor.
            Motor.EjecutarNoQuery(dcInsDet);

            Motor.Auditoria.Pista("CL", "VacacionesTomadasDet", "I", sValores);
        }

        /// <summary>
        /// Overwrites every non-key column of the header identified by NumVinculacion and Proceso.
        /// If no row matches, the update changes nothing but the audit entry is still written.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, decimal Proceso, string Estado, DateTime FechaLiquidacion
            , DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, string Tipo, Object CodActoAdministrativo
            , Object ActoAdministrativoFecha, Object ActoAdministrativoNumero)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString() +
                " Estado=" + Estado.ToString() +
                " FechaLiquidacion=" + FechaLiquidacion.ToString() +
                " FechaIni=" + FechaIni.ToString() +
                " FechaFin=" + FechaFin.ToString() +
                " FechaRetorno=" + FechaRetorno.ToString() +
                " Tipo=" + Tipo.ToString() +
                " CodActoAdministrativo=" + CodActoAdministrativo.ToString() +
                " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() +
                " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString();

            Motor.Seguridad.Permiso("VacacionesTomadas", "U");
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "Proceso", Proceso);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "FechaRetorno", FechaRetorno);
            Motor.ValorParam(dcUpd, "Tipo", Tipo);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);

            Motor.EjecutarNoQuery(dcUpd);


            Motor.Auditoria.Pista("CL", "VacacionesTomadas", "U", sValores);
        }

        /// <summary>
        /// Loads the header with this key into dsVacacionesTomadas through daDatos, whose select
        /// command is dcSel; callers then read it through DataSource.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, decimal Proceso)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString();

            Motor.Seguridad.Permiso("VacacionesTomadas", "S");
            Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSel, "Proceso", Proceso);
            Motor.CargarDatos(dsVacacionesTomadas, daDatos, "VacacionesTomadas_TCL");

            Motor.Auditoria.Pista("CL", "VacacionesTomadas", "S", sValores);
        }

        /// <summary>
        /// Deletes the header with this key, subject to the "D" permission, and audits the keys.
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal Proceso)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString();

            Motor.Seguridad.Permiso("VacacionesTomadas", "D");
            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDel, "Proceso", Proceso);

            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("CL", "VacacionesTomadas", "D", sValores);
        }

        /// <summary>
        /// Returns the table that Seleccionar loads, looked up by name on each access.
        /// </summary>
        public DataTable DataSource { get { return dsVacacionesTomadas.Tables["VacacionesTomadas_TCL"]; } }

        /// <summary>
        /// Recreated on each CargarFiltro call, so any earlier command, adapter and dataset in
        /// these fields are replaced.
        /// </summary>
        IDbCommand dcSelFiltro = null;
        IDbDataAdapter daFiltro = null;
        VacacionesTomadasFltDs dsFiltro = null;
        public void CargarFiltro(Object NumVinculacion, Object Estado, Object FechaLiquidacion, Object FechaIni, Object Tipo)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new VacacionesTomadasFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // The first condition appended uses " Where " and every later one uses " And ", so
            // conditions can be added in any combination.
            string sWhere = " Where ";

            dcSelFiltro.CommandText = "Select NumVinculacion, Vinculacion, Proceso, Estado, FechaLiquidacion, FechaIni, FechaFin, FechaRetorno, Tipo" +
                " From VacacionesTomadas_VICL";

            // Values are embedded as literals through Motor.Sql.Numero, Cadena and Fecha rather
            // than as parameters, because the set of conditions changes from call to call.
            if (NumVinculacion.ToString() != "")
            {
                dcSelFiltro.CommandText += sWhere + "NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString());
                sWhere = " And ";
            }
            if (Estado.ToString() != "(todos)")
            {
                dcSelFiltro.CommandText += sWhere + "Estado=" + Motor.Sql.Cadena(Estado.ToString());
                sWhere = " And ";
            }

            if (FechaLiquidacion.ToString() != "")
            {
                dcSelFiltro.CommandText += sWhere + "FechaLiquidacion=" + Motor.Sql.Fecha(FechaLiquidacion.ToString());
                sWhere = " And ";
            }
            if (FechaIni.ToString() != "")
            {
                dcSelFiltro.CommandText += sWhere + "FechaIni=" + Motor.Sql.Fecha(FechaIni.ToString());
                sWhere = " And ";
            }
            if (Tipo.ToString() != "(todos)")
            {
                dcSelFiltro.CommandText += sWhere + "Tipo=" + Motor.Sql.Cadena(Tipo.ToString());
                sWhere = " And ";
            }


            // Loads the result into the "Filtro" table that DataSourceFiltro reads.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Returns the "Filtro" table of the dataset CargarFiltro last assigned.
        /// </summary>
        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }

        /// <summary>
        /// Reads the Vinculacion column from Vinculacion_VIPP for one NumVinculacion through a
        /// temporary command on cnBD, which the using block disposes, and returns the scalar as
        /// text.
        /// </summary>
        public string CargaVinculacion(decimal NumVinculacion)
        {
            using (IDbCommand dcVinculacion = Motor.CrearCommand(cnBD))
            {
                dcVinculacion.CommandText = "Select Vinculacion From Vinculacion_VIPP " +
                " Where NumVinculacion =" + NumVinculacion.ToString();

                string sVinculacion = Motor.LeerEscalar(dcVinculacion, "").ToString();
                return sVinculacion.ToString();
            }
        }

        /// <summary>
        /// Counts the header rows of this NumVinculacion in the given Estado and returns true when
        /// the count is at least one. It runs without a permission check or audit entry.
        /// </summary>
        public bool ExisteProcesoVacacionesEstado(decimal NumVinculacion, string Estado)
        {
            using (IDbCommand dcVacaciones = Motor.CrearCommand(cnBD))
            {
                decimal dCantidad;
                dCantidad = 0;
                dcVacaciones.CommandText = " Select count(*) from VacacionesTomadas_TCL " +
                    " where Estado=" + Motor.Sql.Cadena(Estado) + " and Numvinculacion=" + NumVinculacion.ToString();
                // The scalar is converted through its string form to a decimal before it is
                // compared with zero.
                dCantidad = decimal.Parse(Motor.LeerEscalar(dcVacaciones, 0).ToString());

                if (dCantidad > 0) return true; else return false;
            }
        }

        // Metodos para los períodos disponibles
        IDbCommand dcSelFiltroVacaciones = null;
        /// <summary>
        /// Recreated on each CargarVacacionesDisponibles call, the same way as the CargarFiltro
        /// fields.
        /// </summary>
        IDbDataAdapter daFiltroVacaciones = null;

        VacacionesDisponiblesFltDs dsFiltroVacaciones = null;

        /// <summary>
        /// Loads the periods of one NumVinculacion ordered by Periodo. With sTipo "D" it reads
        /// VacacionesDerecho_VICL and fills Proceso with a constant 0. With "A" it joins
        /// VacacionesAplazadas_TCL to that view on NumVinculacion and Periodo, keeping only Estado
        /// 'R' rows.
        /// </summary>
        public void CargarVacacionesDisponibles(decimal NumVinculacion, string sTipo)
        {
            dcSelFiltroVacaciones = Motor.CrearCommand(cnBD);
            dsFiltroVacaciones = new VacacionesDisponiblesFltDs();
            daFiltroVacaciones = Motor.CrearDataAdapter(dcSelFiltroVacaciones);
            string sAnd = " and ";

            if (sTipo == "D") // Si es por derecho
            {
                // The view is aliased A so the shared filter below can write A.NumVinculacion for
                // either branch. This query has no WHERE yet, so the connector becomes " where ".
                dcSelFiltroVacaciones.CommandText = "Select NumVinculacion, Periodo, Dias, DiasTipo, FechaIni, Estado, 0 Proceso From VacacionesDerecho_VICL A";
                sAnd = " where ";
            }
            else if (sTipo == "A") // Si es por aplazamiento
            {
                // This query already has a WHERE clause, so sAnd keeps its initial " and ".
                dcSelFiltroVacaciones.CommandText = "Select A.NumVinculacion, A.Periodo, A.Dias, D.DiasTipo, D.FechaIni, A.Estado, A.Proceso"
                    + " From VacacionesAplazadas_TCL A, VacacionesDerecho_VICL D"
                    + " where A.NumVinculacion=D.NumVinculacion and A.Periodo=D.Periodo and A.Estado='R'";
            }

            if (NumVinculacion.ToString() != "")
            {
                dcSelFiltroVacaciones.CommandText += sAnd + "A.NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString());
                sAnd = " And ";
            }
            // Periodo is appended last, after any filter.
            dcSelFiltroVacaciones.CommandText += " Order by Periodo";
            Motor.CargarDatos(dsFiltroVacaciones, daFiltroVacaciones, "FiltroVacaciones");

            dcSelFiltroVacaciones.Dispose();
            dsFiltroVacaciones.Dispose();
        }

        /// <summary>
        /// Returns the "FiltroVacaciones" table that CargarVacacionesDisponibles loads.
        /// </summary>
        public DataTable DataSourceFiltroVacaciones { get { return dsFiltroVacaciones.Tables["FiltroVacaciones"]; } }

        /// <summary>
        /// Reads the table named PeriodosDisfrute from the same dataset as
        /// DataSourceFiltroVacaciones.
        /// </summary>
        public DataTable DataSourcePeriodosDisfrute { get { return dsFiltroVacaciones.Tables["PeriodosDisfrute"]; } }
    }
}
