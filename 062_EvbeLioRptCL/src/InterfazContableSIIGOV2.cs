/*
 * Builds fixed-width accounting interface text files from payroll settlement rows, and splits the
 * output into parts that each stay below a line limit taken from the request. Inicializar must run
 * first: it deserializes the request parameters, creates the status and file helpers and marks the
 * request as in process. Ejecutar then opens one connection shared by all queries, reads the
 * distinct employees in the requested range and the total expected line count, and uses their
 * ratio to size employee batches. For each batch it runs the grouped movement query, formats every
 * row into the shared sbLinea buffer through Escribir, writes and registers the file part, and
 * drops those employees from the pending list. Oversized batches are shrunk and retried, and the
 * request ends as finished, or as cancelled with the captured error.
 */
using System;
using System.Text;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Data;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;
using System.Linq;
using Newtonsoft.Json;
using System.Globalization;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Derives from BaseBD, whose Motor supplies connections, commands, parameters, configuration
    /// values and scalar queries, and implements IArchivosPLanos. The fields below carry the state
    /// of one run, so Ejecutar depends on the values Inicializar leaves in them.
    /// </summary>
    public class InterfazContableSIIGOV2 : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// Runtime type name. It is the base of both file names given to
        /// inicializarGeneracionArchivo (the second with "XML" appended) and part of the error
        /// source label.
        /// </summary>
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Separates the two parts of a cost center's CodAlterno in Escribir; it is read from
        /// configuration 6132 at the start of Ejecutar.
        /// </summary>
        private char cDelimitador;
        /// <summary>
        /// Scratch array that every Escribir call overwrites; it carries nothing from one row to
        /// the next.
        /// </summary>
        private string[] sCentroCosto = null;
        /// <summary>
        /// Raw request XML as received; the methods read the parsed copy in oPeticionReporte
        /// instead.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Request key used for every status change, the file registration and the request update.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, Escribir passes the buffer to ReemplazarCaracteresEspeciales after each line.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Forwarded unchanged to inicializarGeneracionArchivo and InsertarArchivoPlanoTipoArchivo.
        /// </summary>
        private bool bArchivoBase;

        #region Varibles Ejecución
        /// <summary>
        /// Created in Inicializar. Ejecutar reports progress, the final state and the part name
        /// through it, so Ejecutar needs Inicializar to have run.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request parameters read by position: 0 payroll code, 1 scheme group, 2 Procedencias
        /// group, 3 and 4 the first and last employee code, 5 the grouping code compared with
        /// CodigoComprobante ('000' disables that filter; '012' also enables the net branch and the
        /// stored counter), 6 the maximum lines per file part.
        /// </summary>
        private PeticionReporte oPeticionReporte = null;
        /// <summary>
        /// Creates, writes, closes and registers each file part, and performs the special-character
        /// replacement.
        /// </summary>
        private HerramientasReportes prcHerramientas = null;
        /// <summary>
        /// Batch command; the using block in Ejecutar recreates and disposes it on each loop pass.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Batch reader, consumed by DataTable.Load into dtInterfaz.
        /// </summary>
        private IDataReader drDatos;
        /// <summary>
        /// Created and owned by Ejecutar. ObtenerCedulas, CantidadLineas and every batch command
        /// run on it while it is open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Collects the lines of the current file part. Escribir appends to it, and Ejecutar writes
        /// it out and clears it after each part.
        /// </summary>
        private StringBuilder sbLinea = new StringBuilder();
        #endregion

        /// <summary>
        /// Only derives naming values from the runtime type; no request data exists until
        /// Inicializar runs.
        /// </summary>
        public InterfazContableSIIGOV2(Motor MotorBD) : base(MotorBD)
        {
            this.sNombreClase = this.GetType().Name;
            this.sEspacioNombres = this.GetType().Namespace;
            // The last two characters of the namespace, passed to UtilHGPrc.EventoCatch as the
            // module; for this class, in EvbeLio.Rpt.CL, that is "CL".
            this.sModulo = this.sEspacioNombres.Substring(this.sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// Encargado de recibir la interfaz del proceso engranaje Tareas que es el encargado de lanza los procesos
        /// </summary>
        public void Ejecutar(object o)
        {
            // The argument is ignored; this overload runs the same work as Ejecutar().
            this.Ejecutar();
        }

        /// <summary>
        /// Ejecutar de la interface
        /// </summary>
        public void Ejecutar()
        {
            // Created before the outer try so that the outer finally can dispose it whatever fails
            // later; it is opened only inside the inner try.
            this.cnBD = this.Motor.CrearConnection();
            try
            {
                int secuencia = 0; // secuencia de registro 
                // Parsed before the inner try, so a missing or non-numeric parameter 6 throws out
                // of Ejecutar without the request being marked cancelled; only the outer finally
                // runs.
                int tamMaxRegistros = int.Parse(this.oPeticionReporte.ResultadoParametro(6).ToString()); // tamaño maximo ne lineas por archivo
                // Employees per batch. It is recomputed after each written part and reduced by
                // about a tenth whenever a batch reaches the limit.
                int cantEmpleados = 0; // cantidad de cedulas que se procesan por ciclo
                // Set once; every recomputation of the batch size uses this original total, even
                // though dtCedulas shrinks.
                int cantEmpTotal = 0; // Registros totales a procesar
                // Number of parts written so far; it numbers the part in status messages, in the
                // registered file and in the request name.
                int cantRegistrosProc = 0; // cantidad de registros procesados - control de archivos
                decimal cantlineas;
                cantlineas = 0;

                // Reused by every batch. Load adds rows, so the table is cleared both after a
                // written part and after an oversized attempt.
                DataTable dtInterfaz = new DataTable();

                try
                {
                    // Convert.ToChar needs the configured value to be exactly one character;
                    // anything else throws, and the catch blocks cancel the request.
                    cDelimitador = System.Convert.ToChar(this.Motor.LeerConfiguracion(6132, "-"));

                    this.cnBD.Open();
                    // Distinct employee codes in the requested range; this table drives the loop
                    // and shrinks as parts are written.
                    DataTable dtCedulas = this.ObtenerCedulas();
                    cantEmpTotal = dtCedulas.Rows.Count;
                    // When the count is zero, the batching block is skipped, no file is produced,
                    // and the request still ends as finished.
                    cantlineas = this.CantidadLineas();

                    if (cantlineas > 0)
                    {
                        // Sizes batches on the assumption that lines spread evenly over employees.
                        // Example: 200 employees, 10,000 expected lines and a 2,000-line limit
                        // give 200 × 2,000 / 10,000 = 40 employees per batch. The product is
                        // computed in int before the decimal division, the result is rounded half
                        // away from zero, and the ToString and int.Parse round trip turns the
                        // double into an int. A result of 0, as with 10 employees, 10,000 lines
                        // and a 400-line limit (0.4 rounds to 0), leaves Take with nothing, and
                        // CopyToDataTable then throws, cancelling the request.
                        cantEmpleados = int.Parse(Math.Round((Convert.ToDouble((decimal)(cantEmpTotal * tamMaxRegistros) / cantlineas)), MidpointRounding.AwayFromZero).ToString());

                        // Ends only when dtCedulas is empty. Each pass either removes the written
                        // employees or shrinks the batch, and a batch size of zero ends the loop
                        // through an exception.
                        while (dtCedulas.Rows.Count > 0)
                        {
                            // A fresh command per pass, because ObtenerInformacionInterfaz
                            // rebuilds the text and creates the parameters on the command it
                            // receives.
                            using (this.dcSel = this.Motor.CrearCommand(this.cnBD))
                            {
                                if (dtCedulas.Rows.Count > 0)
                                {
                                    // Always takes from the front. Written employees are deleted
                                    // below, so the next pass starts at the first pending one, and
                                    // a retry after an oversized batch starts with the same
                                    // employees.
                                    DataTable dt2 = dtCedulas.AsEnumerable().Take(cantEmpleados).CopyToDataTable();
                                    // The comma-separated code list is inlined into the IN clauses
                                    // of all three query branches.
                                    this.ObtenerInformacionInterfaz(this.dcSel, this.PrepararCedulas(dt2));
                                    this.drDatos = this.Motor.EjecutarReader(this.dcSel);
                                    // The table is empty at this point because both branches of
                                    // the size check clear it.
                                    dtInterfaz.Load(this.drDatos);


                                    // Strict comparison, so a batch with exactly the limit counts
                                    // as too large. With a 2,000-line limit, 1,999 lines are
                                    // written, while 2,000 are retried with fewer employees.
                                    if (dtInterfaz.Rows.Count < tamMaxRegistros)
                                    {
                                        // Lines are numbered from 1 within each part; Escribir
                                        // writes the number as field 4.
                                        for (int i = 0; i < dtInterfaz.Rows.Count; i++)
                                        {
                                            secuencia += 1;
                                            this.Escribir(dtInterfaz.Rows[i], secuencia);
                                        }

                                        // Incremented before the file is created, so the first
                                        // part is numbered 1.
                                        cantRegistrosProc += 1;
                                        // The order matters: the file is initialized, the whole
                                        // buffer is written in one call, the file is closed, and
                                        // only then is it registered as part n of type "txt" with
                                        // the label "BASE" plus n.
                                        this.prcHerramientas.inicializarGeneracionArchivo(this.sNombreClase, this.sNombreClase + "XML", bArchivoBase);
                                        this.prcHerramientas.EscribirLinea(this.sbLinea, false, false, 0);
                                        // Clearing both buffers keeps the lines of this part out
                                        // of the next one.
                                        sbLinea.Clear();
                                        dtInterfaz.Clear();
                                        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo " + cantRegistrosProc.ToString());

                                        this.prcHerramientas.TerminarGeneracionArchivo();

                                        this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando archivo parte " + cantRegistrosProc.ToString());
                                        this.prcHerramientas.InsertarArchivoPlanoTipoArchivo(bArchivoBase, this.CodPeticion, "txt", cantRegistrosProc.ToString(), "BASE" + cantRegistrosProc.ToString());
                                        // The request receives "Siigo_" plus the part number, for
                                        // example "Siigo_3" for the third part.
                                        this.bdPeticion.ActualizarPeticion(this.CodPeticion, "Siigo_" + cantRegistrosProc.ToString() + "");
                                        // Reset so that the next part numbers its lines from 1
                                        // again.
                                        secuencia = 0;

                                        // When the payroll is in process and grouping is '012',
                                        // the stored counter row is advanced by one after
                                        // each file.
                                        if (NominaEnProceso() && this.oPeticionReporte.ResultadoParametro(5).ToString() == "012") this.ActualizarConsecutivo(ObtenerConsecutivo() + 1);

                                        // Removes the employees just written from dtCedulas. Rows
                                        // loaded by DataTable.Load start as Unchanged, so Delete
                                        // only marks a row and leaves it in Rows, which keeps the
                                        // indexes of the inner scan valid. AcceptChanges then
                                        // removes the marked row before the next batch employee is
                                        // searched, and since the scan has moved past it, a
                                        // deleted row is never read. The scan is quadratic: a
                                        // 40-employee batch against 200 pending rows makes 8,000
                                        // comparisons.
                                        for (int i = 0; i < dt2.Rows.Count; i++)
                                        {
                                            for (int j = 0; j < dtCedulas.Rows.Count; j++)
                                            {
                                                DataRow dr = dtCedulas.Rows[j];

                                                if (dr["CODEMPLEADO"].ToString().Equals(dt2.Rows[i]["CODEMPLEADO"].ToString()))
                                                {
                                                    dr.Delete();
                                                }

                                            }
                                            dtCedulas.AcceptChanges();
                                        }

                                        // Restores the size from the original formula, so a
                                        // reduction made for one oversized batch does not carry
                                        // into the next batch.
                                        cantEmpleados = int.Parse(Math.Round((Convert.ToDouble((decimal)(cantEmpTotal * tamMaxRegistros) / cantlineas)), MidpointRounding.AwayFromZero).ToString());
                                    }
                                    else
                                    {
                                        // The batch reached the limit, so it shrinks by a tenth
                                        // using integer division, and by at least one employee.
                                        // Example: 40 gives 400 / 100 = 4, so 36; 7 gives 70 / 100
                                        // = 0, raised to 1, so 6. Rounding an int leaves it
                                        // unchanged. When one employee alone reaches the limit,
                                        // the size falls to 0, the next Take returns nothing and
                                        // CopyToDataTable throws, so the request ends as
                                        // cancelled; nothing here removes parts already
                                        // registered.
                                        int diez = 0;
                                        diez = cantEmpleados * 10 / 100;
                                        if (diez < 1) diez = 1;
                                        cantEmpleados -= int.Parse(Math.Round(Convert.ToDouble(diez), MidpointRounding.AwayFromZero).ToString());
                                        // The oversized result is discarded and dtCedulas is left
                                        // as is, so the same leading employees are retried.
                                        dtInterfaz.Clear();
                                    }
                                }
                            }
                        }
                    }

                    // Reached both after the last employee is written and when the line count was
                    // zero.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (ApplicationException ex)
                {
                    // Both handlers do the same thing: they mark the request cancelled with the
                    // text UtilHGPrc.EventoCatch returns for the module code and the full class
                    // name.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, UtilHGPrc.EventoCatch(this.Motor, ex, sModulo, this.sEspacioNombres + "." + this.sNombreClase));
                }
                catch (Exception ex)
                {
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, UtilHGPrc.EventoCatch(this.Motor, ex, sModulo, this.sEspacioNombres + "." + this.sNombreClase));
                }
                finally
                {
                    // Closes only when open, since the failure may have occurred before Open was
                    // reached.
                    if (this.cnBD.State == ConnectionState.Open)
                        this.cnBD.Close();
                }
            }
            finally
            {
                // Runs even when the parameter 6 parse or a catch handler throws.
                if (this.cnBD != null) this.cnBD.Dispose();
            }
        }

        /// <summary>
        /// Joins the CODEMPLEADO values of a batch with commas for the IN lists of the batch query;
        /// the codes go without quotes straight into the SQL text.
        /// </summary>
        private StringBuilder PrepararCedulas(DataTable Datos)
        {
            StringBuilder Cedulas = new StringBuilder();
            for (int i = 0; i < Datos.Rows.Count; i++)
                Cedulas.Append("," + Datos.Rows[i]["CODEMPLEADO"].ToString());

            // Drops the leading comma: codes 101 and 205 build ",101,205", which becomes
            // "101,205". An empty table gives length 0 and ToString(1, -1) throws; Ejecutar never
            // passes one, because CopyToDataTable throws first on an empty batch.
            Cedulas = new StringBuilder(Cedulas.ToString(1, Cedulas.Length - 1));

            return Cedulas;
        }

        /// <summary>
        /// Appends one fixed-width record for a movement row to sbLinea. Separador is empty, so
        /// fields are joined with no delimiter and only their widths locate them; the trailing
        /// numbers mark the field order. Most fields follow one pattern: text longer than the width
        /// keeps its leading characters, and shorter text goes through LPad or RPad to the width.
        /// Secuencia is the line's position in the current part.
        /// </summary>
        private void Escribir(DataRow Fila, int Secuencia)
        {
            string Separador = "";
            long SecuenciaXML = 0;
            EVROLIN.HG.Comun.UtilHG objUtilHG = new EVROLIN.HG.Comun.UtilHG();

            #region Consecutivo
            // With the payroll in process and grouping '012', each line reads the stored counter,
            // which Ejecutar advances only after a part is written. Otherwise SecuenciaXML goes
            // from 0 to 1, so every line carries 1. Each call runs the payroll-state query, and
            // the counter query when it applies, once per line.
            if (NominaEnProceso() && this.oPeticionReporte.ResultadoParametro(5).ToString() == "012") SecuenciaXML = ObtenerConsecutivo(); else SecuenciaXML += 1;
            #endregion

            // The break is written before the record, so the buffer starts with a line break and
            // ends right after the filler of its last record.
            this.sbLinea.AppendLine();
            this.sbLinea.Append(Fila["TipoComprobante"].ToString() + Separador);//1
            this.sbLinea.Append(Fila["CodigoComprobante"].ToString() + Separador);//2
            // The 11-character voucher number: a counter longer than 11 digits keeps its first 11,
            // and a shorter one goes through LPad with '0'. Separador joins only the padded branch
            // of the conditional; being empty, it changes nothing.
            this.sbLinea.Append(SecuenciaXML.ToString().Length > 11 ? SecuenciaXML.ToString().Substring(0, 11) : objUtilHG.LPad(SecuenciaXML.ToString(), 11, '0') + Separador);//3
            this.sbLinea.Append(objUtilHG.LPad(Secuencia.ToString(), 5, '0') + Separador);//4
            // NIT: kept to its first 13 characters, or passed through LPad with '0' to 13.
            this.sbLinea.Append(Fila["NitCuenta"].ToString().Length > 13 ? Fila["NitCuenta"].ToString().Substring(0, 13) : objUtilHG.LPad(Fila["NitCuenta"].ToString(), 13, '0') + Separador);//5
            this.sbLinea.Append(Fila["Sucursal"].ToString() + Separador);//6
            // Account: kept to its first 10 characters, or passed through RPad with '0' to 10.
            string num = Fila["NumCuenta"].ToString().Length > 10 ? Fila["NumCuenta"].ToString().Substring(0, 10) : objUtilHG.RPad(Fila["NumCuenta"].ToString(), 10, '0') + Separador;
            this.sbLinea.Append(num);//7
            // CodProducto arrives as '0' from the query and is padded to 13 with LPad.
            string codPro = objUtilHG.LPad(Fila["CodProducto"].ToString(), 13, '0');
            this.sbLinea.Append(codPro + Separador);//8
            DateTime fechaRegistro;

            try
            {
                // A value DateTime.Parse rejects, including the empty text of a database null,
                // falls back to the current date and time.
                fechaRegistro = DateTime.Parse(Fila["FechaNomina"].ToString());
            }
            catch (Exception)
            {
                fechaRegistro = DateTime.Now; ;
            }

            // Moves the date to the last day of its month. DaysInMonth handles month length and
            // leap years, so the 15th of a 30-day month becomes the 30th, and any February day in
            // a leap year becomes the 29th.
            DateTime fechaRegistro2 = new DateTime(fechaRegistro.Year, fechaRegistro.Month, DateTime.DaysInMonth(fechaRegistro.Year, fechaRegistro.Month));

            this.sbLinea.Append(fechaRegistro2.Year.ToString() + Separador);//9
            this.sbLinea.Append(objUtilHG.LPad(fechaRegistro2.Month.ToString(), 2, '0') + Separador);//10
            this.sbLinea.Append(objUtilHG.LPad(fechaRegistro2.Day.ToString(), 2, '0') + Separador);//11

            // CodAlterno holds two cost-center parts joined by cDelimitador. Example with '-':
            // "1020-05" splits into "1020" for field 12 and "05", padded by LPad to 3, for field
            // 13. Without the delimiter there is a single part, and field 13 falls back to the
            // padded "0". An empty or null value gives two empty parts, padded to 4 and 3, and any
            // parts after the second are ignored.
            if (Fila["CodAlterno"].ToString() != "")
                sCentroCosto = Fila["CodAlterno"].ToString().Split(this.cDelimitador);
            else
                sCentroCosto = new String[] { "", "" };

            // A first part longer than 4 characters keeps its first 4, so "12345" becomes "1234".
            this.sbLinea.Append(sCentroCosto[0].Length > 4 ? sCentroCosto[0].Substring(0, 4) : objUtilHG.LPad(sCentroCosto[0], 4, '0') + Separador);//12

            // A second part is kept to its first 3 characters or padded to 3; with no second part,
            // field 13 is "0" padded to 3 characters.
            if (sCentroCosto.Length > 1)
                this.sbLinea.Append(sCentroCosto[1].Length > 3 ? sCentroCosto[1].Substring(0, 3) : objUtilHG.LPad(sCentroCosto[1], 3, '0') + Separador);
            else
                this.sbLinea.Append(objUtilHG.LPad("0", 3, '0') + Separador);//13

            // Description: its first 50 characters, or RPad with spaces to 50.
            this.sbLinea.Append(Fila["DescripcionMovimiento"].ToString().Length > 50 ? Fila["DescripcionMovimiento"].ToString().Substring(0, 50) : objUtilHG.RPad(Fila["DescripcionMovimiento"].ToString(), 50, ' ') + Separador);//14
            this.sbLinea.Append(Fila["NaturalezaCuenta"].ToString() + Separador);//15
            // The separator comes from the current culture's currency format, and char.Parse
            // throws unless it is a single character. The amount text below comes from ToString
            // under the same current culture.
            string dtrMonth = NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;

            string ValorMovimiento = Fila["ValorMovimiento"].ToString();
            // Splits the amount text at the separator into integer and fraction parts. Example
            // with '.': "1234567.891" gives "1234567", passed through LPad with '0' to 13 for
            // field 16, and "891", cut to "89" for field 17. The fraction is cut, not rounded.
            string[] Valor = ValorMovimiento.Split(char.Parse(dtrMonth));
            // An integer part longer than 13 characters keeps its leading 13.
            this.sbLinea.Append(Valor[0].Length > 13 ? Valor[0].Substring(0, 13) : objUtilHG.LPad(Valor[0], 13, '0') + Separador);//16

            // A fraction longer than 2 characters keeps its first 2; with no separator in the
            // text, field 17 is "00".
            if (Valor.Length > 1)
                this.sbLinea.Append(Valor[1].Length > 2 ? Valor[1].Substring(0, 2) : objUtilHG.LPad(Valor[1], 2, '0') + Separador);//17
            else
                this.sbLinea.Append("00" + Separador);//17

            // Same split and widths as the movement value, for fields 18 and 19. A base of 0 gives
            // the text "0", so field 18 is "0" padded to 13 and field 19 is "00".
            string BaseRetencion = Fila["BaseRetencion"].ToString();
            string[] Vlrr = BaseRetencion.Split(char.Parse(dtrMonth));
            this.sbLinea.Append(Vlrr[0].Length > 13 ? Vlrr[0].Substring(0, 13) : objUtilHG.LPad(Vlrr[0], 13, '0') + Separador);//18

            if (Vlrr.Length > 1)
                this.sbLinea.Append(Vlrr[1].Length > 2 ? Vlrr[1].Substring(0, 2) : objUtilHG.LPad(Vlrr[1], 2, '0') + Separador);//19
            else
                this.sbLinea.Append("00" + Separador);//19

            // Written without width control; the query supplies '0001'.
            this.sbLinea.Append(Fila["CodigoVendedor"].ToString());//20
            // Filler of 641 characters, built by RPad from an empty string. The replacement that
            // follows receives the whole buffer, so earlier lines of the part are passed to it
            // again on every call.
            this.sbLinea.Append(objUtilHG.RPad("", 641, ' '));//21
            //se debe reemplazar el acento por la ñ pues llegan caracteres extraños al archivo
            if (this.bCterEspeciales)
                this.sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(this.sbLinea);
        }

        #region
        /// <summary>
        /// Reads the stored counter in row ICONTABLESIIGOSEC of SECUENCIA_TH, with "1" as
        /// LeerEscalar's second argument, and converts it with Convert.ToInt64, which throws
        /// FormatException on text that is not an integer.
        /// </summary>
        private long ObtenerConsecutivo()
        {
            long Consecutivo = Convert.ToInt64(this.Motor.LeerEscalar("SELECT SECUENCIA FROM SECUENCIA_TH WHERE CODSECUENCIA='ICONTABLESIIGOSEC'", "1"));
            return Consecutivo;
        }
        /// <summary>
        /// Stores a new counter value in the same row, running the UPDATE through LeerEscalar; the
        /// long is concatenated into the SQL text. When the counter applies, Ejecutar calls this
        /// after each part with the current value plus one.
        /// </summary>
        private void ActualizarConsecutivo(long Secuencia)
        {
            this.Motor.LeerEscalar("UPDATE SECUENCIA_TH SET SECUENCIA=" + Secuencia.ToString() + " WHERE CODSECUENCIA='ICONTABLESIIGOSEC'", "");
        }
        /// <summary>
        /// Returns true when the payroll named by parameter 0 has ESTADO 'H'. The CASE yields the
        /// text 'TRUE' or 'FALSE', which Convert.ToBoolean accepts regardless of case, and single
        /// quotes in the payroll code are doubled before it goes into the SQL text. Escribir calls
        /// this once per line and Ejecutar once per part.
        /// </summary>
        private bool NominaEnProceso()
        {
            bool bEjecutandose = Convert.ToBoolean(this.Motor.LeerEscalar("SELECT (CASE WHEN ESTADO='H' THEN 'TRUE' ELSE 'FALSE' END) ESTADO FROM Procesoliquidacion_Tcl WHERE CODNOMINA='" + this.oPeticionReporte.ResultadoParametro(0)?.ToString()?.Replace("'", "''") + "'"));
            return bEjecutandose;
        }
        #endregion

        /// <summary>
        /// Metodo que inicializa el objeto cuando se da lanzamiento por la interfaz
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar. It fills oPeticionReporte, bdPeticion and prcHerramientas,
            // which Ejecutar and its helpers read without checks, and records the flags and
            // request key used throughout the run.
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            this.bdPeticion = new PeticionBD(this.Motor);
            // The status changes to in process before the XML is deserialized, so a malformed
            // ParamXML throws after that change.
            this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // All queries read their parameters by position from this object.
            this.oPeticionReporte = (PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            this.prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(this.Motor);
        }

        /// <summary>
        /// Metodo en el cual se obtiene informacion de las liquidaciones que se enviaran a contabilidad mediante una interfaz plana
        /// </summary>
        /// <param name="dcSel">IDbCommand dcSel, Objeto de tipo comando que tiene todos los parametros con la informacion necesaria para la consulta</param>
        private void ObtenerInformacionInterfaz(IDbCommand dcSel, StringBuilder Cedulas)
        {
            // Three UNION ALL branches over the payroll's settlement rows. The first emits the
            // debit side of rows with CtaDebito, with nature 'C' for a negative value and 'D'
            // otherwise; the second emits the credit side of rows with CtaCredito, with the nature
            // reversed. Both carry the absolute value. The third adds one 'Neto' credit per
            // employee, date and cost center, income ('I') minus deductions ('D'), to one account
            // linked to ICONTAB_NETOCODCOMPR (TOP 1 or ROWNUM = 1 by database type). It returns
            // rows only when parameter 5 is '012'. Column names come from the first branch, so
            // L.Fecha arrives as FechaNomina.
            dcSel.CommandText = @"SELECT 
                SIIGO.TipoComprobante,
                SIIGO.CodigoComprobante,
                SIIGO.CodNomina,
                SIIGO.NitCuenta,
                SIIGO.Sucursal,
                SIIGO.NumCuenta,
                SIIGO.CodProducto,
                SIIGO.FechaNomina,
                SIIGO.CodAlterno,
                SIIGO.DescripcionMovimiento,
                SIIGO.NaturalezaCuenta,
                SUM(SIIGO.ValorMovimiento) ValorMovimiento,
                SIIGO.BaseRetencion,
                SIIGO.CodigoVendedor
                FROM (    
                --la nomina ya debe tener aplicacion de cuentas
                  SELECT 
                    'L' TipoComprobante,					
                     (CASE WHEN L.CodProcedencia in (2,4,6)  AND L.CODESQUEMA NOT IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION ='6135') THEN '012'--nomina, cesantias,prims y aportes parafiscales
                    WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('A') THEN '024'--APORTES O PARAFISCALES
                    WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('P') THEN '027'--PROVISIONES
                    WHEN L.CodProcedencia not in (2,6) And Co.TipoConcepto IN ('I','D') THEN '012'----nomina, cesantias,prims y aportes parafiscales
                    WHEN L.CodProcedencia not in (2,4,6) And L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_NETOCODCOMPR') THEN '012'
                    END) CodigoComprobante,
                    L.CodNomina,
                    (CASE WHEN Co.CodConcepto IN (SELECT CodConcepto 
				                  FROM ColeccionConcepto_TCL 
				                  WHERE CodColeccion = 'ICONTAB_NITXCONCEPTO' AND 
					                   CodConcepto = Co.CodConcepto) 
	                THEN T.Nit ELSE (CASE WHEN CO.CODCONCEPTO IN (SELECT CodConcepto 
				                  FROM ColeccionConcepto_TCL 
				                  WHERE CodColeccion = 'ICONTAB_ENTXCONCEPTO' AND 
					                   CodConcepto = Co.CodConcepto) THEN (SELECT " + (this.Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "convert(numeric," : "to_number(") + @" NITPERSONAJURIDICA) FROM PERSONAJURIDICA_TPP WHERE CODPERSONAJURIDICA=1) ELSE L.CodEmpleado END ) END) NitCuenta,
                    '000' Sucursal, 
                    L.CtaDebito NumCuenta, 
                    '0' CodProducto,
                    L.FechaNomina,  
                    Cc.CodAlterno,
                    Co.CONCEPTO DescripcionMovimiento,
                    CASE WHEN L.Valor < 0 THEN 'C' ELSE 'D' END NaturalezaCuenta,
                    CASE WHEN L.Valor < 0 THEN L.Valor * -1 ELSE L.Valor END ValorMovimiento,
                    CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETENORM') THEN CAST(LTC.VALOR AS FLOAT) 
		                 WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETEMIN') THEN CAST(LTE.VALOR AS FLOAT) 
		                 ELSE 0 
	                END AS BaseRetencion,
                    '0001' CodigoVendedor
                From Liquidacion_TCL L
                INNER JOIN Concepto_TCL Co On L.CodConcepto = Co.CodConcepto
                INNER JOIN CentroCosto_TPP Cc On L.CodCentroCosto = Cc.CodCentroCosto
                INNER JOIN ProcesoLiquidacion_TCL Pl On L.CodNomina = Pl.CodNomina
                LEFT JOIN Terceros_TCL T On L.CodTercero = T.CodTercero
                LEFT JOIN INFOADICIONAL_TPP ON L.CODEMPLEADO = INFOADICIONAL_TPP.CODEMPLEADO AND 
			                                   INFOADICIONAL_TPP.CODINFOADICIONALTIPO = 'SCC'
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + this.Motor.CrearParam(dcSel, "CodNomina") + @" AND 
				                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO') 
		                   GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETMI') 
		                   GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
                WHERE 
                L.CtaDebito IS NOT NULL AND
                L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                (Co.TipoConcepto NOT IN ('F','N') OR 
                 (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.CrearParam(dcSel, "Esquemas") + @") AND
                EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.CrearParam(dcSel, "Procedencias") + @") AND
                L.CodEmpleado IN (" + Cedulas + @")
                UNION ALL
                --la nomina ya debe tener aplicacion de cuentas
                SELECT 
                    'L' TipoComprobante,
                    (CASE WHEN L.CodProcedencia in (2,4,6)  AND L.CODESQUEMA NOT IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION ='6135') THEN '012'--nomina, cesantias,prims y aportes parafiscales
                    WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('A') THEN '024'--APORTES O PARAFISCALES
                    WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('P') THEN '027'--PROVISIONES
                    WHEN L.CodProcedencia not in (2,6) And Co.TipoConcepto IN ('I','D') THEN '012'----nomina, cesantias,prims y aportes parafiscales
                    WHEN L.CodProcedencia not in (2,4,6) And L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_NETOCODCOMPR') THEN '012'
                    END) CodigoComprobante,
                    L.CodNomina,
                    (CASE WHEN Co.CodConcepto IN (SELECT CodConcepto 
				                  FROM ColeccionConcepto_TCL 
				                  WHERE CodColeccion = 'ICONTAB_NITXCONCEPTO' AND 
					                   CodConcepto = Co.CodConcepto) 
	                 THEN T.Nit ELSE (CASE WHEN CO.CODCONCEPTO IN (SELECT CodConcepto 
				                  FROM ColeccionConcepto_TCL 
				                  WHERE CodColeccion = 'ICONTAB_ENTXCONCEPTO' AND 
					                   CodConcepto = Co.CodConcepto) THEN (SELECT " + (this.Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "convert(numeric," : "to_number(") + @" NITPERSONAJURIDICA) FROM PERSONAJURIDICA_TPP WHERE CODPERSONAJURIDICA=1) ELSE L.CodEmpleado END ) END) NitCuenta,
                    '000' Sucursal, 
                    L.CtaCredito NumCuenta, 
                    '0' CodProducto,
                    L.Fecha,                      
                    Cc.CodAlterno,
                    Co.CONCEPTO DescripcionMovimiento,
                    CASE WHEN L.Valor < 0 THEN 'D' ELSE 'C' END NaturalezaCuenta,
                    CASE WHEN L.Valor < 0 THEN L.Valor * -1 ELSE L.Valor END ValorMovimiento,
                    CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETENORM') THEN CAST(LTC.VALOR AS FLOAT) 
		                 WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETEMIN') THEN CAST(LTE.VALOR AS FLOAT) 
		                 ELSE 0 
	                END AS BaseRetencion,
                    '0001' CodigoVendedor
                From Liquidacion_TCL L
                INNER JOIN Concepto_TCL Co ON L.CodConcepto = Co.CodConcepto
                INNER JOIN CentroCosto_TPP Cc ON L.CodCentroCosto = Cc.CodCentroCosto
                INNER JOIN ProcesoLiquidacion_TCL Pl ON L.CodNomina = Pl.CodNomina
                LEFT JOIN Terceros_TCL T ON L.CodTercero = T.CodTercero
                LEFT JOIN INFOADICIONAL_TPP ON L.CODEMPLEADO = INFOADICIONAL_TPP.CODEMPLEADO AND 
			                                   INFOADICIONAL_TPP.CODINFOADICIONALTIPO = 'SCC'
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO') 
		                   GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETMI') 
		                   GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
                Where 
                L.CtaCredito IS NOT NULL AND
                L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                (Co.TipoConcepto NOT IN ('F','N') OR 
                 (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.NombreParam("Esquemas") + @" ) AND
                EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.NombreParam("Procedencias") + @") AND
                L.CodEmpleado IN (" + Cedulas + @")  
                UNION ALL
--ESTE SOLO TREA CONCEPTOS DE INGRESOS Y DEDUCCIONES 
--este es el dichoso neto
                    SELECT 
                        'L' TipoComprobante,
                        '" + (this.oPeticionReporte.ResultadoParametro(5).ToString().Equals("012") ? this.oPeticionReporte.ResultadoParametro(5).ToString() : string.Empty) + @"' CodigoComprobante,
                        L.CodNomina,
                        (SELECT convert(numeric, NITPERSONAJURIDICA) FROM PERSONAJURIDICA_TPP WHERE CODPERSONAJURIDICA=1) NitCuenta,
                        '000' Sucursal, 
                        (SELECT " + (this.Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" CC2.CODCUENTA 
                        FROM CUENTACONCEPTO_TCL CC2
                        INNER JOIN COLECCIONCONCEPTO_TCL CP2 ON CP2.CODCONCEPTO = CC2.CODCONCEPTO
                        WHERE CP2.CODCOLECCION = 'ICONTAB_NETOCODCOMPR' " + (this.Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @") NumCuenta, 
                        '0' CodProducto,
                        L.FechaNomina Fecha,  
                        Cc.CodAlterno,
                        'Neto' DescripcionMovimiento,
                        'C' NaturalezaCuenta,
                        SUM(CASE WHEN CO.TIPOCONCEPTO = 'I' THEN L.VALOR
                                 WHEN CO.TIPOCONCEPTO = 'D' THEN L.VALOR * -1
                                 ELSE 0 END) ValorMovimiento,
                        0 AS BaseRetencion,
                        '0001' CodigoVendedor
                    From Liquidacion_TCL L
                    INNER JOIN Concepto_TCL Co ON L.CodConcepto = Co.CodConcepto
                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND
                                                        VD.VINCULACIONDET = L.VINCULACIONDET 
                    INNER JOIN CentroCosto_TPP Cc ON VD.CODCENTROCOSTO = Cc.CodCentroCosto
                    Where 
                    '" + this.oPeticionReporte.ResultadoParametro(5).ToString().Replace("'", "''") + @"'='012'
                    AND L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                    (Co.TipoConcepto NOT IN ('F','N') OR 
                     (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                    EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.NombreParam("Esquemas") + @" ) AND
                    EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.NombreParam("Procedencias") + @") AND
                    L.CodEmpleado IN (" + Cedulas + @") 
                    GROUP BY
                        L.CodNomina,
                        L.CodEmpleado,
                        L.FechaNomina,  
                        Cc.CodAlterno
                ) siigo " + (this.oPeticionReporte.ResultadoParametro(5).ToString().Equals("000") ? " WHERE 1 = 1 " : " WHERE siigo.CodigoComprobante = " + this.Motor.CrearParam(dcSel, "Agrupamiento")) +
                @"   
                and siigo.ValorMovimiento != 0
                GROUP BY
                SIIGO.TipoComprobante,
                SIIGO.CodigoComprobante,
                SIIGO.CodNomina,
                SIIGO.NitCuenta,
                SIIGO.Sucursal,
                SIIGO.NumCuenta,
                SIIGO.CodProducto,
                SIIGO.FechaNomina,
                SIIGO.CodAlterno,
                SIIGO.DescripcionMovimiento,
                SIIGO.NaturalezaCuenta,
                SIIGO.BaseRetencion,
                SIIGO.CodigoVendedor
                ORDER BY SIIGO.NITCUENTA, SIIGO.NaturalezaCuenta";

            // CodigoComprobante: CodProcedencia 2, 4 and 6 give '012' unless the scheme is listed
            // in configuration 6135. Otherwise, outside CodProcedencia 2, 4 and 6, type 'A' gives
            // '024' and 'P' gives '027'; types 'I' and 'D' give '012' outside 2 and 6; and
            // concepts in ICONTAB_NETOCODCOMPR give '012'. Any other row gets null, which every
            // grouping except '000' filters out. NitCuenta is the third party's Nit for concepts
            // in ICONTAB_NITXCONCEPTO, the NIT of PERSONAJURIDICA 1 for ICONTAB_ENTXCONCEPTO, and
            // the employee code otherwise.
            this.Motor.ValorParam(dcSel, "CodNomina", this.oPeticionReporte.ResultadoParametro(0));
            // BaseRetencion is the employee's summed ICONTAB_CONRETXRETNO values for concepts in
            // ICONTAB_CONCRETENORM, the summed ICONTAB_CONRETXRETMI values for
            // ICONTAB_CONCRETEMIN, and 0 otherwise. Every branch keeps only rows of this payroll
            // whose concept type is not 'F' or 'N' (unless the concept is in
            // ICONTAB_CONRETXRETNO), whose scheme is in the group of parameter 1, whose
            // CodProcedencia is in the group of parameter 2, and whose employee is in the batch
            // list.
            this.Motor.ValorParam(dcSel, "Esquemas", this.oPeticionReporte.ResultadoParametro(1));
            // Only CrearParam receives dcSel, so each parameter name needs one CrearParam
            // somewhere in the text; the other appearances use NombreParam, which receives only
            // the name. These ValorParam calls then assign the values by name once the text is
            // built.
            this.Motor.ValorParam(dcSel, "Procedencias", this.oPeticionReporte.ResultadoParametro(2));
            // Agrupamiento is created only when parameter 5 is not '000'. In that case the outer
            // WHERE keeps rows whose CodigoComprobante equals it, while '000' keeps every code,
            // null included. Zero values are dropped from the inner rows before the outer GROUP BY
            // sums ValorMovimiento over rows equal in every other column, and the result is
            // ordered by NIT, then nature.
            this.Motor.ValorParam(dcSel, "Agrupamiento", this.oPeticionReporte.ResultadoParametro(5));

            // 3600 seconds, one hour, allowed for each batch query.
            dcSel.CommandTimeout = 3600;
        }

        /// <summary>
        /// Metodo que obtiene las cedulas involucradas en el proceso para particionar la interfaz de datos
        /// </summary>
        /// <returns>DataTable dtInformacion, Cedulas</returns>
        private DataTable ObtenerCedulas()
        {
            IDbCommand dcSel;
            IDataReader drDatos;
            // Runs on the shared cnBD, so Ejecutar must open it first; this command and its reader
            // are local to the method.
            dcSel = this.Motor.CrearCommand(this.cnBD);
            // The same three branches and filters as the batch query, but returning only
            // CODEMPLEADO and bounded by the employee range of parameters 3 and 4 instead of a
            // list. Neither the grouping filter nor the zero-value filter applies, so a listed
            // employee may have no lines in the batch query; a batch made only of such employees
            // is still written as a part with no records. DISTINCT gives each code once, which the
            // batch count and the removal loop in Ejecutar rely on.
            dcSel.CommandText = @"SELECT
                DISTINCT SIIGO.CODEMPLEADO
                FROM(
                --la nomina ya debe tener aplicacion de cuentas
                  SELECT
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
		                   WHERE CODNOMINA = " + this.Motor.CrearParam(dcSel, "CodNomina") + @" AND 
				                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO') 
		                   GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETMI') 
		                   GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
                WHERE 
                L.CtaDebito IS NOT NULL AND
                L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                (Co.TipoConcepto NOT IN ('F','N') OR 
                 (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.CrearParam(dcSel, "Esquemas") + @") AND
                EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.CrearParam(dcSel, "Procedencias") + @") AND
                L.CodEmpleado BETWEEN " + this.Motor.CrearParam(dcSel, "EmpleadoIni") + @" AND " + this.Motor.CrearParam(dcSel, "EmpleadoFin") + @"
                UNION ALL
                --la nomina ya debe tener aplicacion de cuentas
                SELECT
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
		                   WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO') 
		                   GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
                LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                   FROM LIQUIDACION_TCL 
		                   WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                 CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETMI') 
		                   GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
                Where 
                L.CtaCredito IS NOT NULL AND
                L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                (Co.TipoConcepto NOT IN ('F','N') OR 
                 (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.NombreParam("Esquemas") + @" ) AND
                EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.NombreParam("Procedencias") + @") AND
                L.CodEmpleado Between " + this.Motor.NombreParam("EmpleadoIni") + @" And " + this.Motor.NombreParam("EmpleadoFin") + @"  
                UNION ALL
--ESTE SOLO TREA CONCEPTOS DE INGRESOS Y DEDUCCIONES
--este es el dichoso neto
                    SELECT
                        L.CODEMPLEADO
                    From Liquidacion_TCL L
                    INNER JOIN Concepto_TCL Co ON L.CodConcepto = Co.CodConcepto
                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND
                                                        VD.VINCULACIONDET = L.VINCULACIONDET 
                    INNER JOIN CentroCosto_TPP Cc ON VD.CODCENTROCOSTO = Cc.CodCentroCosto
                    Where 
                    '" + this.oPeticionReporte.ResultadoParametro(5).ToString().Replace("'", "''") + @"'='012'
                    AND L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                    (Co.TipoConcepto NOT IN ('F','N') OR 
                     (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                    EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.NombreParam("Esquemas") + @" ) AND
                    EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.NombreParam("Procedencias") + @") AND
                    L.CodEmpleado Between " + this.Motor.NombreParam("EmpleadoIni") + @" And " + this.Motor.NombreParam("EmpleadoFin") + @"  
                    GROUP BY
                        L.CodNomina,
                        L.CodEmpleado,
                        L.FechaNomina,
                        Cc.CodAlterno
                )siigo";

            this.Motor.ValorParam(dcSel, "CodNomina", this.oPeticionReporte.ResultadoParametro(0));
            this.Motor.ValorParam(dcSel, "Esquemas", this.oPeticionReporte.ResultadoParametro(1));
            this.Motor.ValorParam(dcSel, "Procedencias", this.oPeticionReporte.ResultadoParametro(2));
            // BETWEEN includes both ends of the employee range.
            this.Motor.ValorParam(dcSel, "EmpleadoIni", this.oPeticionReporte.ResultadoParametro(3));
            this.Motor.ValorParam(dcSel, "EmpleadoFin", this.oPeticionReporte.ResultadoParametro(4));
            dcSel.CommandTimeout = 3600;

            // DataTable.Load copies the rows into a table that Ejecutar then deletes from as parts
            // are written.
            drDatos = this.Motor.EjecutarReader(dcSel);
            DataTable dtInfo = new DataTable();
            dtInfo.Load(drDatos);

            return dtInfo;
        }

        /// <summary>
        /// Metodo que obtiene la cantidad de lineas a procesar
        /// </summary>
        /// <returns>decimal dtInformacion</returns>
        private decimal CantidadLineas()
        {
            // Runs on the shared connection opened by Ejecutar; the using blocks dispose the
            // command and the reader.
            try
            {
                using (IDbCommand dcSel = this.Motor.CrearCommand(this.cnBD))
                {
                    // Counts the rows the batch query would return over the whole employee range
                    // (BETWEEN parameters 3 and 4 instead of an IN list), with the same grouping
                    // and zero-value filters. These branches mirror ObtenerInformacionInterfaz,
                    // and Ejecutar's batch sizing relies on both producing the same rows. Rows
                    // that match in every grouped column across employees can count once here but
                    // once per batch there, so the figure is an estimate; the size check in
                    // Ejecutar absorbs the difference.
                    dcSel.CommandText = @" SELECT COUNT(*) TOTALLINEAS FROM 
                (SELECT 
                    SIIGO.TipoComprobante,
                    SIIGO.CodigoComprobante,
                    SIIGO.CodNomina,
                    SIIGO.NitCuenta,
                    SIIGO.Sucursal,
                    SIIGO.NumCuenta,
                    SIIGO.CodProducto,
                    SIIGO.FechaNomina,
                    SIIGO.CodAlterno,
                    SIIGO.DescripcionMovimiento,
                    SIIGO.NaturalezaCuenta,
                    SUM(SIIGO.ValorMovimiento) ValorMovimiento,
                    SIIGO.BaseRetencion,
                    SIIGO.CodigoVendedor
                    FROM (    
                    --la nomina ya debe tener aplicacion de cuentas
                      SELECT 
                        'L' TipoComprobante,					
                         (CASE WHEN L.CodProcedencia in (2,4,6)  AND L.CODESQUEMA NOT IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION ='6135') THEN '012'--nomina, cesantias,prims y aportes parafiscales
                        WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('A') THEN '024'--APORTES O PARAFISCALES
                        WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('P') THEN '027'--PROVISIONES
                        WHEN L.CodProcedencia not in (2,6) And Co.TipoConcepto IN ('I','D') THEN '012'----nomina, cesantias,prims y aportes parafiscales
                        WHEN L.CodProcedencia not in (2,4,6) And L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_NETOCODCOMPR') THEN '012'
                        END) CodigoComprobante,
                        L.CodNomina,
                        (CASE WHEN Co.CodConcepto IN (SELECT CodConcepto 
				                      FROM ColeccionConcepto_TCL 
				                      WHERE CodColeccion = 'ICONTAB_NITXCONCEPTO' AND 
					                       CodConcepto = Co.CodConcepto) 
	                    THEN T.Nit ELSE (CASE WHEN CO.CODCONCEPTO IN (SELECT CodConcepto 
				                      FROM ColeccionConcepto_TCL 
				                      WHERE CodColeccion = 'ICONTAB_ENTXCONCEPTO' AND 
					                       CodConcepto = Co.CodConcepto) THEN (SELECT " + (this.Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "convert(numeric," : "to_number(") + @" NITPERSONAJURIDICA) FROM PERSONAJURIDICA_TPP WHERE CODPERSONAJURIDICA=1) ELSE L.CodEmpleado END ) END) NitCuenta,
                        '000' Sucursal, 
                        L.CtaDebito NumCuenta, 
                        '0' CodProducto,
                        L.FechaNomina,  
                        Cc.CodAlterno,
                        Co.CONCEPTO DescripcionMovimiento,
                        CASE WHEN L.Valor < 0 THEN 'C' ELSE 'D' END NaturalezaCuenta,
                        CASE WHEN L.Valor < 0 THEN L.Valor * -1 ELSE L.Valor END ValorMovimiento,
                        CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETENORM') THEN CAST(LTC.VALOR AS FLOAT) 
		                     WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETEMIN') THEN CAST(LTE.VALOR AS FLOAT) 
		                     ELSE 0 
	                    END AS BaseRetencion,
                        '0001' CodigoVendedor
                    From Liquidacion_TCL L
                    INNER JOIN Concepto_TCL Co On L.CodConcepto = Co.CodConcepto
                    INNER JOIN CentroCosto_TPP Cc On L.CodCentroCosto = Cc.CodCentroCosto
                    INNER JOIN ProcesoLiquidacion_TCL Pl On L.CodNomina = Pl.CodNomina
                    LEFT JOIN Terceros_TCL T On L.CodTercero = T.CodTercero
                    LEFT JOIN INFOADICIONAL_TPP ON L.CODEMPLEADO = INFOADICIONAL_TPP.CODEMPLEADO AND 
			                                       INFOADICIONAL_TPP.CODINFOADICIONALTIPO = 'SCC'
                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                       FROM LIQUIDACION_TCL 
		                       WHERE CODNOMINA = " + this.Motor.CrearParam(dcSel, "CodNomina") + @" AND 
				                     CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO') 
		                       GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                       FROM LIQUIDACION_TCL 
		                       WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                     CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETMI') 
		                       GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
                    WHERE 
                    L.CtaDebito IS NOT NULL AND
                    L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                    (Co.TipoConcepto NOT IN ('F','N') OR 
                     (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                    EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.CrearParam(dcSel, "Esquemas") + @") AND
                    EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.CrearParam(dcSel, "Procedencias") + @") AND
                    L.CodEmpleado BETWEEN " + this.Motor.CrearParam(dcSel, "EmpleadoIni") + @" AND " + this.Motor.CrearParam(dcSel, "EmpleadoFin") + @"
                    UNION ALL
                    --la nomina ya debe tener aplicacion de cuentas
                    SELECT 
                        'L' TipoComprobante,
                        (CASE WHEN L.CodProcedencia in (2,4,6)  AND L.CODESQUEMA NOT IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION ='6135') THEN '012'--nomina, cesantias,prims y aportes parafiscales
                        WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('A') THEN '024'--APORTES O PARAFISCALES
                        WHEN L.CodProcedencia not in (2,4,6) And Co.TipoConcepto IN ('P') THEN '027'--PROVISIONES
                        WHEN L.CodProcedencia not in (2,6) And Co.TipoConcepto IN ('I','D') THEN '012'----nomina, cesantias,prims y aportes parafiscales
                        WHEN L.CodProcedencia not in (2,4,6) And L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_NETOCODCOMPR') THEN '012'
                        END) CodigoComprobante,
                        L.CodNomina,
                        (CASE WHEN Co.CodConcepto IN (SELECT CodConcepto 
				                      FROM ColeccionConcepto_TCL 
				                      WHERE CodColeccion = 'ICONTAB_NITXCONCEPTO' AND 
					                       CodConcepto = Co.CodConcepto) 
	                     THEN T.Nit ELSE (CASE WHEN CO.CODCONCEPTO IN (SELECT CodConcepto 
				                      FROM ColeccionConcepto_TCL 
				                      WHERE CodColeccion = 'ICONTAB_ENTXCONCEPTO' AND 
					                       CodConcepto = Co.CodConcepto) THEN (SELECT " + (this.Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "convert(numeric," : "to_number(") + @" NITPERSONAJURIDICA) FROM PERSONAJURIDICA_TPP WHERE CODPERSONAJURIDICA=1) ELSE L.CodEmpleado END ) END) NitCuenta,
                        '000' Sucursal, 
                        L.CtaCredito NumCuenta, 
                        '0' CodProducto,
                        L.Fecha,                      
                        Cc.CodAlterno,
                        Co.CONCEPTO DescripcionMovimiento,
                        CASE WHEN L.Valor < 0 THEN 'D' ELSE 'C' END NaturalezaCuenta,
                        CASE WHEN L.Valor < 0 THEN L.Valor * -1 ELSE L.Valor END ValorMovimiento,
                        CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETENORM') THEN CAST(LTC.VALOR AS FLOAT) 
		                     WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONCRETEMIN') THEN CAST(LTE.VALOR AS FLOAT) 
		                     ELSE 0 
	                    END AS BaseRetencion,
                        '0001' CodigoVendedor
                    From Liquidacion_TCL L
                    INNER JOIN Concepto_TCL Co ON L.CodConcepto = Co.CodConcepto
                    INNER JOIN CentroCosto_TPP Cc ON L.CodCentroCosto = Cc.CodCentroCosto
                    INNER JOIN ProcesoLiquidacion_TCL Pl ON L.CodNomina = Pl.CodNomina
                    LEFT JOIN Terceros_TCL T ON L.CodTercero = T.CodTercero
                    LEFT JOIN INFOADICIONAL_TPP ON L.CODEMPLEADO = INFOADICIONAL_TPP.CODEMPLEADO AND 
			                                       INFOADICIONAL_TPP.CODINFOADICIONALTIPO = 'SCC'
                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                       FROM LIQUIDACION_TCL 
		                       WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                     CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO') 
		                       GROUP BY CODEMPLEADO) LTC ON LTC.CODEMPLEADO = L.CODEMPLEADO
                    LEFT JOIN (SELECT CODEMPLEADO, SUM(VALOR)AS VALOR 
		                       FROM LIQUIDACION_TCL 
		                       WHERE CODNOMINA = " + this.Motor.NombreParam("CodNomina") + @" AND 
				                     CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETMI') 
		                       GROUP BY CODEMPLEADO) LTE ON LTE.CODEMPLEADO = L.CODEMPLEADO 
                    Where 
                    L.CtaCredito IS NOT NULL AND
                    L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                    (Co.TipoConcepto NOT IN ('F','N') OR 
                     (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                    EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.NombreParam("Esquemas") + @" ) AND
                    EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.NombreParam("Procedencias") + @") AND
                    L.CodEmpleado Between " + this.Motor.NombreParam("EmpleadoIni") + @" And " + this.Motor.NombreParam("EmpleadoFin") + @"  
                    UNION ALL
    --ESTE SOLO TREA CONCEPTOS DE INGRESOS Y DEDUCCIONES 
    --este es el dichoso neto
                        SELECT 
                            'L' TipoComprobante,
                            '" + (this.oPeticionReporte.ResultadoParametro(5).ToString().Equals("012") ? this.oPeticionReporte.ResultadoParametro(5).ToString() : string.Empty) + @"' CodigoComprobante,
                            L.CodNomina,
                            (SELECT convert(numeric, NITPERSONAJURIDICA) FROM PERSONAJURIDICA_TPP WHERE CODPERSONAJURIDICA=1) NitCuenta,
                            '000' Sucursal, 
                            (SELECT " + (this.Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" CC2.CODCUENTA 
                            FROM CUENTACONCEPTO_TCL CC2
                            INNER JOIN COLECCIONCONCEPTO_TCL CP2 ON CP2.CODCONCEPTO = CC2.CODCONCEPTO
                            WHERE CP2.CODCOLECCION = 'ICONTAB_NETOCODCOMPR' " + (this.Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @") NumCuenta, 
                            '0' CodProducto,
                            L.FechaNomina Fecha,  
                            Cc.CodAlterno,
                            'Neto' DescripcionMovimiento,
                            'C' NaturalezaCuenta,
                            SUM(CASE WHEN CO.TIPOCONCEPTO = 'I' THEN L.VALOR
                                     WHEN CO.TIPOCONCEPTO = 'D' THEN L.VALOR * -1
                                     ELSE 0 END) ValorMovimiento,
                            0 AS BaseRetencion,
                            '0001' CodigoVendedor
                        From Liquidacion_TCL L
                        INNER JOIN Concepto_TCL Co ON L.CodConcepto = Co.CodConcepto
                        INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND
                                                            VD.VINCULACIONDET = L.VINCULACIONDET 
                        INNER JOIN CentroCosto_TPP Cc ON VD.CODCENTROCOSTO = Cc.CodCentroCosto
                        Where 
                        '" + this.oPeticionReporte.ResultadoParametro(5).ToString().Replace("'", "''") + @"'='012'
                        AND L.CodNomina = " + this.Motor.NombreParam("CodNomina") + @" AND
                        (Co.TipoConcepto NOT IN ('F','N') OR 
                         (L.CodConcepto IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICONTAB_CONRETXRETNO'))) AND
                        EXISTS (SELECT '' FROM EsquemaGrupoDet_TCL eg WHERE eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + this.Motor.NombreParam("Esquemas") + @" ) AND
                        EXISTS (SELECT '' FROM GrupoProcedenciaDet_TCL p WHERE p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + this.Motor.NombreParam("Procedencias") + @") AND
                        L.CodEmpleado Between " + this.Motor.NombreParam("EmpleadoIni") + @" And " + this.Motor.NombreParam("EmpleadoFin") + @" 
                        GROUP BY
                            L.CodNomina,
                            L.CodEmpleado,
                            L.FechaNomina,  
                            Cc.CodAlterno
                    ) siigo " + (this.oPeticionReporte.ResultadoParametro(5).ToString().Equals("000") ? " WHERE 1 = 1 " : " WHERE siigo.CodigoComprobante = " + this.Motor.CrearParam(dcSel, "Agrupamiento")) +
                        @"   
                    and siigo.ValorMovimiento != 0
                    GROUP BY
                    SIIGO.TipoComprobante,
                    SIIGO.CodigoComprobante,
                    SIIGO.CodNomina,
                    SIIGO.NitCuenta,
                    SIIGO.Sucursal,
                    SIIGO.NumCuenta,
                    SIIGO.CodProducto,
                    SIIGO.FechaNomina,
                    SIIGO.CodAlterno,
                    SIIGO.DescripcionMovimiento,
                    SIIGO.NaturalezaCuenta,
                    SIIGO.BaseRetencion,
                    SIIGO.CodigoVendedor
                    ) AS TOTAL";
                    this.Motor.ValorParam(dcSel, "CodNomina", this.oPeticionReporte.ResultadoParametro(0));
                    this.Motor.ValorParam(dcSel, "Esquemas", this.oPeticionReporte.ResultadoParametro(1));
                    this.Motor.ValorParam(dcSel, "Procedencias", this.oPeticionReporte.ResultadoParametro(2));
                    this.Motor.ValorParam(dcSel, "Agrupamiento", this.oPeticionReporte.ResultadoParametro(5));
                    this.Motor.ValorParam(dcSel, "EmpleadoIni", this.oPeticionReporte.ResultadoParametro(3));
                    this.Motor.ValorParam(dcSel, "EmpleadoFin", this.oPeticionReporte.ResultadoParametro(4));
                    dcSel.CommandTimeout = 3600;
                    using (IDataReader drDatos = this.Motor.EjecutarReader(dcSel))
                    {
                        DataTable dtInformacion = new DataTable();
                        dtInformacion.Load(drDatos);
                        // COUNT(*) without GROUP BY returns one row even when nothing matches, so
                        // an empty result comes back through the first return as 0.
                        if (dtInformacion.Rows.Count > 0)
                            return decimal.Parse(dtInformacion.Rows[0]["TOTALLINEAS"].ToString());

                        return 0;

                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows a new Exception carrying only the message, so the original type, inner
                // exception and stack trace do not reach the handlers in Ejecutar, which see a
                // plain Exception.
                throw new Exception(ex.Message);
            }

        }
    }
}
