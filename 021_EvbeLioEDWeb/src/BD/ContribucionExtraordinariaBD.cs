/*
 * Builds the insert, update, delete and single-row select SQL for ContribucionExtraordinaria_TED
 * once in the constructor, all on one connection. Each call then reuses those commands by setting
 * named parameter values. Every write checks the table permission and the employee permission,
 * runs the command, then records an audit entry keyed by the evaluation code. Seleccionar loads
 * one key into the typed ContribucionExtraordinariaDs read through DataSource. CargarFiltro builds
 * a fresh command and DataSet read through DataSourceFiltro, so CargarFiltro must run before
 * DataSourceFiltro is used.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Lee y escribe las contribuciones extraordinarias de una evaluacion en ContribucionExtraordinaria_TED, con la misma llave
    /// que EvidenciaEvaluacionBD (CodEvaluacion, CodEmpleado, Secuencia) (ContribucionExtraordinariaUC, CalificacionEvaluacion2FltUC).
    /// </summary>
    public class ContribucionExtraordinariaBD : BaseBD
    {
        /// <summary>
        /// Typed DataSet that Seleccionar fills and DataSource exposes; it is created once and
        /// lives as long as this object.
        /// </summary>
        ContribucionExtraordinariaDs dsContribucionExtraordinaria;
        /// <summary>
        /// Stays null until CargarFiltro assigns it, so reading DataSourceFiltro before that throws
        /// NullReferenceException.
        /// </summary>
        DataSet dsFiltro;
        /// <summary>
        /// One connection shared by the four cached commands and by every filter command.
        /// </summary>
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;

        /// <summary>
        /// Motor.CrearParam returns the placeholder text spliced into the SQL, and ValorParam later
        /// sets values under the same name, so each name here must match the one used in the
        /// methods exactly.
        /// </summary>
        public ContribucionExtraordinariaBD(Motor MotorBD) : base(MotorBD)
        {
            dsContribucionExtraordinaria = new ContribucionExtraordinariaDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            dcIns.CommandText = "Insert into ContribucionExtraordinaria_TED(CodEvaluacion,CodEmpleado,Secuencia,ContribucionExtraordinaria,Evidencia,Puntaje,ValorMaximo) values(" +
                Motor.CrearParam(dcIns, "CodEvaluacion") + "," +
                Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                Motor.CrearParam(dcIns, "Secuencia") + "," +
                Motor.CrearParam(dcIns, "ContribucionExtraordinaria") + "," +
                Motor.CrearParam(dcIns, "Evidencia") + "," +
                Motor.CrearParam(dcIns, "Puntaje") + "," +
                Motor.CrearParam(dcIns, "ValorMaximo") + ")";

            // Only the four non-key columns change, because the three-part key appears only in the
            // where clause; moving a row to a new key means Borrar then Insertar.
            dcUpd.CommandText = "Update ContribucionExtraordinaria_TED" +
                " set ContribucionExtraordinaria=" + Motor.CrearParam(dcUpd, "ContribucionExtraordinaria") +
                ", Evidencia=" + Motor.CrearParam(dcUpd, "Evidencia") +
                ", Puntaje=" + Motor.CrearParam(dcUpd, "Puntaje") +
                ", ValorMaximo=" + Motor.CrearParam(dcUpd, "ValorMaximo") +
                " where CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion") +
                " And CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") +
                " And Secuencia=" + Motor.CrearParam(dcUpd, "Secuencia");

            dcDel.CommandText = "Delete from ContribucionExtraordinaria_TED" +
                " where CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion") +
                " And CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") +
                " And Secuencia=" + Motor.CrearParam(dcDel, "Secuencia");

            dcSel.CommandText = "Select CodEvaluacion,CodEmpleado,Secuencia,ContribucionExtraordinaria,Evidencia,Puntaje,ValorMaximo from ContribucionExtraordinaria_TED" +
                " where CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion") +
                " And CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") +
                " And Secuencia=" + Motor.CrearParam(dcSel, "Secuencia");
        }

        public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string ContribucionExtraordinaria, string Evidencia, decimal Puntaje, decimal ValorMaximo)
        {
            // Audit key text: evaluation 5, employee 120 and sequence 1 give CodEvaluacion=5
            // CodEmpleado=120 Secuencia=1 with a leading space.
            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString();
            // The table permission and the employee permission are checked before any parameter is
            // set or the insert runs.
            Motor.Seguridad.Permiso("ContribucionExtraordinaria", "I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "Secuencia", Secuencia);
            Motor.ValorParam(dcIns, "ContribucionExtraordinaria", ContribucionExtraordinaria);
            Motor.ValorParam(dcIns, "Evidencia", Evidencia);
            Motor.ValorParam(dcIns, "Puntaje", Puntaje);
            Motor.ValorParam(dcIns, "ValorMaximo", ValorMaximo);
            Motor.EjecutarNoQuery(dcIns);
            // The audit entry is keyed by the evaluation code, where EvaluacionMetaBD uses the
            // employee code, and is written only after EjecutarNoQuery returns.
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "ContribucionExtraordinaria", "I", Pk);
        }

        public void Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, string ContribucionExtraordinaria, string Evidencia, decimal Puntaje, decimal ValorMaximo)
        {
            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString();
            Motor.Seguridad.Permiso("ContribucionExtraordinaria", "U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpd, "ContribucionExtraordinaria", ContribucionExtraordinaria);
            Motor.ValorParam(dcUpd, "Evidencia", Evidencia);
            Motor.ValorParam(dcUpd, "Puntaje", Puntaje);
            Motor.ValorParam(dcUpd, "ValorMaximo", ValorMaximo);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "ContribucionExtraordinaria", "U", Pk);
        }

        public void Seleccionar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            // Reading checks only the table permission; no employee check is made and no audit
            // entry is written.
            Motor.Seguridad.Permiso("ContribucionExtraordinaria", "S");
            Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "Secuencia", Secuencia);
            // Rows load into the ContribucionExtraordinaria_TED table that DataSource returns, so
            // both must use the same table name.
            Motor.CargarDatos(dsContribucionExtraordinaria, Motor.CrearDataAdapter(dcSel), "ContribucionExtraordinaria_TED");
        }

        public void Borrar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia)
        {
            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString();
            Motor.Seguridad.Permiso("ContribucionExtraordinaria", "D");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "Secuencia", Secuencia);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "ContribucionExtraordinaria", "D", Pk);
        }

        /// <summary>
        /// Como EvidenciaEvaluacionBD.CargarFiltro: un argumento "" no filtra.
        /// </summary>
        public void CargarFiltro(string CodEvaluacion, string CodEmpleado)
        {
            // A new command on each call, on the shared connection, so filter parameters never
            // pile up on the cached commands.
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            string Condicion = "";
            // Concatenador starts as Where and becomes And after the first condition. Both
            // arguments empty give no where clause and every row; CodEvaluacion 7 alone gives
            // Where CodEvaluacion=...; both give Where CodEvaluacion=... And CodEmpleado=....
            string Concatenador = " Where ";
            if (CodEvaluacion != "")
            {
                Condicion = Condicion + Concatenador + "CodEvaluacion=" + Motor.CrearParam(dcSelFiltro, "CodEvaluacion");
                // decimal.Parse throws FormatException on non-numeric text, and
                // ArgumentNullException on null, since null is not equal to the empty string.
                Motor.ValorParam(dcSelFiltro, "CodEvaluacion", decimal.Parse(CodEvaluacion));
                Concatenador = " And ";
            }
            if (CodEmpleado != "")
            {
                Condicion = Condicion + Concatenador + "CodEmpleado=" + Motor.CrearParam(dcSelFiltro, "CodEmpleado");
                Motor.ValorParam(dcSelFiltro, "CodEmpleado", decimal.Parse(CodEmpleado));
            }
            dcSelFiltro.CommandText = "Select CodEvaluacion,CodEmpleado,Secuencia,ContribucionExtraordinaria,Evidencia,Puntaje,ValorMaximo from ContribucionExtraordinaria_TED" + Condicion;
            // A fresh DataSet on each call, so DataSourceFiltro shows only the latest filter's
            // rows.
            dsFiltro = new DataSet();
            Motor.CargarDatos(dsFiltro, Motor.CrearDataAdapter(dcSelFiltro), "Filtro");
        }

        /// <summary>
        /// Empty until Seleccionar loads rows; its name matches both the table Seleccionar loads
        /// into and the typed table ContribucionExtraordinariaDs registers.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsContribucionExtraordinaria.Tables["ContribucionExtraordinaria_TED"]; }
        }

        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
    }
}
