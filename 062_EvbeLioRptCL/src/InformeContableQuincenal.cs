/*
 * Builds a spreadsheet of accounting entries for one payroll run, using parameters read from a
 * request's XML. Inicializar stores the XML and request data and marks the request as in process.
 * Ejecutar then reads three parameters through ResultadoParametro and loads the alias table and
 * the budget distribution. It runs one of two aggregate queries, chosen by report type, and writes
 * a header, one "01" batch row, "02" detail rows and a closing balancing row. In "CM" mode, detail
 * amounts are split across the budget distribution entries in the order they were read. The alias
 * list filled by Ejecutar is what ObtenerAliasSalida searches when building the closing row, and
 * Ejecutar disposes and clears both helper objects in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using SpreadsheetLight;

namespace EvbeLio.Rpt.CL
{
    public class InformeContableQuincenal : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Opened inside the try block of Ejecutar and closed, disposed and set to null in its
        /// finally block; the command used for every query is created on it.
        /// </summary>
        private IDbConnection _connection;
        /// <summary>
        /// Request XML set by Inicializar and parsed again on every ResultadoParametro call; with
        /// the empty default, loading it fails, so Inicializar has to run first.
        /// </summary>
        private string _paramXML = "";
        /// <summary>
        /// Only passed through to InsertarArchivo when the finished file is registered.
        /// </summary>
        private bool _archivoBase = false;
        /// <summary>
        /// Request identifier used for every status update and for registering the output file.
        /// </summary>
        private long _codPeticion = 0;
        private bool _cterEspeciales = false;
        /// <summary>
        /// Creates the output path, reports whether a custom template already exists, and stores
        /// the file; Ejecutar disposes it and sets it to null at the end.
        /// </summary>
        private HerramientasReportes _herramientasReportes;
        /// <summary>
        /// Records the request's progress and final status; disposed and set to null at the end of
        /// Ejecutar.
        /// </summary>
        private PeticionBD _peticionBD;

        /// <summary>
        /// Day.month.year format used for the posting date and document date in the "01" row.
        /// </summary>
        private string _fechaFormato = "dd.MM.yyyy";

        /// <summary>
        /// Rows of INFOCONTABLEALIAS_TCL, loaded by Ejecutar and searched by ObtenerAliasSalida on
        /// the pair (CodInfoContableAlias, CodEntrada) to get the closing row's key, account,
        /// description and budget position.
        /// </summary>
        private List<InfoContableAlias_M> _infoContableAliasLista = new List<InfoContableAlias_M>();

        /// <summary>
        /// Both helpers share the same engine that BaseBD receives.
        /// </summary>
        public InformeContableQuincenal(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(motor);
            _peticionBD = new PeticionBD(motor);
        }
        /// <summary>
        /// Replaces the PeticionBD built by the constructor with a new one on the same engine
        /// before the first status change is recorded.
        /// </summary>
        public void Inicializar(string ParamXML, long CodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            _paramXML = ParamXML;
            _codPeticion = CodPeticion;
            _cterEspeciales = CterEspeciales;
            _archivoBase = ArchivoBase;
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Index is the zero-based position among the Param children of Params under the first
        /// PeticionReporte element. A missing element or index gives a null node and a
        /// NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int index)
        {
            XmlDocument xDocument = new XmlDocument();
            xDocument.LoadXml(_paramXML);
            XmlNode xPeticionReporte = xDocument.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParam = xPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[index];
            string tipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();
            string valor = xParam.SelectSingleNode("Valor").InnerText;

            // A blank value is returned as the raw string even for type "F". A value of type "F"
            // must match yyyy/MM/dd exactly or ParseExact throws. Every other type comes back as a
            // string.
            if (string.IsNullOrWhiteSpace(valor))
                return valor;
            else if (tipoDato == "F")
                return DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                return xParam.SelectSingleNode("Valor").InnerText;
        }
        /// <summary>
        /// Ignores its argument and runs the same work as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// The report is written only when the aggregate query returns rows; otherwise the request
        /// is closed as empty. Any failure inside the try block is recorded as an Error status on
        /// the request.
        /// </summary>
        public void Ejecutar()
        {
            const string nombreTransaccion = "InformeContableQuincenal";

            // Last spreadsheet row written; 0 means nothing has been written yet, and that is what
            // triggers the header and "01" row.
            int _filaExcel = 0;
            string _codColeccion;
            string _codNomina;
            string _tipoReporte;
            string _tipoArea;
            List<DistribucionPresupuesto_M> _distribucionPresupuestoLista = new List<DistribucionPresupuesto_M>();
            List<InformeItem_M> _informeItemsCMLista = new List<InformeItem_M>();
            // Distribution entry that the current detail row draws from; null when the row is not
            // tied to a budget entry.
            DistribucionPresupuesto_M _distribucionPresupuestoActual = null;
            // Index of the next distribution entry with balance left; it only moves forward and is
            // shared by all items, so an entry's balance carries over from one item to the next.
            int _distPresuPos;
            int _distPresuCantidad;
            // Part of the current item's value that has not yet been written to a row.
            decimal _temp;
            decimal _valorAReportar;
            // Payroll date of the first item, kept for the closing row's period and text.
            DateTime _fechaNomina = DateTime.MinValue;
            bool _continuarDistribucion;

            // Parameter order is payroll code, report type, then area. These reads and the checks
            // below run before the try block, so their exceptions reach the caller without an
            // Error status and without the finally cleanup.
            _codNomina = ResultadoParametro(0).ToString();
            _tipoReporte = ResultadoParametro(1).ToString();
            _tipoArea = ResultadoParametro(2).ToString();

            // Only "CM" and "CA" are accepted; every later branch tests only for "CM", so "CA"
            // takes the else paths.
            if (_tipoReporte != "CM" && _tipoReporte != "CA")
                throw new ApplicationException("Error leyendo el parametro tipo reporte");

            if (_tipoArea != "SGP" && _tipoArea != "RP")
                throw new ApplicationException("Error leyendo el parametro de área");

            try
            {
                _connection = Motor.CrearConnection();
                _connection.Open();

                // A single command runs all three queries; Parameters is cleared before each one
                // so names created for an earlier query are not sent again.
                using (IDbCommand sqlComando = Motor.CrearCommand(_connection))
                {
                    sqlComando.Parameters.Clear();
                    // Loads the whole alias table; GetString throws if any of the three columns
                    // holds a null.
                    sqlComando.CommandText = @"
                            SELECT CODINFOCONTABLEALIAS, CODENTRADA, CODSALIDA
                            FROM INFOCONTABLEALIAS_TCL";
                    using (IDataReader dataReaderResultado = sqlComando.ExecuteReader())
                        while (dataReaderResultado.Read())
                        {
                            _infoContableAliasLista.Add(new InfoContableAlias_M()
                            {
                                CodInfoContableAlias = dataReaderResultado.GetString(0),
                                CodEntrada = dataReaderResultado.GetString(1),
                                CodSalida = dataReaderResultado.GetString(2)
                            });
                        }

                    sqlComando.Parameters.Clear();
                    // Distribution entries for this payroll whose source equals the area. The
                    // query has no ORDER BY, so the order in which balances are consumed is the
                    // order the database returns.
                    sqlComando.CommandText = @"
                            SELECT CODNOMINA, FUENTE, REGISTROPRESUPUESTAL, POSICION, VALOR
                            FROM DISTRIBUCIONPRESUPUESTO_TCL
                            WHERE CODNOMINA = " + Motor.CrearParam(sqlComando, "codNomina", _codNomina) + @"
                            AND FUENTE = " + Motor.CrearParam(sqlComando, "fuente", _tipoArea);
                    using (IDataReader dataReaderResultado = sqlComando.ExecuteReader())
                        while (dataReaderResultado.Read())
                        {
                            // SaldoPorDistribuir starts equal to Valor and is reduced as detail
                            // rows draw from the entry.
                            _distribucionPresupuestoLista.Add(new DistribucionPresupuesto_M()
                            {
                                CodNomina = dataReaderResultado.GetString(0),
                                Fuente = dataReaderResultado.GetString(1),
                                RegistroPresupuestal = dataReaderResultado.GetString(2),
                                Posicion = dataReaderResultado.GetDecimal(3).ToString(),
                                Valor = dataReaderResultado.GetDecimal(4),
                                SaldoPorDistribuir = dataReaderResultado.GetDecimal(4)
                            });
                        }

                    // "CM" cannot run without a distribution, while "CA" proceeds and simply never
                    // enters the split branch.
                    if (_tipoReporte == "CM" && !_distribucionPresupuestoLista.Any())
                        throw new ApplicationException("Debe parametrizar la distribución de presupuesto de la nomina " + _codNomina + " antes de generar el archivo");

                    _distPresuPos = 0;
                    _distPresuCantidad = _distribucionPresupuestoLista.Count();

                    // Concept collection filter for the aggregate query, "INFCONQUI" followed by
                    // the area, for example "INFCONQUISGP".
                    _codColeccion = "INFCONQUI" + _tipoArea;
                    sqlComando.Parameters.Clear();
                    if (_tipoReporte == "CM")
                    {
                        // The first half sums payroll values per debit account and tags them 'D';
                        // the second half does the same per credit account and tags them 'C'. In
                        // both halves concepts of class 'RI' are subtracted. The second half
                        // refers to the parameters by name because they were already created in
                        // the first half. Null POSPRE becomes 'NA' and null APLICAREGPRE becomes
                        // 'N'.
                        sqlComando.CommandText = @"
                                SELECT MAX(L.FECHANOMINA) FECHANOMINA, CC.CODCUENTA CUENTAMAYOR, 'D' TIPOCUENTA, 'NA' CODEMPTER, CC.CUENTACONTABLE DESCRIPCIONTRX, " + Motor.Sql.SiNulo("CC.POSPRE", "'NA'") + @" POSPRE, " + Motor.Sql.SiNulo("CC.APLICAREGPRE", "'N'") + @" APLICAREGPRE
                                , SUM(L.VALOR * CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END) VALOR
                                FROM LIQUIDACION_TCL L
                                INNER JOIN CUENTASCONTABLES_TCL CC ON L.CTADEBITO = CC.CODCUENTA
                                INNER JOIN COLECCIONCONCEPTO_TCL CCO ON CCO.CODCOLECCION = " + Motor.CrearParam(sqlComando, "codColeccion", _codColeccion) + @" AND L.CODCONCEPTO = CCO.CODCONCEPTO
                                WHERE L.CODNOMINA = " + Motor.CrearParam(sqlComando, "codNomina", _codNomina) + @"
                                AND L.CTADEBITO IS NOT NULL
                                GROUP BY CC.CODCUENTA, CC.CUENTACONTABLE, " + Motor.Sql.SiNulo("CC.POSPRE", "'NA'") + ", " + Motor.Sql.SiNulo("CC.APLICAREGPRE", "'N'") + @"
                                UNION
                                SELECT MAX(L.FECHANOMINA), CC.CODCUENTA, 'C', 'NA', CC.CUENTACONTABLE, " + Motor.Sql.SiNulo("CC.POSPRE", "'NA'") + ", " + Motor.Sql.SiNulo("CC.APLICAREGPRE", "'N'") + @"
                                , SUM(L.VALOR * CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)
                                FROM LIQUIDACION_TCL L
                                INNER JOIN CUENTASCONTABLES_TCL CC ON L.CTACREDITO = CC.CODCUENTA
                                INNER JOIN COLECCIONCONCEPTO_TCL CCO ON CCO.CODCOLECCION = " + Motor.NombreParam("codColeccion") + @" AND L.CODCONCEPTO = CCO.CODCONCEPTO
                                WHERE L.CODNOMINA = " + Motor.NombreParam("codNomina") + @"
                                AND L.CTACREDITO IS NOT NULL
                                GROUP BY CC.CODCUENTA, CC.CUENTACONTABLE, " + Motor.Sql.SiNulo("CC.POSPRE", "'NA'") + ", " + Motor.Sql.SiNulo("CC.APLICAREGPRE", "'N'");
                    }
                    else
                    {
                        // Employee rows add concepts with SIGNO 1 and subtract those with SIGNO 2.
                        // Third-party rows add every concept and negate class 'RI'. In both, the
                        // code is replaced by its 'CODEMPTER' alias output when one exists.
                        // Account and account type are fixed to 'NA' because "CA" rows are
                        // identified by employee or third-party code instead.
                        sqlComando.CommandText = @"
                                SELECT MAX(L.FECHANOMINA) FECHANOMINA, 'NA' CUENTAMAYOR, 'NA' TIPOCUENTA
                                , CASE WHEN ICA.CODSALIDA IS NOT NULL THEN ICA.CODSALIDA ELSE " + Motor.Sql.ConvChar("E.CODEMPLEADO") + @" END CODEMPTER, E.EMPLEADO DESCRIPCIONTRX, 'NA' POSPRE, 'N' APLICAREGPRE
                                , SUM(L.VALOR * CASE CCO.SIGNO WHEN 1 THEN 1 ELSE 0 END) - SUM(L.VALOR * CASE CCO.SIGNO WHEN 2 THEN 1 ELSE 0 END) VALOR
                                FROM LIQUIDACION_TCL L
                                INNER JOIN VINCULACION_TPP V ON L.NUMVINCULACION = V.NUMVINCULACION
                                INNER JOIN EMPLEADO_VIPP E ON V.CODEMPLEADO = E.CODEMPLEADO
                                INNER JOIN COLECCIONCONCEPTO_TCL CCO ON CCO.CODCOLECCION = " + Motor.CrearParam(sqlComando, "codColeccion", _codColeccion) + @" AND L.CODCONCEPTO = CCO.CODCONCEPTO
                                LEFT JOIN INFOCONTABLEALIAS_TCL ICA ON ICA.CODINFOCONTABLEALIAS = 'CODEMPTER' AND " + Motor.Sql.ConvChar("E.CODEMPLEADO") + @" = ICA.CODENTRADA
                                WHERE L.CODNOMINA = " + Motor.CrearParam(sqlComando, "codNomina", _codNomina) + @"
                                AND CCO.SIGNO IN (1, 2)
                                GROUP BY CASE WHEN ICA.CODSALIDA IS NOT NULL THEN ICA.CODSALIDA ELSE " + Motor.Sql.ConvChar("E.CODEMPLEADO") + @" END, E.EMPLEADO
                                UNION
                                SELECT MAX(L.FECHANOMINA), 'NA' CUENTAMAYOR, 'NA' TIPOCUENTA
                                , CASE WHEN ICA.CODSALIDA IS NOT NULL THEN ICA.CODSALIDA ELSE " + Motor.Sql.ConvChar(Motor.Sql.SiNulo("T.NIT", "0")) + @" END, T.TERCERO, 'NA', 'N'
                                , SUM(L.VALOR * CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END)
                                FROM LIQUIDACION_TCL L
                                INNER JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
                                INNER JOIN COLECCIONCONCEPTO_TCL CCO ON CCO.CODCOLECCION = " + Motor.NombreParam("codColeccion") + @" AND L.CODCONCEPTO = CCO.CODCONCEPTO
                                LEFT JOIN INFOCONTABLEALIAS_TCL ICA ON ICA.CODINFOCONTABLEALIAS = 'CODEMPTER' AND " + Motor.Sql.ConvChar(Motor.Sql.SiNulo("T.NIT", "0")) + @" = ICA.CODENTRADA
                                WHERE L.CODNOMINA = " + Motor.NombreParam("codNomina") + @"
                                AND L.CODTERCERO IS NOT NULL
                                GROUP BY CASE WHEN ICA.CODSALIDA IS NOT NULL THEN ICA.CODSALIDA ELSE " + Motor.Sql.ConvChar(Motor.Sql.SiNulo("T.NIT", "0")) + " END, T.TERCERO";
                    }

                    // Every column is read with GetString, GetDateTime or GetDecimal, so a null in
                    // any of them throws. A POSPRE of "NA" is stored as an empty string.
                    using (IDataReader dataReaderResultado = sqlComando.ExecuteReader())
                        while (dataReaderResultado.Read())
                        {
                            _informeItemsCMLista.Add(new InformeItem_M()
                            {
                                FechaNomina = dataReaderResultado.GetDateTime(0),
                                CuentaMayor = dataReaderResultado.GetString(1),
                                TipoCuenta = dataReaderResultado.GetString(2),
                                CodEmpTer = dataReaderResultado.GetString(3),
                                DescripcionTrx = dataReaderResultado.GetString(4),
                                PosPre = dataReaderResultado.GetString(5) != "NA" ? dataReaderResultado.GetString(5) : "",
                                AplicaRegPre = dataReaderResultado.GetString(6),
                                Valor = dataReaderResultado.GetDecimal(7)
                            });
                        }

                    // With no rows, no file is created and the request ends as finished with an
                    // empty-file message.
                    if (_informeItemsCMLista.Any())
                    {
                        decimal valorDebito;
                        decimal valorCredito;
                        decimal valorAReportar;

                        if (_tipoReporte == "CM")
                        {
                            // The closing row's value for "CM" is debits minus credits. Example:
                            // debits 1000 and 300 with credit 1200 give 100.
                            valorDebito = _informeItemsCMLista.Where(x => x.TipoCuenta == "D")?.Sum(x => x.Valor) ?? 0;
                            valorCredito = _informeItemsCMLista.Where(x => x.TipoCuenta == "C")?.Sum(x => x.Valor) ?? 0;

                            valorAReportar = (valorDebito - valorCredito);
                        }
                        else
                        {
                            // For "CA" the closing row carries the sum of all signed employee and
                            // third-party values.
                            valorAReportar = _informeItemsCMLista.Sum(x => x.Valor);
                        }

                        // The workbook is opened on the sheet named "Datos" at the path that the
                        // helper prepared.
                        string archivoPath = _herramientasReportes.inicializarGeneracionArchivo(nombreTransaccion, enumTipoArchivo.xlsx);
                        using (SLDocument eWb = new SLDocument(archivoPath, "Datos"))
                        {
                            foreach (InformeItem_M item in _informeItemsCMLista)
                            {
                                // Progress is checked once per item, before that item's rows are
                                // written, so a multiple of 100 that is passed in the middle of a
                                // split is not reported.
                                if (_filaExcel > 0 && _filaExcel % 100 == 0)
                                {
                                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso - Fila: " + _filaExcel.ToString());
                                }

                                // Row 1 is the header, unless a custom template already exists, in
                                // which case the template's row 1 is left alone. Row 2 is the
                                // single "01" batch row, built from the first item only.
                                if (_filaExcel == 0)
                                {
                                    _filaExcel++;
                                    if (!_herramientasReportes.bExisteArchivoPersonalizable)
                                        EscribirEncabezado(eWb);

                                    _filaExcel++;
                                    PrimerRegistro_M primerRegistro = ObtenerPrimerRegistro(item, _tipoArea);

                                    eWb.SetCellValue(_filaExcel, 1, "01");
                                    eWb.SetCellValue(_filaExcel, 2, "FIMM");
                                    eWb.SetCellValue(_filaExcel, 3, "KL");
                                    eWb.SetCellValue(_filaExcel, 4, "");
                                    eWb.SetCellValue(_filaExcel, 5, primerRegistro.FechaContable);
                                    eWb.SetCellValue(_filaExcel, 6, item.FechaNomina.ToString(_fechaFormato));
                                    eWb.SetCellValue(_filaExcel, 7, primerRegistro.MesContable);
                                    eWb.SetCellValue(_filaExcel, 8, primerRegistro.Referencia);
                                    eWb.SetCellValue(_filaExcel, 9, primerRegistro.Referencia);
                                    eWb.SetCellValue(_filaExcel, 10, "COP");
                                    eWb.SetCellValue(_filaExcel, 11, "");
                                    eWb.SetCellValue(_filaExcel, 12, "");
                                    // Columns 13 to 39 do not apply to the "01" row and get the
                                    // patterned fill.
                                    PintarCeldas(eWb, _filaExcel, 13, 39);

                                    // The closing row takes its period from the first item's
                                    // payroll date, even if later items carry other dates.
                                    _fechaNomina = item.FechaNomina;
                                }
                                _temp = item.Valor; //Variabe temporal que se irá agotando según se asigne a la distribución de presupuesto
                                _continuarDistribucion = true;
                                // Each pass writes one detail row. Only "CM" items with
                                // AplicaRegPre "S" are split, and only while distribution entries
                                // remain. Example: with entries of 500 and 800, an item of 700
                                // writes 500 against the first entry, then 200 against the second,
                                // which keeps 600. A later item of 600 then empties the second
                                // entry.
                                while (_continuarDistribucion)
                                {
                                    if (_tipoReporte == "CM" && _distPresuPos < _distPresuCantidad && item.AplicaRegPre == "S")
                                    {
                                        _distribucionPresupuestoActual = _distribucionPresupuestoLista[_distPresuPos];
                                        if (_temp <= _distribucionPresupuestoActual.SaldoPorDistribuir)
                                        {
                                            _valorAReportar = _temp;
                                            _distribucionPresupuestoActual.SaldoPorDistribuir -= _temp;
                                            _continuarDistribucion = false;
                                            // When the item exactly uses up the entry, the
                                            // position moves on so the next item starts on the
                                            // following entry.
                                            if (_distribucionPresupuestoActual.SaldoPorDistribuir <= 0)
                                                _distPresuPos++;
                                        }
                                        else
                                        {
                                            // The entry cannot cover the rest of the item: its
                                            // whole balance is written and the loop repeats with
                                            // the next entry. The balance itself is not set to
                                            // zero because the index moves past it.
                                            _valorAReportar = _distribucionPresupuestoActual.SaldoPorDistribuir;
                                            _temp -= _distribucionPresupuestoActual.SaldoPorDistribuir;
                                            _continuarDistribucion = true;
                                            _distPresuPos++;
                                        }
                                    }
                                    else
                                    {
                                        // Items outside the split, or any item after the entries
                                        // run out, go out in a single row with no budget document
                                        // or position.
                                        _distribucionPresupuestoActual = null;
                                        _valorAReportar = _temp;
                                        _continuarDistribucion = false;
                                    }

                                    _filaExcel++;
                                    // The current entry's register and position fill the document
                                    // columns; both become empty strings when there is no entry.
                                    RegistroDetalle_M r = ObtenerRegistroDetalle(item, _tipoReporte, _distribucionPresupuestoActual?.RegistroPresupuestal ?? "", _distribucionPresupuestoActual?.Posicion ?? "", _valorAReportar);
                                    eWb.SetCellValue(_filaExcel, 1, "02");
                                    // Columns 2 to 12 do not apply to "02" rows and get the
                                    // patterned fill.
                                    PintarCeldas(eWb, _filaExcel, 2, 12);
                                    eWb.SetCellValue(_filaExcel, 13, r.ClaveContabilizacion);
                                    eWb.SetCellValue(_filaExcel, 14, r.CuentaMayor);
                                    eWb.SetCellValue(_filaExcel, 15, r.NoClienteProveedor);
                                    eWb.SetCellValue(_filaExcel, 16, r.NumeroAsignacion);
                                    eWb.SetCellValue(_filaExcel, 17, r.Valor);
                                    eWb.SetCellValue(_filaExcel, 18, r.TextoPosicion);
                                    eWb.SetCellValue(_filaExcel, 19, r.NoDocumento);
                                    eWb.SetCellValue(_filaExcel, 20, r.PosicionDocumento);
                                    eWb.SetCellValue(_filaExcel, 21, r.PosicionPresupuestal);
                                    eWb.SetCellValue(_filaExcel, 22, "01");
                                    eWb.SetCellValue(_filaExcel, 23, r.CentroCoste);
                                    eWb.SetCellValue(_filaExcel, 24, "");
                                    eWb.SetCellValue(_filaExcel, 25, "");
                                    eWb.SetCellValue(_filaExcel, 26, "");
                                    eWb.SetCellValue(_filaExcel, 27, "");
                                    eWb.SetCellValue(_filaExcel, 28, "");
                                    eWb.SetCellValue(_filaExcel, 29, "");
                                    eWb.SetCellValue(_filaExcel, 30, "");
                                    eWb.SetCellValue(_filaExcel, 31, "");
                                    eWb.SetCellValue(_filaExcel, 32, "");
                                    eWb.SetCellValue(_filaExcel, 33, "");
                                    eWb.SetCellValue(_filaExcel, 34, "");
                                    eWb.SetCellValue(_filaExcel, 35, "");
                                    eWb.SetCellValue(_filaExcel, 36, "");
                                    eWb.SetCellValue(_filaExcel, 37, "");
                                    eWb.SetCellValue(_filaExcel, 38, "");
                                    eWb.SetCellValue(_filaExcel, 39, "");
                                }
                            }

                            //Registro Final
                            _filaExcel++;
                            // Closing row that balances the batch, using the total computed before
                            // the loop and values looked up in the alias table.
                            RegistroDetalle_M finalRegistro = ObtenerRegistroFinal(_fechaNomina, _tipoReporte, _tipoArea, valorAReportar);
                            eWb.SetCellValue(_filaExcel, 1, "02");
                            PintarCeldas(eWb, _filaExcel, 2, 12);
                            eWb.SetCellValue(_filaExcel, 13, finalRegistro.ClaveContabilizacion);
                            eWb.SetCellValue(_filaExcel, 14, finalRegistro.CuentaMayor);
                            eWb.SetCellValue(_filaExcel, 15, finalRegistro.NoClienteProveedor);
                            eWb.SetCellValue(_filaExcel, 16, finalRegistro.NumeroAsignacion);
                            eWb.SetCellValue(_filaExcel, 17, finalRegistro.Valor);
                            eWb.SetCellValue(_filaExcel, 18, finalRegistro.TextoPosicion);
                            eWb.SetCellValue(_filaExcel, 19, finalRegistro.NoDocumento);
                            eWb.SetCellValue(_filaExcel, 20, finalRegistro.PosicionDocumento);
                            eWb.SetCellValue(_filaExcel, 21, finalRegistro.PosicionPresupuestal);
                            eWb.SetCellValue(_filaExcel, 22, "01");
                            eWb.SetCellValue(_filaExcel, 23, finalRegistro.CentroCoste);
                            eWb.SetCellValue(_filaExcel, 24, "");
                            eWb.SetCellValue(_filaExcel, 25, "");
                            eWb.SetCellValue(_filaExcel, 26, "");
                            eWb.SetCellValue(_filaExcel, 27, "");
                            eWb.SetCellValue(_filaExcel, 28, "");
                            eWb.SetCellValue(_filaExcel, 29, "");
                            eWb.SetCellValue(_filaExcel, 30, "");
                            eWb.SetCellValue(_filaExcel, 31, "");
                            eWb.SetCellValue(_filaExcel, 32, "");
                            eWb.SetCellValue(_filaExcel, 33, "");
                            eWb.SetCellValue(_filaExcel, 34, "");
                            eWb.SetCellValue(_filaExcel, 35, "");
                            eWb.SetCellValue(_filaExcel, 36, "");
                            eWb.SetCellValue(_filaExcel, 37, "");
                            eWb.SetCellValue(_filaExcel, 38, "");
                            eWb.SetCellValue(_filaExcel, 39, "");

                            // The workbook is saved before the helper finishes and registers the
                            // file, so the stored file holds every row.
                            eWb.Save();
                        }

                        _herramientasReportes.TerminarGeneracionArchivo();
                        _herramientasReportes.InsertarArchivo(_archivoBase, _codPeticion, archivoPath);
                        // The finished status is recorded only after the file has been registered.
                        _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                    else
                    {
                        _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado (Vacio)");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Expected validation failures are recorded with just their message; any other
                // exception below stores the full text of the exception.
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs on success or failure of the try block; the connection is closed only if it
                // is still open.
                if (_connection != null && _connection.State == ConnectionState.Open)
                    _connection.Close();

                _connection?.Dispose();
                _connection = null;

                // Both helpers are disposed and set to null after every run.
                _herramientasReportes.Dispose();
                _herramientasReportes = null;

                _peticionBD.Dispose();
                _peticionBD = null;
            }
        }
        /// <summary>
        /// Writes the 39 column titles in row 1 with a solid light gray fill. Some titles use
        /// non-breaking spaces between words.
        /// </summary>
        private void EscribirEncabezado(SLDocument archivo)
        {
            archivo.SetCellValue(1, 1, "TIPO DE POSICIÓN");
            archivo.SetCellValue(1, 2, "Sociedad");
            archivo.SetCellValue(1, 3, "Clase de documento");
            archivo.SetCellValue(1, 4, "Grupo de Ledger");
            archivo.SetCellValue(1, 5, "Fecha contabilización");
            archivo.SetCellValue(1, 6, "Fecha documento");
            archivo.SetCellValue(1, 7, "Periodo");
            archivo.SetCellValue(1, 8, "Documento de referen");
            archivo.SetCellValue(1, 9, "Text. Cabecera");
            archivo.SetCellValue(1, 10, "Moneda");
            archivo.SetCellValue(1, 11, "Tipo de cambio");
            archivo.SetCellValue(1, 12, "Fecha de conversión");
            archivo.SetCellValue(1, 13, "Clave de contabilización");
            archivo.SetCellValue(1, 14, "Cuenta de Mayor");
            archivo.SetCellValue(1, 15, "Código deudor/acreedor (Código SAP)");
            archivo.SetCellValue(1, 16, "Asignación");
            archivo.SetCellValue(1, 17, "Valor");
            archivo.SetCellValue(1, 18, "Descripción de la transacción");
            archivo.SetCellValue(1, 19, "Doc.presup.");
            archivo.SetCellValue(1, 20, "Posición docum.");
            archivo.SetCellValue(1, 21, "POSPRE");
            archivo.SetCellValue(1, 22, "Division");
            archivo.SetCellValue(1, 23, "Centro de costos");
            archivo.SetCellValue(1, 24, "Orden de Costos");
            archivo.SetCellValue(1, 25, "Indicador de impuestos");
            archivo.SetCellValue(1, 26, "condicion de pago");
            archivo.SetCellValue(1, 27, "fecha base de pago");
            archivo.SetCellValue(1, 28, "Clave\u00A0para\u00A0bloqueo\u00A0de\u00A0pago");
            archivo.SetCellValue(1, 29, "Recepto alternativo de pago");
            archivo.SetCellValue(1, 30, "Indicador\u00A0de\u00A0operación\u00A0en\u00A0cuenta\u00A0de\u00A0mayor\u00A0especial");
            archivo.SetCellValue(1, 31, "Clave de referencia 3");
            archivo.SetCellValue(1, 32, "ANEXOS 1");
            archivo.SetCellValue(1, 33, "ANEXOS 2");
            archivo.SetCellValue(1, 34, "ANEXOS 3");
            archivo.SetCellValue(1, 35, "ANEXOS 4");
            archivo.SetCellValue(1, 36, "Tipo de retenciones");
            archivo.SetCellValue(1, 37, "Indicador de retención");
            archivo.SetCellValue(1, 38, "Base imponible");
            archivo.SetCellValue(1, 39, "Importe de retenc.");

            SLStyle encabezadoEstilo = archivo.CreateStyle();
            encabezadoEstilo.Fill.SetPattern(DocumentFormat.OpenXml.Spreadsheet.PatternValues.Solid, System.Drawing.Color.FromArgb(217, 217, 217), System.Drawing.Color.FromArgb(0, 0, 0));
            archivo.SetCellStyle(1, 1, 1, 39, encabezadoEstilo);
        }
        /// <summary>
        /// Styles the given columns of one row with a dark grid pattern. Ejecutar uses it to mark
        /// columns that do not apply to the record type on that row.
        /// </summary>
        private void PintarCeldas(SLDocument archivo, int fila, int columnaIni, int columnaFin)
        {
            SLStyle stStyle = archivo.CreateStyle();
            stStyle.Fill.SetPattern(DocumentFormat.OpenXml.Spreadsheet.PatternValues.DarkGrid, System.Drawing.Color.FromArgb(0, 0, 0), System.Drawing.Color.FromArgb(128, 128, 128));
            archivo.SetCellStyle(fila, columnaIni, fila, columnaFin, stStyle);
        }
        /// <summary>
        /// Posting date and month come from the clock at generation time, not from the payroll. The
        /// reference is picked by area and half of the month: day 15 or earlier gives the "_1"
        /// variant, later days give "_2". Any area other than "SGP" gets the second family of
        /// references.
        /// </summary>
        private PrimerRegistro_M ObtenerPrimerRegistro(InformeItem_M item, string area)
        {
            PrimerRegistro_M r = new PrimerRegistro_M();
            r.FechaContable = DateTime.Now.ToString(_fechaFormato);
            r.MesContable = DateTime.Now.ToString("MM");

            if (area == "SGP")
            {
                if (item.FechaNomina.Day <= 15)
                    r.Referencia = "NOMQDSGP042_1";
                else
                    r.Referencia = "NOMQDSGP042_2";
            }
            else
            {
                if (item.FechaNomina.Day <= 15)
                    r.Referencia = "NOMQDORD001_1";
                else
                    r.Referencia = "NOMQDORD001_2";
            }

            return r;
        }
        /// <summary>
        /// The period numbers half-months of the year: month times two, minus one for days up to
        /// 15. A payroll on the 10th of March gives 5, printed "05"; one on the 20th gives 6,
        /// printed "06"; the second half of December gives 24.
        /// </summary>
        private RegistroDetalle_M ObtenerRegistroDetalle(InformeItem_M item, string caso, string noDocumento, string posicion, decimal valorAReportar)
        {
            RegistroDetalle_M r = new RegistroDetalle_M();
            int calculoMes = item.FechaNomina.Month * 2;
            if (item.FechaNomina.Day <= 15)
                calculoMes--;

            string mesNomina = calculoMes.ToString().PadLeft(2, '0');

            if (caso == "CM")
            {
                // A "CM" debit row gets key 40 and no budget position; a credit row gets key 50
                // and the item's POSPRE.
                if (item.TipoCuenta == "D")
                {
                    r.ClaveContabilizacion = 40;
                    r.PosicionPresupuestal = "";
                }
                else
                {
                    r.ClaveContabilizacion = 50;
                    r.PosicionPresupuestal = item.PosPre;
                }
                r.CuentaMayor = item.CuentaMayor;
                r.NoClienteProveedor = "";
                // The assignment is the generation date as yyyyMMdd.
                r.NumeroAsignacion = DateTime.Now.ToString("yyyyMMdd");
                r.Valor = valorAReportar;
                // Example text: "NOMINAQD" followed by the four-digit year, the two-digit period,
                // " -" and the account description.
                r.TextoPosicion = string.Format("NOMINAQD{0:yyyy}{1} -{2}", item.FechaNomina, mesNomina, item.DescripcionTrx);
                r.NoDocumento = noDocumento;
                r.PosicionDocumento = posicion;
                r.CentroCoste = "71101000";
            }
            else
            {
                // Items from the "CA" query always carry TipoCuenta "NA", so they get key 31.
                if (item.TipoCuenta == "D")
                    r.ClaveContabilizacion = 21;
                else
                    r.ClaveContabilizacion = 31;

                r.CuentaMayor = "";
                // The employee or third-party code, already replaced by its alias when one exists,
                // goes in the customer/vendor column.
                r.NoClienteProveedor = item.CodEmpTer;
                r.NumeroAsignacion = "";
                r.Valor = valorAReportar;
                r.TextoPosicion = string.Format("NOMINAQD{0:yyyy}{1} -{2}", item.FechaNomina, mesNomina, item.DescripcionTrx);
                r.NoDocumento = "";
                r.PosicionDocumento = "";
                r.PosicionPresupuestal = "XCPXP";
                r.CentroCoste = "";
            }
            return r;
        }
        /// <summary>
        /// Alias group name is "ICQ", then the case, then the area, for example "ICQCMSGP". The
        /// key, account, description and budget position are looked up under it. Any value that is
        /// missing comes back as an empty string.
        /// </summary>
        private RegistroDetalle_M ObtenerRegistroFinal(DateTime fechaNomina, string caso, string area, decimal valorAReportar)
        {
            RegistroDetalle_M r = new RegistroDetalle_M();
            int calculoMes = fechaNomina.Month * 2;
            if (fechaNomina.Day <= 15)
                calculoMes--;

            string mesNomina = calculoMes.ToString().PadLeft(2, '0');
            string codColeccion = "ICQ" + caso + area;

            if (caso == "CM")
            {
                string valor = ObtenerAliasSalida(codColeccion, "CLAVE");
                // A key that is missing or not numeric is written as 0.
                if (Validar.EsNumero(valor))
                    r.ClaveContabilizacion = Convert.ToInt32(valor);
                else
                    r.ClaveContabilizacion = 0;

                r.CuentaMayor = ObtenerAliasSalida(codColeccion, "CUENTAMAYOR");
                r.NoClienteProveedor = "";
                r.NumeroAsignacion = DateTime.Now.ToString("yyyyMMdd");
                r.Valor = valorAReportar;
                r.TextoPosicion = string.Format("NOMINAQD{0:yyyy}{1} -{2}", fechaNomina, mesNomina, ObtenerAliasSalida(codColeccion, "DESCRIPCION"));
                r.NoDocumento = "";
                r.PosicionDocumento = "";
                r.PosicionPresupuestal = ObtenerAliasSalida(codColeccion, "POSPRE");
                // Only the "CM" closing row carries a cost centre; the "CA" one leaves it empty.
                r.CentroCoste = "71101000";
            }
            else
            {
                string valor = ObtenerAliasSalida(codColeccion, "CLAVE");
                if (Validar.EsNumero(valor))
                    r.ClaveContabilizacion = Convert.ToInt32(valor);
                else
                    r.ClaveContabilizacion = 0;

                r.CuentaMayor = ObtenerAliasSalida(codColeccion, "CUENTAMAYOR");
                r.NoClienteProveedor = "";
                r.NumeroAsignacion = "";
                r.Valor = valorAReportar;
                r.TextoPosicion = string.Format("NOMINAQD{0:yyyy}{1} -{2}", fechaNomina, mesNomina, ObtenerAliasSalida(codColeccion, "DESCRIPCION"));
                r.NoDocumento = "";
                r.PosicionDocumento = "";
                r.PosicionPresupuestal = ObtenerAliasSalida(codColeccion, "POSPRE");
                r.CentroCoste = "";
            }

            return r;
        }
        /// <summary>
        /// Returns the output code of the first row matching both keys in load order, so among
        /// duplicates the first one loaded wins. When there is no match it returns valorDefecto,
        /// which is empty by default.
        /// </summary>
        private string ObtenerAliasSalida(string codInfoContableAlias, string codEntrada, string valorDefecto = "")
        {
            if (_infoContableAliasLista.Any(x => x.CodInfoContableAlias == codInfoContableAlias && x.CodEntrada == codEntrada))
                return _infoContableAliasLista.FirstOrDefault(x => x.CodInfoContableAlias == codInfoContableAlias && x.CodEntrada == codEntrada).CodSalida;
            else
                return valorDefecto;
        }
    }
}
