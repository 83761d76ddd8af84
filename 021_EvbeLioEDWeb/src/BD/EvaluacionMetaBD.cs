/*
 * Prepares insert, update, delete and select commands for EvaluacionMeta_TED once in the
 * constructor, on one shared connection. The commands are keyed by the single code
 * CodEvaluacionMeta and reused by setting parameter values on each call. Insert and update check
 * the table and employee permissions, run the command, then write an audit entry keyed by the
 * employee; delete checks only the table permission. Seleccionar fills the typed EvaluacionMetaDs
 * behind DataSource, while CargarFiltro builds a per-call LIKE query whose rows land in the Filtro
 * table behind DataSourceFiltro.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Lee y escribe las metas de evaluacion de un empleado en EvaluacionMeta_TED (EvaluacionMetaFltUC, EvaluacionMetaUC).
    /// </summary>
    public class EvaluacionMetaBD : BaseBD
    {
        EvaluacionMetaDs dsEvaluacionMeta;
        DataSet dsFiltro;
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;

        public EvaluacionMetaBD(Motor MotorBD) : base(MotorBD)
        {
            dsEvaluacionMeta = new EvaluacionMetaDs();
            // Created here, unlike in ContribucionExtraordinariaBD, so reading DataSourceFiltro
            // before any CargarFiltro returns null from the Tables indexer and does not throw.
            dsFiltro = new DataSet();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            dcIns.CommandText = "Insert into EvaluacionMeta_TED(CodEvaluacionMeta,EvaluacionMeta,CodEvaluacion,CodEmpleado,Calificacion) values(" +
                Motor.CrearParam(dcIns, "CodEvaluacionMeta") + "," +
                Motor.CrearParam(dcIns, "EvaluacionMeta") + "," +
                Motor.CrearParam(dcIns, "CodEvaluacion") + "," +
                Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                Motor.CrearParam(dcIns, "Calificacion") + ")";

            // The key is CodEvaluacionMeta alone, so an update can move a goal to another
            // evaluation or employee.
            dcUpd.CommandText = "Update EvaluacionMeta_TED" +
                " set EvaluacionMeta=" + Motor.CrearParam(dcUpd, "EvaluacionMeta") +
                ", CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion") +
                ", CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") +
                ", Calificacion=" + Motor.CrearParam(dcUpd, "Calificacion") +
                " where CodEvaluacionMeta=" + Motor.CrearParam(dcUpd, "CodEvaluacionMeta");

            dcDel.CommandText = "Delete from EvaluacionMeta_TED where CodEvaluacionMeta=" + Motor.CrearParam(dcDel, "CodEvaluacionMeta");

            dcSel.CommandText = "Select CodEvaluacionMeta,EvaluacionMeta,CodEvaluacion,CodEmpleado,Calificacion from EvaluacionMeta_TED" +
                " where CodEvaluacionMeta=" + Motor.CrearParam(dcSel, "CodEvaluacionMeta");
        }

        public void Insertar(decimal CodEvaluacionMeta, string EvaluacionMeta, decimal CodEvaluacion, decimal CodEmpleado, decimal Calificacion)
        {
            // Audit key text: code 42 gives CodEvaluacionMeta=42 with a leading space.
            string Pk = " CodEvaluacionMeta=" + CodEvaluacionMeta.ToString();
            Motor.Seguridad.Permiso("EvaluacionMeta", "I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcIns, "CodEvaluacionMeta", CodEvaluacionMeta);
            Motor.ValorParam(dcIns, "EvaluacionMeta", EvaluacionMeta);
            Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "Calificacion", Calificacion);
            Motor.EjecutarNoQuery(dcIns);
            // The audit entry is keyed by the employee code and is written only after the insert
            // returns.
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionMeta", "I", Pk);
        }

        public void Actualizar(decimal CodEvaluacionMeta, string EvaluacionMeta, decimal CodEvaluacion, decimal CodEmpleado, decimal Calificacion)
        {
            string Pk = " CodEvaluacionMeta=" + CodEvaluacionMeta.ToString();
            Motor.Seguridad.Permiso("EvaluacionMeta", "U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcUpd, "CodEvaluacionMeta", CodEvaluacionMeta);
            Motor.ValorParam(dcUpd, "EvaluacionMeta", EvaluacionMeta);
            Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "Calificacion", Calificacion);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionMeta", "U", Pk);
        }

        /// <summary>
        /// Only the goal code is known here, so no employee permission is checked and the audit
        /// overload without a record code is used.
        /// </summary>
        public void Borrar(decimal CodEvaluacionMeta)
        {
            Motor.Seguridad.Permiso("EvaluacionMeta", "D");
            Motor.ValorParam(dcDel, "CodEvaluacionMeta", CodEvaluacionMeta);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("ED", "EvaluacionMeta", "D", " CodEvaluacionMeta=" + CodEvaluacionMeta.ToString());
        }

        public void Seleccionar(decimal CodEvaluacionMeta)
        {
            Motor.Seguridad.Permiso("EvaluacionMeta", "S");
            Motor.ValorParam(dcSel, "CodEvaluacionMeta", CodEvaluacionMeta);
            Motor.CargarDatos(dsEvaluacionMeta, Motor.CrearDataAdapter(dcSel), "EvaluacionMeta_TED");
        }

        /// <summary>
        /// Metas cuya descripcion contiene EvaluacionMeta; una evaluacion vacia o un empleado DBNull no filtran.
        /// </summary>
        public void CargarFiltro(string EvaluacionMeta, string CodEvaluacion, object CodEmpleado)
        {
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            // The LIKE condition is always present. EvaluacionMeta ven becomes %ven%, and empty or
            // null text becomes %%, which matches every non-null description; rows with a null
            // description never match LIKE.
            string sWhere = " where EvaluacionMeta like " + Motor.CrearParam(dcSelFiltro, "EvaluacionMeta");
            Motor.ValorParam(dcSelFiltro, "EvaluacionMeta", "%" + EvaluacionMeta + "%");
            // A null CodEvaluacion is not equal to the empty string, so decimal.Parse(null) throws
            // ArgumentNullException; non-numeric text throws FormatException.
            if (CodEvaluacion != "")
            {
                sWhere += " and CodEvaluacion=" + Motor.CrearParam(dcSelFiltro, "CodEvaluacion");
                Motor.ValorParam(dcSelFiltro, "CodEvaluacion", decimal.Parse(CodEvaluacion));
            }
            // Compared by reference with DBNull.Value: a C# null is not DBNull, so it still adds
            // the employee condition, and any other value is passed as given.
            if (CodEmpleado != DBNull.Value)
            {
                sWhere += " and CodEmpleado=" + Motor.CrearParam(dcSelFiltro, "CodEmpleado");
                Motor.ValorParam(dcSelFiltro, "CodEmpleado", CodEmpleado);
            }
            dcSelFiltro.CommandText = "Select CodEvaluacionMeta,EvaluacionMeta,CodEvaluacion,CodEmpleado,Calificacion from EvaluacionMeta_TED" + sWhere;
            // The permission is checked after the SQL is built but before any data is read.
            Motor.Seguridad.Permiso("EvaluacionMeta", "S");
            // Unlike ContribucionExtraordinariaBD, the same DataSet is reused on every call; what
            // happens to earlier Filtro rows depends on Motor.CargarDatos.
            Motor.CargarDatos(dsFiltro, Motor.CrearDataAdapter(dcSelFiltro), "Filtro");
        }

        public DataTable DataSource
        {
            get { return dsEvaluacionMeta.Tables["EvaluacionMeta_TED"]; }
        }

        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
    }
}
