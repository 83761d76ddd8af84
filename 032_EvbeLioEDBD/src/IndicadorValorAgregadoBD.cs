/*
 * Manages the catalog of value-added indicators and the compliance factor each evaluated employee
 * gets on each indicator. The constructor prepares every command on one shared connection. Insert,
 * update and delete check the table permission and then the permission on the employee, execute,
 * and write the audit entry. Three loaders fill three separate datasets, which DataSource,
 * DataSourceDatos and DataSourceFiltro return. ValidaEmpleado and ValidaEvaluacion read a name for
 * a code, and Dispose releases the connection, commands and datasets.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Indicadores de valor agregado de la evaluación de administrativos (IndicadorValorAgregadoUC,
    /// EvaluacionEmpleadoAdministrativoUC, IndicadorValorAgregadoPrc): el catálogo IndicadorValorAgregado_TED y el factor de
    /// cumplimiento que cada evaluado obtiene en cada indicador, IndicadorValorxEmpleado_TED (evaluación, empleado,
    /// indicador).
    /// </summary>
    public class IndicadorValorAgregadoBD : BaseBD
    {
        /// <summary>
        /// Each loader has its own dataset: this typed one is for the employee's rows, dsDatos is
        /// for the catalog and dsFiltro is for the joined list.
        /// </summary>
        IndicadorValorAgregadoDs dsIndicadorValorAgregado;
        DataSet dsDatos;
        DataSet dsFiltro;
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        IDbCommand dcSelEmpleado;
        IDbCommand dcSelFiltro;

        public IndicadorValorAgregadoBD(Motor MotorBD) : base(MotorBD)
        {
            dsIndicadorValorAgregado = new IndicadorValorAgregadoDs();
            dsDatos = new DataSet();
            dsFiltro = new DataSet();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelEmpleado = Motor.CrearCommand(cnBD);
            dcSelFiltro = Motor.CrearCommand(cnBD);

            // The key of a row is evaluation, employee and indicator; the factor is the only value
            // the row carries.
            dcIns.CommandText = "Insert into IndicadorValorxEmpleado_TED(CodEvaluacion,CodEmpleado,CodIndicadorVlrA,CodFactorCumplimiento) values(" +
                Motor.CrearParam(dcIns, "CodEvaluacion") + "," +
                Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                Motor.CrearParam(dcIns, "CodIndicadorVlrA") + "," +
                Motor.CrearParam(dcIns, "CodFactorCumplimiento") + ")";

            // Only the factor changes. The three key values select the row.
            dcUpd.CommandText = "Update IndicadorValorxEmpleado_TED" +
                " set CodFactorCumplimiento=" + Motor.CrearParam(dcUpd, "CodFactorCumplimiento") +
                " where CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion") +
                " and CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") +
                " and CodIndicadorVlrA=" + Motor.CrearParam(dcUpd, "CodIndicadorVlrA");

            // There is no indicator condition, so every indicator of that employee in that
            // evaluation is deleted together.
            dcDel.CommandText = "Delete from IndicadorValorxEmpleado_TED" +
                " where CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion") +
                " and CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado");

            // Posicion 0 es el codigo del indicador: IndicadorValorAgregadoUC la lee de cada fila de la grilla.
            dcSel.CommandText = "Select CodIndicadorVlrA,IndicadorVlrA from IndicadorValorAgregado_TED order by CodIndicadorVlrA";

            // Returns the raw rows of one employee in one evaluation.
            dcSelEmpleado.CommandText = "Select CodEvaluacion,CodEmpleado,CodIndicadorVlrA,CodFactorCumplimiento from IndicadorValorxEmpleado_TED" +
                " where CodEmpleado=" + Motor.CrearParam(dcSelEmpleado, "CodEmpleado") +
                " and CodEvaluacion=" + Motor.CrearParam(dcSelEmpleado, "CodEvaluacion");

            // The inner join drops rows whose indicator is not in the catalog. The left join keeps
            // rows whose factor has no catalog entry, with FactorCumplimiento then null.
            dcSelFiltro.CommandText = "Select ie.CodIndicadorVlrA,i.IndicadorVlrA,ie.CodFactorCumplimiento,f.FactorCumplimiento" +
                " from IndicadorValorxEmpleado_TED ie" +
                " inner join IndicadorValorAgregado_TED i on i.CodIndicadorVlrA=ie.CodIndicadorVlrA" +
                " left join FactorCumplimiento_TED f on f.CodFactorCumplimiento=ie.CodFactorCumplimiento" +
                " where ie.CodEvaluacion=" + Motor.CrearParam(dcSelFiltro, "CodEvaluacion") +
                " and ie.CodEmpleado=" + Motor.CrearParam(dcSelFiltro, "CodEmpleado") +
                " order by ie.CodIndicadorVlrA";
        }

        /// <summary>
        /// This takes evaluation before employee, while Actualizar, Eliminar and Seleccionar2 take
        /// employee first, so callers must watch the argument order.
        /// </summary>
        public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal CodIndicadorVlrA, decimal CodFactorCumplimiento)
        {
            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " CodIndicadorVlrA=" + CodIndicadorVlrA.ToString();
            Motor.Seguridad.Permiso("IndicadorValorxEmpleado", "I");
            // The employee permission is checked after the table permission and before any
            // parameter is set.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "CodIndicadorVlrA", CodIndicadorVlrA);
            Motor.ValorParam(dcIns, "CodFactorCumplimiento", CodFactorCumplimiento);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("ED", "IndicadorValorxEmpleado", "I", Pk);
        }

        /// <summary>
        /// Argument order here is employee first, then evaluation, unlike Insertar.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodIndicadorVlrA, decimal CodFactorCumplimiento)
        {
            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " CodIndicadorVlrA=" + CodIndicadorVlrA.ToString();
            Motor.Seguridad.Permiso("IndicadorValorxEmpleado", "U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodIndicadorVlrA", CodIndicadorVlrA);
            Motor.ValorParam(dcUpd, "CodFactorCumplimiento", CodFactorCumplimiento);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("ED", "IndicadorValorxEmpleado", "U", Pk);
        }

        /// <summary>
        /// Borra todos los indicadores de valor agregado del evaluado en la evaluación.
        /// </summary>
        public void Eliminar(decimal CodEmpleado, decimal CodEvaluacion)
        {
            // The same two permission checks as Insertar run before the bulk delete.
            Motor.Seguridad.Permiso("IndicadorValorxEmpleado", "D");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("ED", "IndicadorValorxEmpleado", "D", " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString());
        }

        /// <summary>
        /// El catálogo de indicadores de valor agregado (DataSource).
        /// </summary>
        public void Seleccionar()
        {
            // The catalog read checks the read permission on IndicadorValorxEmpleado, not on the
            // catalog table.
            Motor.Seguridad.Permiso("IndicadorValorxEmpleado", "S");
            Motor.CargarDatos(dsDatos, Motor.CrearDataAdapter(dcSel), "IndicadorValorAgregado_TED");
        }

        /// <summary>
        /// Los factores que el evaluado tiene en la evaluación (DataSourceDatos).
        /// </summary>
        public void Seleccionar2(decimal CodEmpleado, decimal CodEvaluacion)
        {
            Motor.Seguridad.Permiso("IndicadorValorxEmpleado", "S");
            Motor.ValorParam(dcSelEmpleado, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSelEmpleado, "CodEvaluacion", CodEvaluacion);
            // Rows go into the IndicadorValorxEmpleado_TED table of the typed dataset that
            // DataSourceDatos reads.
            Motor.CargarDatos(dsIndicadorValorAgregado, Motor.CrearDataAdapter(dcSelEmpleado), "IndicadorValorxEmpleado_TED");
        }

        /// <summary>
        /// Los indicadores del evaluado con su descripción y factor (DataSourceFiltro).
        /// </summary>
        public void CargarFiltro(decimal CodEvaluacion, decimal CodEmpleado)
        {
            Motor.ValorParam(dcSelFiltro, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSelFiltro, "CodEmpleado", CodEmpleado);
            // Rows go into a table named Filtro in dsFiltro, which DataSourceFiltro reads.
            Motor.CargarDatos(dsFiltro, Motor.CrearDataAdapter(dcSelFiltro), "Filtro");
        }

        public string ValidaEmpleado(decimal CodEmpleado)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // Motor.Sql.Concat supplies the concatenation operator, so the query joins names
                // and surnames with a space on whatever database the Motor uses.
                dc.CommandText = "Select (Nombres " + Motor.Sql.Concat() + "' '" + Motor.Sql.Concat() + "Apellidos) AS Empleado From Empleado_VIPP Where CodEmpleado=" + Motor.CrearParam(dc, "CodEmpleado", CodEmpleado);
                // The value read, or the empty string passed as LeerEscalar's default, is returned
                // as text.
                return Motor.LeerEscalar(dc, "").ToString();
            }
        }

        public string ValidaEvaluacion(decimal CodEvaluacion)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "Select Evaluacion From Evaluacion_TED Where CodEvaluacion=" + Motor.CrearParam(dc, "CodEvaluacion", CodEvaluacion);
                // The same default and text conversion as ValidaEmpleado, here for the
                // evaluation's name.
                return Motor.LeerEscalar(dc, "").ToString();
            }
        }

        public DataTable DataSource
        {
            // dsDatos and dsFiltro start with no tables, so this property and DataSourceFiltro
            // return null until their loader has run once.
            get { return dsDatos.Tables["IndicadorValorAgregado_TED"]; }
        }

        public DataTable DataSourceDatos
        {
            get { return dsIndicadorValorAgregado.Tables["IndicadorValorxEmpleado_TED"]; }
        }

        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs only when disposing is true; the connection, the six commands and the three
                // datasets are all released before the base class cleanup.
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelEmpleado.Dispose();
                dcSelFiltro.Dispose();
                dsIndicadorValorAgregado.Dispose();
                dsDatos.Dispose();
                dsFiltro.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
