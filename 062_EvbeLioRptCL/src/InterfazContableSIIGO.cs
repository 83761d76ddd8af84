/*
 * Turns one payroll run's liquidation rows into a fixed-width accounting interface text file,
 * split into numbered parts. Inicializar must run first: it stores the request settings,
 * deserializes the XML parameters into oPeticionReporte and creates the request-status and
 * file-writing helpers that Ejecutar relies on. Ejecutar has ObtenerInformacionInterfaz build the
 * parameterized query, loads the whole result into a DataTable, and walks it one employee at a
 * time. Each row becomes one padded line written through HerramientasReportes. Progress, finished
 * parts and errors are recorded on the request through PeticionBD.
 */
using System;
using System.Data;
using System.Text;
using System.Globalization;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Holds per-request state that Inicializar fills and Ejecutar reads, so one instance serves
    /// one request at a time.
    /// </summary>
    public class InterfazContableSIIGO : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Set in the constructor from the runtime type; it names the generated file and its XML
        /// companion and is used in error reports.
        /// </summary>
        private string sNombreClase;
        /// <summary>
        /// The last two characters of the namespace: for EvbeLio.Rpt.CL this is "CL". It is passed
        /// to UtilHGPrc.EventoCatch when an error is logged.
        /// </summary>
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Request id used in every status change, file insert and request update.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each finished line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Forwarded unchanged to both inicializarGeneracionArchivo and
        /// InsertarArchivoPlanoTipoArchivo for every part.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Raw parameter XML kept as received; the code reads its values only through the
        /// deserialized oPeticionReporte.
        /// </summary>
        private string sParamXML = "";
        private PeticionBD bdPeticion;
        /// <summary>
        /// Positional parameters: 0 payroll code, 1 scheme group, 2 origin group, 3 and 4 first and
        /// last employee, 5 voucher grouping code, 6 maximum rows per file part.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        private HerramientasReportes prcHerramientas;

        #region Determacion de informacion de clase e Inicializacion

        /// <summary>
        /// Only derives the naming fields; request state stays unset until Inicializar is called.
        /// </summary>
        public InterfazContableSIIGO(Motor MotorBD) : base(MotorBD)
        {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// Ignores its argument and runs the same work as the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        #endregion

        /// <summary>
        /// Any exception inside the try ends the run, sets the request to Error and leaves parts
        /// that were already inserted in place.
        /// </summary>
        public void Ejecutar()
        {
            // Empty, so fields are joined with no delimiter and the layout depends only on each
            // field's padded width. A non-empty value would add a delimiter after most fields.
            const string _separador = "";

            StringBuilder sbLinea = new StringBuilder();
            StringBuilder sbAuxiliar = new StringBuilder();
            StringBuilder sbAuxiliarCC = new StringBuilder();
            StringBuilder sbAuxiliarSCC = new StringBuilder();

            // Both objects are disposed when the block ends; the finally below also closes the
            // connection if the run fails partway.
            using (IDbConnection dbConexion = Motor.CrearConnection())
            using (IDbCommand cmdSelect = Motor.CrearCommand(dbConexion))
            {
                try
                {
                    //Aqui se EJECUTA UNA FUNCIÓN que carga la información de la interfaz.
                    ObtenerInformacionInterfaz(cmdSelect);

                    // Supplies LPad and RPad, which set every fixed-width field below.
                    UtilHG utilHG = new UtilHG();

                    // The command text and parameters are already in place, so the reader can run
                    // as soon as the connection is open.
                    dbConexion.Open();

                    // The reader is fully consumed by tabla.Load below, so every result row is
                    // held in memory before any line is written.
                    IDataReader rdrDatos = this.Motor.EjecutarReader(cmdSelect);

                    // _cuenta counts rows over the whole run and drives the progress messages;
                    // _cuentaPorEntidad counts rows in the current part and supplies the line
                    // sequence number.
                    int _cuenta = 0;
                    int _cuentaPorEntidad = 0;
                    // Parameter 6 must be an integer or int.Parse throws and the request ends in
                    // Error. A value of 0 or less turns off splitting, so everything goes into one
                    // part.
                    int _longArchivo = int.Parse(oPeticionReporte.ResultadoParametro(6).ToString());
                    int _cantidadArchivosGenerados = 0;
                    // Entity code of the current part; it is cleared whenever a part opens so that
                    // the first row of that part rebuilds it.
                    string entidad = "";

                    DataTable tabla = new DataTable();

                    //Bajamos el DataReader a un DataTable para consultar los filtros de empleados Unicos
                    tabla.Load(rdrDatos);

                    //Obtenemos los empleados unicos
                    DataTable tablaDistinct = tabla.DefaultView.ToTable(true, "CODEMPLEADO");

                    // Each distinct employee's rows are selected by comparing CODEMPLEADO as text,
                    // so an employee's lines come out together in the query's order.
                    DataRow[] empleados = null;

                    //Recorremos la tabla con los empleados unicos 
                    for (int indiceEmpleados = 0; indiceEmpleados < tablaDistinct.Rows.Count; indiceEmpleados++)
                    {
                        //Obtenemos los registros de un empleado especifico
                        empleados = tabla.Select("Convert(CODEMPLEADO, 'System.String') = '" + tablaDistinct.Rows[indiceEmpleados][0].ToString() + "'");

                        //Si la cantidad maxima de registros que puede tener un archivo es mayor a cero y si
                        //la suma de los registros actuales y los nuevos es mayor o igual que la cantidad configurada y ya existen registros
                        if (_longArchivo > 0 && empleados.Length + _cuentaPorEntidad >= _longArchivo && _cuentaPorEntidad > 0)
                        {
                            // A part is closed before an employee whose rows would bring it to the
                            // limit or beyond, so an employee is never split across parts. With
                            // limit 100, 80 rows written and 25 incoming (105 >= 100), part closes
                            // at 80. With 80 written and 20 incoming (exactly 100), it also closes
                            // at 80. An employee with more rows than the limit still goes whole
                            // into a fresh part, because _cuentaPorEntidad is 0 there.
                            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo " + _cantidadArchivosGenerados.ToString());

                            // The part is finished before it is inserted; the request stays in
                            // Proceso here, and only the final close marks it Terminado.
                            this.prcHerramientas.TerminarGeneracionArchivo();

                            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Insertando archivo parte " + _cantidadArchivosGenerados.ToString());

                            // Part number and the label "BASE" plus that number identify the
                            // stored part.
                            this.prcHerramientas.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "txt", _cantidadArchivosGenerados.ToString(), "BASE" + _cantidadArchivosGenerados.ToString());

                            // The request is renamed after each part, so its final name reflects
                            // the last part written.
                            this.bdPeticion.ActualizarPeticion(this.CodPeticion, "Siigo_" + _cantidadArchivosGenerados.ToString());

                            // Resetting the count makes the next row open a new part, and it
                            // restarts the five-digit sequence at 1.
                            _cuentaPorEntidad = 0;
                        }

                        //Recorremos las filas del empleado actual
                        for (int indiceFilas = 0; indiceFilas < empleados.Length; indiceFilas++)
                        {
                            // Parts open lazily on their first row, so a split never leaves an
                            // empty part behind.
                            if (_cuentaPorEntidad == 0)
                            {
                                _cantidadArchivosGenerados++;
                                this.prcHerramientas.inicializarGeneracionArchivo(this.sNombreClase, this.sNombreClase + "XML", bArchivoBase);
                                // Forces the entity code to be rebuilt from the first row of the
                                // new part.
                                entidad = string.Empty;
                            }

                            // One builder is reused for all lines, so it must be emptied before
                            // each one.
                            sbLinea.Clear();

                            _cuenta++;
                            _cuentaPorEntidad++;

                            // Progress is reported on the first row and then on every 500th row of
                            // the run, for example 1, 500 and 1000, no matter which part is open.
                            if (_cuenta == 1 || _cuenta % 500 == 0)
                                this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Procesando registro: " + _cuenta.ToString() + ", Parte archivo: " + _cantidadArchivosGenerados.ToString());

                            // Computed only once per part; later rows in the same part reuse it
                            // even if their CodNomina differs.
                            if (string.IsNullOrWhiteSpace(entidad))
                            {
                                entidad = empleados[indiceFilas]["CodNomina"].ToString();
                                if (oPeticionReporte.ResultadoParametro(5).ToString().Equals("001"))
                                    entidad = empleados[indiceFilas]["CodNomina"].ToString() + 1.ToString();
                                else if (oPeticionReporte.ResultadoParametro(5).ToString().Equals("002"))
                                    entidad = empleados[indiceFilas]["CodNomina"].ToString() + 2.ToString();
                                else if (oPeticionReporte.ResultadoParametro(5).ToString().Equals("012"))
                                    entidad = empleados[indiceFilas]["CodNomina"].ToString() + 3.ToString();
                                // The part number is appended to the entity code, so every part
                                // carries its own entity. With CodNomina 45, parameter 5 equal to
                                // "002" and part 3, entidad is "4523" before padding to 11. Only the
                                // exact strings "001", "002" and "012" add a digit; any other value
                                // adds none.
                                entidad += _cantidadArchivosGenerados.ToString();
                            }

                            // The line starts with the voucher type ('L' from the query) and the
                            // voucher code. Neither is padded, so their width comes from the query
                            // values; the third query branch may supply an empty code.
                            sbLinea.Append(empleados[indiceFilas]["TipoComprobante"].ToString() + _separador);                            

                            sbLinea.Append(empleados[indiceFilas]["CodigoComprobante"].ToString() + _separador);

                            // Eleven characters: longer codes keep their first 11, shorter ones
                            // are left-padded with zeros, so "4523" becomes "00000004523".
                            sbLinea.Append((entidad.Length > 11 ? entidad.Substring(0, 11)
                                                           : utilHG.LPad(entidad, 11, '0')) + _separador);

                            // Line sequence within the current part, left-padded to five digits;
                            // the first row of a part is "00001".
                            sbLinea.Append(utilHG.LPad(_cuentaPorEntidad.ToString(), 5, '0') + _separador);

                            // Thirteen characters: a longer NIT or employee code keeps its first
                            // 13, a shorter one is left-padded with zeros.
                            sbLinea.Append((empleados[indiceFilas]["NitCuenta"].ToString().Length > 13 ? empleados[indiceFilas]["NitCuenta"].ToString().Substring(0, 13)
                                                           : utilHG.LPad(empleados[indiceFilas]["NitCuenta"].ToString(), 13, '0')) + _separador);

                            // Always '000' from the query, written as it comes.
                            sbLinea.Append(empleados[indiceFilas]["Sucursal"].ToString() + _separador);

                            //Acumulador de auxiliares
                            sbAuxiliar.Clear();

                            // The account is padded on the right, unlike the other numeric fields:
                            // "5105" becomes "5105000000", and longer accounts keep their first 10
                            // characters.
                            sbAuxiliar.Append(empleados[indiceFilas]["NumCuenta"].ToString().Length > 10 ? empleados[indiceFilas]["NumCuenta"].ToString().Substring(0, 10) : utilHG.RPad(empleados[indiceFilas]["NumCuenta"].ToString(), 10, '0'));

                            sbLinea.Append(sbAuxiliar + _separador);

                            sbAuxiliarCC.Clear();

                            // The query always returns '0', so this field is thirteen zeros; no
                            // truncation is applied.
                            sbAuxiliarCC.Append(utilHG.LPad(empleados[indiceFilas]["CodProducto"].ToString(), 13, '0'));

                            sbLinea.Append(sbAuxiliarCC + _separador);

                            DateTime auxFecha;

                            try
                            {
                                // DateTime.Parse uses the current culture; if the text does not
                                // parse, the current date and time is used instead.
                                auxFecha = DateTime.Parse(empleados[indiceFilas]["FechaNomina"].ToString());
                            }
                            catch (Exception)
                            {
                                auxFecha = DateTime.Now;
                            }

                            // The movement date is always moved to the last day of its month, so
                            // any day in a 30-day month becomes day 30 and February follows the
                            // leap-year rule.
                            DateTime fecha = new DateTime(auxFecha.Year, auxFecha.Month, DateTime.DaysInMonth(auxFecha.Year, auxFecha.Month));

                            // The year is written unpadded, followed by month and day as two
                            // digits each.
                            sbLinea.Append(fecha.Year.ToString() + _separador);

                            sbLinea.Append(utilHG.LPad(fecha.Month.ToString(), 2, '0') + _separador);

                            sbLinea.Append(utilHG.LPad(fecha.Day.ToString(), 2, '0') + _separador);

                            // Four characters from the cost center's alternate code, truncated or
                            // left-padded with zeros.
                            sbLinea.Append((empleados[indiceFilas]["CentroCosto"].ToString().Length > 4 ? empleados[indiceFilas]["CentroCosto"].ToString().Substring(0, 4)
                                                                    : utilHG.LPad(empleados[indiceFilas]["CentroCosto"].ToString(), 4, '0')) + _separador);

                            //Acumulador SubCentro de Costo
                            sbAuxiliarSCC.Clear();

                            // Three characters; the query supplies '000' when the employee has no
                            // SCC additional info, and the net-pay branch always uses '000'.
                            sbAuxiliarSCC.Append(empleados[indiceFilas]["SubCentroCosto"].ToString().Length > 3
                                                                    ? empleados[indiceFilas]["SubCentroCosto"].ToString().Substring(0, 3)
                                                                    : utilHG.LPad(empleados[indiceFilas]["SubCentroCosto"].ToString(), 3, '0'));

                            sbLinea.Append(sbAuxiliarSCC + _separador);

                            // Fifty characters of payroll description: longer text is cut, shorter
                            // text is padded on the right with spaces.
                            sbLinea.Append((empleados[indiceFilas]["DescripcionMovimiento"].ToString().Length > 50
                                                                    ? empleados[indiceFilas]["DescripcionMovimiento"].ToString().Substring(0, 50)
                                                                    : utilHG.RPad(empleados[indiceFilas]["DescripcionMovimiento"].ToString(), 50, ' ')) + _separador);

                            // 'D' or 'C', decided in the query from the sign of the liquidation
                            // value and the side (debit or credit account) it came from.
                            sbLinea.Append(empleados[indiceFilas]["NaturalezaCuenta"].ToString() + _separador);

                            //Bloque de Valor
                            string _sepDecimalCurrent = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                            // The amount becomes text in the current culture and is split on that
                            // culture's currency decimal separator. With a comma separator,
                            // "1234,56" gives integer part "1234", written as "0000000001234", and
                            // decimals "56".
                            string valor = empleados[indiceFilas]["ValorMovimiento"].ToString();
                            var arrValor = valor.Split(char.Parse(_sepDecimalCurrent));

                            // Integer part: 13 characters, truncated or left-padded with zeros.
                            sbLinea.Append((arrValor[0].Length > 13 ? arrValor[0].Substring(0, 13) : utilHG.LPad(arrValor[0], 13, '0')) + _separador);

                            // Decimals are cut or padded to two digits; a value with no separator
                            // gets "00".
                            if (arrValor.Length > 1)
                                sbLinea.Append((arrValor[1].Length > 2 ? arrValor[1].Substring(0, 2) : utilHG.LPad(arrValor[1], 2, '0')) + _separador);
                            else
                                sbLinea.Append("00" + _separador);

                            //Bloque de BaseRetencion
                            string retencion = empleados[indiceFilas]["BaseRetencion"].ToString();
                            // The retention base uses the same integer and decimal layout as the
                            // movement value.
                            var arrRetencion = retencion.Split(char.Parse(_sepDecimalCurrent));

                            sbLinea.Append((arrRetencion[0].Length > 13 ? arrRetencion[0].Substring(0, 13) : utilHG.LPad(arrRetencion[0], 13, '0')) + _separador);

                            if (arrRetencion.Length > 1)
                                sbLinea.Append((arrRetencion[1].Length > 2 ? arrRetencion[1].Substring(0, 2) : utilHG.LPad(arrRetencion[1], 2, '0')) + _separador);
                            else
                                sbLinea.Append("00" + _separador);

                            // Always '0001' from the query, written unpadded.
                            sbLinea.Append(empleados[indiceFilas]["CodigoVendedor"].ToString());

                            // A block of 641 spaces closes every line after the last data field.
                            sbLinea.Append(utilHG.RPad("", 641, ' '));

                            // The helper returns a builder that replaces sbLinea; it is still
                            // cleared at the start of the next row.
                            if (this.bCterEspeciales)
                                sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            // Writes into the part opened at the first row of the current part.
                            this.prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        }
                    }

                    #region Cierre del archivo
                    // The last open part is closed here with the same steps as a split, except
                    // that the request is marked Terminado before it is renamed.
                    if (_cuentaPorEntidad > 0)
                    {
                        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                        this.prcHerramientas.TerminarGeneracionArchivo();

                        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Insertando archivo");

                        this.prcHerramientas.InsertarArchivoPlanoTipoArchivo(bArchivoBase, this.CodPeticion, "txt", _cantidadArchivosGenerados.ToString(), "BASE" + _cantidadArchivosGenerados.ToString());

                        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                        this.bdPeticion.ActualizarPeticion(this.CodPeticion, "Siigo_" + _cantidadArchivosGenerados.ToString());
                    }
                    else if (tablaDistinct.Rows.Count == 0)
                    {
                        // Reached when the query returned no rows: an empty file is started and
                        // finished and the request is marked Terminado, but nothing is inserted
                        // and the request is not renamed.
                        this.prcHerramientas.inicializarGeneracionArchivo(this.sNombreClase, this.sNombreClase + "XML", bArchivoBase);

                        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                        this.prcHerramientas.TerminarGeneracionArchivo();

                        this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                    #endregion
                }
                catch (ApplicationException ex)
                {
                    // Both handlers do the same thing: EventoCatch records the exception with the
                    // module and full class name, and the text it returns becomes the request's
                    // Error status.
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(this.Motor, ex, this.sModulo, this.sEspacioNombres + "." + this.sNombreClase));
                }
                catch (Exception ex)
                {
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(this.Motor, ex, this.sModulo, this.sEspacioNombres + "." + this.sNombreClase));
                }
                finally
                {
                    // Runs on success and failure alike, before the using blocks dispose the
                    // objects.
                    if (dbConexion.State == ConnectionState.Open) dbConexion.Close();
                }
            }
        }
        
        /// <summary>
        /// Must be called before Ejecutar. It marks the request as Proceso before the XML is
        /// deserialized; exceptions from this method are not caught here and reach the caller.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            this.bdPeticion = new PeticionBD(this.Motor);
            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // All later parameter reads go through this object by position.
            this.oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            this.prcHerramientas = new HerramientasReportes(this.Motor);
        }

        #region Métodos agregados al método Ejecutar()

        /// <summary>
        /// Actualiza la infromacion para generear el plano
        /// </summary>
        private void ObtenerInformacionInterfaz(IDbCommand dcSel)
        {
            long lAgrupamiento;
            // Parameter 5 is inserted as SQL text only when it parses as an integer with the
            // invariant culture, so "012" becomes "12". Otherwise the literal NULL is used, and
            // since NULL IN (...) is never true, the net-pay branch then returns no rows.
            string sAgrupamientoSql = long.TryParse(oPeticionReporte.ResultadoParametro(5).ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lAgrupamiento)
                                          ? lAgrupamiento.ToString(CultureInfo.InvariantCulture)
                                          : "NULL";

            // Three UNION ALL branches: debit-account rows ('D' for positive values, 'C' for
            // negative), credit-account rows with the opposite natures, and a net-pay credit per
            // employee that adds 'I' concepts and subtracts 'D' concepts. Column names come from
            // the first branch, so the second branch's Fecha is read as FechaNomina. The outer
            // query keeps the voucher code equal to parameter 5 unless it is "000", sums
            // ValorMovimiento over identical rows, and orders by NitCuenta, then nature. In the
            // third branch, doubling single quotes keeps parameter 5 inside its SQL string
            // literal, and the first net-pay account is picked with TOP 1 or ROWNUM depending on
            // the database type.
            dcSel.CommandText = @"
                SELECT SIIGO.TipoComprobante,
                SIIGO.CodigoComprobante,
                SIIGO.CodNomina,
                SIIGO.NitCuenta,
                SIIGO.Sucursal,
                SIIGO.NumCuenta,
                SIIGO.CodProducto,
                SIIGO.FechaNomina,
                SIIGO.CentroCosto,
                SIIGO.SubCentroCosto,
                SIIGO.DescripcionMovimiento,
                SIIGO.NaturalezaCuenta,
                SUM(SIIGO.ValorMovimiento) ValorMovimiento,
                SIIGO.BaseRetencion,
                SIIGO.CodigoVendedor,
                SIIGO.CODEMPLEADO
                FROM (    
                  SELECT 
                    'L' TipoComprobante,								
                    (CASE WHEN L.CodProcedencia in (2,4,6) THEN '012'
                    WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('A','P') THEN '002'
                    WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('I','D') THEN '001'
                    WHEN L.CodProcedencia not in (2,4,6) And L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_NETOCODCOMPR') THEN '001'
                    END) CodigoComprobante,
                    L.CodNomina,
                    (CASE WHEN Co.CodConcepto IN (SELECT CodConcepto 
								                  FROM ColeccionConcepto_TCL 
								                  WHERE CodColeccion = 'ICONTAB_NITXCONCEPTO' AND 
									                   CodConcepto = Co.CodConcepto) 
	                 THEN T.Nit ELSE L.CodEmpleado END) NitCuenta,
                    '000' Sucursal, 
                    L.CtaDebito NumCuenta, 
                    '0' CodProducto,
                    L.FechaNomina,  
                    Cc.CodAlterno CentroCosto,
                    CASE WHEN INFOADICIONAL_TPP.VALOR IS NOT NULL 
		                 THEN INFOADICIONAL_TPP.VALOR 
		                 ELSE '000' 
	                END SubCentroCosto,
                    Pl.Nomina DescripcionMovimiento,
                    CASE WHEN L.Valor < 0 THEN 'C' ELSE 'D' END NaturalezaCuenta,
                    CASE WHEN L.Valor < 0 THEN L.Valor * -1 ELSE L.Valor END ValorMovimiento,
                    CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETENORM') THEN CAST(LTC.VALOR AS FLOAT) 
		                 WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETEMIN') THEN CAST(LTE.VALOR AS FLOAT) 
		                 ELSE 0 
	                END AS BaseRetencion,
                    '0001' CodigoVendedor,
                    L.CODEMPLEADO
                From Liquidacion_TCL L
                INNER JOIN Concepto_TCL Co On L.CodConcepto = Co.CodConcepto
                INNER JOIN CentroCosto_TPP Cc On L.CodCentroCosto = Cc.CodCentroCosto
                INNER JOIN ProcesoLiquidacion_TCL Pl On L.CodNomina = Pl.CodNomina
                LEFT JOIN Terceros_TCL T On L.CodTercero = T.CodTercero
                LEFT JOIN INFOADICIONAL_TPP ON L.CODEMPLEADO = INFOADICIONAL_TPP.CODEMPLEADO AND 
							                   INFOADICIONAL_TPP.CODINFOADICIONALTIPO = 'SCC'
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND 
			                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO') 
		                   GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + Motor.NombreParam("CodNomina") + @" AND 
			                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETMI') 
		                   GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
                WHERE 
                L.CtaDebito IS NOT NULL AND
                L.CodNomina = " + Motor.NombreParam("CodNomina") + @" AND
                (Co.TipoConcepto NOT IN ('F','N') OR 
                 (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + @") AND
                EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dcSel, "Procedencias") + @") AND
                L.CodEmpleado BETWEEN " + Motor.CrearParam(dcSel, "EmpleadoIni") + " AND " + Motor.CrearParam(dcSel, "EmpleadoFin") + @" 

                UNION ALL

                SELECT 
                    'L' TipoComprobante,
                    (CASE WHEN L.CodProcedencia in (2,4,6) THEN '012'
                    WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto in ('A','P') THEN '002'
                    WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto in ('I','D') THEN '001'
                    WHEN L.CodProcedencia not in (2,4,6) And L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_NETOCODCOMPR') THEN '001'
                    END) CodigoComprobante,
                    L.CodNomina,
                    (CASE WHEN Co.CodConcepto IN (SELECT CodConcepto 
								                  FROM ColeccionConcepto_TCL 
								                  WHERE CodColeccion = 'ICONTAB_NITXCONCEPTO' AND 
									                   CodConcepto = Co.CodConcepto) 
	                 THEN T.Nit ELSE L.CodEmpleado END) NitCuenta,
                    '000' Sucursal, 
                    L.CtaCredito NumCuenta, 
                    '0' CodProducto,
                    L.Fecha,  
                    Cc.CodAlterno CentroCosto,
                    CASE WHEN INFOADICIONAL_TPP.VALOR IS NOT NULL 
		                 THEN INFOADICIONAL_TPP.VALOR 
		                 ELSE '000' 
	                END SubCentroCosto,
                    Pl.Nomina DescripcionMovimiento,
                    CASE WHEN L.Valor < 0 THEN 'D' ELSE 'C' END NaturalezaCuenta,
                    CASE WHEN L.Valor < 0 THEN L.Valor * -1 ELSE L.Valor END ValorMovimiento,
                    CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETENORM') THEN CAST(LTC.VALOR AS FLOAT) 
		                 WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETEMIN') THEN CAST(LTE.VALOR AS FLOAT) 
		                 ELSE 0 
	                END AS BaseRetencion,
                    '0001' CodigoVendedor,
                    L.CODEMPLEADO
                From Liquidacion_TCL L
                INNER JOIN Concepto_TCL Co ON L.CodConcepto = Co.CodConcepto
                INNER JOIN CentroCosto_TPP Cc ON L.CodCentroCosto = Cc.CodCentroCosto
                INNER JOIN ProcesoLiquidacion_TCL Pl ON L.CodNomina = Pl.CodNomina
                LEFT JOIN Terceros_TCL T ON L.CodTercero = T.CodTercero
                LEFT JOIN INFOADICIONAL_TPP ON L.CODEMPLEADO = INFOADICIONAL_TPP.CODEMPLEADO AND 
							                   INFOADICIONAL_TPP.CODINFOADICIONALTIPO = 'SCC'
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + Motor.NombreParam("CodNomina") + @" AND 
			                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO') 
		                   GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + Motor.NombreParam("CodNomina") + @" AND 
			                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETMI') 
		                   GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
                Where 
                L.CtaCredito IS NOT NULL AND
                L.CodNomina = " + Motor.NombreParam("CodNomina") + @" AND
                (Co.TipoConcepto NOT IN ('F','N') OR 
                 (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + @" ) AND
                EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + @") AND
                L.CodEmpleado Between " + Motor.NombreParam("EmpleadoIni") + " And " + Motor.NombreParam("EmpleadoFin") + @" 
                
                UNION ALL

                SELECT 
                    'L' TipoComprobante,
                    '" + (!oPeticionReporte.ResultadoParametro(5).ToString().Equals("002") ? oPeticionReporte.ResultadoParametro(5).ToString().Replace("'", "''") : string.Empty) + @"' CodigoComprobante,
                    L.CodNomina,
                    L.CodEmpleado NitCuenta,
                    '000' Sucursal, 
                    (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" CC2.CODCUENTA 
                     FROM CUENTACONCEPTO_TCL CC2
                     INNER JOIN COLECCIONCONCEPTO_TCL CP2 ON CP2.CODCONCEPTO = CC2.CODCONCEPTO
                     WHERE CP2.CODCOLECCION = 'ICONTAB_NETOCODCOMPR' " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @") NumCuenta, 
                    '0' CodProducto,
                    L.FechaNomina Fecha,  
                    Cc.CodAlterno CentroCosto,
                    '000' SubCentroCosto,
                    Pl.Nomina DescripcionMovimiento,
                    'C' NaturalezaCuenta,
                    SUM(CASE WHEN CO.TIPOCONCEPTO = 'I' THEN L.VALOR
                             WHEN CO.TIPOCONCEPTO = 'D' THEN L.VALOR * -1
                             ELSE 0 END) ValorMovimiento,
                    0 AS BaseRetencion,
                    '0001' CodigoVendedor,
                    L.CODEMPLEADO
                From Liquidacion_TCL L
                INNER JOIN Concepto_TCL Co ON L.CodConcepto = Co.CodConcepto
                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND
                                                    VD.VINCULACIONDET = L.VINCULACIONDET 
                INNER JOIN CentroCosto_TPP Cc ON VD.CODCENTROCOSTO = Cc.CodCentroCosto
                INNER JOIN ProcesoLiquidacion_TCL Pl ON L.CodNomina = Pl.CodNomina
                LEFT JOIN Terceros_TCL T ON L.CodTercero = T.CodTercero
                Where 
                 " + sAgrupamientoSql + @" IN ('001','012') AND
                L.CodNomina = " + Motor.NombreParam("CodNomina") + @" AND
                (Co.TipoConcepto NOT IN ('F','N') OR 
                 (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + @" ) AND
                EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + @") AND
                L.CodEmpleado Between " + Motor.NombreParam("EmpleadoIni") + " And " + Motor.NombreParam("EmpleadoFin") + @" 
                GROUP BY
                    L.CodNomina,
                    L.CodEmpleado,
                    L.FechaNomina,  
                    Cc.CodAlterno,
                    Pl.Nomina
                ) siigo " + (oPeticionReporte.ResultadoParametro(5).ToString().Equals("000") ? " " : " WHERE siigo.CodigoComprobante = " + Motor.CrearParam(dcSel, "Agrupamiento")) + @"   
                GROUP BY
                SIIGO.TipoComprobante,
                SIIGO.CodigoComprobante,
                SIIGO.CodNomina,
                SIIGO.NitCuenta,
                SIIGO.Sucursal,
                SIIGO.NumCuenta,
                SIIGO.CodProducto,
                SIIGO.FechaNomina,
                SIIGO.CentroCosto,
                SIIGO.SubCentroCosto,
                SIIGO.DescripcionMovimiento,
                SIIGO.NaturalezaCuenta,
                SIIGO.BaseRetencion,
                SIIGO.CodigoVendedor,
                SIIGO.CODEMPLEADO
                ORDER BY SIIGO.NitCuenta, SIIGO.NaturalezaCuenta";

            // Values are bound by name; placeholders that occur more than once in the text are
            // created with CrearParam once and referred to with NombreParam elsewhere.
            Motor.ValorParam(dcSel, "CodNomina", oPeticionReporte.ResultadoParametro(0));
            Motor.ValorParam(dcSel, "Esquemas", oPeticionReporte.ResultadoParametro(1));
            Motor.ValorParam(dcSel, "Procedencias", oPeticionReporte.ResultadoParametro(2));
            Motor.ValorParam(dcSel, "EmpleadoIni", oPeticionReporte.ResultadoParametro(3));
            Motor.ValorParam(dcSel, "EmpleadoFin", oPeticionReporte.ResultadoParametro(4));
            Motor.ValorParam(dcSel, "Agrupamiento", oPeticionReporte.ResultadoParametro(5));

            // Allows up to 3600 seconds, one hour, for the query.
            dcSel.CommandTimeout = 3600;
        }

        #endregion
    }
}
