/*
 * Provides permission-checked, audited access to VacacionesTomadasDet_TCL rows, which are keyed by
 * NumVinculacion, Proceso, Periodo and TipoDisfrute. The constructor opens one connection through
 * Motor and prepares parameterized commands. Each keyed method checks the "VacacionesTomadasDet"
 * permission, sets parameter values, runs its command and records an audit entry. The two
 * Seleccionar overloads load the same dataset table, one by the full key and one for every
 * TipoDisfrute of a period. CargarFiltro and BorrarDetalle build their SQL text on each call, and
 * ExisteVacacionesTomadas returns a row count.
 */
using System;
using System.Data;

namespace EvbeLio.CL.BD
{
//*******************************************************
// Base de Datos del objeto Derecho Disfrute Detallado 
// Creado desde la plantilla C# Base de Datos
//*******************************************************

    public class VacacionesTomadasDetBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Both Seleccionar overloads load into this dataset's VacacionesTomadasDet_TCL table,
        /// which DataSource returns.
        /// </summary>
        VacacionesTomadasDetDs dsVacacionesTomadasDet = null;
        IDbCommand dcIns = null;
        IDbCommand dcUpd = null;
        IDbCommand dcDel = null;
        IDbCommand dcSel = null;
        /// <summary>
        /// Select on three key columns, serving the Seleccionar overload that omits TipoDisfrute.
        /// </summary>
        IDbCommand dcSel2 = null;
        /// <summary>
        /// Count query used by ExisteVacacionesTomadas, filtered on NumVinculacion and Periodo
        /// only.
        /// </summary>
        IDbCommand dcSelExisteVacacionesTomadas = null;

        IDbConnection cnBD = null;
        IDbDataAdapter daDatos = null;
        /// <summary>
        /// Adapter over dcSel2, kept separate so each Seleccionar overload fills through its own
        /// command.
        /// </summary>
        IDbDataAdapter daDatos2 = null;

        /// <summary>
        /// Creates the dataset, the shared connection, six commands and two adapters, then assigns
        /// each command's SQL with named placeholders from Motor.CrearParam.
        /// </summary>
        public VacacionesTomadasDetBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            dsVacacionesTomadasDet = new VacacionesTomadasDetDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSel2 = Motor.CrearCommand(cnBD);
            dcSelExisteVacacionesTomadas = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatos2 = Motor.CrearDataAdapter(dcSel2);

            dcIns.CommandText = "Insert into VacacionesTomadasDet_TCL(NumVinculacion,Proceso,Periodo,TipoDisfrute,FechaIni,FechaFin,Dias)" +
                " values(" + Motor.CrearParam(dcIns, "NumVinculacion") +
                "," + Motor.CrearParam(dcIns, "Proceso") +
                "," + Motor.CrearParam(dcIns, "Periodo") +
                "," + Motor.CrearParam(dcIns, "TipoDisfrute") +
                "," + Motor.CrearParam(dcIns, "FechaIni") +
                "," + Motor.CrearParam(dcIns, "FechaFin") +
                "," + Motor.CrearParam(dcIns, "Dias") + ")";

