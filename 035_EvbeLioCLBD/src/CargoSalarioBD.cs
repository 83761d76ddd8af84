/*
 * Maintains the dated salary rows of CargoValor_TPP, identified by position code, start date and
 * grade. Insert, update, delete and period-closing commands are prepared once on one connection,
 * and each call only sets new parameter values before running them. Each write checks a permission
 * through Motor.Seguridad, executes, and then records an audit entry. Insertar first closes the
 * open row for the same position and grade, so the earlier period ends the day before the new one
 * starts. Setting 6226 decides whether the scheme code takes part in closing, inserting and
 * validating.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Back End Database de CargoValor_TPP
    /// </summary>
    public class CargoSalarioBD : BaseBD
    {
        // Commands
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        // Connection y DataAdapter
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbCommand dcUpdCierre;
        /// <summary>
        /// All commands share cnBD; CrearParam both adds the parameter and returns the placeholder
        /// text inserted into the SQL, so parameter names here must match the names later used with
        /// ValorParam. Only the insert marks FechaIni and FechaFin as DbType.Date.
        /// </summary>
        public CargoSalarioBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcUpdCierre = Motor.CrearCommand(cnBD);
            // Insert
            dcIns.CommandText = "Insert into CargoValor_TPP " +
                                "(CodCargo,FechaIni,FechaFin,Basico,BasicoAnt,Grado,CodEsquema) " +
                                "values (" + Motor.CrearParam(dcIns, "CodCargo") + "," +
                                             Motor.CrearParam(dcIns, "FechaIni", DbType.Date) + "," +
                                             Motor.CrearParam(dcIns, "FechaFin", DbType.Date) + "," +
                                             Motor.CrearParam(dcIns, "Basico") + "," +
                                             Motor.CrearParam(dcIns, "BasicoAnt") + "," +
                                             Motor.CrearParam(dcIns, "Grado") + "," +
                                             Motor.CrearParam(dcIns, "CodEsquema") + ")";

            // Update
            dcUpd.CommandText = "Update CargoValor_TPP " +
                                "set FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin") + ", " +
                                 "Basico=" + Motor.CrearParam(dcUpd, "Basico") + ", " +
                                 "BasicoAnt=" + Motor.CrearParam(dcUpd, "BasicoAnt") +
                                 " where CodCargo= " + Motor.CrearParam(dcUpd, "CodCargo") +
                                 " and FechaIni= " + Motor.CrearParam(dcUpd, "FechaIni") +
                                 " and Grado= " + Motor.CrearParam(dcUpd, "Grado");
            //Delete
            dcDel.CommandText = "Delete CargoValor_TPP " +
                                    "where CodCargo= " + Motor.CrearParam(dcDel, "CodCargo") +
                                    " and FechaIni= " + Motor.CrearParam(dcDel, "FechaIni") +
                                    " and Grado= " + Motor.CrearParam(dcDel, "Grado");

            // Cerrar registros
            dcUpdCierre.CommandText = "Update CargoValor_TPP " +
                        "set FechaFin =" + Motor.CrearParam(dcUpdCierre, "FechaFin") +
                        " where CodCargo = " + Motor.CrearParam(dcUpdCierre, "CodCargo") +
                        " and Grado = " + Motor.CrearParam(dcUpdCierre, "Grado") +
                        " and CodEsquema = " + Motor.CrearParam(dcUpdCierre, "CodEsquema") +
                        " and FechaFin is null";
        }


        /// <summary>
        /// Releases the connection and four commands only when disposing, but clears those fields
        /// in either case before the base class runs its own Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Clean up
            if (disposing)
            {
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets FechaFin to the day before FechaCierre on every row of the same position, grade and
        /// scheme whose FechaFin is still null. A closing date on the 1st of a month gives the last
        /// day of the previous month.
        /// </summary>
        public void CerrarRegistro(string CodCargo, DateTime FechaCierre, String Grado, decimal dCodEsquema = 0)
        {
            DateTime dtFechaFin = FechaCierre.AddDays(-1);
            string DatosAudit = "CodCargo =" + CodCargo + " " +
                                 "FechaFinal=" + dtFechaFin.ToString() + " " +
                                 "Grado=" + Grado + " " +
                                 "CodEsquema=" + dCodEsquema.ToString();
            Motor.Seguridad.Permiso("CargoValor", "U");
            Motor.ValorParam(dcUpdCierre, "FechaFin", dtFechaFin);
            Motor.ValorParam(dcUpdCierre, "CodCargo", CodCargo);
            Motor.ValorParam(dcUpdCierre, "Grado", Grado);
            // When 6226 is not "S", scheme 0 is bound whatever dCodEsquema holds, so only rows
            // with scheme 0 are closed.
            if (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
                Motor.ValorParam(dcUpdCierre, "CodEsquema", dCodEsquema);
            else Motor.ValorParam(dcUpdCierre, "CodEsquema", 0);
            Motor.EjecutarNoQuery(dcUpdCierre);
            // The audit entry is written only after the update returns.
            Motor.Auditoria.Pista("CL", "CargoValor", "U", DatosAudit);
        }

        /// <summary>
        /// BasicoAnt arrives as an object. Empty text becomes 0; any other text goes through
        /// decimal.Parse, which throws FormatException on non-numeric text. The raw object, not the
        /// parsed number, goes into the audit text.
        /// </summary>
        public void Insertar(string sCodCargo, DateTime dtFechaIni, string FechaFin,
                             decimal Basico, object BasicoAnt, String sGrado, decimal dCodEsquema = 0)
        {
            decimal BasicoAntNum;
            if (BasicoAnt.ToString() == "") BasicoAntNum = 0;
            else BasicoAntNum = decimal.Parse(BasicoAnt.ToString());
            Motor.Seguridad.Permiso("CargoValor", "I");
            // Runs before the insert and needs the "U" permission on top of "I". For example,
            // inserting a period starting on day 10 sets the open row's FechaFin to day 9.
            CerrarRegistro(sCodCargo, dtFechaIni, sGrado, dCodEsquema);
            // Fields are joined with no separator between them; the scheme appears only when 6226
            // is "S".
            string DatosAudit = "CodCargo =" + sCodCargo.ToString() +
                                "FechaIni= " + dtFechaIni.ToString() +
                                "FechaFin= " + FechaFin.ToString() +
                                "Basico= " + Basico.ToString() +
                                "BasicoAnt= " + BasicoAnt.ToString() +
                                "Grado= " + sGrado.ToString() +
                                (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase) == true ? "CodEsquema= " + dCodEsquema.ToString() : "");
            Motor.ValorParam(dcIns, "CodCargo", sCodCargo);
            Motor.ValorParam(dcIns, "FechaIni", dtFechaIni);
            // FechaFin comes as text: the literal "null" stores DBNull, leaving the new period
            // open; any other value goes through Fecha.ParseFecha.
            if (FechaFin != "null") Motor.ValorParam(dcIns, "FechaFin", Fecha.ParseFecha(FechaFin));
            else Motor.ValorParam(dcIns, "FechaFin", DBNull.Value);
            Motor.ValorParam(dcIns, "Basico", Basico);
            Motor.ValorParam(dcIns, "BasicoAnt", BasicoAntNum);
            Motor.ValorParam(dcIns, "Grado", sGrado);
            // Same rule as in CerrarRegistro: with 6226 off, scheme 0 is stored.
            if (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
                Motor.ValorParam(dcIns, "CodEsquema", dCodEsquema);
            else Motor.ValorParam(dcIns, "CodEsquema", 0);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "CargoValor", "I", DatosAudit);
        }

        /// <summary>
        /// Rows are matched on position, start date and grade only; CodEsquema is neither matched
        /// nor changed, and only FechaFin, Basico and BasicoAnt are rewritten.
        /// </summary>
        public void Actualizar(string sCodCargo, DateTime dtFechaIni, DateTime dtFechaFin,
                               decimal Basico, decimal BasicoAnt, string sGrado)
        {
            string DatosAudit = "CodCargo =" + sCodCargo.ToString() +
                                "FechaIni= " + dtFechaIni.ToString() +
                                "FechaFin= " + dtFechaFin.ToString() +
                                "Basico= " + Basico.ToString() +
                                "BasicoAnt= " + BasicoAnt.ToString() +
                                "Grado= " + sGrado.ToString();
            Motor.Seguridad.Permiso("CargoValor", "U");
            Motor.ValorParam(dcUpd, "FechaFin", dtFechaFin);
            Motor.ValorParam(dcUpd, "Basico", Basico);
            Motor.ValorParam(dcUpd, "BasicoAnt", BasicoAnt);
            Motor.ValorParam(dcUpd, "CodCargo", sCodCargo);
            Motor.ValorParam(dcUpd, "FechaIni", dtFechaIni);
            Motor.ValorParam(dcUpd, "Grado", sGrado);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "CargoValor", "U", DatosAudit);
        }

        /// <summary>
        /// Deletes by position, start date and grade. The audit records only the position code,
        /// passed after an extra empty argument, unlike the other Pista calls.
        /// </summary>
        public void Borrar(string sCodCargo, DateTime dtFechaIni, string sGrado)
        {
            string DatosAudit = "CodCargo =" + sCodCargo.ToString();
            Motor.Seguridad.Permiso("CargoValor", "D");
            Motor.ValorParam(dcDel, "CodCargo", sCodCargo);
            Motor.ValorParam(dcDel, "FechaIni", dtFechaIni);
            Motor.ValorParam(dcDel, "Grado", sGrado);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "CargoValor", "D", "", DatosAudit);
        }
        /// <summary>
        /// Returns true when no matching row exists. With setting 6226 at "S", the check uses
        /// position, grade, basic amount and scheme, and FechaIni is not used. Otherwise it uses
        /// position, start date and grade. The basic amount is bound as a parameter; the other
        /// values are written into the SQL text through the Motor.Sql helpers.
        /// </summary>
        public bool ValidarCargo(String CodCargo, DateTime FechaIni, string Grado, decimal Basico, decimal CodEsquema = 0)
        {
            // A new command is made for each call on the shared connection and is disposed when
            // the using block ends.
            using (IDbCommand dcVal = Motor.CrearCommand(cnBD))
            {
                if (Motor.LeerConfiguracion(6226, "N").Equals("S", StringComparison.OrdinalIgnoreCase))
                {
                    dcVal.CommandText =
                      "SELECT COUNT(CODCARGO) FROM CARGOVALOR_TPP WHERE 1 = 1 " +
                         " AND CODCARGO = " + Motor.Sql.Cadena(CodCargo) +
                         " AND GRADO = " + Motor.Sql.Cadena(Grado) +
                         " AND BASICO = " + Motor.CrearParam(dcVal, "Basico", Basico) +
                         " AND CODESQUEMA = " + Motor.Sql.Cadena(CodEsquema.ToString())
                    ;
                }
                else
                {
                    dcVal.CommandText = "Select Count(CodCargo) from CargoValor_TPP " +
                                  "Where CodCargo = " + Motor.Sql.Cadena(CodCargo) + " " +
                                  "and FechaIni = " + Motor.Sql.Fecha(FechaIni) + " " +
                                  "and Grado = " + Motor.Sql.Cadena(Grado);
                }
                // LeerEscalar gets 0 as its second argument, and the result is turned into text
                // and parsed as int. Any nonzero count yields false, so true means no matching
                // row.
                int iRegistros = int.Parse(Motor.LeerEscalar(dcVal, 0).ToString());
                if (iRegistros != 0) return false;
                return true;
            }
        }

        /// <summary>
        /// Reverse sense from ValidarCargo: returns true when the code appears at least once in
        /// Cargo_TPP, false when the count is zero.
        /// </summary>
        public bool ValidarCargoExiste(String CodCargo)
        {
            using (IDbCommand dcVal = Motor.CrearCommand(cnBD))
            {
                dcVal.CommandText = "Select Count(CodCargo) from Cargo_TPP " +
                               "Where CodCargo= " + Motor.Sql.Cadena(CodCargo);
                int iRegistros = int.Parse(Motor.LeerEscalar(dcVal, 0).ToString());
                if (iRegistros == 0) return false;
                return true;
            }
        }

        /// <summary>
        /// Returns true when ESQUEMA_TCL holds at least one row with this code. The decimal is
        /// appended to the SQL as its ToString text, not bound as a parameter.
        /// </summary>
        public bool ValidarEsquema(decimal CodEsquema)
        {
            using (IDbCommand dcVal = Motor.CrearCommand(cnBD))
            {
                dcVal.CommandText = @"SELECT COUNT(CODESQUEMA) FROM ESQUEMA_TCL WHERE CODESQUEMA= " + CodEsquema.ToString();
                int iRegistros = int.Parse(Motor.LeerEscalar(dcVal, 0).ToString());
                if (iRegistros == 0) return false;
                return true;
            }
        }
    }
}
