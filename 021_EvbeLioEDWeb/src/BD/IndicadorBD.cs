/*
 * Runs insert, update, delete and read statements against the indicator table Indicador_TED
 * through the shared Motor. Every method except NumeroHijos calls Motor.Seguridad.Permiso first,
 * and each of the three writes records an audit entry after its statement returns. The constructor
 * builds one reusable command per statement on a single connection and registers their named
 * parameters. Each method then fills those parameters by the same names with ValorParam and
 * executes the command. Single-row reads land in the typed IndicadorDs table exposed as
 * DataSource, while the list read and the scoring read both load the untyped Filtro table exposed
 * as DataSourceFiltro.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Lee y escribe el arbol de indicadores de Indicador_TED (IndicadorFltUC, IndicadorUC). El codigo de un indicador
    /// empieza por el de su padre, asi que ordenar por codigo da el arbol en orden.
    /// </summary>
    public class IndicadorBD : BaseBD
    {
        /// <summary>
        /// This is the typed target of Seleccionar. DataSource reads its Indicador_TED table by
        /// name, and IndicadorDs registers the table under that name.
        /// </summary>
        IndicadorDs dsIndicador;
        /// <summary>
        /// This is an untyped DataSet. DataSourceFiltro returns null until a load has put a Filtro
        /// table into it.
        /// </summary>
        DataSet dsFiltro;
        /// <summary>
        /// One connection is shared by every command. The commands are built once and reused across
        /// calls, except the one that CalificarIndicadores creates for each call.
        /// </summary>
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        IDbCommand dcSelFiltro;
        IDbCommand dcHijos;

        public IndicadorBD(Motor MotorBD) : base(MotorBD)
        {
            dsIndicador = new IndicadorDs();
            dsFiltro = new DataSet();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dcHijos = Motor.CrearCommand(cnBD);

            // Each CrearParam call registers a named parameter on the command and returns the
            // placeholder text that is spliced into the SQL. The names given here are the ones
            // ValorParam must use later.
            dcIns.CommandText = "Insert into Indicador_TED(CodIndicador,Indicador,CodMetodoCalificacion,CodPadre,Porcentaje,Nivel,EsGrupo,CodArbolFormato) values(" +
                Motor.CrearParam(dcIns, "CodIndicador") + "," +
                Motor.CrearParam(dcIns, "Indicador") + "," +
                Motor.CrearParam(dcIns, "CodMetodoCalificacion") + "," +
                Motor.CrearParam(dcIns, "CodPadre") + "," +
                Motor.CrearParam(dcIns, "Porcentaje") + "," +
                Motor.CrearParam(dcIns, "Nivel") + "," +
                Motor.CrearParam(dcIns, "EsGrupo") + "," +
                Motor.CrearParam(dcIns, "CodArbolFormato") + ")";

            dcUpd.CommandText = "Update Indicador_TED" +
                " set Indicador=" + Motor.CrearParam(dcUpd, "Indicador") +
                ", CodMetodoCalificacion=" + Motor.CrearParam(dcUpd, "CodMetodoCalificacion") +
                ", CodPadre=" + Motor.CrearParam(dcUpd, "CodPadre") +
                ", Porcentaje=" + Motor.CrearParam(dcUpd, "Porcentaje") +
                ", Nivel=" + Motor.CrearParam(dcUpd, "Nivel") +
                ", EsGrupo=" + Motor.CrearParam(dcUpd, "EsGrupo") +
                ", CodArbolFormato=" + Motor.CrearParam(dcUpd, "CodArbolFormato") +
                " where CodIndicador=" + Motor.CrearParam(dcUpd, "CodIndicador");

            dcDel.CommandText = "Delete from Indicador_TED where CodIndicador=" + Motor.CrearParam(dcDel, "CodIndicador");

            dcSel.CommandText = "Select CodIndicador,Indicador,CodMetodoCalificacion,CodPadre,Porcentaje,Nivel,EsGrupo,CodArbolFormato from Indicador_TED" +
                " where CodIndicador=" + Motor.CrearParam(dcSel, "CodIndicador");

            // Posiciones que lee IndicadorFltUC: 0 codigo, 1 descripcion, 3 nivel, 4 EsGrupo, 6 porcentaje.
            dcSelFiltro.CommandText = "Select CodIndicador,Indicador,CodPadre,Nivel,EsGrupo,CodMetodoCalificacion,Porcentaje from Indicador_TED order by CodIndicador";

            // This counts direct children only, meaning rows whose CodPadre equals the given code,
            // and not deeper descendants.
            dcHijos.CommandText = "Select count(*) from Indicador_TED where CodPadre=" + Motor.CrearParam(dcHijos, "CodIndicador");
        }

        public void Insertar(string CodIndicador, string Indicador, object CodMetodoCalificacion, object CodPadre, decimal Porcentaje, decimal Nivel, string EsGrupo, decimal CodArbolFormato)
        {
            // This is the key text for the audit entry. For example, CodIndicador "0102" gives "
            // CodIndicador=0102".
            string Pk = " CodIndicador=" + CodIndicador;
            Motor.Seguridad.Permiso("Indicador", "I");
            Motor.ValorParam(dcIns, "CodIndicador", CodIndicador);
            Motor.ValorParam(dcIns, "Indicador", Indicador);
            // CodMetodoCalificacion and CodPadre are taken as object, unlike the other values, so
            // the caller supplies the value for rows with no method or no parent. IndicadorDs has
            // IsNull checks for exactly these two columns.
            Motor.ValorParam(dcIns, "CodMetodoCalificacion", CodMetodoCalificacion);
            Motor.ValorParam(dcIns, "CodPadre", CodPadre);
            Motor.ValorParam(dcIns, "Porcentaje", Porcentaje);
            Motor.ValorParam(dcIns, "Nivel", Nivel);
            Motor.ValorParam(dcIns, "EsGrupo", EsGrupo);
            Motor.ValorParam(dcIns, "CodArbolFormato", CodArbolFormato);
            // The audit entry is written only after this call returns, so if execution throws, no
            // entry is recorded.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("ED", "Indicador", "I", Pk);
        }

        public void Actualizar(string CodIndicador, string Indicador, object CodMetodoCalificacion, object CodPadre, decimal Porcentaje, decimal Nivel, string EsGrupo, decimal CodArbolFormato)
        {
            string Pk = " CodIndicador=" + CodIndicador;
            Motor.Seguridad.Permiso("Indicador", "U");
            // Every parameter is set on each call because the command object is shared, and any
            // parameter left unset would keep the value from the previous call.
            Motor.ValorParam(dcUpd, "CodIndicador", CodIndicador);
            Motor.ValorParam(dcUpd, "Indicador", Indicador);
            Motor.ValorParam(dcUpd, "CodMetodoCalificacion", CodMetodoCalificacion);
            Motor.ValorParam(dcUpd, "CodPadre", CodPadre);
            Motor.ValorParam(dcUpd, "Porcentaje", Porcentaje);
            Motor.ValorParam(dcUpd, "Nivel", Nivel);
            Motor.ValorParam(dcUpd, "EsGrupo", EsGrupo);
            Motor.ValorParam(dcUpd, "CodArbolFormato", CodArbolFormato);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("ED", "Indicador", "U", Pk);
        }

        public void Borrar(string CodIndicador)
        {
            Motor.Seguridad.Permiso("Indicador", "D");
            Motor.ValorParam(dcDel, "CodIndicador", CodIndicador);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("ED", "Indicador", "D", " CodIndicador=" + CodIndicador);
        }

        public void Seleccionar(string CodIndicador)
        {
            Motor.Seguridad.Permiso("Indicador", "S");
            Motor.ValorParam(dcSel, "CodIndicador", CodIndicador);
            // This loads the matching row into the Indicador_TED table of dsIndicador, and callers
            // read the result through DataSource.
            Motor.CargarDatos(dsIndicador, Motor.CrearDataAdapter(dcSel), "Indicador_TED");
        }

        public void LeerIndicadores()
        {
            Motor.Seguridad.Permiso("Indicador", "S");
            // This loads every indicator ordered by code. A child's code begins with its parent's
            // code, so this order walks the tree depth-first, for example 01, 0101, 010101, 0102,
            // 02.
            Motor.CargarDatos(dsFiltro, Motor.CrearDataAdapter(dcSelFiltro), "Filtro");
        }

        /// <summary>
        /// Los indicadores calificables (no grupos) del arbol que cuelga de CodIndicador, en DataSourceFiltro (la grilla
        /// de CalificacionEvaluacionDetUC lee el codigo en la celda 0 y el metodo de calificacion en la 8).
        /// </summary>
        public void CalificarIndicadores(string CodIndicador)
        {
            Motor.Seguridad.Permiso("Indicador", "S");
            // The command is built and disposed within this call, but it still runs on the shared
            // connection.
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // The LIKE pattern is the code followed by %, so "01" matches 01 itself and every
                // code beneath it, such as 0101 and 010203. A null code becomes "%" and matches
                // the whole table. The EsGrupo='N' condition then drops the group rows.
                dc.CommandText = "Select CodIndicador,Indicador,Porcentaje,CodMetodoCalificacion from Indicador_TED" +
                    " where CodIndicador like " + Motor.CrearParam(dc, "CodIndicador", (CodIndicador ?? string.Empty) + "%") +
                    " and EsGrupo='N' order by CodIndicador";
                // Clearing first means the Filtro table holds only the rows from this call, not
                // rows left by an earlier LeerIndicadores or CalificarIndicadores.
                if (dsFiltro.Tables.Contains("Filtro"))
                    dsFiltro.Tables["Filtro"].Clear();
                Motor.CargarDatos(dsFiltro, Motor.CrearDataAdapter(dc), "Filtro");
            }
        }

        public int NumeroHijos(string CodIndicador)
        {
            Motor.ValorParam(dcHijos, "CodIndicador", CodIndicador);
            // Convert.ToInt32 accepts whichever numeric type the provider returns for count(*). A
            // result of 0 means the indicator has no direct children.
            return Convert.ToInt32(Motor.LeerEscalar(dcHijos));
        }

        public DataTable DataSource
        {
            get { return dsIndicador.Tables["Indicador_TED"]; }
        }

        public DataTable DataSourceFiltro
        {
            // This is null until LeerIndicadores or CalificarIndicadores has loaded a Filtro
            // table.
            get { return dsFiltro.Tables["Filtro"]; }
        }
    }
}