            // FechaIni, FechaFin and Dias are the only columns changed; the four key columns
            // identify the row.
            dcUpd.CommandText = "Update VacacionesTomadasDet_TCL set FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni") +
                ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin") +
                ",Dias=" + Motor.CrearParam(dcUpd, "Dias") +
                " where NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion") +
                " And Proceso=" + Motor.CrearParam(dcUpd, "Proceso") +
                " And Periodo=" + Motor.CrearParam(dcUpd, "Periodo") +
                " And TipoDisfrute=" + Motor.CrearParam(dcUpd, "TipoDisfrute");

            // Deletes at most the one row matching all four key columns.
            dcDel.CommandText = "Delete from VacacionesTomadasDet_TCL " +
                " where NumVinculacion=" + Motor.CrearParam(dcDel, "NumVinculacion") +
                " And Proceso=" + Motor.CrearParam(dcDel, "Proceso") +
                " And Periodo=" + Motor.CrearParam(dcDel, "Periodo") +
                " And TipoDisfrute=" + Motor.CrearParam(dcDel, "TipoDisfrute");

            dcSel.CommandText = "Select NumVinculacion,Proceso,Periodo,TipoDisfrute,FechaIni,FechaFin,Dias from VacacionesTomadasDet_TCL " +
                " where NumVinculacion=" + Motor.CrearParam(dcSel, "NumVinculacion") +
                " And Proceso=" + Motor.CrearParam(dcSel, "Proceso") +
                " And Periodo=" + Motor.CrearParam(dcSel, "Periodo") +
                " And TipoDisfrute=" + Motor.CrearParam(dcSel, "TipoDisfrute");

            // Same as dcSel but without TipoDisfrute, so it returns every disfrute type recorded
            // for the period.
            dcSel2.CommandText = "Select NumVinculacion,Proceso,Periodo,TipoDisfrute,FechaIni,FechaFin,Dias from VacacionesTomadasDet_TCL " +
                " where NumVinculacion=" + Motor.CrearParam(dcSel2, "NumVinculacion") +
                " And Proceso=" + Motor.CrearParam(dcSel2, "Proceso") +
                " And Periodo=" + Motor.CrearParam(dcSel2, "Periodo");

            // Matches any Proceso, so rows of every header for this NumVinculacion and Periodo are
            // counted.
            dcSelExisteVacacionesTomadas.CommandText = @"
                    SELECT COUNT(1) CANTIDAD
                    FROM VacacionesTomadasDet_TCL
                    WHERE   NumVinculacion = " + Motor.CrearParam(dcSelExisteVacacionesTomadas, "NumVinculacion") + " AND " +
                            "Periodo = " + Motor.CrearParam(dcSelExisteVacacionesTomadas, "Periodo");
        }
        /// <summary>
        /// When disposing, releases the connection, the dataset and the insert, update, delete and
        /// select commands, then clears those fields.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsVacacionesTomadasDet.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsVacacionesTomadasDet = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Inserts one detail row with a plain insert; unlike the header class's InsertarDet, it
        /// purges nothing first.
        /// </summary>
        public void Insertar(decimal NumVinculacion, decimal Proceso, decimal Periodo, string TipoDisfrute, DateTime FechaIni, DateTime FechaFin, decimal Dias)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString() +
                " Periodo=" + Periodo.ToString() +
                " TipoDisfrute=" + TipoDisfrute.ToString() +
                " FechaIni=" + FechaIni.ToString() +
                " FechaFin=" + FechaFin.ToString() +
                " Dias=" + Dias.ToString();

            // Permission is checked before any parameter value is set or the insert runs.
            Motor.Seguridad.Permiso("VacacionesTomadasDet", "I");
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "Proceso", Proceso);
            Motor.ValorParam(dcIns, "Periodo", Periodo);
            Motor.ValorParam(dcIns, "TipoDisfrute", TipoDisfrute);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "Dias", Dias);

            Motor.EjecutarNoQuery(dcIns);

            Motor.Auditoria.Pista("CL", "VacacionesTomadasDet", "I", sValores);
        }

        /// <summary>
        /// Updates the dates and day count of one detail row identified by its four key values.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, decimal Proceso, decimal Periodo, string TipoDisfrute, DateTime FechaIni, DateTime FechaFin, decimal Dias)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString() +
                " Periodo=" + Periodo.ToString() +
                " TipoDisfrute=" + TipoDisfrute.ToString() +
                " FechaIni=" + FechaIni.ToString() +
                " FechaFin=" + FechaFin.ToString() +
                " Dias=" + Dias.ToString();

            Motor.Seguridad.Permiso("VacacionesTomadasDet", "U");
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "Proceso", Proceso);
            Motor.ValorParam(dcUpd, "Periodo", Periodo);
            Motor.ValorParam(dcUpd, "TipoDisfrute", TipoDisfrute);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "Dias", Dias);

            Motor.EjecutarNoQuery(dcUpd);


            Motor.Auditoria.Pista("CL", "VacacionesTomadasDet", "U", sValores);
        }

        /// <summary>
        /// Loads the single row matching all four key values into dsVacacionesTomadasDet.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, decimal Proceso, decimal Periodo, string TipoDisfrute)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString() +
                " Periodo=" + Periodo.ToString() +
                " TipoDisfrute=" + TipoDisfrute.ToString();

            Motor.Seguridad.Permiso("VacacionesTomadasDet", "S");
            Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSel, "Proceso", Proceso);
            Motor.ValorParam(dcSel, "Periodo", Periodo);
            Motor.ValorParam(dcSel, "TipoDisfrute", TipoDisfrute);
            Motor.CargarDatos(dsVacacionesTomadasDet, daDatos, "VacacionesTomadasDet_TCL");

            Motor.Auditoria.Pista("CL", "VacacionesTomadasDet", "S", sValores);
        }

        /// <summary>
        /// Loads every TipoDisfrute row for one header and period into the same table the
        /// four-argument overload uses, through daDatos2.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion, decimal Proceso, decimal Periodo)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString() +
                " Periodo=" + Periodo.ToString();

            Motor.Seguridad.Permiso("VacacionesTomadasDet", "S");
            Motor.ValorParam(dcSel2, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSel2, "Proceso", Proceso);
            Motor.ValorParam(dcSel2, "Periodo", Periodo);
            Motor.CargarDatos(dsVacacionesTomadasDet, daDatos2, "VacacionesTomadasDet_TCL");

            Motor.Auditoria.Pista("CL", "VacacionesTomadasDet", "S", sValores);
        }

        /// <summary>
        /// Returns the number of detail rows for this NumVinculacion and Periodo across all
        /// processes, not a flag. For example, two rows under one Proceso and one under another
        /// give 3, and none give 0. It checks the "S" permission but writes no audit entry.
        /// </summary>
        public decimal ExisteVacacionesTomadas(decimal NumVinculacion, decimal Periodo)
        {
            Motor.Seguridad.Permiso("VacacionesTomadasDet", "S");
            Motor.ValorParam(dcSelExisteVacacionesTomadas, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSelExisteVacacionesTomadas, "Periodo", Periodo);
            // The scalar is converted through its string form to a decimal.
            return decimal.Parse(Motor.LeerEscalar(dcSelExisteVacacionesTomadas, 0).ToString());
        }

        /// <summary>
        /// Deletes one detail row by its full key and audits the four key values.
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal Proceso, decimal Periodo, string TipoDisfrute)
        {

            string sValores = " NumVinculacion=" + NumVinculacion.ToString() +
                " Proceso=" + Proceso.ToString() +
                " Periodo=" + Periodo.ToString() +
                " TipoDisfrute=" + TipoDisfrute.ToString();

            Motor.Seguridad.Permiso("VacacionesTomadasDet", "D");
            Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcDel, "Proceso", Proceso);
            Motor.ValorParam(dcDel, "Periodo", Periodo);
            Motor.ValorParam(dcDel, "TipoDisfrute", TipoDisfrute);

            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("CL", "VacacionesTomadasDet", "D", sValores);
        }

        /// <summary>
        /// Returns the table the Seleccionar overloads load, looked up by name on each access.
        /// </summary>
        public DataTable DataSource { get { return dsVacacionesTomadasDet.Tables["VacacionesTomadasDet_TCL"]; } }

        IDbCommand dcSelFiltro = null;
        IDbDataAdapter daFiltro = null;
        VacacionesTomadasDetFltDs dsFiltro = null;
        /// <summary>
        /// Lists the detail rows of one header into the "Filtro" table, with the values embedded
        /// through Motor.Sql.Numero. Each call replaces the command, adapter and dataset fields.
        /// </summary>
        public void CargarFiltro(decimal NumVinculacion, decimal Proceso)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new VacacionesTomadasDetFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // The first condition uses " Where " and the next uses " And ".
            string sWhere = " Where ";

            dcSelFiltro.CommandText = "Select NumVinculacion, Proceso, Periodo, TipoDisfrute, FechaIni, FechaFin, Dias" +
                " From VacacionesTomadasDet_TCL";

            if (NumVinculacion.ToString() != "")
            {
                dcSelFiltro.CommandText += sWhere + "NumVinculacion=" + Motor.Sql.Numero(NumVinculacion);
                sWhere = " And ";
            }

            if (Proceso.ToString() != "")
            {
                dcSelFiltro.CommandText += sWhere + "Proceso=" + Motor.Sql.Numero(Proceso);
                sWhere = " And ";
            }

            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Returns the "Filtro" table of the dataset CargarFiltro last assigned.
        /// </summary>
        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }

        /// <summary>
        /// Deletes every detail row of one header, whatever its Periodo and TipoDisfrute, with SQL
        /// of the form Delete From VacacionesTomadasDet_TCL Where NumVinculacion=… And Proceso=….
        /// It reuses the dcSelFiltro field, replacing any command CargarFiltro left there.
        /// </summary>
        public void BorrarDetalle(decimal NumVinculacion, decimal Proceso)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);

            string sWhere = " Where ";

            dcSelFiltro.CommandText = "Delete From VacacionesTomadasDet_TCL";

            if (NumVinculacion.ToString() != "")
            {
                dcSelFiltro.CommandText += sWhere + "NumVinculacion=" + Motor.Sql.Numero(NumVinculacion);
                sWhere = " And ";
            }

            if (Proceso.ToString() != "")
            {
                dcSelFiltro.CommandText += sWhere + " Proceso=" + Motor.Sql.Numero(Proceso);
                sWhere = " And ";
            }


            // The temporary command is disposed right after it runs.
            Motor.EjecutarNoQuery(dcSelFiltro);
            dcSelFiltro.Dispose();
        }
    }
}
