/*
 * Reads and writes the tables behind a salary increment run: employment details
 * (VinculacionDet_TPP), the cargo pay scale (CargoValor_TPP), the increment worklist
 * (Incremento_TPP) and retroactive novelties (NovRetroActivo_TCL). The constructor creates one
 * shared connection and four commands whose SQL never changes, so their methods only set parameter
 * values and run them, and work only between construction and Dispose. Loader methods fill typed
 * tables of the ProcesosDs dataset, which callers read through the Tabla* properties, while the
 * list readers rebuild dsDatos with a single "Datos" table. Most other methods create a connection
 * and command per call, run one scalar read or statement, and dispose both. NuevoVinculacionDet
 * yields the next detail number, the insert-select methods copy a source detail under such a
 * number with new dates and basics, and CerrarVinculacionDet or
 * BorrarEnTiempoVinculacionDetHistorico then change the source row.
 */
#region Espacios de nombres

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

#endregion Espacios de nombres

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Every statement goes through the Motor inherited from BaseBD, which creates connections,
    /// commands and parameters, runs reads and loads tables. The instance keeps state in fields:
    /// the four prepared commands, dsProcesos and the dsDatos/daDatos/dcDatos trio. Two calls that
    /// use the same field overlap, so they replace each other's parameter values or results.
    /// </summary>
    public class ProcesosBD : BaseBD
    {

        #region Constructor

        /// <summary>
        /// Order matters here: the dataset and connection must exist before the commands that
        /// depend on them. Each CommandText is built by concatenating placeholders returned by
        /// Motor.CrearParam, which also adds the parameter to that command. The later methods then
        /// only assign values by the same names through Motor.ValorParam.
        /// </summary>
        public ProcesosBD(Motor MotorBD) : base(MotorBD)
        {
            // Created first so that the Tabla* properties and DataSourceGrid resolve their tables
            // as soon as the object exists, before any loader has run.
            dsProcesos = new ProcesosDs();

            /// Crea commandos
            cnBD = Motor.CrearConnection();
            // Its text, assigned below, is an insert-select. It copies the detail row identified
            // by the VinculacionDet and NumVinculacion parameters into a new row numbered
            // VinculacionDetNew. It replaces FechaIni, FechaFin, Basico, BasicoEncargo and
            // FechaIniLiq with parameters, writes Sysdate into FechaCreacion, the constant 4 into
            // Origen and null into FechaFinLiq, and copies every other column, including Usuario,
            // from the source. If no source row matches, the statement inserts nothing.
            dcInsVinculacionDet = Motor.CrearCommand(cnBD);   /// Insertar Vinculación Detallada

            // Gets an update that sets FechaIni and FechaFin to null and stamps FechaModificacion
            // for one detail, keyed by VinculacionDet and NumVinculacion. The row itself is kept.
            // Because the loaders in this class require FechaIni IS NOT NULL, a blanked row drops
            // out of all of them.
            dcUpdVinculacionDetTiempo = Motor.CrearCommand(cnBD);   /// Confirmar Incremento

            // Gets a plain single-row insert into NovRetroActivo_TCL. The four date parameters,
            // FechaIni, FechaFin, FechaLiquidacion and ActoAdministrativoFecha, are created with
            // DbType.Date, and the remaining parameters are left untyped.
            dcInsNovIncrementoRetro = Motor.CrearCommand(cnBD);   /// Insertar NOVEDAD INCREMENTO RETROACTIVOS

            // Gets the same copy as dcInsVinculacionDet with these differences: CodCargoEmpresa
            // and Grado come from the CargoIncremento and GradoIncremento parameters, DetOrigen
            // comes from a parameter, and Origen is 5. BasicoEncargo is copied from the source row
            // rather than supplied.
            dcInsVincuIncreRetro = Motor.CrearCommand(cnBD); ///Insertar VINCULACION DETALLADA INCREMETO RETROACTIVO


            // The SELECT list must stay column-for-column aligned with the INSERT list. A
            // placeholder moved to a different position would silently write its value into the
            // wrong column, since both lists are plain text.
            dcInsVinculacionDet.CommandText = " insert into VinculacionDet_TPP(CodEmpleado, VinculacionDet, NumVinculacion, FechaIni, FechaFin, CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral,"
                    + " CodCentroCosto, Basico, CodTurno, CodSituacionLaboral, CodEncargo, BasicoEncargo, CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos, CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, TipoReg, RefNumvinculacion,"
                    + " RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion, Usuario, HorasTrab,"
                    + " CodAreaEducativaTecnica, Origen, DetOrigen, DetOrigen2, Grado, GradoEncargo, FechaIniLiq, FechaFinLiq, FechaLiqRetroActivo) "
                    + " Select CodEmpleado,"
                    + Motor.CrearParam(dcInsVinculacionDet, "VinculacionDetNew") + " ,NumVinculacion," + Motor.CrearParam(dcInsVinculacionDet, "FechaIni") + " ," + Motor.CrearParam(dcInsVinculacionDet, "FechaFin")
                    + " ,CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral, CodCentroCosto,"
                    + Motor.CrearParam(dcInsVinculacionDet, "BasicoNew") + " ,CodTurno, CodSituacionLaboral ,CodEncargo," + Motor.CrearParam(dcInsVinculacionDet, "BasicoEncargoNew")
                    + " ,CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos, CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, TipoReg, RefNumvinculacion,"
                    + " RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, Sysdate, Usuario, HorasTrab,"
                    + " CodAreaEducativaTecnica, 4, DetOrigen, DetOrigen2, Grado, GradoEncargo," + Motor.CrearParam(dcInsVinculacionDet, "FechaIniLiq")
                    + " , null, FechaLiqRetroActivo"
                    + " From VinculacionDet_TPP Where VinculacionDet=" + Motor.CrearParam(dcInsVinculacionDet, "VinculacionDet") + " and NumVinculacion=" + Motor.CrearParam(dcInsVinculacionDet, "NumVinculacion");

            /// Inserta las nuevas VINCULACIONES DETALLADAS en el tiempo 
            dcInsVincuIncreRetro.CommandText = " insert into VinculacionDet_TPP(CodEmpleado, VinculacionDet, NumVinculacion, FechaIni, FechaFin, CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral,"
                    + " CodCentroCosto, Basico, CodTurno, CodSituacionLaboral, CodEncargo, BasicoEncargo, CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos, CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, TipoReg, RefNumvinculacion,"
                    + " RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion, Usuario, HorasTrab,"
                    + " CodAreaEducativaTecnica, Origen, DetOrigen, DetOrigen2, Grado, GradoEncargo, FechaIniLiq, FechaFinLiq, FechaLiqRetroActivo) "
                    + " Select CodEmpleado,"
                    + Motor.CrearParam(dcInsVincuIncreRetro, "VinculacionDetNew") + " ,NumVinculacion," + Motor.CrearParam(dcInsVincuIncreRetro, "FechaIni") + " ," + Motor.CrearParam(dcInsVincuIncreRetro, "FechaFin")
                    + " ,CodEsquema," + Motor.CrearParam(dcInsVincuIncreRetro, "CargoIncremento") + ", CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral, CodCentroCosto,"
                    + Motor.CrearParam(dcInsVincuIncreRetro, "BasicoNew") + " ,CodTurno, CodSituacionLaboral ,CodEncargo,BasicoEncargo ,CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos, CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, TipoReg, RefNumvinculacion,"
                    + " RealVinculacionDet, RefVinculacionDet, CodAreaEducativa, CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, Sysdate, Usuario, HorasTrab,"
                    + " CodAreaEducativaTecnica, 5," + Motor.CrearParam(dcInsVincuIncreRetro, "DetOrigen") + ", DetOrigen2," + Motor.CrearParam(dcInsVincuIncreRetro, "GradoIncremento") + ", GradoEncargo," + Motor.CrearParam(dcInsVincuIncreRetro, "FechaIniLiq")
                    + " , null, FechaLiqRetroActivo"
                    + " From VinculacionDet_TPP Where VinculacionDet=" + Motor.CrearParam(dcInsVincuIncreRetro, "VinculacionDet") + " and NumVinculacion=" + Motor.CrearParam(dcInsVincuIncreRetro, "NumVinculacion");

            /// Borra en tiempo la vinculacion detallada
            dcUpdVinculacionDetTiempo.CommandText = "Update VinculacionDet_TPP set FechaIni=null,FechaFin=null, FechaModificacion=" + Motor.Sql.Now() + " "
                + " Where VinculacionDet=" + Motor.CrearParam(dcUpdVinculacionDetTiempo, "VinculacionDet") + " and NumVinculacion=" + Motor.CrearParam(dcUpdVinculacionDetTiempo, "NumVinculacion");

            /// Inserta la novedad retroactiva de INCREMENTO
            dcInsNovIncrementoRetro.CommandText = "Insert into NovRetroActivo_TCL(NumVinculacion,SecuenciaNovRetroActivo,FechaIni,FechaFin,FechaLiquidacion,CodActoAdministrativo,"
                + "ActoAdministrativoFecha,ActoAdministrativoNumero,Estado)"
                + "Values(" + Motor.CrearParam(dcInsNovIncrementoRetro, "NumVinculacion") + "," + Motor.CrearParam(dcInsNovIncrementoRetro, "SecuenciaNovRetroActivo") + "," + Motor.CrearParam(dcInsNovIncrementoRetro, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcInsNovIncrementoRetro, "FechaFin", DbType.Date) + "," + Motor.CrearParam(dcInsNovIncrementoRetro, "FechaLiquidacion", DbType.Date)
                + "," + Motor.CrearParam(dcInsNovIncrementoRetro, "CodActoAdministrativo") + "," + Motor.CrearParam(dcInsNovIncrementoRetro, "ActoAdministrativoFecha", DbType.Date) + "," + Motor.CrearParam(dcInsNovIncrementoRetro, "ActoAdministrativoNumero") + "," + Motor.CrearParam(dcInsNovIncrementoRetro, "Estado") + ")";
        }

        #endregion Constructor

        #region Destructor

        /// <summary>
        /// Managed objects are disposed only when disposing is true. The fields are set to null on
        /// both paths, so any use of the prepared commands or typed tables after Dispose fails with
        /// a NullReferenceException. The base class is disposed last, after the commands that were
        /// created on its Motor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dcUpdVinculacionDetTiempo.Dispose();
                dsProcesos.Dispose();
                dcInsVinculacionDet.Dispose();
                dcInsNovIncrementoRetro.Dispose();
                dcInsVincuIncreRetro.Dispose();

            }
            // Clearing the references on the finalizer path as well keeps the object from reaching
            // commands that the base Dispose may already have torn down.
            dcUpdVinculacionDetTiempo = null;
            dsProcesos = null;
            dcInsVinculacionDet = null;
            dcInsNovIncrementoRetro = null;
            dcInsVincuIncreRetro = null;
            base.Dispose(disposing);
        }

        #endregion Destructor

        #region Constantes
        /// <summary>
        /// TipoReg values for detail rows. The SQL in this class also uses the literals 1, 2 and 3
        /// directly, so these constants and those literals must change together.
        /// CerrarVinculacionDet writes the literal 1, and the Buscar/Existe methods compare against
        /// REG_ACTUAL, which renders as 2.
        /// </summary>
        public const decimal REG_HISTORICO = 1;
        /// <remarks>Para una vinculacion: Vigente o en inactivos</remarks> 
        public const decimal REG_ACTUAL = 2;
        /// <remarks>Para una vinculacion: para una mod de contrato futura</remarks> 
        public const decimal REG_PROYECTADO = 3;
        /// <remarks>Para una vinculacion: vinculaciones que no se han confirmado (proyectadas, estas no se ven en empleado)</remarks> 
        public const decimal REG_NOCONFIRMADO = 4;
        #endregion

        #region Tablas del DataSet
        /// <summary>
        /// Holds the typed tables that the loaders fill through Motor.CargarDatos and that the
        /// properties below expose by table name. It is created in the constructor and set to null
        /// in Dispose.
        /// </summary>
        public ProcesosDs dsProcesos;
        /// <summary>
        /// dsDatos, daDatos and dcDatos are replaced on every list read. The result table is
        /// always "Datos".
        /// </summary>
        public DataSet dsDatos;
        private IDbDataAdapter daDatos;
        /// <summary>
        /// The four prepared commands below all live on cnBD. Each call assigns every one of their
        /// parameters before executing, so no value from an earlier call is relied upon.
        /// </summary>
        private IDbCommand dcInsVinculacionDet;
        private IDbCommand dcInsVincuIncreRetro;
        private IDbCommand dcUpdVinculacionDetTiempo;
        private IDbCommand dcInsNovIncrementoRetro;
        /// <summary>
        /// LeerCargosLista, LeerEmpleadosLista and LeerPensionadosLista declare a local variable
        /// with this same name, so those three methods work on their own connection and never touch
        /// this field.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Set only for the duration of a list read and returned to null at the end of it, together
        /// with its connection being disposed.
        /// </summary>
        private IDbCommand dcDatos;
        public DataSet dsFiltro;

        #endregion Tablas del DataSet

        #region Propiedades

        /// <summary>
        /// Each property casts the table that dsProcesos holds under a fixed name, so the string
        /// must match the ProcesosDs table name exactly. This table is filled by
        /// CargarVinculacionesFecha, CargarVinculacionesActualizacion and
        /// CargarVinculacionesEmpleado. The last of these loads fewer columns and a constant 0 for
        /// CVBasico.
        /// </summary>
        public ProcesosDs.VincDetIncDataTable    TablaVincDetInc   
        {
            get { return ((ProcesosDs.VincDetIncDataTable) dsProcesos.Tables["VincDetInc"]); }
        }

        /// <summary>
        /// Filled by CargarVinculacionesRetroActivo through the data adapter overload of
        /// CargarDatos, which names the target table "IncrementoRetroActivo".
        /// </summary>
        public ProcesosDs.IncrementoRetroActivoDataTable TablaIncrementoRetroActivo
        {
            get { return ((ProcesosDs.IncrementoRetroActivoDataTable)dsProcesos.Tables["IncrementoRetroActivo"]); }
        }

        /// <summary>
        /// Filled by CargarCargoValorxFechaIncremento. DataSourceGrid returns the same table,
        /// untyped.
        /// </summary>
        public ProcesosDs.CargosIncrementoDataTable TablaCargosIncremento
        {
            get { return ((ProcesosDs.CargosIncrementoDataTable)dsProcesos.Tables["CargosIncremento"]); }
        }

        /// <summary>
        /// Filled by ObtenerCargoValor with the scale rows that match its optional filters.
        /// </summary>
        public ProcesosDs.CargoValorDataTable TablaCargoValor
        {
            get { return ((ProcesosDs.CargoValorDataTable)dsProcesos.Tables["CargoValor"]); }
        }        
        
        /// <summary>
        /// No method in this class loads this table. Incremento_TPP rows are written and read
        /// directly by InsertarIncrementoEmpleado, BorrarIncrementoEmpleado and
        /// CargarIncrementosEmpleado.
        /// </summary>
        public ProcesosDs.Incremento_TPPDataTable TablaIncremento
        {
            get { return ((ProcesosDs.Incremento_TPPDataTable)dsProcesos.Tables["Incremento_TPP"]); }
        }

        /// <summary>
        /// Filled by CargarIncrementosConcepto with the periodic novelties of one concept that are
        /// still open at the given date.
        /// </summary>
        public ProcesosDs.IncrementoConceptoDataTable TablaIncrementoConcepto
        {
            get { return ((ProcesosDs.IncrementoConceptoDataTable)dsProcesos.Tables["IncrementoConcepto"]); }
        }

        /// <summary>
        /// Filled by CargarIncrementosEmpleado, which joins the Incremento_TPP worklist to the
        /// matching detail rows.
        /// </summary>
        public ProcesosDs.IncrementoVinculacionDataTable TablaIncrementoVinculacion
        {
            get { return ((ProcesosDs.IncrementoVinculacionDataTable)dsProcesos.Tables["IncrementoVinculacion"]); }
        }
        
        #endregion Propiedades

        #region Incremento De Empleados

        /// <summary>
        /// Loads TablaVincDetInc with the candidate detail rows for an increment dated Fecha,
        /// together with the CargoValor basic (cvbasico) of each row's cargo and grado. A
        /// CodEsquemaGrupo or CodEmpleado of 0 means "no filter". Inactivos adds retired
        /// vinculaciones whose retirement falls on or after Fecha. The query and command live on a
        /// connection used only for this call.
        /// </summary>
        public void CargarVinculacionesFecha(DateTime Fecha, decimal CodEsquemaGrupo, decimal CodActoAdministrativo, string NumeroActoAdministrativo, bool Inactivos, decimal CodEmpleado)
        {
            string Sql = "";
            // aplica filtro de empleados
            string empleado = "";
            // Restricts the candidates to details whose CodEsquema belongs to the requested
            // esquema group. The group code is inlined as a number literal by Motor.Sql.Numero
            // rather than passed as a parameter.
            if (CodEsquemaGrupo != 0)
            {
                empleado += " AND EXISTS( SELECT 'X' FROM EsquemaGrupoDet_TCL eg WHERE vd.codesquema = eg.codesquema AND eg.codesquemagrupo = " + Motor.Sql.Numero(CodEsquemaGrupo) + ")";
            }

            // The same empleado string is appended to both halves of the UNION, so the employee
            // and group filters apply to active and retired rows alike.
            if (CodEmpleado != 0)
                empleado += " AND v.CodEmpleado = " + Motor.Sql.Numero(CodEmpleado);

            using (IDbConnection cnConsulta = Motor.CrearConnection())
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta))
            {
                cnConsulta.Open();

                // Active vinculaciones (CodVinculacionEstado = 1) with dated, non point-based
                // details of TipoReg 1, 2 or 3, joined through CargoEmpresa to CargoValor rows of
                // the same cargo and grado that have not ended before Fecha. A detail qualifies if
                // Fecha lies inside it, it starts on or after Fecha, or it has no FechaFin. For
                // example, with Fecha 2021-03-01, details 2021-01-01..2021-06-30 and
                // 2021-04-01..(open) are kept, while 2020-01-01..2020-12-31 is not. When
                // configuration 6226 reads "S", the CargoValor row must also share the detail's
                // CodEsquema.
                Sql = "SELECT * FROM ("
                + " SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, vd.fechaini, vd.Basico, vd.codencargo, vd.basicoencargo, cv.basico cvbasico, vd.fechainiliq, vd.codfrecuencia, vd.fechafin, vd.tiporeg, vd.Grado, vd.GradoEncargo, v.CodVinculacionEstado FROM VinculacionDet_tpp vd, CargoValor_tpp cv, CargoEmpresa_TPP ce, Vinculacion_TPP v"
                + " WHERE vd.CodCargoEmpresa = ce.CodCargoEmpresa AND v.NumVinculacion = vd.NumVinculacion AND cv.CodCargo=ce.CodCargo AND vd.grado = cv.grado AND vd.manejapuntos = 'N' AND vd.fechaini IS NOT NULL"
                + " AND ((" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + " between vd.FechaIni and vd.FechaFin) OR (vd.FechaIni >= " + Motor.Sql.Fecha(Fecha.ToShortDateString()) + ") OR ( vd.FechaFin is null)) "
                + " AND (cv.fechafin >= " + Motor.Sql.Fecha(Fecha.ToShortDateString()) + " OR cv.fechafin IS NULL) " //validación de niveles
                + " AND vd.TipoReg IN (1, 2, 3) AND v.CodVinculacionEstado = 1" + (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase) ? " and VD.CodEsquema = CV.CodEsquema " : "") + " AND NOT EXISTS("
                + "SELECT * FROM VinculacionDet_tpp VdN WHERE VdN.Numvinculacion=Vd.Numvinculacion AND vdn.vinculaciondet=vd.vinculaciondet "
                + " AND VdN.CodActoAdministrativo=" + Motor.CrearParam(dcConsulta, "CodActoAdministrativo") + " AND vdn.NumeroActoAdministrativo=" + Motor.CrearParam(dcConsulta, "NumeroActoAdministrativo") + ")" + empleado;

                // Without inactive vinculaciones, the single SELECT is closed here as the derived
                // table vd. With them, the UNION below is added before closing. UNION removes
                // duplicate rows across the two halves.
                if (!Inactivos)
                {
                    Sql += " ) vd";
                }
                else
                {
                    // The retired half takes only TipoReg 1 rows of vinculaciones with state 2,
                    // RetiroConfirmado 'S' and RetiroFecha on or after Fecha. Its date window
                    // drops the open-ended case: a detail must contain Fecha, or start on or after
                    // Fecha and have a FechaFin. The act values are referenced with
                    // Motor.NombreParam, so both halves use the parameters the first SELECT
                    // already created instead of adding them a second time.
                    Sql += " UNION SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, vd.fechaini, vd.Basico, vd.codencargo, vd.basicoencargo, cv.basico cvbasico, vd.fechainiliq, vd.codfrecuencia, vd.fechafin, vd.tiporeg, vd.Grado, vd.GradoEncargo, v.CodVinculacionEstado FROM VinculacionDet_tpp vd, CargoValor_tpp cv, CargoEmpresa_TPP ce, Vinculacion_TPP v"
                         + " WHERE vd.CodCargoEmpresa = ce.CodCargoEmpresa AND v.NumVinculacion = vd.NumVinculacion AND cv.CodCargo=ce.CodCargo AND vd.grado = cv.grado AND vd.manejapuntos = 'N'" + (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase) ? " and VD.CodEsquema = CV.CodEsquema " : "") + " AND vd.fechaini IS NOT NULL "
                    + " AND ((" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + " BETWEEN vd.FechaIni AND vd.FechaFin) OR (vd.FechaIni >= " + Motor.Sql.Fecha(Fecha.ToShortDateString()) + " AND vd.FechaFin IS NOT NULL)) AND (cv.fechafin >= " + Motor.Sql.Fecha(Fecha.ToShortDateString()) + " OR cv.fechafin IS NULL) " //validación de niveles
                         + " AND vd.TipoReg IN (1) AND v.CodVinculacionEstado = 2 AND v.RetiroConfirmado = 'S' AND v.RetiroFecha >= " + Motor.Sql.Fecha(Fecha.ToShortDateString())
                         + " AND NOT EXISTS(SELECT * FROM VinculacionDet_tpp VdN WHERE VdN.Numvinculacion=Vd.Numvinculacion AND vdn.vinculaciondet=vd.vinculaciondet "
                         + " AND VdN.CodActoAdministrativo=" + Motor.NombreParam("CodActoAdministrativo") + " AND vdn.NumeroActoAdministrativo=" + Motor.NombreParam("NumeroActoAdministrativo") + ")" + empleado + " ) vd";
                        
                }
                // The ordering groups each vinculación's details together in chronological order.
                // It is placed outside the derived table so that it covers both halves of the
                // UNION.
                Sql += " ORDER BY vd.NumVinculacion, vd.FechaIni";

                dcConsulta.CommandText = Sql;
                // These two values feed the NOT EXISTS clauses. Those clauses match on the row's
                // own NumVinculacion and VinculacionDet, so they drop every detail already stamped
                // with this act code and number. That lets a rerun for the same act skip the rows
                // it wrote before.
                Motor.ValorParam(dcConsulta, "CodActoAdministrativo", CodActoAdministrativo);
                Motor.ValorParam(dcConsulta, "NumeroActoAdministrativo", NumeroActoAdministrativo);
                Motor.CargarDatos(TablaVincDetInc, dcConsulta);
            }
        }

        /// <summary>
        /// Fills the IncrementoRetroActivo table with one vinculación's dated details of TipoReg 1,
        /// 2 or 3 that are still relevant at Fecha, leaving out those already stamped with the
        /// given act. The act values are typed object, so the caller may pass DBNull.Value.
        /// </summary>
        public void CargarVinculacionesRetroActivo(DateTime Fecha, decimal NumVinculacion, object CodActoAdministrativo, object NumeroActoAdministrativo)
        {
            // Unlike most methods, this command is created on the shared cnBD and is read through
            // a data adapter rather than loaded straight into a typed table.
            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            IDbDataAdapter daConsulta = Motor.CrearDataAdapter(dcConsulta);
            // A detail is kept if it started before Fecha and ends on or after it (or has no end),
            // or if it starts on or after Fecha. For Fecha 2022-02-01: 2021-12-01..2022-03-31 is
            // kept, 2022-05-01..(open) is kept, and 2021-01-01..2021-12-31 is dropped. Rows come
            // back ordered by start date within the vinculación.
            dcConsulta.CommandText =
                    " Select Vd.NumVinculacion,Vd.VinculacionDet,Vd.FechaIni,Vd.FechaFin,FechaIniLiq,FechaFinLiq,Basico,BasicoEncargo "
                    + " From VinculacionDet_TPP Vd where ((Vd.FechaIni<" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + " and (Vd.FechaFin>=" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + " or Vd.FechaFin is null))"
                    + " or Vd.FechaIni>=" + Motor.Sql.Fecha(Fecha.ToShortDateString()) + ") and Vd.NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion") + " and vd.FechaIni IS NOT NULL and TipoReg in(1,2,3)"
                    + " and Not Exists(Select *"
                    + " From VinculacionDet_tpp VdN where VdN.Numvinculacion=Vd.Numvinculacion and vdn.vinculaciondet=vd.vinculaciondet "
                    + " and VdN.CodActoAdministrativo=" + Motor.CrearParam(dcConsulta, "CodActoAdministrativo") + " and NumeroActoAdministrativo=" + Motor.CrearParam(dcConsulta, "NumeroActoAdministrativo") + ")"
                    + " order  by Vd.Numvinculacion,Vd.FechaIni";

            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcConsulta, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.CargarDatos(dsProcesos, daConsulta, "IncrementoRetroActivo");

            dcConsulta.Dispose();
            dcConsulta = null;
        }

        /// <summary>
        /// Fills the IncrementoConcepto table with the NovPeriodica_TCL rows of one concept that
        /// started strictly before Fecha and are open at Fecha (FechaFin null or on or after
        /// Fecha). They are limited to vinculaciones that have a TipoReg 2 detail in an esquema of
        /// the given group. The concept and group are inlined into the SQL rather than bound.
        /// </summary>
        public void CargarIncrementosConcepto(DateTime Fecha, decimal CodEsquemaGrupo, string CodConcepto)
        {
            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            IDbDataAdapter daConsulta = Motor.CrearDataAdapter(dcConsulta);

            dcConsulta.CommandText = "Select NovP.NumVinculacion,NovP.FechaIni,NovP.FechaFin,NovP.CodConcepto,NovP.Valor,NovP.ActoAdministrativofecha,NovP.ActoAdministrativoNumero,NovP.CodActoAdministrativo, NovP.Origen, NovP.DetOrigen,NovP.ValorTotal,NovP.ValorAcumulado,NovP.SecuenciaNovPeriodica,NovP.Estado "
                + " From NovPeriodica_TCL NovP where NovP.CodConcepto=" + Motor.Sql.Cadena(CodConcepto) + " and NovP.FechaIni<" + Motor.Sql.Fecha(Fecha) + " and "
                + "  (NovP.FechaFin is null or NovP.FechaFin>=" + Motor.Sql.Fecha(Fecha) + ") and exists( Select * from VinculacionDet_TPP Vd,EsquemaGrupoDet_TCL Egd"
                + " where Vd.NumVinculacion = NovP.NumVinculacion and Vd.CodEsquema=Egd.CodEsquema and Vd.TipoReg = 2 and Egd.Codesquemagrupo=" + CodEsquemaGrupo.ToString() + " )";

            Motor.CargarDatos(dsProcesos, daConsulta, "IncrementoConcepto");

            dcConsulta.Dispose();
            dcConsulta = null;
        }

        /// <summary>
        /// Reloads TablaVincDetInc for an act already applied. For each vinculación it finds the
        /// FechaIni of the detail that carries CodVinculacionNovedad 2 and this act's code, date
        /// and number, which is the value the first InsertarVinculacionDet overload writes. It then
        /// returns every dated detail starting on or after that date. If no such detail exists, the
        /// comparison against NULL keeps none of that vinculación's rows.
        /// </summary>
        public void CargarVinculacionesActualizacion(decimal CodEsquemaGrupo, decimal CodActoAdministrativo, DateTime FechaActoAdministrativo, string NumeroActoAdministrativo, decimal CodEmpleado)
        {
            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            // aplica filtro de empleados
            string empleado = "";
            // The employee parameter is created only when a positive code is given. With 0 or a
            // negative value, the condition and parameter are both absent and every employee in
            // the group is loaded.
            if (CodEmpleado > 0)
            {
                empleado = " AND vd.codempleado = " + Motor.CrearParam(dcConsulta, "CodEmpleado");
                Motor.ValorParam(dcConsulta, "CodEmpleado", CodEmpleado);
            }

            // The CargoValor row is chosen by cargo and grado and must not have ended before the
            // detail's own FechaIni, which differs from the Fecha-based check in
            // CargarVinculacionesFecha. The esquema group test sits inside the EXISTS subquery,
            // and the optional 6226 condition is placed there too.
            dcConsulta.CommandText = "Select VD.CodEmpleado,VD.NumVinculacion,VD.VinculacionDet,VD.FechaIni,VD.Basico,VD.CodEncargo,VD.BasicoEncargo,CV.Basico CVBasico,Vd.FechaIniLiq,Vd.CodFrecuencia,Vd.FechaFin,Vd.Grado,Vd.GradoEncargo "
                + " from  VinculacionDet_TPP Vd,CargoValor_TPP CV ,CargoEmpresa_TPP Ce  where 1 = 1 " + empleado
                + " and Vd.FechaIni>=( Select Vd2.FechaIni"
                + " From VinculacionDet_TPP Vd2 Where Vd2.NumVinculacion=Vd.Numvinculacion and Vd2.CodVinculacionNovedad=2 and Vd2.NumeroActoAdministrativo= " + Motor.Sql.ConvChar(Motor.CrearParam(dcConsulta, "NumeroActoAdministrativo")) +
                " and Vd2.FechaActoAdministrativo=" + Motor.CrearParam(dcConsulta, "FechaActoAdministrativo", System.Data.DbType.Date) +
                " and Vd2.CodActoAdministrativo=" + Motor.CrearParam(dcConsulta, "CodActoAdministrativo") + ") and Vd.FechaIni is not Null"
                + " and VD.CodCargoEmpresa =Ce.CodCargoEmpresa  and Ce.CodCargo =CV.CodCargo  and VD.Grado=CV.Grado and VD.ManejaPuntos='N' "
                + " and (CV.FechaFin >= Vd.FechaIni or CV.FechaFin is null) and exists(Select * from EsquemaGrupoDet_TCL EGD "
                + " where VD.CodEsquema = EGD.CodEsquema" + (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase) ? " and VD.CodEsquema = CV.CodEsquema " : "") + " and CodEsquemaGrupo=" + Motor.CrearParam(dcConsulta, "CodEsquemaGrupo") + ") order by VD.NumVinculacion";

            Motor.ValorParam(dcConsulta, "CodEsquemaGrupo", CodEsquemaGrupo);
            Motor.ValorParam(dcConsulta, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcConsulta, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcConsulta, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.CargarDatos(TablaVincDetInc, dcConsulta);

            dcConsulta.Dispose();
            dcConsulta = null;
        }

        /// <summary>
        /// Returns the CargoValor basic in force on Fecha for the cargo behind CodCargoEmpresa and
        /// for Grado. The Fecha parameter is created once and referenced a second time through
        /// Motor.NombreParam, so the start and end tests share one bound value.
        /// </summary>
        public decimal BasicoFecha(string CodCargoEmpresa, DateTime Fecha, string Grado)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "SELECT BASICO " +
                                        " FROM CARGOEMPRESA_TPP CE, CARGOVALOR_TPP CV" +
                                        " WHERE CE.CODCARGO = CV.CODCARGO AND CV.GRADO=" + Motor.CrearParam(dcConsulta, "Grado") + " AND CE.CODCARGOEMPRESA =" + Motor.CrearParam(dcConsulta, "CodCargoEmpresa") +
                                        " AND CV.FECHAINI<=" + Motor.CrearParam(dcConsulta, "Fecha", DbType.Date) + " AND (CV.FECHAFIN >= " + Motor.NombreParam("Fecha") + " OR CV.FECHAFIN IS NULL)";
            Motor.ValorParam(dcConsulta, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcConsulta, "Fecha", Fecha);
            Motor.ValorParam(dcConsulta, "Grado", Grado);
            // LeerEscalar is given -1m as its fallback, and that value is the signal for "no scale
            // row". A real basic of exactly -1 would be indistinguishable from it.
            decimal Basico = (decimal)Motor.LeerEscalar(dcConsulta, -1m);
            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
            // An empty result is turned into an ApplicationException naming the cargo and date
            // instead of being returned. Callers therefore never receive -1 as a basic.
            if (Basico == -1) throw new ApplicationException(string.Format("Error en funcion BasicoFecha. No existe informacion para CodCargoEmpresa={0} y Fecha={1}", CodCargoEmpresa, Fecha));

            return Basico;
        }

        /// <summary>
        /// Computes the next detail number of a vinculación as the current maximum plus one. With
        /// 0m as the fallback, a vinculación whose details have numbers 1, 2 and 7 gets 8. The
        /// number is only read here; nothing is reserved until an insert uses it.
        /// </summary>
        public decimal NuevoVinculacionDet(decimal NumVinculacion)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Select max(VinculacionDet) From VinculacionDet_TPP Where NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion");

            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            decimal NuevaVinculacionDet = (decimal)Motor.LeerEscalar(dcConsulta, 0m) + 1;

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;

            return NuevaVinculacionDet;
        }

        /// <summary>
        /// Overwrites Basico and BasicoEncargo of one detail in place and stamps FechaModificacion.
        /// No other column, date or TipoReg is touched.
        /// </summary>
        public void ActualizarBasico(decimal NumVinculacion, decimal VinculacionDet, decimal Basico, decimal BasicoEncargo)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Update VinculacionDet_TPP Set Basico=" + Motor.CrearParam(dcConsulta, "Basico") + ", BasicoEncargo=" + Motor.CrearParam(dcConsulta, "BasicoEncargo") + ", FechaModificacion=" + Motor.Sql.Now() + " Where NumVinculacion =" + Motor.CrearParam(dcConsulta, "NumVinculacion") + " and VinculacionDet=" + Motor.CrearParam(dcConsulta, "VinculacionDet");

            Motor.ValorParam(dcConsulta, "Basico", Basico);
            Motor.ValorParam(dcConsulta, "BasicoEncargo", BasicoEncargo);
            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "VinculacionDet", VinculacionDet);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Rewrites one detail in place with a new basic, CodCargoEmpresa and Grado, and stamps
        /// FechaModificacion. It mirrors the values the second InsertarVinculacionDet overload
        /// writes into a new row, but changes the existing row instead.
        /// </summary>
        public void ActualizarDatosIncrementosRetroActivos(decimal NumVinculacion, decimal VinculacionDet, decimal Basico, string CargoIncremento, string GradoIncremento)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Update VinculacionDet_TPP Set Basico=" + Motor.CrearParam(dcConsulta, "Basico") + ", CodCargoEmpresa=" + Motor.CrearParam(dcConsulta, "CargoIncremento") 
                + ", Grado=" + Motor.CrearParam(dcConsulta, "GradoIncremento") + ", FechaModificacion=" + Motor.Sql.Now() + " Where NumVinculacion =" + Motor.CrearParam(dcConsulta, "NumVinculacion") 
                + " and VinculacionDet=" + Motor.CrearParam(dcConsulta, "VinculacionDet");

            Motor.ValorParam(dcConsulta, "Basico", Basico);
            Motor.ValorParam(dcConsulta, "CargoIncremento", CargoIncremento);
            Motor.ValorParam(dcConsulta, "GradoIncremento", GradoIncremento);
            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "VinculacionDet", VinculacionDet);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Looks for details of the vinculación starting strictly after FechaIncremento that have
        /// no liquidation in state 'H' for that same detail. It returns the FechaIni that the
        /// scalar read yields, or DBNull.Value as the fallback when none exist.
        /// </summary>
        public object FechaMinRegNoPagados(decimal NumVinculacion, DateTime FechaIncremento)
        {
            object FechaRes;
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Select FechaIni from VinculacionDet_tpp Vd "
                            + " Where NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion") + " and FechaIni>" + Motor.CrearParam(dcConsulta, "FechaIncremento", DbType.Date) + " and Not exists(Select * from Liquidacion_TCL Lq Where Lq.NumVinculacion=Vd.NumVinculacion and "
                            + " Lq.VinculacionDet=Vd.VinculacionDet and lq.Estado='H')";
            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "FechaIncremento", FechaIncremento);
            FechaRes = Motor.LeerEscalar(dcConsulta, DBNull.Value);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;

            return FechaRes;
        }

        /// <summary>
        /// Returns the latest liquidation Fecha in state 'H' for the vinculación. When no such
        /// liquidation exists, MAX yields NULL and the caller gets a null-like value.
        /// </summary>
        public object FechaMaxPagada(decimal NumVinculacion)
        {
            object FechaRes;
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Select Max(Fecha) from Liquidacion_TCL " 
                            + "  Where NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion") + " and Estado='H'";
            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);            
            FechaRes = Motor.LeerEscalar(dcConsulta, DBNull.Value);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;

            return FechaRes;
        }

        /// <summary>
        /// Returns the number of the vinculación's TipoReg 2 (REG_ACTUAL) detail, or 0 through the
        /// "0" fallback when there is none. The scalar is parsed from its string form, so a
        /// null-like result must reach the fallback to avoid a parse failure.
        /// </summary>
        public decimal BuscarVinculacionDetActual(decimal NumVinculacion)
        {

            String Sql = "Select V.VinculacionDet from VinculacionDet_TPP V  Where  V.NumVinculacion = " + NumVinculacion.ToString() + " and TipoReg = " + REG_ACTUAL.ToString();
            decimal VinculacionDet = decimal.Parse((Motor.LeerEscalar(Sql, "0")).ToString());
            return VinculacionDet;
        }

        /// <summary>
        /// First tries the REG_ACTUAL detail. Only when that yields 0 does it take the detail whose
        /// FechaIni equals the latest FechaIni among TipoReg 1 and 2 rows. For example, with no
        /// TipoReg 2 row and TipoReg 1 rows starting 2020-01-01 (det 3) and 2021-01-01 (det 5), it
        /// returns 5.
        /// </summary>
        public decimal BuscarUltimaVinculacionDet(decimal NumVinculacion)
        {
            String Sql;
            decimal VinculacionDet = new decimal();
            Sql = "Select V.VinculacionDet from VinculacionDet_TPP V  Where  V.NumVinculacion = " + NumVinculacion.ToString() + " and TipoReg =" + REG_ACTUAL.ToString();
            VinculacionDet = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            if (VinculacionDet==0)
            {
                Sql = "Select V.VinculacionDet from VinculacionDet_TPP V  Where  V.NumVinculacion = " + NumVinculacion.ToString() + " and V.FechaIni=(Select max(Vd.FechaIni)"
                    + "from VinculacionDet_TPP vd Where vd.NumVinculacion=V.NumVinculacion and TipoReg in(1,2))";
                VinculacionDet = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());
            }


            return VinculacionDet;
        }

        /// <summary>
        /// Counts the vinculación's REG_ACTUAL details and returns true only for two or more, so
        /// zero and one both give false.
        /// </summary>
        public Boolean ExistenVariosTipoRegActivos(decimal NumVinculacion)
        {

            String Sql;
            decimal VinculacionDet = new decimal();
            Sql = "Select Count(V.VinculacionDet) from VinculacionDet_TPP V  Where  V.NumVinculacion = " + NumVinculacion.ToString() + " and TipoReg =" + REG_ACTUAL.ToString();
            VinculacionDet = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            if (VinculacionDet <= 1)
                return false;
            else
                return true;


        }

        /// <summary>
        /// Returns true when at least one REG_ACTUAL detail exists. Unlike
        /// ExistenVariosTipoRegActivos, a single row is enough.
        /// </summary>
        public Boolean ExisteVinculacionDetalleActivo(decimal NumVinculacion)
        {

            string Sql;
            decimal VinculacionDet = new decimal();

            Sql = "SELECT COUNT(*) FROM VinculacionDet_TPP vd WHERE vd.NumVinculacion = " + NumVinculacion.ToString() + " AND vd.TipoReg = " + REG_ACTUAL.ToString();
            VinculacionDet = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            if (VinculacionDet == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// devuelve true o false si el inicial del parametro es mayor a FechaFin
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="FechaRevision"></param>
        /// <returns></returns>
        public Boolean FechasVinculacionDetErroneas(decimal NumVinculacion, string FechaRevision)
        {
            String Sql;
            decimal Cantidad = new decimal();

            // Looks for details of this vinculación whose start is after their end (FechaIni >
            // FechaFin) among those starting on or after FechaRevision. Rows with a null FechaFin
            // never satisfy the comparison. FechaRevision is text handed to Motor.Sql.Fecha.
            Sql = " Select NumVinculacion from VinculacionDet_TPP Where FechaIni>FechaFin and FechaIni>=" + Motor.Sql.Fecha(FechaRevision)
                    + " And NumVinculacion=" + NumVinculacion.ToString();
            Cantidad = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            if (Cantidad <= 1)
                return false;
            else
                return true;


        }

        //se le valida al VinculacionDet parametro que no haya ningun otro registro con fecha mayor.
        public Boolean ValidarVinculacionConfirmacion(decimal NumVinculacion,decimal VinculacionDet)
        {
            String Sql;
            decimal Cantidad = new decimal();

            // Finds the latest FechaIni that lies strictly before the given detail's FechaIni,
            // then counts the vinculación's rows holding that date, and returns true only when
            // exactly one does. With details starting 2020-01-01 (one row) and the given one on
            // 2020-06-01, it returns true. Two rows on 2020-01-01, or no earlier row at all (MAX
            // is NULL, count 0), give false.
            Sql = "Select Count(VinculacionDet) from VinculacionDet_TPP V1 where V1.FechaIni=(Select max(V2.FechaIni) from VinculacionDet_TPP V2,vinculaciondet_tpp v3 Where V2.NumVinculacion=V1.NumVinculacion" +
                  " and V3.NumVinculacion=V2.NumVinculacion and V2.FechaIni<V3.FechaIni and V3.VinculacionDet="+VinculacionDet.ToString() +") and NumVinculacion="+NumVinculacion.ToString() +"";
                    
            Cantidad = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            if (Cantidad == 1)
                return true;
            else
                return false;
        }


        public Boolean FechasInicialErroneas(decimal NumVinculacion, string FechaRevision, decimal VinculacionDet)
        {
            String Sql;
            decimal Cantidad = new decimal();

            // Groups the vinculación's dated details from FechaRevision on by FechaIni, excluding
            // the given detail, and keeps only start dates held by more than one row. The query
            // detects several details that begin on the same day.
            Sql = " Select NumVinculacion from VinculacionDet_TPP where FechaIni is not null "
                + " and FechaIni>=" + Motor.Sql.Fecha(FechaRevision)
                + " and VinculacionDet <> " + VinculacionDet.ToString() 
                + " And NumVinculacion=" + NumVinculacion.ToString()
                + " group by NumVinculacion,FechaIni Having Count(*)>1";
            
            Cantidad = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            if (Cantidad <= 1)
                return false;
            else
                return true;


        }

        public Boolean FechasVinculacionDetCruzadas(decimal NumVinculacion, string FechaRevision)
        {
            String Sql;
            decimal Cantidad = new decimal();


            // A detail O qualifies when another detail D of the same vinculación starts later but
            // on or before O's end, or O has no end. This is the overlap test: O
            // 2021-01-01..2021-06-30 and D from 2021-05-01 overlap. Only TipoReg 1, 2 and 3 take
            // part, and O must start on or after FechaRevision.
            Sql = " Select  NumVinculacion from VinculacionDet_TPP O Where NumVinculacion=" + NumVinculacion.ToString() + " and O.TipoReg in(1,2,3) and O.FechaIni>=" +
                    Motor.Sql.Fecha(FechaRevision) +
                    " and  Exists(Select * from VinculacionDet_TPP D Where O.NumVinculacion=D.NumVinculacion " +
                    " and D.TipoReg in(1,2,3) and O.FechaIni<D.FechaIni  and (O.FechaFin>=D.FechaIni or O.FechaFin is null))";

            Cantidad = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            if (Cantidad <= 1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the latest FechaNomina of liquidations in state 'H' for one specific detail,
        /// limited to the given procedence codes. DBNull.Value is the fallback.
        /// </summary>
        public object ObtenerMaxFechaPagoRegDet(decimal NumVinculacion, decimal VinculacionDet, string CodProcedencias)
        {
            /// Obtiene la ultima FechaNomina de retroactivo del regdetalle 
            object MaxFechaPago;
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                // CodProcedencias is placed verbatim inside IN (...), so it must already be a
                // comma-separated list of SQL literals. The two key values are bound through the
                // CrearParam overload that also assigns the value.
                dcConsulta.CommandText = "SELECT MAX(FechaNomina) FROM Liquidacion_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion) 
                    + " AND VinculacionDet = " + Motor.CrearParam(dcConsulta, "VinculacionDet", VinculacionDet) + " AND Estado = 'H' AND CodProcedencia IN (" + CodProcedencias + ")";
                MaxFechaPago = Motor.LeerEscalar(dcConsulta, DBNull.Value);
            }
            return MaxFechaPago;
        }

        /// <summary>
        /// Single-code variant. It reads FechaNomina over all details of the vinculación and
        /// inlines both numbers into the SQL.
        /// </summary>
        public object ObtenerMaxFechaPago(decimal NumVinculacion, decimal CodProcedencia)
        {
            /// Obtiene la ultima fechanomina de retroactivo 
            string Sql = "Select Max(FechaNomina) from Liquidacion_TCL where NumVinculacion=" + NumVinculacion.ToString() + " and Estado='H' and CodProcedencia="+ CodProcedencia.ToString();
            object MaxFechaPago = Motor.LeerEscalar(Sql, DBNull.Value);
            return MaxFechaPago;
        }
        /// <summary>
        /// Reads the Fecha column rather than FechaNomina, across all details and for a list of
        /// procedence codes. CodProcedencias must be a ready-made comma-separated list, as in
        /// ObtenerMaxFechaPagoRegDet.
        /// </summary>
        public object ObtenerMaxFechaPago(decimal NumVinculacion, string CodProcedencias)
        {
            /// Obtiene la ultima fecha de retroactivo 
            object MaxFechaPago;
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                dcConsulta.CommandText = "SELECT MAX(Fecha) FROM Liquidacion_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion) + " AND Estado = 'H' AND CodProcedencia IN (" + CodProcedencias + ")";
                MaxFechaPago = Motor.LeerEscalar(dcConsulta, DBNull.Value);
            }
            return MaxFechaPago;
        }

        /// <summary>
        /// Runs arbitrary SQL text as a non-query on its own connection. Any values must already be
        /// embedded in the text.
        /// </summary>
        public void EjecutarQuery(string Sql)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);
            dcConsulta.CommandText = Sql;
            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Only the CommandText of dcSql is copied onto a fresh command on a new connection.
        /// Parameters attached to dcSql are not carried over, so the text must be self-contained.
        /// </summary>
        public void EjecutarQuery(IDbCommand dcSql)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);
            dcConsulta.CommandText = dcSql.CommandText;
            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Adds a detail numbered NuevaVinculacionDet by copying the source detail. It replaces
        /// dates, both basics, the act fields and the liquidation range, sets CodVinculacionNovedad
        /// 2 and Origen 4, records the current certificate user, and keeps TipoReg and all other
        /// columns from the source. CargarVinculacionesActualizacion later finds rows written here
        /// through that novelty code and the act.
        /// </summary>
        public void InsertarVinculacionDet(decimal NumVinculacion, decimal VinculacionDet, decimal NuevaVinculacionDet, DateTime NuevaFechaIni, object FechaFin, decimal NuevoBasico, decimal NuevoBasicoEncargo, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, object FechaIniLiq, object FechaFinLiq)
        {
        
            IDbConnection cnConsulta;
            IDbCommand dcConsulta;
            IDbCommand dcConsulta1;

            String FechaIni = " ";
            cnConsulta = Motor.CrearConnection();
            dcConsulta = Motor.CrearCommand(cnConsulta);
            dcConsulta1 = Motor.CrearCommand(cnConsulta);

            // FechaIngresoEmpresa is read first with " " as the fallback. That sentinel lets the
            // check below tell "no value" apart from a real date before anything is parsed.
            dcConsulta1.CommandText = " Select FechaIngresoEmpresa from Vinculacion_TPP where NumVinculacion=" + NumVinculacion.ToString();
            object FechaTemporal = Motor.LeerEscalar(dcConsulta1, " ");
            /// Obtiene la fecha de ingreso para validar que no se meta un registro en un periodo que aun no corresponde con el vigente
            /// Coincide con la pantalla de Vinculaciones
            if (FechaTemporal.ToString() != " ")
            {
                // The new start is clamped to the hire date. With a hire date of 2021-05-10 and
                // NuevaFechaIni 2021-01-01, the row is written starting 2021-05-10. A
                // NuevaFechaIni after the hire date is kept unchanged.
                FechaIni = DateTime.Parse(FechaTemporal.ToString()).ToShortDateString();
                if (Fecha.ParseFecha(FechaIni) > NuevaFechaIni)
                    NuevaFechaIni = Fecha.ParseFecha(FechaIni);
            }

            // The FechaFin and liquidation dates are typed object so the caller can pass
            // DBNull.Value for an open end. The insert copies nothing if no source row matches
            // NumVinculacion and VinculacionDet.
            dcConsulta.CommandText = "Insert into VinculacionDet_TPP(VinculacionDet,FechaIni,FechaFin,Basico,BasicoEncargo,CodVinculacionNovedad,"
                                    + "NumVinculacion,CodEmpleado,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,"
                                    + "CodDedicacionLaboral,CodCentroCosto,CodTurno,CodSituacionLaboral,CodEncargo,CodGrupoRiesgo,CodSucursal,"
                                    + "CodDependencia,ManejaPuntos,CodArea,CodCiudadUbicacionLaboral,TipoReg,RealVinculacionDet,"
                                    + "RefNumVinculacion,RefVinculacionDet,CodAreaEducativa,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,HorasTrab,"
                                    + "CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,FechaIniLiq,FechaFinLiq,Origen,Grado,GradoEncargo) Select "
                                    + Motor.CrearParam(dcConsulta, "NuevaVinculacionDet") + "," + Motor.CrearParam(dcConsulta, "NuevaFechaIni", System.Data.DbType.Date) + "," + Motor.CrearParam(dcConsulta, "FechaFin", System.Data.DbType.Date) + "," + Motor.CrearParam(dcConsulta, "NuevoBasico") + "," + Motor.CrearParam(dcConsulta, "NuevoBasicoEncargo") +
                                    ", 2,NumVinculacion,CodEmpleado,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,"
                                    + "CodDedicacionLaboral,CodCentroCosto,CodTurno,CodSituacionLaboral,CodEncargo,CodGrupoRiesgo,CodSucursal,"
                                    + "CodDependencia,ManejaPuntos,CodArea,CodCiudadUbicacionLaboral,TipoReg,RealVinculacionDet,"
                                    + "RefNumVinculacion,RefVinculacionDet,CodAreaEducativa,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,HorasTrab," + Motor.CrearParam(dcConsulta, "CodActoAdministrativo") + "," + Motor.CrearParam(dcConsulta, "FechaActoAdministrativo", System.Data.DbType.Date) + "," + Motor.CrearParam(dcConsulta, "NumeroActoAdministrativo") + ",Sysdate," + Motor.CrearParam(dcConsulta, "Usuario") + "," + Motor.CrearParam(dcConsulta, "FechaIniLiq", System.Data.DbType.Date) + "," + Motor.CrearParam(dcConsulta, "FechaFinLiq", System.Data.DbType.Date) + ", 4, Grado,GradoEncargo"
                                    + " From VinculacionDet_TPP Where NumVinculacion =" + Motor.CrearParam(dcConsulta, "NumVinculacion") + " and VinculacionDet=" + Motor.CrearParam(dcConsulta, "VinculacionDet");

            Motor.ValorParam(dcConsulta, "NuevaVinculacionDet", NuevaVinculacionDet);
            Motor.ValorParam(dcConsulta, "NuevaFechaIni", NuevaFechaIni);
            Motor.ValorParam(dcConsulta, "FechaFin", FechaFin);
            Motor.ValorParam(dcConsulta, "NuevoBasico", NuevoBasico);
            Motor.ValorParam(dcConsulta, "NuevoBasicoEncargo", NuevoBasicoEncargo);
            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcConsulta, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcConsulta, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcConsulta, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcConsulta, "Usuario", Motor.Certificado.Usuario);
            Motor.ValorParam(dcConsulta, "FechaIniLiq", FechaIniLiq);
            Motor.ValorParam(dcConsulta, "FechaFinLiq", FechaFinLiq);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        
        }

        /// <summary>
        /// Copy variant that changes the position rather than the basic encargo. CodCargoEmpresa
        /// and Grado come from CargoIncremento and GradoIncremento, the novelty code and Obs come
        /// from the caller, Origen is 5, and BasicoEncargo is copied from the source. The same
        /// hire-date clamp applies to NuevaFechaIni.
        /// </summary>
        public void InsertarVinculacionDet(decimal NumVinculacion, decimal VinculacionDet, decimal NuevaVinculacionDet, DateTime NuevaFechaIni,
                                           object FechaFin, decimal NuevoBasico, string CargoIncremento, string GradoIncremento,
                                           object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, 
                                           object FechaIniLiq, object FechaFinLiq,
                                           int CodNovedadVinculacion, object Obs)
        {
        
            IDbConnection cnConsulta;
            IDbCommand dcConsulta;
            IDbCommand dcConsulta1;

            String FechaIni = " ";
            cnConsulta = Motor.CrearConnection();
            dcConsulta = Motor.CrearCommand(cnConsulta);
            dcConsulta1 = Motor.CrearCommand(cnConsulta);

            dcConsulta1.CommandText = " Select FechaIngresoEmpresa from Vinculacion_TPP where NumVinculacion=" + NumVinculacion.ToString();
            object FechaTemporal = Motor.LeerEscalar(dcConsulta1, " ");
            /// Obtiene la fecha de ingreso para validar que no se meta un registro en un periodo que aun no corresponde con el vigente
            /// Coincide con la pantalla de Vinculaciones
            if (FechaTemporal.ToString() != " ")
            {
                // Same clamp as in the first overload: a start earlier than FechaIngresoEmpresa is
                // moved forward to that date.
                FechaIni = DateTime.Parse(FechaTemporal.ToString()).ToShortDateString();
                if (Fecha.ParseFecha(FechaIni) > NuevaFechaIni)
                    NuevaFechaIni = Fecha.ParseFecha(FechaIni);
            }

            // The select list must keep the same order as the column list. Here Obs and
            // CodVinculacionNovedad are parameters where the first overload copies Obs and writes
            // the constant 2.
            dcConsulta.CommandText = "Insert into VinculacionDet_TPP(VinculacionDet,FechaIni,FechaFin,Basico,BasicoEncargo,CodVinculacionNovedad,"
                                    + "NumVinculacion,CodEmpleado,CodEsquema,CodCargoEmpresa,CodNivelContratacion,CodFrecuencia,"
                                    + "CodDedicacionLaboral,CodCentroCosto,CodTurno,CodSituacionLaboral,CodEncargo,CodGrupoRiesgo,CodSucursal,"
                                    + "CodDependencia,ManejaPuntos,CodArea,CodCiudadUbicacionLaboral,TipoReg,RealVinculacionDet,"
                                    + "RefNumVinculacion,RefVinculacionDet,CodAreaEducativa,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,Obs,HorasTrab,"
                                    + "CodActoAdministrativo,FechaActoAdministrativo,NumeroActoAdministrativo,FechaCreacion,Usuario,FechaIniLiq,FechaFinLiq,Origen,Grado,GradoEncargo) Select "
                                    + Motor.CrearParam(dcConsulta, "NuevaVinculacionDet") + "," + Motor.CrearParam(dcConsulta, "NuevaFechaIni", System.Data.DbType.Date) + "," + Motor.CrearParam(dcConsulta, "FechaFin", System.Data.DbType.Date) + "," + Motor.CrearParam(dcConsulta, "NuevoBasico") 
                                    + ",BasicoEncargo," + Motor.CrearParam(dcConsulta, "CodNovedadVinculacion") + ",NumVinculacion,CodEmpleado,CodEsquema," + Motor.CrearParam(dcConsulta, "CargoIncremento")
                                    + ",CodNivelContratacion,CodFrecuencia, CodDedicacionLaboral,CodCentroCosto,CodTurno,CodSituacionLaboral,CodEncargo,CodGrupoRiesgo,CodSucursal, CodDependencia,ManejaPuntos,CodArea,CodCiudadUbicacionLaboral,TipoReg,RealVinculacionDet, RefNumVinculacion,RefVinculacionDet,CodAreaEducativa,CodNivelEducacion,CodNivelDicta,CodVinculacionTipo,"
                                    + Motor.CrearParam(dcConsulta, "Obs") + ",HorasTrab," + Motor.CrearParam(dcConsulta, "CodActoAdministrativo")
                                    + "," + Motor.CrearParam(dcConsulta, "FechaActoAdministrativo", System.Data.DbType.Date) + "," + Motor.CrearParam(dcConsulta, "NumeroActoAdministrativo") + ",sysdate," + Motor.CrearParam(dcConsulta, "Usuario")
                                    + "," + Motor.CrearParam(dcConsulta, "FechaIniLiq", System.Data.DbType.Date) + "," + Motor.CrearParam(dcConsulta, "FechaFinLiq", System.Data.DbType.Date) + ", 5," + Motor.CrearParam(dcConsulta, "GradoIncremento") + ",GradoEncargo"
                                    + " From VinculacionDet_TPP Where NumVinculacion =" + Motor.CrearParam(dcConsulta, "NumVinculacion") + " and VinculacionDet=" + Motor.CrearParam(dcConsulta, "VinculacionDet");

            Motor.ValorParam(dcConsulta, "NuevaVinculacionDet", NuevaVinculacionDet);
            Motor.ValorParam(dcConsulta, "NuevaFechaIni", NuevaFechaIni);
            Motor.ValorParam(dcConsulta, "FechaFin", FechaFin);
            Motor.ValorParam(dcConsulta, "NuevoBasico", NuevoBasico);
            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcConsulta, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcConsulta, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcConsulta, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcConsulta, "Usuario", Motor.Certificado.Usuario);
            Motor.ValorParam(dcConsulta, "FechaIniLiq", FechaIniLiq);
            Motor.ValorParam(dcConsulta, "FechaFinLiq", FechaFinLiq);
            Motor.ValorParam(dcConsulta, "CargoIncremento", CargoIncremento);
            Motor.ValorParam(dcConsulta, "GradoIncremento", GradoIncremento);
            Motor.ValorParam(dcConsulta, "CodNovedadVinculacion", CodNovedadVinculacion);
            Motor.ValorParam(dcConsulta, "Obs", Obs);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        
        }

        #region INCREMENTO EN TIEMPO POR FECHA INCREMENTO

        /// <summary>
        /// Borra las vinculaciones detalladas con TipoReg = utilizadas para Incremento y Retro 
        /// </summary>
        /// <param name="NumVinculacion"></param>
        public void BorrarEnTiempoVinculacionDetHistorico(decimal NumVinculacion, decimal VinculacionDet)
        {
            // Reuses the prepared update on cnBD, which blanks both dates of the detail instead of
            // deleting it. That keeps its key, so numbers from NuevoVinculacionDet continue above
            // it, while the FechaIni IS NOT NULL filters in the loaders stop returning it.
            Motor.ValorParam(dcUpdVinculacionDetTiempo, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdVinculacionDetTiempo, "VinculacionDet", VinculacionDet);

            Motor.EjecutarNoQuery(dcUpdVinculacionDetTiempo);
        }

        /// <summary>
        /// Inserta la nueva VINCULACION DETALLADA para ser convida en tiempo, por fecha de incremento, junto con sus conceptos de pago
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="VinculacionDet"></param>
        /// <param name="VinculacionDetNew"></param>
        /// <param name="BasicoNew"></param>
        /// <param name="BasicoEncargoNew"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        /// <param name="FechaIniLiq"></param>
        public void InsertarVinculacionDetEnTiempoxFechaIncremento(decimal NumVinculacion, decimal VinculacionDet, decimal VinculacionDetNew, decimal BasicoNew, decimal BasicoEncargoNew, DateTime FechaIni, object FechaFin, object FechaIniLiq)
        {
            // Runs the prepared insert-select: the source detail is copied under VinculacionDetNew
            // with new dates, basics and FechaIniLiq. FechaFinLiq is left null and Origen is 4.
            // FechaFin and FechaIniLiq may be DBNull.Value.
            Motor.ValorParam(dcInsVinculacionDet, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcInsVinculacionDet, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcInsVinculacionDet, "VinculacionDetNew", VinculacionDetNew);
            Motor.ValorParam(dcInsVinculacionDet, "BasicoNew", BasicoNew);
            Motor.ValorParam(dcInsVinculacionDet, "BasicoEncargoNew", BasicoEncargoNew);
            Motor.ValorParam(dcInsVinculacionDet, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsVinculacionDet, "FechaFin", FechaFin);
            Motor.ValorParam(dcInsVinculacionDet, "FechaIniLiq", FechaIniLiq);

            Motor.EjecutarNoQuery(dcInsVinculacionDet);
        }

        /// <summary>
        /// Overload on the second prepared command. It copies the source detail with a new cargo,
        /// grado and basic, sets Origen 5, and records VinculacionDetOrigen in DetOrigen so the new
        /// row points back to the detail it came from.
        /// </summary>
        public void InsertarVinculacionDetEnTiempoxFechaIncremento(decimal NumVinculacion, decimal VinculacionDet, decimal VinculacionDetNew, decimal BasicoNew, string CargoIncremento, string GradoIncremento, DateTime FechaIni, object FechaFin, object FechaIniLiq, decimal VinculacionDetOrigen)
        {
            Motor.ValorParam(dcInsVincuIncreRetro, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcInsVincuIncreRetro, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcInsVincuIncreRetro, "VinculacionDetNew", VinculacionDetNew);
            Motor.ValorParam(dcInsVincuIncreRetro, "BasicoNew", BasicoNew);
            Motor.ValorParam(dcInsVincuIncreRetro, "CargoIncremento", CargoIncremento);
            Motor.ValorParam(dcInsVincuIncreRetro, "GradoIncremento", GradoIncremento);
            Motor.ValorParam(dcInsVincuIncreRetro, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsVincuIncreRetro, "FechaFin", FechaFin);
            Motor.ValorParam(dcInsVincuIncreRetro, "FechaIniLiq", FechaIniLiq);
            Motor.ValorParam(dcInsVincuIncreRetro, "DetOrigen", VinculacionDetOrigen);

            Motor.EjecutarNoQuery(dcInsVincuIncreRetro);
        }
        #endregion
        #region INSERTAR NOVEDADES DE INCREMENTO RETROACTIVOS

        /// <summary>
        /// Inserts one row through the prepared command. The caller supplies
        /// SecuenciaNovRetroActivo; nothing here generates or checks it.
        /// </summary>
        public void InsertarNovIncrementoRetro(decimal NumVinculacion, decimal SecuenciaNovRetroActivo, DateTime FechaIni, DateTime FechaFin, object FechaLiquidacion, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, string Estado)
        {
            Motor.ValorParam(dcInsNovIncrementoRetro, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcInsNovIncrementoRetro, "SecuenciaNovRetroActivo", SecuenciaNovRetroActivo);
            Motor.ValorParam(dcInsNovIncrementoRetro, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsNovIncrementoRetro, "FechaFin", FechaFin);
            Motor.ValorParam(dcInsNovIncrementoRetro, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcInsNovIncrementoRetro, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcInsNovIncrementoRetro, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcInsNovIncrementoRetro, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcInsNovIncrementoRetro, "Estado", Estado);

            Motor.EjecutarNoQuery(dcInsNovIncrementoRetro);
        }

        /// <summary>
        /// Deletes the vinculación's retroactive novelties that start exactly on FechaIni and have
        /// the given Estado. Rows with another state or start date stay.
        /// </summary>
        public void BorrarNovIncrementoRetro(decimal NumVinculacion, DateTime FechaIni, string Estado)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Delete  from NovRetroActivo_TCL Where NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion") +
                " and FechaIni=" + Motor.CrearParam(dcConsulta, "FechaIni", System.Data.DbType.Date) +
                " and Estado=" + Motor.CrearParam(dcConsulta, "Estado");

            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "FechaIni", FechaIni);
            Motor.ValorParam(dcConsulta, "Estado", Estado);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Returns the FechaFin of the TIPOPROCESO 2 novelty starting on FechaIniNov, as text. With
        /// the "" fallback, an absent row gives an empty string, and a date is rendered in the
        /// current culture's format.
        /// </summary>
        public object ObtenerFechaFinNovRetroActivo(decimal NumVinculacion, DateTime FechaIniNov)
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                dcConsulta.CommandText = " SELECT FECHAFIN FROM NOVRETROACTIVO_TCL WHERE NUMVINCULACION=" + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion)
                    + "  AND FECHAINI=" + Motor.CrearParam(dcConsulta, "FechaIni", FechaIniNov) + " AND TIPOPROCESO=2";

                object FechaFin = Motor.LeerEscalar(dcConsulta, "");

                return FechaFin.ToString();

            }
        }

        /// <summary>
        /// Updates the novelty identified by vinculación and exact FechaIni. Its end date, sequence
        /// and act fields are all replaced in one statement.
        /// </summary>
        public void ActualizarNovRetroActivo(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, decimal SecuenciaNovRetroActivo, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "UPDATE NOVRETROACTIVO_TCL SET FECHAFIN=" + Motor.CrearParam(dcConsulta, "FechaFin", FechaFin) +
                ", secuencianovretroactivo = " + Motor.CrearParam(dcConsulta, "secuencianovretroactivo", SecuenciaNovRetroActivo) +
                ", codactoadministrativo = " + Motor.CrearParam(dcConsulta, "CodActoAdministrativo", CodActoAdministrativo) +
                ", actoadministrativofecha = " + Motor.CrearParam(dcConsulta, "ActoAdministrativoFecha", ActoAdministrativoFecha) +
                ", actoadministrativonumero = " + Motor.CrearParam(dcConsulta, "ActoAdministrativoNumero", ActoAdministrativoNumero) +
                " WHERE NUMVINCULACION = " + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion) +
                " AND FECHAINI = " + Motor.CrearParam(dcConsulta, "FechaIni", FechaIni);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
        }

        /// <summary>
        /// Unlike ActualizarNovRetroActivo, this matches every novelty of the vinculación in state
        /// 'P' and also moves their FechaIni. If several pending rows exist, all of them receive
        /// the same dates and act data.
        /// </summary>
        public void ActualizarNovRetroActivo2(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, decimal SecuenciaNovRetroActivo, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "UPDATE NOVRETROACTIVO_TCL SET FECHAFIN=" + Motor.CrearParam(dcConsulta, "FechaFin", FechaFin) +
                ", secuencianovretroactivo = " + Motor.CrearParam(dcConsulta, "secuencianovretroactivo", SecuenciaNovRetroActivo) +
                ", codactoadministrativo = " + Motor.CrearParam(dcConsulta, "CodActoAdministrativo", CodActoAdministrativo) +
                ", actoadministrativofecha = " + Motor.CrearParam(dcConsulta, "ActoAdministrativoFecha", ActoAdministrativoFecha) +
                ", actoadministrativonumero = " + Motor.CrearParam(dcConsulta, "ActoAdministrativoNumero", ActoAdministrativoNumero) +
                ", fechaini =" + Motor.CrearParam(dcConsulta, "FechaIni", FechaIni) +
                " WHERE NUMVINCULACION = " + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion) +
                " AND Estado = 'P'";

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
        }

        #endregion

        /// <summary>
        /// Closes a detail by setting TipoReg to 1, the REG_HISTORICO value, together with its
        /// FechaFin, FechaFinLiq and FechaModificacion. Both end dates are typed object, so
        /// DBNull.Value leaves the row open-ended while still marking it historical.
        /// </summary>
        public void CerrarVinculacionDet(decimal NumVinculacion, decimal VinculacionDet, object FechaFin, object FechaFinLiq)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);
            dcConsulta.CommandText = "Update VinculacionDet_TPP Set TipoReg=1,FechaFin=" + Motor.CrearParam(dcConsulta, "FechaFin", DbType.Date) + ",FechaFinLiq=" + Motor.CrearParam(dcConsulta, "FechaFinLiq", DbType.Date) + ", FechaModificacion=" + Motor.Sql.Now() + " Where NumVinculacion =" + Motor.CrearParam(dcConsulta, "NumVinculacion") + " and VinculacionDet=" + Motor.CrearParam(dcConsulta, "VinculacionDet");

            Motor.ValorParam(dcConsulta, "FechaFin", FechaFin);
            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcConsulta, "FechaFinLiq", FechaFinLiq);
            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Lee los cargos teniendo en cuenta la configuración del campo que se pasa como parametro y si el valor viene
        /// nulo, no se tiene encuenta
        /// </summary>
        /// CodCargo="", Cargo="", CodCargoTipo="", CodCargoOficial=""
        public void LeerCargosLista(object CodCargo, object Cargo, object CodCargoTipo, object CodCargoOficial)
        {
            // strFiltro starts as " And " because the base query already has a WHERE clause. Every
            // optional condition is appended with AND.
            String strFiltro = " And ";
            // Rebuilds dsDatos, daDatos and dcDatos on a connection local to this call. Results
            // land in the "Datos" table, with one row per cargo and grado pair.
            IDbConnection cnBD = Motor.CrearConnection();
            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);

            // The read permission on Cargo_TPP is checked through Motor.Seguridad before any SQL
            // runs.
            Motor.Seguridad.Permiso("Cargo_TPP", "S");

            // The key column is CodCargo and Grado joined by a comma through Motor.Sql.Concat. For
            // example, cargo 105 with grade 2 becomes "105,2". The description gets " GRADO 2"
            // appended only when Cargo_TPP.Grado is null; otherwise an empty string is
            // concatenated. DISTINCT collapses the several CargoValor rows a cargo has per grade
            // over time.
            dcDatos.CommandText = "Select Distinct " +
                                     " (C.CodCargo" + Motor.Sql.Concat() + "','" + Motor.Sql.Concat() + "Cv.Grado) as CodCargo " +
                                    " ,(C.Cargo" + Motor.Sql.Concat() + " ( CASE WHEN C.Grado IS NULL" + " THEN ' GRADO '" + Motor.Sql.Concat() + "Cv.Grado" + " ELSE ''" + " END))as Cargo " +
                                    "From Cargo_TPP C ,CargoValor_TPP Cv" +
                                    " Where C.CodCargo=Cv.CodCargo and C.Activo='S' ";

            // Each filter is skipped when its argument renders as an empty string. CodCargo and
            // CodCargoOficial match as prefixes because "%" is appended to the bound value, so
            // "10" matches "105".
            if (CodCargo.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + "C.CodCargo like " + Motor.CrearParam(dcDatos, "CodCargo", CodCargo.ToString() + "%");
                strFiltro = " And ";
            }

            if (Cargo.ToString() != "")
            {                
                // The Cargo text is turned into a LIKE condition by Motor.Sql.DividirParaLike,
                // which also receives the command so it can add its own parameters.
                dcDatos.CommandText += strFiltro + Motor.Sql.DividirParaLike(Cargo.ToString(), "Cargo", dcDatos);
                strFiltro = " And ";
            }

            if (CodCargoTipo.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + " C.CodCargoTipo = " + Motor.CrearParam(dcDatos, "CodCargoTipo", CodCargoTipo.ToString());
                strFiltro = " And ";
            }

            if (CodCargoOficial.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + "C.CodCargoOficial like " + Motor.CrearParam(dcDatos, "CodCargoOficial", CodCargoOficial.ToString() + "%");
                strFiltro = " And ";
            }

            // The command text is complete only at this point, after all optional conditions are
            // appended, so loading must come last.
            Motor.CargarDatos(dsDatos, daDatos, "Datos");

            dcDatos.Dispose();
            cnBD.Dispose();
            dcDatos = null;
        }        

        /// <summary>
        /// Loads TablaCargoValor with the scale rows matching the optional cargo and grade and,
        /// when FechaCierre is not DBNull.Value, those in force on that date. strfiltro begins as "
        /// Where " and switches to " And " after the first condition, so any combination of filters
        /// yields valid SQL.
        /// </summary>
        public void ObtenerCargoValor(string CodCargo, string Grado, object FechaCierre)
        {
            String Sql, FechaC;
            String strfiltro = " Where ";
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);
            FechaC = "";

            Motor.Seguridad.Permiso("CargoValor_TPP", "S");
            Sql = "Select CodCargo, FechaIni, FechaFin, Basico,Grado From CargoValor_TPP";

            if (CodCargo.ToString() != "")
            {
                Sql = Sql + strfiltro + "CodCargo =" + Motor.Sql.Cadena(CodCargo.ToString());
                strfiltro = " And ";
            }

            if (Grado.ToString() != "")
            {
                Sql = Sql + strfiltro + "Grado =" + Motor.Sql.Cadena(Grado.ToString());
                strfiltro = " And ";
            }

            // FechaCierre is round-tripped through DateTime.Parse and ToShortDateString before
            // Motor.Sql.Fecha. A row qualifies when FechaIni is on or before that date and
            // FechaFin is on or after it, or null. For 2021-07-01, a row 2021-01-01..(open) is
            // included and one 2020-01-01..2020-12-31 is not.
            if (FechaCierre != System.DBNull.Value)
            {
                FechaC = DateTime.Parse(FechaCierre.ToString()).ToShortDateString();
                Sql = Sql + strfiltro + "FechaIni <=" + Motor.Sql.Fecha(FechaC) + " and (FechaFin>=" + Motor.Sql.Fecha(FechaC) + " or FechaFin is null)";
                strfiltro = " And ";
            }

            dcConsulta.CommandText = Sql;

            Motor.CargarDatos(TablaCargoValor, dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Returns the basic for the cargo behind CodCargoEmpresa and grade Grado in force on
        /// FechaInicial, or 0 through the "0" fallback. Unlike BasicoFecha it does not throw when
        /// nothing matches.
        /// </summary>
        public decimal CalculaSalario(string CodCargoEmpresa, string Grado, string FechaInicial)
        {
            /// formato de fecha debe ser 'dd/MM/yy'
            string Query = "Select Basico " +
                                    " From Cargo_TPP C, CargoEmpresa_TPP CE, CargoValor_TPP CV Where C.CodCargo = CE.CodCargo"
                                    + " and CV.CodCargo = C.CodCargo"
                                    + " and CE.CodCargoEmpresa = " + Motor.Sql.Cadena(CodCargoEmpresa)
                                    + " and CV.Grado=" + Motor.Sql.Cadena(Grado)
                                    + " and CV.FechaIni <=" + Motor.Sql.Fecha(FechaInicial)
                                    + " and (CV.FechaFin >=" + Motor.Sql.Fecha(FechaInicial)
                                    + " or CV.FechaFin is null)";

            decimal Basico;
            return Basico = decimal.Parse((Motor.LeerEscalar(Query, "0")).ToString());

        }

        /// <summary>
        /// Adds a scale row. FechaFin may be DBNull.Value for an open-ended value. CodEsquema
        /// defaults to "0", the same default that ExisteRegistroCargoValor and
        /// ObtenerFechaFinCargoValor use when looking rows up.
        /// </summary>
        public void InsertarCargoValor(string CodCargo, string Grado, DateTime FechaIni, object FechaFin, decimal Basico, decimal BasicoAnt, string CodEsquema = "0")
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Insert into CargoValor_TPP(CodCargo, FechaIni, FechaFin, Basico, BasicoAnt,Grado, CodEsquema) values(" + Motor.CrearParam(dcConsulta, "CodCargo") + "," + Motor.CrearParam(dcConsulta, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcConsulta, "FechaFin", DbType.Date) + "," + Motor.CrearParam(dcConsulta, "Basico") + "," + Motor.CrearParam(dcConsulta, "BasicoAnt") + "," + Motor.CrearParam(dcConsulta, "Grado") + "," + Motor.CrearParam(dcConsulta, "CodEsquema") + ")";

            Motor.ValorParam(dcConsulta, "CodCargo", CodCargo);
            Motor.ValorParam(dcConsulta, "FechaIni", FechaIni);
            Motor.ValorParam(dcConsulta, "FechaFin", FechaFin);
            Motor.ValorParam(dcConsulta, "Basico", Basico);
            Motor.ValorParam(dcConsulta, "BasicoAnt", BasicoAnt);
            Motor.ValorParam(dcConsulta, "Grado", Grado);
            Motor.ValorParam(dcConsulta, "CodEsquema", CodEsquema);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Checks for a scale row with exactly this cargo, start date, grade and esquema. The ""
        /// fallback means "absent", so Existe starts as true and is cleared only on an empty
        /// result.
        /// </summary>
        public Boolean ExisteRegistroCargoValor(string CodCargo, string Grado, string FechaIni, string CodEsquema = "0")
        {
            string Sql;
            string CargoCodCargo = "";
            Boolean Existe = true;
            Sql = "Select CodCargo from CargoValor_TPP Where CodCargo=" + Motor.Sql.Cadena(CodCargo.ToString()) + " and FechaIni=" + Motor.Sql.Fecha(FechaIni) +
                  " and Grado=" + Motor.Sql.Cadena(Grado) + " and CodEsquema=" + Motor.Sql.Cadena(CodEsquema);
            CargoCodCargo = (Motor.LeerEscalar(Sql, "")).ToString();
            if (CargoCodCargo == "")
                Existe = false;

            return Existe;
        }

        /// <summary>
        /// Compares the detail's CodVinculacionNovedad with the given code through their string
        /// forms. A missing detail returns the " " fallback, which never equals a number's text, so
        /// the result is false.
        /// </summary>
        public bool EsNovedadPlanta(decimal NumVinculacion, decimal VinculacionDet, decimal CodVinculacionNovedad)
        {
            string Sql;
            string CodVinculacionNov = "";
            Sql = "Select CodVinculacionNovedad from VinculacionDet_TPP Where NumVinculacion=" + NumVinculacion.ToString()
                    + " and VinculacionDet=" + VinculacionDet.ToString();

            CodVinculacionNov = (Motor.LeerEscalar(Sql, " ")).ToString();

            if (CodVinculacionNov == CodVinculacionNovedad.ToString())
                return true;
            else
                return false;

        }

        /// <summary>
        /// Returns the earliest FechaIni strictly after Fecha among all the vinculación's details,
        /// with DBNull.Value when there is none. No TipoReg filter is applied.
        /// </summary>
        public object FechaIniSigRegVinculacionDet(decimal NumVinculacion, String Fecha)
        {
            object FechaIni;
            String Sql = "Select Min(FechaIni) from VinculacionDet_TPP Where NumVinculacion=" + NumVinculacion.ToString() + " and FechaIni>" + Motor.Sql.Fecha(Fecha);
            FechaIni = Motor.LeerEscalar(Sql, DBNull.Value);

            return FechaIni;
        }

        /// <summary>
        /// ObtenerFechaFinCargoValor
        /// </summary>
        /// <param name="CodCargo"></param>
        /// <param name="Grado"></param>
        /// <param name="FechaIncremento"></param>
        /// <returns></returns>
        public object ObtenerFechaFinCargoValor(string CodCargo, string Grado, string FechaIncremento, string CodEsquema ="0")
        {
            string Sql;
            /// Si la fecha de incremento esta dentro de la fecha inicial y final del cargo valor se devuelve la fecha final del cargo valor
            Sql = "Select FechaFin from CargoValor_TPP where CodCargo=" + Motor.Sql.Cadena(CodCargo) + " and FechaIni<=" 
                + Motor.Sql.Fecha(FechaIncremento) 
                + " and (FechaFin >" + Motor.Sql.Fecha(FechaIncremento) 
                + " or FechaFin is null) and Grado=" + Motor.Sql.Cadena(Grado)
                + " and CodEsquema=" + Motor.Sql.Cadena(CodEsquema);

            // The scale row must start on or before FechaIncremento and end strictly after it, or
            // be open-ended. For 2022-01-01, a row ending 2022-01-01 does not match but one ending
            // 2022-01-02 does. An open-ended match and no match both come back as a null-like
            // value.
            object FechaFin = Motor.LeerEscalar(Sql, DBNull.Value);
            return FechaFin;

        }

        /// <summary>
        /// Sets FechaFin on the scale row keyed by cargo, start date and grade. CodEsquema is not
        /// part of the match, so rows that differ only in esquema are all updated.
        /// </summary>
        public void CerrarCargoValor(string CodCargo, string Grado, DateTime FechaIni, DateTime FechaFin)
        {

            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Update CargoValor_TPP Set FechaFin=" + Motor.CrearParam(dcConsulta, "FechaFin", DbType.Date) + " Where CodCargo =" + Motor.CrearParam(dcConsulta, "CodCargo") + " and FechaIni=" + Motor.CrearParam(dcConsulta, "FechaIni", DbType.Date) + " and Grado=" + Motor.CrearParam(dcConsulta, "Grado");

            Motor.ValorParam(dcConsulta, "FechaFin", FechaFin);
            Motor.ValorParam(dcConsulta, "CodCargo", CodCargo);
            Motor.ValorParam(dcConsulta, "FechaIni", FechaIni);
            Motor.ValorParam(dcConsulta, "Grado", Grado);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }
        /// <summary>
        /// Lee tabla Empleado_TPP filtrando si los campos que llegan como parametros no son nulos
        /// </summary>
        /// <param name="CodEmpleado="0", CodCentro="", CodCargo="", CodSucursal=""></param>
        public void LeerEmpleadosLista(object CodEmpleado, object CodCentro, object CodCargo, object CodSucursal, object CodEsquema, DateTime Fecha, List<decimal> tipoReg = null)
        {
            // The base query already ends in a WHERE clause, so every optional filter below is
            // joined with AND. The list is rebuilt into dsDatos and "Datos" each call.
            String strFiltro = " And ";
            IDbConnection cnBD = Motor.CrearConnection();
            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);

            Motor.Seguridad.Permiso("Empleado_VIPP", "S");
            // Configuration 6425, read through LeerConfiguracionEF with default "N", selects the
            // source. With "S", names come from VINCULACION_VIPP; otherwise from Empleado_VIPP. In
            // both cases the returned CodEmpleado column actually carries the NumVinculacion,
            // restricted to details in force on Fecha.
            bool esVinculacion = Motor.LeerConfiguracionEF(6425, "N") == "S"; //arquitectura
            
            if(!esVinculacion)
            {
                dcDatos.CommandText = "Select distinct B.NumVinculacion CodEmpleado, Empleado " +
                                         "From Empleado_VIPP A, VinculacionDet_TPP B " +
                                         "Where A.CodEmpleado=B.CodEmpleado " +
                                         "and FechaIni <=" + Motor.Sql.Fecha(Fecha) + " and (FechaFin>=" + Motor.Sql.Fecha(Fecha) + " or FechaFin is null)";
            }
            //arquitectura
            else
            {
                dcDatos.CommandText = "SELECT DISTINCT A.NUMVINCULACION CODEMPLEADO, A.VINCULACION EMPLEADO " +
                                     "FROM VINCULACION_VIPP A, VINCULACIONDET_TPP B WHERE A.NUMVINCULACION = B.NUMVINCULACION " +
                                     "AND B.FECHAINI <= " + Motor.Sql.Fecha(Fecha) + " AND ( B.FECHAFIN >= " + Motor.Sql.Fecha(Fecha) + 
                                     " OR B.FECHAFIN IS NULL )";
            }

            // Each filter is skipped when its argument renders as empty. CodCentro is bound
            // without an appended "%", so it matches exactly unless the caller supplies wildcards,
            // while CodCargo is a prefix match.
            if (CodEmpleado.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + "A.CodEmpleado = " + Motor.Sql.Numero(CodEmpleado.ToString());
                strFiltro = " And ";
            }

            if (CodCentro.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + "CodCentroCosto like " + Motor.CrearParam(dcDatos, "CodCentroCosto", CodCentro.ToString());
                strFiltro = " And ";
            }

            if (CodCargo.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + "CodCargoEmpresa like " + Motor.CrearParam(dcDatos, "CodCargoEmpresa", CodCargo.ToString() + "%");
                strFiltro = " And ";
            }

            if (CodSucursal.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + " CodSucursal=" + Motor.Sql.Numero(CodSucursal.ToString());
                strFiltro = " And ";
            }

            if (CodEsquema.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + " CodEsquema=" + Motor.Sql.Numero(CodEsquema.ToString());
                strFiltro = " And ";
            }

            // A null or empty tipoReg list applies no TipoReg restriction. Otherwise each value is
            // rendered as a number literal and joined into an IN list; for example, {1, 2} becomes
            // "TipoReg in (1,2)".
            if (tipoReg != null && tipoReg.Count > 0)
            {
                dcDatos.CommandText += strFiltro + " TipoReg in (" + string.Join(",", tipoReg.Select(x => Motor.Sql.Numero(x))) + ")";
                strFiltro = " And ";
            }

            dcDatos.CommandText += " Order by Empleado";

            // ORDER BY is appended after all filters, so it must remain the final addition to the
            // text.
            Motor.CargarDatos(dsDatos, daDatos, "Datos");

            dcDatos.Dispose();
            cnBD.Dispose();
            dcDatos = null;
        }

        /// <summary>
        /// Same shape as LeerEmpleadosLista, but always from Empleado_VIPP, with an extra join to
        /// Vinculacion_TPP. An optional PROCESOINCREMENTO filter is inlined as a string literal
        /// when IncrementoTipo is non-empty.
        /// </summary>
        public void LeerPensionadosLista(object CodEmpleado, object CodCentro, object CodCargo, object CodSucursal, object CodEsquema, DateTime Fecha, object IncrementoTipo)
        {
            String strFiltro = " And ";
            IDbConnection cnBD = Motor.CrearConnection();
            dcDatos = Motor.CrearCommand(cnBD);
            dsDatos = new DataSet();
            daDatos = Motor.CrearDataAdapter(dcDatos);

            Motor.Seguridad.Permiso("Empleado_VIPP", "S");

            // The three-way join ties the employee, the vinculación and its detail together.
            // Without the Vinculacion_TPP join conditions, the PROCESOINCREMENTO filter could not
            // be applied.
            dcDatos.CommandText = "Select distinct B.NumVinculacion CodEmpleado, Empleado " +
                                     "From Empleado_VIPP A, VinculacionDet_TPP B, vinculacion_tpp V Where A.CodEmpleado=B.CodEmpleado and v.CodEmpleado = A.CodEmpleado and V.Numvinculacion = B.Numvinculacion " +
                                     "and FechaIni <=" + Motor.Sql.Fecha(Fecha) + " and (FechaFin>=" + Motor.Sql.Fecha(Fecha) + " or FechaFin is null)";

            if (CodEmpleado.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + "A.CodEmpleado = " + Motor.Sql.Numero(CodEmpleado.ToString());
                strFiltro = " And ";
            }

            if (CodCentro.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + "CodCentroCosto like " + Motor.CrearParam(dcDatos, "CodCentroCosto", CodCentro.ToString());
                strFiltro = " And ";
            }

            if (CodCargo.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + "CodCargoEmpresa like " + Motor.CrearParam(dcDatos, "CodCargoEmpresa", CodCargo.ToString() + "%");
                strFiltro = " And ";
            }

            if (CodSucursal.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + " CodSucursal=" + Motor.Sql.Numero(CodSucursal.ToString());
                strFiltro = " And ";
            }

            if (CodEsquema.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + " CodEsquema=" + Motor.Sql.Numero(CodEsquema.ToString());
                strFiltro = " And ";
            }
            if (IncrementoTipo.ToString() != "")
            {
                dcDatos.CommandText += strFiltro + " PROCESOINCREMENTO=" + Motor.Sql.Cadena(IncrementoTipo.ToString());
                strFiltro = " And ";
            }

            dcDatos.CommandText += " Order by Empleado";

            Motor.CargarDatos(dsDatos, daDatos, "Datos");

            dcDatos.Dispose();
            cnBD.Dispose();
            dcDatos = null;
        }

        /// <summary>
        /// Returns the Basico of the vinculación's detail in force on FechaCierre, or 0 through the
        /// fallback. The query has no TipoReg filter.
        /// </summary>
        public decimal ObtenerBasicoEmpleado(decimal NumVinculacion, DateTime FechaCierre)
        {
            String Sql;
            String FilWhere = "";
            String strFiltro = " Where ";
            decimal Basico;
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            // The read permission on VinculacionDet_TPP is checked before the query is built or
            // run.
            Motor.Seguridad.Permiso("VinculacionDet_TPP", "S");

            Sql = "Select Basico From VinculacionDet_TPP";
            if (NumVinculacion.ToString() != "")
            {
                FilWhere = FilWhere + strFiltro + "NumVinculacion=" + Motor.Sql.Numero(NumVinculacion.ToString());
                strFiltro = " And ";
            }

            if (FechaCierre.ToString() != "")
            {
                FilWhere = FilWhere + strFiltro + "FechaIni <=" + Motor.Sql.Fecha(FechaCierre) + " and (FechaFin>=" + Motor.Sql.Fecha(FechaCierre) + " or FechaFin is null)";
                strFiltro = " And ";
            }

            if (FilWhere != "") Sql += FilWhere;

            dcConsulta.CommandText = Sql;

            Basico = decimal.Parse((Motor.LeerEscalar(dcConsulta, 0)).ToString());
            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;

            return Basico;
        }

        /// <summary>
        /// ObtenerObservacion
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <returns></returns>
        public string ObtenerObservacion(decimal NumVinculacion)
        {
            // Reads the increment note stored for the vinculación in Incremento_TPP. String.Empty
            // is the fallback, so a missing row gives "".
            string Sql = " Select OBSERVACION From INCREMENTO_TPP where NumVinculacion=" + Motor.Sql.Numero(NumVinculacion);
            String Observacion = (Motor.LeerEscalar(Sql, string.Empty)).ToString();
            return Observacion;
        }

        /// <summary>
        /// Joins the detail in force on Fecha to the scale row of its cargo and grade that is also
        /// in force on Fecha, and returns that row's Basico. The fallback is 0 when either side has
        /// no match.
        /// </summary>
        public decimal ObtenerBasicoCargoValor(DateTime Fecha, decimal NumVinculacion)
        {
            String Sql;
            /// Comprueba si el basico de la tabla Cargovalor corresponde a la fecha
            Sql = "Select CaV.Basico From VinculacionDet_TPP Vd,CargoEmpresa_TPP Cemp ,CargoValor_TPP CaV" +
                       " where Vd.CodCargoEmpresa=Cemp.CodCargoEmpresa and CaV.CodCargo=Cemp.CodCargo and CaV.Grado=Vd.Grado and Vd.NumVinculacion=" + NumVinculacion.ToString() + " and Vd.FechaIni <=" + Motor.Sql.Fecha(Fecha) + " and (Vd.FechaFin>=" + Motor.Sql.Fecha(Fecha) + " or Vd.FechaFin is null) and CaV.FechaIni <=" + Motor.Sql.Fecha(Fecha) + " and (CaV.FechaFin>=" + Motor.Sql.Fecha(Fecha) + " or CaV.FechaFin is null)";

            decimal Basico = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            return Basico;
        }
        
        /// <summary>
        /// Returns the VALOR of the variable whose FechaFin falls inside the inclusive
        /// FechaIni..FechaFin window, or whose FechaFin is null. For a window of
        /// 2023-01-01..2023-12-31, a row ending 2023-06-30 and an open row both qualify. The "0"
        /// fallback gives 0 when nothing matches.
        /// </summary>
        public decimal VariableEsquemaValor(string CodVariable, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD)) 
            {
                dcConsulta.CommandText = "SELECT ve.VALOR FROM VariableEsquema_TCL ve WHERE ve.CodVariable = "+Motor.CrearParam(dcConsulta,"CodVariable",CodVariable)
                    +" AND ((ve.FechaFin BETWEEN " + Motor.CrearParam(dcConsulta, "FechaIni", DbType.DateTime) 
                    + " AND " + Motor.CrearParam(dcConsulta, "FechaFin", DbType.DateTime) + ") OR ve.fechafin IS NULL)";
                Motor.ValorParam(dcConsulta,"FechaIni",FechaIni);
                Motor.ValorParam(dcConsulta,"FechaFin",FechaFin);
                return decimal.Parse((Motor.LeerEscalar(dcConsulta, "0")).ToString());
            }
        }

        /// <summary>
        /// ObtenerVariableIncremento
        /// </summary>
        /// <param name="Alias">Alias del empleado</param>
        /// <param name="TipoIncremento">tipo de procimeso de incremento</param>
        /// <returns></returns>
        public string ObtenerVariableIncremento(string Alias, string TipoIncremento)
        {
            // Looks up CODSALIDA for the alias number and the increment type in ALIASNUMERODET_TH.
            // The result is a variable code for VariableEsquemaValor, or an empty string when no
            // mapping exists.
            string Sql = " SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO=" + Motor.Sql.Cadena(Alias) + " AND CODENTRADA=" + Motor.Sql.Cadena(TipoIncremento);
            string CodVariable = (Motor.LeerEscalar(Sql, string.Empty)).ToString();
            return CodVariable;
        }

        /// <summary>
        /// Same join and date rules as ObtenerBasicoCargoValor, but returns BasicoAnt, the earlier
        /// basic that InsertarCargoValor stores next to the new one.
        /// </summary>
        public decimal ObtenerBasicoAnteriorCargoValor(DateTime Fecha, decimal NumVinculacion)
        {
            String Sql;
            /// Comprueba si el basico de la tabla Cargovalor corresponde a la fecha
            Sql = "Select CaV.BasicoAnt From VinculacionDet_TPP Vd,CargoEmpresa_TPP Cemp ,CargoValor_TPP CaV" +
                       " where Vd.CodCargoEmpresa=Cemp.CodCargoEmpresa and CaV.CodCargo=Cemp.CodCargo and CaV.Grado=Vd.Grado and Vd.NumVinculacion=" + NumVinculacion.ToString() + " and Vd.FechaIni <=" + Motor.Sql.Fecha(Fecha) + " and (Vd.FechaFin>=" + Motor.Sql.Fecha(Fecha) + " or Vd.FechaFin is null) and CaV.FechaIni <=" + Motor.Sql.Fecha(Fecha) + " and (CaV.FechaFin>=" + Motor.Sql.Fecha(Fecha) + " or CaV.FechaFin is null)";

            decimal Basico = decimal.Parse((Motor.LeerEscalar(Sql, 0)).ToString());

            return Basico;
        }

        /// <summary>
        /// Adds one worklist row to Incremento_TPP. NuevoValor is stored in the Sueldo column, and
        /// Observacion and ValorActComp may be DBNull.Value. CargarIncrementosEmpleado later reads
        /// these rows back.
        /// </summary>
        public void InsertarIncrementoEmpleado(decimal NumVinculacion, DateTime FechaIncremento, decimal NuevoValor, object Observacion, object ValorActComp)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Insert into Incremento_TPP(NumVinculacion, Fecha, Sueldo, Observacion, ValorActComp) values(" + Motor.CrearParam(dcConsulta, "NumVinculacion") + "," + Motor.CrearParam(dcConsulta, "Fecha", DbType.Date) + "," + Motor.CrearParam(dcConsulta, "Sueldo") + "," + Motor.CrearParam(dcConsulta, "Observacion") + "," + Motor.CrearParam(dcConsulta, "ValorActComp")  + ")";

            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcConsulta, "Fecha", FechaIncremento);
            Motor.ValorParam(dcConsulta, "Sueldo", NuevoValor);
            Motor.ValorParam(dcConsulta, "Observacion", Observacion);
            Motor.ValorParam(dcConsulta, "ValorActComp", ValorActComp);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Removes the worklist rows of one vinculación. The parameterless overload below empties
        /// the whole table.
        /// </summary>
        public void BorrarIncrementoEmpleado(decimal NumVinculacion)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Delete from Incremento_TPP Where NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion");

            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion);

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Deletes every row in Incremento_TPP, with no condition.
        /// </summary>
        public void BorrarIncrementoEmpleado()
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Delete from Incremento_TPP ";

            Motor.EjecutarNoQuery(dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Returns the FechaIni of a frequency, or DBNull.Value when the code does not exist.
        /// </summary>
        public object FechaIniFrecuencia_TCL(decimal CodFreceuncia)
        {
            string Sql = "";
            Sql = " Select FechaIni from frecuencia_TCL where CodFrecuencia=" + CodFreceuncia.ToString();
            object FechaIni = Motor.LeerEscalar(Sql, DBNull.Value);

            return FechaIni;
        }

        /// <summary>
        /// Returns the CodFrecuencia of one detail, or 0 through the "0" fallback when the detail
        /// is absent.
        /// </summary>
        public decimal ObtenerCodFrecuencia(decimal NumVinculacion, decimal VinculacionDet)
        {
            string Sql = "";
            Sql = " Select CodFrecuencia from VinculacionDet_TPP where NumVinculacion=" + NumVinculacion.ToString() + " and  VinculacionDet=" + VinculacionDet.ToString();

            decimal CodFrecuencia = decimal.Parse((Motor.LeerEscalar(Sql, "0")).ToString());

            return CodFrecuencia;
        }

        /// <summary>
        /// Fills TablaIncrementoVinculacion by joining each Incremento_TPP row to its vinculación's
        /// non point-based, dated details of TipoReg 1, 2 or 3. The date window is the one in
        /// CargarVinculacionesFecha, but measured from each row's own Inc.Fecha.
        /// </summary>
        public void CargarIncrementosEmpleado(decimal CodActoAdministrativo, string NumeroActoAdministrativo)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            // Details already stamped with the act are excluded, as are whole vinculaciones in
            // state 2. The act code and number are inlined, the number as a string literal through
            // Motor.Sql.Cadena.
            dcConsulta.CommandText = "Select Vin.CodEmpleado,Vin.NumVinculacion, Vin.VinculacionDet,Vin.FechaIni,Vin.FechaFin,Vin.Basico ,Inc.Sueldo,Inc.Fecha, Inc.VALORACTCOMP From Incremento_TPP Inc,VinculacionDet_TPP Vin Where "
                                     + " Vin.NumVinculacion=Inc.NumVinculacion and Vin.manejapuntos = 'N' "
                                     + " and Vin.fechaini Is Not Null and ((Inc.Fecha between Vin.FechaIni and Vin.FechaFin) or (Vin.FechaIni>=Inc.Fecha) or( Vin.FechaFin is null)) and TipoReg in(1,2,3)"
                                     + " and Not Exists(Select *"
                                     + " From VinculacionDet_tpp VdN where VdN.Numvinculacion=Vin.Numvinculacion and vdn.vinculaciondet=Vin.vinculaciondet "
                                     + " and VdN.CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " and NumeroActoAdministrativo=" + Motor.Sql.Cadena(NumeroActoAdministrativo) + ")"
                                     + " and Not Exists(Select *"
                                     + " From Vinculacion_tpp V where V.Numvinculacion=Vin.Numvinculacion and CodVinculacionEstado=2)"
                                     + " Order By Vin.numvinculacion,Vin.FechaIni";

            Motor.CargarDatos(TablaIncrementoVinculacion, dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Loads every dated, non point-based detail of one vinculación whose liquidation has not
        /// ended before Fecha. Ignoring TipoReg, it selects 0 as CVBasico and omits Grado,
        /// GradoEncargo and TipoReg.
        /// </summary>
        public void CargarVinculacionesEmpleado(decimal NumVinculacion, DateTime Fecha)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            // FechaFinLiq decides inclusion here, not FechaFin. A detail closed by
            // CerrarVinculacionDet with FechaFinLiq 2022-03-31 is still loaded for Fecha
            // 2022-03-31 but not for 2022-04-01.
            dcConsulta.CommandText = "Select VD.CodEmpleado,VD.NumVinculacion,VD.VinculacionDet,VD.FechaIni,VD.Basico,VD.CodEncargo,VD.BasicoEncargo,0 CVBasico,VD.FechaIniLiq,VD.CodFrecuencia,VD.FechaFin "
                                    + " From VinculacionDet_TPP VD "
                                    + " Where VD.ManejaPuntos='N' and VD.FechaIni is not null and (VD.FechaFinLiq >= " + Motor.CrearParam(dcConsulta, "Fecha", DbType.Date) + " or VD.FechaFinLiq is null) and VD.NumVinculacion=" + Motor.CrearParam(dcConsulta, "NumVinculacion"); 

            Motor.ValorParam(dcConsulta, "Fecha", Fecha);
            Motor.ValorParam(dcConsulta, "NumVinculacion", NumVinculacion); 

            Motor.CargarDatos(TablaVincDetInc, dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }   

        /// <summary>
        /// Loads TablaCargosIncremento with the scale rows of one cargo and grade in force on
        /// FechaIncremento. The end date must be strictly after it, as in
        /// ObtenerFechaFinCargoValor. The FechaIncremento parameter is reused through
        /// Motor.NombreParam for the second comparison.
        /// </summary>
        public void CargarCargoValorxFechaIncremento(string CodCargo, string Grado, DateTime FechaIncremento)
        {
            IDbConnection cnConsulta = Motor.CrearConnection();
            IDbCommand dcConsulta = Motor.CrearCommand(cnConsulta);

            dcConsulta.CommandText = "Select CodCargo,FechaIni,FechaFin,Basico,BasicoAnt,Grado from CargoValor_TPP where CodCargo=" + Motor.CrearParam(dcConsulta, "CodCargo") + " and FechaIni<=" + Motor.CrearParam(dcConsulta, "FechaIncremento", DbType.Date) + " and (FechaFin >" + Motor.NombreParam("FechaIncremento") + " or FechaFin is null) and Grado=" + Motor.CrearParam(dcConsulta, "Grado");

            Motor.ValorParam(dcConsulta, "CodCargo", CodCargo);
            Motor.ValorParam(dcConsulta, "FechaIncremento", FechaIncremento);
            Motor.ValorParam(dcConsulta, "Grado", Grado);

            Motor.CargarDatos(TablaCargosIncremento, dcConsulta);

            dcConsulta.Dispose();
            cnConsulta.Dispose();
            dcConsulta = null;
            cnConsulta = null;
        }

        /// <summary>
        /// Returns true when at least one pending ('P') retroactive novelty of the vinculación
        /// spans FechaIncremento, inclusive at both ends.
        /// </summary>
        public Boolean Validaretroant(decimal NumVinculacion, DateTime FechaIncremento)
        {
            decimal cantidad;
            cantidad = new decimal();
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                // The increment date is bound as a parameter on the left of BETWEEN, so a novelty
                // 2021-01-01..2021-06-30 matches an increment on either boundary date.
                dcConsulta.CommandText = "Select Count(NUMVINCULACION) from NovRetroActivo_TCL  Where  NumVinculacion = " + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion) + " and ESTADO = 'P' AND " + Motor.CrearParam(dcConsulta, "FechaIncremento", FechaIncremento) + " BETWEEN FECHAINI AND FECHAFIN";

                cantidad = decimal.Parse((Motor.LeerEscalar(dcConsulta, 0)).ToString());

                if (cantidad >= 1)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns the FECHAINI of the pending novelty spanning FechaIncremento, using the same
        /// condition as Validaretroant.
        /// </summary>
        public DateTime ObtenerFechaAntRetro(decimal NumVinculacion, DateTime FechaIncremento)
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                dcConsulta.CommandText = " Select FECHAINI from NovRetroActivo_TCL Where  NumVinculacion = " + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion) + " and ESTADO = 'P' AND " + Motor.CrearParam(dcConsulta, "FechaIncremento", FechaIncremento) + " BETWEEN FECHAINI AND FECHAFIN";

                // The fallback passed here is an empty string, which cannot be cast to DateTime.
                // This method therefore only yields a result when a matching novelty exists, which
                // Validaretroant checks.
                DateTime FechaAnt = (DateTime)Motor.LeerEscalar(dcConsulta, ""); ;

                return FechaAnt;

            }
        }

        /// <summary>
        /// Decides whether the latest start date among the vinculación's pending novelties lies
        /// inside FechaIni..FechaFin, inclusive. For pending starts 2021-01-01 and 2021-07-01 and a
        /// window of 2021-06-01..2021-12-31, the latest start 2021-07-01 is inside, so the result
        /// is true.
        /// </summary>
        public Boolean Validaretroant2(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            DateTime cantidad;
            object cantidad2;
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                dcConsulta.CommandText = "Select MAX(fechaini) from NovRetroActivo_TCL  Where  NumVinculacion = " + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion) + " and ESTADO = 'P'";

                cantidad2 = Motor.LeerEscalar(dcConsulta, "");

                if (cantidad2 == (object)"")
                    return false;

                // The same scalar is read a second time and cast to DateTime for the range test.
                // The comparison uses the full DateTime values, time of day included.
                cantidad = (DateTime)Motor.LeerEscalar(dcConsulta, "");

                if (cantidad >= FechaIni && cantidad <= FechaFin)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns the vinculación's CodVinculacionEstado, or 0 through the fallback when the
        /// vinculación does not exist. Queries in this class treat 1 as the active state and 2 as
        /// the state of retired vinculaciones.
        /// </summary>
        public decimal VinculacionEstado(decimal NumVinculacion)
        {
            IDbCommand dcConsulta;

            using (dcConsulta = Motor.CrearCommand(cnBD))
            {
                dcConsulta.CommandText = "SELECT CodVinculacionEstado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcConsulta, "NumVinculacion", NumVinculacion);
                return decimal.Parse((Motor.LeerEscalar(dcConsulta, 0)).ToString());
            }
        }

        /// <summary>
        /// Exposes the same table as TablaCargosIncremento as a plain DataTable, so it reflects
        /// whatever CargarCargoValorxFechaIncremento last loaded.
        /// </summary>
        public DataTable DataSourceGrid
        {
            get { return dsProcesos.Tables["CargosIncremento"]; }
        }

        #endregion Incremento De Empleados

    }  // Fin de la clase
}  // Fin del Namespace
