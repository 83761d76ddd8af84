/*
 * Reads and writes the detail rows of a health-status record in EstadoSaludDet_TSS, each keyed by
 * CodEstadoSalud, CodEmpleado and CodAnamnesis. The constructor prepares parameterised insert,
 * update, delete and select commands on one shared connection, and each public method binds values
 * and runs one of them. Each operation builds an audit string, checks the permission, executes the
 * command, then records the audit entry, so a failure at any step leaves no audit line.
 * CargarFiltro builds its own query from whichever of two codes are given and loads the rows into
 * a fresh DataSet that DataSourceFiltro exposes.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.SS.Modelo;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// EvbeLio.SS.Modelo.EstadoSaludDet: Clase persistente, BD.
    /// </summary>
    #region Clase: EstadoSaludDetBD
    public class EstadoSaludDetBD : BaseBD
    {
        #region Atributos
        /// <summary>
        /// Filled by Seleccionar and exposed by DataSource through its EstadoSaludDet_TSS table.
        /// </summary>
        private EstadoSaludDetDs dsEstadoSaludDet;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        /// <summary>
        /// These three filter fields are not set in the constructor; CargarFiltro replaces all of
        /// them on each call, so DataSourceFiltro is null until CargarFiltro has run once.
        /// </summary>
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        private EstadoSaludDetFltDs dsFiltro;
        #endregion

        #region Constructores
        public EstadoSaludDetBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsEstadoSaludDet = new EstadoSaludDetDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            // The placeholder each Motor.CrearParam returns is spliced into the SQL, and the
            // parameter it creates is later filled by name through Motor.ValorParam, so the two
            // sets of names must stay equal.
            dcIns.CommandText = "Insert into EstadoSaludDet_TSS("
                + "CodEstadoSalud," +
                "CodEmpleado," +
                "CodAnamnesis," +
                "CodEscalaValores," +
                "Valor," +
                "Obs"
                + ") values("
                + Motor.CrearParam(dcIns, "CodEstadoSalud") + ","
                + Motor.CrearParam(dcIns, "CodEmpleado") + ","
                + Motor.CrearParam(dcIns, "CodAnamnesis") + ","
                + Motor.CrearParam(dcIns, "CodEscalaValores") + ","
                + Motor.CrearParam(dcIns, "Valor") + ","
                + Motor.CrearParam(dcIns, "Obs")
                + ")";
            // The three key columns are used only in the where clause, so Actualizar can change
            // CodEscalaValores, Valor and Obs but never move a row to another key.
            dcUpd.CommandText = "Update EstadoSaludDet_TSS set "
                + "CodEscalaValores=" + Motor.CrearParam(dcUpd, "CodEscalaValores") + ","
                + "Valor=" + Motor.CrearParam(dcUpd, "Valor") + ","
                + "Obs=" + Motor.CrearParam(dcUpd, "Obs")
                + " where CodEstadoSalud=" + Motor.CrearParam(dcUpd, "CodEstadoSalud")
                + " And CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado")
                + " And CodAnamnesis=" + Motor.CrearParam(dcUpd, "CodAnamnesis");
            dcDel.CommandText = "Delete from EstadoSaludDet_TSS "
                + " where CodEstadoSalud=" + Motor.CrearParam(dcDel, "CodEstadoSalud")
                + " And CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado")
                + " And CodAnamnesis=" + Motor.CrearParam(dcDel, "CodAnamnesis");
            // Uses the full three-part key, so the adapter loads only the rows that match every
            // value set in Seleccionar.
            dcSel.CommandText = "Select CodEstadoSalud,CodEmpleado,CodAnamnesis,CodEscalaValores,Valor,Obs from EstadoSaludDet_TSS "
                + " where CodEstadoSalud=" + Motor.CrearParam(dcSel, "CodEstadoSalud")
                + " And CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado")
                + " And CodAnamnesis=" + Motor.CrearParam(dcSel, "CodAnamnesis");
        }
        #endregion

        #region Métodos
        #region Dispose
        /// <summary>
        /// When disposing is true, the connection, the dataset and the four commands are disposed;
        /// the fields are set to null in both cases before the base Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsEstadoSaludDet.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsEstadoSaludDet = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Insertar
        /// <summary>
        /// Obs must not be null, because its ToString is part of the audit string, which is built
        /// before the permission check and the insert.
        /// </summary>
        public void Insertar(decimal CodEstadoSalud, decimal CodEmpleado, decimal CodAnamnesis, decimal CodEscalaValores,
        decimal Valor, object Obs)
        {
            String Pista = " CodEstadoSalud=" + CodEstadoSalud.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " CodAnamnesis=" + CodAnamnesis.ToString()
                + " CodEscalaValores=" + CodEscalaValores.ToString()
                + " Valor=" + Valor.ToString()
                + " Obs=" + Obs.ToString()
            ;
            // Permission is checked first and the audit entry is written only after the insert has
            // run, so a denied or failed insert records nothing.
            Motor.Seguridad.Permiso("EstadoSaludDet", "I");
            Motor.ValorParam(dcIns, "CodEstadoSalud", CodEstadoSalud);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "CodAnamnesis", CodAnamnesis);
            Motor.ValorParam(dcIns, "CodEscalaValores", CodEscalaValores);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SS", "EstadoSaludDet", "I", Pista);
        }
        #endregion

        #region Actualizar
        public void Actualizar(decimal CodEstadoSalud, decimal CodEmpleado, decimal CodAnamnesis, decimal CodEscalaValores,
        decimal Valor, object Obs)
        {
            String Pista = " CodEstadoSalud=" + CodEstadoSalud.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " CodAnamnesis=" + CodAnamnesis.ToString()
                + " CodEscalaValores=" + CodEscalaValores.ToString()
                + " Valor=" + Valor.ToString()
                + " Obs=" + Obs.ToString()
            ;
            // Requires the update right for EstadoSaludDet; the three key values locate the row.
            Motor.Seguridad.Permiso("EstadoSaludDet", "U");
            Motor.ValorParam(dcUpd, "CodEstadoSalud", CodEstadoSalud);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodAnamnesis", CodAnamnesis);
            Motor.ValorParam(dcUpd, "CodEscalaValores", CodEscalaValores);
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SS", "EstadoSaludDet", "U", Pista);
        }
        #endregion

        #region Seleccionar
        public void Seleccionar(decimal CodEstadoSalud, decimal CodEmpleado, decimal CodAnamnesis)
        {
            String Pista = " CodEstadoSalud=" + CodEstadoSalud.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " CodAnamnesis=" + CodAnamnesis.ToString()
            ;
            Motor.Seguridad.Permiso("EstadoSaludDet", "S");
            Motor.ValorParam(dcSel, "CodEstadoSalud", CodEstadoSalud);
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodAnamnesis", CodAnamnesis);
            // Loads into the same table name that DataSource reads, so Seleccionar must run before
            // DataSource returns this row.
            Motor.CargarDatos(dsEstadoSaludDet, daDatos, "EstadoSaludDet_TSS");
            Motor.Auditoria.Pista("SS", "EstadoSaludDet", "S", Pista);
        }
        #endregion

        #region Borrar
        public void Borrar(decimal CodEstadoSalud, decimal CodEmpleado, decimal CodAnamnesis)
        {
            String Pista = " CodEstadoSalud=" + CodEstadoSalud.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " CodAnamnesis=" + CodAnamnesis.ToString()
            ;
            // Requires the delete right; the row is removed by the full three-part key, and only
            // those codes go into the audit string.
            Motor.Seguridad.Permiso("EstadoSaludDet", "D");
            Motor.ValorParam(dcDel, "CodEstadoSalud", CodEstadoSalud);
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "CodAnamnesis", CodAnamnesis);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SS", "EstadoSaludDet", "D", Pista);
        }
        #endregion

        #region DataSourceDef
        public DataTable DataSource
        {
            get { return dsEstadoSaludDet.Tables["EstadoSaludDet_TSS"]; }
        }
        #endregion

        #region CargarFiltro
        /// <summary>
        /// Runs its query at once, unlike the header class's CargarFiltro; an empty string or
        /// DBNull argument drops that condition, and a null argument throws when ToString is called
        /// on it.
        /// </summary>
        public void CargarFiltro(object CodEstadoSalud, object CodEmpleado)
        {
            String sqlsel;
            String sqlwhere = "";
            // sqland starts as " Where " and becomes " And " after the first condition. For
            // CodEstadoSalud 5 and an empty CodEmpleado, the result is "... Where CodEstadoSalud="
            // followed by Motor.Sql.Numero("5"); with both empty there is no where clause, so
            // every row in the table is loaded.
            String sqland = " Where ";
            sqlsel = "Select CodEstadoSalud, CodEmpleado, CodAnamnesis, CodEscalaValores, Valor, Obs From EstadoSaludDet_TSS ";
            if (CodEstadoSalud.ToString() != "")
            {
                sqlwhere = sqland + "CodEstadoSalud=" + Motor.Sql.Numero(CodEstadoSalud.ToString()); sqland = " And ";
            }
            if (CodEmpleado.ToString() != "")
            {
                // If CodEstadoSalud was empty, sqland is still " Where ", so this condition
                // correctly starts the clause by itself.
                sqlwhere = sqlwhere + sqland + "CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString());
            }
            // A new command, dataset and adapter are created on each call, replacing whatever the
            // previous call left in these fields.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EstadoSaludDetFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = sqlsel + sqlwhere;
            // Both values are written into the SQL text through Motor.Sql.Numero rather than bound
            // as parameters, and the rows land in the Filtro table that DataSourceFiltro returns.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
        #endregion

        #region DataSourceFiltro
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
        #endregion
        #endregion
    }
    #endregion
}
