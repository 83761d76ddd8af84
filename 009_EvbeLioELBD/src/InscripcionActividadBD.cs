/*
 * Reads, adds and removes employees' sign-ups to activities through the Motor data layer, and
 * lists a programme's subprograms. The constructor builds one connection and three commands on it.
 * The select command dcSel is shared by CargarDatos and CargarDatosSubprogramas, and each
 * overwrites its text before loading. Rows land in tables of one dataset, so DataSource and
 * DataSourceSubprograma only hold rows after their matching load call.
 */
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
    public class InscripcionActividadBD : BaseBD
    {
        /// <summary>
        /// Holds both result tables for the object's lifetime, so the DataSource properties can
        /// return them after loading.
        /// </summary>
        private InscripcionActividadDs dsInscripcionActividad;
        private IDbConnection cnBD;
        private IDbCommand dcSel;
        private IDbCommand dcIns;
        private IDbCommand dcDel;
        private IDbDataAdapter daDatos;

        public InscripcionActividadBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsInscripcionActividad = new InscripcionActividadDs();
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            dcIns = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel itself, so it runs whatever text the most recent load call
            // set.
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        public void CargarDatos(decimal codEmpleado)
        {
            // Joins activity, subprogram, state, plan, zone-centre and employee-zone tables to
            // list the activities of work centres whose zones include the employee. Results are
            // limited to one activity state and ordered by start date. The employee code, and the
            // state code from Motor.LeerConfiguracion(1251, "2"), go into the text as literals.
            dcSel.CommandText =
                "SELECT ac.codactividad, sp.subprograma, ac.actividad, " +
                "ea.estadoactividad, ac.fechaini, ac.fechafin " +
                "FROM ActividadCronograma_TSO ac, SubProgramaPlanSegSal_TSO sp, " +
                "EstadoActividad_TSO ea, PlanSegSalTrabajo_TSO pst, " +
                "ZonaXCentroTrabajo_VISO zct, EmpleadoXZonaTrabajo_TSO ezt " +
                "WHERE sp.codsubprograma = ac.codsubprograma " +
                "AND ea.codestadoactividad = ac.codestadoactividad " +
                "AND pst.codplansegsaltrabajo = ac.codplansegsaltrabajo " +
                "AND zct.codcentrotrabajo = pst.codcentrotrabajo " +
                "AND ezt.codzona = zct.codzona AND ezt.codempleado = " +
                codEmpleado.ToString() + " AND ea.codestadoactividad = " +
                Motor.LeerConfiguracion(1251, "2") +
                " ORDER BY ac.fechaini";
            // Fills the "InscripcionActividad" table that DataSource returns.
            Motor.CargarDatos(dsInscripcionActividad,daDatos, "InscripcionActividad", true);
        }

        public void Insertar(decimal codActividad, decimal codEmpleado)
        {
            dcIns.CommandText =
                "INSERT INTO ActividadInscripcion_TSO (codactividad, codempleado) VALUES (" +
                Motor.CrearParam(dcIns, "CodActividad", codActividad) + ", " +
                Motor.CrearParam(dcIns, "CodEmpleado", codEmpleado) + ")";
            Motor.EjecutarNoQuery(dcIns);
        }

        public void Borrar(decimal codActividad, decimal codEmpleado)
        {
            dcDel.CommandText =
                "DELETE FROM ActividadInscripcion_TSO WHERE codactividad = " +
                Motor.CrearParam(dcDel, "CodActividad", codActividad) +
                " AND codempleado = " + Motor.CrearParam(dcDel, "CodEmpleado", codEmpleado);
            Motor.EjecutarNoQuery(dcDel);
        }

        public bool EstaInscrito(decimal codActividad, decimal codEmpleado)
        {
            // The codes are written into the text as literals here, not added through CrearParam.
            string strSql =
                "SELECT 1 FROM ActividadInscripcion_TSO WHERE codactividad = " +
                codActividad.ToString() + " AND codempleado = " + codEmpleado.ToString();
            string strInscrito = Motor.LeerEscalar(strSql, string.Empty).ToString();
            // With no matching row the string is empty, giving false; any returned value, such as
            // the selected 1, gives true.
            if (string.IsNullOrEmpty(strInscrito))
                return false;
            else
                return true;
        }

        /// <summary>The subprograms of a programme (SubProgramaPlanSegSal_TSO), read into DataSourceSubprograma.</summary>
        public void CargarDatosSubprogramas(decimal codPrograma)
        {
            dcSel.CommandText =
                "SELECT codsubprograma, subprograma FROM SubProgramaPlanSegSal_TSO WHERE codprograma = " +
                Motor.CrearParam(dcSel, "CodPrograma", codPrograma) + " ORDER BY subprograma";
            // Reuses the "Subprograma" table if an earlier call created it, otherwise adds it, so
            // repeated calls load into the same table.
            Motor.CargarDatos(dsInscripcionActividad.Tables.Contains("Subprograma") ? dsInscripcionActividad.Tables["Subprograma"]
                : dsInscripcionActividad.Tables.Add("Subprograma"), dcSel);
        }

        public DataTable DataSourceSubprograma
        {
            get
            {
                // Returns null until CargarDatosSubprogramas has created the table, since
                // DataTableCollection's name indexer gives null for a missing name.
                return dsInscripcionActividad.Tables["Subprograma"];
            }
        }

        /// <summary>
        /// Removes the employee's sign-up; a team sign-up (codEquipo not 0) removes the sign-ups of the whole team. The sign-ups
        /// of ActividadInscripcion_TSO keep no origin, so origen and modalidad only choose the team case through codEquipo.
        /// </summary>
        public void Borrar(decimal codActividad, decimal codEmpleado, decimal codEquipo, string origen, string modalidad)
        {
            // Example: codEquipo 0 behaves like Borrar(codActividad, codEmpleado), while codEquipo
            // 5 deletes every sign-up of the activity with team 5, whatever the employee.
            if (codEquipo == 0)
            {
                Borrar(codActividad, codEmpleado);
                return;
            }
            dcDel.CommandText =
                "DELETE FROM ActividadInscripcion_TSO WHERE codactividad = " +
                Motor.CrearParam(dcDel, "CodActividad", codActividad) +
                " AND codequipo = " + Motor.CrearParam(dcDel, "CodEquipo", codEquipo);
            Motor.EjecutarNoQuery(dcDel);
        }

        /// <summary>Whether the employee is signed up for the activity (ActividadInscripcion_TSO keeps no origin).</summary>
        public bool EstaInscrito(decimal codActividad, decimal codEmpleado, string origen)
        {
            return EstaInscrito(codActividad, codEmpleado);
        }

        public DataTable DataSource
        {
            get
            {
                return dsInscripcionActividad.Tables["InscripcionActividad"];
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Members are disposed only when called with disposing true; the fields are nulled in
            // both cases before the base class finishes.
            if (disposing)
            {
                dsInscripcionActividad.Dispose();
                cnBD.Dispose();
                dcSel.Dispose();
                dcIns.Dispose();
                dcDel.Dispose();
            }
            dsInscripcionActividad = null;
            cnBD = null;
            dcSel = null;
            dcIns = null;
            dcDel = null;
            base.Dispose(disposing);
        }
    }
}
