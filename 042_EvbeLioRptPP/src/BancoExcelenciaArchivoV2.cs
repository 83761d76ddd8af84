/*
 * Produces a semicolon-delimited flat text file of position vacancies for a report request,
 * recording the request's progress in the database as it goes. Inicializar must run first: it
 * stores the request code and flags, deserializes the parameter XML and creates the request and
 * file helpers that Ejecutar uses. Ejecutar builds one of two detail queries, chosen by
 * configuration entry 6020, and writes a single guide line from the request record. It then
 * streams the detail rows into lines of report type 1 or 2 and passes the padded record count to
 * SobreEscribir. The file is finished and stored only when at least one record was written, and
 * any exception leaves the request marked Cancelado.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Implements IArchivosPLanos; the Motor inherited from BaseBD supplies every connection,
    /// command, configuration read and helper created here.
    /// </summary>
    public class BancoExcelenciaArchivoV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Copy of the parameter XML given to Inicializar; its deserialized form lives in
        /// oPeticionReporte.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Class name and namespace feed the file names given to inicializarGeneracionArchivo and
        /// the origin text passed to UtilHGPrc.EventoCatch on failure.
        /// </summary>
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Request code used for every status change, inside the guide query and when storing the
        /// file.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;

        /// <summary>
        /// Assigned only in Inicializar, like oPeticionReporte and prcHerramientas, so Inicializar
        /// must run before Ejecutar.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request parameter 0 holds the report type and parameter 1 the cut-off date bound to
        /// FechaCorte.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// File helper that receives the guide line, the detail lines and the count, and finishes
        /// and stores the file.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Supplies LPad and Substr, used for padding and for the municipality suffix.
        /// </summary>
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de la base de datos</param>
        public BancoExcelenciaArchivoV2(Motor MotorBD) : base(MotorBD)
        {
            // Taken from the runtime type, so a subclass would report its own name and namespace.
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // The module is the last two characters of the namespace, "PP" for
            // EvbeLio.Rpt.PP. The namespace must have at least two characters.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);

            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Método para ejecutar la generación del archivo
        /// </summary>
        /// <param name="o">Parámetros</param>
        public void Ejecutar(object o)
        {
            // The argument is ignored; the call runs the parameterless overload using the state
            // set by Inicializar.
            Ejecutar();
        }
        /// <summary>
        /// Método que hace la lógica de la generación del archivo paso a paso
        /// </summary>
        public void Ejecutar()
        {
            // Field separator written after every field except the last one of a line.
            string sD = ";";
            StringBuilder oLinea;
            IDbCommand dcSel;
            IDataReader drDatos;
            IDbConnection dcnConec;
            IDbCommand dcCmd;
            IDataReader drCmd;
            // Receives the running total returned by EscribirLinea for the guide line; detail
            // lines pass 0 and discard the return.
            long lTotal = 0;
            // The using block disposes the connection on every exit, and the finally below also
            // closes it if it is still open.
            using (dcnConec = Motor.CrearConnection())
            {
                using (dcSel = Motor.CrearCommand(dcnConec))
                {
                    try
                    {
                        // The report type comes from request parameter 0; int.Parse throws on
                        // non-numeric text, which reaches the generic catch and cancels the
                        // request.
                        int iTipoReporte = int.Parse(oPeticionReporte.ResultadoParametro(0).ToString());
                        //Consulto la variable PP_5009
                        string sSepDecimal = Motor.LeerConfiguracion(5009, "0");
                        // With "N", which is also the fallback passed here, the older query and
                        // loop run; with "S", ObtenerDependenciasVacantes builds the query and
                        // Reporte6020 writes the lines.
                        string HabilitarNuevaLogicaV6020 = Motor.LeerConfiguracion(6020, "N");
                        // Las vacantes se calculan a nivel de cargodependencia                        
                        if(HabilitarNuevaLogicaV6020 == "N")
                            ObtenerInformacionBancaria(dcSel);
                        else                        
                            ObtenerDependenciasVacantes(dcSel, iTipoReporte);

                        
                        // The helper is prepared after the detail query text is set but before any
                        // line is written; it receives the class name and the class name plus
                        // "XML".
                        prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
                        // Opened only after both query texts are ready; dcSel was created on this
                        // connection, so it runs once the connection is open.
                        dcnConec.Open();

                        using (dcCmd = Motor.CrearCommand())
                        {
                            // One StringBuilder is reused for the guide line and for every detail
                            // line of the older path.
                            oLinea = new StringBuilder();
                            //Guia
                            dcCmd.CommandText = "select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad," +
                                                "        pet.codpeticion,to_char(pet.fecha,'DDMMYYYY') " +
                                                "from   peticion_th pet " +
                                                "where  pet.codpeticion = " + CodPeticion.ToString() +
                                                " and    rownum = 1 " +
                                                "group by pet.codpeticion, pet.fecha";
                            // The guide command is created without a connection, so it is attached
                            // here before execution.
                            dcCmd.Connection = dcnConec;
                            // The query reads company 1's name, the request code and the request
                            // date as DDMMYYYY. rownum = 1 and the grouping leave at most one row,
                            // so the loop writes one guide line, or none if the request is not
                            // found.
                            using (drCmd = dcCmd.ExecuteReader())
                            {
                                while (drCmd.Read())
                                {
                                    // Empties the builder so each pass starts from a blank line.
                                    oLinea.Remove(0, oLinea.Length);
                                    oLinea.Append(drCmd.GetValue(0) + sD);
                                    oLinea.Append(drCmd.GetValue(1) + sD);
                                    oLinea.Append(drCmd.GetValue(2) + sD);
                                    // The fourth part is not a column but the result of LPad on
                                    // "|" with width 6 and pad character '|', with no separator
                                    // after it.
                                    oLinea.Append(Funcion.LPad("|", 6, '|'));

                                    if (bCterEspeciales)
                                        oLinea = prcHerramientas.ReemplazarCaracteresEspeciales(oLinea);

                                    // GenerarNodoGuia receives the reader positioned on the guide
                                    // row before the line itself is written.
                                    prcHerramientas.GenerarNodoGuia(drCmd);

                                    // The guide line uses different flags from the detail lines
                                    // (true, true and the running total), and the new total comes
                                    // back.
                                    lTotal = prcHerramientas.EscribirLinea(oLinea, true, true, lTotal);
                                }
                            }
                        }

                        //Detalle...
                        drDatos = Motor.EjecutarReader(dcSel);
                        // Counts written detail records; the count goes to SobreEscribir and
                        // decides whether the file is stored.
                        int iNumReg = 0;

                        // Comma-separated area codes that the older loop excludes; with the " "
                        // fallback, the split gives one blank code, which matches only a blank
                        // CodArea.
                        string sListaCargo = Motor.LeerConfiguracion(5037, " ");
                        // In the newer path Reporte6020 reads and writes every row itself and
                        // returns how many records it wrote.
                        if(HabilitarNuevaLogicaV6020 == "S")                        
                        {
                            iNumReg = Reporte6020(iTipoReporte, drDatos);
                        }
                        else
                        {
                            // In the older path each row is one position in one dependency with
                            // its computed vacancy count.
                            while (drDatos.Read())
                            {                            
                                // NumVacantes from ObtenerInformacionBancaria can be zero or
                                // negative, and those rows are skipped below; a null value makes
                                // int.Parse throw and cancels the request.
                                int numVacantes = int.Parse(drDatos["NumVacantes"].ToString());
                                string areaBanco = drDatos["CodArea"].ToString();
                                // The list is split again for every row, although its content does
                                // not change inside the loop.
                                string[] codigos = sListaCargo.Split(',');

                                // Despite its name, true means the row's area is not in the
                                // excluded list; any match in the loop below sets it false and
                                // drops the row.
                                bool areaBancoIgual = true;
                                string ordenTerr = string.Empty;

                                // With a DaneIE longer than five characters, characters 4 to 6 are
                                // used, so "123456789012" gives "456". Otherwise OrdenTerritorial
                                // "D" gives "000", and any other value takes CodMunicipio through
                                // Funcion.Substr with -3 when it has at least three characters, or
                                // the code unchanged.
                                if (drDatos["DaneIE"].ToString().Length > 5)
                                {
                                    ordenTerr = drDatos["DaneIE"].ToString().Substring(3, 3);
                                }
                                else
                                {
                                    ordenTerr = drDatos["OrdenTerritorial"].ToString().Equals("D") ? "000" :
                                        (drDatos["CodMunicipio"].ToString().Length >= 3 ? Funcion.Substr(drDatos["CodMunicipio"].ToString(), -3) : drDatos["CodMunicipio"].ToString());
                                }

                                for (int i = 0; i < codigos.Length; i++)
                                {
                                    if (codigos[i] == areaBanco)
                                        areaBancoIgual = false;
                                }
                                // A row is written only with a positive vacancy count and an area
                                // outside the excluded list; report types other than 1 and 2 write
                                // no detail line here.
                                if (numVacantes > 0 & areaBancoIgual)
                                {
                                    if (iTipoReporte == 1)
                                    {
                                        // Type 1 repeats the same line once per vacancy, so a row
                                        // with NumVacantes 3 gives three identical lines, each
                                        // counted in iNumReg.
                                        for (int j = 0; j < numVacantes; j++)
                                        {
                                            iNumReg++;

                                            // Status is updated on the first record and on every
                                            // 500th (500, 1000, ...), which limits database writes
                                            // on large files.
                                            if (iNumReg == 1 || iNumReg % 500 == 0)
                                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Procesando registros.. ");

                                            // Fields follow in a fixed order. Each is cut with
                                            // Substring when it reaches its width and ends with
                                            // sD: department 2, territorial code, zone, DaneIE 12,
                                            // establishment 50, DaneSede 12, site 50, area 2,
                                            // position code 4, position name 40, vacancy type 1,
                                            // cause 1, employee 12.
                                            oLinea.Clear();

                                            //change: Departamento
                                            oLinea.Append(((drDatos["CodDepartamento"].ToString().Length >= 2) ? drDatos["CodDepartamento"].ToString().Substring(0, 2) : drDatos["CodDepartamento"]) + sD);

                                            //change: Centro poblado
                                            oLinea.Append(ordenTerr + sD);

                                            oLinea.Append((drDatos["Zona"].ToString()) + sD);

                                            //change: DANEIE
                                            oLinea.Append((drDatos["DaneIE"].ToString().Length >= 12) ? drDatos["DaneIE"].ToString().Substring(0, 12) + sD : drDatos["DaneIE"]  + sD);

                                            //change: Establecimiento
                                            oLinea.Append((drDatos["Establecimiento"].ToString().Length >= 50) ? drDatos["Establecimiento"].ToString().Substring(0, 50) + sD : drDatos["Establecimiento"]  + sD);

                                            //change: DANESEDE
                                            oLinea.Append((drDatos["DaneSede"].ToString().Length >= 12) ? drDatos["DaneSede"].ToString().Substring(0, 12) + sD : drDatos["DaneSede"]  + sD);

                                            //change: Sede
                                            oLinea.Append((drDatos["Sede"].ToString().Length >= 50) ? drDatos["Sede"].ToString().Substring(0, 50) + sD : drDatos["Sede"]  + sD);


                                            //change: CODAREA
                                            string s1 = (drDatos["CodArea"].ToString().Length >= 2) ? drDatos["CodArea"].ToString().Substring(0, 2) : drDatos["CodArea"].ToString();
                                            oLinea.Append(s1 + sD);

                                            //change: CODIGO CARGO
                                            oLinea.Append((drDatos["CodCargoEmpresa"].ToString().Length >= 4) ? drDatos["CodCargoEmpresa"].ToString().Substring(0, 4) + sD : drDatos["CodCargoEmpresa"]  + sD);

                                            //change: CARGO
                                            oLinea.Append((drDatos["CargoEmpresa"].ToString().Length >= 40) ? drDatos["CargoEmpresa"].ToString().Substring(0, 40) + sD : drDatos["CargoEmpresa"]  + sD);

                                            //change: TIPO VACANTE
                                            oLinea.Append((drDatos["TipoVacante"].ToString().Length >= 1) ? drDatos["TipoVacante"].ToString().Substring(0, 1) + sD : drDatos["TipoVacante"]  + sD);

                                            //change: CODIGO CAUSAL
                                            oLinea.Append((drDatos["CodCausal"].ToString().Length >= 1) ? drDatos["CodCausal"].ToString().Substring(0, 1) + sD : drDatos["CodCausal"]  + sD);

                                            //change: CODIGO EMPLEADO
                                            oLinea.Append((drDatos["CodEmpleado"].ToString().Length >= 12) ? drDatos["CodEmpleado"].ToString().Substring(0, 12) + sD : drDatos["CodEmpleado"]  + sD);

                                            // A DBNull date gives an empty field; any other value
                                            // is cast to DateTime and written as dd/MM/yyyy. The
                                            // older query returns '' here, which Oracle treats as
                                            // NULL.
                                            oLinea.Append((drDatos["FechaIni"] != DBNull.Value ? ((DateTime)drDatos["FechaIni"]).ToString("dd/MM/yyyy") : "") + sD);

                                            // Each line ends with the 5009 configuration value,
                                            // cut to five characters and with no trailing
                                            // separator.
                                            oLinea.Append(((sSepDecimal.Length) > 5 ? sSepDecimal.Substring(0, 5) : sSepDecimal));

                                            if (bCterEspeciales)
                                                oLinea = prcHerramientas.ReemplazarCaracteresEspeciales(oLinea);

                                            // Detail lines use the flags true and false with a
                                            // zero total, and the returned value is not kept.
                                            prcHerramientas.EscribirLinea(oLinea, true, false, 0);
                                        }
                                    }
                                    else if (iTipoReporte == 2)
                                    {
                                        // Type 2 writes one line per qualifying row and carries
                                        // the count as a field instead of repeating the line.
                                        iNumReg++;

                                        if (iNumReg == 1 || iNumReg % 500 == 0)
                                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Procesando registros.. ");

                                        oLinea.Clear();

                                        //change: Departamento
                                        oLinea.Append(((drDatos["CodDepartamento"].ToString().Length >= 2) ? drDatos["CodDepartamento"].ToString().Substring(0, 2) : drDatos["CodDepartamento"]) + sD);

                                        //change: Centro poblado
                                        oLinea.Append(ordenTerr + sD);

                                        oLinea.Append((drDatos["Zona"].ToString()) + sD);

                                        //change: DANEIE
                                        oLinea.Append((drDatos["DaneIE"].ToString().Length >= 12) ? drDatos["DaneIE"].ToString().Substring(0, 12) + sD : drDatos["DaneIE"] + sD);

                                        //change: Establecimiento
                                        oLinea.Append((drDatos["Establecimiento"].ToString().Length >= 50) ? drDatos["Establecimiento"].ToString().Substring(0, 50) + sD : drDatos["Establecimiento"] + sD);

                                        //change: DANESEDE
                                        oLinea.Append((drDatos["DaneSede"].ToString().Length >= 12) ? drDatos["DaneSede"].ToString().Substring(0, 12) + sD : drDatos["DaneSede"] + sD);

                                        //change: Sede
                                        oLinea.Append((drDatos["Sede"].ToString().Length >= 50) ? drDatos["Sede"].ToString().Substring(0, 50) + sD : drDatos["Sede"] + sD);

                                        //change: CODAREA
                                        string s1 = (drDatos["CodArea"].ToString().Length >= 2) ? drDatos["CodArea"].ToString().Substring(0, 2) : drDatos["CodArea"].ToString();
                                        oLinea.Append(s1 + sD);

                                        //change: CODIGO CARGO
                                        oLinea.Append((drDatos["CodCargoEmpresa"].ToString().Length >= 4) ? drDatos["CodCargoEmpresa"].ToString().Substring(0, 4) + sD : drDatos["CodCargoEmpresa"] + sD);

                                        //change: CARGO
                                        oLinea.Append((drDatos["CargoEmpresa"].ToString().Length >= 40) ? drDatos["CargoEmpresa"].ToString().Substring(0, 40) + sD : drDatos["CargoEmpresa"] + sD);

                                        //change: TIPO VACANTE
                                        oLinea.Append((drDatos["TipoVacante"].ToString().Length >= 1) ? drDatos["TipoVacante"].ToString().Substring(0, 1) + sD : drDatos["TipoVacante"] + sD);

                                        //change: CODIGO CAUSAL
                                        oLinea.Append((drDatos["CodCausal"].ToString().Length >= 1) ? drDatos["CodCausal"].ToString().Substring(0, 1) + sD : drDatos["CodCausal"] + sD);

                                        //change: Numero Vacantes
                                        oLinea.Append((drDatos["NumVacantes"].ToString().Length >= 2) ? drDatos["NumVacantes"].ToString().Substring(0, 2) + sD : drDatos["NumVacantes"] + sD);

                                        // The preceding count field takes the place of type 1's
                                        // employee and date fields and is cut to two characters,
                                        // so 123 would be written as "12".
                                        oLinea.Append(((sSepDecimal.Length) > 5 ? sSepDecimal.Substring(0, 5) : sSepDecimal));

                                        if (bCterEspeciales)
                                            oLinea = prcHerramientas.ReemplazarCaracteresEspeciales(oLinea);

                                        prcHerramientas.EscribirLinea(oLinea, true, false, 0);
                                    }
                                }
                            }
                        }
                        // Runs on every successful pass, even with zero records, after all detail
                        // lines, so the count is final; it is formatted by LPad with width 6 and
                        // '0'.
                        prcHerramientas.SobreEscribir(1, Funcion.LPad(iNumReg.ToString(), 6, '0'));

                        // With no records the file is neither finished nor stored, yet the request
                        // still ends as Terminado.
                        if (iNumReg > 0)
                        {
                            // TerminarGeneracionArchivo closes the file before
                            // InsertarArchivoPlano stores it with extension "txt", and each step
                            // is preceded by a status update.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");
                        }
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                    }
                    catch (ApplicationException Excepcion)
                    {
                        // Both handlers behave the same: EventoCatch receives the engine, the
                        // exception, the module and the full class name, and its result becomes
                        // the Cancelado message.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, UtilHGPrc.EventoCatch(Motor, Excepcion, sModulo, (sEspacioNombres + "." + sNombreClase)));
                    }
                    catch (Exception e)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, UtilHGPrc.EventoCatch(Motor, e, sModulo, (sEspacioNombres + "." + sNombreClase)));
                    }
                    finally
                    {
                        // Closes only an open connection; an early failure may leave it unopened.
                        if (dcnConec.State == ConnectionState.Open)
                            dcnConec.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Método que inicializa la clase con los parámetros del reporte
        /// </summary>
        /// <param name="ParamXML">XML con paràmetros de entrada de la 'peticiòn'</param>
        /// <param name="pCodPeticion">Código de la petición</param>
        /// <param name="CterEspeciales">Indicador de reemplazo de còdigos especiales</param>
        /// <param name="ArchivoBase">Indicador de archivo base</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // The arguments are stored before any database work, so later status updates use this
            // request code.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            //Inicializa las clases de peticion, proceso y dan formato al parámetro
            bdPeticion = new PeticionBD(Motor);

            // The request is marked as started before the XML is parsed, so a deserialization
            // failure leaves it in this state and propagates to the caller.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // Produces the PeticionReporte whose parameters 0 and 1 Ejecutar and the query
            // builders read.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            prcHerramientas = new HerramientasReportes(Motor);
        }

        /// <summary>
        /// Método para hacer la consulta de los datos
        /// </summary>
        private void ObtenerInformacionBancaria(IDbCommand dcSel)
        {
            // Position codes from entry 5025 are quoted for an IN list, so "A,B" becomes "'A','B'"
            // with embedded single quotes doubled, and the fallback "0" becomes "'0'".
            string codigosCargo = Motor.LeerConfiguracion(5025, "0");
            string[]arrCargos = codigosCargo.Split(',');
            codigosCargo = "";            

            for (int i = 0; i < arrCargos.Length; i++)
            {
                if((i + 1) < arrCargos.Length)
                    codigosCargo = codigosCargo + "'" + arrCargos[i].Replace("'", "''") + "',";
                else
                    codigosCargo = codigosCargo + "'" + arrCargos[i].Replace("'", "''") + "'";
            }

            // Grades from 5022 are quoted the same way below, while the 5024 contract levels are
            // inserted into the SQL exactly as configured.
            string parametros = Motor.LeerConfiguracion(5022, "0");
            string parametrosConNivelCont = Motor.LeerConfiguracion(5024, "0");
            string[] arrGrados = parametros.Split(',');
            parametros = "";
            for (int i = 0; i < arrGrados.Length; i++)
            {
                if ((i + 1) < arrGrados.Length)
                    parametros = parametros + "'" + arrGrados[i].Replace("'", "''") + "',";
                else
                    parametros = parametros + "'" + arrGrados[i].Replace("'", "''") + "'";
            }

            // One row per position in a dependency of an active structure, for positions with a
            // BANCOEXCEL_CARGO alias entry. CODAREA is '23' for positions in the 5025 list,
            // otherwise the area alias of the dependency type. NUMVACANTES is OCURRENCIACARGO
            // minus CARGOSOCUPADOS_FREO at the cut date for codes 1, 2 and 4, minus the distinct
            // employee, dependency and position combinations of record type 1 or 2 with a 5022
            // grade whose link was confirmed retired by the cut date. For example, 5 - (1+1+0) - 1
            // = 2.
            dcSel.CommandText = "SELECT\r\n" +
                                    "C.CODDEPARTAMENTO,\r\n" +
                                    "C.CODCIUDAD CODMUNICIPIO, \r\n" +
                                    "EP.ORDENTERRITORIAL,\r\n" +
                                    "DP2.CODALTERNO AS DANEIE, \r\n" +
                                    "DP2.DEPENDENCIA AS ESTABLECIMIENTO, \r\n" +
                                    "DP3.CODALTERNO AS DANESEDE,\r\n" +
                                    "DP3.DEPENDENCIA SEDE,\r\n" +
                                    "CASE WHEN CD.CODCARGOEMPRESA IN ( " + codigosCargo + " ) THEN " +
						                "'23' " +
					                "ELSE " +
						                Motor.Sql.Owner() + "ALIASNUMERO_FRTH('BANCOEXCEL_AREA2',DP1.CODDEPENDENCIATIPO ) " +
                                    "END CODAREA, \r\n" +
                                    "CASE WHEN " + Motor.Sql.Owner() + "AliasNumero_FRTH('BANCOEXCEL_ZONA',DP4.CODDEPENDENCIATIPO) IS NULL THEN " + Motor.Sql.ConvChar("DP4.CODDEPENDENCIATIPO") + " ELSE " + Motor.Sql.Owner() + "AliasNumero_FRTH('BANCOEXCEL_ZONA',DP4.CODDEPENDENCIATIPO) END Zona, " + 
                                    Motor.Sql.Owner() + "ALIASNUMERO_FRTH('BANCOEXCEL_CARGO',CD.CODCARGOEMPRESA) CODCARGOEMPRESA, \r\n" +                                    
                                    "CE.CARGOEMPRESA,\r\n" +
                                    "2 TIPOVACANTE,  \r\n" +
                                    "0 CODCAUSAL,\r\n" +
                                   "(CD.OCURRENCIACARGO - (  \r\n" +
										"" + Motor.Sql.Owner() + "CARGOSOCUPADOS_FREO(CD.CODDEPENDENCIA,CD.CODCARGOEMPRESA," + Motor.CrearParam(dcSel, "FechaCorte", DbType.Date) + ",1) +\r\n" +
                                        "" + Motor.Sql.Owner() + "CARGOSOCUPADOS_FREO(CD.CODDEPENDENCIA,CD.CODCARGOEMPRESA," + Motor.NombreParam("FechaCorte") + ",2) +\r\n" +
                                        "" + Motor.Sql.Owner() + "CARGOSOCUPADOS_FREO(CD.CODDEPENDENCIA,CD.CODCARGOEMPRESA," + Motor.NombreParam("FechaCorte") + ",4) ) - \r\n" +
                                        "(SELECT " +
                                            "COUNT(*) " +
                                        "FROM (SELECT " +
                                                "DISTINCT(VD.CODEMPLEADO), " +
                                                "VD.CODDEPENDENCIA, " +
                                                "VD.CODCARGOEMPRESA, " +
                                                "MAX(VD.FECHAINI) " +
                                            "FROM VINCULACIONDET_TPP VD " +
                                            "WHERE 1 = 1 " +
                                                "AND VD.TIPOREG IN (1,2) " +
                                                "AND VD.GRADO IN ( " + parametros + " ) " +
                                                "AND VD.FECHAINI IS NOT NULL " +
                                                "AND EXISTS(SELECT 'X' FROM VINCULACION_TPP V " +
                                                "WHERE 1 = 1 " +
                                                "AND V.NUMVINCULACION = VD.NUMVINCULACION " +
                                                "AND V.RETIROFECHA <= " + Motor.NombreParam("FechaCorte") + " " +
                                                "AND v.RetiroConfirmado = 'S') " +
                                            "GROUP BY VD.CODEMPLEADO, VD.CODDEPENDENCIA, VD.CODCARGOEMPRESA ) VD " +
                                        "WHERE 1 = 1 " +
                                        "AND CD.CODDEPENDENCIA = VD.CODDEPENDENCIA " +
                                        "AND VD.CODCARGOEMPRESA = CD.CODCARGOEMPRESA " +
                                    ") " +
                                ") NUMVACANTES,                                                     \r\n" +
                                "0 CODEMPLEADO,\r\n" +
                                "'' FECHAINI  \r\n" +
                                "FROM " +
                                    "CARGODEPENDENCIA_TEO CD " +
                                        "INNER JOIN DEPENDENCIA_TEO DP1 ON DP1.CODDEPENDENCIA = CD.CODDEPENDENCIA \r\n" +
                                        "INNER JOIN DEPENDENCIA_TEO DP2 ON DP2.CODDEPENDENCIA = " + Motor.Sql.Owner() + "DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,1) \r\n" +
                                        "INNER JOIN DEPENDENCIA_TEO DP3 ON DP3.CODDEPENDENCIA = " + Motor.Sql.Owner() + "DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,4) \r\n" +
                                        "LEFT  JOIN DEPENDENCIA_TEO DP4 ON DP4.CODDEPENDENCIA = " + Motor.Sql.Owner() + "DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,16) \r\n" +
                                        "INNER JOIN ESTRUCTURA_TEO EST ON EST.CODESTRUCTURA = DP1.CODESTRUCTURA \r\n" +
                                        "INNER JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1 " +
                                        "INNER JOIN CIUDAD_TH C ON C.CODCIUDAD = EP.CODCIUDAD \r\n" +
                                        "INNER JOIN CARGOEMPRESA_TPP CE ON CD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA \r\n" +
                                "WHERE 1 = 1 \r\n" +
                                    "AND EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'BANCOEXCEL_CARGO' AND CODENTRADA = CD.CODCARGOEMPRESA ) \r\n" +
                                    "AND EST.ESTADO = 'A' \r\n" +
									"AND CD.OCURRENCIACARGO > \r\n" +
									"(SELECT COUNT(*) FROM VINCULACIONDET_TPP VD\r\n" +
                                            "WHERE 1 = 1 \r\n" +
                                            "AND CD.CODDEPENDENCIA = VD.CODDEPENDENCIA \r\n" +
                                            "AND VD.CODCARGOEMPRESA = CD.CODCARGOEMPRESA \r\n" +
                                            "AND VD.GRADO NOT IN ( " + parametros + " ) \r\n" +
                                            "AND VD.FECHAINI IS NOT NULL \r\n" +
                                            "AND VD.FECHAINI <= " + Motor.NombreParam("FechaCorte") + " \r\n" +
                                            "AND (VD.FECHAFIN >= " + Motor.NombreParam("FechaCorte") + " OR VD.FECHAFIN IS NULL) \r\n" +                                           
                                            "AND VD.CODNIVELCONTRATACION IN ( " + parametrosConNivelCont + " )\r\n" +
                                            "AND NOT EXISTS(SELECT 'X' FROM VINCULACION_TPP V\r\n" +
                                                "WHERE V.NUMVINCULACION = VD.NUMVINCULACION\r\n" +
                                                "AND V.RETIROFECHA <= " + Motor.NombreParam("FechaCorte") + "\r\n" +
                                                "AND V.RETIROCONFIRMADO = 'S') \r\n" +
                                         ")";        

            // The WHERE clause keeps rows whose OCURRENCIACARGO exceeds the links outside the 5022
            // grades that are active at the cut date, have a 5024 contract level and no confirmed
            // retirement by then. A kept row can still compute zero or fewer vacancies, which
            // Ejecutar skips. FechaCorte is created once by CrearParam and referenced elsewhere
            // through NombreParam, so this one value from request parameter 1 serves every
            // reference.
            Motor.ValorParam(dcSel, "FechaCorte", oPeticionReporte.ResultadoParametro(1));

            // IDbCommand.CommandTimeout is in seconds, so the query may run for up to 1000
            // seconds.
            dcSel.CommandTimeout = 1000;
        }

        /// <summary>
        /// Calcula las vacantes por dependencia y cargo según las ocurrencias (NUEVA LÓGICA)
        /// </summary>
        private void ObtenerDependenciasVacantes(IDbCommand dcSel, int tipoReporte)
        {            
            // Newer logic: one row per position occurrence in a dependency whose latest state at
            // the cut date is 1 or 2.
            string query = "";
            // This exact fragment is searched for and replaced below, so its text must match the
            // one inside select.
            string numVacantes = ", 1 NUMVACANTES";
            string orderBy = "";
            string select = "CODDEPARTAMENTO, CODMUNICIPIO, ORDENTERRITORIAL, DANEIE, " +
                            "ESTABLECIMIENTO, DANESEDE, SEDE, CODAREA, ZONA, " +
                            "CODCARGOEMPRESA, CARGOEMPRESA, TIPOVACANTE, CODCAUSAL" +
                            numVacantes + ", CODEMPLEADO, FECHAINI";

            // For type 2, the column list without the count becomes a GROUP BY and the count
            // becomes COUNT(*), so three occurrences with identical columns collapse into one row
            // with NUMVACANTES 3. Type 1 keeps the literal 1 for each occurrence, and orderBy
            // stays empty.
            if (tipoReporte == 2)
            {
                orderBy = " GROUP BY " + select.Replace(numVacantes, "");
                select = select.Replace(numVacantes, ", COUNT(*) NUMVACANTES");
            }

            // UltimaOcurrencia ranks each occurrence's history entries valid at the cut date by
            // newest start, and UltimaOcurrenciaCorte keeps rank 1. OcurrenciaCubrimiento takes
            // state-4 entries starting on or after the last state-2 start up to the cut date and
            // before the next state-2 start after it; the Final CTE keeps the earliest.
            // CaracteristicaActiva keeps the most recently updated characteristic covering the cut
            // date. CargoEmpresa limits positions to cargo types 1 and 2, and AliasNumero loads
            // the three BANCOEXCEL mappings.
            query = " " +
                "WITH  " +
                "UltimaOcurrencia AS ( " +
                "	SELECT  " +
                "	OH.numvinculacion, " +
                "	OH.codocurrencia, " +
                "	OH.codocurrenciahistoria, " +
                "	OH.codestadoocurrencia, " +
                "	OH.fechaini, " +
                "	OH.fechafin, " +
                "	ROW_NUMBER() OVER ( " +
                "	PARTITION BY OH.CODOCURRENCIA " +
                "	ORDER BY OH.FECHAINI DESC " +
                "	) AS RN " +
                "	FROM ocurrenciahistoria_teo OH " +
                "	WHERE  " +
                "	OH.fechaini <= " + Motor.CrearParam(dcSel, "FechaCorte", DbType.Date) + " " +
                "	  AND (OH.fechafin IS NULL OR OH.fechafin >= " + Motor.NombreParam("FechaCorte") + ") "+
                "), " +
                "UltimaOcurrenciaCorte AS ( " +
                "	SELECT * " +
                "	FROM UltimaOcurrencia " +
                "	WHERE rn = 1 " +
                "), " +
                "OcurrenciaCubrimiento AS ( " +
                "	SELECT " +
                "		oh.codocurrencia, " +
                "		oh.codocurrenciahistoria, " +
                "		ROW_NUMBER() OVER ( " +
                "			PARTITION BY oh.codocurrencia " +
                "			ORDER BY oh.fechaini ASC " +
                "		) AS rn " +
                "	FROM OcurrenciaHistoria_TEO oh " +
                "	JOIN ( " +
                "		SELECT  " +
                "			codocurrencia, " +
                "			MAX(fechaini) AS fechaini_vacante " +
                "		FROM OcurrenciaHistoria_TEO " +
                "		WHERE codestadoocurrencia = 2 " +
                "		  AND fechaini <= " + Motor.NombreParam("FechaCorte") + " " +
                "		GROUP BY codocurrencia " +
                "	) vac ON vac.codocurrencia = oh.codocurrencia " +
                "	LEFT JOIN ( " +
                "		SELECT  " +
                "			codocurrencia, " +
                "			MIN(fechaini) AS fechafin_vacante " +
                "		FROM OcurrenciaHistoria_TEO " +
                "		WHERE codestadoocurrencia = 2 " +
                "		  AND fechaini > " + Motor.NombreParam("FechaCorte") + " " +
                "		GROUP BY codocurrencia " +
                "	) vdp ON vdp.codocurrencia = oh.codocurrencia " +
                "	WHERE oh.codestadoocurrencia = 4  " +
                "	  AND oh.fechaini >= vac.fechaini_vacante " +
                "	  AND (vdp.fechafin_vacante IS NULL OR oh.fechaini < vdp.fechafin_vacante) " +
                "), " +
                "OcurrenciaCubrimientoFinal AS ( " +
                "	SELECT codocurrencia, codocurrenciahistoria " +
                "	FROM OcurrenciaCubrimiento " +
                "	WHERE rn = 1 " +
                "), " +
                "CaracteristicaActiva AS ( " +
                "	SELECT codocurrencia, " +
                "		   vacantedefinitivacontinuidad, " +
                "		   vacantetemporalprorroga " +
                "	FROM ( " +
                "		SELECT  " +
                "			ca.codocurrencia, " +
                "			ca.vacantedefinitivacontinuidad, " +
                "			ca.vacantetemporalprorroga, " +
                "			ROW_NUMBER() OVER ( " +
                "				PARTITION BY ca.codocurrencia  " +
                "				ORDER BY ca.fechaactualizacion DESC " +
                "			) AS rn " +
                "		FROM CARACTERISTICAOCURRENCIA_TEO ca " +
                "		JOIN OcurrenciaHistoria_TEO oh  " +
                "			ON oh.codocurrencia = ca.codocurrencia " +
                "		   AND oh.codocurrenciahistoria = ( " +
                "			   SELECT MAX(oh2.codocurrenciahistoria) " +
                "			   FROM OcurrenciaHistoria_TEO oh2 " +
                "			   WHERE oh2.codocurrencia = ca.codocurrencia " +
                "				 AND oh2.fechaini <= " + Motor.NombreParam("FechaCorte") + " " +
                "				 AND (oh2.fechafin IS NULL OR oh2.fechafin >= " + Motor.NombreParam("FechaCorte") + ") " +
                "		   ) " +
                "		WHERE ( " +
                "			(ca.fechafinal IS NOT NULL AND " + Motor.NombreParam("FechaCorte") + " BETWEEN ca.fechainicial AND ca.fechafinal) " +
                "			OR (ca.fechafinal IS NULL AND ca.fechainicial <= " + Motor.NombreParam("FechaCorte") + " AND oh.codestadoocurrencia = 1) " +
                "		) " +
                "	) " +
                "	WHERE rn = 1 " +
                "), " +
                "CargoEmpresa AS ( " +
                "	SELECT CE.CODCARGOEMPRESA, CE.CARGOEMPRESA , C.CODCARGOTIPO, CT.CARGOTIPO FROM  " +
                "	cargo_tpp C " +
                "	INNER JOIN cargoempresa_tpp CE ON C.CODCARGO = CE.CODCARGO " +
                "	INNER JOIN cargotipo_tpp CT ON C.CODCARGOTIPO = CT.CODCARGOTIPO " +
                "	WHERE C.CODCARGOTIPO IN (1,2) " +
                "), " +
                "AliasNumero AS (" +
                "   Select a.CodAliasNumero AS CODIGOBANCO, a.CodEntrada AS CODDEPENDENCIATIPO, A.CODSALIDA " +
                "   from AliasNumeroDet_th A " +
                "   Where a.CodAliasNumero IN('BANCOEXCEL_AREA2','BANCOEXCEL_ZONA','BANCOEXCEL_CARGO')" +
                ") " +
                "SELECT " + select + " FROM ( " +
                "SELECT  " +
                "C.CODDEPARTAMENTO, C.CODCIUDAD CODMUNICIPIO,  " +
                "EP.ORDENTERRITORIAL, " +
                "DP2.CODALTERNO AS DANEIE,  " +
                "DP2.DEPENDENCIA AS ESTABLECIMIENTO,  " +
                "DP3.CODALTERNO AS DANESEDE, " +
                "DP3.DEPENDENCIA SEDE, " +
                "CASE WHEN CO.CODCARGOEMPRESA IN ( '9003' ) THEN  '23' ELSE AN1.CODSALIDA END CODAREA, " +
                "CASE WHEN AN4.CODSALIDA IS NULL THEN TO_CHAR(DP4.CODDEPENDENCIATIPO) ELSE AN4.CODSALIDA END ZONA, " +
                "AN0.CODSALIDA AS CODCARGOEMPRESA, " +
                "CE.CARGOEMPRESA, 2 TIPOVACANTE, 0 CODCAUSAL, " +
                "CASE WHEN OC.CODESTADOOCURRENCIA IN (1,2) THEN 1 ELSE 0 END AS NUMVACANTES, " +
                "0 CODEMPLEADO,  " +
                "'' FECHAINI, " +
                "OC.FECHAINI AS FIO, " +
                "OC.CODESTADOOCURRENCIA, " +
                "OC.FECHAFIN, " +
                "DP1.DEPENDENCIA AS LOCALIDAD, " +
                "DP4.DEPENDENCIA AREA " +
                "FROM  " +
                "CARGODEPOCURRENCIA_TEO CO  " +
                "INNER JOIN CargoEmpresa CE ON CO.CODCARGOEMPRESA = CE.CODCARGOEMPRESA " +
                "INNER JOIN Dependencia_TEO DP1 ON DP1.coddependencia = CO.coddependencia AND DP1.activa = 'S' " +
                "INNER JOIN DEPENDENCIA_TEO DP2 ON DP2.CODDEPENDENCIA = DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,1) AND DP2.activa = 'S' " +
                "INNER JOIN DEPENDENCIA_TEO DP3 ON DP3.CODDEPENDENCIA = DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,4) AND DP3.activa = 'S' " +
                "LEFT  JOIN DEPENDENCIA_TEO DP4 ON DP4.CODDEPENDENCIA = DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,16) AND DP4.activa = 'S' " +
                "INNER JOIN Estructura_TEO EST ON DP1.codEstructura = EST.codEstructura AND EST.estado = 'A' " +
                "INNER JOIN UltimaOcurrenciaCorte OC ON OC.codocurrencia = CO.codocurrencia " +
                "LEFT JOIN OcurrenciaCubrimientoFinal OCB ON OCB.codocurrencia = CO.codocurrencia " +
                "LEFT JOIN CaracteristicaActiva CA ON CA.codocurrencia = CO.codocurrencia " +
                "LEFT JOIN AliasNumero AN0 ON CO.CODCARGOEMPRESA = AN0.CODDEPENDENCIATIPO AND AN0.CODIGOBANCO = 'BANCOEXCEL_CARGO' " +
                "LEFT JOIN AliasNumero AN1  ON DP1.CODDEPENDENCIATIPO = AN1.CODDEPENDENCIATIPO AND AN1.CODIGOBANCO = 'BANCOEXCEL_AREA2' " +
                "LEFT JOIN AliasNumero AN4  ON DP4.CODDEPENDENCIATIPO  = AN4.CODDEPENDENCIATIPO AND AN4.CODIGOBANCO = 'BANCOEXCEL_ZONA' " +
                "INNER JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1 " +
                "INNER JOIN CIUDAD_TH C ON C.CODCIUDAD = EP.CODCIUDAD " +
                "WHERE  " +
                "CE.codcargotipo IN (1,2) " +
                ") VD WHERE  VD.CODESTADOOCURRENCIA IN (1,2) " + orderBy + " ";

            // In the inner query CODAREA is '23' for position '9003' and the area alias otherwise.
            // ZONA falls back to the raw dependency type of the type-16 ancestor when it has no
            // alias, and only active dependencies are joined; the outer WHERE keeps states 1 and
            // 2.
            dcSel.CommandText = query;
            // As in the older query, a single FechaCorte value from request parameter 1 serves
            // every reference to it.
            Motor.ValorParam(dcSel, "FechaCorte", oPeticionReporte.ResultadoParametro(1));
            dcSel.CommandTimeout = 1000;
        }

        /// <summary>
        /// Writes the detail lines of the newer path and returns how many rows were read, one
        /// record per row. Unlike the older loop, it has no excluded-area list, no positive-count
        /// check and no repetition per vacancy; any type other than 2 uses the type 1 layout.
        /// </summary>
        private int Reporte6020(int iTipoReporte, IDataReader drDatos)
        {
            int iNumReg = 0;
            // Counts the lines held in bufferSalida since the last write.
            int contadorBloque = 0;
            StringBuilder oLinea = new StringBuilder();
            StringBuilder bufferSalida = new StringBuilder(400000);

            // The same entry Ejecutar reads, read again here rather than passed in.
            string sSepDecimal = Motor.LeerConfiguracion(5009, "0");
            bool esTipo2 = iTipoReporte == 2;

            while (drDatos.Read())
            {
                // --------- Orden territorial ----------
                string daneIE = drDatos["DaneIE"].ToString();
                string ordenTerr;

                // Same territorial rule as the older loop: "123456789012" gives "456"; otherwise
                // "000" for OrdenTerritorial "D", or the municipality code through Funcion.Substr.
                if (daneIE.Length > 5)
                {
                    ordenTerr = daneIE.Substring(3, 3);
                }
                else
                {
                    var codMun = drDatos["CodMunicipio"].ToString();
                    var ordenTerrDB = drDatos["OrdenTerritorial"].ToString();

                    ordenTerr = ordenTerrDB.Equals("D")
                        ? "000"
                        : (codMun.Length >= 3 ? Funcion.Substr(codMun, -3) : codMun);
                }

                // Every row counts, so iNumReg equals the number of lines produced.
                iNumReg++;

                // First row and every 500th; the message includes the running count.
                if (iNumReg == 1 || iNumReg % 500 == 0)
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, $"Procesando registros... ({iNumReg})");

                // ---------- Línea ----------
                oLinea.Clear();
                // Same field order and widths as the older loop, built with Trunc, which also
                // turns DBNull into an empty field; Zona is written untruncated.
                oLinea.Append(Trunc(drDatos["CodDepartamento"], 2)).Append(";")
                      .Append(ordenTerr).Append(";")
                      .Append(drDatos["Zona"]).Append(";")
                      .Append(Trunc(drDatos["DaneIE"], 12)).Append(";")
                      .Append(Trunc(drDatos["Establecimiento"], 50)).Append(";")
                      .Append(Trunc(drDatos["DaneSede"], 12)).Append(";")
                      .Append(Trunc(drDatos["Sede"], 50)).Append(";")
                      .Append(Trunc(drDatos["CodArea"], 2)).Append(";")
                      .Append(Trunc(drDatos["CodCargoEmpresa"], 4)).Append(";")
                      .Append(Trunc(drDatos["CargoEmpresa"], 40)).Append(";")
                      .Append(Trunc(drDatos["TipoVacante"], 1)).Append(";")
                      .Append(Trunc(drDatos["CodCausal"], 1)).Append(";");

                // Solo cambia la parte variable
                if (esTipo2)
                {
                    // Type 2 ends with the count cut to two characters.
                    oLinea.Append(Trunc(drDatos["NumVacantes"], 2)).Append(";");
                }
                else
                {
                    // Every other type ends with the employee code cut to 12 and the start date as
                    // dd/MM/yyyy, empty when DBNull; a non-null FechaIni is cast to DateTime.
                    oLinea.Append(Trunc(drDatos["CodEmpleado"], 12)).Append(";")
                          .Append(drDatos["FechaIni"] != DBNull.Value
                                     ? ((DateTime)drDatos["FechaIni"]).ToString("dd/MM/yyyy")
                                     : "")
                          .Append(";");
                }

                // Same closing field as the older path: the 5009 value cut to five characters,
                // with no trailing separator.
                oLinea.Append(Trunc(sSepDecimal, 5));

                if (bCterEspeciales)
                    oLinea = prcHerramientas.ReemplazarCaracteresEspeciales(oLinea);

                // AppendLine adds Environment.NewLine after each line, so each EscribirLinea call
                // receives a block of many lines as one string.
                bufferSalida.AppendLine(oLinea.ToString());
                contadorBloque++;

                // Flush cada 1000 registros
                if (contadorBloque >= 1000)
                {
                    // Every 1000 lines the block is written and the buffer and counter reset; 2500
                    // rows give writes of 1000, 1000 and a final 500.
                    prcHerramientas.EscribirLinea(bufferSalida, true, false, 0);
                    bufferSalida.Clear();
                    contadorBloque = 0;
                }
            }

            // Flush final
            if (bufferSalida.Length > 0)
                prcHerramientas.EscribirLinea(bufferSalida, true, false, 0);

            // Ejecutar uses this as iNumReg for the count and for the decision to store the file.
            return iNumReg;
        }

        /// <summary>
        /// Trunca un valor a una longitud máxima
        /// </summary>
        private static string Trunc(object valor, int maxLen)
        {
            // Null and DBNull both give an empty string, so database nulls become empty fields.
            if (valor == null || valor == DBNull.Value)
                return string.Empty;

            // Cuts only longer text: Trunc("ABCDE", 2) is "AB" and Trunc("AB", 5) is "AB".
            string s = valor.ToString();
            return s.Length > maxLen ? s.Substring(0, maxLen) : s;
        }
    }
}
