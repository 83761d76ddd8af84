/*
 * Gives insert, update, delete and single-row select on the Anamnesis_TSS table through four
 * commands built once in the constructor on one shared connection. It also offers a joined search
 * and three lookup list classes for the related type, unit and scale tables. Each of the four
 * table methods first builds an audit string from its arguments and checks the "Anamnesis"
 * permission with a one-letter action code. It then sets values on its prepared command, runs it,
 * and records an audit trail entry with that same code. DataSource reads the table that
 * Seleccionar loads.
 */
using System.Data;
using System.Configuration.Assemblies;
using System.Runtime;

using EVROLIN.HG.BD;


namespace EvbeLio.SS.BD
{
    /// <summary>
    /// Clase para el acceso a la base de datos
    /// </summary>
    public class AnamnesisBD : BaseBD
    {
        #region Atributos

        /// <summary>
        /// Holds the rows Seleccionar loads; DataSource exposes its Anamnesis_TSS table.
        /// </summary>
        private AnamnesisDs dsAnamnesis;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Every command in this class, including the filter ones, is created on this one
        /// connection.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;

        #endregion Atributos

        #region Metodos

        /// <summary>
        /// Constructor
        /// </summary>
        public AnamnesisBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsAnamnesis = new AnamnesisDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so whatever value Seleccionar later sets on dcSel decides
            // which row the adapter loads.
            daDatos = Motor.CrearDataAdapter(dcSel);


            // Each placeholder comes from CrearParam under a column name, and Insertar later sets
            // values under those same names, so renaming one side alone breaks the binding.
            dcIns.CommandText =
                "Insert into Anamnesis_TSS(" +
                    "CodAnamnesis," +
                    "CodAnamnesisTipo," +
                    "CodUnidad," +
                    "CodMaestroEscala," +
                    "Anamnesis" +
                  ") values(" +
                    Motor.CrearParam(dcIns, "CodAnamnesis") + "," +
                    Motor.CrearParam(dcIns, "CodAnamnesisTipo") + "," +
                    Motor.CrearParam(dcIns, "CodUnidad") + "," +
                    Motor.CrearParam(dcIns, "CodMaestroEscala") + "," +
                    Motor.CrearParam(dcIns, "Anamnesis") +
                    ")";


            // CodAnamnesis appears only in the where clause, so the key itself is never changed; a
            // code with no matching row updates zero rows.
            dcUpd.CommandText =
                   "Update Anamnesis_TSS set" +
                     " CodAnamnesisTipo=" + Motor.CrearParam(dcUpd, "CodAnamnesisTipo") + "," +
                     "CodUnidad=" + Motor.CrearParam(dcUpd, "CodUnidad") + "," +
                     "CodMaestroEscala=" + Motor.CrearParam(dcUpd, "CodMaestroEscala") + "," +
                     "Anamnesis=" + Motor.CrearParam(dcUpd, "Anamnesis") +
                   " where CodAnamnesis=" + Motor.CrearParam(dcUpd, "CodAnamnesis");


            // Deletes by key only, so at most the row with that CodAnamnesis is affected.
            dcDel.CommandText =
                "Delete from Anamnesis_TSS " +
                " where CodAnamnesis=" + Motor.CrearParam(dcDel, "CodAnamnesis");


