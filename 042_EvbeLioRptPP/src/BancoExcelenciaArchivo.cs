/*
 * Builds a semicolon-delimited plain-text report from a stored report request and saves it against
 * that request, updating the request's status as it runs. Inicializar must run first. It records
 * the request code and options, deserializes the request's XML parameters, and creates the status
 * writer and the file helper that Ejecutar relies on. Ejecutar then has ObtenerInformacionBancaria
 * prepare the main query, writes one header line from the request row and one data line per query
 * row, writes the zero-padded row count at position 1, and inserts the finished file. An exception
 * raised during generation is caught and leaves the request in the error state.
 */
#region namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

#endregion

namespace EvbeLio.Rpt.PP
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Report generator that gets its database engine (Motor) through BaseBD and is driven through
    /// the IArchivosPLanos calls Inicializar and then Ejecutar.
    /// </summary>
    public class BancoExcelenciaArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Runtime class name. It is the base name passed to inicializarGeneracionArchivo and part
        /// of the source text given to the error handler.
        /// </summary>
        private string sNombreClase;
        /// <summary>
        /// Module code handed to UtilHGPrc.EventoCatch when an exception is logged.
        /// </summary>
        private string sModulo;
        /// <summary>
        /// Runtime namespace, used to derive sModulo and to build the qualified class name reported
        /// on errors.
        /// </summary>
        private string sEspacioNombres;
        /// <summary>
        /// Request code set by Inicializar. It keys every status change, the header query and the
        /// final file insert.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Request parameters XML exactly as received. The parsed form used by the code is
        /// oPeticionReporte.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// When true, each header and data line goes through ReemplazarCaracteresEspeciales before
        /// it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when file generation starts and when the file is inserted, so both calls see
        /// the same setting.
        /// </summary>
        private bool bArchivoBase;

        /// <summary>
        /// Writes request status changes. It is null until Inicializar runs, and the catch blocks
        /// in Ejecutar depend on it.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized request parameters. The code reads parameter 0 as the cut-off date and
        /// parameter 1 as the numeric report type (1 or 2).
        /// </summary>
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// File-writing helper. It stays null until Inicializar creates it, so Ejecutar cannot
        /// write anything before that call.
        /// </summary>
        private HerramientasReportes prcHerramientas = null;
        /// <summary>
        /// Utility instance whose LPad builds the fixed-width pieces: the six-character header
        /// filler and the zero-padded row count.
        /// </summary>
        private UtilHG Funcion = null;

        /// <summary>
        /// Only stores the engine and derives naming values. Request data arrives later through
        /// Inicializar.
        /// </summary>
        public BancoExcelenciaArchivo(HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // base.GetType() returns the runtime type of the object, so a derived class would
            // report its own name and namespace here.
            sNombreClase = base.GetType().Name;
            sEspacioNombres = base.GetType().Namespace;
            // The module is the last two characters of the runtime type's namespace, for example
            // "PP" for EvbeLio.Rpt.PP.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
            // Created here, so it is ready before Ejecutar uses it for padding.
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload. This
        /// lets it be used wherever a callback taking one object is expected.
        /// </summary>
        public void Ejecutar(object o)
        {
            // All work and all error handling happen in the parameterless overload.
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation: prepare the main query, write the header line, stream the
        /// data rows into the file, write the control count, then finish and insert the file.
        /// Status changes mark progress along the way. Any caught exception turns into an error
        /// status instead of propagating, so callers learn the outcome from the request status.
        /// </summary>
        public void Ejecutar()
        {
            // Field separator for header and data lines. The last field of each data line gets no
            // trailing separator.
            string delimitador = ";";

            // One builder is reused for the header and for every data line. It is reassigned when
            // special-character replacement returns a builder.
            StringBuilder sb;

            // One connection serves both the header command and the main command. The finally
            // block closes it if it is still open, and the using block disposes it.
            using (IDbConnection dcConection = Motor.CrearConnection())
            {
                // dcSel is bound to the shared connection and receives its SQL, parameters and
                // timeout from ObtenerInformacionBancaria.
                using (IDbCommand dcSel = Motor.CrearCommand(dcConection))
                {
                    try
                    {
                        // Runs before the output file is started. If building the query fails (for
                        // example a non-numeric report type), no generation begins and the catch
                        // records the error.
                        ObtenerInformacionBancaria(dcSel);
						
                        // Starts the output using the class name and the class name plus "XML". It
                        // must come before any EscribirLinea or GenerarNodoGuia call.
                        prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
                        // Line counter passed to and returned from EscribirLinea for the header
                        // write.
                        long Linea = 0;
						
                        // A separate command for the header query, so the parameters already
                        // placed on dcSel stay untouched.
                        using (IDbCommand dc = Motor.CrearCommand())
                        {
                            sb = new StringBuilder();
                            // Header query: the entity name of company 1, the request code, and
                            // the request date formatted as DDMMYYYY. The rownum = 1 filter allows
                            // at most one row.
                            dc.CommandText = "select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, " +
                                              "pet.codpeticion, " +
                                              "to_char(pet.fecha,'DDMMYYYY') " +
                                              "from peticion_th pet " +
                                              "where pet.codpeticion = " + CodPeticion.ToString() + "and rownum = 1 group by pet.codpeticion, pet.fecha";
                            // This command is created without a connection, so it has to be
                            // attached to the shared one before it runs.
                            dc.Connection = dcConection;

                            using (IDataReader dr = dc.ExecuteReader())
                            {
                                // Because of rownum = 1, this loop writes at most one header line.
                                // It writes none if the request row is not found.
                                while (dr.Read())
                                {
                                    // Empties the builder before the header fields are appended.
                                    sb.Remove(0, sb.Length);
                                    sb.Append(dr.GetValue(0) + delimitador); //entidad
                                    sb.Append(dr.GetValue(1) + delimitador); //codpeticion
                                    sb.Append(dr.GetValue(2) + delimitador); //fecha
                                    // Pads a single pipe to width six with pipes, giving a fixed
                                    // six-character filler at the end of the header.
                                    sb.Append(Funcion.LPad("|", 6, Convert.ToChar("|"))); //relleno de 6
                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                    // Receives the reader positioned on the header row, before
                                    // that row's line is written.
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    // Written with both flags true, and the updated counter is
                                    // kept in Linea.
                                    Linea = prcHerramientas.EscribirLinea(sb, true, true, Linea);
                                }
                            }
                        }

                        // Same report type that ObtenerInformacionBancaria used to choose the
                        // query. Here it decides which trailing fields each data line gets.
                        int iTipoReporte = int.Parse(((object)oPeticionReporte.ResultadoParametro(1)).ToString());

                        // Setting 5009, defaulting to "0". It becomes the final field of every
                        // data line, cut to five characters: "1234567" is written as "12345".
                        string sCodigoCausalRetiro = Motor.LeerConfiguracion(5009, "0");
                        // Setting 5016, defaulting to "N". Only the exact value "S" turns on the
                        // Tipo override below.
                        string sVinculacionNovedadRetiro = Motor.LeerConfiguracion(5016, "N");

                        // Opened explicitly before the main reader runs. The finally block closes
                        // it if it is still open.
                        dcConection.Open();
                        // Runs the query prepared by ObtenerInformacionBancaria. Column names read
                        // below must match that query's aliases.
                        using (IDataReader dr = Motor.EjecutarReader(dcSel))
                        {
                            // Counts data rows. The count drives progress updates, the control
                            // count and whether the file is inserted.
                            int numFila = 0;
                            while (dr.Read())
                            {
                                numFila++;

                                // Progress is reported on the first row and on every 500th row.
                                // For 1,234 rows that means updates at rows 1, 500 and 1000.
                                if (numFila == 1 || numFila % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, string.Format("Procesando registro. NumFila={0} ", numFila));

                                // Resets the builder so each data line starts empty.
                                sb.Clear();

                                // Every fixed-width field uses the same rule: if the text is at
                                // least N characters long, keep the first N; otherwise append the
                                // raw value, and a DBNull concatenates as an empty string. For
                                // example, department "05001" with N = 2 becomes "05".
                                sb.Append((dr["CodDepartamento"].ToString().Length >= 2 ? dr["CodDepartamento"].ToString().Substring(0, 2) : dr["CodDepartamento"]) + delimitador); //codigo dpto
                                // City code is cut to three characters.
                                sb.Append((dr["CodCiudadUbicacionLaboral"].ToString().Length >= 3 ? dr["CodCiudadUbicacionLaboral"].ToString().Substring(0, 3) : dr["CodCiudadUbicacionLaboral"]) + delimitador); //codigo ciudad
                                // School code is cut to twelve characters.
                                sb.Append((dr["DaneIE"].ToString().Length >= 12 ? dr["DaneIE"].ToString().Substring(0, 12) : dr["DaneIE"]) + delimitador); //daneIE
                                // Establishment name is cut to fifty characters.
                                sb.Append((dr["Establecimiento"].ToString().Length >= 50 ? dr["Establecimiento"].ToString().Substring(0, 50) : dr["Establecimiento"]) + delimitador); //establecimiento
                                // Campus code is cut to twelve characters.
                                sb.Append((dr["DaneSede"].ToString().Length >= 12 ? dr["DaneSede"].ToString().Substring(0, 12) : dr["DaneSede"]) + delimitador); //daneSede
                                // Campus name is cut to fifty characters.
                                sb.Append((dr["Sede"].ToString().Length >= 50 ? dr["Sede"].ToString().Substring(0, 50) : dr["Sede"]) + delimitador); //sede
                                // Both area codes are cut to two characters before they are
                                // compared.
                                string auxAreaEducativa = dr["CodAreaEducativa"].ToString().Length >= 2 ? dr["CodAreaEducativa"].ToString().Substring(0, 2) : dr["CodAreaEducativa"].ToString(); //area educativa          
                                string auxAreaEducativaTecnica = dr["CodAreaEducativaTecnica"].ToString().Length >= 2 ? dr["CodAreaEducativaTecnica"].ToString().Substring(0, 2) : dr["CodAreaEducativaTecnica"].ToString(); //area educativa tecnica
                                // Example: area "23" with technical area "07" writes "07". Area
                                // "23" with a blank technical area writes "23".
                                auxAreaEducativa = auxAreaEducativa.Equals("23") && !string.IsNullOrWhiteSpace(auxAreaEducativaTecnica) ? auxAreaEducativaTecnica : auxAreaEducativa;//Si el area es 23 y hay area tecnica, toma el area tecnica
                                sb.Append(auxAreaEducativa + delimitador);
                                // Position code is cut to four characters.
                                sb.Append((dr["CodCargoEmpresa"].ToString().Length >= 4 ? dr["CodCargoEmpresa"].ToString().Substring(0, 4) : dr["CodCargoEmpresa"]) + delimitador); //codigo cargo empresa
                                // Position name is cut to forty characters.
                                sb.Append((dr["CargoEmpresa"].ToString().Length >= 40 ? dr["CargoEmpresa"].ToString().Substring(0, 40) : dr["CargoEmpresa"]) + delimitador); //cargo empresa
                                // Compares the full CodCausal text before truncation. A causal of
                                // exactly "9" with setting 5016 equal to "S" writes Tipo "1" in
                                // place of the query's Tipo.
                                if (dr["CodCausal"].ToString().Equals("9") && sVinculacionNovedadRetiro.Equals("S") )
                                    sb.Append("1" + delimitador);
                                else
                                    sb.Append((dr["Tipo"].ToString().Length >= 1 ? dr["Tipo"].ToString().Substring(0, 1) : dr["Tipo"]) + delimitador); //Tipo
                                // Only the first character of the causal code is written, so "12"
                                // becomes "1".
                                sb.Append((dr["CodCausal"].ToString().Length >= 1 ? dr["CodCausal"].ToString().Substring(0, 1) : dr["CodCausal"]) + delimitador); //codigo causal
                                // Trailing fields depend on the report type. Type 1 adds the
                                // employee code (twelve characters) and a date. Type 2 adds the
                                // vacancy count (two characters). Any other type adds neither, so
                                // those lines have fewer fields.
                                if (iTipoReporte == 1)
                                {
                                    sb.Append((dr["CodEmpleado"].ToString().Length >= 12 ? dr["CodEmpleado"].ToString().Substring(0, 12) : dr["CodEmpleado"]) + delimitador); //Cedula
                                    // FechaIni is cast to DateTime and written as dd/MM/yyyy. A
                                    // null date leaves the field empty but keeps its separator.
                                    sb.Append((dr["FechaIni"] != DBNull.Value ? (((DateTime)dr["FechaIni"]).ToString("dd/MM/yyyy")) : "") + delimitador); //Fecha retiro Principal
                                }
                                else if (iTipoReporte == 2)
                                    sb.Append((dr["Vacantes"].ToString().Length >= 2 ? dr["Vacantes"].ToString().Substring(0, 2) : dr["Vacantes"]) + delimitador); //vacantes
                                // Last field, with no separator after it.
                                sb.Append(sCodigoCausalRetiro.Length > 5 ? sCodigoCausalRetiro.Substring(0, 5) : sCodigoCausalRetiro); //Codigo Causal Retiro


                                // Same optional replacement as the header, applied after the full
                                // line is built.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // Data lines use false for the second flag and 0 for the counter,
                                // and the return value is discarded. The header's Linea count is
                                // not carried into the data lines.
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }

                            //Sobrescribir Registros Control
                            prcHerramientas.SobreEscribir(1, Funcion.LPad(numFila.ToString(), 6, Convert.ToChar("0")));

                            // Just above, position 1 was overwritten with the row count
                            // left-padded with zeros to six characters (42 becomes "000042"). The
                            // file is finished and inserted only when at least one row was read.
                            // With zero rows nothing is inserted, yet the request still ends as
                            // Terminado.
                            if (numFila > 0)
                            {
                                // Status notes are recorded before each step, so a failure during
                                // that step leaves the matching note in place.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                                // Finishes the output before inserting it. InsertarArchivoPlano is
                                // called after this.
                                prcHerramientas.TerminarGeneracionArchivo();

                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                                // Stores the file under the request code with extension "txt",
                                // using the same archivo-base flag given at start.
                                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");
                            }
                            // Reached whether or not any rows were written.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        //Actualiza Peticion a estado=No Generado.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    catch (Exception ex)
                    {
                        //Actualiza Peticion a estado=No Generado.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    finally
                    {
                        // Both catch paths arrive here too. The connection is closed only when it
                        // is open, because an error before the explicit Open leaves it in another
                        // state.
                        if (dcConection.State == ConnectionState.Open)
                            dcConection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Metodo para iniciar las variables del reporte.
        /// </summary>
        /// <param name="ParamXML">XML con parametros del reporte.</param>
        /// <param name="pCodPeticion">Codigo de la pericion.</param>
        /// <param name="CterEspeciales">Si QuitarCaracteresEspeciales="S"</param>
        /// <param name="ArchivoBase">Si Generar Archivo base="S"</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Kept as received. Parsing happens a few lines below.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Created before the first status change, which it performs.
            bdPeticion = new PeticionBD(Motor);
            // The request shows as in process from initialization on, even before Ejecutar is
            // called.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // Parameters come from the XML. If deserialization throws, the exception leaves this
            // method and the request stays in the in-process state set just above.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            // Created last. Ejecutar cannot start writing until this has run.
            prcHerramientas = new HerramientasReportes(Motor);
        }

        /// <summary>
        /// Fills dcSel with the SQL, parameters and timeout for the chosen report type. Type 1
        /// keeps per-employee rows; type 2 aggregates them. Four configuration values are placed
        /// directly inside SQL IN lists, so each must hold comma-separated SQL literals. The
        /// defaults are "0".
        /// </summary>
        private void ObtenerInformacionBancaria(IDbCommand dcSel)
        {
            // Setting 5006: situation codes inserted into the IN lists of the second union half.
            string sCodigosCausalRetiro = Motor.LeerConfiguracion(5006, "0");
            // Setting 5019: novelty codes that restrict which start date counts in the second
            // half.
            string sCodsVinculacionNovedadRetiro = Motor.LeerConfiguracion(5019, "0");
            // Setting 5022: comma-separated grades to exclude. Each entry is quoted in the loop
            // below.
            string sExclusionGrados = Motor.LeerConfiguracion(5022, "0");
            // Setting 5024: contracting levels, inserted unquoted into several IN lists.
            string sNivelContratacion = Motor.LeerConfiguracion(5024, "0");
            // Splitting on commas keeps empty entries, so "3,,7" yields three items, one of them
            // empty.
            string[] grados = sExclusionGrados.Split(',');
            // Cleared, then rebuilt as a quoted list from the split pieces.
            sExclusionGrados = "";
            // Each grade is wrapped in single quotes and separated by commas, with no comma after
            // the last. "3,7" becomes '3','7' and the default "0" becomes '0'.
            for (int i = 0; i < grados.Length; i++)
            {
                if (i + 1 < grados.Length)
                    sExclusionGrados += "'" + grados[i] + "',";
                else
                    sExclusionGrados += "'" + grados[i] + "'";
            }
            // Parameter 1 selects the query. int.Parse throws on non-numeric text, and the catch
            // in Ejecutar records that error. Any type other than 1 or 2 leaves the command
            // without text.
            int sTipoReporte = int.Parse(((object)oPeticionReporte.ResultadoParametro(1)).ToString());
            if (sTipoReporte == 1)
            {
                // Type 1 is a UNION of two queries. The first returns confirmed retirements dated
                // on or before FechaCorte, with Tipo 2 and Vacantes 0, keeping only each
                // vinculación's latest start date within the allowed levels. The second returns
                // situations with the configured codes that are active on FechaCorte2, or recorded
                // in novvinculacion. It skips vinculaciones retired by that date and those
                // referenced by an open one, and it uses Tipo 1 with a counted Vacantes. Coded
                // columns are mapped through AliasNumero_FRTH, and only positions listed under
                // BANCOEXCEL_CARGO are kept.
                dcSel.CommandText = " select max(vinculaciondet), " +
                                    "              vd.NumVinculacion, " +
                                    "              c.CodDepartamento, " +
                                    "              vd.CodCiudadUbicacionLaboral, " +
                                    "              D2.CODALTERNO AS DaneIE, " +
                                    "              D2.DEPENDENCIA AS Establecimiento, " +
                                    "              D3.CODALTERNO AS DaneSede, " +
                                    "              D3.DEPENDENCIA Sede, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_AREA',vd.CodAreaEducativa ) CodAreaEducativa, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_AREATEC',vd.codareaeducativatecnica ) CodAreaEducativaTecnica," +
                                    "              ' ' Area, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_CARGO',vd.CODCARGOEMPRESA ) CodCargoEmpresa," +
                                    "              CargoEmpresa," +
                                    "              2 Tipo," +
                                    "              0 Vacantes, " +
                                    "              B.CAUSARETIRO Causal, " +
                                    "              vd.CodEmpleado, " +
                                    "              v.RetiroFecha FechaIni, " +
                                    "              null FechaFin, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_CAUSAL',b.CodCausaRetiro ) CodCausal " +
                                    "    from vinculacion_tpp v, vinculaciondet_tpp vd, CargoDependencia_teo cd, DEPENDENCIA_TEO DP,DEPENDENCIAGOBIERNAXTIPO_VREO R, " +
                                    "                DEPENDENCIAGOBIERNAXTIPO2_VREO R2,DEPENDENCIA_TEO D2, DEPENDENCIA_TEO D3, cAUSARETIRO_tPP B, " +
                                    "                ciudad_th c,areaeducativa_tpp d, cargoempresa_tpp e, estructura_teo est " +
                                    "    where 1=1" +
                                    "            AND RETIROFECHA <= " + Motor.CrearParam(dcSel, "FechaCorte", DbType.Date) + " and RETIROCONFIRMADO='S'" +
                                    "            and v.numvinculacion = VD.NUMVINCULACION" +
                                    "            and codnivelcontratacion in ( " + sNivelContratacion + " ) " +
                                    "            And vd.grado not in ( " + sExclusionGrados + " )" +
                                    "            and vd.tiporeg in (1,2)" +
                                    "            and cd.CodDependencia = vd.CodDependencia" +
                                    "            and cd.CodCargoEmpresa = vd.CodCargoEmpresa" +
                                    "            and cd.OcurrenciaCargo > (select count(*) FROM VinculacionDet_tpp" +
                                    "                                          where vd.coddependencia = coddependencia and codcargoempresa = vd.codcargoempresa " +
                                    "                                          and tiporeg = 2 and codempleado <> vd.codempleado" +
                                    "                                        )" +
                                    "            AND vd.CODDEPENDENCIA = DP.CODDEPENDENCIA AND DP.CODDEPENDENCIA = R.CODDEPENDENCIA (+) AND DP.CODDEPENDENCIA = R2.CODDEPENDENCIA(+)" +
                                    "            AND D2.CODDEPENDENCIA (+) = R.CODDEPENDENCIAGOBIERNA AND D3.CODDEPENDENCIA (+) = R2.CODDEPENDENCIAGOBIERNA" +
                                    "            and v.CODCAUSARETIRO=B.CODCAUSARETIRO and vd.CODCIUDADUBICACIONLABORAL=c.codciudad and vd.codareaeducativa=d.codareaeducativa " +
                                    "            and vd.codcargoempresa = e.codcargoempresa" +
                                    "            and est.codestructura = dp.codestructura" +
                                    "            and est.estado = 'A'" +
                                    "            And exists (select 'X' from AliasNumerodet_TH where codaliasnumero = 'BANCOEXCEL_CARGO' and codentrada = vd.CODCARGOEMPRESA )" +
                                    "            and vd.fechaini is not null" +
                                    "            and vd.fechaini = (select max(fechaini) from vinculaciondet_tpp where numvinculacion = vd.numvinculacion" +
                                    "                                                  and codnivelcontratacion in ( " + sNivelContratacion + " )" +
                                    "                                              )" +
                                    "    group by vd.NumVinculacion, " +
                                    "              c.CodDepartamento, " +
                                    "              vd.CodCiudadUbicacionLaboral, " +
                                    "              D2.CODALTERNO , " +
                                    "              D2.DEPENDENCIA , " +
                                    "              D3.CODALTERNO , " +
                                    "              D3.DEPENDENCIA ,  " +
                                    "              vd.CodAreaEducativa , vd.codareaeducativatecnica , vd.CODCARGOEMPRESA ," +
                                    "              CargoEmpresa," +
                                    "              B.CAUSARETIRO , " +
                                    "              vd.CodEmpleado, " +
                                    "              v.RetiroFecha ,b.CodCausaRetiro " +
                                    "    union" +
                                    "    Select vinculaciondet, NumVinculacion, CodDepartamento, CodCiudadUbicacionLaboral, " +
                                    "            DaneIE, Establecimiento, DaneSede, Sede, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_AREA',a.CodAreaEducativa ) CodAreaEducativa, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_AREATEC',a.codareaeducativatecnica ) CodAreaEducativaTecnica," +
                                    "            Case areaeducativa WHEN 'No Aplica' THEN 'SIN ASIGNACION DIRECTA' ELSE areaeducativa END Area, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_CARGO',a.CODCARGOEMPRESA ) CodCargoEmpresa," +
                                    "            CargoEmpresa, 1 Tipo,count(*) Vacantes, SituacionLaboral Causal, a.CodEmpleado, a.FechaIni, a.FechaFin, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_CAUSALT',b.CodSituacionLaboral ) CodCausal" +
                                    "    From" +
                                    "        (select vd3.codsituacionlaboral, vd2.numvinculacion, vd2.vinculaciondet, codareaeducativa, vd2.codcargoempresa, " +
                                    "        vd2.coddependencia, codciudadubicacionlaboral,D2.CODALTERNO AS DANEIE, D2.DEPENDENCIA AS ESTABLECIMIENTO," +
                                    "            ( case when D3.CODALTERNO is null or D3.CODPADRE is null then D2.CODALTERNO else D3.CODALTERNO end ) AS DANESEDE," +
                                    "            ( case when D3.DEPENDENCIA is null or D3.CODPADRE is null then D2.DEPENDENCIA else D3.DEPENDENCIA end ) AS SEDE,                             " +
                                    "        vd2.CodEmpleado, vd3.FechaIni, vd3.FechaFin, codareaeducativatecnica  " +
                                    "        from vinculaciondet_tpp vd2," +
                                    "        (select subVD.numvinculacion,subVD.codsituacionlaboral, " +
                                    "            (" +
                                    "            select max(fechaIni) from vinculaciondet_Tpp where  subVD.numvinculacion = numvinculacion and codsituacionlaboral in(" + sCodigosCausalRetiro + ") and FechaIni <= " + Motor.CrearParam(dcSel, "FechaCorte2", DbType.Date) + " and codvinculacionnovedad in (" + sCodsVinculacionNovedadRetiro + ")  ) fechaini, " +
                                    "            subVD.fechafin, subVD.vinculaciondet " +
                                    "         from vinculaciondet_Tpp subVD where subVD.codsituacionlaboral in(" + sCodigosCausalRetiro + ") and subVD.FechaIni <= "+ Motor.NombreParam("FechaCorte2") +" AND (subVD.FechaFin >= "+Motor.NombreParam("FechaCorte2") +" OR subVD.FechaFin IS NULL)  union" +
                                    "        select numvinculacion,codsituacionlaboral, fechaini, fechafin, null vinculaciondet from novvinculacion_Tpp where FechaIni <= "+ Motor.NombreParam("FechaCorte2") +" AND (FechaFin >= "+Motor.NombreParam("FechaCorte2") +" OR FechaFin IS NULL)) vd3," +
                                    "        DEPENDENCIA_TEO DP,DEPENDENCIAGOBIERNAXTIPO_VREO R, " +
                                    "        DEPENDENCIAGOBIERNAXTIPO2_VREO R2,DEPENDENCIA_TEO D2, DEPENDENCIA_TEO D3" +
                                    "        where vd2.numvinculacion =vd3.numvinculacion" +
                                    "        And (Case When vd3.vinculaciondet Is Not Null Then vd3.vinculaciondet Else vd2.vinculaciondet end) = vd2.vinculaciondet" +
                                    "        and VD2.CODNIVELCONTRATACION IN ( " + sNivelContratacion + " )" +
                                    "        AND vd2.CODDEPENDENCIA = DP.CODDEPENDENCIA AND DP.CODDEPENDENCIA = R.CODDEPENDENCIA (+) AND DP.CODDEPENDENCIA = R2.CODDEPENDENCIA(+)" +
                                    "        AND D2.CODDEPENDENCIA (+) = R.CODDEPENDENCIAGOBIERNA AND D3.CODDEPENDENCIA (+) = R2.CODDEPENDENCIAGOBIERNA" +
                                    "        AND not EXISTS( SELECT 'X' FROM Vinculacion_TPP v " +
                                    "        WHERE  v.NumVinculacion = vd2.NumVinculacion" +
                                    "        AND v.RetiroFecha <= " + Motor.NombreParam("FechaCorte2") + " AND v.RetiroConfirmado='S')" +
                                    "        AND vd2.FechaIni <= " + Motor.NombreParam("FechaCorte2") + " AND (vd2.FechaFin >= " + Motor.NombreParam("FechaCorte2") + " OR vd2.FechaFin IS NULL)"+
                                    "        AND NOT EXISTS(" +
                                    "         SELECT 'X' FROM VinculacionDet_TPP v1, Vinculacion_tpp vin" +
                                    "         WHERE" +
                                    "         v1.numvinculacion = vin.numvinculacion" +
                                    "         and v1.RefNumVinculacion = vd2.NumVinculacion" +
                                    "         and v1.fechaIni >= vd2.fechaini and (v1.fechaIni <= vd2.fechafin or fechafin is null)" +
                                    "         and vin.retirofecha is null" +
                                    "         and (vin.retiroconfirmado = 'N' or vin.retiroconfirmado is null))" +
                                    "        And vd2.grado not in ( " + sExclusionGrados + " )" +
                                    "    ) a," +
                                    "    situacionlaboral_tpp B, ciudad_th c,areaeducativa_tpp d, cargoempresa_tpp e" +
                                    "    WHERE A.codsituacionlaboral=B.codsituacionlaboral and CODCIUDADUBICACIONLABORAL=c.codciudad and a.codareaeducativa=d.codareaeducativa " +
                                    "    and a.codcargoempresa=e.codcargoempresa" +
                                    "    And exists (select 'X' from AliasNumerodet_TH where codaliasnumero = 'BANCOEXCEL_CARGO' and codentrada = a.CODCARGOEMPRESA )" +
                                    "    group by numvinculacion,coddepartamento,a.codsituacionlaboral,a.codareaeducativa, a.codcargoempresa, coddependencia, codciudadubicacionlaboral,situacionlaboral," +
                                    "    daneie,establecimiento, danesede,sede,areaeducativa,cargoempresa,CodEmpleado,a.FechaIni, a.FechaFin, b.CodSituacionLaboral, a.codareaeducativatecnica, vinculaciondet ";
                // FechaCorte is bound to the raw parameter 0 value. The SQL declared it as a Date
                // parameter.
                Motor.ValorParam(dcSel, "FechaCorte", ((object)oPeticionReporte.ResultadoParametro(0)));
                // Parameter 0 is parsed again as a DateTime, using the current culture's date
                // rules.
                DateTime sFechaCorte2 = DateTime.Parse(((object)oPeticionReporte.ResultadoParametro(0)).ToString());
                // FechaCorte2 is thirty days before the cut-off. It is passed as a
                // culture-dependent short date string rather than as a DateTime.
                Motor.ValorParam(dcSel, "FechaCorte2", sFechaCorte2.AddDays(-30).ToShortDateString());
                // CommandTimeout is in seconds, so the query may run for up to 1000 seconds.
                dcSel.CommandTimeout = 1000;
            }
            else if (sTipoReporte == 2)
            {
                // Type 2 uses the same two-part UNION, but without vinculaciondet, NumVinculacion
                // and CodEmpleado. Rows are therefore grouped by location, position, area, causal
                // and dates, and Vacantes counts the vinculaciones in each group. Ejecutar writes
                // that count instead of an employee code and date. FechaCorte2 is declared inside
                // the second half here, through CrearParam.
                dcSel.CommandText = " select c.CodDepartamento, " +
                                    "              vd.CodCiudadUbicacionLaboral, " +
                                    "              D2.CODALTERNO AS DaneIE, " +
                                    "              D2.DEPENDENCIA AS Establecimiento, " +
                                    "              D3.CODALTERNO AS DaneSede, " +
                                    "              D3.DEPENDENCIA Sede, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_AREA',vd.CodAreaEducativa ) CodAreaEducativa, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_AREATEC',vd.codareaeducativatecnica ) CodAreaEducativaTecnica," +
                                    "              ' ' Area, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_CARGO',vd.CODCARGOEMPRESA ) CodCargoEmpresa," +
                                    "              CargoEmpresa," +
                                    "              2 Tipo," +
                                    "              count(*) Vacantes, " +
                                    "              B.CAUSARETIRO Causal, " +
                                    "              v.RetiroFecha FechaIni, " +
                                    "              null FechaFin, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_CAUSAL',b.CodCausaRetiro ) CodCausal" +
                                    "    from vinculacion_tpp v, vinculaciondet_tpp vd, CargoDependencia_teo cd, DEPENDENCIA_TEO DP,DEPENDENCIAGOBIERNAXTIPO_VREO R, " +
                                    "                DEPENDENCIAGOBIERNAXTIPO2_VREO R2,DEPENDENCIA_TEO D2, DEPENDENCIA_TEO D3, cAUSARETIRO_tPP B, " +
                                    "                ciudad_th c,areaeducativa_tpp d, cargoempresa_tpp e, estructura_teo est " +
                                    "    where 1=1" +
                                    "            AND RETIROFECHA <= " + Motor.CrearParam(dcSel, "FechaCorte", DbType.Date) + " and RETIROCONFIRMADO='S'" +
                                    "            and v.numvinculacion = VD.NUMVINCULACION" +
                                    "            and codnivelcontratacion in ( " + sNivelContratacion + " ) " +
                                    "            And vd.grado not in ( " + sExclusionGrados + " )" +
                                    "            and vd.tiporeg in (1,2)" +
                                    "            and cd.CodDependencia = vd.CodDependencia" +
                                    "            and cd.CodCargoEmpresa = vd.CodCargoEmpresa" +
                                    "            and cd.OcurrenciaCargo > (select count(*) FROM VinculacionDet_tpp" +
                                    "                                          where vd.coddependencia = coddependencia and codcargoempresa = vd.codcargoempresa " +
                                    "                                          and tiporeg = 2 and codempleado <> vd.codempleado" +
                                    "                                        )" +
                                    "            AND vd.CODDEPENDENCIA = DP.CODDEPENDENCIA AND DP.CODDEPENDENCIA = R.CODDEPENDENCIA (+) AND DP.CODDEPENDENCIA = R2.CODDEPENDENCIA(+)" +
                                    "            AND D2.CODDEPENDENCIA (+) = R.CODDEPENDENCIAGOBIERNA AND D3.CODDEPENDENCIA (+) = R2.CODDEPENDENCIAGOBIERNA" +
                                    "            and v.CODCAUSARETIRO=B.CODCAUSARETIRO and vd.CODCIUDADUBICACIONLABORAL=c.codciudad and vd.codareaeducativa=d.codareaeducativa " +
                                    "            and vd.codcargoempresa = e.codcargoempresa" +
                                    "            and est.codestructura = dp.codestructura" +
                                    "            and est.estado = 'A'" +
                                    "            And exists (select 'X' from AliasNumerodet_TH where codaliasnumero = 'BANCOEXCEL_CARGO' and codentrada = vd.CODCARGOEMPRESA )" +
                                    "            and vd.fechaini is not null" +
                                    "            and vd.fechaini = (select max(fechaini) from vinculaciondet_tpp where numvinculacion = vd.numvinculacion" +
                                    "                                                  and codnivelcontratacion in ( " + sNivelContratacion + " )" +
                                    "                                              )" +
                                    "    group by c.CodDepartamento, " +
                                    "              vd.CodCiudadUbicacionLaboral, " +
                                    "              D2.CODALTERNO , " +
                                    "              D2.DEPENDENCIA , " +
                                    "              D3.CODALTERNO , " +
                                    "              D3.DEPENDENCIA ,  " +
                                    "              vd.CodAreaEducativa , vd.codareaeducativatecnica , vd.CODCARGOEMPRESA ," +
                                    "              CargoEmpresa," +
                                    "              B.CAUSARETIRO , " +
                                    "              v.RetiroFecha ,b.CodCausaRetiro " +
                                    "    union" +
                                    "    Select  CodDepartamento, CodCiudadUbicacionLaboral, " +
                                    "            DaneIE, Establecimiento, DaneSede, Sede, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_AREA',a.CodAreaEducativa ) CodAreaEducativa, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_AREATEC',a.codareaeducativatecnica ) CodAreaEducativaTecnica," +
                                    "            Case areaeducativa WHEN 'No Aplica' THEN 'SIN ASIGNACION DIRECTA' ELSE areaeducativa END Area, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_CARGO',a.CODCARGOEMPRESA ) CodCargoEmpresa," +
                                    "            CargoEmpresa, 1 Tipo,count(*) Vacantes, SituacionLaboral Causal, a.FechaIni, a.FechaFin, " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANCOEXCEL_CAUSALT',b.CodSituacionLaboral ) CodCausal" +
                                    "    From" +
                                    "        (select vd3.codsituacionlaboral, vd2.numvinculacion, vd2.vinculaciondet, codareaeducativa, vd2.codcargoempresa, " +
                                    "        vd2.coddependencia, codciudadubicacionlaboral,D2.CODALTERNO AS DANEIE, D2.DEPENDENCIA AS ESTABLECIMIENTO," +
                                    "            ( case when D3.CODALTERNO is null or D3.CODPADRE is null then D2.CODALTERNO else D3.CODALTERNO end ) AS DANESEDE," +
                                    "            ( case when D3.DEPENDENCIA is null or D3.CODPADRE is null then D2.DEPENDENCIA else D3.DEPENDENCIA end ) AS SEDE,                             " +
                                    "        vd2.CodEmpleado, vd3.FechaIni, vd3.FechaFin, codareaeducativatecnica  " +
                                    "        from vinculaciondet_tpp vd2," +
                                    "        (select subVD.numvinculacion,subVD.codsituacionlaboral, " +
                                    "            (" +
                                    "            select max(fechaIni) from vinculaciondet_Tpp where  subVD.numvinculacion = numvinculacion and codsituacionlaboral in(" + sCodigosCausalRetiro + ") and FechaIni <= " + Motor.CrearParam(dcSel, "FechaCorte2", DbType.Date) + " and codvinculacionnovedad in (" + sCodsVinculacionNovedadRetiro + ")  ) fechaini, " +
                                    "            subVD.fechafin, subVD.vinculaciondet " +
                                    "         from vinculaciondet_Tpp subVD where subVD.codsituacionlaboral in(" + sCodigosCausalRetiro + ") and subVD.FechaIni <= "+ Motor.NombreParam("FechaCorte2") +" AND (subVD.FechaFin >= "+Motor.NombreParam("FechaCorte2") +" OR subVD.FechaFin IS NULL)  union" +
                                    "        select numvinculacion,codsituacionlaboral, fechaini, fechafin, null vinculaciondet from novvinculacion_Tpp where FechaIni <= "+ Motor.NombreParam("FechaCorte") +" AND (FechaFin >= "+Motor.NombreParam("FechaCorte2") +" OR FechaFin IS NULL)) vd3," +
                                    "        DEPENDENCIA_TEO DP,DEPENDENCIAGOBIERNAXTIPO_VREO R, " +
                                    "        DEPENDENCIAGOBIERNAXTIPO2_VREO R2,DEPENDENCIA_TEO D2, DEPENDENCIA_TEO D3" +
                                    "        where vd2.numvinculacion =vd3.numvinculacion" +
                                    "        And (Case When vd3.vinculaciondet Is Not Null Then vd3.vinculaciondet Else vd2.vinculaciondet end) = vd2.vinculaciondet" +
                                    "        and VD2.CODNIVELCONTRATACION IN ( " + sNivelContratacion + " )" +
                                    "        AND vd2.CODDEPENDENCIA = DP.CODDEPENDENCIA AND DP.CODDEPENDENCIA = R.CODDEPENDENCIA (+) AND DP.CODDEPENDENCIA = R2.CODDEPENDENCIA(+)" +
                                    "        AND D2.CODDEPENDENCIA (+) = R.CODDEPENDENCIAGOBIERNA AND D3.CODDEPENDENCIA (+) = R2.CODDEPENDENCIAGOBIERNA" +
                                    "        AND not EXISTS( SELECT 'X' FROM Vinculacion_TPP v " +
                                    "        WHERE  v.NumVinculacion = vd2.NumVinculacion" +
                                    "        AND v.RetiroFecha <= " + Motor.NombreParam("FechaCorte2") + " AND v.RetiroConfirmado='S')" +
                                    "        AND vd2.FechaIni <= " + Motor.NombreParam("FechaCorte2") + " AND (vd2.FechaFin >= " + Motor.NombreParam("FechaCorte2") + " OR vd2.FechaFin IS NULL)" +
                                    "        AND NOT EXISTS(" +
                                    "         SELECT 'X' FROM VinculacionDet_TPP v1, Vinculacion_tpp vin" +
                                    "         WHERE" +
                                    "         v1.numvinculacion = vin.numvinculacion" +
                                    "         and v1.RefNumVinculacion = vd2.NumVinculacion" +
                                    "         and v1.fechaIni >= vd2.fechaini and (v1.fechaIni <= vd2.fechafin or fechafin is null)" +
                                    "         and vin.retirofecha is null" +
                                    "         and (vin.retiroconfirmado = 'N' or vin.retiroconfirmado is null))" +
                                    "        And vd2.grado not in ( " + sExclusionGrados + " )" +
                                    "    ) a," +
                                    "    situacionlaboral_tpp B, ciudad_th c,areaeducativa_tpp d, cargoempresa_tpp e" +
                                    "    WHERE A.codsituacionlaboral=B.codsituacionlaboral and CODCIUDADUBICACIONLABORAL=c.codciudad and a.codareaeducativa=d.codareaeducativa " +
                                    "    and a.codcargoempresa=e.codcargoempresa" +
                                    "    And exists (select 'X' from AliasNumerodet_TH where codaliasnumero = 'BANCOEXCEL_CARGO' and codentrada = a.CODCARGOEMPRESA )" +
                                    "    group by coddepartamento,a.codsituacionlaboral,a.codareaeducativa, a.codcargoempresa, coddependencia, codciudadubicacionlaboral,situacionlaboral," +
                                    "    daneie,establecimiento, danesede,sede,areaeducativa,cargoempresa,a.FechaIni, a.FechaFin, b.CodSituacionLaboral, a.codareaeducativatecnica";
                // Bound the same way as for type 1. Parameter 0 must hold the cut-off date.
                Motor.ValorParam(dcSel, "FechaCorte", ((object)oPeticionReporte.ResultadoParametro(0)));
                // Must parse as a DateTime under the current culture. Otherwise the
                // FormatException reaches the catch in Ejecutar.
                DateTime sFechaCorte2 = DateTime.Parse(((object)oPeticionReporte.ResultadoParametro(0)).ToString());
                // Thirty days before the cut-off, passed as a short date string, exactly as in the
                // type 1 branch.
                Motor.ValorParam(dcSel, "FechaCorte2", sFechaCorte2.AddDays(-30).ToShortDateString());
                // Same 1000-second limit as type 1, because this query aggregates over the same
                // joins.
                dcSel.CommandTimeout = 1000;
            }
        }
    }
}
