/*
 * Produces a semicolon-separated text file that lists vacant posts per dependency and post for one
 * report request. Inicializar must run before Ejecutar, because it stores the request code and
 * flags, deserializes the report parameters from XML, and creates the request-state and
 * file-writing helpers that Ejecutar uses. Ejecutar first has ObtenerInformacionBancaria load the
 * vacancy query into a shared command. It then writes a header line from the request row, writes
 * detail lines in one of two layouts chosen by the first report parameter, and writes the line
 * count back into the file. The request's state is updated at each stage and is set to Error with
 * a message built from the caught exception on failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Implements IArchivosPLanos over the Motor supplied to BaseBD. All state lives in instance
    /// fields that Inicializar fills, so each instance serves one request at a time.
    /// </summary>
    public class BancoExcelenciaArchivoV3 : BaseBD, IArchivosPLanos
    {
        string sNombreClase;
        string sModulo;
        string sEspacioNombres;
        /// <summary>
        /// Request code set by Inicializar. It is concatenated into the header query and passed to
        /// every CambiarEstado and InsertarArchivoPlano call; while it stays 0, those calls refer
        /// to request 0.
        /// </summary>
        long CodPeticion = 0;
        /// <summary>
        /// When true, every header and detail line is passed through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase = false;

        /// <summary>
        /// The helpers bdPeticion, oPeticionReporte and prcHerramientas are null until Inicializar
        /// runs. Calling Ejecutar first would raise an exception in the catch block's own
        /// CambiarEstado call.
        /// </summary>
        PeticionBD bdPeticion;
        PeticionReporte oPeticionReporte;
        HerramientasReportes prcHerramientas;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Raw parameter XML as received; the shown code reads parameters only from its
        /// deserialized form in oPeticionReporte.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Records the runtime class name and namespace. The class name also names the generated
        /// file, and the namespace is joined with it to form the error source text.
        /// </summary>
        public BancoExcelenciaArchivoV3(Motor MotorBD) : base(MotorBD)
        {
            // GetType() returns the runtime type, so a subclass would report its own name and
            // namespace here.
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Takes the last two characters of the namespace, so "EvbeLio.Rpt.PP" gives
            // "PP". This would throw if the namespace were shorter than two characters.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Takes an object so it matches an object-taking signature; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation: it builds the query, writes the header, writes the detail
        /// lines, writes the count, stores the file, and sets the final state. Every step is
        /// wrapped so that any exception becomes an Error state instead of propagating.
        /// </summary>
        public void Ejecutar()
        {
            // Every field is followed by this separator except the last field of each line, so a
            // detail line never ends in a semicolon.
            string Separador = ";";

            StringBuilder oCadenaTest;

            // Line counter returned by EscribirLinea for the header only; detail lines are written
            // with 0 and do not update it.
            long nLinea = 0;

            IDataReader drSel;

            // The connection is created here but opened only after the vacancy query text and
            // parameters are built on cmDepto, which is bound to it.
            using (IDbConnection connDpto = Motor.CrearConnection())
            {
                using (IDbCommand cmDepto = Motor.CrearCommand(connDpto))
                {
                    try
                    {
                        #region 1. Recupero Municipios
                        // Builds the vacancy query and binds its parameters on cmDepto without
                        // executing it; the reader over it is opened after the header is written.
                        ObtenerInformacionBancaria(cmDepto);
                        #endregion

                        #region 2. Inicia Generacion de archivo

                        // Must precede any EscribirLinea, GenerarNodoGuia or SobreEscribir call,
                        // since those write into the file started here.
                        prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                        #endregion

                        #region 3. Prepara Reportes
                        // Selects the detail layout. A value of 1 writes one line per vacancy, and
                        // 2 writes one line per query row with the vacancy count as a field. Any
                        // other value writes no detail lines, leaving Registros at 0. Non-numeric
                        // text makes Int32.Parse throw, which ends in the Error state.
                        Int32 numValorPorc = Int32.Parse(oPeticionReporte.ResultadoParametro(0).ToString());
                        // Read once and reused for every line. Each line keeps at most its first
                        // five characters, so "2024011" becomes "20240".
                        string numPerInicio = Motor.LeerConfiguracion(5009, "0");
                        #endregion

                        #region 4. Arma Detalle

                        connDpto.Open();

                        IDbCommand dcEnc;
                        using (dcEnc = Motor.CrearCommand())
                        {
                            oCadenaTest = new StringBuilder();


                            // Header query for the request: it returns the company name for code
                            // 1, the request code, and its date formatted as DDMMYYYY. rownum = 1
                            // with the grouping limits the result to at most one row.
                            dcEnc.CommandText = "select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, " +
                                                "      pet.codpeticion,to_char(pet.fecha,'DDMMYYYY') " +
                                                "from   peticion_th pet " +
                                                "where  pet.codpeticion = " + CodPeticion.ToString() +
                                                "and    rownum = 1 " +
                                                "group by pet.codpeticion, pet.fecha";

                            // dcEnc is created without a connection, so it is attached to
                            // connDpto, which is already open at this point.
                            dcEnc.Connection = connDpto;
                            using (drSel = dcEnc.ExecuteReader())
                            {
                                while (drSel.Read())
                                {
                                    // Clears the builder before each header row so that earlier
                                    // text cannot leak into the line.
                                    oCadenaTest.Remove(0, oCadenaTest.Length);

                                    oCadenaTest.Append(drSel.GetValue(0).ToString() + Separador);
                                    oCadenaTest.Append(drSel.GetValue(1).ToString() + Separador);
                                    oCadenaTest.Append(drSel.GetValue(2).ToString() + Separador);

                                    // After the three header fields comes a run of pipe characters
                                    // produced by Funcion.LPad with width 6.
                                    oCadenaTest.Append(Funcion.LPad("|", 6, '|'));
                                    if (bCterEspeciales)
                                        oCadenaTest = prcHerramientas.ReemplazarCaracteresEspeciales(oCadenaTest);

                                    // The header reader is passed to GenerarNodoGuia before the
                                    // line is written.
                                    prcHerramientas.GenerarNodoGuia(drSel);
                                    // The header is written with true as its third argument and
                                    // the running line number, while detail lines pass false and
                                    // 0. The returned value updates nLinea.
                                    nLinea = prcHerramientas.EscribirLinea(oCadenaTest, true, true, nLinea);
                                }
                            }
                        }

                        // Executes the vacancy query prepared earlier on cmDepto, with FechaCorte
                        // already bound; each row is one dependency and post pair.
                        drSel = Motor.EjecutarReader(cmDepto);
                        // Counts lines written in layout 1 and rows written in layout 2. It
                        // decides whether the file is stored, and it is the number written back
                        // into the file.
                        int Registros = 0;
                        while (drSel.Read())
                        {
                            // NUMVACANTES is computed by the query and may be zero or negative;
                            // those rows are skipped below.
                            int numVacantes = int.Parse(drSel["NumVacantes"].ToString());
                            string strCodArea = drSel["CodArea"].ToString();
                            // The exclusion list is re-read from configuration for every row. It
                            // is split on commas and compared exactly, so a value "10, 20" yields
                            // " 20", which does not match area "20". The default of a single space
                            // matches only an area code of one space.
                            string strNoAreas = Motor.LeerConfiguracion(5037, " ");
                            string[] strNoAreasS = strNoAreas.Split(',');
                            bool blAgregaR = true;// si no entronel registro no se debe reportar
                            string divipola = string.Empty;
                            // Municipality field: codes of five or more characters go through
                            // Funcion.Substr with -3. Shorter codes give "000" when
                            // OrdenTerritorial is "D". Otherwise, codes of three or four
                            // characters use the same Substr call, and codes of two or fewer are
                            // kept as they are. A null CODIGOMUNICIPIO from the left join reads as
                            // empty and takes the shorter-code branches.
                            if (drSel["CODIGOMUNICIPIO"].ToString().Length >= 5)
                                divipola = Funcion.Substr(drSel["CODIGOMUNICIPIO"].ToString(), -3);
                            else
                             divipola = drSel["OrdenTerritorial"].ToString().Equals("D") ? "000" : (drSel["CODIGOMUNICIPIO"].ToString().Length >= 3 ? Funcion.Substr(drSel["CODIGOMUNICIPIO"].ToString(), -3): drSel["CODIGOMUNICIPIO"].ToString());

                            // Any match clears blAgregaR; there is no early exit, so the remaining
                            // entries are still compared.
                            for (int i = 0; i < strNoAreasS.Length; i++)
                            {
                                // Evalue si hay areas para no reportar. 

                                if (strNoAreasS[i] == strCodArea) blAgregaR = false;

                            }

                            // A row is written only when it has at least one vacancy and its area
                            // is not excluded; `&` evaluates both operands, which here has no side
                            // effect.
                            if (numVacantes > 0 & blAgregaR)
                            {
                                if (numValorPorc == 1)
                                {
                                    // Layout 1 repeats the same line once per vacancy, so a row
                                    // with 3 vacancies yields 3 identical lines and adds 3 to
                                    // Registros. The request state is updated before every line.
                                    for (int i = 0; i < numVacantes; i++)
                                    {                                        
                                        Registros++;
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Procesando registros.. ");

                                        oCadenaTest = new StringBuilder();

                                        // Each field is cut to a fixed maximum width and shorter
                                        // values are kept as they are; for example, a 15-character
                                        // DaneIE keeps its first 12 characters. The same pattern
                                        // applies to every truncated field that follows.
                                        oCadenaTest.Append((drSel["CodDepartamento"].ToString().Length >= 2 ? drSel["CodDepartamento"].ToString().Substring(0, 2) : drSel["CodDepartamento"]) + Separador);
                                        // cod mun
                                        oCadenaTest.Append(divipola + Separador);
                                        oCadenaTest.Append(drSel["Zona"].ToString() + Separador);
                                        // DaneIE
                                        oCadenaTest.Append((drSel["DaneIE"].ToString().Length >= 12 ? drSel["DaneIE"].ToString().Substring(0, 12) : drSel["DaneIE"]) + Separador);
                                        // Establecimiento
                                        oCadenaTest.Append((drSel["Establecimiento"].ToString().Length >= 50 ? drSel["Establecimiento"].ToString().Substring(0, 50) : drSel["Establecimiento"]) + Separador);
                                        // DaneSede
                                        oCadenaTest.Append((drSel["DaneSede"].ToString().Length >= 12 ? drSel["DaneSede"].ToString().Substring(0, 12) : drSel["DaneSede"]) + Separador);
                                        // Sede
                                        oCadenaTest.Append((drSel["Sede"].ToString().Length >= 50 ? drSel["Sede"].ToString().Substring(0, 50) : drSel["Sede"]) + Separador);

                                        // CodArea is the query's CODAREA column, either '23' or an
                                        // alias lookup, cut to two characters.
                                        string CodArea = drSel["CodArea"].ToString().Length >= 2 ? drSel["CodArea"].ToString().Substring(0, 2) : drSel["CodArea"].ToString();
                                        oCadenaTest.Append(CodArea + Separador);
                                        // CodCargoEmpresa
                                        oCadenaTest.Append((drSel["CodCargoEmpresa"].ToString().Length >= 4 ? drSel["CodCargoEmpresa"].ToString().Substring(0, 4) : drSel["CodCargoEmpresa"]) + Separador);
                                        // CargoEmpresa
                                        oCadenaTest.Append((drSel["CargoEmpresa"].ToString().Length >= 40 ? drSel["CargoEmpresa"].ToString().Substring(0, 40) : drSel["CargoEmpresa"]) + Separador);

                                        oCadenaTest.Append((drSel["TipoVacante"].ToString().Length >= 1 ? drSel["TipoVacante"].ToString().Substring(0, 1) : drSel["TipoVacante"]) + Separador);
                                        // Scausal
                                        oCadenaTest.Append((drSel["CodCausal"].ToString().Length >= 1 ? drSel["CodCausal"].ToString().Substring(0, 1) : drSel["CodCausal"]) + Separador);
                                        // CodEmpleado
                                        oCadenaTest.Append((drSel["CodEmpleado"].ToString().Length >= 12 ? drSel["CodEmpleado"].ToString().Substring(0, 12) : drSel["CodEmpleado"]) + Separador);
                                        // FechaIni
                                        oCadenaTest.Append(((drSel["FechaIni"] != DBNull.Value) ? ((DateTime)drSel["FechaIni"]).ToString("dd/MM/yyyy") : "") + Separador);

                                        string PerInicio = numPerInicio.Length > 5 ? numPerInicio.Substring(0, 5) : numPerInicio;
                                        oCadenaTest.Append(PerInicio + Separador);

                                        // dificil aacceso
                                        oCadenaTest.Append(drSel["DIFICILACCESO"].ToString() + Separador);
                                        // DIVIPOLA is the last field, so no separator follows it.
                                        oCadenaTest.Append(drSel["DIVIPOLA"].ToString());



                                        if (bCterEspeciales)
                                            oCadenaTest = prcHerramientas.ReemplazarCaracteresEspeciales(oCadenaTest);

                                        // Detail lines pass false and 0, unlike the header, and
                                        // their return value is not kept.
                                        prcHerramientas.EscribirLinea(oCadenaTest, true, false, 0);                                        
                                    }


                                }
                                else if (numValorPorc == 2)
                                {
                                    // Layout 2 writes one line per row. It has the same fields as
                                    // layout 1, except that CodEmpleado and FechaIni are replaced
                                    // by NumVacantes.
                                    Registros++;
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Procesando registros.. ");

                                    oCadenaTest = new StringBuilder();

                                    oCadenaTest.Append((drSel["CodDepartamento"].ToString().Length >= 2 ? drSel["CodDepartamento"].ToString().Substring(0, 2) : drSel["CodDepartamento"]) + Separador);
                                    // cod mun
                                    oCadenaTest.Append(divipola + Separador);
                                    oCadenaTest.Append(drSel["Zona"].ToString() + Separador);
                                    // DaneIE
                                    oCadenaTest.Append((drSel["DaneIE"].ToString().Length >= 12 ? drSel["DaneIE"].ToString().Substring(0, 12) : drSel["DaneIE"]) + Separador);
                                    // Establecimiento
                                    oCadenaTest.Append((drSel["Establecimiento"].ToString().Length >= 50 ? drSel["Establecimiento"].ToString().Substring(0, 50) : drSel["Establecimiento"]) + Separador);
                                    // DaneSede
                                    oCadenaTest.Append((drSel["DaneSede"].ToString().Length >= 12 ? drSel["DaneSede"].ToString().Substring(0, 12) : drSel["DaneSede"]) + Separador);
                                    // Sede
                                    oCadenaTest.Append((drSel["Sede"].ToString().Length >= 50 ? drSel["Sede"].ToString().Substring(0, 50) : drSel["Sede"]) + Separador);

                                    string CodArea = drSel["CodArea"].ToString().Length >= 2 ? drSel["CodArea"].ToString().Substring(0, 2) : drSel["CodArea"].ToString();
                                    oCadenaTest.Append(CodArea + Separador);
                                    // CodCargoEmpresa
                                    oCadenaTest.Append((drSel["CodCargoEmpresa"].ToString().Length >= 4 ? drSel["CodCargoEmpresa"].ToString().Substring(0, 4) : drSel["CodCargoEmpresa"]) + Separador);
                                    // CargoEmpresa
                                    oCadenaTest.Append((drSel["CargoEmpresa"].ToString().Length >= 40 ? drSel["CargoEmpresa"].ToString().Substring(0, 40) : drSel["CargoEmpresa"]) + Separador);

                                    oCadenaTest.Append((drSel["TipoVacante"].ToString().Length >= 1 ? drSel["TipoVacante"].ToString().Substring(0, 1) : drSel["TipoVacante"]) + Separador);
                                    // Scausal
                                    oCadenaTest.Append((drSel["CodCausal"].ToString().Length >= 1 ? drSel["CodCausal"].ToString().Substring(0, 1) : drSel["CodCausal"]) + Separador);
                                    // NumVacantes
                                    oCadenaTest.Append((drSel["NumVacantes"].ToString().Length >= 2 ? drSel["NumVacantes"].ToString().Substring(0, 2) : drSel["NumVacantes"]) + Separador);

                                    string PerInicio = numPerInicio.Length > 5 ? numPerInicio.Substring(0, 5) : numPerInicio;
                                    oCadenaTest.Append(PerInicio + Separador);

                                    // dificil aacceso
                                    oCadenaTest.Append(drSel["DIFICILACCESO"].ToString() + Separador);

                                    oCadenaTest.Append(drSel["DIVIPOLA"].ToString());

                                    if (bCterEspeciales)
                                        oCadenaTest = prcHerramientas.ReemplazarCaracteresEspeciales(oCadenaTest);

                                    prcHerramientas.EscribirLinea(oCadenaTest, true, false, 0);
                                }
                            }
                        }
                        // Runs after all rows, even when Registros is 0. It passes the count,
                        // formatted by Funcion.LPad to width 6 with '0', to SobreEscribir with 1
                        // as its first argument.
                        prcHerramientas.SobreEscribir(1, Funcion.LPad(Registros.ToString(), 6, '0'));
                        #endregion

                        #region 5. Cierra Archivo
                        // With no detail lines, TerminarGeneracionArchivo and InsertarArchivoPlano
                        // are skipped and no file is stored, yet the request still ends in the
                        // Terminado state below.
                        if (Registros > 0)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            // The stored file gets the extension "txt" and is tied to CodPeticion.
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);
                        }
                        #endregion

                        #region 6. Mensaje terminacion
                        // Reached only when no exception occurred; otherwise one of the catch
                        // blocks sets the Error state instead.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        #endregion
                    }
                    catch (ApplicationException oApplicationException)
                    {
                        // Both catch blocks do the same thing: the text returned by
                        // UtilHGPrc.EventoCatch becomes the Error state's message, with the module
                        // and the namespace-qualified class name as its source.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, oApplicationException, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    catch (Exception ex)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    finally
                    {
                        // Closes the connection opened for the header query whether the work
                        // succeeded or failed; the enclosing using disposes it afterwards.
                        if (connDpto.State == ConnectionState.Open)
                            connDpto.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Must be called before Ejecutar. The state is set to Proceso before the XML is
        /// deserialized, and no exception here is caught, so bad XML leaves the request in Proceso
        /// and the exception reaches the caller.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // Report parameter 0 selects the layout and parameter 1 is the FechaCorte date; both
            // are read from this object later.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

            prcHerramientas = new HerramientasReportes(Motor);
        }

        /// <summary>
        /// Creates one String parameter per value, named with the prefix plus its index, sets each
        /// value, and returns the placeholders joined by commas for use inside an IN list. For
        /// example, prefix "Grado" with values {"3","7"} creates Grado0 and Grado1 and returns
        /// their two placeholders separated by a comma. Values are not trimmed.
        /// </summary>
        private string ListaParametros(IDbCommand dcSel, string sPrefijo, string[] valores)
        {
            StringBuilder sLista = new StringBuilder();
            for (int i = 0; i < valores.Length; i++)
            {
                if (i > 0)
                    sLista.Append(",");
                sLista.Append(Motor.CrearParam(dcSel, sPrefijo + i.ToString(), DbType.String));
                Motor.ValorParam(dcSel, sPrefijo + i.ToString(), valores[i]);
            }
            return sLista.ToString();
        }

        /// <summary>
        /// Loads the vacancy query into dcSel: it binds the three configured lists as parameters,
        /// builds the SQL text, then sets FechaCorte. FechaCorte is created once with CrearParam at
        /// its first use in the text, and every later use goes through NombreParam, so the
        /// concatenation order matters.
        /// </summary>
        private void ObtenerInformacionBancaria(IDbCommand dcSel)
        {
            // Recupero caragos v
            string numCargosV = Motor.LeerConfiguracion(5025, "0");
            // Split always yields at least one element, so a missing setting gives one parameter
            // with value "0".
            string[] numCargosVs = numCargosV.Split(',');
            numCargosV = ListaParametros(dcSel, "CargoV", numCargosVs);

            // Recupero GRADOS
            string numGrados = Motor.LeerConfiguracion(5022, "0");
            string numNivelContra = Motor.LeerConfiguracion(5024, "0");
            string[] gradosXA = numGrados.Split(',');
            numGrados = ListaParametros(dcSel, "Grado", gradosXA);
            // Grades feed both subqueries: links with these grades count as retirements, and links
            // without them count as occupied posts. Contracting levels restrict only the second
            // subquery.
            numNivelContra = ListaParametros(dcSel, "NivelContra", numNivelContra.Split(','));


            // Each row reports a dependency's post with its establishment (DP2), site (DP3) and
            // zone (DP4). CODAREA is '23' for the configured posts and an alias value otherwise.
            // NUMVACANTES is OCURRENCIACARGO minus the CARGOSOCUPADOS_FREO counts for kinds 1, 2
            // and 4 at FechaCorte, minus the number of employees with confirmed retirements on
            // graded links. Rows are kept only when the post has a BANCOEXCEL_CARGO alias, the
            // structure state is 'A', and OCURRENCIACARGO exceeds the active non-graded links at
            // FechaCorte. DIFICILACCESO is '1' only when the site is flagged and FechaCorte falls
            // within its date range.
            dcSel.CommandText = @"SELECT
                        C.CODDEPARTAMENTO,
                        C.CODCIUDAD CODMUNICIPIO, 
                        EP.ORDENTERRITORIAL,
                        DP2.CODALTERNO AS DANEIE, 
                        DP2.DEPENDENCIA AS ESTABLECIMIENTO, 
                        DP3.CODALTERNO AS DANESEDE,
                        DP3.DEPENDENCIA SEDE,
                        CASE WHEN CD.CODCARGOEMPRESA IN ( " + numCargosV + @" ) THEN '23' ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('BANCOEXCEL_AREA2',DP1.CODDEPENDENCIATIPO ) END CODAREA, " +
                        "CASE WHEN " + Motor.Sql.Owner() + "AliasNumero_FRTH('BANCOEXCEL_ZONA',DP4.CODDEPENDENCIATIPO) IS NULL THEN " + Motor.Sql.ConvChar("DP4.CODDEPENDENCIATIPO") + " ELSE " + Motor.Sql.Owner() + "AliasNumero_FRTH('BANCOEXCEL_ZONA',DP4.CODDEPENDENCIATIPO) END Zona, " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('BANCOEXCEL_CARGO',CD.CODCARGOEMPRESA) CODCARGOEMPRESA, " +
                        @"CE.CARGOEMPRESA,
                        2 TIPOVACANTE,  
                        0 CODCAUSAL,
                       (CD.OCURRENCIACARGO - (  
                            " + Motor.Sql.Owner() + "CARGOSOCUPADOS_FREO(CD.CODDEPENDENCIA,CD.CODCARGOEMPRESA," + Motor.CrearParam(dcSel, "FechaCorte", DbType.Date) + @",1) +
                            " + Motor.Sql.Owner() + "CARGOSOCUPADOS_FREO(CD.CODDEPENDENCIA,CD.CODCARGOEMPRESA," + Motor.NombreParam("FechaCorte") + @",2) +
                            " + Motor.Sql.Owner() + "CARGOSOCUPADOS_FREO(CD.CODDEPENDENCIA,CD.CODCARGOEMPRESA," + Motor.NombreParam("FechaCorte") + @",4) ) - 
                            (SELECT 
                                COUNT(*) 
                            FROM (SELECT 
                                    DISTINCT(VD.CODEMPLEADO), 
                                    VD.CODDEPENDENCIA, 
                                    VD.CODCARGOEMPRESA, 
                                    MAX(VD.FECHAINI) 
                                FROM VINCULACIONDET_TPP VD 
                                WHERE 1 = 1
                                    AND VD.TIPOREG IN (1,2) 
                                    AND VD.GRADO IN ( " + numGrados + @" )
                                    AND VD.FECHAINI IS NOT NULL
                                    AND EXISTS(SELECT 'X' FROM VINCULACION_TPP V
                                    WHERE 1 = 1
                                    AND V.NUMVINCULACION = VD.NUMVINCULACION
                                    AND V.RETIROFECHA <= " + Motor.NombreParam("FechaCorte") + @"
                                    AND v.RetiroConfirmado = 'S')
                                GROUP BY VD.CODEMPLEADO, VD.CODDEPENDENCIA, VD.CODCARGOEMPRESA ) VD
                            WHERE 1 = 1 
                            AND CD.CODDEPENDENCIA = VD.CODDEPENDENCIA 
                            AND VD.CODCARGOEMPRESA = CD.CODCARGOEMPRESA
                        ) ) NUMVACANTES,                                                     
                        0 CODEMPLEADO,
                        '' FECHAINI,
                        CASE WHEN EE3.DIFICILACCESO = 'S' AND " + Motor.NombreParam("FechaCorte") + " BETWEEN EE3.FECHAINI AND EE3.FECHAFIN THEN '1' ELSE '0' END DIFICILACCESO" +
                        @",
                        CASE EP.ORDENTERRITORIAL 
                              WHEN 'D' THEN C.CODDEPARTAMENTO 
                              WHEN 'M' THEN C.CODCIUDAD 
                              ELSE 0 
                        END DIVIPOLA,
                        EE3.CODCIUDAD CODIGOMUNICIPIO
                    FROM 
                          CARGODEPENDENCIA_TEO CD 
                            INNER JOIN DEPENDENCIA_TEO DP1 ON DP1.CODDEPENDENCIA = CD.CODDEPENDENCIA
                            INNER JOIN DEPENDENCIA_TEO DP2 ON DP2.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,1)
                            INNER JOIN DEPENDENCIA_TEO DP3 ON DP3.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,4)
                            LEFT  JOIN DEPENDENCIA_TEO DP4 ON DP4.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAPADREXTIPO_FREO(DP1.CODDEPENDENCIA,16)
                            INNER JOIN ESTRUCTURA_TEO EST ON EST.CODESTRUCTURA = DP1.CODESTRUCTURA 
                            INNER JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1
                            INNER JOIN CIUDAD_TH C ON C.CODCIUDAD = EP.CODCIUDAD
                            INNER JOIN CARGOEMPRESA_TPP CE ON CD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA
                            INNER JOIN ESTABLECIMIENTOEDUCATIVO_TEO EE ON EE.CODDEPENDENCIA = DP2.CODDEPENDENCIA
		                    LEFT JOIN ESTABLECIMIENTOEDUCATIVO_TEO EE3 ON EE3.CODDEPENDENCIA = DP3.CODDEPENDENCIA
                    WHERE 1 = 1 
                        AND EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'BANCOEXCEL_CARGO' AND CODENTRADA = CD.CODCARGOEMPRESA ) 
                        AND EST.ESTADO = 'A'
                        AND CD.OCURRENCIACARGO > 
                        (SELECT COUNT(*) FROM VINCULACIONDET_TPP VD
                            WHERE 1 = 1
                            AND CD.CODDEPENDENCIA = VD.CODDEPENDENCIA 
                            AND VD.CODCARGOEMPRESA = CD.CODCARGOEMPRESA 
                            AND VD.GRADO NOT IN ( " + numGrados + @" ) 
                            AND VD.FECHAINI IS NOT NULL
                            AND VD.FECHAINI <= " + Motor.NombreParam("FechaCorte") + @"
                            AND (VD.FECHAFIN >= " + Motor.NombreParam("FechaCorte") + @" OR VD.FECHAFIN IS NULL)                            
                            AND VD.CODNIVELCONTRATACION IN ( " + numNivelContra + @" )
                            AND NOT EXISTS(SELECT 'X' FROM VINCULACION_TPP V
                                WHERE V.NUMVINCULACION = VD.NUMVINCULACION
                                AND V.RETIROFECHA <= " + Motor.NombreParam("FechaCorte") + @"
                                AND V.RETIROCONFIRMADO = 'S')
                             )";

            // The cut-off date comes from report parameter 1 and is set after the text is built,
            // because the parameter is created inside the text construction. CommandTimeout is in
            // seconds.
            Motor.ValorParam(dcSel, "FechaCorte", oPeticionReporte.ResultadoParametro(1));
            dcSel.CommandTimeout = 1000;
        }



    }
}
