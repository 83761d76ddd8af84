/*
 * Reads and writes employee bank-account rows in InformacionBancaria_TPP and writes JSON audit
 * trails for them. The constructor opens one connection and builds reusable parameterized
 * commands, and each operation fills their parameters and runs them through Motor. Insertar,
 * Actualizar, Borrar and the two-argument Seleccionar check a permission first. Audit snapshots
 * come from a second dataset filled by the three-argument Seleccionar, which shares the select
 * command and adapter with the two-argument one. Actualizar keeps its before-image in
 * sValorAnterior so that ActualizarAuditoria can log it later. The remaining methods run one-off
 * scalar queries that validate codes and compute start dates from the employee's latest active
 * link row.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class InformacionBancariaBD : BaseBD
    {
        /// <summary>
        /// Holds the row loaded by the two-argument Seleccionar, and DataSource exposes its
        /// InformacionBancaria_TPP table.
        /// </summary>
        private InformacionBancariaDs dsInformacionBancaria;
        /// <summary>
        /// A separate dataset for audit snapshots, filled only by the three-argument Seleccionar,
        /// so taking a before-image or after-image never replaces what DataSource shows.
        /// </summary>
        private InformacionBancariaDs dsInformacionBancariaAuditoria;
        private IDbCommand dcIns;
        private IDbCommand dcUpd, dcUpdCuentaNomina;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// One connection shared by every command this class creates, including the temporary
        /// commands in the validation methods.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Adapter over dcSel: the CodEmpleado and NumCuenta values last set on dcSel decide which
        /// row either Seleccionar overload loads.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Result of the five-object CargarFiltro overload, read through DataSourceFiltro.
        /// </summary>
        public DataSet dsFiltro;
        /// <summary>
        /// JSON before-image taken by Actualizar; it stays set after the call so that
        /// ActualizarAuditoria can log it against a later after-image.
        /// </summary>
        private string sValorAnterior = null;

        /// <summary>
        /// Clase BD de la entidad 'InformacionBancaria'
        /// </summary>
        /// <param name="MotorBD"></param>
        public InformacionBancariaBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsInformacionBancaria = new InformacionBancariaDs(); 
            dsInformacionBancariaAuditoria = new InformacionBancariaDs(); 
            // Every command below is bound to cnBD; CrearParam adds a named parameter to the
            // command and returns the placeholder text spliced into the SQL, and ValorParam later
            // fills it by that same name.
            cnBD = Motor.CrearConnection();
            dcIns =Motor.CrearCommand(cnBD);
            dcUpd =Motor.CrearCommand(cnBD);
            dcUpdCuentaNomina =Motor.CrearCommand(cnBD);
            dcDel =Motor.CrearCommand(cnBD);
            dcSel =Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            // FechaIni and FechaFin are created as date parameters, and FechaCreacion receives the
            // current time on every insert.
            dcIns.CommandText = "Insert into InformacionBancaria_TPP(CodEmpleado,NumCuenta,CodBanco,FechaIni,FechaFin,CuentaNomina,CodCuentaTipo,CodCiudad,CodBancoSucursal, FechaCreacion) values("+Motor.CrearParam(dcIns,"CodEmpleado")+","+Motor.CrearParam(dcIns,"NumCuenta")+","+Motor.CrearParam(dcIns,"CodBanco")+","+Motor.CrearParam(dcIns,"FechaIni",DbType.Date)+","+Motor.CrearParam(dcIns,"FechaFin",DbType.Date)+","+Motor.CrearParam(dcIns,"CuentaNomina")+","+Motor.CrearParam(dcIns,"CodCuentaTipo")+","+Motor.CrearParam(dcIns,"CodCiudad")+","+Motor.CrearParam(dcIns,"CodBancoSucursal")+","+Motor.CrearParam(dcIns,"FechaCreacion")+")";
            // Rows are matched on CodEmpleado plus NumCuenta, so this update cannot change the
            // account number; FechaCreacion is left as it was and FechaModificacion is stamped.
            dcUpd.CommandText = "Update InformacionBancaria_TPP set CodBanco="+Motor.CrearParam(dcUpd,"CodBanco")+",FechaIni="+Motor.CrearParam(dcUpd,"FechaIni",DbType.Date)+",FechaFin="+Motor.CrearParam(dcUpd,"FechaFin",DbType.Date)+",CuentaNomina="+Motor.CrearParam(dcUpd,"CuentaNomina")+",CodCuentaTipo="+Motor.CrearParam(dcUpd,"CodCuentaTipo")+",CodCiudad="+Motor.CrearParam(dcUpd,"CodCiudad")+",CodBancoSucursal="+Motor.CrearParam(dcUpd,"CodBancoSucursal")+",FechaModificacion="+Motor.CrearParam(dcUpd,"FechaModificacion")+" where  CodEmpleado="+Motor.CrearParam(dcUpd,"CodEmpleado")+" And NumCuenta="+Motor.CrearParam(dcUpd,"NumCuenta");
            // Touches only the employee's rows whose CuentaNomina is currently 1, and
            // ERACUENTANOMINA receives the flag's pre-update value, because the right side of a
            // SQL SET reads the old row.
            dcUpdCuentaNomina.CommandText = "Update InformacionBancaria_TPP set CuentaNomina=" + Motor.CrearParam(dcUpdCuentaNomina, "CuentaNomina") + ",FechaFin=" + Motor.CrearParam(dcUpdCuentaNomina,"FechaFin") + ",FechaModificacion=" + Motor.CrearParam(dcUpdCuentaNomina, "FechaModificacion") + ",ERACUENTANOMINA = CUENTANOMINA where  CodEmpleado=" + Motor.CrearParam(dcUpdCuentaNomina, "CodEmpleado") + " and CuentaNomina=1";
            dcDel.CommandText = "Delete from InformacionBancaria_TPP  where  CodEmpleado="+Motor.CrearParam(dcDel,"CodEmpleado")+" And NumCuenta="+Motor.CrearParam(dcDel,"NumCuenta");
            // Shared by both Seleccionar overloads through daDatos; it reads one account of one
            // employee.
            dcSel.CommandText = "Select CodEmpleado,NumCuenta,CodBanco,FechaIni,FechaFin,CuentaNomina,CodCuentaTipo,CodCiudad, CodBancoSucursal from InformacionBancaria_TPP  where  CodEmpleado="+Motor.CrearParam(dcSel,"CodEmpleado")+" And NumCuenta="+Motor.CrearParam(dcSel,"NumCuenta");
        }


        /// <summary>
        /// When disposing is true, the connection, the main dataset and the five commands built in
        /// the constructor are released; the fields are nulled in either case before the base class
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsInformacionBancaria.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcUpdCuentaNomina.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsInformacionBancaria = null;
            dcIns = null;
            dcUpd = null;
            dcUpdCuentaNomina = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserts one account, reloads it into the audit dataset and logs it under action I. A
        /// null CodBancoSucursal is stored as DBNull, while FechaFin is passed through as given.
        /// </summary>
        public void Insertar(decimal CodEmpleado, string NumCuenta, decimal CodBanco, DateTime FechaIni, object FechaFin, decimal CuentaNomina, string CodCuentaTipo, decimal CodCiudad, object CodBancoSucursal = null)
        {
            Motor.Seguridad.Permiso("InformacionBancaria", "I");
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "NumCuenta", NumCuenta);
            Motor.ValorParam(dcIns, "CodBanco", CodBanco);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "CuentaNomina", CuentaNomina);
            Motor.ValorParam(dcIns, "CodCuentaTipo", CodCuentaTipo);
            Motor.ValorParam(dcIns, "CodCiudad", CodCiudad);
            Motor.ValorParam(dcIns, "CodBancoSucursal", CodBancoSucursal ?? DBNull.Value);
            Motor.ValorParam(dcIns, "FechaCreacion", DateTime.Now);
            Motor.EjecutarNoQuery(dcIns);
            // Reloading after execution makes the audit snapshot show the row as the database now
            // holds it.
            Seleccionar(CodEmpleado, NumCuenta, false);

            string a = Motor.Auditoria.SerializarJson(dsInformacionBancariaAuditoria.Tables["InformacionBancaria_TPP"]);
            // No audit entry is written when the serialized snapshot is blank or whitespace.
            if (!string.IsNullOrWhiteSpace(a))
                Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancaria", "I", a);
        }

        /// <summary>
        /// Writes an insert audit entry for a row that is already stored, with no permission check
        /// and even when the snapshot is blank.
        /// </summary>
        public void InsertarAuditoria(decimal CodEmpleado, string NumCuenta)
        {
            Seleccionar(CodEmpleado, NumCuenta, false);
            string a = Motor.Auditoria.SerializarJson(dsInformacionBancariaAuditoria.Tables["InformacionBancaria_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancaria", "I", a); 
        }

        /// <summary>
        /// The order matters: parameters are set, the current row is snapshotted into
        /// sValorAnterior, and only then does dcUpd run, so the before-image is the pre-update row.
        /// With esTransaccionAuditoria true, the after-image and the log are left to a later
        /// ActualizarAuditoria call.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, string NumCuenta, decimal CodBanco, DateTime FechaIni, object FechaFin, decimal CuentaNomina, string CodCuentaTipo, decimal CodCiudad, object CodBancoSucursal, bool esTransaccionAuditoria = false)
        {
            Motor.Seguridad.Permiso("InformacionBancaria", "U");
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "NumCuenta", NumCuenta);
            Motor.ValorParam(dcUpd, "CodBanco", CodBanco);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "CuentaNomina", CuentaNomina);
            Motor.ValorParam(dcUpd, "CodCuentaTipo", CodCuentaTipo);
            Motor.ValorParam(dcUpd, "CodCiudad", CodCiudad);
            Motor.ValorParam(dcUpd, "CodBancoSucursal", CodBancoSucursal);
            Motor.ValorParam(dcUpd, "FechaModificacion", DateTime.Now);

            // This runs while dcUpd is prepared but not yet executed; Seleccionar works on dcSel,
            // so the values already set on dcUpd stay as they are.
            Seleccionar(CodEmpleado, NumCuenta, false);
            sValorAnterior = Motor.Auditoria.SerializarJson(dsInformacionBancariaAuditoria.Tables["InformacionBancaria_TPP"]);
            Motor.EjecutarNoQuery(dcUpd);
            if (!esTransaccionAuditoria)
            {
                Seleccionar(CodEmpleado, NumCuenta, false);
                string a = Motor.Auditoria.SerializarJson(dsInformacionBancariaAuditoria.Tables["InformacionBancaria_TPP"]);
                Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancaria", "U", a, sValorAnterior);
            }
        }

        /// <summary>
        /// Completes an Actualizar that was called with esTransaccionAuditoria true by reloading
        /// the row and logging it as the after-image next to the stored before-image; it does
        /// nothing when no before-image is held.
        /// </summary>
        public void ActualizarAuditoria(decimal CodEmpleado, string NumCuenta)
        {
            if (!string.IsNullOrWhiteSpace(sValorAnterior))
            {
                Seleccionar(CodEmpleado, NumCuenta, false);
                string a = Motor.Auditoria.SerializarJson(dsInformacionBancariaAuditoria.Tables["InformacionBancaria_TPP"]);
                Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancaria", "U", a, sValorAnterior);
            }
        }

        /// <summary>
        /// Has no permission check and writes no audit entry. Only rows currently flagged 1 change:
        /// for example, CuentaNomina 0 ends the current payroll account, with FechaCierre as its
        /// end date.
        /// </summary>
        public void ActualizaCuentaNomina(decimal CodEmpleado, decimal CuentaNomina , DateTime FechaCierre)
        {
            Motor.ValorParam(dcUpdCuentaNomina, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpdCuentaNomina, "CuentaNomina", CuentaNomina);
            Motor.ValorParam(dcUpdCuentaNomina, "FechaFin", FechaCierre);
            Motor.ValorParam(dcUpdCuentaNomina, "FechaModificacion", DateTime.Now);
            Motor.EjecutarNoQuery(dcUpdCuentaNomina);
        }

        /// <summary>
        /// Needs the S permission, loads into the dataset behind DataSource and logs the read, so
        /// every call adds an audit entry.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado, string NumCuenta)
        {
            Motor.Seguridad.Permiso("InformacionBancaria", "S");
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "NumCuenta", NumCuenta);  
            Motor.CargarDatos(dsInformacionBancaria, daDatos, "InformacionBancaria_TPP");
            string a = Motor.Auditoria.SerializarJson(dsInformacionBancaria.Tables["InformacionBancaria_TPP"]);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancaria", "S", a);
        }

        /// <summary>
        /// Loads the audit snapshot with no permission check and no logging. Under SqlClient with
        /// an active transaction, the load is skipped and dsInformacionBancariaAuditoria keeps its
        /// earlier content, which callers then serialize; with other providers the load always
        /// happens.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado, string NumCuenta, bool auditoriaConsulta)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSel, "NumCuenta", NumCuenta);
                Motor.CargarDatos(dsInformacionBancariaAuditoria, daDatos, "InformacionBancaria_TPP");
            }
        }

        /// <summary>
        /// The snapshot is serialized before dcDel runs, because afterwards the row is gone, and it
        /// is logged as the old value with an empty new value.
        /// </summary>
        public void Borrar(decimal CodEmpleado, string NumCuenta)
        {
            Motor.Seguridad.Permiso("InformacionBancaria", "D");
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "NumCuenta", NumCuenta);
            Seleccionar(CodEmpleado, NumCuenta, false);
            string a = Motor.Auditoria.SerializarJson(dsInformacionBancariaAuditoria.Tables["InformacionBancaria_TPP"]);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "InformacionBancaria", "D", "", a);
        }

        /// <summary>
        /// Returns a new command whose text is only a chain of AND conditions for the non-empty
        /// arguments. The command is not stored, so the caller must dispose of it.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodBanco, object CodCiudad, object CuentaTipo, decimal CuentaNomina)
        {
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                    // Each object argument is tested through ToString, so it must be non-null, and
                    // an empty string leaves that column unfiltered.
                    if (CodEmpleado.ToString() != "")
                        dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODEMPLEADO=" + Motor.CrearParam(dcSelFiltro, "CODEMPLEADO", CodEmpleado);
                    if (CodBanco.ToString() != "")
                        dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODBANCO=" + Motor.CrearParam(dcSelFiltro, "CODBANCO", CodBanco);
                    if (CodCiudad.ToString() != "")
                        dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODCIUDAD=" + Motor.CrearParam(dcSelFiltro, "CODCIUDAD", CodCiudad);
                    if (CuentaTipo.ToString() != "")
                        dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODCUENTATIPO=" + Motor.CrearParam(dcSelFiltro, "CODCUENTATIPO", CuentaTipo.ToString());
                    // CuentaNomina adds a condition only when it equals 1; any other value applies
                    // no payroll filter.
                    if (CuentaNomina == 1)
                        dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CUENTANOMINA=" + Motor.CrearParam(dcSelFiltro, "CUENTANOMINA", CuentaNomina);
                return dcSelFiltro;
            }
        }

        /// <summary>
        /// Joins accounts with their account type, bank, city and employee names and applies
        /// optional filters. Each object argument must be non-null, and an empty ToString leaves
        /// that filter out.
        /// </summary>
        public void CargarFiltro(object CodEmpleado, object CodBanco, object CodCiudad, object CuentaTipo, object NumeroCuenta)
        {

            string dcSelFiltro1, dcSelFiltro2 = "";

            dcSelFiltro = Motor.CrearCommand(cnBD);
            dcSelFiltro1 = "Select IB.CodEmpleado, Empleado, NumCuenta, CuentaTipo TipoCuenta, Banco, Ciudad, FechaIni, FechaFin From InformacionBancaria_TPP IB, CuentaTipo_TPP CT, Banco_TH B, Ciudad_TH C, Empleado_VIPP E Where CT.CodCuentaTipo = IB.CodCuentaTipo  and B.CodBanco = IB.CodBanco and C.CodCiudad = IB.CodCiudad and E.CodEmpleado = IB.CodEmpleado";
            // A non-empty CodEmpleado excludes that employee's rows instead of selecting them.
            if (CodEmpleado.ToString() != "")
                dcSelFiltro2 = dcSelFiltro2 + " and IB.CodEmpleado !=" + Motor.CrearParam(dcSelFiltro, "IBCODEMPLEADO", CodEmpleado);
            if (CodBanco.ToString() != "")
                dcSelFiltro2 = dcSelFiltro2 + " and IB.CodBanco=" + Motor.CrearParam(dcSelFiltro, "IBCODBANCO", CodBanco);
            if (CodCiudad.ToString() != "")
                dcSelFiltro2 = dcSelFiltro2 + " and IB.CodCiudad=" + Motor.CrearParam(dcSelFiltro, "IBCODCIUDAD", CodCiudad);
            // The account type is embedded as a literal through Motor.Sql.Cadena instead of as a
            // parameter.
            if (CuentaTipo.ToString() != "")
                dcSelFiltro2 = dcSelFiltro2 + " and IB.CodCuentaTipo=" + Motor.Sql.Cadena(CuentaTipo.ToString());
            if (NumeroCuenta.ToString() != "")
                dcSelFiltro2 = dcSelFiltro2 + " and IB.NumCuenta=" + Motor.CrearParam(dcSelFiltro, "IBNUMCUENTA", NumeroCuenta.ToString());

            dsFiltro= new InformacionBancariaFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            // CommandText is assigned only after every filter parameter has been added to
            // dcSelFiltro.
            dcSelFiltro.CommandText = (dcSelFiltro1 + dcSelFiltro2);
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Before the five-object CargarFiltro has run, dsFiltro is null and this getter throws.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }

        public DataTable DataSource
        {
            get
            {
                return dsInformacionBancaria.Tables["InformacionBancaria_TPP"];
            }
        }

        /// <summary>
        /// Returns the account number when it appears more than once in LIQUIDACIONBASE_TCL with
        /// bank and account type filled in; otherwise it returns the empty string passed to
        /// LeerEscalar as its fallback.
        /// </summary>
        public string VerificacionDatos(string sNumCuenta)
        {
            string  ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "SELECT LQD.NUMCUENTA FROM LIQUIDACIONBASE_TCL LQD WHERE LQD.NUMCUENTA = " + Motor.CrearParam(dcTemporal, "NUMCUENTA", sNumCuenta) + " AND LQD.NUMCUENTA IS NOT NULL AND " +
                                        "LQD.CODBANCO IS NOT NULL AND LQD.TIPOCUENTA IS NOT NULL GROUP BY LQD.NUMCUENTA HAVING COUNT(LQD.NUMCUENTA) > 1";
                ValorRetorno = Motor.LeerEscalar(dcTemporal, "").ToString();
            }
            return ValorRetorno;
        }

        /// <summary>
        /// SELECT 1 yields 1 when the employee exists; with no row, the fallback 0 is parsed and
        /// the method returns false.
        /// </summary>
        public bool ValidarExistenciaEmpleados(decimal CodEmpleado)
        {
            decimal ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "SELECT 1 FROM\r\n" +
                                    "EMPLEADO_TPP EMP\r\n" +
                                    "WHERE\r\n" +
                                    "EMP.CODEMPLEADO = " + Motor.CrearParam(dcTemporal, "CodEmpleado", CodEmpleado);
                ValorRetorno = decimal.Parse(Motor.LeerEscalar(dcTemporal, 0).ToString());
            }
            return (ValorRetorno == 1);
        }

        /// <summary>
        /// Same SELECT 1 pattern against BANCO_TH: the result is true only when the bank code
        /// exists.
        /// </summary>
        public bool ValidarExistenciaCodBanco(decimal CodBanco)
        {
            decimal ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "SELECT 1 FROM BANCO_TH BAN WHERE BAN.CODBANCO = " + Motor.CrearParam(dcTemporal, "CODBANCO", CodBanco);
                ValorRetorno = decimal.Parse(Motor.LeerEscalar(dcTemporal, 0).ToString());
            }
            return (ValorRetorno == 1);
        }

        /// <summary>
        /// Same pattern against CIUDAD_TH for the city code.
        /// </summary>
        public bool ValidarExistenciaCodCiudad(decimal CodCiudad)
        {
            decimal ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "SELECT 1 FROM CIUDAD_TH CIU WHERE CIU.CODCIUDAD = " + Motor.CrearParam(dcTemporal, "CODCIUDAD", CodCiudad);
                ValorRetorno = decimal.Parse(Motor.LeerEscalar(dcTemporal, 0).ToString());
            }
            return (ValorRetorno == 1);
        }

        /// <summary>
        /// Same pattern against CUENTATIPO_TPP, with the account-type code passed as a string.
        /// </summary>
        public bool ValidarExistenciaCuentaTipo(string CodCuentaTipo)
        {
            decimal ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "SELECT 1 FROM CUENTATIPO_TPP CTO WHERE CTO.CODCUENTATIPO = " + Motor.CrearParam(dcTemporal, "CODCUENTATIPO", CodCuentaTipo);
                ValorRetorno = decimal.Parse(Motor.LeerEscalar(dcTemporal, 0).ToString());
            }
            return (ValorRetorno == 1);
        }

        /// <summary>
        /// Returns the CUENTANOMINA value read for the employee, or 0 when the employee has no bank
        /// row.
        /// </summary>
        public decimal ValidarEmpleado(decimal CodEmpleado)
        {
            decimal ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "SELECT CUENTANOMINA FROM\r\n" +
                                    "INFORMACIONBANCARIA_TPP IBA\r\n" +
                                    "WHERE\r\n" +
                                    "IBA.CODEMPLEADO = " + Motor.CrearParam(dcTemporal, "CodEmpleado", CodEmpleado);
                ValorRetorno = decimal.Parse(Motor.LeerEscalar(dcTemporal, 0).ToString());
            }
            return ValorRetorno;
        }

        /// <summary>
        /// Unlike ActualizaCuentaNomina, this clears the payroll flag on all of the employee's
        /// rows, sets their end date to FechaCierre and copies each row's old flag into
        /// ERACUENTANOMINA; it has no permission check and writes no audit entry.
        /// </summary>
        public void ActualizarCuentaNominaInfoBan(decimal CodEmpleado, DateTime FechaCierre)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "UPDATE INFORMACIONBANCARIA_TPP IBA SET IBA.CUENTANOMINA = 0 "+
                                         ",IBA.FECHAFIN=" + Motor.CrearParam(dcTemporal, "FECHAFIN", FechaCierre) + 
                                         ", IBA.ERACUENTANOMINA = IBA.CUENTANOMINA" +
                                         " WHERE IBA.CODEMPLEADO="+Motor.CrearParam(dcTemporal,"CODEMPLEADO",CodEmpleado);
                Motor.EjecutarNoQuery(dcTemporal);
            }
        }


        /// <summary>
        /// Esta función busca la fecha que se necesita para poder ingresar la información bancaria en la
        /// base de datos
        /// </summary>
        /// <param name="CodEmpleado">Representa el código del empleado</param>
        /// <param name="FechaIni">Se representa la fecha de la información bancaria</param>
        /// <returns></returns>
        public DateTime ValidarFechaXVinculacion(decimal CodEmpleado, DateTime FechaIni)
        {
            DateTime ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // FechaIngreso is the frequency start date, which the query compares with the
                // latest active link row: state 1 or 4 with the greatest FECHAINGRESOEMPRESA.
                DateTime FechaIngreso = ObtenerFrecuenciaXMetodoVacaciones(CodEmpleado);
                // The nested CASE yields the latest of FechaIni, FECHAINGRESONOMINA and
                // FechaIngreso. For example, FechaIni on day 10, payroll entry on day 15 and
                // frequency start on day 12 give day 15, and FechaIni on day 20 gives day 20.
                // CONVERT or TO_DATE is picked per provider, and NombreParam refers to a parameter
                // already created.
                dcTemporal.CommandText = "SELECT (CASE WHEN "+Motor.CrearParam(dcTemporal, "FechaIni", FechaIni)+"<V.FECHAINGRESONOMINA THEN ( CASE WHEN FECHAINGRESONOMINA <" +
                                            (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.CrearParam(dcTemporal, "FechaIngreso", FechaIngreso) + ")" : "TO_DATE(" + Motor.CrearParam(dcTemporal, "FechaIngreso", FechaIngreso) + ")") + 
                                            " THEN "+(Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.NombreParam("FechaIngreso") + ")" : "TO_DATE(" + Motor.NombreParam("FechaIngreso") + ")")+" ELSE FECHAINGRESONOMINA END) ELSE ( CASE WHEN "+(Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.NombreParam("FechaIni") + ")" : "TO_DATE(" + Motor.NombreParam("FechaIni") + ")")+"<"+(Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.CrearParam(dcTemporal, "FechaIngreso", FechaIngreso) + ")" : "TO_DATE(" + Motor.CrearParam(dcTemporal, "FechaIngreso", FechaIngreso) + ")")+" THEN "+(Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.NombreParam("FechaIngreso") + ")" : "TO_DATE(" + Motor.NombreParam("FechaIngreso") + ")")+" ELSE "+(Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.NombreParam("FechaIni") + ")" : "TO_DATE(" + Motor.NombreParam("FechaIni") + ")")+" END) END) valor FROM VINCULACION_TPP V\r\n" +
                                        "WHERE V.CODEMPLEADO="+Motor.CrearParam(dcTemporal, "CodEmpleado", CodEmpleado)+"\r\n" +
                                        "AND V.CODVINCULACIONESTADO in (1,4) AND FECHAINGRESOEMPRESA=(SELECT MAX(V.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V WHERE V.CODEMPLEADO="+Motor.NombreParam("CodEmpleado")+" AND V.CODVINCULACIONESTADO in (1,4))";
                // With no matching link row, the fallback DateTime.MinValue is returned after a
                // round trip through its string form.
                ValorRetorno = DateTime.Parse(Motor.LeerEscalar(dcTemporal, DateTime.MinValue).ToString());
            }
            return ValorRetorno;
        }
        /// <summary>
        /// Esta funcion es para que al momento de asignarle una fecha a la cuenta nomina si la frecuencia no cumpla se le ingrese
        /// la fecha que cumpla la validacion
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        public DateTime ObtenerFrecuenciaXMetodoVacaciones(decimal CodEmpleado)
        {
            DateTime fechaFrecuencia;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Reads the vacation method of the latest active link row, chosen the same way as
                // in the date validations.
                dcTemporal.CommandText = "SELECT V.CODVACACIONESMETODO FROM VINCULACION_TPP V\r\n" +
                                        "WHERE V.CODEMPLEADO=" + Motor.CrearParam(dcTemporal, "CodEmpleado", CodEmpleado) + "\r\n" +
                                        "AND V.CODVINCULACIONESTADO in (1,4) " +
                                        "AND FECHAINGRESOEMPRESA=(SELECT MAX(V.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V WHERE V.CODEMPLEADO=" +
                                        Motor.NombreParam("CodEmpleado") + " AND V.CODVINCULACIONESTADO in (1,4))";
                // No row gives the fallback "0", so a missing link and method 0 both fall back to
                // the global frequency.
                decimal valor = decimal.Parse(Motor.LeerEscalar(dcTemporal, "0").ToString());
                if (valor != 0)
                {
                    using (VinculacionBD BDTemporal = new VinculacionBD(Motor))
                    {
                        // The frequency start for that method comes from VinculacionBD, and the
                        // temporary instance is disposed right after.
                        fechaFrecuencia = BDTemporal.FechaIniFrecuencia(valor);
                    }
                }
                else {
                    // Latest FECHAINI in FRECUENCIA_TCL, or DateTime.MinValue when that read
                    // returns its fallback.
                    fechaFrecuencia = FechaIniFrecuencia();
                }
            }
            return fechaFrecuencia;
        }

        /// <summary>
        /// Picks the row the same way as ValidarFechaXVinculacion but applies another rule. If
        /// FECHAINGRESONOMINA is on or after the frequency start, the result is the later of
        /// FechaIni and FECHAINGRESONOMINA; otherwise it is the frequency start, whatever FechaIni
        /// is. For example, frequency start day 12, payroll entry day 8 and FechaIni day 20 give
        /// day 12, where the insert version gives day 20.
        /// </summary>
        public DateTime ValidarFechaXVinculacionActualiza(decimal CodEmpleado, DateTime FechaIni)
        {
            DateTime ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                DateTime FechaIngreso = ObtenerFrecuenciaXMetodoVacaciones(CodEmpleado);
                dcTemporal.CommandText = "SELECT (CASE WHEN V.FECHAINGRESONOMINA>=" +
                                            (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.CrearParam(dcTemporal, "FechaIngreso", FechaIngreso) + ")" : "TO_DATE(" + Motor.CrearParam(dcTemporal, "FechaIngreso", FechaIngreso) + ")") + " THEN " +
                                            " (CASE WHEN " + Motor.CrearParam(dcTemporal, "FechaIni", FechaIni) + "<V.FECHAINGRESONOMINA THEN V.FECHAINGRESONOMINA ELSE " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.NombreParam("FechaIni") + ")" : "TO_DATE(" + Motor.NombreParam("FechaIni") + ")") + " END) ELSE " + 
                                            (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient ? "CONVERT(DATE," + Motor.NombreParam("FechaIngreso") + " )" 
                                            : "TO_DATE(" + Motor.NombreParam("FechaIngreso") + ")") + "  END) valor FROM VINCULACION_TPP V\r\n" +
                                        "WHERE V.CODEMPLEADO=" + Motor.CrearParam(dcTemporal, "CodEmpleado", CodEmpleado) + "\r\n" +
                                        "AND V.CODVINCULACIONESTADO in (1,4) AND V.FECHAINGRESOEMPRESA=(SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=" +
                                        Motor.NombreParam("CodEmpleado") + " AND V2.CODVINCULACIONESTADO in (1,4))";
                // With no matching row, DateTime.MinValue is returned through the same string
                // round trip.
                ValorRetorno = DateTime.Parse(Motor.LeerEscalar(dcTemporal, DateTime.MinValue).ToString());
            }
            return ValorRetorno;
        }


        /// <summary>
        /// Esta funcion busca la fecha frecuencia mayor
        /// </summary>
        /// <returns></returns>
        public DateTime FechaIniFrecuencia()
        {
            string Comando;
            Comando = "SELECT MAX(FECHAINI) FROM FRECUENCIA_TCL";
            // This LeerEscalar overload takes SQL text directly, and "0" is the fallback value
            // tested below.
            string resultado = Motor.LeerEscalar(Comando, "0").ToString();
            if (resultado != "0")
                return DateTime.Parse(resultado);
            return DateTime.MinValue;
        }

        /// <summary>
        /// Esta funcion la necesito para poder mirar si el empleado esta vinculado
        /// </summary>
        /// <param name="CodEmpleado">LEE EL CODIGO DEL EMPLEADO</param>
        /// <returns>ME RETORNA SI EXISTE O NO LA VINCULACION POR EL CODIGO DEL EMPLEADO</returns>
        public DateTime ExisteVinculacion(decimal CodEmpleado)
        {
            string ValorRetorno;
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Returns the payroll entry date of the latest link row in state 1 or 4 rather
                // than a flag, and DateTime.MinValue means there is no such row.
                dcTemporal.CommandText = "SELECT FECHAINGRESONOMINA FROM VINCULACION_TPP WHERE CODEMPLEADO=" + Motor.CrearParam(dcTemporal, "CodEmpleado", CodEmpleado) +
                                        " AND (CODVINCULACIONESTADO = 1 OR CODVINCULACIONESTADO = 4) " +
                                        "AND FECHAINGRESOEMPRESA=(" +
                                        "SELECT MAX(V.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V WHERE V.CODEMPLEADO=" +
                                        Motor.NombreParam("CodEmpleado") + " AND (V.CODVINCULACIONESTADO = 1 OR V.CODVINCULACIONESTADO = 4))";
                ValorRetorno = Motor.LeerEscalar(dcTemporal, "0").ToString();
            }
            // The fallback "0" is checked before parsing, so a missing row never reaches
            // DateTime.Parse.
            if (ValorRetorno != "0")
                return DateTime.Parse(ValorRetorno);
            return DateTime.MinValue;
        }

    }
}
