/*
 * Builds a semicolon-delimited flat file with one line for each employment detail record active on
 * the last day of a requested year and month, and reports progress on a request record as it goes.
 * Inicializar stores the request XML, the request code and two flags, and it must run before
 * Ejecutar. Ejecutar reads the year, month and scheme group from that XML through
 * ResultadoParametro and opens a connection. It then runs one query, turns each row into a line of
 * translated codes using UtilRptBD and UtilHG, and passes each line to HerramientasReportes. At
 * the end the file is closed and stored and the request is marked finished, or the request is
 * marked as failed with the exception text.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System;
using System.Text;
using System.Xml;
using System.Data;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Implements IArchivosPLanos, and BaseBD supplies the Motor used for connections, commands and
    /// parameters.
    /// </summary>
    public class MENAnexo3Archivo1V2 : BaseBD, IArchivosPLanos
    {
        #region Atributos

        /// <summary>
        /// Writes and stores the output file, and this one instance carries state from
        /// inicializarGeneracionArchivo through EscribirLinea to InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can check and close it outside the
        /// using block.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Updates the status of request CodPeticion; Inicializar replaces it with a new instance.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// The request code, the flags and sParamXML are set only in Inicializar. Until then they
        /// hold defaults, and an empty sParamXML makes XmlDocument.LoadXml throw in
        /// ResultadoParametro.
        /// </summary>
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        string sParamXML = "";

        #endregion

        /// <summary>
        /// Creates the helpers against the given Motor; no connection is opened until Ejecutar
        /// runs.
        /// </summary>
        public MENAnexo3Archivo1V2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);

            bdPeticion = new PeticionBD(Motor);

            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #region Metodo Publicos

        /// <summary>
        /// Discards the argument and runs the parameterless Ejecutar, so both entry points behave
        /// the same.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation in one pass. Every exception is caught here, so callers learn
        /// the outcome only through the request status.
        /// </summary>
        public void Ejecutar()
        {
            string sNomArchivo = "MENAnexo3Archivo1";
            string sNomSp = "MENAnexo3Archivo1";
            string cDelimitador = ";";
            string sFormatFecha = "dd/MM/yyyy";

            decimal iCont = 0;

            try
            {

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    /**
                     * Verificacion generacion archivo
                     */
                    prcHerramientas.inicializarGeneracionArchivo(sNomArchivo, sNomSp, bArchivoBase);

                    // Parameters are read by position: 0 is the year, 1 is the month and 2 is the
                    // scheme group code bound into the query.
                    int iAno = int.Parse(ResultadoParametro(0).ToString());
                    int iMes = int.Parse(ResultadoParametro(1).ToString());

                    // The cut date is the last day of the month, so for month 2 it is day 29 in a
                    // leap year and day 28 otherwise. A non-numeric value or a month outside 1 to
                    // 12 throws here and ends in the catch block.
                    DateTime dFechaCorte = new DateTime(iAno, iMes, DateTime.DaysInMonth(iAno, iMes));

                    // The query keeps detail rows with TIPOREG 1 or 2, company 1 and a scheme in
                    // the requested group. A row must start on or before the cut date and either
                    // end on or after it or be open-ended with vinculacion state 1. A present
                    // encargo code replaces the cargo empresa in the join and in the sobresueldo
                    // call, and GradoEncargo likewise replaces Grado. FechaCorte is created once
                    // with CrearParam and then referenced by name, so one value feeds every use.
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        /**
                         * -------------------------------------------------------------------
                         * Se cargan los registros a generar en el archivo
                         * -------------------------------------------------------------------
                         */

                        cmd.CommandText = "SELECT                                             "
						+ " ci.CodCiudad,                                                  "
						+ "    ci.CodDepartamento,                                             "
						+ " ep.OrdenTerritorial,                                           "
						+ " e.CodTipoDocumento, "
						+ "    e.NumDocumento,                                                 "
						+ " e.FechaNacimiento,  "
						+ "    e.Apellido1, "
						+ " e.Apellido2, "
						+ "    e.Nombre1, "
						+ " e.Nombre2,  "
						+ "    e.Sexo,                                                         "
						+ " v.FechaIngresoEmpresa,  "
						+ "    vd.CodNivelEducacion, "
						+ " 0, "
						+ "    c.CodCargoTipo,                                                  "
						+ " d2.CodAlterno, "
						+ "    (select EE1.ZONA from ESTABLECIMIENTOEDUCATIVO_TEO EE1 "
						+ "     where EE1.CODDEPENDENCIA = (select case when DEPENDENCIAPADREXTIPO_FREO(VD.CODDEPENDENCIA,4) is null then DEPENDENCIAPADREXTIPO_FREO(vd.coddependencia,1) else DEPENDENCIAPADREXTIPO_FREO(VD.CODDEPENDENCIA,4) end as coddependencia from EMPRESA_TPP ep1 where EP1.CODEMPRESA = 1)) ZONA, "
						+ "    vd.CodArea,     "
						+ "    vd.CodNivelContratacion, "
						+ "    c.CodCargoClase,  "
						+ "    vd.CodSituacionLaboral, "
						+ "    StatusAmenazaExiste_FRPP(e.CodEmpleado, " + Motor.CrearParam(cmd, "FechaCorte", DbType.Date, 0) + ") StatusAmenaza, "
						+ "    StatusAmenazaFecha_FRPP(e.CodEmpleado, " + Motor.NombreParam("FechaCorte") + ") StatusAmenazaFecha, "
						+ "    CASE WHEN vd.GradoEncargo IS NULL THEN vd.Grado ELSE vd.GradoEncargo END Grado, "
						+ "    Sobresueldo_FRPP(vd.NumVinculacion, CASE WHEN vd.CodEncargo IS NULL THEN vd.CodCargoEmpresa ELSE vd.CodEncargo END, vd.CodEsquema, " + Motor.NombreParam("FechaCorte") + ") SobreSueldo, " // fecha corte
						+ "    vd.CodNivelDicta,"
						+ "    e.CodEtnia, "
						+ "    vd.CodAreaEducativa, "
						+ "    vd.CodAreaEducativaTecnica,"
						+ "    vd.OtraAreaEducativaTecnica,"
						+ "    c.CodCargo,"
						+ "    ce.CodCargoEmpresa,"
						+ "    vd.CodVinculacionNovedad,"
						+ "    v.ContinuidadFecha"
						+ "	   FROM                                                                "
						+ " Ciudad_TH ci,"
						+ " Empresa_TPP ep,"
						+ " Empleado_TPP e, "
						+ "    Vinculacion_TPP v,                                                  "
						+ "    VinculacionDet_TPP vd,                                              "
						+ "    CargoEmpresa_TPP ce,"
						+ "    Cargo_TPP c,"
						+ "    CentroCosto_TPP cc,"
						+ "    DependenciaGobiernaXTipo_VREO dg "
						+ "    LEFT JOIN "
						+ "    Dependencia_TEO d2 "
						+ "    ON d2.CodDependencia = dg.CodDependenciaGobierna "
						+ "    LEFT JOIN "
						+ "    EstablecimientoEducativo_TEO ee "
						+ "    ON ee.CodDependencia = d2.CodDependencia "
                        + "	 WHERE"
						+ " v.NumVinculacion = vd.NumVinculacion "
						+ "    AND e.CodEmpleado = v.CodEmpleado "
						+ "    AND ce.CodCargoEmpresa = CASE WHEN vd.CodEncargo IS NULL THEN vd.CodCargoEmpresa ELSE vd.CodEncargo END "
						+ "    AND c.CodCargo = ce.CodCargo "
						+ "    AND cc.CodCentroCosto = vd.CodCentroCosto " 
						+ "    AND ci.CodCiudad = ep.CodCiudad " 
						+ "    AND dg.CodDependencia = vd.CodDependencia " 
						+ "    AND ep.CodEmpresa = 1   " 
						+ "    AND EXISTS (" 
						+ "         SELECT 'X' "
						+ "         FROM "
						+ "              EsquemaGrupoDet_TCL eg " 
						+ "         WHERE "
						+ "              eg.CodEsquema = vd.CodEsquema "
						+ "              AND eg.CodEsquemaGrupo = " + Motor.CrearParam(cmd, "Esquemas")
                        + "    ) " 
						+ "    AND vd.FechaIni <= " + Motor.NombreParam("FechaCorte")  
						+ "    AND (vd.FechaFin >= " + Motor.NombreParam("FechaCorte") + " or (VD.FECHAFIN IS NULL AND V.CODVINCULACIONESTADO = 1)) " 
						+ "    and VD.TIPOREG in (1,2)";

                        // Values are bound after the text is built because CrearParam only
                        // registered the parameters. Esquemas receives whatever
                        // ResultadoParametro(2) returns, which is text unless its type is "F".
                        Motor.ValorParam(cmd, "FechaCorte", dFechaCorte);
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));

                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                iCont++;

                                // Status is written on row 1 and on every 500th row (500, 1000,
                                // ...), so a large file reports progress without a write per row.
                                if (iCont == 1 || iCont % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCont.ToString());

                                // The column positions read below follow the SELECT list. For
                                // example, 15 is CodAlterno, 16 the zone, 21 the threat status, 22
                                // its date, 30 CodCargo and 33 ContinuidadFecha, so reordering the
                                // select breaks these reads.
                                string sDepartamento, sCiudad, sDocumentoTipo, sDocumentoNumero, sFechaNacimiento,
                                    sApellido1, sApellido2, sNombre1, sNombre2, sFechaIngreso, sNivelEducacion,
                                    sClaseEmpleado, sCargoTipo, sCodigoDane, sSitUbicacion, sArea,
                                    sNivelContratacion, sCargoClase, sSitLaborComision, sFechaAmenaza,
                                    sGrado, sNivelEduDicta, sEtnia, sAreaEduca,
                                    sAreaEducaTec, sOtraAreaEducaTec;

                                // The department is left-padded with zeros to two characters, so 5
                                // becomes 05.
                                sDepartamento = Funcion.LPad(reader.GetValue(1).ToString(), 2, '0');
                                // A territorial order of "D" writes city 000. Any other value
                                // writes CodCiudad passed through Funcion.Substr with -3.
                                sCiudad = reader.GetValue(2).ToString().Equals("D") ? "000" : Funcion.Substr( reader.GetValue(0).ToString(), -3);
                                sDocumentoTipo = Util.AliasNumero("R16606TIPODOC", reader.GetValue(3).ToString(), "");
                                // The document number goes through VerificarLength with limit 12
                                // and an error text that quotes the value.
                                sDocumentoNumero = Funcion.VerificarLength(reader.GetValue(4).ToString(), 12, "ERROR NumDocumento: " + reader.GetValue(4).ToString());
                                // The date is rebuilt from its string form as day/month/year. A
                                // null birth date gives an empty string, which DateTime.Parse
                                // rejects, and that ends the run in the catch block.
                                sFechaNacimiento = DateTime.Parse(reader.GetValue(5).ToString()).ToString(sFormatFecha);
                                // Names are cut with Substr to 50, and the second surname and
                                // second name become empty when null.
                                sApellido1 = Funcion.Substr(reader.GetValue(6).ToString(), 50);
                                sApellido2 = reader.IsDBNull(7) ? "" : Funcion.Substr(reader.GetValue(7).ToString(), 50);
                                sNombre1 = Funcion.Substr(reader.GetValue(8).ToString(), 50);
                                sNombre2 = reader.IsDBNull(9) ? "" : Funcion.Substr(reader.GetValue(9).ToString(), 50);
                                sNivelEducacion = Util.AliasNumero("R16606NIVELEDUC", reader.GetValue(12).ToString(), "0");
                                
                                // The entry date uses ContinuidadFecha when present and
                                // FechaIngresoEmpresa otherwise.
                                if(reader.IsDBNull(33))
                                    sFechaIngreso = DateTime.Parse(reader.GetValue(11).ToString()).ToString(sFormatFecha);
                                else
                                    sFechaIngreso= DateTime.Parse(reader.GetValue(33).ToString()).ToString(sFormatFecha);

                                // Class is chosen in order: threat status "S" gives 3, then a
                                // labor situation that R166ENCOMISION maps to "1" gives 2, then a
                                // CodAlterno other than "0" gives 1, and anything else gives 3.
                                // For example, status "N", a situation not mapped to 1 and
                                // CodAlterno 123 give class 1. GetString(21) and GetDecimal(20)
                                // expect non-null values of those types.
                                if (reader.GetString(21) == "S")
                                    sClaseEmpleado = "3";
                                else if (Util.AliasNumero("R166ENCOMISION", reader.GetDecimal(20).ToString(), "0").Equals("1")) 
                                    sClaseEmpleado = "2";
                                else if(!Funcion.Nvl(reader, 15, "0").ToString().Equals("0"))
                                    sClaseEmpleado = "1";
                                else
                                    sClaseEmpleado = "3";

                                // Cargo tipo is reused below to force the educational area fields.
                                // Only class 1 gets a real DANE code (CodAlterno checked with
                                // limit 12) and a zone translated with default 3. Every other
                                // class writes 0 and 3.
                                sCargoTipo = Util.AliasNumero("R166CARGOTIPO", reader.GetValue(14).ToString(), "");

                                //Es diferente de Docente y Directivo Docente
                                if (sClaseEmpleado == "1")
                                    sCodigoDane = Funcion.VerificarLength(Funcion.Nvl(reader, 15, "0").ToString(), 12, "ERROR CodDane: " + Funcion.Nvl(reader, 15, "0").ToString());
                                else
                                    sCodigoDane = "0";
                                
                                //Es diferente a Docente y Directivo Docente
                                if (sClaseEmpleado == "1") 
                                    sSitUbicacion = Util.AliasNumero("R166AN3_HOMZONA", Funcion.Nvl(reader, 16, "").ToString(), "3");
                                else
                                    sSitUbicacion = "3";

                                sArea = Util.AliasNumero("R166AREA", reader.GetValue(17).ToString(), "");
                                sNivelContratacion = Util.AliasNumero("R166NIVELCONTRA", reader.GetValue(18).ToString(), "");
                                // CodCargo is first translated with R166AN3_DCARGOD, with the code
                                // itself passed as fallback. A result of 900 switches to
                                // translating CodCargoEmpresa through R166AN3_HCARCLA. Any other
                                // result is discarded, and CodCargoClase is translated through
                                // R166CARGOCLASE instead.
                                sCargoClase = Util.AliasNumero("R166AN3_DCARGOD", reader.GetString(30), reader.GetString(30));
                                sCargoClase = sCargoClase.Equals("900") ? Util.AliasNumero("R166AN3_HCARCLA", reader.GetString(31), "") : Util.AliasNumero("R166CARGOCLASE", reader.GetValue(19).ToString(), "");
                                sGrado = Util.AliasNumero("ANEX3A1_HGRADOD", reader.GetString(23).ToString(), "");
                                sSitLaborComision = Util.AliasNumero("R166SITLABCOMISION", reader.GetValue(20).ToString(), "5");

                                // An empty threat date is written when the database function
                                // returned null.
                                if (reader.IsDBNull(22))
                                    sFechaAmenaza = "";
                                else
                                    sFechaAmenaza = reader.GetDateTime(22).ToString(sFormatFecha);

                                sNivelEduDicta = Util.AliasNumero("R166NIVELDICTA", reader.GetValue(25).ToString(), "");
                                sEtnia = Util.AliasNumero("R166ETNIA", reader.GetValue(26).ToString(), "");
                                // Cargo tipo 2 forces area 22 whatever the stored educational area
                                // is.
                                sAreaEduca = sCargoTipo.Equals("2") ? "22" : Util.AliasNumero("R166AREAEDUCATIVA", reader.GetValue(27).ToString(), "");
                                sAreaEducaTec = Util.AliasNumero("R166AREAEDTECNICA", reader.GetValue(28).ToString(), "");
                                // The technical area survives only when the area is 22 and cargo
                                // tipo is not 2, and otherwise it becomes 11. For example, cargo
                                // tipo 1 with area 22 and technical 10 keeps 10 and writes column
                                // 29 as the other area. Area 05 instead gives 11 and an empty
                                // other area.
                                sAreaEducaTec = sAreaEduca.Equals("22") ? sAreaEducaTec : "11";
                                sAreaEducaTec = sCargoTipo.Equals("2") ? "11" : sAreaEducaTec; // directivo docente
                                sOtraAreaEducaTec = sAreaEducaTec.Equals("10") ? reader.GetValue(29).ToString() : "";

                                /**
                                 * -------------------------------------------------------------------
                                 * Armo la cadena de salida
                                 * -------------------------------------------------------------------
                                 */
                                StringBuilder sTxtBuild = new StringBuilder();
                                // Fields are appended in a fixed order, each followed by ';'
                                // except the last, so every line has 31 fields.
                                sTxtBuild.Append(iAno.ToString() + cDelimitador);
                                // The month is padded to two digits, so 3 becomes 03 and 11 stays
                                // 11.
                                if (iMes <= 9)
                                    sTxtBuild.Append("0" + iMes.ToString() + cDelimitador);
                                else
                                    sTxtBuild.Append(iMes.ToString() + cDelimitador);
                                sTxtBuild.Append(sDepartamento + cDelimitador);
                                sTxtBuild.Append(sCiudad + cDelimitador);
                                sTxtBuild.Append(sDocumentoTipo + cDelimitador);
                                sTxtBuild.Append(sDocumentoNumero + cDelimitador);
                                sTxtBuild.Append(sFechaNacimiento + cDelimitador);
                                sTxtBuild.Append(sApellido1 + cDelimitador);
                                sTxtBuild.Append(sApellido2 + cDelimitador);
                                sTxtBuild.Append(sNombre1 + cDelimitador);
                                sTxtBuild.Append(sNombre2 + cDelimitador);
                                // Raw columns such as Sexo are appended untranslated, and a
                                // database null prints as empty text.
                                sTxtBuild.Append(reader.GetValue(10)?.ToString() + cDelimitador); //Sexo
                                sTxtBuild.Append(sFechaIngreso + cDelimitador);
                                sTxtBuild.Append(sNivelEducacion + cDelimitador);
                                sTxtBuild.Append(sClaseEmpleado + cDelimitador);
                                sTxtBuild.Append(sCargoTipo + cDelimitador);
                                sTxtBuild.Append(sCodigoDane + cDelimitador);
                                sTxtBuild.Append(sSitUbicacion + cDelimitador);
                                sTxtBuild.Append(sArea + cDelimitador);
                                sTxtBuild.Append(sNivelContratacion + cDelimitador);
                                sTxtBuild.Append(sCargoClase + cDelimitador);
                                sTxtBuild.Append(sSitLaborComision + cDelimitador);
                                sTxtBuild.Append(reader.GetValue(21)?.ToString() + cDelimitador); //Status
                                sTxtBuild.Append(sFechaAmenaza + cDelimitador);
                                sTxtBuild.Append(sGrado + cDelimitador);
                                sTxtBuild.Append(reader.GetValue(24)?.ToString() + cDelimitador); //Sobresueldo
                                sTxtBuild.Append(sNivelEduDicta + cDelimitador);
                                sTxtBuild.Append(sEtnia + cDelimitador);
                                sTxtBuild.Append(sAreaEduca + cDelimitador);
                                sTxtBuild.Append(sAreaEducaTec + cDelimitador);
                                sTxtBuild.Append(sOtraAreaEducaTec);

                                // When the flag from Inicializar is set, special characters are
                                // replaced in the whole line before it is written.
                                if (bCterEspeciales)
                                    sTxtBuild = prcHerramientas.ReemplazarCaracteresEspeciales(sTxtBuild);


                                // GenerarNodoGuia receives the reader positioned on the current
                                // row, so it must run before the next Read.
                                prcHerramientas.GenerarNodoGuia(reader);
                                prcHerramientas.EscribirLinea(sTxtBuild, true, false, 0L);
                            }
                        }
                    }

                    // The file is closed before InsertarArchivoPlano stores it as TXT for the
                    // request.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    /**
                     * Termina generación.
                     */
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // A failure at any step, including parameter parsing, records the exception text
                // as the request error. InsertarArchivoPlano is then skipped, so partial output is
                // not stored.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block already disposes the connection on normal exit, and this check
                // closes it when it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the request XML and code, keeps the two flags
        /// in the fields Ejecutar reads, and marks the request as starting.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the one from the constructor before the first status
            // write.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion

        #region Resultados parametros xml entrada

        /// <summary>
        /// Reparses sParamXML on every call and takes the Param at position iIndex under the Params
        /// node of the first PeticionReporte. Type "F" yields a DateTime parsed from yyyy/MM/dd,
        /// and any other type yields the raw text. An index past the last Param gets null from the
        /// node list, so the next step throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParametro;
            object ValorResultado;

            XmlDocument sParamXML_New = new XmlDocument();
            sParamXML_New.LoadXml(sParamXML);

            XmlNode xNode = sParamXML_New.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xNodeParams = xNode.SelectSingleNode("Params");
            XmlNodeList xNodeParam = xNodeParams.SelectNodes("Param");
            XmlNode xNodeParamTmp = xNodeParam[iIndex];

            // Cod must hold a decimal number, or decimal.Parse throws and Ejecutar records the
            // error.
            iCodParametro = decimal.Parse(xNodeParamTmp.SelectSingleNode("Cod").InnerText);
            string sTipoDato = xNodeParamTmp.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                ValorResultado = DateTime.ParseExact(xNodeParamTmp.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorResultado = xNodeParamTmp.SelectSingleNode("Valor").InnerText.ToString();

            return ValorResultado;
        }

        #endregion
    }
}
