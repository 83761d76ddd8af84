/*
 * Reads and writes CargoDependencia_TEO rows, each keyed by CodDependencia, CodCargoEmpresa and
 * Consecutivo, and runs the lookups used to check them. The constructor builds one insert, update,
 * delete and select command on a single connection, with named parameters. Insertar, Actualizar,
 * Borrar and Seleccionar fill those parameters through Motor.ValorParam, check the matching
 * permission letter (I, U, D, S) with Motor.Seguridad.Permiso, execute, and then write an audit
 * entry with the key text. Seleccionar loads into dsCargoDependencia, which DataSource exposes.
 * ActualizarSoloValoresValidos and the lookup methods build a fresh command on each call instead.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using System.Linq;


//PAQUETE: Humano.EO.BD.BD
namespace EvbeLio.EO.BD
{
	/// <summary>
	/// Consultas sobre CargoDependencia_TEO
	/// Descripcion:
    /// Fabrica CargoDependenciaBD
	/// </summary>
    public class CargoDependenciaBD : BaseBD
    {
        #region Variables Locales
        /// <summary>
        /// Holds the CargoDependencia_TEO table that Seleccionar fills and DataSource returns.
        /// </summary>
        private CargoDependenciaDS dsCargoDependencia;
        /// <summary>
        /// Prepared once in the constructor and reused by every Insertar call; only the parameter
        /// values change between calls.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        /// <summary>
        /// Select command by full key; daDatos is built over it, so Seleccionar only sets its
        /// parameters before loading.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Single connection shared by the prepared commands and by every per-call command in this
        /// class.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;

        #endregion

        #region Constructores
        public CargoDependenciaBD(Motor MotorBD)
            : base(MotorBD)
        {

            dsCargoDependencia = new CargoDependenciaDS();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Each Motor.CrearParam call adds a named parameter to dcIns and returns its
            // placeholder text. FechaIni, FechaFin and ActoAdministrativoFecha are typed
            // DbType.Date; the rest are created without an explicit type.
            dcIns.CommandText = "Insert into CargoDependencia_TEO" +
            "(CodDependencia,CodCargoEmpresa,Consecutivo,OcurrenciaCargo,CodDedicacionLaboral,FechaIni,FechaFin,Obs,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero)" +
            " values(" + Motor.CrearParam(dcIns, "CodDependencia") + "," + Motor.CrearParam(dcIns, "CodCargoEmpresa") + "," + Motor.CrearParam(dcIns, "Consecutivo") + "," + Motor.CrearParam(dcIns, "OcurrenciaCargo") + "," + Motor.CrearParam(dcIns, "CodDedicacionLaboral") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "Obs") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + Motor.CrearParam(dcIns, "ActoAdministrativoFecha", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "ActoAdministrativoNumero") + ")";


            // The three key columns appear only in the WHERE clause, so Actualizar rewrites every
            // other column of one row but cannot change its key.
            dcUpd.CommandText = "Update CargoDependencia_TEO set OcurrenciaCargo=" + Motor.CrearParam(dcUpd, "OcurrenciaCargo") + ",CodDedicacionLaboral=" + Motor.CrearParam(dcUpd, "CodDedicacionLaboral") + ",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date, 0) + ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date, 0) + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ",ActoAdministrativoFecha=" + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha", DbType.Date, 0) + ",ActoAdministrativoNumero=" + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") + " where CodDependencia=" + Motor.CrearParam(dcUpd, "CodDependencia") + " And CodCargoEmpresa=" + Motor.CrearParam(dcUpd, "CodCargoEmpresa") + " And Consecutivo=" + Motor.CrearParam(dcUpd, "Consecutivo");


            // Removes only the row matching all three key columns.
            dcDel.CommandText = "Delete from CargoDependencia_TEO " +
                " where CodDependencia=" + Motor.CrearParam(dcDel, "CodDependencia") + " And CodCargoEmpresa=" + Motor.CrearParam(dcDel, "CodCargoEmpresa") + " And Consecutivo=" + Motor.CrearParam(dcDel, "Consecutivo") + "";


            dcSel.CommandText = "Select CodDependencia,CodCargoEmpresa,Consecutivo,OcurrenciaCargo,CodDedicacionLaboral,FechaIni,FechaFin,Obs,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero from CargoDependencia_TEO " +
                " where CodDependencia=" + Motor.CrearParam(dcSel, "CodDependencia") + " And CodCargoEmpresa=" + Motor.CrearParam(dcSel, "CodCargoEmpresa") + " And Consecutivo=" + Motor.CrearParam(dcSel, "Consecutivo") + "";
        }

        /// <summary>
        /// With disposing true it releases the connection, data set and four prepared commands. The
        /// fields are cleared in both cases before control passes to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsCargoDependencia.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsCargoDependencia = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        #endregion

        #region CRUD

        /// <summary>
        /// FechaFin, Obs and the three administrative act values are typed object, so DBNull.Value
        /// is accepted. The audit text calls ToString on every argument first, so a plain null in
        /// any object parameter throws NullReferenceException before the permission check or the
        /// insert. DBNull.Value contributes empty text.
        /// </summary>
        public void Insertar(string CodDependencia, string CodCargoEmpresa, decimal Consecutivo, decimal OcurrenciaCargo, decimal CodDedicacionLaboral, DateTime FechaIni, object FechaFin, object Obs, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            string sClaves;
            sClaves = " CodDependencia=" + CodDependencia.ToString() + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " Consecutivo=" + Consecutivo.ToString() + " OcurrenciaCargo=" + OcurrenciaCargo.ToString() + " CodDedicacionLaboral=" + CodDedicacionLaboral.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " Obs=" + Obs.ToString() + "CodActoAdministrativo="+CodActoAdministrativo.ToString()+" ActoAdministrativoFecha="+ActoAdministrativoFecha.ToString()+" ActoAdministrativoNumero="+ActoAdministrativoNumero.ToString();
            // The permission check comes before any parameter is set. The audit entry is written
            // only after EjecutarNoQuery returns, so an insert that throws leaves no trail entry.
            Motor.Seguridad.Permiso("CargoDependencia", "I");
            Motor.ValorParam(dcIns, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcIns, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcIns, "Consecutivo", Consecutivo);
            Motor.ValorParam(dcIns, "OcurrenciaCargo", OcurrenciaCargo);
            Motor.ValorParam(dcIns, "CodDedicacionLaboral", CodDedicacionLaboral);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("EO", "CargoDependencia", "I", sClaves);
        }

        /// <summary>
        /// Same argument rules as Insertar: every object argument is turned into text for the audit
        /// entry, so none may be a plain null, and all non-key columns are overwritten.
        /// </summary>
        public void Actualizar(string CodDependencia, string CodCargoEmpresa, decimal Consecutivo, decimal OcurrenciaCargo, decimal CodDedicacionLaboral, DateTime FechaIni, object FechaFin, object Obs, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            string sClaves;
            sClaves = " CodDependencia=" + CodDependencia.ToString() + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " Consecutivo=" + Consecutivo.ToString() + " OcurrenciaCargo=" + OcurrenciaCargo.ToString() + " CodDedicacionLaboral=" + CodDedicacionLaboral.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " Obs=" + Obs.ToString() + " CodActoAdministrativo=" + CodActoAdministrativo.ToString() + " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() + " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString();
            Motor.Seguridad.Permiso("CargoDependencia", "U");
            Motor.ValorParam(dcUpd, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcUpd, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcUpd, "Consecutivo", Consecutivo);
            Motor.ValorParam(dcUpd, "OcurrenciaCargo", OcurrenciaCargo);
            Motor.ValorParam(dcUpd, "CodDedicacionLaboral", CodDedicacionLaboral);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("EO", "CargoDependencia", "U", sClaves);
        }

        /// <summary>
        /// Updates only the columns given a usable value; null, DBNull.Value and blank or
        /// whitespace text leave the column as it is. For FechaFin, Obs, CodActoAdministrativo,
        /// ActoAdministrativoFecha and ActoAdministrativoNumero, the exact text NULL stores a
        /// database null; OcurrenciaCargo, CodDedicacionLaboral and FechaIni have no such case.
        /// Convert.ToString turns null arguments into empty audit text instead of throwing.
        /// </summary>
        public void ActualizarSoloValoresValidos(string CodDependencia, string sCodCargoEmpresa, decimal dConsecutivo, object oOcurrenciaCargo, object oCodDedicacionLaboral, object oFechaIni, object oFechaFin, object oObs, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            string sClaves;
            sClaves = " CodDependencia=" + CodDependencia.ToString() + " CodCargoEmpresa=" + sCodCargoEmpresa.ToString() + " Consecutivo=" + dConsecutivo.ToString() + " OcurrenciaCargo=" + Convert.ToString(oOcurrenciaCargo) + " CodDedicacionLaboral=" + Convert.ToString(oCodDedicacionLaboral) + " FechaIni=" + Convert.ToString(oFechaIni) + " FechaFin=" + Convert.ToString(oFechaFin) + " Obs=" + Convert.ToString(oObs)+" CodActoAdministrativo="+ Convert.ToString(CodActoAdministrativo) + " ActoAdministrativoFecha="+ Convert.ToString(ActoAdministrativoFecha) + " ActoAdministrativoNumero="+ Convert.ToString(ActoAdministrativoNumero);
            IDbCommand dcCommand = Motor.CrearCommand(cnBD);
            string vSalto = System.Environment.NewLine;            string vQuery = "UPDATE CARGODEPENDENCIA_TEO "+ vSalto + " SET ";
            // This no-op assignment keeps SET valid when no optional value is given, and lets
            // every later column start with a comma.
            string vSets = " CODDEPENDENCIA = CODDEPENDENCIA ";
            // Matches on CodDependencia, CodCargoEmpresa and Consecutivo, so only that one row
            // receives the values.
            string vWhere = vSalto + " WHERE CODDEPENDENCIA = " + Motor.CrearParam(dcCommand, "CODDEPENDENCIA", CodDependencia) +
                                          " AND\r\n" +
                                          "                                          CODCARGOEMPRESA = " + Motor.CrearParam(dcCommand, "CODCARGOEMPRESA", sCodCargoEmpresa) +
                                          " AND CONSECUTIVO = " + Motor.CrearParam(dcCommand, "CONSECUTIVO", dConsecutivo);

            // Each accepted value adds its named parameter to dcCommand at the moment its SET
            // fragment is appended, so the text and the parameter list stay in step.
            if (oOcurrenciaCargo != null && oOcurrenciaCargo != DBNull.Value && !String.IsNullOrWhiteSpace(oOcurrenciaCargo.ToString()))
                vSets += "," + vSalto + " OCURRENCIACARGO = " + Motor.CrearParam(dcCommand, "OCURRENCIACARGO", oOcurrenciaCargo);
            if (oCodDedicacionLaboral != null && oCodDedicacionLaboral != DBNull.Value && !String.IsNullOrWhiteSpace(oCodDedicacionLaboral.ToString()))
                vSets += "," + vSalto + " CODDEDICACIONLABORAL = " + Motor.CrearParam(dcCommand, "CODDEDICACIONLABORAL", oCodDedicacionLaboral);
            if (oFechaIni != null && oFechaIni != DBNull.Value && !String.IsNullOrWhiteSpace(oFechaIni.ToString()))
                vSets += "," + vSalto + " FECHAINI = " + Motor.CrearParam(dcCommand, "FECHAINI", oFechaIni);
            if (oFechaFin != null && oFechaFin != DBNull.Value && !String.IsNullOrWhiteSpace(oFechaFin.ToString()))
            {
                // The comparison is ordinal, so only upper-case NULL is recognised: with oFechaFin
                // equal to NULL the parameter gets DBNull.Value, while null or Null would be
                // written as ordinary text.
                if(oFechaFin.ToString().Equals("NULL"))
                    oFechaFin = DBNull.Value;

                vSets += "," + vSalto + " FECHAFIN = " + Motor.CrearParam(dcCommand, "FECHAFIN", oFechaFin);
            }
            if (oObs != null && oObs != DBNull.Value && !String.IsNullOrWhiteSpace(oObs.ToString()))
            {
                if(oObs.ToString().Equals("NULL"))
                    oObs = DBNull.Value;

                vSets += "," + vSalto + " OBS = " + Motor.CrearParam(dcCommand, "OBS", oObs);
            }

            if(CodActoAdministrativo != null && CodActoAdministrativo != DBNull.Value && !String.IsNullOrWhiteSpace(CodActoAdministrativo.ToString()))
            {
                if(CodActoAdministrativo.ToString().Equals("NULL"))
                    CodActoAdministrativo = DBNull.Value;

                vSets += "," + vSalto + " CODACTOADMINISTRATIVO = " + Motor.CrearParam(dcCommand, "CODACTOADMINISTRATIVO", CodActoAdministrativo);
            }

            if (ActoAdministrativoFecha != null && ActoAdministrativoFecha != DBNull.Value && !String.IsNullOrWhiteSpace(ActoAdministrativoFecha.ToString()))
            {
                if (ActoAdministrativoFecha.ToString().Equals("NULL"))
                    ActoAdministrativoFecha = DBNull.Value;

                vSets += "," + vSalto + " ACTOADMINISTRATIVOFECHA = " + Motor.CrearParam(dcCommand, "ACTOADMINISTRATIVOFECHA", ActoAdministrativoFecha);
            }

            if(ActoAdministrativoNumero != null && ActoAdministrativoNumero != DBNull.Value && !String.IsNullOrWhiteSpace(ActoAdministrativoNumero.ToString()))
            {
                if (ActoAdministrativoNumero.ToString().Equals("NULL"))
                    ActoAdministrativoNumero = DBNull.Value;

                vSets += "," + vSalto + " ACTOADMINISTRATIVONUMERO = " + Motor.CrearParam(dcCommand, "ACTOADMINISTRATIVONUMERO", ActoAdministrativoNumero);
            }

            // With only Obs given, the text becomes UPDATE CARGODEPENDENCIA_TEO SET CODDEPENDENCIA
            // = CODDEPENDENCIA, OBS = <param> WHERE CODDEPENDENCIA = <param> AND CODCARGOEMPRESA =
            // <param> AND CONSECUTIVO = <param>.
            dcCommand.CommandText = vQuery + " " + vSets + " " + vWhere;
            // The permission check runs after the text is built but before anything is executed.
            // The per-call command is disposed after the audit entry.
            Motor.Seguridad.Permiso("CargoDependencia", "U");
            Motor.EjecutarNoQuery(dcCommand);
            Motor.Auditoria.Pista("EO", "CargoDependencia", "U", sClaves);
            dcCommand.Dispose();
        }

        /// <summary>
        /// Loads the row with the given key into the CargoDependencia_TEO table of
        /// dsCargoDependencia, to be read through DataSource. Permission S is checked before the
        /// load and the audit entry follows it.
        /// </summary>
        public void Seleccionar(string CodDependencia, string CodCargoEmpresa, decimal Consecutivo)
        {
            string sClaves;
            sClaves = " CodDependencia=" + CodDependencia.ToString() + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " Consecutivo=" + Consecutivo.ToString();
            Motor.Seguridad.Permiso("CargoDependencia", "S");
            Motor.ValorParam(dcSel, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcSel, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcSel, "Consecutivo", Consecutivo);
            Motor.CargarDatos(dsCargoDependencia, daDatos, "CargoDependencia_TEO");
            Motor.Auditoria.Pista("EO", "CargoDependencia", "S", sClaves);
        }
        public bool ValidarCargosDeDependencias(string CodDependencia, string CodCargo)
        {
            string vResultado;
            // Checks whether CodCargo is among the cargos that DEPENDENCIATIPOCARGO_TEO lists for
            // the dependency's type, found by subquery in DEPENDENCIA_TEO. The parameters are
            // declared in the text first and given values afterwards.
            using (IDbCommand dcCommand = Motor.CrearCommand(cnBD)) {
                dcCommand.CommandText = "select CodCargo from DEPENDENCIATIPOCARGO_TEO where " +
                " CodDependenciaTipo=(select CodDependenciaTipo from DEPENDENCIA_TEO where CodDependencia=" + Motor.CrearParam(dcCommand, "CodDependencia") + ") And CodCargo=" + Motor.CrearParam(dcCommand, "CodCargo") + "";
                Motor.ValorParam(dcCommand, "CodDependencia", CodDependencia);
                Motor.ValorParam(dcCommand, "CodCargo", CodCargo);
                vResultado = (string)Motor.LeerEscalar(dcCommand, "");
            }
            // True only when the lookup returned a non-empty CodCargo.
            if (vResultado != "") return true; else return false;
        }

        /// <summary>
        /// Same order as Insertar: permission D, parameters, execution, then an audit entry with
        /// the key.
        /// </summary>
        public void Borrar(string CodDependencia, string CodCargoEmpresa, decimal Consecutivo)
        {
            string sClaves;
            sClaves = " CodDependencia=" + CodDependencia.ToString() + " CodCargoEmpresa=" + CodCargoEmpresa.ToString() + " Consecutivo=" + Consecutivo.ToString();
            Motor.Seguridad.Permiso("CargoDependencia", "D");
            Motor.ValorParam(dcDel, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcDel, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcDel, "Consecutivo", Consecutivo);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("EO", "CargoDependencia", "D", sClaves);
        }
        #endregion

        #region Propiedades

        /// <summary>
        /// Returns the table that Seleccionar loads into.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return dsCargoDependencia.Tables["CargoDependencia_TEO"];
            }
        }
        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Sums OCURRENCIACARGO over CargoDependencia_TEO rows whose dependency shares the
        /// estructura of sCodDependencia and whose cargo, reached through CARGOEMPRESA_TPP and
        /// CARGO_TPP, has type sCodCargoTipo. The pair sCodDependencia with CodCargoEmpresa is left
        /// out: matching rows with 3 and 2 plus that pair with 4 give 5. Grouping by the one fixed
        /// cargo type yields at most one row.
        /// </summary>
        public decimal OcurrenciaActual(string sCodDependencia, string sCodCargoTipo, string CodCargoEmpresa)
        {
            decimal vResultado;
            using (IDbCommand dcCommand = Motor.CrearCommand(cnBD))
            {
                // The excluded pair is written as quoted literals through Motor.Sql.Cadena rather
                // than as parameters, and compared as a tuple with NOT IN.
                dcCommand.CommandText = @"SELECT SUM(CD.OCURRENCIACARGO) From  CARGO_TPP C, CARGODEPENDENCIA_TEO CD, CARGOTIPO_TPP CT, dependencia_teo d, CARGOEMPRESA_TPP CE Where C.CODCARGO = CE.CODCARGO and CE.CODCARGOEMPRESA = CD.CODCARGOEMPRESA and C.CODCARGOTIPO = CT.CODCARGOTIPO and d.coddependencia = cd.coddependencia and d.codestructura = (Select codestructura FROM dependencia_teo where coddependencia =" + Motor.CrearParam(dcCommand, "CodDependenciaEstructura", sCodDependencia) + ") and ct.codcargotipo = " + Motor.CrearParam(dcCommand, "CodCargoTipo", sCodCargoTipo) + " and (cd.coddEpendencia, cd.codcargoempresa) not IN (SELECT" + Motor.Sql.Cadena(sCodDependencia) + "," + Motor.Sql.Cadena(CodCargoEmpresa) + "from cargodependencia_TEO) GROUP BY CT.CODCARGOTIPO, CT.CARGOTIPO";
                object vValor = Motor.LeerEscalar(dcCommand, (object)null);
                // Convert.ToDecimal turns a null result into 0.
                vResultado = Convert.ToDecimal(vValor);
            }
            return vResultado;
        }

        public string ObtenerCodCargoTipo(string sCodCargoEmpresa)
        {
            string vResultado;
            using (IDbCommand dcCommand = Motor.CrearCommand(cnBD))
            {
                // Joins the cargo type's code and name with a comma, using the database's own
                // concatenation from Motor.Sql.Concat; a type with code A and name B gives A,B.
                dcCommand.CommandText = @"SELECT ct.CODCARGOTIPO " + Motor.Sql.Concat() +  Motor.Sql.Cadena(",") + Motor.Sql.Concat() + " ct.CARGOTIPO " +
                    " From cargotipo_tpp ct,cargo_tpp c,cargoempresa_tpp ce" +
                    " Where  c.codcargotipo = ct.codcargotipo and ce.codcargo = c.codcargo" +
                    " and ce.codcargoempresa = " + Motor.CrearParam(dcCommand, "CodCargoEmpresa", sCodCargoEmpresa);
                vResultado = (string)Motor.LeerEscalar(dcCommand, "");
            }
            return vResultado;
        }

        public bool DependenciaActiva(string sCodDependencia)
        {
            string vResultado;
            using (IDbCommand dcCommand = Motor.CrearCommand(cnBD))
            {
                dcCommand.CommandText = @"SELECT ACTIVA FROM DEPENDENCIA_TEO WHERE CODDEPENDENCIA = " + Motor.CrearParam(dcCommand, "CodDependencia", sCodDependencia);
                vResultado = (string)Motor.LeerEscalar(dcCommand, "");
            }
            // Only ACTIVA equal to N, ignoring case, counts as inactive: n returns false, while S
            // or any other value returns true.
            if (string.Compare(vResultado, "N", true) == 0)
                return false;
            return true;
        }

        public decimal Ocurrencialimite(string sCodCargoTipo, string sCodConexion)
        {
            decimal vResultado;
            using (IDbCommand dcCommand = Motor.CrearCommand(cnBD))
            {
                // Reads plantaaprobada from plantaviabilizada_th for one cargo type and connection
                // code; a null read becomes 0 through Convert.ToDecimal.
                dcCommand.CommandText = @"Select pv.plantaaprobada From  plantaviabilizada_th pv " +
                    " Where  pv.codcargotipo =" + Motor.CrearParam(dcCommand, "CodCargoTipo", sCodCargoTipo) + " and pv.codconexion = " + Motor.CrearParam(dcCommand, "CodConexion", sCodConexion);
                object vValor = Motor.LeerEscalar(dcCommand, (object)null);
                vResultado = Convert.ToDecimal(vValor);
            }
            return vResultado;
        }

        //Valida que exista el cargo en la Empresa
        public string ValidaCargo(string CodCargo)
        {
            // The parameter CodCargo is matched against CodCargoEmpresa, and the method returns
            // that row's CargoEmpresa text rather than a bool. The value is read before the using
            // block disposes the command.
            string resultado = "";
            using (IDbCommand dcCommand = Motor.CrearCommand(cnBD))
            {
                dcCommand.CommandText = "Select CargoEmpresa from CargoEmpresa_TPP where CodCargoEmpresa=" + Motor.CrearParam(dcCommand, "CodCargoEmpresa", CodCargo);

                resultado = (string)Motor.LeerEscalar(dcCommand, "");
                return resultado;
            }
            
        }

        public bool ValidarCargo(string CodCargo)
        {
            string resultado = "";
            using (IDbCommand dcCommand = Motor.CrearCommand(cnBD))
            {
                // Same lookup as ValidaCargo, but the code is embedded as a quoted literal by
                // Motor.Sql.Cadena instead of a parameter, and only whether text came back is
                // reported.
                dcCommand.CommandText = "Select CargoEmpresa from CargoEmpresa_TPP where CodCargoEmpresa=" + Motor.Sql.Cadena(CodCargo) + "";
                resultado = (string)Motor.LeerEscalar(dcCommand, "");
            }
            if (resultado != "") return true; else return false;
        }

        public bool ValidarDedicacionLaboral(decimal CodDedicacionLaboral)
        {
            decimal resultado;
            resultado = 0;
            using (IDbCommand command = Motor.CrearCommand(cnBD))
            {
                command.CommandText = "Select CodDedicacionLaboral from DedicacionLaboral_tpp where CodDedicacionLaboral=" + Motor.CrearParam(command, "CodDedicacionLaboral", CodDedicacionLaboral) + "";
                // The scalar is turned into text and parsed with Decimal.Parse, so it must read as
                // a number in the current culture.
                resultado = Decimal.Parse((Motor.LeerEscalar(command, 0)).ToString());
            }
            // A stored code of 0 gives the same answer as the fallback 0, so it reports false.
            if (resultado != 0) return true; else return false;
        }

        #endregion

    }
}
