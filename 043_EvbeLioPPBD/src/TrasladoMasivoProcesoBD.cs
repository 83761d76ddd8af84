/*
 * Provides the data access for processing a mass transfer: it loads the transfer's vacancies, the
 * ranked option requests of valid applications and the resulting applied transfers into one typed
 * DataSet, and updates the state of options and of the transfer itself. All commands share one
 * connection created in the constructor and are reused with new parameter values on each call.
 * Every load and update first checks a permission through Motor.Seguridad and then writes an audit
 * trail entry through Motor.Auditoria. The occupancy tally used by ExisteVacante, GenerarOcupacion
 * and ExisteVacanteTotales lives only in the loaded VacanteTrasladoMasivo table, so
 * CargarVacantesTrasladoMasivo must run before them.
 */
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class TrasladoMasivoProcesoBD : BaseBD
    {
        /// <summary>
        /// State codes written to the Estado columns; Estado_Aplicado equals the literal 'A' that
        /// dcSelTralados filters on, and it is the value ExisteEstadoAplicado looks for.
        /// </summary>
        public const string Estado_Inicial = "I";
        public const string Estado_Aplicado = "A";
        public const string Estado_NoAplica = "N";

        /// <summary>
        /// Shared result set: the load methods fill its VacanteTrasladoMasivo, TrasladoMasivo and
        /// SolicitudTrasladoOpcion tables, and the vacancy checks read and change rows in it.
        /// </summary>
        public TrasladoMasivoProcesoDs dsTrasladoMasivoProceso;
        private IDbCommand dcSel;
        private IDbCommand dcSelSolOpc;
        private IDbCommand dcSelTralados;

        /// <summary>
        /// Single connection behind every command below; it is disposed together with this object.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosSolOpc;
        private IDbDataAdapter daDatosTralados;

        private IDbCommand dcUpdEstadoOpcion;
        private IDbCommand dcUpdEstadoOpcion2;
        private IDbCommand dcUpdEstadoTraslasdo;

        public DataSet dsFiltro;

        /// <summary>
        /// Creates every command on the same connection, wraps the three selects in data adapters
        /// and sets all SQL text once; the parameters are declared here through Motor.CrearParam
        /// and only receive values later through Motor.ValorParam.
        /// </summary>
        public TrasladoMasivoProcesoBD(Motor MotorBD) : base(MotorBD)
        {
            dsTrasladoMasivoProceso = new TrasladoMasivoProcesoDs();
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            dcSelSolOpc = Motor.CrearCommand(cnBD);
            dcSelTralados = Motor.CrearCommand(cnBD);
            dcUpdEstadoOpcion = Motor.CrearCommand(cnBD);
            dcUpdEstadoOpcion2 = Motor.CrearCommand(cnBD);

            dcUpdEstadoTraslasdo = Motor.CrearCommand(cnBD);


            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosSolOpc = Motor.CrearDataAdapter(dcSelSolOpc);
            daDatosTralados = Motor.CrearDataAdapter(dcSelTralados);

            // Returns one row per vacancy of the transfer with a literal 0 as NumVacantesOcupadas,
            // so the loaded occupancy tally starts at zero; a vacancy with NumVacantesTotales 3
            // loads as 0 of 3.
            dcSel.CommandText = "Select CodTrasladoMasivo," +
                                "CodDependencia," +
                                "CodAreaEducativa," +
                                "CodNivelDicta," +
                                "NumVacantesTotales," +
                                "0 NumVacantesOcupadas" +
                                " from VacanteTrasladoMasivo_TPP " +
                                " where CodTrasladoMasivo=" + Motor.CrearParam(dcSel, "CodTrasladoMasivo");


            // Lists the options of valid requests (EsValida='S') for the transfer, ranked by
            // Calificacion, then ValorCriterio, then surname and first name, all descending, with
            // each employee's options in ascending Opcion order, so rows of higher-ranked
            // employees come first and each employee's options follow in order of Opcion.
            dcSelSolOpc.CommandText = " Select So.CodTrasladoMasivo," +
                                       " Vin.NumVinculacion ," +
                                       "St.Calificacion," +
                                       "So.CodDependencia ," +
                                       "So.CodAreaEducativa," +
                                       "So.CodNivelDicta," +
                                       "So.Opcion" +
                                       " from Empleado_TPP Emp,Vinculacion_TPP Vin," +
                                       " SolicitudTrasladoMasivo_TPP St,SolicitudTrasladoOpcion_TPP So" +
                                       " Where Emp.CodEmpleado=Vin.CodEmpleado" +
                                       " and Vin.NumVinculacion=St.NumVinculacion" +
                                       " and So.NumVinculacion=St.NumVinculacion" +
                                       " and So.CodTrasladoMasivo=St.CodTrasladoMasivo" +
                                       " and St.EsValida='S'" +
                                       " and So.CodTrasladoMasivo=" + Motor.CrearParam(dcSelSolOpc, "CodTrasladoMasivo") +
                                       " order by St.Calificacion desc,St.ValorCriterio desc,Emp.Apellido1 desc,Emp.Nombre1 desc,So.Opcion asc";

            // Returns one row per option in state 'A' whose dependency, area and level match a
            // vacancy of the transfer, but only while the transfer itself is also in state 'A';
            // each row joins the vacancy's cost centre and work city to the transfer's
            // administrative act data.
            dcSelTralados.CommandText = "Select St.CodTrasladoMasivo,Stm.NumVinculacion,Stm.VinculacionDet,St.CodActoAdministrativo," +
                                        "St.FechaActoAdministrativo,St.NumeroActoAdministrativo, Vt.CodDependencia," +
                                        "Vt.CodAreaEducativa,Vt.CodNivelDicta,Vt.CodCentroCosto,Vt.CodCiudadUbicacionLaboral," +
                                        "St.FechaAplicacion " +
                " From TrasladoMasivo_TPP St,VacanteTrasladoMasivo_TPP Vt,SolicitudTrasladoMasivo_TPP Stm,SolicitudTrasladoOpcion_TPP Sto" +
            " Where Vt.CodTrasladoMasivo=St.CodTrasladoMasivo" +
              " and Stm.CodTrasladoMasivo=Vt.CodTrasladoMasivo" +
              " and Sto.CodDependencia=Vt.CodDependencia" +
              " and Sto.CodAreaEducativa=Vt.CodAreaEducativa" +
              " and Sto.CodNivelDicta=Vt.CodNivelDicta" +
              " and Stm.NumVinculacion=Sto.NumVinculacion" +
              " and Sto.CodTrasladoMasivo=Stm.CodTrasladoMasivo" +
              " and St.Estado='A'" +
              " and Sto.Estado='A'" +
              " and St.CodTrasladoMasivo=" + Motor.CrearParam(dcSelTralados, "CodTrasladoMasivo");



            // Sets the state of one option, identified by transfer, vinculación and option number.
            dcUpdEstadoOpcion.CommandText =
                "Update SolicitudTrasladoOpcion_TPP set Estado=" + Motor.CrearParam(dcUpdEstadoOpcion, "Estado") +
                " Where CodTrasladomasivo=" + Motor.CrearParam(dcUpdEstadoOpcion, "CodTrasladoMasivo") +
                " and Opcion=" + Motor.CrearParam(dcUpdEstadoOpcion, "Opcion") +
                " and NumVinculacion=" + Motor.CrearParam(dcUpdEstadoOpcion, "NumVinculacion");


            // Sets the same state on every option of the transfer in one statement.
            dcUpdEstadoOpcion2.CommandText =
                "Update SolicitudTrasladoOpcion_TPP set Estado=" + Motor.CrearParam(dcUpdEstadoOpcion2, "Estado") +
               " Where CodTrasladomasivo=" + Motor.CrearParam(dcUpdEstadoOpcion2, "CodTrasladoMasivo");

            dcUpdEstadoTraslasdo.CommandText =
             "Update TrasladoMasivo_TPP set Estado=" + Motor.CrearParam(dcUpdEstadoTraslasdo, "Estado") +
            " Where CodTrasladomasivo=" + Motor.CrearParam(dcUpdEstadoTraslasdo, "CodTrasladoMasivo");

        }

        /// <summary>
        /// Disposes the connection, the DataSet and the commands only when disposing is true, but
        /// clears the references in both cases before handing over to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {


                cnBD.Dispose();
                dsTrasladoMasivoProceso.Dispose();

                dcSelSolOpc.Dispose();
                dcSel.Dispose();
                dcSelTralados.Dispose();
                dcUpdEstadoOpcion.Dispose();
                dcUpdEstadoOpcion2.Dispose();
                dcUpdEstadoTraslasdo.Dispose();

            }


            cnBD = null;
            dsTrasladoMasivoProceso = null;
            dcSelSolOpc = null;
            dcSel = null;
            dcSelTralados = null;
            dcUpdEstadoOpcion = null;
            dcUpdEstadoOpcion2 = null;
            dcUpdEstadoTraslasdo = null;


            base.Dispose(disposing);

        }


        /// <summary>
        /// Needs the TrasladoMasivo select permission; vRegistro names the key in the audit entry.
        /// </summary>
        public void CargarVacantesTrasladoMasivo(decimal CodTrasladoMasivo)
        {
            string vRegistro = " CodTrasladoMasivo=" + CodTrasladoMasivo.ToString();
            Motor.Seguridad.Permiso("TrasladoMasivo", "S");
            Motor.ValorParam(dcSel, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.CargarDatos(dsTrasladoMasivoProceso, daDatos, "VacanteTrasladoMasivo");
            Motor.Auditoria.Pista("PP", "CargueVancantes", "S", vRegistro);
        }

        /// <summary>
        /// Loads the applied transfer rows into the TrasladoMasivo table; they appear only after
        /// the transfer and its options are in state 'A'.
        /// </summary>
        public void CargarTrasladoMasivo(decimal CodTrasladoMasivo)
        {
            string vRegistro = " CodTrasladoMasivo=" + CodTrasladoMasivo.ToString();
            Motor.Seguridad.Permiso("TrasladoMasivo", "S");
            Motor.ValorParam(dcSelTralados, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.CargarDatos(dsTrasladoMasivoProceso, daDatosTralados, "TrasladoMasivo");
            Motor.Auditoria.Pista("PP", "CargeTraslados", "S", vRegistro);
        }



        /// <summary>
        /// Loads the ranked option list into SolicitudTrasladoOpcion, the table that
        /// DataSourceTrasladoOpcion exposes.
        /// </summary>
        public void SolicitudTrasladoOpcion(decimal CodTrasladoMasivo)
        {
            string vRegistro = " CodTrasladoMasivo=" + CodTrasladoMasivo.ToString();
            Motor.Seguridad.Permiso("TrasladoMasivo", "S");
            Motor.ValorParam(dcSelSolOpc, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.CargarDatos(dsTrasladoMasivoProceso, daDatosSolOpc, "SolicitudTrasladoOpcion");
            Motor.Auditoria.Pista("PP", "SolicitudTrasladoOpcion", "S", vRegistro);
        }

        /// <summary>
        /// Updates one option; the permission checked is update on SolicitudTrasladoOpcion, and the
        /// audit entry records all four values, including the new state.
        /// </summary>
        public void ActualizarEstadoTrasladoOpcion(decimal CodTrasladoMasivo, decimal NumVinculacion, decimal Opcion, string Estado)
        {
            string vRegistro = "CodTrasladoMasivo=" + CodTrasladoMasivo.ToString() + " NumVinculacion=" + NumVinculacion.ToString() + " Opcion=" + Opcion.ToString() + " Estado=" + Estado;
            Motor.Seguridad.Permiso("SolicitudTrasladoOpcion", "U");

            Motor.ValorParam(dcUpdEstadoOpcion, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.ValorParam(dcUpdEstadoOpcion, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdEstadoOpcion, "Opcion", Opcion);
            Motor.ValorParam(dcUpdEstadoOpcion, "Estado", Estado);
            Motor.EjecutarNoQuery(dcUpdEstadoOpcion);
            Motor.Auditoria.Pista("PP", "SolicitudTrasladoOpcion", "U", vRegistro);
        }

        /// <summary>
        /// Overload that applies Estado to every option of the transfer through dcUpdEstadoOpcion2,
        /// under the same permission and audit keys.
        /// </summary>
        public void ActualizarEstadoTrasladoOpcion(decimal CodTrasladoMasivo, string Estado)
        {
            string vRegistro = "CodTrasladoMasivo=" + CodTrasladoMasivo.ToString() + " Estado=" + Estado;
            Motor.Seguridad.Permiso("SolicitudTrasladoOpcion", "U");

            Motor.ValorParam(dcUpdEstadoOpcion2, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.ValorParam(dcUpdEstadoOpcion2, "Estado", Estado);
            Motor.EjecutarNoQuery(dcUpdEstadoOpcion2);
            Motor.Auditoria.Pista("PP", "SolicitudTrasladoOpcion", "U", vRegistro);
        }

        /// <summary>
        /// Changes the transfer's own state; dcSelTralados returns rows only while this state is
        /// 'A'.
        /// </summary>
        public void ActualizarEstadoTrasladoMasivo(decimal CodTrasladoMasivo, string Estado)
        {
            string vRegistro = "CodTrasladoMasivo=" + CodTrasladoMasivo.ToString() + " Estado=" + Estado;
            Motor.Seguridad.Permiso("TrasladoMasivo", "U");

            Motor.ValorParam(dcUpdEstadoTraslasdo, "CodTrasladoMasivo", CodTrasladoMasivo);
            Motor.ValorParam(dcUpdEstadoTraslasdo, "Estado", Estado);
            Motor.EjecutarNoQuery(dcUpdEstadoTraslasdo);
            Motor.Auditoria.Pista("PP", "TrasladoMasivo", "U", vRegistro);
        }



        /// <summary>
        /// Compares the in-memory counters of the vacancy found by its four-part key: with 3 totals
        /// and 2 occupied it returns true, with 3 and 3 false. The vacancy must be present in the
        /// loaded table, because the found row is read directly.
        /// </summary>
        public bool ExisteVacante(decimal CodTrasladoMasivo, string CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta)
        {
            decimal vNumVacantesOcupadas = dsTrasladoMasivoProceso.VacanteTrasladoMasivo.FindByCodTrasladoMasivoCodDependenciaCodAreaEducativaCodNivelDicta(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta).NumVacantesOcupadas;
            decimal vNumVacantesTotales = dsTrasladoMasivoProceso.VacanteTrasladoMasivo.FindByCodTrasladoMasivoCodDependenciaCodAreaEducativaCodNivelDicta(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta).NumVacantesTotales;

            if (vNumVacantesOcupadas < vNumVacantesTotales)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Asks the database, not the DataSet, whether an option of this vinculación in the
        /// transfer is already in Estado_Aplicado. The keys are embedded as decimal text and the
        /// state is quoted through Motor.Sql.Cadena; the scalar result is parsed as a decimal, and
        /// any nonzero value, such as the selected 1, yields true.
        /// </summary>
        public bool ExisteEstadoAplicado(decimal CodTrasladoMasivo, decimal NumVinculacion)
        {
            string vSql;
            decimal v;
            v = 0;

            vSql = " Select 1 from SolicitudTrasladoOpcion_TPP where CodTrasladoMasivo=" + CodTrasladoMasivo.ToString() + " and NumVinculacion=" + NumVinculacion.ToString() +
                        " and Estado=" + Motor.Sql.Cadena(TrasladoMasivoProcesoBD.Estado_Aplicado);

            v = decimal.Parse(Motor.LeerEscalar(vSql, "0").ToString());

            if (v == 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Sums occupied and total places over all loaded vacancy rows and reports whether any
        /// place is left overall; rows of 2 of 3 and 1 of 1 give 3 &lt; 4, so true. An empty table
        /// gives 0 &lt; 0, so false.
        /// </summary>
        public bool ExisteVacanteTotales()
        {

            decimal vTotOcupados;
            vTotOcupados = 0;
            decimal vTotVacantes;
            vTotVacantes = 0;

            TrasladoMasivoProcesoDs.VacanteTrasladoMasivoDataTable tVacTras;
            tVacTras = dsTrasladoMasivoProceso.VacanteTrasladoMasivo;


            foreach (TrasladoMasivoProcesoDs.VacanteTrasladoMasivoRow Registro in tVacTras)
            {
                vTotOcupados = vTotOcupados + Registro.NumVacantesOcupadas;
                vTotVacantes = vTotVacantes + Registro.NumVacantesTotales;
            }

            if (vTotOcupados < vTotVacantes)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Adds one to the occupied counter of the matching vacancy; the change stays in the
        /// DataSet row, since no command of this class writes NumVacantesOcupadas. Calling it only
        /// after ExisteVacante returns true keeps the count at or below the total.
        /// </summary>
        public void GenerarOcupacion(decimal CodTrasladoMasivo, string CodDependencia, decimal CodAreaEducativa, decimal CodNivelDicta)
        {
            decimal vNumVacantesOcupadas = dsTrasladoMasivoProceso.VacanteTrasladoMasivo.FindByCodTrasladoMasivoCodDependenciaCodAreaEducativaCodNivelDicta(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta).NumVacantesOcupadas;
            dsTrasladoMasivoProceso.VacanteTrasladoMasivo.FindByCodTrasladoMasivoCodDependenciaCodAreaEducativaCodNivelDicta(CodTrasladoMasivo, CodDependencia, CodAreaEducativa, CodNivelDicta).NumVacantesOcupadas = vNumVacantesOcupadas + 1;
        }

        /// <summary>
        /// Exposes the loaded vacancy table by name, including the running occupancy counts kept by
        /// GenerarOcupacion.
        /// </summary>
        public DataTable DataSourceVacantes
        {
            get { return dsTrasladoMasivoProceso.Tables["VacanteTrasladoMasivo"]; }

        }

        public DataTable DataSourceTrasladoOpcion
        {
            get { return dsTrasladoMasivoProceso.Tables["SolicitudTrasladoOpcion"]; }

        }

    }
}
