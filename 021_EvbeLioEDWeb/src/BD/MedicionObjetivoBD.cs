/*
 * Reads, inserts, updates and deletes rows of MedicionObjetivo_TED, each identified by employee,
 * evaluation, objective and rating codes. Every operation first checks the "MedicionObjetivo"
 * permission with its action letter (S, I, U, D) and then the permission on the employee, and only
 * then runs its command. All commands share the one connection made in the constructor.
 * Seleccionar loads one row by its full key into the dataset behind DataSource, while CargarFiltro
 * loads a filtered list into a separate dataset behind DataSourceFiltro, so CargarFiltro must run
 * before DataSourceFiltro is read.
 */
using System;
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Lee, guarda y borra las mediciones de los objetivos de un empleado en MedicionObjetivo_TED, por empleado, evaluacion, objetivo y
    /// calificacion (MedicionObjetivoFltUC, MedicionObjetivoUC).
    /// </summary>
    public class MedicionObjetivoBD : BaseBD
    {
        /// <summary>
        /// Kept for the object's lifetime; Seleccionar loads into its "MedicionObjetivo_TED" table
        /// and DataSource reads it.
        /// </summary>
        MedicionObjetivoDs dsMedicionObjetivo;
        /// <summary>
        /// Null until the first CargarFiltro call, which replaces it with a new DataSet each time.
        /// </summary>
        DataSet dsFiltro;
        IDbConnection cnBD;
        /// <summary>
        /// Built once with its SQL and parameters; each Seleccionar call only sets new parameter
        /// values before loading.
        /// </summary>
        IDbCommand dcSel;

        public MedicionObjetivoBD(Motor MotorBD) : base(MotorBD)
        {
            dsMedicionObjetivo = new MedicionObjetivoDs();
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            dcSel.CommandText = "Select CodEmpleado,CodEvaluacion,CodObjetivo,CodCalificacion,MedicionObjetivo,Obs from MedicionObjetivo_TED" +
                " where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") +
                " And CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion") +
                " And CodObjetivo=" + Motor.CrearParam(dcSel, "CodObjetivo") +
                " And CodCalificacion=" + Motor.CrearParam(dcSel, "CodCalificacion");
        }

        public void Seleccionar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo, decimal CodCalificacion)
        {
            // Both permission checks come before any parameter is set or data is loaded.
            Motor.Seguridad.Permiso("MedicionObjetivo", "S");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel, "CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcSel, "CodCalificacion", CodCalificacion);
            Motor.CargarDatos(dsMedicionObjetivo, Motor.CrearDataAdapter(dcSel), "MedicionObjetivo_TED");
        }

        /// <summary>
        /// Adds one row with the full four-code key, the measurement and Obs; Obs is an object, so
        /// it is passed to its parameter exactly as given.
        /// </summary>
        public void Insertar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo, decimal CodCalificacion, decimal MedicionObjetivo, object Obs)
        {
            // A new command on the shared connection for each call.
            IDbCommand dcIns = Motor.CrearCommand(cnBD);
            dcIns.CommandText = "Insert into MedicionObjetivo_TED(CodEmpleado,CodEvaluacion,CodObjetivo,CodCalificacion,MedicionObjetivo,Obs) values(" +
                Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "CodObjetivo") + "," +
                Motor.CrearParam(dcIns, "CodCalificacion") + "," + Motor.CrearParam(dcIns, "MedicionObjetivo") + "," + Motor.CrearParam(dcIns, "Obs") + ")";
            Motor.Seguridad.Permiso("MedicionObjetivo", "I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns, "CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcIns, "CodCalificacion", CodCalificacion);
            Motor.ValorParam(dcIns, "MedicionObjetivo", MedicionObjetivo);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.EjecutarNoQuery(dcIns);
        }

        /// <summary>
        /// Changes only MedicionObjetivo and Obs on the row that matches all four codes; the key
        /// columns are never changed, and if no row matches, nothing is updated.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo, decimal CodCalificacion, decimal MedicionObjetivo, object Obs)
        {
            IDbCommand dcUpd = Motor.CrearCommand(cnBD);
            dcUpd.CommandText = "Update MedicionObjetivo_TED set MedicionObjetivo=" + Motor.CrearParam(dcUpd, "MedicionObjetivo") + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") +
                " where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") +
                " And CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion") +
                " And CodObjetivo=" + Motor.CrearParam(dcUpd, "CodObjetivo") +
                " And CodCalificacion=" + Motor.CrearParam(dcUpd, "CodCalificacion");
            Motor.Seguridad.Permiso("MedicionObjetivo", "U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcUpd, "MedicionObjetivo", MedicionObjetivo);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcUpd, "CodCalificacion", CodCalificacion);
            Motor.EjecutarNoQuery(dcUpd);
        }

        /// <summary>
        /// Removes only the row or rows that match all four codes.
        /// </summary>
        public void Borrar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo, decimal CodCalificacion)
        {
            IDbCommand dcDel = Motor.CrearCommand(cnBD);
            dcDel.CommandText = "Delete from MedicionObjetivo_TED" +
                " where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") +
                " And CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion") +
                " And CodObjetivo=" + Motor.CrearParam(dcDel, "CodObjetivo") +
                " And CodCalificacion=" + Motor.CrearParam(dcDel, "CodCalificacion");
            Motor.Seguridad.Permiso("MedicionObjetivo", "D");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcDel, "CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcDel, "CodCalificacion", CodCalificacion);
            Motor.EjecutarNoQuery(dcDel);
        }

        /// <summary>
        /// Mediciones del empleado; una evaluacion, objetivo o calificacion en 0 ("(todo)") no filtra.
        /// </summary>
        public void CargarFiltro(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo, decimal CodCalificacion)
        {
            // The command is built per call because the WHERE clause changes with the filters
            // given.
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            // The employee is always filtered, so results never cross employees.
            string Condicion = " where CodEmpleado=" + Motor.CrearParam(dcSelFiltro, "CodEmpleado");
            Motor.ValorParam(dcSelFiltro, "CodEmpleado", CodEmpleado);
            // A parameter is created and given a value only when its filter is used, so the
            // parameters always match the condition. Example: CodEvaluacion 5, CodObjetivo 0,
            // CodCalificacion 2 gives "where CodEmpleado=… And CodEvaluacion=… And
            // CodCalificacion=…".
            if (CodEvaluacion != 0)
            {
                Condicion += " And CodEvaluacion=" + Motor.CrearParam(dcSelFiltro, "CodEvaluacion");
                Motor.ValorParam(dcSelFiltro, "CodEvaluacion", CodEvaluacion);
            }
            if (CodObjetivo != 0)
            {
                Condicion += " And CodObjetivo=" + Motor.CrearParam(dcSelFiltro, "CodObjetivo");
                Motor.ValorParam(dcSelFiltro, "CodObjetivo", CodObjetivo);
            }
            if (CodCalificacion != 0)
            {
                Condicion += " And CodCalificacion=" + Motor.CrearParam(dcSelFiltro, "CodCalificacion");
                Motor.ValorParam(dcSelFiltro, "CodCalificacion", CodCalificacion);
            }
            // The SQL text is set only after every condition has been appended.
            dcSelFiltro.CommandText = "Select CodEmpleado,CodEvaluacion,CodObjetivo,CodCalificacion,MedicionObjetivo,Obs from MedicionObjetivo_TED" + Condicion;
            Motor.Seguridad.Permiso("MedicionObjetivo", "S");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            // A fresh DataSet drops the rows of any earlier filter, so results from different
            // calls never mix.
            dsFiltro = new DataSet();
            Motor.CargarDatos(dsFiltro, Motor.CrearDataAdapter(dcSelFiltro), "Filtro");
        }

        public DataTable DataSource
        {
            // Holds what the last Seleccionar call loaded into the long-lived dataset.
            get { return dsMedicionObjetivo.Tables["MedicionObjetivo_TED"]; }
        }

        public DataTable DataSourceFiltro
        {
            // Throws NullReferenceException if read before any CargarFiltro call, because dsFiltro
            // is still null.
            get { return dsFiltro.Tables["Filtro"]; }
        }
    }
}
