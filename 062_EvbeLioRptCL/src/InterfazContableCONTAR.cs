/*
 * Turns one payroll run into a semicolon-separated accounting interface file and stores it against
 * a report request. Inicializar keeps the request options, creates the request data access,
 * deserializes the XML parameters into a PeticionReporte and creates the report tools. Ejecutar
 * writes a header row and lets ObtenerInformacionInterfaz set the SQL text and parameter values
 * for the current database type. It then reads every row, cuts each column to its field width, and
 * passes each line to HerramientasReportes, which closes the file and inserts it. Progress and the
 * final Terminado or Error state are written through PeticionBD. Inicializar has to run before
 * Ejecutar, because the fields Ejecutar depends on are only assigned there.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using EVROLIN.HG;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Xml.Serialization;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Ejecuta la Generacion del Archivo Contar
    /// </summary>
    public class InterfazContableCONTAR : BaseBD, IArchivosPLanos
    {

        #region propiedades

        /// <summary>
        /// Runtime type name, set in the constructor. It names the output file when generation
        /// starts, and it is the last segment of the error source passed to EventoCatch.
        /// </summary>
        private string sNombreClase;
        private string sModulo;
        /// <summary>
        /// Runtime namespace. It is joined to sNombreClase as "Namespace.Class" to identify the
        /// source of recorded errors, and it also supplies sModulo.
        /// </summary>
        private string sEspacioNombres;

        /// <summary>
        /// String con la información a ser procesada, esta se ingresa en el 
        /// método de inicialización del proceso (Inicializar())
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Código de la petición de ejecución del reporte
        /// </summary>
        private long CodPeticion;

        /// <summary>
        /// Indica si se quieren o no reemplazar los caracteres especiales en el archivo
        /// </summary>
        private bool bCterEspeciales = false;

        /// <summary>
        /// Indica si se guarda o no el archivo como un archivo base (que no está asociado a la aplicación)
        /// </summary>
        private bool bArchivoBase = false;

        /// <summary>
        /// Acceso a datos de la petición de reporte
        /// </summary>
        private HG.BD.PeticionBD bdPeticion;

        /// <summary>
        /// Objeto que almacena los datos de la petición de reporte
        /// </summary>
        private HG.Comun.PeticionReporte oPeticionReporte;

        /// <summary>
        /// Created in Inicializar on the same Motor. Ejecutar uses it in a fixed order: start the
        /// file, write the header, write each row (optionally after character replacement), close
        /// the file, insert it. It is null until Inicializar runs.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Credit amount of the row being written, parsed from CREDITO at the top of each loop
        /// pass, with blank or DBNull giving 0. It is rewritten for every row, so nothing carries
        /// over between rows. A negative value here is written in the DEBIT column as a positive
        /// amount.
        /// </summary>
        decimal vCredito = 0;

        /// <summary>
        /// Debit amount of the row being written, parsed from DEBITO on each pass, with blank
        /// giving 0. A negative value here is written in the CREDIT column as a positive amount,
        /// mirroring vCredito.
        /// </summary>
        decimal vDebito = 0;

        #endregion propiedades

        #region Constructores

        /// <summary>
        /// Hands the database engine to BaseBD, where it becomes this.Motor for every query, then
        /// records the names used for file naming and error reporting. No request data is loaded
        /// here; that happens in Inicializar.
        /// </summary>
        public InterfazContableCONTAR(Motor MotorBD):base (MotorBD) 
        {
            // GetType() returns the runtime type, so a derived class would get its own name and
            // namespace here, and therefore a different file name and error source.
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // The module is the last two characters of the namespace. "EvbeLio.Rpt.CL"
            // gives "CL". It is passed to EventoCatch when recording errors.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);

        }

        #endregion Constructores

        #region Metodos

        /// <summary>
        /// Empieza el proceso para generar el archivo plano.
        /// </summary>
        public void Ejecutar(object o)
        {
            // Matches the one-object delegate signature (as used by WaitCallback or
            // ParameterizedThreadStart), so the run can be queued on another thread. The argument
            // is ignored and the work is the same as the parameterless overload.
            Ejecutar();
        }

        /// <summary>
        /// Empieza el proceso para generar el archivo plano.
        /// </summary>
        public void Ejecutar()
        {
  
            // Field separator. Every field is followed by it except the last one (PROYECTO), so
            // the header and each data row have 24 fields and 23 separators.
            string sPunto = ";";
            // One builder is reused. It holds the header first and is then cleared and refilled
            // for each data row, so only one line is held in memory at a time.
            System.Text.StringBuilder sLinea = new StringBuilder();

            // This connection serves only the main select in dcSel. ObtenerInformacionInterfaz
            // opens and closes its own connection for the configuration lookups before this one is
            // opened.
            using (var cnConsulta = this.Motor.CrearConnection())
            {

                // Header names appear in the same order as the data fields appended in the loop
                // below. Adding, removing or reordering a column means changing both places
                // together.
                sLinea.Append("TIPO" + sPunto);
                sLinea.Append("BATCH" + sPunto);
                sLinea.Append("ID_N" + sPunto);
                sLinea.Append("ACCT" + sPunto);
                sLinea.Append("E" + sPunto);
                sLinea.Append("S" + sPunto);
                sLinea.Append("CRUCE" + sPunto);
                sLinea.Append("INVC" + sPunto);
                sLinea.Append("FECHA" + sPunto);
                sLinea.Append("DUEDATE" + sPunto);
                // DEBIT and CREDIT hold whole-unit amounts. The loop decides which column a
                // negative value lands in.
                sLinea.Append("DEBIT" + sPunto);
                sLinea.Append("CREDIT" + sPunto);
                sLinea.Append("CUOTA" + sPunto);
                sLinea.Append("DPTO" + sPunto);
                sLinea.Append("CCOST" + sPunto);
                sLinea.Append("ACTIVIDAD" + sPunto);
                sLinea.Append("DESCRIPCION" + sPunto);
                sLinea.Append("DESTINO" + sPunto);
                sLinea.Append("BASE" + sPunto);
                sLinea.Append("IDVEND" + sPunto);
                sLinea.Append("PORCRET" + sPunto);
                sLinea.Append("ID_NCOMPLETA" + sPunto);
                sLinea.Append("CUENTA" + sPunto);
                // PROYECTO is the last column and is written without a trailing separator. Data
                // rows end the same way.
                sLinea.Append("PROYECTO");

                // The command is created on cnConsulta but is empty at this point.
                // ObtenerInformacionInterfaz fills its text and binds the five parameter values.
                using (var dcSel = this.Motor.CrearCommand(cnConsulta))
                {
                    try {

                        // This must come before Open and EjecutarReader, since it sets the SQL. It
                        // writes text only when the database type is Oracle or SqlServer; for any
                        // other type both branches are skipped and the command gets no text from
                        // this class.
                        ObtenerInformacionInterfaz(dcSel);

                        // Starts the output before any line is written. The class name is passed
                        // as the file name, the class name plus "XML" as the second argument, and
                        // bArchivoBase decides whether the file is stored as a base file.
                        prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                        EVROLIN.HG.Comun.UtilHG UtilObj = new HG.Comun.UtilHG();

                        // The connection is opened only after the query is prepared, so it stays
                        // closed during the configuration lookups made through the other
                        // connection.
                        cnConsulta.Open();
                        // Rows are streamed from the reader one at a time. Each one is formatted
                        // and written before the next is read.
                        IDataReader drd = Motor.EjecutarReader(dcSel);

                        // Running row count, used only for the progress messages.
                        int iCont = 0;

                        // Request parameters 5 and 6 are optional overrides. When present, they
                        // replace the per-row TIPO_DOC_CRUCE and NUM_DOC_CRUCE values in the CRUCE
                        // and INVC columns for every line. Parameters 0 to 4 are used by the query
                        // itself.
                        string sCodAsiento = oPeticionReporte.ResultadoParametro(5) != null ? oPeticionReporte.ResultadoParametro(5).ToString() : null;
                        string sDocumento = oPeticionReporte.ResultadoParametro(6) != null ? oPeticionReporte.ResultadoParametro(6).ToString() : null;

                        // The override document is cut to its first 8 characters, for example
                        // "ABCDEFGHIJ" becomes "ABCDEFGH". Because it is now at most 8 characters,
                        // the last-8 step in the INVC column passes it through whole.
                        if (sDocumento != null && sDocumento.Length > 8)
                        {
                            sDocumento = sDocumento.Substring(0,8);
                        }

                        // The header is written before any row is read, so a run that matches no
                        // rows still produces a file with only the header line.
                        prcHerramientas.EscribirLinea(sLinea,true,false,0);

                        while (drd.Read())
                        {
                            // Progress is reported on the first row and on every 500th row (1,
                            // 500, 1000, ...), which keeps status updates infrequent on large
                            // runs.
                            iCont++;
                            if (iCont == 1 || iCont % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Procesando registro: " + iCont.ToString());

                            // DBNull.ToString() is empty, so a null amount becomes 0. Any other
                            // text must parse with Decimal.Parse under the current culture; if it
                            // doesn't, the exception leaves the loop and the request ends in
                            // Error.
                            vDebito          = String.IsNullOrWhiteSpace(drd["DEBITO"].ToString())  ? 0 : Decimal.Parse(drd["DEBITO"].ToString());
                            vCredito         = String.IsNullOrWhiteSpace(drd["CREDITO"].ToString()) ? 0 : Decimal.Parse(drd["CREDITO"].ToString());

                            // Clears the header or previous row while keeping the builder's
                            // buffer.
                            sLinea.Clear();

                            // TIPO and CONSECUTIVO are cut with fixed lengths and no length check,
                            // so TIPO needs at least 2 characters and CONSECUTIVO at least 4. A
                            // shorter value throws and the run ends in Error. CONSECUTIVO is
                            // characters 3 to 12 of CODNOMINA, so "AB12345678" gives "12345678"
                            // and the BATCH field "1234".
                            sLinea.Append(drd["TIPO"].ToString().Substring(0,2) + sPunto);
                            sLinea.Append(drd["CONSECUTIVO"].ToString().Substring(0, 4) + sPunto);
                            // Columns from here on keep their first N characters, and shorter
                            // values are written as they are, without padding. NITCUENTA keeps 10;
                            // a null value gives an empty field.
                            sLinea.Append((drd["NITCUENTA"].ToString().Length > 10 ? drd["NITCUENTA"].ToString().Substring(0, 10) : drd["NITCUENTA"].ToString()) + sPunto);
                            // CUENTA_CONT keeps 8 characters. The query takes it from the debit or
                            // credit account depending on concept type and query part, or from
                            // configuration for NETO rows.
                            string cta   = drd["CUENTA_CONT"].ToString().Length > 8 ? drd["CUENTA_CONT"].ToString().Substring(0, 8) : drd["CUENTA_CONT"].ToString();
                            sLinea.Append(cta + sPunto);                           
                            // EMPRESA and SUCURSAL come from configuration lookups and keep 2
                            // characters each. They are the same for every row.
                            string Empr  = drd["EMPRESA"].ToString().Length > 2 ? drd["EMPRESA"].ToString().Substring(0, 2) : drd["EMPRESA"].ToString();
                            sLinea.Append(Empr + sPunto);
                            string Suc   = drd["SUCURSAL"].ToString().Length > 2 ? drd["SUCURSAL"].ToString().Substring(0, 2) : drd["SUCURSAL"].ToString();
                            sLinea.Append(Suc + sPunto);
                            // CRUCE uses the row's TIPO_DOC_CRUCE whole when no override code was
                            // given. Otherwise it uses the first 2 characters of the override,
                            // which therefore needs at least 2 characters.
                            sLinea.Append((String.IsNullOrWhiteSpace(sCodAsiento) ? drd["TIPO_DOC_CRUCE"].ToString() : sCodAsiento.Substring(0,2)) + sPunto);
                            // INVC takes the override document or NUM_DOC_CRUCE and keeps its last
                            // 8 characters. The start index is length minus 8, or 0 when the value
                            // is already 8 or shorter. Example: "0123456789" gives start 2 and
                            // length 8, producing "23456789".
                            sLinea.Append((String.IsNullOrWhiteSpace(sDocumento) ? drd["NUM_DOC_CRUCE"].ToString() : sDocumento).Substring((String.IsNullOrWhiteSpace(sDocumento) ? drd["NUM_DOC_CRUCE"].ToString() : sDocumento).Length > 8 ? (String.IsNullOrWhiteSpace(sDocumento) ? drd["NUM_DOC_CRUCE"].ToString() : sDocumento).Length - 8 : 0,
                                                                                           (String.IsNullOrWhiteSpace(sDocumento) ? drd["NUM_DOC_CRUCE"].ToString() : sDocumento).Length > 8 ? 8 : (String.IsNullOrWhiteSpace(sDocumento) ? drd["NUM_DOC_CRUCE"].ToString() : sDocumento).Length) + sPunto);

                            DateTime Fecha;
                            // FECHA comes from FECHA_CAUSA. If the value is empty or doesn't
                            // parse, the current date and time is used instead of failing, so the
                            // row is still written.
                            try { Fecha = DateTime.Parse(drd["FECHA_CAUSA"].ToString()); }
                            catch (Exception ex) { Fecha = DateTime.Now; }
                            // Dates are written as day, month, four-digit year with the time
                            // dropped.
                            sLinea.Append(Fecha.ToString("dd/MM/yyyy") + sPunto);

                            // DUEDATE uses the same fallback. Both date columns come from
                            // FECHANOMINA in the query, so they normally hold the same date.
                            try { Fecha = DateTime.Parse(drd["FECHA_DOCUMENTO"].ToString()); }
                            catch (Exception ex) { Fecha = DateTime.Now; }
                            sLinea.Append(Fecha.ToString("dd/MM/yyyy") + sPunto);

                            // DEBIT gets the absolute value of a negative credit when there is
                            // one. Otherwise it gets DEBITO, or 0 if DEBITO is blank or negative.
                            // Example: a NETO row with CREDITO -150.75 gives 150.75 here; DEBITO
                            // 99.9 with CREDITO 0 gives 99.9; DEBITO -20 gives 0 here and 20 in
                            // CREDIT.
                            Decimal vValorD = vCredito < 0 ? vCredito * -1 : (String.IsNullOrWhiteSpace(drd["DEBITO"].ToString()) || Decimal.Parse(drd["DEBITO"].ToString()) < 0) ? 0 : Decimal.Parse(drd["DEBITO"].ToString());
                            
                            // Truncation drops the fraction toward zero and a literal ".00" is
                            // appended, so 150.75 is written as "150.00". A value below 1, such as
                            // 0.40, truncates to 0 and is written as "0".
                            vValorD = Math.Truncate(vValorD);
                            if (vValorD != 0)
                            {
                                sLinea.Append(vValorD + ".00" + sPunto);
                            }
                            else
                                sLinea.Append("0" + sPunto);

                            // CREDIT mirrors DEBIT. A negative debit moves here as a positive
                            // amount; otherwise CREDITO is used, or 0 when blank or negative.
                            // Example: a NETO row with CREDITO 850000 and DEBITO 0 writes
                            // "850000.00" here and "0" in DEBIT.
                            Decimal vValorC = vDebito < 0 ? vDebito * -1 : (String.IsNullOrWhiteSpace(drd["CREDITO"].ToString()) || Decimal.Parse(drd["CREDITO"].ToString()) < 0) ? 0 : Decimal.Parse(drd["CREDITO"].ToString()); ;

                            vValorC = Math.Truncate(vValorC);
                            if (vValorC != 0)
                            {
                                sLinea.Append(vValorC + ".00" + sPunto);
                            }
                            else
                                sLinea.Append("0" + sPunto);

                            // CUOTA keeps 2 characters. It comes from a single configuration
                            // value, so it is identical on every row.
                            string cuota = drd["CUOTA"].ToString().Length > 2 ? drd["CUOTA"].ToString().Substring(0, 2) : drd["CUOTA"].ToString();
                            sLinea.Append(cuota + sPunto);
                            // DPTO is the dependency's alternate code from the current link record
                            // (TIPOREG = 2). It keeps 2 characters and is empty when the employee
                            // has no such record.
                            string dpto  = drd["DEPARTAMENTO"].ToString().Length > 2 ? drd["DEPARTAMENTO"].ToString().Substring(0, 2) : drd["DEPARTAMENTO"].ToString();
                            sLinea.Append(dpto + sPunto);
                            // CCOST is the cost center alternate code from the same link record,
                            // kept to 4 characters.
                            string cod   = drd["CENTRO_COSTO"].ToString().Length > 4 ? drd["CENTRO_COSTO"].ToString().Substring(0, 4) : drd["CENTRO_COSTO"].ToString();                            
                            sLinea.Append(cod + sPunto);
                            // ACTIVIDAD keeps 3 characters. The query returns a single space when
                            // the employee has no open ACTIV record, so the field is then " "
                            // rather than empty.
                            string Acti = drd["ACTIVIDAD"].ToString().Length > 3 ? drd["ACTIVIDAD"].ToString().Substring(0, 3) : drd["ACTIVIDAD"].ToString();                            
                            sLinea.Append(Acti + sPunto);
                            // DESCRIPCION is the concept name, or the literal "NETO" for net rows,
                            // kept to 40 characters.
                            string Desc  = drd["DESCRIPCION"].ToString().Length > 40 ? drd["DESCRIPCION"].ToString().Substring(0, 40) : drd["DESCRIPCION"].ToString();
                            sLinea.Append(Desc + sPunto);
                            // DESTINO is a configuration value kept to 2 characters and is the
                            // same on every row.
                            string Dest  = drd["DESTINO"].ToString().Length > 2 ? drd["DESTINO"].ToString().Substring(0, 2) : drd["DESTINO"].ToString();
                            sLinea.Append(Dest + sPunto);

                            // In the first two query parts, BASE is the employee's summed value
                            // for the configured pension withholding income concept when the row's
                            // concept is RETENCIONPORSALARIO. It is the sum for the minimum-base
                            // concept when the concept is RETENCIONPORSALARIOMINIMO, and 0
                            // otherwise. NETO rows carry the configured BASE integer.
                            Decimal BaseRet = Math.Truncate(Decimal.Parse(drd["BASE"].ToString()));

                            if (BaseRet > 0 )
                            {
                                // The base is cut to whole units; only a positive result is
                                // written, followed by a literal ".00" (1234.56 gives "1234.00").
                                // A base under one writes "0". BASE must parse as a decimal,
                                // otherwise the exception ends the run with ERROR status.
                                sLinea.Append(BaseRet + ".00" + sPunto);
                            }
                            else
                            {
                                sLinea.Append("0" + sPunto);
                            }

                            // IDVEND is a configuration value kept to 2 characters.
                            string Vend  = drd["IDVEND"].ToString().Length > 2 ? drd["IDVEND"].ToString().Substring(0, 2) : drd["IDVEND"].ToString();
                            sLinea.Append(Vend + sPunto);

                            // PORCENTA is the row value when the concept is the configured
                            // PORCENTAJEDERETENCION, 0 for other concepts, and the configured
                            // PORCENTAJE integer on NETO rows. It must parse as a decimal,
                            // otherwise the run ends in Error.
                            Decimal PorcRet = Decimal.Parse(drd["PORCENTA"].ToString());

                            if (PorcRet > 0)
                            {
                                // The "#,#.##" pattern writes at most two decimals and drops
                                // trailing zeros. Every comma is then turned into a dot, so under
                                // a culture with a comma decimal mark, 3.5 is written "3.5"
                                // instead of "3,5".
                                sLinea.Append(String.Format("{0:#,#.##}",PorcRet).Replace(',','.') +sPunto);
                            }
                            else
                            {
                                // A zero or negative percentage writes an empty field, only the
                                // separator, rather than "0" as the amount columns do.
                                sLinea.Append(sPunto + String.Empty);
                            }
                            // ID_NCOMPLETA uses the same expression as NITCUENTA in the query but
                            // keeps up to 20 characters instead of 10.
                            string Id = drd["ID_NCOMPLETA"].ToString().Length > 20 ? drd["ID_NCOMPLETA"].ToString().Substring(0, 20) : drd["ID_NCOMPLETA"].ToString();
                            sLinea.Append(Id + sPunto);
                            // CUENTA column: the NIIF account, which the query sets to the same
                            // account as CUENTA_CONT except on NETO rows (configured CTANIIF). It
                            // keeps 8 characters.
                            string ctaniif = drd["CUENTA_NIIF"].ToString().Length > 8 ? drd["CUENTA_NIIF"].ToString().Substring(0, 8) : drd["CUENTA_NIIF"].ToString();
                            sLinea.Append(ctaniif + sPunto);

                            //Proyecto

                            string proyecto = drd["PROYECTO"].ToString().Length > 10 ? drd["PROYECTO"].ToString().Substring(0, 10) : drd["PROYECTO"].ToString();
                            // PROYECTO is the employee's open PROYE additional-info value, kept to
                            // 10 characters and written without a separator because it is the last
                            // field.
                            sLinea.Append(proyecto);

                            // Replacement runs on the finished line, just before writing, so
                            // cutting to field widths happens on the original characters. The
                            // returned builder replaces sLinea, and that builder is the one the
                            // next row clears.
                            if (bCterEspeciales)
                                sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                            // Uses the same arguments as the header line, so header and data lines
                            // are written the same way.
                            prcHerramientas.EscribirLinea(sLinea,true,false,0);
                        }
                        // After the last row the request passes through two more Proceso messages
                        // before Terminado: the file is closed first, then inserted.
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                        // Closes the generated file. This has to happen before
                        // InsertarArchivoPlano, which stores the finished file.
                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Inserta Archivo");

                        // Stores the file for this request with extension "txt". bArchivoBase
                        // decides whether it is kept as a base file.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion,"txt", null);

                        // Terminado is reached only when every step above succeeded. Any exception
                        // skips it and one of the handlers below sets Error instead.
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");

                    }
                    catch (ApplicationException ex)
                    {
                        // Both handlers do the same thing: EventoCatch records the exception under
                        // sModulo with source "Namespace.Class", and its result becomes the
                        // message of the Error state. Because of this, a failure during one row
                        // stops the whole file; rows are not skipped one by one.
                        this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    catch (Exception ex)
                    {
                        this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    finally
                    {
                        // Runs on success and on failure, so the connection is closed even when an
                        // exception ended the loop. The using block then disposes it.
                        if (cnConsulta.State == ConnectionState.Open)
                            cnConsulta.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Permite inicializar el objeto para generar el archivo plano
        /// </summary>
        /// <param name="ParamXML">String con los parámetros para la clase en formato XML</param>
        /// <param name="pCodPeticion">(Long) Código de la petición de reporte</param>
        /// <param name="CterEspeciales">(Bool) Indica si se guardan los caracteres especiales o no</param>
        /// <param name="ArchivoBase">(Bool) Indica si se guarda el archivo como archivo base o no</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {

            // Keeps the caller's options for Ejecutar. sParamXML keeps the raw text; the parsed
            // form is oPeticionReporte.
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            // The request data access is created here, not in the constructor, so Ejecutar can
            // only report progress or errors after this call. The first state, "Iniciando...", is
            // written right away.
            bdPeticion = new HG.BD.PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
           
            //Se recuperan los datos de la petición

            oPeticionReporte = (HG.Comun.PeticionReporte)HG.Comun.Xml.Deserializar(typeof(HG.Comun.PeticionReporte), ParamXML);


            // Created after the parameters are read, on the same Motor. The XML deserialized just
            // above provides ResultadoParametro 0 to 6: 0 to 4 feed the query parameters and 5 and
            // 6 are the optional CRUCE and INVC overrides.
            prcHerramientas = new HerramientasReportes(this.Motor);

        }

        /// <summary>
        /// Obtiene la información de cada una de las cuentas por las que se genera el archivo de la interfaz contable
        /// </summary>
        /// <param name="dcSel">Comando donde se ejecuta la consulta</param>
        private void ObtenerInformacionInterfaz(IDbCommand dcSel)
        {
            // Configuration values spliced as text into the SQL. Cta_Credito goes inside NOT IN
            // (...) unchanged, so its stored CODSALIDA must already be a valid SQL list. The other
            // two are built into quoted lists below. If a lookup finds no row, the variable stays
            // "" and the query gets an empty list at that spot.
            string Cta_Credito = "";
            string Co_Prestamo = "";
            string Co_Liquidacion = "";

            // A separate connection from the one in Ejecutar. It is opened and closed around each
            // of the three lookups in turn, and the same command object is reused with new text
            // each time.
            using (var cnConsulta = Motor.CrearConnection())
            {
                using (var dcCuenta = Motor.CrearCommand(cnConsulta))
                {

                    // Any exception in the three lookups is caught and ignored. Lookups that
                    // already succeeded keep their values, the rest stay "", and the query is
                    // still built.
                    try
                    {
                        cnConsulta.Open();
                        // If several configuration rows match, the loop overwrites the value on
                        // each row, so the last one read wins.
                        dcCuenta.CommandText = "SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTACREDITO'";
                        IDataReader drdCuenta = Motor.EjecutarReader(dcCuenta);

                        while (drdCuenta.Read())
                        {
                            Cta_Credito = drdCuenta["CODSALIDA"].ToString();
                        }
                        cnConsulta.Close();

                        cnConsulta.Open();
                        // TIPOCONCEPTO holds the concept types that the first two query parts
                        // exclude through Co.TipoConcepto NOT IN (...), except for the net and
                        // pension-withholding exceptions written in the query.
                        dcCuenta.CommandText = "SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'TIPOCONCEPTO'";
                        drdCuenta = Motor.EjecutarReader(dcCuenta);

                        while (drdCuenta.Read())
                        {
                            Co_Prestamo = drdCuenta["CODSALIDA"].ToString();
                            // Each comma-separated item is quoted as it is, with no trimming.
                            // "P,A" becomes "'P','A'" and "P, A" becomes "'P',' A'".
                            string[] conceptos = Co_Prestamo.Split(',');
                            Co_Prestamo = "";

                            foreach (string con in conceptos)
                            {
                                Co_Prestamo = Co_Prestamo + "'" + con + "',";
                            }

                            // Removes the trailing comma left by the loop: "'P','A'," becomes
                            // "'P','A'". An empty CODSALIDA still yields "''", since Split returns
                            // one empty item.
                            Co_Prestamo = Co_Prestamo.Substring(0, Co_Prestamo.Length - 1);
                        }
                        cnConsulta.Close();

                        cnConsulta.Open();
                        // TIPOCONCEPTOLIQUIDACION lists the concept types whose rows feed the
                        // per-employee NETO rows in the third query part, through TIPOCONCEPTO IN
                        // (...).
                        dcCuenta.CommandText = "SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'TIPOCONCEPTOLIQUIDACION'";
                        drdCuenta = Motor.EjecutarReader(dcCuenta);

                        while (drdCuenta.Read())
                        {
                            // Same quoting as for Co_Prestamo: split on commas, quote each item
                            // untrimmed, drop the last comma.
                            Co_Liquidacion = drdCuenta["CODSALIDA"].ToString();
                            string[] conceptos = Co_Liquidacion.Split(',');
                            Co_Liquidacion = "";

                            foreach (string con in conceptos)
                            {
                                Co_Liquidacion = Co_Liquidacion + "'" + con + "',";
                            }

                            Co_Liquidacion = Co_Liquidacion.Substring(0, Co_Liquidacion.Length - 1);
                        }
                        cnConsulta.Close();

                    }
                    catch (Exception ex) 
                    { 
                    }
                }
            }

            // The Oracle text uses NVL and SUBSTR; the SqlServer text below has the same logic
            // with COALESCE and SUBSTRING. It is three SELECTs joined by UNION ALL. The first
            // gives debit-side lines (CTADEBITO not null), the second credit-side lines
            // (CTACREDITO not null), and the third one NETO row per employee group. All three are
            // limited to the run, the schema group, the origin group and the employee range.
            if (Motor.Certificado.TipoBD == HG.BD.EnumTipoBD.Oracle)
            {
                // Column aliases here are the names Ejecutar reads, so renaming one breaks its
                // drd["..."] lookup. TIPO maps origins 1, 2, 4 and 6 through CONTAR_TIPOPROCEDENC
                // with 'LQ' as the fallback, and every other origin gives 'LQ'. NITCUENTA is the
                // employee code for type 'P', or for type 'I' posted to a debit account other than
                // the configured CTADEBITO; otherwise it is the third party's NIT.
                dcSel.CommandText = @"SELECT
                    CASE WHEN L.CODPROCEDENCIA = 1 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 6 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 2 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 4 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     ELSE 'LQ'
	                    END AS TIPO,
	                    SUBSTR(L.CODNOMINA,3,10) AS CONSECUTIVO,
                      CASE WHEN L.TIPOCONCEPTO='P' OR (L.TIPOCONCEPTO='I' AND L.CTADEBITO <> (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTADEBITO')) THEN L.CODEMPLEADO
                           WHEN L.TIPOCONCEPTO='A' OR (L.TIPOCONCEPTO='D' AND L.CTACREDITO not in (" + Cta_Credito + @")) THEN T.NIT 
                      ELSE T.NIT END AS NITCUENTA,
	                    CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.CTADEBITO ELSE L.CTACREDITO END AS CUENTA_CONT,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'EMPRESA') AS EMPRESA,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'SUCURSAL') AS SUCURSAL,
	                    CASE WHEN L.CODPROCEDENCIA = 1 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 6 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 2 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 4 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     ELSE 'LQ'
	                    END AS TIPO_DOC_CRUCE,
	                    SUBSTR(L.CODNOMINA,3,10) AS NUM_DOC_CRUCE,
	                    L.FECHANOMINA AS FECHA_CAUSA,
	                    L.FECHANOMINA AS FECHA_DOCUMENTO,
	                    L.TIPOCONCEPTO,
	                    L.CODCONCEPTO,
	                    CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END AS DEBITO,
	                    CASE WHEN L.TIPOCONCEPTO <> 'I' THEN L.VALOR ELSE 0 END AS CREDITO,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CUOTA') AS CUOTA,
	                    TEO.CODALTERNO AS DEPARTAMENTO,
	                    VINCULACIONACTUAL.CODALTERNO AS CENTRO_COSTO,
	                    CASE WHEN ACT.VALOR IS NULL THEN ' ' ELSE ACT.VALOR END AS ACTIVIDAD,
	                     CO.CONCEPTO AS DESCRIPCION,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'DESTINO') AS DESTINO,
	                    CASE WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'RETENCIONPORSALARIO') THEN CAST(LTC.VALOR AS FLOAT) 
			                    WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'RETENCIONPORSALARIOMINIMO') THEN CAST(LTE.VALOR AS FLOAT) 
			                    ELSE 0
	                    END AS BASE,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'VENDEDOR') AS IDVEND,
	                    CASE WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'PORCENTAJEDERETENCION')
			                    THEN L.VALOR ELSE 0 
	                    END AS PORCENTA,
	                    CASE WHEN L.TIPOCONCEPTO='P' OR (L.TIPOCONCEPTO='I' AND L.CTADEBITO <> (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTADEBITO')) THEN L.CODEMPLEADO
                           WHEN L.TIPOCONCEPTO='A' OR (L.TIPOCONCEPTO='D' AND L.CTACREDITO not in (" + Cta_Credito + @")) THEN T.NIT 
                      ELSE T.NIT END AS ID_NCOMPLETA,
	                    CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.CTADEBITO ELSE L.CTACREDITO END AS CUENTA_NIIF,
	                    INFO.VALOR AS PROYECTO,
                      VIP.EMPLEADO,
                      T.TERCERO
	                    FROM LIQUIDACION_TCL L
		                    INNER JOIN CONCEPTO_TCL CO ON L.CODCONCEPTO = CO.CODCONCEPTO
		                    INNER JOIN CENTROCOSTO_TPP CC ON L.CODCENTROCOSTO = CC.CODCENTROCOSTO
		                    INNER JOIN PROCESOLIQUIDACION_TCL PL ON L.CODNOMINA = PL.CODNOMINA
		                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
		                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
			                    FROM LIQUIDACION_TCL 
			                    WHERE CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND 
					                    CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESODERETENCIONPENSION')
			                    GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
		                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
			                    FROM LIQUIDACION_TCL 
			                    WHERE CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND 
					                    CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESOBASERETENCIONMINIMA') 
			                    GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO
		                    LEFT JOIN ( SELECT VINCULACIONDET_TPP.NUMVINCULACION, VINCULACIONDET_TPP.VINCULACIONDET, VINCULACIONDET_TPP.CODEMPLEADO, CENTROCOSTO_TPP.CODALTERNO, VINCULACIONDET_TPP.CODDEPENDENCIA
					                    FROM VINCULACIONDET_TPP
					                    INNER JOIN CENTROCOSTO_TPP ON VINCULACIONDET_TPP.CODCENTROCOSTO = CENTROCOSTO_TPP.CODCENTROCOSTO
					                    WHERE TIPOREG = 2) VINCULACIONACTUAL ON VINCULACIONACTUAL.CODEMPLEADO = L.CODEMPLEADO AND
										                                    VINCULACIONACTUAL.NUMVINCULACION = L.NUMVINCULACION
                    LEFT JOIN DEPENDENCIA_TEO TEO ON TEO.CODDEPENDENCIA = VINCULACIONACTUAL.CODDEPENDENCIA
                    LEFT JOIN INFOADICIONAL_TPP INFO ON INFO.CODEMPLEADO = L.CODEMPLEADO AND INFO.CODINFOADICIONALTIPO ='PROYE' AND INFO.FECHAFIN IS NULL
                    INNER JOIN EMPLEADO_VIPP VIP ON VIP.CODEMPLEADO = L.CODEMPLEADO
                    LEFT JOIN INFOADICIONAL_TPP ACT ON ACT.CODEMPLEADO = L.CODEMPLEADO AND ACT.CODINFOADICIONALTIPO ='ACTIV' AND ACT.FECHAFIN IS NULL
	                    WHERE	L.CTADEBITO IS NOT NULL AND
			                    L.CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND
			                    (Co.TipoConcepto NOT IN (" + Co_Prestamo + @") OR 
			                    (Co.TipoConcepto = 'F' AND  
			                    L.CodConcepto = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'NETODELIQUIDACION')) OR 
			                    (L.CodConcepto = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESODERETENCIONPENSION'))) AND
			                    EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + @") AND
			                    EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dcSel, "Procedencias") + @") AND
                                L.CodEmpleado BETWEEN " + Motor.CrearParam(dcSel, "EmpleadoIni") + @" AND " + Motor.CrearParam(dcSel, "EmpleadoFin") + @"
                    UNION ALL

	                    SELECT  CASE WHEN L.CODPROCEDENCIA = 1 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    WHEN L.CODPROCEDENCIA = 6 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    WHEN L.CODPROCEDENCIA = 2 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    WHEN L.CODPROCEDENCIA = 4 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    ELSE 'LQ' END AS TIPO,
			                    SUBSTR(L.CODNOMINA,3,10) AS CONSECUTIVO,
                      CASE WHEN L.TIPOCONCEPTO='P' OR (L.TIPOCONCEPTO='I' AND L.CTADEBITO <> (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTADEBITO')) THEN L.CODEMPLEADO
                           WHEN L.TIPOCONCEPTO='A' OR (L.TIPOCONCEPTO='D' AND L.CTACREDITO not in (" + Cta_Credito + @")) THEN T.NIT 
                      ELSE T.NIT END AS NITCUENTA,
			                    CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.CTACREDITO ELSE L.CTADEBITO END AS CUENTA_CONT,
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'EMPRESA') AS EMPRESA,
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'SUCURSAL') AS SUCURSAL,
			                    CASE WHEN L.CODPROCEDENCIA = 1 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
                                WHEN L.CODPROCEDENCIA = 6 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
                                WHEN L.CODPROCEDENCIA = 2 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
                                WHEN L.CODPROCEDENCIA = 4 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    ELSE 'LQ' END AS TIPO_DOC_CRUCE,
			                    SUBSTR(L.CODNOMINA,3,10) AS NUM_DOC_CRUCE,
			                    L.FECHANOMINA AS FECHA_CAUSA,
			                    L.FECHANOMINA AS FECHA_DOCUMENTO,
			                    L.TIPOCONCEPTO,
			                    L.CODCONCEPTO,
			                    CASE WHEN L.TIPOCONCEPTO <> 'D' THEN L.VALOR ELSE 0 END DEBITO,  
			                    CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.VALOR ELSE 0 END AS CREDITO, 
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CUOTA') AS CUOTA,
			                    TEO.CODALTERNO AS DEPARTAMENTO,
			                    VINCULACIONACTUAL.CODALTERNO AS CENTRO_COSTO,
                          CASE WHEN ACT.VALOR IS NULL THEN ' ' ELSE ACT.VALOR END AS ACTIVIDAD,
			                     CO.CONCEPTO AS DESCRIPCION,
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'DESTINO') AS DESTINO,
			                    CASE WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'RETENCIONPORSALARIO') THEN CAST(LTC.VALOR AS FLOAT) 
					                    WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'RETENCIONPORSALARIOMINIMO') THEN CAST(LTE.VALOR AS FLOAT) 
					                    ELSE 0
			                    END AS BASE,
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'VENDEDOR') AS IDVEND,
			                    CASE WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'PORCENTAJEDERETENCION') 
					                    THEN L.VALOR ELSE 0 
			                    END AS PORCENTA,
			                     CASE WHEN L.TIPOCONCEPTO='P' OR (L.TIPOCONCEPTO='I' AND L.CTADEBITO <> (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTADEBITO')) THEN L.CODEMPLEADO
                           WHEN L.TIPOCONCEPTO='A' OR (L.TIPOCONCEPTO='D' AND L.CTACREDITO not in (" + Cta_Credito + @")) THEN T.NIT 
                      ELSE T.NIT END AS ID_NCOMPLETA,
			                    CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.CTACREDITO ELSE L.CTADEBITO END AS CUENTA_NIIF,
                          INFO.VALOR AS PROYECTO,
                          VIP.EMPLEADO,
                          T.TERCERO
	                    FROM LIQUIDACION_TCL L
		                    INNER JOIN CONCEPTO_TCL CO ON L.CODCONCEPTO = CO.CODCONCEPTO
		                    INNER JOIN CENTROCOSTO_TPP CC ON L.CODCENTROCOSTO = CC.CODCENTROCOSTO
		                    INNER JOIN PROCESOLIQUIDACION_TCL PL ON L.CODNOMINA = PL.CODNOMINA
		                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
		                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
			                    FROM LIQUIDACION_TCL 
			                    WHERE CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND 
					                    CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESODERETENCIONPENSION') 
			                    GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
		                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
			                    FROM LIQUIDACION_TCL 
			                    WHERE CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND 
					                    CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESOBASERETENCIONMINIMA') 
			                    GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
		                    LEFT JOIN ( SELECT VINCULACIONDET_TPP.NUMVINCULACION, VINCULACIONDET_TPP.VINCULACIONDET, VINCULACIONDET_TPP.CODEMPLEADO, CENTROCOSTO_TPP.CODALTERNO, VINCULACIONDET_TPP.CODDEPENDENCIA
					                    FROM VINCULACIONDET_TPP
					                    INNER JOIN CENTROCOSTO_TPP ON VINCULACIONDET_TPP.CODCENTROCOSTO = CENTROCOSTO_TPP.CODCENTROCOSTO
					                    WHERE TIPOREG = 2) VINCULACIONACTUAL ON VINCULACIONACTUAL.CODEMPLEADO = L.CODEMPLEADO AND
										                                    VINCULACIONACTUAL.NUMVINCULACION = L.NUMVINCULACION
                    LEFT JOIN DEPENDENCIA_TEO TEO ON TEO.CODDEPENDENCIA = VINCULACIONACTUAL.CODDEPENDENCIA
                    LEFT JOIN INFOADICIONAL_TPP INFO ON INFO.CODEMPLEADO = L.CODEMPLEADO AND INFO.CODINFOADICIONALTIPO ='PROYE' AND INFO.FECHAFIN IS NULL
                    INNER JOIN EMPLEADO_VIPP VIP ON VIP.CODEMPLEADO = L.CODEMPLEADO               
                    LEFT JOIN INFOADICIONAL_TPP ACT ON ACT.CODEMPLEADO = L.CODEMPLEADO AND ACT.CODINFOADICIONALTIPO ='ACTIV' AND ACT.FECHAFIN IS NULL
	                    WHERE 
		                    L.CTACREDITO IS NOT NULL AND
		                    L.CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND
		                    (Co.TipoConcepto NOT IN (" + Co_Prestamo + @") OR 
			                    (Co.TipoConcepto = 'F' AND  
			                    L.CodConcepto = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'NETODELIQUIDACION')) OR 
			                    (L.CodConcepto = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESODERETENCIONPENSION'))) AND
		                    EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + @") AND
		                    EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(dcSel, "Procedencias") + @") AND
                            L.CodEmpleado BETWEEN " + Motor.CrearParam(dcSel, "EmpleadoIni") + @" AND " + Motor.CrearParam(dcSel, "EmpleadoFin") + @"
  
                    UNION ALL
	                    SELECT  CASE WHEN LIQUIDACION_TCL.CODPROCEDENCIA = 1 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(LIQUIDACION_TCL.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                      WHEN LIQUIDACION_TCL.CODPROCEDENCIA = 6 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(LIQUIDACION_TCL.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                      WHEN LIQUIDACION_TCL.CODPROCEDENCIA = 2 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(LIQUIDACION_TCL.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                      WHEN LIQUIDACION_TCL.CODPROCEDENCIA = 4 THEN nvl((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(LIQUIDACION_TCL.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                      ELSE 'LQ' END AS TIPO,
			                      SUBSTR(LIQUIDACION_TCL.CODNOMINA,3,10) AS CONSECUTIVO,              
                            LIQUIDACION_TCL.CODEMPLEADO AS NITCUENTA,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CUENTA_CONT') AS CUENTA_CONT,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'EMPRESA') AS EMPRESA,
	                              (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'SUCURSAL') AS SUCURSAL,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'TIPO_DOC_CRUCE') AS TIPO_DOC_CRUCE,
			                      SUBSTR(LIQUIDACION_TCL.CODNOMINA,3,10) AS NUM_DOC_CRUCE,
			                      LIQUIDACION_TCL.FECHANOMINA AS FECHA_CAUSA, 
			                      LIQUIDACION_TCL.FECHANOMINA AS FECHA_DOCUMENTO,
			                      'I' TipoConcepto,
			                      'NETO' CODCONCEPTO,
			                      0 AS DEBITO,
			                      SUM(CASE WHEN LIQUIDACION_TCL.TIPOCONCEPTO = 'I' THEN LIQUIDACION_TCL.VALOR ELSE 0 END) - SUM(CASE WHEN LIQUIDACION_TCL.TIPOCONCEPTO = 'D' THEN LIQUIDACION_TCL.VALOR ELSE 0 END) AS CREDITO,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CUOTA') AS CUOTA,
                            TEO.CODALTERNO AS DEPARTAMENTO,
			                      VINCULACIONACTUAL.CODALTERNO AS CENTRO_COSTO,
			                      CASE WHEN ACT.VALOR IS NULL THEN ' ' ELSE ACT.VALOR END AS ACTIVIDAD,
			                      'NETO' AS DESCRIPCION,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'DESTINO') AS DESTINO,
			                      (SELECT CAST(CODSALIDA AS INT) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'BASE') AS BASE,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'VENDEDOR') AS IDVEND,			  
                                  (SELECT CAST(CODSALIDA AS INT) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'PORCENTAJE') AS PORCENTA,
			                      LIQUIDACION_TCL.CODEMPLEADO AS ID_NCOMPLETA,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTANIIF') AS CUENTA_NIIF,
                            INFO.VALOR AS PROYECTO,
                            VIP.EMPLEADO,
                            '' as tercero
	                      FROM LIQUIDACION_TCL
	                      INNER JOIN CONCEPTO_TCL ON CONCEPTO_TCL.CODCONCEPTO = LIQUIDACION_TCL.CODCONCEPTO
	                      INNER JOIN PROCESOLIQUIDACION_TCL ON LIQUIDACION_TCL.CODNOMINA = PROCESOLIQUIDACION_TCL.CODNOMINA
	                      INNER JOIN VINCULACIONDET_TPP ON LIQUIDACION_TCL.NUMVINCULACION = VINCULACIONDET_TPP.NUMVINCULACION AND
							                               LIQUIDACION_TCL.VINCULACIONDET = VINCULACIONDET_TPP.VINCULACIONDET
	                      INNER JOIN GRUPOPROCEDENCIADET_TCL ON LIQUIDACION_TCL.CODPROCEDENCIA = GRUPOPROCEDENCIADET_TCL.CODPROCEDENCIA
	                      INNER JOIN ESQUEMAGRUPODET_TCL ON LIQUIDACION_TCL.CODESQUEMA = ESQUEMAGRUPODET_TCL.CODESQUEMA
	                      LEFT JOIN ( SELECT VINCULACIONDET_TPP.NUMVINCULACION, VINCULACIONDET_TPP.VINCULACIONDET, VINCULACIONDET_TPP.CODEMPLEADO, CENTROCOSTO_TPP.CODALTERNO, VINCULACIONDET_TPP.CODDEPENDENCIA
				                    FROM VINCULACIONDET_TPP
				                    INNER JOIN CENTROCOSTO_TPP ON VINCULACIONDET_TPP.CODCENTROCOSTO = CENTROCOSTO_TPP.CODCENTROCOSTO
				                    WHERE TIPOREG = 2) VINCULACIONACTUAL ON VINCULACIONACTUAL.CODEMPLEADO = LIQUIDACION_TCL.CODEMPLEADO AND
											                                VINCULACIONACTUAL.NUMVINCULACION = LIQUIDACION_TCL.NUMVINCULACION
                        LEFT JOIN DEPENDENCIA_TEO TEO ON TEO.CODDEPENDENCIA = VINCULACIONACTUAL.CODDEPENDENCIA
                        LEFT JOIN INFOADICIONAL_TPP INFO ON INFO.CODEMPLEADO = LIQUIDACION_TCL.CODEMPLEADO AND INFO.CODINFOADICIONALTIPO ='PROYE' AND INFO.FECHAFIN IS NULL
                        INNER JOIN EMPLEADO_VIPP VIP ON VIP.CODEMPLEADO = LIQUIDACION_TCL.CODEMPLEADO               
                        LEFT JOIN INFOADICIONAL_TPP ACT ON ACT.CODEMPLEADO = LIQUIDACION_TCL.CODEMPLEADO AND ACT.CODINFOADICIONALTIPO ='ACTIV' AND ACT.FECHAFIN IS NULL
	                      WHERE GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcSel, "Procedencias") + @" AND  
			                    ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = " + Motor.CrearParam(dcSel, "Esquemas") + @" AND
			                    LIQUIDACION_TCL.TIPOCONCEPTO IN (" + Co_Liquidacion + @") AND
			                    LIQUIDACION_TCL.CODNOMINA = " + Motor.CrearParam(dcSel, "CodNomina") + @" AND
                                LIQUIDACION_TCL.CodEmpleado BETWEEN " + Motor.CrearParam(dcSel, "EmpleadoIni") + @" AND " + Motor.CrearParam(dcSel, "EmpleadoFin") + @"
	                      GROUP BY  LIQUIDACION_TCL.CODPROCEDENCIA,
				                    LIQUIDACION_TCL.CODNOMINA,
				                    LIQUIDACION_TCL.CODEMPLEADO,
				                    VINCULACIONACTUAL.CODALTERNO,
                            TEO.CODALTERNO,
				                    LIQUIDACION_TCL.CODNOMINA,
				                    LIQUIDACION_TCL.FECHANOMINA,
				                    PROCESOLIQUIDACION_TCL.NOMINA,
                            VIP.EMPLEADO,
                            INFO.VALOR,
                            ACT.VALOR";


                // Values are bound after the text is set. Request parameters 0 to 4 map in order
                // to run, schema group, origin group, first employee and last employee. Every
                // placeholder with the same name in the three parts gets the same value.
                Motor.ValorParam(dcSel, "CodNomina", oPeticionReporte.ResultadoParametro(0));
                Motor.ValorParam(dcSel, "Esquemas", oPeticionReporte.ResultadoParametro(1));
                Motor.ValorParam(dcSel, "Procedencias", oPeticionReporte.ResultadoParametro(2));
                Motor.ValorParam(dcSel, "EmpleadoIni", oPeticionReporte.ResultadoParametro(3));
                Motor.ValorParam(dcSel, "EmpleadoFin", oPeticionReporte.ResultadoParametro(4));

            }

            // A separate check rather than an else, but TipoBD has one value, so at most one
            // branch sets the text. Here each placeholder is created once into a variable and
            // reused wherever that parameter appears, while the Oracle branch calls CrearParam at
            // each use.
            if (Motor.Certificado.TipoBD == HG.BD.EnumTipoBD.SqlServer)
            {
                // Each placeholder is created once here and referenced many times in the text
                // below.
                var codNomina = Motor.CrearParam(dcSel, "CodNomina");
                var codEsquema = Motor.CrearParam(dcSel, "Esquemas");
                var codProcedencia = Motor.CrearParam(dcSel, "Procedencias");
                var codEmpleadoIni = Motor.CrearParam(dcSel, "EmpleadoIni");
                var codEmpleadoFin = Motor.CrearParam(dcSel, "EmpleadoFin");


                // Same three parts, columns and filters as the Oracle text. In the second part,
                // type 'D' lines post their value as CREDITO on the credit account and all other
                // types post it as DEBITO on the debit account. In the third part, CREDITO is the
                // sum of 'I' values minus the sum of 'D' values, so 1000000 of income and 150000
                // of deductions give 850000.
                dcSel.CommandText = @"SELECT
                    CASE WHEN L.CODPROCEDENCIA = 1 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 6 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 2 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 4 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     ELSE 'LQ'
	                    END AS TIPO,
	                    SUBSTRING(L.CODNOMINA,3,10) AS CONSECUTIVO,
                       CASE WHEN L.TIPOCONCEPTO='P' OR (L.TIPOCONCEPTO='I' AND L.CTADEBITO <> (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTADEBITO')) THEN L.CODEMPLEADO
                           WHEN L.TIPOCONCEPTO='A' OR (L.TIPOCONCEPTO='D' AND L.CTACREDITO not in (" + Cta_Credito + @")) THEN T.NIT 
                       ELSE T.NIT END AS NITCUENTA,
	                    CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.CTADEBITO ELSE L.CTACREDITO END AS CUENTA_CONT,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'EMPRESA') AS EMPRESA,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'SUCURSAL') AS SUCURSAL,
	                    CASE WHEN L.CODPROCEDENCIA = 1 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 6 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 2 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     WHEN L.CODPROCEDENCIA = 4 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
		                     ELSE 'LQ'
	                    END AS TIPO_DOC_CRUCE,
	                    SUBSTRING(L.CODNOMINA,3,10) AS NUM_DOC_CRUCE,
	                    L.FECHANOMINA AS FECHA_CAUSA,
	                    L.FECHANOMINA AS FECHA_DOCUMENTO,
	                    L.TIPOCONCEPTO,
	                    L.CODCONCEPTO,
	                    CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END AS DEBITO,
	                    CASE WHEN L.TIPOCONCEPTO <> 'I' THEN L.VALOR ELSE 0 END AS CREDITO,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CUOTA') AS CUOTA,
	                    TEO.CODALTERNO AS DEPARTAMENTO,
	                    VINCULACIONACTUAL.CODALTERNO AS CENTRO_COSTO,
	                    CASE WHEN ACT.VALOR IS NULL THEN ' ' ELSE ACT.VALOR END AS ACTIVIDAD,
	                    CO.CONCEPTO AS DESCRIPCION,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'DESTINO') AS DESTINO,
	                    CASE WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'RETENCIONPORSALARIO') THEN CAST(LTC.VALOR AS FLOAT) 
			                    WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'RETENCIONPORSALARIOMINIMO') THEN CAST(LTE.VALOR AS FLOAT) 
			                    ELSE 0
	                    END AS BASE,
	                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'VENDEDOR') AS IDVEND,
	                    CASE WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'PORCENTAJEDERETENCION')
			                    THEN L.VALOR ELSE 0 
	                    END AS PORCENTA,
	                     CASE WHEN L.TIPOCONCEPTO='P' OR (L.TIPOCONCEPTO='I' AND L.CTADEBITO <> (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTADEBITO')) THEN L.CODEMPLEADO
                           WHEN L.TIPOCONCEPTO='A' OR (L.TIPOCONCEPTO='D' AND L.CTACREDITO not in (" + Cta_Credito + @")) THEN T.NIT 
                      ELSE T.NIT END AS ID_NCOMPLETA,
	                    CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.CTADEBITO ELSE L.CTACREDITO END AS CUENTA_NIIF,
	                    INFO.VALOR AS PROYECTO,
                      VIP.EMPLEADO,
                      T.TERCERO
	                    FROM LIQUIDACION_TCL L
		                    INNER JOIN CONCEPTO_TCL CO ON L.CODCONCEPTO = CO.CODCONCEPTO
		                    INNER JOIN CENTROCOSTO_TPP CC ON L.CODCENTROCOSTO = CC.CODCENTROCOSTO
		                    INNER JOIN PROCESOLIQUIDACION_TCL PL ON L.CODNOMINA = PL.CODNOMINA
		                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
		                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
			                    FROM LIQUIDACION_TCL 
			                    WHERE CODNOMINA = " + codNomina + @" AND 
					                    CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESODERETENCIONPENSION')
			                    GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
		                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
			                    FROM LIQUIDACION_TCL 
			                    WHERE CODNOMINA = " + codNomina + @" AND 
					                    CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESOBASERETENCIONMINIMA') 
			                    GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO
		                    LEFT JOIN ( SELECT VINCULACIONDET_TPP.NUMVINCULACION, VINCULACIONDET_TPP.VINCULACIONDET, VINCULACIONDET_TPP.CODEMPLEADO, CENTROCOSTO_TPP.CODALTERNO, VINCULACIONDET_TPP.CODDEPENDENCIA
					                    FROM VINCULACIONDET_TPP
					                    INNER JOIN CENTROCOSTO_TPP ON VINCULACIONDET_TPP.CODCENTROCOSTO = CENTROCOSTO_TPP.CODCENTROCOSTO
					                    WHERE TIPOREG = 2) VINCULACIONACTUAL ON VINCULACIONACTUAL.CODEMPLEADO = L.CODEMPLEADO AND
										                                    VINCULACIONACTUAL.NUMVINCULACION = L.NUMVINCULACION
                    LEFT JOIN DEPENDENCIA_TEO TEO ON TEO.CODDEPENDENCIA = VINCULACIONACTUAL.CODDEPENDENCIA
                    LEFT JOIN INFOADICIONAL_TPP INFO ON INFO.CODEMPLEADO = L.CODEMPLEADO AND INFO.CODINFOADICIONALTIPO ='PROYE' AND INFO.FECHAFIN IS NULL
                    INNER JOIN EMPLEADO_VIPP VIP ON VIP.CODEMPLEADO = L.CODEMPLEADO
                    LEFT JOIN INFOADICIONAL_TPP ACT ON ACT.CODEMPLEADO = L.CODEMPLEADO AND ACT.CODINFOADICIONALTIPO ='ACTIV' AND ACT.FECHAFIN IS NULL
	                    WHERE	L.CTADEBITO IS NOT NULL AND
			                    L.CODNOMINA = " + codNomina + @" AND
			                    (Co.TipoConcepto NOT IN (" + Co_Prestamo + @") OR 
			                    (Co.TipoConcepto = 'F' AND  
			                    L.CodConcepto = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'NETODELIQUIDACION')) OR 
			                    (L.CodConcepto = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESODERETENCIONPENSION'))) AND
			                    EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + codEsquema + @") AND
			                    EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + codProcedencia + @") AND
                                L.CodEmpleado BETWEEN " + codEmpleadoIni + @" AND " + codEmpleadoFin + @"
                    UNION ALL

	                    SELECT  CASE WHEN L.CODPROCEDENCIA = 1 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    WHEN L.CODPROCEDENCIA = 6 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    WHEN L.CODPROCEDENCIA = 2 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    WHEN L.CODPROCEDENCIA = 4 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    ELSE 'LQ' END AS TIPO,
			                    SUBSTRING(L.CODNOMINA,3,10) AS CONSECUTIVO,
                      CASE WHEN L.TIPOCONCEPTO='P' OR (L.TIPOCONCEPTO='I' AND L.CTADEBITO <> (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTADEBITO')) THEN L.CODEMPLEADO
                           WHEN L.TIPOCONCEPTO='A' OR (L.TIPOCONCEPTO='D' AND L.CTACREDITO not in (" + Cta_Credito + @")) THEN T.NIT 
                      ELSE T.NIT END AS NITCUENTA,
			                    CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.CTACREDITO ELSE L.CTADEBITO END AS CUENTA_CONT,
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'EMPRESA') AS EMPRESA,
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'SUCURSAL') AS SUCURSAL,
			                    CASE WHEN L.CODPROCEDENCIA = 1 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
                                WHEN L.CODPROCEDENCIA = 6 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
                                WHEN L.CODPROCEDENCIA = 2 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
                                WHEN L.CODPROCEDENCIA = 4 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(L.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                    ELSE 'LQ' END AS TIPO_DOC_CRUCE,
			                    SUBSTRING(L.CODNOMINA,3,10) AS NUM_DOC_CRUCE,
			                    L.FECHANOMINA AS FECHA_CAUSA,
			                    L.FECHANOMINA AS FECHA_DOCUMENTO,
			                    L.TIPOCONCEPTO,
			                    L.CODCONCEPTO,
			                    CASE WHEN L.TIPOCONCEPTO <> 'D' THEN L.VALOR ELSE 0 END DEBITO,  
			                    CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.VALOR ELSE 0 END AS CREDITO, 
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CUOTA') AS CUOTA,
			                    TEO.CODALTERNO AS DEPARTAMENTO,
			                    VINCULACIONACTUAL.CODALTERNO AS CENTRO_COSTO,
                          CASE WHEN ACT.VALOR IS NULL THEN ' ' ELSE ACT.VALOR END AS ACTIVIDAD,
			                     CO.CONCEPTO AS DESCRIPCION,
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'DESTINO') AS DESTINO,
			                    CASE WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'RETENCIONPORSALARIO') THEN CAST(LTC.VALOR AS FLOAT) 
					                    WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'RETENCIONPORSALARIOMINIMO') THEN CAST(LTE.VALOR AS FLOAT) 
					                    ELSE 0
			                    END AS BASE,
			                    (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'VENDEDOR') AS IDVEND,
			                    CASE WHEN L.CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'PORCENTAJEDERETENCION') 
					                    THEN L.VALOR ELSE 0 
			                    END AS PORCENTA,
			                CASE WHEN L.TIPOCONCEPTO='P' OR (L.TIPOCONCEPTO='I' AND L.CTADEBITO <> (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTADEBITO')) THEN L.CODEMPLEADO
                               WHEN L.TIPOCONCEPTO='A' OR (L.TIPOCONCEPTO='D' AND L.CTACREDITO not in (" + Cta_Credito + @")) THEN T.NIT 
                            ELSE T.NIT END AS ID_NCOMPLETA,
			                    CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.CTACREDITO ELSE L.CTADEBITO END AS CUENTA_NIIF,
                          INFO.VALOR AS PROYECTO,
                          VIP.EMPLEADO,
                          T.TERCERO
	                    FROM LIQUIDACION_TCL L
		                    INNER JOIN CONCEPTO_TCL CO ON L.CODCONCEPTO = CO.CODCONCEPTO
		                    INNER JOIN CENTROCOSTO_TPP CC ON L.CODCENTROCOSTO = CC.CODCENTROCOSTO
		                    INNER JOIN PROCESOLIQUIDACION_TCL PL ON L.CODNOMINA = PL.CODNOMINA
		                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
		                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
			                    FROM LIQUIDACION_TCL 
			                    WHERE CODNOMINA = " + codNomina + @" AND 
					                    CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESODERETENCIONPENSION') 
			                    GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
		                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
			                    FROM LIQUIDACION_TCL 
			                    WHERE CODNOMINA = " + codNomina + @" AND 
					                    CODCONCEPTO = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESOBASERETENCIONMINIMA') 
			                    GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
		                    LEFT JOIN ( SELECT VINCULACIONDET_TPP.NUMVINCULACION, VINCULACIONDET_TPP.VINCULACIONDET, VINCULACIONDET_TPP.CODEMPLEADO, CENTROCOSTO_TPP.CODALTERNO, VINCULACIONDET_TPP.CODDEPENDENCIA
					                    FROM VINCULACIONDET_TPP
					                    INNER JOIN CENTROCOSTO_TPP ON VINCULACIONDET_TPP.CODCENTROCOSTO = CENTROCOSTO_TPP.CODCENTROCOSTO
					                    WHERE TIPOREG = 2) VINCULACIONACTUAL ON VINCULACIONACTUAL.CODEMPLEADO = L.CODEMPLEADO AND
										                                    VINCULACIONACTUAL.NUMVINCULACION = L.NUMVINCULACION
                        LEFT JOIN DEPENDENCIA_TEO TEO ON TEO.CODDEPENDENCIA = VINCULACIONACTUAL.CODDEPENDENCIA
                        LEFT JOIN INFOADICIONAL_TPP INFO ON INFO.CODEMPLEADO = L.CODEMPLEADO AND INFO.CODINFOADICIONALTIPO ='PROYE' AND INFO.FECHAFIN IS NULL
                        INNER JOIN EMPLEADO_VIPP VIP ON VIP.CODEMPLEADO = L.CODEMPLEADO               
                        LEFT JOIN INFOADICIONAL_TPP ACT ON ACT.CODEMPLEADO = L.CODEMPLEADO AND ACT.CODINFOADICIONALTIPO ='ACTIV' AND ACT.FECHAFIN IS NULL
	                    WHERE 
		                    L.CTACREDITO IS NOT NULL AND
		                    L.CODNOMINA = " + codNomina + @" AND
		                    (Co.TipoConcepto NOT IN (" + Co_Prestamo + @") OR 
			                    (Co.TipoConcepto = 'F' AND  
			                    L.CodConcepto = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'NETODELIQUIDACION')) OR 
			                    (L.CodConcepto = (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'INGRESODERETENCIONPENSION'))) AND
		                    EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + codEsquema + @") AND
		                    EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + codProcedencia + @") AND
                            L.CodEmpleado BETWEEN " + codEmpleadoIni + @" AND " + codEmpleadoFin + @"
  
                    UNION ALL
	                    SELECT  CASE WHEN LIQUIDACION_TCL.CODPROCEDENCIA = 1 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(LIQUIDACION_TCL.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                      WHEN LIQUIDACION_TCL.CODPROCEDENCIA = 6 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(LIQUIDACION_TCL.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                      WHEN LIQUIDACION_TCL.CODPROCEDENCIA = 2 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(LIQUIDACION_TCL.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                      WHEN LIQUIDACION_TCL.CODPROCEDENCIA = 4 THEN COALESCE((select codsalida from ALIASNUMERODET_TH where codaliasnumero = 'CONTAR_TIPOPROCEDENC' and codentrada = CAST(LIQUIDACION_TCL.CODPROCEDENCIA AS VARCHAR(1)) ),'LQ')
			                      ELSE 'LQ' END AS TIPO,
			                      SUBSTRING(LIQUIDACION_TCL.CODNOMINA,3,10) AS CONSECUTIVO,              
                            LIQUIDACION_TCL.CODEMPLEADO AS NITCUENTA,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CUENTA_CONT') AS CUENTA_CONT,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'EMPRESA') AS EMPRESA,
	                              (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'SUCURSAL') AS SUCURSAL,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'TIPO_DOC_CRUCE') AS TIPO_DOC_CRUCE,
			                      SUBSTRING(LIQUIDACION_TCL.CODNOMINA,3,10) AS NUM_DOC_CRUCE,
			                      LIQUIDACION_TCL.FECHANOMINA AS FECHA_CAUSA, 
			                      LIQUIDACION_TCL.FECHANOMINA AS FECHA_DOCUMENTO,
			                      'I' TipoConcepto,
			                      'NETO' CODCONCEPTO,
			                      0 AS DEBITO,
			                      SUM(CASE WHEN LIQUIDACION_TCL.TIPOCONCEPTO = 'I' THEN LIQUIDACION_TCL.VALOR ELSE 0 END) - SUM(CASE WHEN LIQUIDACION_TCL.TIPOCONCEPTO = 'D' THEN LIQUIDACION_TCL.VALOR ELSE 0 END) AS CREDITO,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CUOTA') AS CUOTA,
                            TEO.CODALTERNO AS DEPARTAMENTO,
			                      VINCULACIONACTUAL.CODALTERNO AS CENTRO_COSTO,
			                      CASE WHEN ACT.VALOR IS NULL THEN ' ' ELSE ACT.VALOR END AS ACTIVIDAD,
			                      'NETO' AS DESCRIPCION,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'DESTINO') AS DESTINO,
			                      (SELECT CAST(CODSALIDA AS INT) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'BASE') AS BASE,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'VENDEDOR') AS IDVEND,			  
                                  (SELECT CAST(CODSALIDA AS INT) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'PORCENTAJE') AS PORCENTA,
			                      LIQUIDACION_TCL.CODEMPLEADO AS ID_NCOMPLETA,
			                      (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CONTAR_PARAMETROSGEN' AND CODENTRADA = 'CTANIIF') AS CUENTA_NIIF,
                            INFO.VALOR AS PROYECTO,
                            VIP.EMPLEADO,
                            '' as tercero
	                      FROM LIQUIDACION_TCL
	                      INNER JOIN CONCEPTO_TCL ON CONCEPTO_TCL.CODCONCEPTO = LIQUIDACION_TCL.CODCONCEPTO
	                      INNER JOIN PROCESOLIQUIDACION_TCL ON LIQUIDACION_TCL.CODNOMINA = PROCESOLIQUIDACION_TCL.CODNOMINA
	                      INNER JOIN VINCULACIONDET_TPP ON LIQUIDACION_TCL.NUMVINCULACION = VINCULACIONDET_TPP.NUMVINCULACION AND
							                               LIQUIDACION_TCL.VINCULACIONDET = VINCULACIONDET_TPP.VINCULACIONDET
	                      INNER JOIN GRUPOPROCEDENCIADET_TCL ON LIQUIDACION_TCL.CODPROCEDENCIA = GRUPOPROCEDENCIADET_TCL.CODPROCEDENCIA
	                      INNER JOIN ESQUEMAGRUPODET_TCL ON LIQUIDACION_TCL.CODESQUEMA = ESQUEMAGRUPODET_TCL.CODESQUEMA
	                      LEFT JOIN ( SELECT VINCULACIONDET_TPP.NUMVINCULACION, VINCULACIONDET_TPP.VINCULACIONDET, VINCULACIONDET_TPP.CODEMPLEADO, CENTROCOSTO_TPP.CODALTERNO, VINCULACIONDET_TPP.CODDEPENDENCIA
				                    FROM VINCULACIONDET_TPP
				                    INNER JOIN CENTROCOSTO_TPP ON VINCULACIONDET_TPP.CODCENTROCOSTO = CENTROCOSTO_TPP.CODCENTROCOSTO
				                    WHERE TIPOREG = 2) VINCULACIONACTUAL ON VINCULACIONACTUAL.CODEMPLEADO = LIQUIDACION_TCL.CODEMPLEADO AND
											                                VINCULACIONACTUAL.NUMVINCULACION = LIQUIDACION_TCL.NUMVINCULACION
                        LEFT JOIN DEPENDENCIA_TEO TEO ON TEO.CODDEPENDENCIA = VINCULACIONACTUAL.CODDEPENDENCIA
                        LEFT JOIN INFOADICIONAL_TPP INFO ON INFO.CODEMPLEADO = LIQUIDACION_TCL.CODEMPLEADO AND INFO.CODINFOADICIONALTIPO ='PROYE' AND INFO.FECHAFIN IS NULL
                        INNER JOIN EMPLEADO_VIPP VIP ON VIP.CODEMPLEADO = LIQUIDACION_TCL.CODEMPLEADO               
                        LEFT JOIN INFOADICIONAL_TPP ACT ON ACT.CODEMPLEADO = LIQUIDACION_TCL.CODEMPLEADO AND ACT.CODINFOADICIONALTIPO ='ACTIV' AND ACT.FECHAFIN IS NULL
	                      WHERE GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = " + codProcedencia + @" AND  
			                    ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = " + codEsquema + @" AND
			                    LIQUIDACION_TCL.TIPOCONCEPTO IN (" + Co_Liquidacion + @") AND
			                    LIQUIDACION_TCL.CODNOMINA = " + codNomina + @" AND
                                LIQUIDACION_TCL.CodEmpleado BETWEEN " + codEmpleadoIni + @" AND " + codEmpleadoFin + @"
	                      GROUP BY  LIQUIDACION_TCL.CODPROCEDENCIA,
				                    LIQUIDACION_TCL.CODNOMINA,
				                    LIQUIDACION_TCL.CODEMPLEADO,
				                    VINCULACIONACTUAL.CODALTERNO,
                            TEO.CODALTERNO,
				                    LIQUIDACION_TCL.CODNOMINA,
				                    LIQUIDACION_TCL.FECHANOMINA,
				                    PROCESOLIQUIDACION_TCL.NOMINA,
                            VIP.EMPLEADO,
                            INFO.VALOR,
                            ACT.VALOR";

                // Binding is identical to the Oracle branch: request parameters 0 to 4 go to run,
                // schema group, origin group, first employee and last employee.
                Motor.ValorParam(dcSel, "CodNomina", oPeticionReporte.ResultadoParametro(0));
                Motor.ValorParam(dcSel, "Esquemas", oPeticionReporte.ResultadoParametro(1));
                Motor.ValorParam(dcSel, "Procedencias", oPeticionReporte.ResultadoParametro(2));
                Motor.ValorParam(dcSel, "EmpleadoIni", oPeticionReporte.ResultadoParametro(3));
                Motor.ValorParam(dcSel, "EmpleadoFin", oPeticionReporte.ResultadoParametro(4));
            }

        }




        #endregion Metodos
    }


}
