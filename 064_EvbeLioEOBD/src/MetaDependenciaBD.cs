/*
 * Reads and writes rows of MetaDependencia_TEO, each linking a meta code to a dependencia code
 * over a period that starts at FechaInicio and may end at FechaFin. The constructor opens no data
 * itself: it builds one shared connection and a set of commands whose SQL embeds the placeholders
 * returned by Motor.CrearParam. Each public method fills those parameters with Motor.ValorParam,
 * then either runs its command or loads rows into the shared MetaDS. It ends by writing an audit
 * entry through Motor.Auditoria.Pista. The three select methods all load into the same
 * "MetaDependencia_TEO" table, so callers read DataSource after calling one of them.
 */
using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Capa de Base de Datos para la entidad MetaDependencia_TEO.
    /// Provee acceso a los datos contra la base de datos.
    /// </summary>
    public class MetaDependenciaBD : BaseBD
    {
        /// <summary>
        /// Dataset shared by every select method; DataSource returns its "MetaDependencia_TEO"
        /// table.
        /// </summary>
        private MetaDS dsMeta;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSelPorDependencia;
        private IDbCommand dcSelPorMeta;
        /// <summary>
        /// Single connection that every command below is created on.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapters wrap the select commands so Motor.CargarDatos can fill dsMeta from them.
        /// </summary>
        private IDbDataAdapter daSelDep;
        private IDbDataAdapter daSelMeta;

        /// <summary>
        /// Comando para seleccionar filtrando por meta, nombre y dependencia.
        /// </summary>
        private IDbCommand dcSelFiltro;

        /// <summary>
        /// DataAdapter del comando de filtrado.
        /// </summary>
        private IDbDataAdapter daSelFiltro;

        /// <summary>
        /// Inicia una nueva instancia de la clase.
        /// </summary>
        public MetaDependenciaBD(Motor MotorBD) : base(MotorBD)
        {
            dsMeta = new MetaDS();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSelPorDependencia = Motor.CrearCommand(cnBD);
            dcSelPorMeta = Motor.CrearCommand(cnBD);
            daSelDep = Motor.CrearDataAdapter(dcSelPorDependencia);
            daSelMeta = Motor.CrearDataAdapter(dcSelPorMeta);
            dcSelFiltro = Motor.CrearCommand(cnBD);
            daSelFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // FechaFin may receive DBNull, leaving the period open-ended; the date parameters are
            // declared as DbType.Date with size 0.
            dcIns.CommandText = "Insert into MetaDependencia_TEO (CodMeta, CodDependencia, FechaInicio, FechaFin) values(" + Motor.CrearParam(dcIns, "CodMeta") + "," + Motor.CrearParam(dcIns, "CodDependencia") + "," + Motor.CrearParam(dcIns, "FechaInicio", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date, 0) + ")";
            // Only FechaFin changes; the row is found by CodMeta, CodDependencia and FechaInicio,
            // the same three values the delete command matches on.
            dcUpd.CommandText = "Update MetaDependencia_TEO set FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date, 0) + " where CodMeta=" + Motor.CrearParam(dcUpd, "CodMeta") + " and CodDependencia=" + Motor.CrearParam(dcUpd, "CodDependencia") + " and FechaInicio=" + Motor.CrearParam(dcUpd, "FechaInicio", DbType.Date, 0);
            dcDel.CommandText = "Delete from MetaDependencia_TEO where CodMeta=" + Motor.CrearParam(dcDel, "CodMeta") + " and CodDependencia=" + Motor.CrearParam(dcDel, "CodDependencia") + " and FechaInicio=" + Motor.CrearParam(dcDel, "FechaInicio", DbType.Date, 0);
            // Returns only periods active today: started on or before FechaHoy and with no end or
            // an end on or after it. A row whose FechaFin equals today's value still matches.
            dcSelPorDependencia.CommandText = "SELECT md.CodMeta, md.CodDependencia, m.Meta, md.FechaInicio, md.FechaFin FROM MetaDependencia_TEO md INNER JOIN Meta_TEO m ON m.CodMeta = md.CodMeta WHERE md.CodDependencia = " + Motor.CrearParam(dcSelPorDependencia, "CodDependencia") + " AND md.FechaInicio <= " + Motor.CrearParam(dcSelPorDependencia, "FechaHoy", DbType.Date, 0) + " AND (md.FechaFin IS NULL OR md.FechaFin >= " + Motor.CrearParam(dcSelPorDependencia, "FechaHoy", DbType.Date, 0) + ")";
            // No date condition here, so every period of the meta is returned, past and open
            // alike.
            dcSelPorMeta.CommandText = "SELECT md.CodMeta, md.CodDependencia, m.Meta, md.FechaInicio, md.FechaFin FROM MetaDependencia_TEO md INNER JOIN Meta_TEO m ON m.CodMeta = md.CodMeta WHERE md.CodMeta = " + Motor.CrearParam(dcSelPorMeta, "CodMeta");

            // Each filter is optional, because a NULL parameter makes its OR branch true. The name
            // test uses two parameters: Meta only decides whether the filter applies, while
            // MetaLike carries the wildcard pattern. Both sides are upper-cased so the match
            // ignores case.
            dcSelFiltro.CommandText = "SELECT md.CodMeta, md.CodDependencia, m.Meta, md.FechaInicio, md.FechaFin FROM MetaDependencia_TEO md INNER JOIN Meta_TEO m ON m.CodMeta = md.CodMeta WHERE (" + Motor.CrearParam(dcSelFiltro, "CodMeta") + " IS NULL OR md.CodMeta = " + Motor.CrearParam(dcSelFiltro, "CodMeta") + ") AND (" + Motor.CrearParam(dcSelFiltro, "Meta") + " IS NULL OR UPPER(m.Meta) LIKE UPPER(" + Motor.CrearParam(dcSelFiltro, "MetaLike") + ")) AND (" + Motor.CrearParam(dcSelFiltro, "CodDependencia") + " IS NULL OR md.CodDependencia = " + Motor.CrearParam(dcSelFiltro, "CodDependencia") + ") ORDER BY md.CodMeta, md.CodDependencia, md.FechaInicio";
        }

        /// <summary>
        /// Libera recursos del manejador de base de datos.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned objects are disposed only on an explicit Dispose; the fields are set to null
            // in either case.
            if (disposing)
            {
                if (cnBD != null) { cnBD.Dispose(); }
                if (dsMeta != null) { dsMeta.Dispose(); }
                if (dcIns != null) { dcIns.Dispose(); }
                if (dcUpd != null) { dcUpd.Dispose(); }
                if (dcDel != null) { dcDel.Dispose(); }
                if (dcSelPorDependencia != null) { dcSelPorDependencia.Dispose(); }
                if (dcSelPorMeta != null) { dcSelPorMeta.Dispose(); }
                if (dcSelFiltro != null) { dcSelFiltro.Dispose(); }
            }
            // Clearing the fields makes a second Dispose skip every object through the null checks
            // above.
            cnBD = null;
            dsMeta = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSelPorDependencia = null;
            dcSelPorMeta = null;
            dcSelFiltro = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserta un registro en la base de datos.
        /// </summary>
        public void Insertar(decimal codMeta, string codDependencia, DateTime fechaInicio, DateTime? fechaFin)
        {
            // Text used only for the audit entry and never sent to the database; a missing
            // FechaFin is written as "NULL".
            string Parametros = " CodMeta=" + codMeta.ToString() + " CodDependencia=" + codDependencia + " FechaInicio=" + fechaInicio.ToString() + " FechaFin=" + (fechaFin.HasValue ? fechaFin.Value.ToString() : "NULL");
            Motor.ValorParam(dcIns, "CodMeta", codMeta);
            Motor.ValorParam(dcIns, "CodDependencia", codDependencia);
            Motor.ValorParam(dcIns, "FechaInicio", fechaInicio);
            // A null fechaFin is stored as DBNull, which the dependencia query reads as a period
            // with no end.
            Motor.ValorParam(dcIns, "FechaFin", fechaFin.HasValue ? (object)fechaFin.Value : DBNull.Value);
            Motor.EjecutarNoQuery(dcIns);
            // Runs only after the insert returns; if the execution throws, this line is not
            // reached and no audit entry is written.
            Motor.Auditoria.Pista(codMeta, "EO", "MetaDependencia", "I", Parametros);
        }

        /// <summary>
        /// Actualiza la fecha de fin de un registro en la base de datos.
        /// </summary>
        public void ActualizarFechaFin(decimal codMeta, string codDependencia, DateTime fechaInicio, DateTime? fechaFin)
        {
            string Parametros = " CodMeta=" + codMeta.ToString() + " CodDependencia=" + codDependencia + " FechaInicio=" + fechaInicio.ToString() + " FechaFin=" + (fechaFin.HasValue ? fechaFin.Value.ToString() : "NULL");
            Motor.ValorParam(dcUpd, "CodMeta", codMeta);
            Motor.ValorParam(dcUpd, "CodDependencia", codDependencia);
            Motor.ValorParam(dcUpd, "FechaInicio", fechaInicio);
            // Passing null clears the end date, so the period becomes open-ended again and
            // reappears in SeleccionarPorDependencia.
            Motor.ValorParam(dcUpd, "FechaFin", fechaFin.HasValue ? (object)fechaFin.Value : DBNull.Value);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista(codMeta, "EO", "MetaDependencia", "U", Parametros);
        }

        /// <summary>
        /// Elimina un registro en la base de datos.
        /// </summary>
        public void Eliminar(decimal codMeta, string codDependencia, DateTime fechaInicio)
        {
            // Delete matches the full three-part key, so other periods of the same meta and
            // dependencia stay.
            string Parametros = " CodMeta=" + codMeta.ToString() + " CodDependencia=" + codDependencia + " FechaInicio=" + fechaInicio.ToString();
            Motor.ValorParam(dcDel, "CodMeta", codMeta);
            Motor.ValorParam(dcDel, "CodDependencia", codDependencia);
            Motor.ValorParam(dcDel, "FechaInicio", fechaInicio);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(codMeta, "EO", "MetaDependencia", "D", Parametros);
        }

        /// <summary>
        /// Selecciona el historial de metas por dependencia.
        /// </summary>
        public void SeleccionarPorDependencia(string codDependencia)
        {
            string Parametros = " CodDependencia=" + codDependencia;
            Motor.ValorParam(dcSelPorDependencia, "CodDependencia", codDependencia);
            // Uses the local clock for both FechaHoy placeholders in the query.
            Motor.ValorParam(dcSelPorDependencia, "FechaHoy", DateTime.Now);
            // Rows go into dsMeta's "MetaDependencia_TEO" table, the same table the other select
            // methods fill.
            Motor.CargarDatos(dsMeta, daSelDep, "MetaDependencia_TEO");
            // Unlike the other methods, the audit key here is the dependencia code string, since
            // no meta code is known.
            Motor.Auditoria.Pista(codDependencia, "EO", "MetaDependencia", "S", Parametros);
        }

        /// <summary>
        /// Selecciona el historial de metas por meta.
        /// </summary>
        public void SeleccionarPorMeta(decimal codMeta)
        {
            string Parametros = " CodMeta=" + codMeta.ToString();
            Motor.ValorParam(dcSelPorMeta, "CodMeta", codMeta);
            Motor.CargarDatos(dsMeta, daSelMeta, "MetaDependencia_TEO");
            Motor.Auditoria.Pista(codMeta, "EO", "MetaDependencia", "S", Parametros);
        }

        /// <summary>
        /// Selecciona metas filtradas por codigo, nombre y/o dependencia.
        /// Parametros nulos o vacios no se aplican al filtro.
        /// </summary>
        public void SeleccionarFiltro(decimal? codMeta, string meta, string codDependencia)
        {
            // Audit text records the raw arguments, including blank names, before they are turned
            // into DBNull.
            string Parametros = " CodMeta=" + (codMeta.HasValue ? codMeta.Value.ToString() : "NULL") + " Meta=" + meta + " CodDependencia=" + codDependencia;
            Motor.ValorParam(dcSelFiltro, "CodMeta", codMeta.HasValue ? (object)codMeta.Value : DBNull.Value);
            // A null, empty or whitespace-only name disables the filter. For example, "agua" sets
            // Meta to "agua" and MetaLike to "%agua%", while "  " sets both to DBNull.
            Motor.ValorParam(dcSelFiltro, "Meta", !string.IsNullOrWhiteSpace(meta) ? (object)meta : DBNull.Value);
            Motor.ValorParam(dcSelFiltro, "MetaLike", !string.IsNullOrWhiteSpace(meta) ? (object)("%" + meta + "%") : DBNull.Value);
            // As with the name, a blank dependencia code becomes DBNull and matches every
            // dependencia.
            Motor.ValorParam(dcSelFiltro, "CodDependencia", !string.IsNullOrWhiteSpace(codDependencia) ? (object)codDependencia : DBNull.Value);
            Motor.CargarDatos(dsMeta, daSelFiltro, "MetaDependencia_TEO");
            // No single code identifies this query, so 0 is passed as the audit key.
            Motor.Auditoria.Pista(0, "EO", "MetaDependencia", "S", Parametros);
        }

        /// <summary>
        /// Datos de la consulta.
        /// </summary>
        public DataTable DataSource
        {
            // Reflects whatever the most recent select loaded into the shared dataset.
            get { return dsMeta.Tables["MetaDependencia_TEO"]; }
        }

    }
}
