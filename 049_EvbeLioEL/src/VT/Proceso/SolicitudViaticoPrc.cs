/*
 * Loads, validates, prices and saves travel-allowance requests. Seleccionar and
 * CargarDatosEmpleado each cache one row (_solicitud and _empleado), and the read-only properties
 * index into that row, so the loader must run first and its Existe flag be checked. Reads go
 * through Consultar and Escalar, each on a fresh connection, with the SQL placeholders {0}, {1}…
 * filled in the order of the name/value pairs passed to TramiteBasePrc.Comando. Insertar and
 * Actualizar write the request row and its three detail tables (through GuardarDetalle) in one
 * Motor transaction; Insertar also adds the first workflow task. On any failure the transaction is
 * rolled back and the exception rethrown. The Cálculos methods turn form text and rate tables into
 * days, values per day and totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.VT.Proceso
{
    /// <summary>
    /// A travel-allowance request (SOLICITUDVIATICO_TVT) with its legs (SOLICITUDORIGENDESTINO_TVT), allowance types
    /// (SOLICITUDTIPOVIATICO_TVT) and assigned expenses (SOLICITUDVIATICOGASTO_TVT), and the data of the employee who asks.
    /// Seleccionar and CargarDatosEmpleado load the row whose columns the properties expose.
    /// </summary>
    public class SolicitudViaticoPrc
    {
        /// <summary>
        /// Engine shared by every method; its transaction is what ties together the statements of
        /// Insertar and Actualizar.
        /// </summary>
        private Motor _motor;
        /// <summary>
        /// Request row from Seleccionar, or null when the code does not exist.
        /// </summary>
        private DataRow _solicitud;
        /// <summary>
        /// Employee row from CargarDatosEmpleado. ObtenerTipoSolicitud also reloads it, replacing
        /// whatever employee was loaded before.
        /// </summary>
        private DataRow _empleado;

        /// <summary>Set by the employee portal (EvbeLio.EL): the request is made by the employee himself.</summary>
        public bool EsHumanoEL { get; set; }

        public SolicitudViaticoPrc(Motor motor)
        {
            _motor = motor;
        }

        /// <summary>
        /// Runs a query on a new connection and returns every row. Parameters are given as
        /// alternating name and value, and the n-th pair fills {n-1} in the SQL.
        /// </summary>
        private DataTable Consultar(string sql, params object[] parametros)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = EvbeLio.TR.Proceso.TramiteBasePrc.Comando(_motor, cn, sql, parametros))
            {
                return _motor.CargarDatos(dc);
            }
        }

        /// <summary>
        /// Reads one value on a new connection. valorDefecto is passed on to LeerEscalar, yet
        /// callers still check for null and DBNull themselves.
        /// </summary>
        private object Escalar(string sql, object valorDefecto, params object[] parametros)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = EvbeLio.TR.Proceso.TramiteBasePrc.Comando(_motor, cn, sql, parametros))
            {
                return _motor.LeerEscalar(dc, valorDefecto);
            }
        }

        /// <summary>
        /// Takes the caller's connection instead of opening one, so that every statement of
        /// Insertar or Actualizar runs on the transaction's connection.
        /// </summary>
        private void Ejecutar(IDbConnection cn, string sql, params object[] parametros)
        {
            using (IDbCommand dc = EvbeLio.TR.Proceso.TramiteBasePrc.Comando(_motor, cn, sql, parametros))
            {
                _motor.EjecutarNoQuery(dc);
            }
        }

        #region Solicitud

        public void Seleccionar(decimal codSolicitudViatico)
        {
            DataTable tabla = Consultar("SELECT * FROM SOLICITUDVIATICO_TVT WHERE CODSOLICITUDVIATICO = {0}", "codSolicitudViatico", codSolicitudViatico);
            // With no row the cache becomes null, and Existe then turns false.
            _solicitud = tabla.Rows.Count > 0 ? tabla.Rows[0] : null;
        }

        public bool Existe { get { return _solicitud != null; } }
        /// <summary>
        /// These properties throw when the request was not found. A null column throws in
        /// Convert.ToDecimal and Convert.ToDateTime, and gives an empty string in Convert.ToString.
        /// </summary>
        public decimal CodEmpleado { get { return Convert.ToDecimal(_solicitud["CODEMPLEADO"]); } }
        public string TipoSolicitud { get { return Convert.ToString(_solicitud["TIPOSOLICITUD"]); } }
        public string ModoSolicitud { get { return Convert.ToString(_solicitud["MODOSOLICITUD"]); } }
        public decimal CodObjetoGasto { get { return Convert.ToDecimal(_solicitud["CODOBJETOGASTO"]); } }
        /// <summary>
        /// Convert.ToString turns DBNull into an empty string, so this flag is the only way to tell
        /// a null OBJETOGASTOOTRO from a stored empty text. The same holds for the other Is…Null
        /// flags.
        /// </summary>
        public bool IsObjetoGastoOtroNull { get { return _solicitud.IsNull("OBJETOGASTOOTRO"); } }
        public string ObjetoGastoOtro { get { return Convert.ToString(_solicitud["OBJETOGASTOOTRO"]); } }
        public DateTime FechaIni { get { return Convert.ToDateTime(_solicitud["FECHAINI"]); } }
        public DateTime FechaFin { get { return Convert.ToDateTime(_solicitud["FECHAFIN"]); } }
        public decimal NumeroDias { get { return Convert.ToDecimal(_solicitud["NUMERODIAS"]); } }
        public decimal CodTipoRubro { get { return Convert.ToDecimal(_solicitud["CODTIPORUBRO"]); } }
        public string RutaTerrestre { get { return Convert.ToString(_solicitud["RUTATERRESTRE"]); } }
        public decimal ValorDia { get { return Convert.ToDecimal(_solicitud["VALORDIA"]); } }
        public decimal TotalViatico { get { return Convert.ToDecimal(_solicitud["TOTALVIATICO"]); } }
        public bool IsNumeroCDPNull { get { return _solicitud.IsNull("NUMEROCDP"); } }
        public string NumeroCDP { get { return Convert.ToString(_solicitud["NUMEROCDP"]); } }
        public bool IsNumeroMemorandoNull { get { return _solicitud.IsNull("NUMEROMEMORANDO"); } }
        public string NumeroMemorando { get { return Convert.ToString(_solicitud["NUMEROMEMORANDO"]); } }
        public bool IsObservacionesNull { get { return _solicitud.IsNull("OBSERVACIONES"); } }
        public string Observaciones { get { return Convert.ToString(_solicitud["OBSERVACIONES"]); } }
        /// <summary>A request migrated from an earlier system (ESHISTORICO = 'S').</summary>
        public bool EsHistorico { get { return Convert.ToString(_solicitud["ESHISTORICO"]) == "S"; } }

        /// <summary>Whether the request is still in process (state 'P': not yet approved, rejected or legalised).</summary>
        public bool EsSolicitudEnProceso(decimal codSolicitudViatico)
        {
            // Counts rather than reads the state, so an unknown request code also gives false.
            return Convert.ToDecimal(Escalar("SELECT COUNT(*) FROM SOLICITUDVIATICO_TVT WHERE CODSOLICITUDVIATICO = {0} AND ESTADO = 'P'", 0m,
                "codSolicitudViatico", codSolicitudViatico)) > 0;
        }

        /// <summary>An employee may have only one request in process at a time.</summary>
        public void ValidarSolicitudesEnProceso(decimal codEmpleado)
        {
            // MIN picks the oldest request still in 'P'. For example, with requests 12 and 15 both
            // in process the message names 12. When none is in process, MIN yields no value.
            object cod = Escalar("SELECT MIN(CODSOLICITUDVIATICO) FROM SOLICITUDVIATICO_TVT WHERE CODEMPLEADO = {0} AND ESTADO = 'P'", DBNull.Value,
                "codEmpleado", codEmpleado);
            // Both null and DBNull mean no request is in process; anything else blocks a new
            // request by throwing.
            if (cod != null && cod != DBNull.Value)
                throw new ApplicationException(string.Format("El empleado tiene la solicitud de viático {0} en proceso", cod));
        }

        public List<OrigenDestino> CargarOrigenDestino(decimal codSolicitudViatico)
        {
            List<OrigenDestino> lista = new List<OrigenDestino>();
            // Legs come back sorted by ORDEN, which GuardarDetalle writes as the position in the
            // list starting at 1, so a reload keeps the order in which they were saved. The inner
            // joins leave out a leg whose city is missing from CIUDAD_TH.
            foreach (DataRow fila in Consultar("SELECT SOD.CODCIUDADORIGEN, CO.CIUDAD CIUDADORIGEN, SOD.CODCIUDADDESTINO, CD.CIUDAD CIUDADDESTINO"
                + " FROM SOLICITUDORIGENDESTINO_TVT SOD INNER JOIN CIUDAD_TH CO ON CO.CODCIUDAD = SOD.CODCIUDADORIGEN"
                + " INNER JOIN CIUDAD_TH CD ON CD.CODCIUDAD = SOD.CODCIUDADDESTINO WHERE SOD.CODSOLICITUDVIATICO = {0} ORDER BY SOD.ORDEN",
                "codSolicitudViatico", codSolicitudViatico).Rows)
                lista.Add(new OrigenDestino
                {
                    CodCiudadOrigen = Convert.ToDecimal(fila["CODCIUDADORIGEN"]),
                    CiudadOrigen = Convert.ToString(fila["CIUDADORIGEN"]),
                    CodCiudadDestino = Convert.ToDecimal(fila["CODCIUDADDESTINO"]),
                    CiudadDestino = Convert.ToString(fila["CIUDADDESTINO"])
                });
            return lista;
        }

        public List<SolicitudTipoViatico> CargarTipoViatico(decimal codSolicitudViatico)
        {
            List<SolicitudTipoViatico> lista = new List<SolicitudTipoViatico>();
            // The LEFT JOIN keeps sub-types that have no parent. TipoViatico becomes Parent/Child,
            // or just the type's own name when there is no parent. SOLOIDA 'S' gives true, any
            // other stored value gives false, and null stays null. No ORDER BY is given, so the
            // order is whatever the database returns.
            foreach (DataRow fila in Consultar("SELECT STV.*, TP.TIPOVIATICO TIPOPADRE, TV.TIPOVIATICO FROM SOLICITUDTIPOVIATICO_TVT STV"
                + " INNER JOIN TIPOVIATICO_TVT TV ON TV.CODTIPOVIATICO = STV.CODTIPOVIATICO LEFT JOIN TIPOVIATICO_TVT TP ON TP.CODTIPOVIATICO = TV.CODTIPOVIATICOPADRE"
                + " WHERE STV.CODSOLICITUDVIATICO = {0}", "codSolicitudViatico", codSolicitudViatico).Rows)
                lista.Add(new SolicitudTipoViatico
                {
                    CodTipoViatico = Convert.ToDecimal(fila["CODTIPOVIATICO"]),
                    TipoViatico = (fila.IsNull("TIPOPADRE") ? "" : fila["TIPOPADRE"] + "/") + fila["TIPOVIATICO"],
                    Cantidad = fila.IsNull("CANTIDAD") ? (decimal?)null : Convert.ToDecimal(fila["CANTIDAD"]),
                    Valor = fila.IsNull("VALOR") ? (decimal?)null : Convert.ToDecimal(fila["VALOR"]),
                    SoloIda = fila.IsNull("SOLOIDA") ? (bool?)null : Convert.ToString(fila["SOLOIDA"]) == "S",
                    ValorAdicional = fila.IsNull("VALORADICIONAL") ? (decimal?)null : Convert.ToDecimal(fila["VALORADICIONAL"]),
                    Total = fila.IsNull("TOTAL") ? (decimal?)null : Convert.ToDecimal(fila["TOTAL"])
                });
            return lista;
        }

        /// <summary>Total value of the request's allowance (the value kept in TOTALVIATICO).</summary>
        public decimal ObtenerValorViatico(decimal codSolicitudViatico)
        {
            // Reads the stored TOTALVIATICO rather than recomputing it; 0m is passed as the
            // default for a request code with no row.
            return Convert.ToDecimal(Escalar("SELECT TOTALVIATICO FROM SOLICITUDVIATICO_TVT WHERE CODSOLICITUDVIATICO = {0}", 0m,
                "codSolicitudViatico", codSolicitudViatico));
        }

        public void Insertar(decimal codEmpleado, decimal codObjetoGasto, string objetoGastoOtro, DateTime fechaIni, DateTime fechaFin,
            decimal numeroDias, decimal codTipoRubro, string rutaTerrestre, decimal valorDia, decimal totalViatico, string tipoSolicitud,
            string modoSolicitud, List<decimal> codGastos, string numeroCDP, string numeroMemorando, string codSolicitudViaticoPadre,
            List<OrigenDestino> origenDestino, List<SolicitudTipoViatico> tiposViatico, string observaciones)
        {
            // Everything up to CommitTransaction runs on this one transaction, so a failure at any
            // insert leaves no partial request, details or task behind.
            _motor.BeginTransaction();
            try
            {
                // The transaction's connection is reused by every Ejecutar below; a fresh
                // connection would run outside the transaction.
                IDbConnection cn = _motor.Transaction.Connection;
                // The new request code is drawn after the transaction has started.
                decimal codSolicitudViatico = _motor.SecuenciaCodigo("SOLICITUDVIATICO_TVT", "CODSOLICITUDVIATICO");
                // The nineteen name/value pairs fill {0} to {18} in order. ESTADO is written as
                // 'P' and ESHISTORICO as 'N', which are the values EsSolicitudEnProceso,
                // ValidarSolicitudesEnProceso and EsHistorico test. An empty parent code becomes
                // DBNull; a non-numeric one makes Convert.ToDecimal throw, and the transaction
                // rolls back. USUARIO comes from the Motor's certificate and FECHACREACION is the
                // local time.
                Ejecutar(cn, "INSERT INTO SOLICITUDVIATICO_TVT (CODSOLICITUDVIATICO, CODEMPLEADO, CODOBJETOGASTO, OBJETOGASTOOTRO, FECHAINI, FECHAFIN, NUMERODIAS,"
                    + " CODTIPORUBRO, RUTATERRESTRE, VALORDIA, TOTALVIATICO, TIPOSOLICITUD, MODOSOLICITUD, NUMEROCDP, NUMEROMEMORANDO, CODSOLICITUDVIATICOPADRE,"
                    + " OBSERVACIONES, ESTADO, ESHISTORICO, USUARIO, FECHACREACION) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14},"
                    + " {15}, {16}, 'P', 'N', {17}, {18})",
                    "codSolicitudViatico", codSolicitudViatico, "codEmpleado", codEmpleado, "codObjetoGasto", codObjetoGasto, "objetoGastoOtro", Nulo(objetoGastoOtro),
                    "fechaIni", fechaIni, "fechaFin", fechaFin, "numeroDias", numeroDias, "codTipoRubro", codTipoRubro, "rutaTerrestre", rutaTerrestre,
                    "valorDia", valorDia, "totalViatico", totalViatico, "tipoSolicitud", tipoSolicitud, "modoSolicitud", modoSolicitud,
                    "numeroCDP", Nulo(numeroCDP), "numeroMemorando", Nulo(numeroMemorando),
                    "codSolicitudViaticoPadre", string.IsNullOrEmpty(codSolicitudViaticoPadre) ? (object)DBNull.Value : Convert.ToDecimal(codSolicitudViaticoPadre),
                    "observaciones", Nulo(observaciones), "usuario", _motor.Certificado.Usuario, "fechaCreacion", DateTime.Now);
                // Details are written before the task row, all under the same new code.
                GuardarDetalle(cn, codSolicitudViatico, codGastos, origenDestino, tiposViatico);
                // The first task of the flow: the request itself, in the hands of the employee who asks.
                Ejecutar(cn, "INSERT INTO SOLICITUDVIATICOTAREA_TVT (CODSOLICITUDVIATICO, CODPROCESOTAREA, CODEMPLEADORESPONSABLE, ESTADO, FECHA) VALUES ({0}, {1}, {2}, 'P', {3})",
                    "codSolicitudViatico", codSolicitudViatico, "codProcesoTarea", (int)TipoProcesoTarea.Solicitud, "codEmpleado", codEmpleado, "fecha", DateTime.Now);
                // The commit is the last step inside the try, so any exception before it reaches
                // the rollback.
                _motor.CommitTransaction();
            }
            catch
            {
                // The rollback comes first, then a bare throw rethrows the original exception with
                // its stack trace.
                _motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Leaves CODEMPLEADO, MODOSOLICITUD, the parent request, ESTADO, ESHISTORICO, USUARIO and
        /// FECHACREACION as they were. The three detail tables are replaced wholesale, not merged.
        /// </summary>
        public void Actualizar(decimal codSolicitudViatico, decimal codObjetoGasto, string objetoGastoOtro, DateTime fechaIni, DateTime fechaFin,
            decimal numeroDias, decimal codTipoRubro, string rutaTerrestre, decimal valorDia, decimal totalViatico, string tipoSolicitud,
            List<decimal> codGastos, string numeroCDP, string numeroMemorando, List<OrigenDestino> origenDestino,
            List<SolicitudTipoViatico> tiposViatico, string observaciones)
        {
            _motor.BeginTransaction();
            try
            {
                IDbConnection cn = _motor.Transaction.Connection;
                Ejecutar(cn, "UPDATE SOLICITUDVIATICO_TVT SET CODOBJETOGASTO = {1}, OBJETOGASTOOTRO = {2}, FECHAINI = {3}, FECHAFIN = {4}, NUMERODIAS = {5},"
                    + " CODTIPORUBRO = {6}, RUTATERRESTRE = {7}, VALORDIA = {8}, TOTALVIATICO = {9}, TIPOSOLICITUD = {10}, NUMEROCDP = {11},"
                    + " NUMEROMEMORANDO = {12}, OBSERVACIONES = {13} WHERE CODSOLICITUDVIATICO = {0}",
                    "codSolicitudViatico", codSolicitudViatico, "codObjetoGasto", codObjetoGasto, "objetoGastoOtro", Nulo(objetoGastoOtro),
                    "fechaIni", fechaIni, "fechaFin", fechaFin, "numeroDias", numeroDias, "codTipoRubro", codTipoRubro, "rutaTerrestre", rutaTerrestre,
                    "valorDia", valorDia, "totalViatico", totalViatico, "tipoSolicitud", tipoSolicitud, "numeroCDP", Nulo(numeroCDP),
                    "numeroMemorando", Nulo(numeroMemorando), "observaciones", Nulo(observaciones));
                // Deleting every detail row and writing the lists again means ORDEN is renumbered
                // from 1, and items dropped from the lists disappear from the tables.
                foreach (string tabla in new[] { "SOLICITUDVIATICOGASTO_TVT", "SOLICITUDORIGENDESTINO_TVT", "SOLICITUDTIPOVIATICO_TVT" })
                    Ejecutar(cn, "DELETE FROM " + tabla + " WHERE CODSOLICITUDVIATICO = {0}", "codSolicitudViatico", codSolicitudViatico);
                GuardarDetalle(cn, codSolicitudViatico, codGastos, origenDestino, tiposViatico);
                _motor.CommitTransaction();
            }
            catch
            {
                _motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Null and an empty string both become DBNull; a string of spaces is kept as it is.
        /// </summary>
        private static object Nulo(string valor)
        {
            return string.IsNullOrEmpty(valor) ? (object)DBNull.Value : valor;
        }

        /// <summary>
        /// Each list must be non-null, since foreach on null throws and the caller's transaction
        /// rolls back; an empty list simply inserts no rows. cn must be the transaction's
        /// connection.
        /// </summary>
        private void GuardarDetalle(IDbConnection cn, decimal codSolicitudViatico, List<decimal> codGastos, List<OrigenDestino> origenDestino,
            List<SolicitudTipoViatico> tiposViatico)
        {
            foreach (decimal codGasto in codGastos)
                Ejecutar(cn, "INSERT INTO SOLICITUDVIATICOGASTO_TVT (CODSOLICITUDVIATICO, CODGASTO) VALUES ({0}, {1})",
                    "codSolicitudViatico", codSolicitudViatico, "codGasto", codGasto);
            // ORDEN is the position in the list starting at 1; for example, three legs get 1, 2
            // and 3, which CargarOrigenDestino sorts on.
            for (int i = 0; i < origenDestino.Count; i++)
                Ejecutar(cn, "INSERT INTO SOLICITUDORIGENDESTINO_TVT (CODSOLICITUDVIATICO, ORDEN, CODCIUDADORIGEN, CODCIUDADDESTINO) VALUES ({0}, {1}, {2}, {3})",
                    "codSolicitudViatico", codSolicitudViatico, "orden", i + 1, "codCiudadOrigen", origenDestino[i].CodCiudadOrigen,
                    "codCiudadDestino", origenDestino[i].CodCiudadDestino);
            // SoloIda is stored as 'S' for true and 'N' for false, or null when unset, matching
            // how CargarTipoViatico reads it back. The nullable decimals go in as they are.
            foreach (SolicitudTipoViatico tipo in tiposViatico)
                Ejecutar(cn, "INSERT INTO SOLICITUDTIPOVIATICO_TVT (CODSOLICITUDVIATICO, CODTIPOVIATICO, CANTIDAD, VALOR, SOLOIDA, VALORADICIONAL, TOTAL)"
                    + " VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})",
                    "codSolicitudViatico", codSolicitudViatico, "codTipoViatico", tipo.CodTipoViatico, "cantidad", tipo.Cantidad,
                    "valor", tipo.Valor, "soloIda", tipo.SoloIda.HasValue ? (tipo.SoloIda.Value ? "S" : "N") : null,
                    "valorAdicional", tipo.ValorAdicional, "total", tipo.Total);
        }

        #endregion

        #region Empleado

        /// <summary>The employee's current appointment (active VINCULACION_TPP, last VINCULACIONDET_TPP) with post, dependency and cost centre.</summary>
        public void CargarDatosEmpleado(decimal codEmpleado)
        {
            // Only an appointment in state 'A' counts, and of its details only the one with the
            // highest VINCULACIONDET. The inner joins give no row when the employee has no active
            // appointment. The left joins let the post, dependency and cost centre come back null.
            DataTable tabla = Consultar("SELECT E.EMPLEADO, E.FECHANACIMIENTO, E.MOVIL, CE.CARGOEMPRESA CARGO, VD.GRADO, VD.CODDEPENDENCIA, D.DEPENDENCIA,"
                + " VD.BASICO, VD.NUMEROCONTRATO, VD.FECHAINI FECHAINICONTRATO, VD.FECHAFIN FECHAFINCONTRATO, CC.CENTROCOSTO, VD.CODCIUDADUBICACIONLABORAL, V.NUMVINCULACION"
                + " FROM EMPLEADO_VIPP E INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO AND V.ESTADO = 'A'"
                + " INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION"
                + " AND VD.VINCULACIONDET = (SELECT MAX(VINCULACIONDET) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = V.NUMVINCULACION)"
                + " LEFT JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = VD.CODCARGOEMPRESA LEFT JOIN DEPENDENCIA_TEO D ON D.CODDEPENDENCIA = VD.CODDEPENDENCIA"
                + " LEFT JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = VD.CODCENTROCOSTO WHERE E.CODEMPLEADO = {0}", "codEmpleado", codEmpleado);
            // With no active appointment the cache becomes null; with several rows only the first
            // is used.
            _empleado = tabla.Rows.Count > 0 ? tabla.Rows[0] : null;
        }

        public bool ExisteEmpleado { get { return _empleado != null; } }
        public string Empleado { get { return Convert.ToString(_empleado["EMPLEADO"]); } }
        public DateTime FechaNacimiento { get { return Convert.ToDateTime(_empleado["FECHANACIMIENTO"]); } }
        public bool IsMovilNull { get { return _empleado.IsNull("MOVIL"); } }
        public string Movil { get { return Convert.ToString(_empleado["MOVIL"]); } }
        public string Cargo { get { return Convert.ToString(_empleado["CARGO"]); } }
        public string Grado { get { return Convert.ToString(_empleado["GRADO"]); } }
        /// <summary>
        /// CODDEPENDENCIA is read as text because ObtenerTipoRubro takes the dependency code as a
        /// string.
        /// </summary>
        public string CodDependencia { get { return Convert.ToString(_empleado["CODDEPENDENCIA"]); } }
        public string Dependencia { get { return Convert.ToString(_empleado["DEPENDENCIA"]); } }
        public decimal Basico { get { return Convert.ToDecimal(_empleado["BASICO"]); } }
        public bool IsNumeroContratoNull { get { return _empleado.IsNull("NUMEROCONTRATO"); } }
        public string NumeroContrato { get { return Convert.ToString(_empleado["NUMEROCONTRATO"]); } }
        public DateTime FechaIniContrato { get { return Convert.ToDateTime(_empleado["FECHAINICONTRATO"]); } }
        public DateTime FechaFinContrato { get { return Convert.ToDateTime(_empleado["FECHAFINCONTRATO"]); } }
        public string CentroCosto { get { return Convert.ToString(_empleado["CENTROCOSTO"]); } }
        /// <summary>
        /// Unlike the other properties, a null city gives 0 instead of throwing.
        /// </summary>
        public decimal CodCiudadUbicacionLaboral { get { return _empleado.IsNull("CODCIUDADUBICACIONLABORAL") ? 0 : Convert.ToDecimal(_empleado["CODCIUDADUBICACIONLABORAL"]); } }
        public decimal NumVinculacion { get { return Convert.ToDecimal(_empleado["NUMVINCULACION"]); } }

        /// <summary>Budget item type of a dependency (DEPENDENCIARUBRO_TVT); 0 when it has none.</summary>
        public decimal ObtenerTipoRubro(string codDependencia)
        {
            // 0m is passed as the default for a dependency with no row in DEPENDENCIARUBRO_TVT.
            return Convert.ToDecimal(Escalar("SELECT CODTIPORUBRO FROM DEPENDENCIARUBRO_TVT WHERE CODDEPENDENCIA = {0}", 0m, "codDependencia", codDependencia));
        }

        #endregion

        #region Cálculos

        /// <summary>Decimal value of valor, or valorDefecto when it is empty or not a number (a bool gives 1 or 0).</summary>
        public decimal IntentarDecimal(object valor, decimal valorDefecto)
        {
            try
            {
                // Null, DBNull and text made only of spaces give the default without attempting a
                // conversion.
                if (valor == null || valor == DBNull.Value || Convert.ToString(valor).Trim().Length == 0) return valorDefecto;
                // Parsing follows the current culture. A bool converts to 1 or 0, and a type such
                // as DateTime ends in InvalidCastException, which returns the default. A number
                // outside the decimal range raises OverflowException, which is not caught here.
                return Convert.ToDecimal(valor);
            }
            catch (FormatException)
            {
                return valorDefecto;
            }
            catch (InvalidCastException)
            {
                return valorDefecto;
            }
        }

        /// <summary>Calendar days of the trip, both ends counted; sinUltimoDia leaves the return day out.</summary>
        public decimal ObtenerDias(DateTime fechaIni, DateTime fechaFin, bool sinUltimoDia = false)
        {
            // Times are dropped before subtracting. For example, 3 to 5 March gives (5 − 3) + 1 =
            // 3 days, or 2 with sinUltimoDia; a one-day trip gives 1, or 0. An end date one day
            // before the start gives 0.
            decimal dias = (fechaFin.Date - fechaIni.Date).Days + 1;
            return sinUltimoDia ? dias - 1 : dias;
        }

        /// <summary>Value per day times days, plus the totals of the allowance types asked for.</summary>
        public decimal CalcularTotalViatico(string valorDia, string numeroDias, List<SolicitudTipoViatico> tiposViatico, string modoSolicitud)
        {
            // Blank or non-numeric text counts as 0. For example, valorDia "100000" and numeroDias
            // "3" with type totals 50000 and null give 300000 + 50000 + 0 = 350000.
            decimal total = IntentarDecimal(valorDia, 0) * IntentarDecimal(numeroDias, 0);
            foreach (SolicitudTipoViatico tipo in tiposViatico)
                total += IntentarDecimal(tipo.Total, 0);
            return total;
        }

        /// <summary>
        /// Value per day for a destination country and a basic salary (or a fee contract) in force at the start date
        /// (VALORVIATICO_TVT); 0 when no scale fits.
        /// </summary>
        public decimal ObtenerValorViaticoDia(decimal codPais, decimal basico, bool honorarios, decimal codEmpleado, DateTime fechaIni)
        {
            // MAX picks the highest value per day when several scales match the country, salary
            // band, contract kind and date. honorarios is stored as 'S' or 'N', and only the date
            // part of fechaIni is compared.
            object valor = Escalar("SELECT MAX(VALORDIA) FROM VALORVIATICO_TVT WHERE CODPAIS = {0} AND {1} BETWEEN BASICODESDE AND BASICOHASTA"
                + " AND HONORARIOS = {2} AND {3} BETWEEN FECHAINI AND FECHAFIN", 0m,
                "codPais", codPais, "basico", basico, "honorarios", honorarios ? "S" : "N", "fechaIni", fechaIni.Date);
            // No matching scale yields no value, which becomes 0.
            return valor == null || valor == DBNull.Value ? 0m : Convert.ToDecimal(valor);
        }

        /// <summary>Value of an allowance sub-type at a date, for the destination city when the scale names one (VALORTIPOVIATICO_TVT).</summary>
        public decimal ObtenerValorTipoViatico(decimal codTipoViatico, DateTime fecha, decimal codCiudadDestino)
        {
            // Scales with a null CODCIUDAD apply to every city, and MAX chooses among them and the
            // city-specific ones. For example, a general 20000 and a city value of 25000 give
            // 25000.
            object valor = Escalar("SELECT MAX(VALOR) FROM VALORTIPOVIATICO_TVT WHERE CODTIPOVIATICO = {0} AND {1} BETWEEN FECHAINI AND FECHAFIN"
                + " AND (CODCIUDAD IS NULL OR CODCIUDAD = {2})", 0m, "codTipoViatico", codTipoViatico, "fecha", fecha.Date, "codCiudad", codCiudadDestino);
            return valor == null || valor == DBNull.Value ? 0m : Convert.ToDecimal(valor);
        }

        /// <summary>"E" (extraordinary) when the trip starts on a non-working day of the employee's calendar, else "N" (normal).</summary>
        public string ObtenerTipoSolicitud(decimal codEmpleado, DateTime fechaIni)
        {
            // Reloads _empleado, so employee properties read afterwards describe codEmpleado.
            CargarDatosEmpleado(codEmpleado);
            // An employee without an active appointment gets "N" without the calendar being
            // consulted.
            if (!ExisteEmpleado) return "N";
            UtilHGBD util = new UtilHGBD(_motor);
            // The calendar is found through the active appointment number, and only the trip's
            // start date is checked.
            return util.EsNoHabil(util.CodCalendario(NumVinculacion), fechaIni) ? "E" : "N";
        }

        #endregion
    }
}