            dcSel.CommandText = "Select CodAnamnesis,CodAnamnesisTipo,CodUnidad,CodMaestroEscala,Anamnesis from Anamnesis_TSS " +
                                " where CodAnamnesis=" + Motor.CrearParam(dcSel, "CodAnamnesis");
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed members are released only when disposing is true; the fields are set to null
            // in both cases before the base class runs.
            if (disposing)
            {
                cnBD.Dispose();
                dsAnamnesis.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsAnamnesis = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Insertar
        /// </summary>
        public void Insertar(
                decimal CodAnamnesis,
                decimal CodAnamnesisTipo,
                decimal CodUnidad,
                decimal CodMaestroEscala,
                string Anamnesis)
        {
            // The audit text is built before anything else, so a null Anamnesis makes ToString
            // throw before the permission check; CodAnamnesis 7 gives " CodAnamnesis=7
            // CodAnamnesisTipo=...".
            string strAuditoria =
                " CodAnamnesis=" + CodAnamnesis.ToString() +
                " CodAnamnesisTipo=" + CodAnamnesisTipo.ToString() +
                " CodUnidad=" + CodUnidad.ToString() +
                " CodMaestroEscala=" + CodMaestroEscala.ToString() +
                " Anamnesis=" + Anamnesis.ToString();
            // The permission is checked before any value is set or the statement runs.
            Motor.Seguridad.Permiso("Anamnesis", "I");

            Motor.ValorParam(dcIns, "CodAnamnesis", CodAnamnesis);
            Motor.ValorParam(dcIns, "CodAnamnesisTipo", CodAnamnesisTipo);
            Motor.ValorParam(dcIns, "CodUnidad", CodUnidad);
            Motor.ValorParam(dcIns, "CodMaestroEscala", CodMaestroEscala);
            Motor.ValorParam(dcIns, "Anamnesis", Anamnesis);

            Motor.EjecutarNoQuery(dcIns);

            // The trail is written only after EjecutarNoQuery returns, with the same "I" code used
            // for the permission.
            Motor.Auditoria.Pista("SS", "Anamnesis", "I", strAuditoria);
        }

        /// <summary>
        /// Actualizar
        /// </summary>
        public void Actualizar(
                decimal CodAnamnesis,
                decimal CodAnamnesisTipo,
                decimal CodUnidad,
                decimal CodMaestroEscala,
                string Anamnesis)
        {
            // Same order as Insertar: audit text, then permission "U", then values, execution and
            // trail.
            string strAuditoria =
                " CodAnamnesis=" + CodAnamnesis.ToString() +
                " CodAnamnesisTipo=" + CodAnamnesisTipo.ToString() +
                " CodUnidad=" + CodUnidad.ToString() +
                " CodMaestroEscala=" + CodMaestroEscala.ToString() +
                " Anamnesis=" + Anamnesis.ToString();
            Motor.Seguridad.Permiso("Anamnesis", "U");

            Motor.ValorParam(dcUpd, "CodAnamnesis", CodAnamnesis);
            Motor.ValorParam(dcUpd, "CodAnamnesisTipo", CodAnamnesisTipo);
            Motor.ValorParam(dcUpd, "CodUnidad", CodUnidad);
            Motor.ValorParam(dcUpd, "CodMaestroEscala", CodMaestroEscala);
            Motor.ValorParam(dcUpd, "Anamnesis", Anamnesis);

            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista("SS", "Anamnesis", "U", strAuditoria);
        }


        /// <summary>
        /// Seleccionar
        /// </summary>
        public void Seleccionar(decimal CodAnamnesis)
        {
            string strAuditoria =
                " CodAnamnesis=" + CodAnamnesis.ToString();
            Motor.Seguridad.Permiso("Anamnesis", "S");

            // Setting the key on dcSel is what steers daDatos, which was created around this
            // command.
            Motor.ValorParam(dcSel, "CodAnamnesis", CodAnamnesis);

            // Loads into a table named "Anamnesis_TSS", the name DataSource looks up.
            Motor.CargarDatos(dsAnamnesis, daDatos, "Anamnesis_TSS");
            Motor.Auditoria.Pista("SS", "Anamnesis", "S", strAuditoria);
        }
        /// <summary>
        /// Borrar
        /// </summary>
        public void Borrar(decimal CodAnamnesis)
        {
            string strAuditoria =
                " CodAnamnesis=" + CodAnamnesis.ToString();
            Motor.Seguridad.Permiso("Anamnesis", "D");

            Motor.ValorParam(dcDel, "CodAnamnesis", CodAnamnesis);

            // The audit entry follows only once the delete has returned.
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("SS", "Anamnesis", "D", strAuditoria);
        }

        /// <summary>
        /// Origen de Datos de la Tabla Anamnesis
        /// </summary>
        public DataTable DataSource { get { return dsAnamnesis.Tables["Anamnesis_TSS"]; } }

        #endregion Metodos


        #region Filtros

        /// <summary>
        /// These three are replaced with new objects on every DataSourceFiltro call.
        /// </summary>
        IDbCommand dcSelFiltro;
        IDbDataAdapter daFiltro;
        AnamnesisFltDs dsFiltro;
        /// <summary>
        /// Creates a new command on cnBD whose text holds only the " AND ..." fragments for
        /// non-empty arguments, with values passed as strings, so a caller can append it to its own
        /// query. When both arguments are empty, no fragment is added.
        /// </summary>
        public IDbCommand CargarFiltro(object CodAnamnesisTipo, object CodUnidad)
        {
            IDbCommand dcParam;
            dcParam = Motor.CrearCommand(cnBD);
            {
                // An empty string or DBNull.Value, whose ToString is empty, skips the condition; a
                // null argument makes ToString throw.
                if (CodAnamnesisTipo.ToString() != "")
                    dcParam.CommandText += " AND CODANAMNESISTIPO = " + Motor.CrearParam(dcParam, "CODANAMNESISTIPO", CodAnamnesisTipo.ToString());
                if (CodUnidad.ToString() != "")
                    dcParam.CommandText += " AND CODUNIDAD=" + Motor.CrearParam(dcParam, "CODUNIDAD", CodUnidad.ToString());
            }

            return dcParam;
        }


        public DataTable DataSourceFiltro(object CodAnamnesisTipo)
        {
            // "1=1" lets every optional condition start with AND. The inner joins leave out rows
            // that lack a matching type, unit or scale.
            string strSQL =
                    @"select 
                        an.CODANAMNESIS,
                        an.codanamnesistipo,
                        an.codunidad,
                        an.codmaestroescala,
                        an.anamnesis,
                        ant.anamnesistipo,
                        u.unidad,
                        m.maestroescala
                        from  Anamnesis_TSS AN
                        inner join  anamnesistipo_tss ANT on ant.codanamnesistipo = an.codanamnesistipo
                        inner join unidad_tss U on U.codunidad= an.codunidad
                        inner join maestroescala_tss m on m.codmaestroescala=an.codmaestroescala
                        where
                        1=1";

            // A fresh command is made on each call; its placeholder is created before the text is
            // assigned, below.
            dcSelFiltro = Motor.CrearCommand(cnBD);

            // With CodAnamnesisTipo 3, the query gains " AND an.CODANAMNESISTIPO = " plus a
            // placeholder holding the value "3"; an empty value returns all joined rows.
            if (CodAnamnesisTipo.ToString() != "")
                strSQL = strSQL + " AND an.CODANAMNESISTIPO = " + Motor.CrearParam(dcSelFiltro, "CODANAMNESISTIPO", CodAnamnesisTipo.ToString());

            dsFiltro = new AnamnesisFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // The text is only set here, after the optional condition has been appended to strSQL.
            dcSelFiltro.CommandText = strSQL;
            Motor.CargarDatos(dsFiltro, daFiltro, "Busqueda", true);
            // Returns the "Busqueda" table of the new dataset, so an earlier result is not updated
            // by later calls.
            return dsFiltro.Tables["Busqueda"];
        }

        #endregion Filtros
    }



    /// <summary>
    /// Listas de AnamnesisTipo_TSS
    /// </summary>
    public class AnamnesisTipoLsSel : LsSel
    {
        /// <summary>
        /// Passes the lookup table, its key column and its display column to LsSel, then stores the
        /// caller's AgregarItemTodo choice on the base.
        /// </summary>
        public AnamnesisTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "AnamnesisTipo_TSS", "CodAnamnesisTipo", "AnamnesisTipo", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }



    /// <summary>
    /// Listas de Unidad_TSS
    /// </summary>
    public class UnidadLsSel : LsSel
    {
        /// <summary>
        /// Same pattern for Unidad_TSS, keyed by CodUnidad and shown by Unidad.
        /// </summary>
        public UnidadLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "Unidad_TSS", "CodUnidad", "Unidad", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }

    /// <summary>
    /// Listas de MaestroEscala_TSS
    /// </summary>
    public class MaestroEscalaLsSel : LsSel
    {
        /// <summary>
        /// Same pattern for MaestroEscala_TSS, keyed by CodMaestroEscala and shown by
        /// MaestroEscala.
        /// </summary>
        public MaestroEscalaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "MaestroEscala_TSS", "CodMaestroEscala", "MaestroEscala", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
