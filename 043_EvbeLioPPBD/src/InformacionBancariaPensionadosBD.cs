/*
 * Runs the database work for loading bank accounts of pensioners and of their representatives
 * through Motor, over one connection created for each instance. Each method builds a command on
 * cnBD inside a using block and places the parameter text returned by Motor.CrearParam into the
 * SQL. It then reads one value, loads a DataTable or executes a statement. The existence checks
 * return true only when their SELECT 1 yields 1 through Existe. ObtenerCodEmpleado and
 * ObtenerInformacionBancaria read data, and Actualizar, Insertar and ActualizarRepresentante write
 * it. Actualizar closes accounts by FECHAFIN IS NULL, so calling it after Insertar of an open
 * account of the same kind would close that new account too.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using InformacionBancaria_MPP = FendaNo.Modelo.Pensionado.InformacionBancaria_MPP;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Consultas del cargue masivo de información bancaria de pensionados y de sus representantes
    /// (017 ImportarInformacionBancariaPensionadosPrc): validaciones de cada campo, la cuenta del pensionado en
    /// INFORMACIONBANCARIA_TPP y la del representante en PENSIONADOREPRESENTANTE_TPP. Mismo estilo que InformacionBancariaBD.
    /// </summary>
    public class InformacionBancariaPensionadosBD : BaseBD
    {
        /// <summary>
        /// Created in the constructor and shared by every command of the instance. After Dispose
        /// this field is null.
        /// </summary>
        private IDbConnection cnBD;

        public InformacionBancariaPensionadosBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        protected override void Dispose(bool disposing)
        {
            // The connection is disposed only on an explicit Dispose, not from a finalizer. The
            // field is cleared in both cases before BaseBD runs its own Dispose.
            if (disposing && cnBD != null)
                cnBD.Dispose();
            cnBD = null;
            base.Dispose(disposing);
        }

        /// <summary>True si la consulta (SELECT 1 ...) devuelve una fila.</summary>
        private bool Existe(IDbCommand dcTemporal)
        {
            // Null, DBNull or any value other than 1 gives false. A 1 returned by the SELECT 1
            // queries converts to 1m through Convert.ToDecimal, whether the provider returns it as
            // an int or as a decimal, so the result is true.
            object valor = Motor.LeerEscalar(dcTemporal);
            return valor != null && valor != DBNull.Value && Convert.ToDecimal(valor) == 1;
        }

        public bool ValidarExistenciaTipoDocumento(decimal CodTipoDocumento)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "SELECT 1 FROM TIPODOCUMENTO_TPP WHERE CODTIPODOCUMENTO = " + Motor.CrearParam(dcTemporal, "CodTipoDocumento", CodTipoDocumento);
                return Existe(dcTemporal);
            }
        }

        public bool ValidarExistenciaEmpleados(decimal NumeroDocumento, decimal CodTipoDocumento)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // The document number is passed as decimal.ToString(), so 1023456789m is compared
                // as the text "1023456789". A value that carries a scale, such as 12.0m, becomes
                // "12.0" instead.
                dcTemporal.CommandText = "SELECT 1 FROM EMPLEADO_TPP WHERE NUMDOCUMENTO = " + Motor.CrearParam(dcTemporal, "NumDocumento", NumeroDocumento.ToString()) +
                    " AND CODTIPODOCUMENTO = " + Motor.CrearParam(dcTemporal, "CodTipoDocumento", CodTipoDocumento);
                return Existe(dcTemporal);
            }
        }

        /// <summary>Si el documento es de un representante activo (estado 1) de algún pensionado.</summary>
        public bool ValidarExistenciaRepresentante(decimal NumeroDocumento, decimal CodTipoDocumento)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Only rows with CODESTADO = 1 count, so a representative in any other state is
                // reported as not existing.
                dcTemporal.CommandText = "SELECT 1 FROM PENSIONADOREPRESENTANTE_TPP WHERE NUMERODOCUMENTO = " + Motor.CrearParam(dcTemporal, "NumDocumento", NumeroDocumento.ToString()) +
                    " AND CODTIPODOCUMENTO = " + Motor.CrearParam(dcTemporal, "CodTipoDocumento", CodTipoDocumento) + " AND CODESTADO = 1";
                return Existe(dcTemporal);
            }
        }

        /// <summary>El código del empleado con ese número de documento; 0 si no existe.</summary>
        public decimal ObtenerCodEmpleado(string NumeroDocumento)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Matches on the document number alone, without the document type that
                // ValidarExistenciaEmpleados also checks. No value or DBNull gives 0.
                dcTemporal.CommandText = "SELECT CODEMPLEADO FROM EMPLEADO_TPP WHERE NUMDOCUMENTO = " + Motor.CrearParam(dcTemporal, "NumDocumento", NumeroDocumento);
                object valor = Motor.LeerEscalar(dcTemporal);
                return valor == null || valor == DBNull.Value ? 0 : Convert.ToDecimal(valor);
            }
        }

        public bool ValidarExistenciaCodBanco(decimal CodBanco)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                dcTemporal.CommandText = "SELECT 1 FROM BANCO_TH WHERE CODBANCO = " + Motor.CrearParam(dcTemporal, "CodBanco", CodBanco);
                return Existe(dcTemporal);
            }
        }

        /// <summary>
        /// Las longitudes válidas del número de cuenta del banco (CANTIDADDIGITOSVALIDA, separadas por coma), como
        /// CuentaBancariaBD.ValidarLongitudPorBanco: sin longitudes configuradas se acepta cualquiera.
        /// </summary>
        public bool ValidarLongitudPorBanco(decimal CodBanco, string NumeroCuenta)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // CANTIDADDIGITOSVALIDA holds the allowed lengths as comma-separated text.
                dcTemporal.CommandText = "SELECT CANTIDADDIGITOSVALIDA FROM BANCO_TH WHERE CODBANCO = " + Motor.CrearParam(dcTemporal, "CodBanco", CodBanco);
                object valor = Motor.LeerEscalar(dcTemporal);
                // A missing bank row, a DB null or an empty value all accept the account, whatever
                // its length.
                if (valor == null || valor == DBNull.Value || string.IsNullOrEmpty(valor.ToString()))
                    return true;
                // For example, "10,12" parses to 10 and 12, so an account of 10 characters passes
                // and one of 11 fails. Length counts every character, so "1234-5678" counts as 9.
                // int.Parse accepts spaces around an entry but throws FormatException on an empty
                // or non-numeric one, such as the trailing entry of "10,".
                return valor.ToString().Split(',').Select(int.Parse).Contains(NumeroCuenta.Length);
            }
        }

        public bool ValidarExistenciaCuentaTipo(string CodCuentaTipo)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // The type code is compared here as a string, while ActualizarRepresentante
                // receives it as a decimal and writes its ToString().
                dcTemporal.CommandText = "SELECT 1 FROM CUENTATIPO_TPP WHERE CODCUENTATIPO = " + Motor.CrearParam(dcTemporal, "CodCuentaTipo", CodCuentaTipo);
                return Existe(dcTemporal);
            }
        }

        public bool ValidarExistenciaCodSucursal(decimal CodBancoSucursal, decimal CodBanco)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // The branch must belong to the given bank, so a branch code registered under
                // another CODBANCO gives false.
                dcTemporal.CommandText = "SELECT 1 FROM BANCOSUCURSAL_TH WHERE CODBANCOSUCURSAL = " + Motor.CrearParam(dcTemporal, "CodBancoSucursal", CodBancoSucursal) +
                    " AND CODBANCO = " + Motor.CrearParam(dcTemporal, "CodBanco", CodBanco);
                return Existe(dcTemporal);
            }
        }

        public bool ExisteNumeroCuentaPensionado(string NumCuenta, decimal CodBanco)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Searches every employee's accounts under that bank, not only those of the person
                // being loaded. For example, account "123" at bank 7 held by anyone makes this
                // true.
                dcTemporal.CommandText = "SELECT 1 FROM INFORMACIONBANCARIA_TPP WHERE NUMCUENTA = " + Motor.CrearParam(dcTemporal, "NumCuenta", NumCuenta) +
                    " AND CODBANCO = " + Motor.CrearParam(dcTemporal, "CodBanco", CodBanco);
                return Existe(dcTemporal);
            }
        }

        public bool ExisteNumeroCuentaRepresentante(string NumCuenta, decimal CodBanco)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Runs the same test against the representatives' accounts, so one number under
                // one bank can be checked in both tables.
                dcTemporal.CommandText = "SELECT 1 FROM PENSIONADOREPRESENTANTE_TPP WHERE NUMCUENTA = " + Motor.CrearParam(dcTemporal, "NumCuenta", NumCuenta) +
                    " AND CODBANCO = " + Motor.CrearParam(dcTemporal, "CodBanco", CodBanco);
                return Existe(dcTemporal);
            }
        }

        /// <summary>La cuenta del empleado con ese número; null si no la tiene.</summary>
        public InformacionBancaria_MPP ObtenerInformacionBancaria(decimal CodEmpleado, string NumCuenta)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Filters by employee and account number but not by bank, so if several rows
                // match, only the first one is mapped.
                dcTemporal.CommandText = "SELECT CODEMPLEADO, NUMCUENTA, CODBANCO, FECHAINI, FECHAFIN, CUENTANOMINA, CODCUENTATIPO, CODBANCOSUCURSAL FROM INFORMACIONBANCARIA_TPP WHERE CODEMPLEADO = " +
                    Motor.CrearParam(dcTemporal, "CodEmpleado", CodEmpleado) + " AND NUMCUENTA = " + Motor.CrearParam(dcTemporal, "NumCuenta", NumCuenta);
                DataTable tabla = Motor.CargarDatos(dcTemporal);
                // When nothing matches, the result is null rather than an empty model.
                if (tabla.Rows.Count == 0)
                    return null;
                DataRow fila = tabla.Rows[0];
                // FECHAFIN and CODBANCOSUCURSAL map DB nulls to null, and CUENTANOMINA maps them
                // to 0. NUMCUENTA and CODCUENTATIPO go through ToString, which turns DBNull into
                // an empty string. CODEMPLEADO, CODBANCO and FECHAINI must not be null, because
                // Convert throws InvalidCastException on DBNull.
                return new InformacionBancaria_MPP
                {
                    CODEMPLEADO = Convert.ToDecimal(fila["CODEMPLEADO"]),
                    NUMCUENTA = fila["NUMCUENTA"].ToString(),
                    CODBANCO = Convert.ToDecimal(fila["CODBANCO"]),
                    FECHAINI = Convert.ToDateTime(fila["FECHAINI"]),
                    FECHAFIN = fila["FECHAFIN"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHAFIN"]),
                    CUENTANOMINA = fila["CUENTANOMINA"] == DBNull.Value ? 0 : Convert.ToDecimal(fila["CUENTANOMINA"]),
                    CODCUENTATIPO = fila["CODCUENTATIPO"].ToString(),
                    CODBANCOSUCURSAL = fila["CODBANCOSUCURSAL"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(fila["CODBANCOSUCURSAL"])
                };
            }
        }

        /// <summary>
        /// Cierra (fecha fin) las cuentas abiertas del empleado del mismo tipo (de nómina o no) que la nueva.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, DateTime FechaFin, bool CuentaNomina)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Only rows that are still open and of the same kind change. Accounts of the other
                // kind, and accounts already closed, keep their dates. For example, with one open
                // payroll account and one open non-payroll account, passing CuentaNomina true
                // closes only the first.
                dcTemporal.CommandText = "UPDATE INFORMACIONBANCARIA_TPP SET FECHAFIN = " + Motor.CrearParam(dcTemporal, "FechaFin") +
                    " WHERE CODEMPLEADO = " + Motor.CrearParam(dcTemporal, "CodEmpleado") + " AND CUENTANOMINA = " + Motor.CrearParam(dcTemporal, "CuentaNomina") + " AND FECHAFIN IS NULL";
                Motor.ValorParam(dcTemporal, "FechaFin", FechaFin);
                Motor.ValorParam(dcTemporal, "CodEmpleado", CodEmpleado);
                // The bool becomes 1 or 0 to compare against the CUENTANOMINA column, which the
                // typed DataSet holds as a decimal.
                Motor.ValorParam(dcTemporal, "CuentaNomina", CuentaNomina ? 1 : 0);
                Motor.EjecutarNoQuery(dcTemporal);
            }
        }

        public void Insertar(InformacionBancaria_MPP InformacionBancaria)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Each parameter's text is placed in the SQL first, and ValorParam sets its value
                // afterwards under the same name.
                dcTemporal.CommandText = "INSERT INTO INFORMACIONBANCARIA_TPP(CODEMPLEADO, NUMCUENTA, CODBANCO, FECHAINI, FECHAFIN, CUENTANOMINA, CODCUENTATIPO, CODBANCOSUCURSAL, FECHACREACION, FECHAMODIFICACION) VALUES(" +
                    Motor.CrearParam(dcTemporal, "CodEmpleado") + "," + Motor.CrearParam(dcTemporal, "NumCuenta") + "," + Motor.CrearParam(dcTemporal, "CodBanco") + "," +
                    Motor.CrearParam(dcTemporal, "FechaIni") + "," + Motor.CrearParam(dcTemporal, "FechaFin") + "," + Motor.CrearParam(dcTemporal, "CuentaNomina") + "," +
                    Motor.CrearParam(dcTemporal, "CodCuentaTipo") + "," + Motor.CrearParam(dcTemporal, "CodBancoSucursal") + "," + Motor.CrearParam(dcTemporal, "FechaCreacion") + "," +
                    Motor.CrearParam(dcTemporal, "FechaModificacion") + ")";
                Motor.ValorParam(dcTemporal, "CodEmpleado", InformacionBancaria.CODEMPLEADO);
                Motor.ValorParam(dcTemporal, "NumCuenta", InformacionBancaria.NUMCUENTA);
                Motor.ValorParam(dcTemporal, "CodBanco", InformacionBancaria.CODBANCO);
                Motor.ValorParam(dcTemporal, "FechaIni", InformacionBancaria.FECHAINI);
                // Boxing a null nullable value gives null, so the ?? operator sends DBNull.Value
                // for a missing end date. The same rule applies to the branch, FECHACREACION and
                // FECHAMODIFICACION below.
                Motor.ValorParam(dcTemporal, "FechaFin", (object)InformacionBancaria.FECHAFIN ?? DBNull.Value);
                Motor.ValorParam(dcTemporal, "CuentaNomina", InformacionBancaria.CUENTANOMINA);
                Motor.ValorParam(dcTemporal, "CodCuentaTipo", InformacionBancaria.CODCUENTATIPO);
                Motor.ValorParam(dcTemporal, "CodBancoSucursal", (object)InformacionBancaria.CODBANCOSUCURSAL ?? DBNull.Value);
                Motor.ValorParam(dcTemporal, "FechaCreacion", (object)InformacionBancaria.FECHACREACION ?? DBNull.Value);
                Motor.ValorParam(dcTemporal, "FechaModificacion", (object)InformacionBancaria.FECHAMODIFICACION ?? DBNull.Value);
                Motor.EjecutarNoQuery(dcTemporal);
            }
        }

        /// <summary>La cuenta del representante activo con ese documento (banco, sucursal, número y tipo).</summary>
        public void ActualizarRepresentante(decimal NumeroDocumento, decimal CodTipoDocumento, decimal? CodBancoSucursal, decimal CodBanco, string NumCuenta, decimal CodCuentaTipo)
        {
            using (IDbCommand dcTemporal = Motor.CrearCommand(cnBD))
            {
                // Every active row (CODESTADO = 1) with that document number and type is updated,
                // whichever pensioner it belongs to.
                dcTemporal.CommandText = "UPDATE PENSIONADOREPRESENTANTE_TPP SET CODBANCOSUCURSAL = " + Motor.CrearParam(dcTemporal, "CodBancoSucursal") + ", CODBANCO = " + Motor.CrearParam(dcTemporal, "CodBanco") +
                    ", NUMCUENTA = " + Motor.CrearParam(dcTemporal, "NumCuenta") + ", CODCUENTATIPO = " + Motor.CrearParam(dcTemporal, "CodCuentaTipo") +
                    " WHERE NUMERODOCUMENTO = " + Motor.CrearParam(dcTemporal, "NumDocumento") + " AND CODTIPODOCUMENTO = " + Motor.CrearParam(dcTemporal, "CodTipoDocumento") + " AND CODESTADO = 1";
                // A null branch is written as DBNull.Value, which clears any branch the
                // representative had before.
                Motor.ValorParam(dcTemporal, "CodBancoSucursal", (object)CodBancoSucursal ?? DBNull.Value);
                Motor.ValorParam(dcTemporal, "CodBanco", CodBanco);
                Motor.ValorParam(dcTemporal, "NumCuenta", NumCuenta);
                // The type code and the document number are sent as decimal.ToString() text, in
                // the same form the existence checks above use.
                Motor.ValorParam(dcTemporal, "CodCuentaTipo", CodCuentaTipo.ToString());
                Motor.ValorParam(dcTemporal, "NumDocumento", NumeroDocumento.ToString());
                Motor.ValorParam(dcTemporal, "CodTipoDocumento", CodTipoDocumento);
                Motor.EjecutarNoQuery(dcTemporal);
            }
        }
    }
}
