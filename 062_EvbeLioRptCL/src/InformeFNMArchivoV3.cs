/*
 * Builds a semicolon-separated flat file of per-employee payroll values for one payroll period,
 * and tracks progress on a request record while it runs. Inicializar must be called first: it
 * stores the parameter XML, the request code and two flags that Ejecutar reads later. Ejecutar
 * opens one connection and first writes a line listing any payroll runs in the period that are not
 * in state 'H'. It then runs one large query and writes one line per result row. Last, it closes
 * and stores the file and marks the request finished, or marks it as failed with the exception
 * text if any step throws.
 */
using System;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class InformeFNMArchivoV3 : BaseBD, IArchivosPLanos
    {
        // fields
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using statement in Ejecutar, so it is shared between that block and the
        /// finally clause that closes it.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request code used in every CambiarEstado call; it stays 0 until Inicializar sets it.
        /// </summary>
        private long CodPeticion = 0;
        /// <summary>
        /// Raw parameter XML stored by Inicializar; ResultadoParametro parses it again on every
        /// call.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// When true, each detail line is passed through ReemplazarCaracteresEspeciales before it
        /// is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so the same
        /// value governs how the file is started and how it is stored.
        /// </summary>
        private bool bArchivoBase;

        // constructors
        public InformeFNMArchivoV3(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new EVROLIN.HG.Comun.UtilHG();
            Util = new UtilRptBD(Motor);
        
        }

        /// <summary>
        /// Ignores its argument and runs the same generation, so the report can be started wherever
        /// a method taking one object is expected.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Genera el Archivo
        /// </summary>
        public void Ejecutar()
        {
            string sNombreArchivo = "InformeFNMArchivo";
            string sSubReporte = "InformeFNM";
            StringBuilder sb = new StringBuilder();
            // Counts detail rows for the progress messages; it is a decimal, so the modulo test
            // below works on decimals.
            decimal i = 0;
            decimal k = 0;
            bool bEncabezado = true;
            string sSeparador = ";";

            try
            {
                // Every command below runs on this one connection, so the validation query and the
                // detail query share it.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must run before any EscribirLinea call, because every line below is written
                    // through the same prcHerramientas instance.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sSubReporte, bArchivoBase);

                    // Parameter 0 is the period code; it feeds the LIKE filters (with '%'
                    // appended) and is also passed unchanged as PeriodoNomina.
                    string CodPeriodo = this.ResultadoParametro(0).ToString();
                    // Parameter 2 must be an integer string; if it is not, int.Parse throws here,
                    // before any query runs, and the catch marks the request as Error.
                    int iDiasMax = int.Parse(this.ResultadoParametro(2).ToString());

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso encabezado");

                    //Validacion NOMINAS BLOQUEADAS/EN PROCESO
                    using (IDbCommand cmNominas = Motor.CrearCommand(cnBD))
                    {
                        string sParPeriodoNominas = Motor.CrearParam(cmNominas, "Periodo");
                        // Prefix match on the payroll code: for a period "202403" the value
                        // becomes "202403%", so every payroll code starting with that period is
                        // checked.
                        cmNominas.CommandText = @"select codnomina from PROCESOLIQUIDACION_TCL where codnomina like " + Motor.NombreParam("Periodo") + @" and estado <> 'H'";
                        Motor.ValorParam(cmNominas, "Periodo", CodPeriodo + "%");

                        using (var dr = cmNominas.ExecuteReader())
                        {
                            // Only the first row gets the message prefix; later rows are written
                            // as ", code". Each row starts a new StringBuilder and is written with
                            // EscribirLinea(sb, false, false). This block never stops generation:
                            // detail rows are written after it in every case.
                            while (dr.Read())
                            {
                                sb = new StringBuilder();
                                if (bEncabezado)
                                {
                                    sb.Append("Existen Nominas En PROCESO o BLOQUEADAS en este periodo: " + dr.GetValue(0));
                                    bEncabezado = false;
                                }
                                else
                                {
                                    sb.Append(", " + dr.GetValue(0));
                                }
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, false, false);
                            }
                            // Runs even when no blocked payroll was found, so this
                            // EscribirLinea(sb, true, false) call with an empty builder is always
                            // made before the detail section.
                            sb.Clear();
                            prcHerramientas.EscribirLinea(sb, true, false);
                        }
                    }

                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // The names returned by CrearParam are not used later; the SQL text gets
                        // its placeholders from NombreParam instead.
                        string sParEsquemas = Motor.CrearParam(cmd, "Esquemas");
                        string sParPeriodo = Motor.CrearParam(cmd, "Periodo");
                        string sParCcosto = Motor.CrearParam(cmd, "CentroCosto");
                        string sParPeriodoNomina = Motor.CrearParam(cmd, "PeriodoNomina");

                        //DECLARIAR STRING NOMBRE  PARAMETROS
                        string sNOMBREParEsquemas = Motor.NombreParam("Esquemas");
                        string sNombreParPeriodo = Motor.NombreParam("Periodo");
                        string sNOMBREParCcosto = Motor.NombreParam("CentroCosto");
                        string sNombreParPeriodoNomina = Motor.NombreParam("PeriodoNomina");


                        // Prefix placed in front of the two database functions in the calc step,
                        // so they are called under the engine's owner or schema.
                        string sOwner = Motor.Sql.Owner();
                        // Three steps. ult_nomina keeps the highest codnomina per vinculacion
                        // within the period. base joins each vinculacion detail to that latest
                        // liquidation; it takes the grade through the 'INFNMA_REPO' alias table,
                        // falling back to vd.Grado, and takes the governing dependency, falling
                        // back to the direct one. It keeps only schemas in the requested group and
                        // only hire dates that have a liquidation in the same payroll under that
                        // group. calc calls the value functions once per row with a concept code
                        // and a mode number. The final WHERE drops rows where no amount is
                        // positive. iDiasMax is inserted as text, which works because it was
                        // already parsed as an int.
                        string sSql = $@"

                                WITH ult_nomina AS (
                                    SELECT numvinculacion, MAX(codnomina) AS codnomina
                                    FROM LiquidacionBase_TCL
                                    WHERE codnomina LIKE {sNombreParPeriodo}
                                    GROUP BY numvinculacion
                                ),
                                base AS (
                                    SELECT DISTINCT
                                           E.CodEmpleado,
                                           VD.NUMVINCULACION,
                                           C.CodDepartamento,
                                           C.CodCiudad,
                                           C.Ciudad,
                                           d2.codalterno,
                                           CASE WHEN d2.Dependencia IS NULL THEN d.Dependencia ELSE d2.Dependencia END AS Depend,
                                           vd.CodArea,
                                           e.CodTipoDocumento,
                                           e.NumDocumento,
                                           e.Apellido1,
                                           e.Apellido2,
                                           e.Nombre1,
                                           e.Nombre2,
                                           CASE WHEN ant.CODSALIDA IS NULL THEN vd.Grado ELSE ant.CODSALIDA END AS GRADO2,
                                           vd.Basico
                                    FROM VINCULACIONDET_TPP VD
                                    LEFT JOIN AliasNumeroDet_TH ant
                                           ON ant.CodEntrada = vd.Grado
                                          AND ant.CodAliasNumero = 'INFNMA_REPO'
                                    INNER JOIN VINCULACION_TPP V
                                            ON V.NUMVINCULACION = VD.NUMVINCULACION
                                    INNER JOIN EMPLEADO_TPP E
                                            ON E.CODEMPLEADO = V.CODEMPLEADO
                                    INNER JOIN CIUDAD_TH C
                                            ON C.CODCIUDAD = VD.CODCIUDADUBICACIONLABORAL
                                    INNER JOIN LIQUIDACIONBASE_TCL LB
                                            ON VD.NUMVINCULACION = LB.NUMVINCULACION
                                           AND VD.VINCULACIONDET = LB.VINCULACIONDET
                                    INNER JOIN ult_nomina un
                                            ON un.NUMVINCULACION = LB.NUMVINCULACION
                                           AND un.CODNOMINA      = LB.CODNOMINA
                                    INNER JOIN Dependencia_TEO d
                                            ON d.CodDependencia = vd.CodDependencia
                                    LEFT JOIN Dependencia_TEO d2
                                           ON d2.CodDependencia = DependenciaGobiernaXTipo_FREO(d.CodDependencia, 1)
                                    INNER JOIN ESQUEMAGRUPODET_TCL EG
                                            ON EG.CODESQUEMA = VD.CODESQUEMA
                                           AND EG.CODESQUEMAGRUPO = {sNOMBREParEsquemas}
                                    WHERE vd.CodCentroCosto LIKE {sNOMBREParCcosto}
                                      AND lb.CodNomina LIKE {sNombreParPeriodo}
                                      AND v.FechaIngresoEmpresa IN (
                                            SELECT v2.FechaIngresoEmpresa
                                            FROM Vinculacion_Tpp v2
                                            INNER JOIN VinculacionDet_TPP vd2
                                                    ON vd2.NumVinculacion = v2.NumVinculacion
                                            INNER JOIN LIQUIDACIONBASE_TCL l2
                                                    ON l2.NUMVINCULACION = vd2.NUMVINCULACION
                                                   AND l2.VINCULACIONDET = vd2.VINCULACIONDET
                                            WHERE l2.CODNOMINA = lb.CODNOMINA
                                              AND v2.CodEmpleado = e.CodEmpleado
                                              AND EXISTS (
                                                    SELECT 1
                                                    FROM EsquemaGrupoDet_TCL egx
                                                    WHERE egx.CodEsquema = vd2.CodEsquema
                                                      AND egx.CodEsquemaGrupo = {sNOMBREParEsquemas}
                                              )
                                      )
                                ),
                                calc AS (
                                    SELECT
                                        b.*,
                                        {sOwner}FondoNalMagisterioValor3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, 'DIASL', 1, {sNOMBREParEsquemas}) AS dias,
                                        {sOwner}FondoNalMagisterioValor3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, 'FPMLIPSINRE', 3, {sNOMBREParEsquemas}) AS prevision,
                                        {sOwner}FondoNalMagisterioValor3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, 'FPMTOTDEV', 3, {sNOMBREParEsquemas}) AS totdev,
                                        {sOwner}FondoNalMagisterioValor3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, 'FPMBONDIF', 3, {sNOMBREParEsquemas}) AS bondif,
                                        {sOwner}FondoNalMagisterioValor3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, 'FMPAD', 3, {sNOMBREParEsquemas}) AS aportedoc,
                                        {sOwner}FondoNalMagisterioValor3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, 'FMPAP', 3, {sNOMBREParEsquemas}) AS aportepatr_soc,
                                        {sOwner}FondoNalMagisterioValor3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, 'FMPAPC', 3, {sNOMBREParEsquemas}) AS aportepatr_ces,
                                        {sOwner}FondoNalMagisterioValor3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, 'D', 2, {sNOMBREParEsquemas}) AS deducciones,
                                        {sOwner}FactoresFDoMagisterio3_FRCL(b.NUMVINCULACION, {sNombreParPeriodoNomina}, {iDiasMax.ToString()}, {sNOMBREParEsquemas}) AS factores
                                    FROM base b
                                )
                                SELECT
                                    CodDepartamento,
                                    CodCiudad,
                                    Ciudad,
                                    codalterno,
                                    Depend,
                                    CodArea,
                                    CodTipoDocumento,
                                    NumDocumento,
                                    Apellido1,
                                    Apellido2,
                                    Nombre1,
                                    Nombre2,
                                    dias AS Dias,
                                    GRADO2,
                                    Basico,
                                    prevision AS PrevisionSocialIngresoR,
                                    (totdev - bondif) AS TotalDevSinBonificionDificil,
                                    totdev AS TotalDevengado,
                                    aportedoc AS AporteDocente,
                                    aportepatr_soc AS AportePatronalSocial,
                                    aportepatr_ces AS AportePatronalCesantias,
                                    deducciones AS Deducciones,
                                    (totdev - deducciones) AS ValorNetoPagado,
                                    factores AS Factores
                                FROM calc
                                WHERE dias > 0
                                   OR prevision > 0
                                   OR (totdev - bondif) > 0
                                   OR totdev > 0
                                   OR aportedoc > 0
                                   OR aportepatr_soc > 0
                                   OR aportepatr_ces > 0
                                   OR deducciones > 0
                                   OR (totdev - deducciones) > 0";

                        // Agregar parámetros con valores

                        Motor.ValorParam(cmd, "Periodo", this.ResultadoParametro(0).ToString() + "%");
                        // Parameter 1 is passed as returned by ResultadoParametro, with no
                        // conversion and no wildcard, because the query compares the schema group
                        // by equality.
                        Motor.ValorParam(cmd, "Esquemas", this.ResultadoParametro(1));
                        // Parameter 3 gets '%' appended, so an empty cost center value matches
                        // every cost center.
                        Motor.ValorParam(cmd, "CentroCosto", this.ResultadoParametro(3).ToString() + "%");
                        Motor.ValorParam(cmd, "PeriodoNomina", CodPeriodo);

                        cmd.CommandText = sSql;
                        // CommandTimeout is in seconds, so the query may run for up to 3000
                        // seconds before the provider stops it.
                        cmd.CommandTimeout = 3000;
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso detalle");
                        using (var dr = cmd.ExecuteReader())
                        {

                            while (dr.Read())
                            {
                                String sNombres = "";
                                String sApellidos = "";
                                String sNombreCompleto = "";

                                i++;

                                // i is incremented before this test, so the first progress update
                                // happens at row 500, then at rows 1000, 1500 and so on.
                                if (i == 0 || i % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + i);

                                // Each name part is trimmed, and the joined pair is trimmed again,
                                // so an empty second part leaves no trailing space: "ANA" and ""
                                // give "ANA". The columns read here follow the positions of the
                                // SELECT list, where 8 and 9 come before 10 and 11.
                                sNombres = (dr.GetValue(8).ToString().Trim() + " " + dr.GetValue(9).ToString().Trim()).Trim();
                                sApellidos = (dr.GetValue(10).ToString().Trim() + " " + dr.GetValue(11).ToString().Trim()).Trim();
                                sNombreCompleto = sNombres + " " + sApellidos;


                                // The same builder is reused for every row, so it is cleared here
                                // before each line is built.
                                sb.Clear();
                                // Field order follows the SELECT positions 0 to 23, with two
                                // pieces of CodPeriodo and the two joined name strings placed
                                // between them, giving 24 fields with no separator after the last
                                // one.
                                sb.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(1)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(2)?.ToString() + sSeparador);
                                // An empty codalterno is replaced by the fixed value
                                // "999999999999", so that field is never blank.
                                if(dr.GetValue(3).ToString()!= string.Empty && dr.GetValue(3)!=null)
                                    sb.Append(dr.GetValue(3)?.ToString() + sSeparador);
                                else
                                    sb.Append("999999999999" + sSeparador);
                                sb.Append(dr.GetValue(4).ToString().Trim() + sSeparador);
                                // CodArea must be an integer; a DB null turns into an empty
                                // string, int.Parse throws, and the whole run ends in the catch
                                // with the request marked as Error.
                                sb.Append(Funcion.Decode(int.Parse( dr.GetValue(5).ToString()), 1, 8,2,3,0) + sSeparador);
                                // Both period pieces come from the CodPeriodo parameter, not from
                                // the row, so they are the same on every line.
                                sb.Append(Funcion.Substr(CodPeriodo, 1, 4) + sSeparador);
                                sb.Append(Funcion.Substr(CodPeriodo, 5, 2) + sSeparador);
                                sb.Append(dr.GetValue(6)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(7)?.ToString() + sSeparador);
                                sb.Append(sNombres + sSeparador);
                                sb.Append(sApellidos + sSeparador);
                                sb.Append(dr.GetValue(12)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(13) + sSeparador);
                                // ".00" is appended to the text of each amount column from 14 to
                                // 22: a value of 1500000 is written as "1500000.00".
                                sb.Append(dr.GetValue(14)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(15)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(16)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(17)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(18)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(19)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(20)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(21)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(22)?.ToString() + ".00" + sSeparador);
                                sb.Append(dr.GetValue(23));
                                if (bCterEspeciales)
                                {
                                    // The builder is replaced by the one the helper returns, so
                                    // the code after this line uses that returned instance.
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                }
                                // Called with the current reader row before the line is written,
                                // the same order used in the validation loop.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false);
                            }
                        }
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file is closed before it is inserted, and the request is marked
                    // Terminado only after InsertarArchivoPlano returns, so a failure while
                    // storing the file goes to the catch instead.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch(System.Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                // The full exception text, stack trace included, is stored as the request's status
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());                
            }
            finally
            {
                // Runs on both success and failure; by the time it runs, the using block has
                // already disposed the connection.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }


        /// <summary>
        /// Ejecuta la Genracion de Archivo cuando se genero un error
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            // Writes the given message as a single line through the same file helper that the
            // detail rows use.
            StringBuilder sb = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sb, true, false);            
        }

        /// <summary>
        /// Inicializa el objeto
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Creates a new PeticionBD that takes the place of the one built in the constructor,
            // then records the "Iniciando..." state right away under the request code just stored.
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #region Metodos Privados

        //Recupera información el resultado del parámetro enviado por el Finder
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object Valor;

            // Parses the stored XML on every call. It reads PeticionReporte/Params, takes the
            // Param at the given zero-based position, and returns its Valor. If the XML or the
            // position is not there, an exception is thrown and Ejecutar catches it.
            XmlDocument xParam = new XmlDocument();
            xParam.LoadXml(sParamXML);

            XmlNode xDocumento = xParam.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParams = xDocumento.SelectSingleNode("Params");
            XmlNodeList oXMLSelFinder = xParams.SelectNodes("Param");

            XmlNode xNodo = oXMLSelFinder[iIndex];
            iCod = decimal.Parse(xNodo.SelectSingleNode("Cod").InnerText);
            string sTipoDato = xNodo.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" gives a DateTime parsed with the fixed format yyyy/MM/dd, so
            // "2024/03/31" parses but "31/03/2024" throws. Every other type is returned as the raw
            // string.
            if (sTipoDato == "F")
                Valor = DateTime.ParseExact(xNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Valor = xNodo.SelectSingleNode("Valor").InnerText.ToString();

            return Valor;
        }

        #endregion
    }
}
