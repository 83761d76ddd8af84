/*
 * Builds a semicolon-separated listing of employment detail records for a range of dependencies
 * and one scheme group, and registers it against a report request. Ejecutar writes a company
 * header line, then a line of column names, then one line per query row with dates reformatted,
 * and finally overwrites a count on the first line. Every line goes through HerramientasReportes,
 * and progress and the final state go to the request through PeticionBD. Inicializar must run
 * first, since it supplies the parameter XML, request code and flags; ErrorControlado writes an
 * extra line through the same HerramientasReportes object.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using EVROLIN.HG.BD; 
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Generación de archivos planos para la nomina
    /// </summary>
    public class PlantaActivaDetallada : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Shared writer: inicializarGeneracionArchivo in Ejecutar has to come before any
        /// EscribirLinea, including the one in ErrorControlado.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar; the finally block closes it if an exception
        /// left it open.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Set only by Inicializar and read by Ejecutar and ResultadoParametro.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private string sParamXML = "";
        public PlantaActivaDetallada(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Ignores its argument and runs the parameterless generation.
        /// </summary>
        public void Ejecutar(Object o)
        {
            
            Ejecutar();
        }

        /// <summary>
        /// Output order is company header, column names, data rows, then an overwrite of the first
        /// line with the row count; the file is inserted only when at least one row was written.
        /// </summary>
        public void Ejecutar()
        {
            #region Configuraciones
            string sNombreProceso = "InformacionAfiliacionFondos";
            string sSubFolder = "InformacionAfiliacionFondos";
            // Reassigned several times below, because the special-character replacement returns
            // the builder that later appends and writes use.
            StringBuilder sb = new StringBuilder();
            decimal decCantidad = 0;
            string Separador = ";";
            #endregion
            #region Inicializacion
            IDbCommand dcEncabezado;
            IDataReader drEncabezado;
            IDbCommand dcNovedades;
            IDataReader drNovedades;
            long lCantidad = 0;
            // Every date in the file uses this pattern, read from the FormatoFechaCorto
            // application setting with dd/MM/yyyy as the default.
            string sFormatoFecha = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
            #endregion
            // Any exception is logged and stored on the request as the Error state with its full
            // text; nothing is thrown to the caller.
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sNombreProceso, sSubFolder, bArchivoBase);
                    #region Encabezado
                    // dcEnc and dcEncabezado are the same command; the using disposes it through
                    // dcEnc.
                    using (IDbCommand dcEnc = dcEncabezado = Motor.CrearCommand())
                    {
                        sb = new StringBuilder();
                        // Reads the name and NIT of the company row with codempresa 1 and the
                        // database's current time from Motor.Sql.Now().
                        dcEncabezado.CommandText = "select emp.empresa, emp.nitempresa," + Motor.Sql.Now() + " from empresa_tpp emp where emp.codempresa = 1";
                        dcEncabezado.Connection = cnBD;

                        using (drEncabezado = dcEncabezado.ExecuteReader())
                        {
                            while (drEncabezado.Read())
                            {
                                // Empties the builder so each header row starts from scratch.
                                sb.Remove(0, sb.Length);// 01 empresa
                                sb.Append(drEncabezado.GetValue(0)?.ToString() + Separador);
                                sb.Append("NIT EMPRESA: " + drEncabezado.GetValue(1)?.ToString() + Separador);
                                // The database time is turned into text, parsed again and written
                                // in sFormatoFecha, so only the date part shown by that pattern is
                                // kept.
                                sb.Append("FECHA GENERACION: " + DateTime.Parse(drEncabezado.GetValue(2).ToString()).ToString(sFormatoFecha));
                                // Ends the header with a separator and the result of LPad("|", 15,
                                // '|'), the same width that is passed to the SobreEscribir call
                                // after the data rows.
                                sb.Append(Separador + Funcion.LPad("|", 15, '|'));
                                if (bCterEspeciales)
                                {
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                }
                                prcHerramientas.GenerarNodoGuia(drEncabezado);
                                // This header write is the only one that passes true as the third
                                // argument and keeps the returned value.
                                lCantidad = prcHerramientas.EscribirLinea(sb, true, true, lCantidad);
                            }
                        }
                    }
                    #endregion
                    #region Parametros Generacion
                    // Positional parameters: 0 is bound to CodEsquemaGrupo, 1 to
                    // DependenciaInicial and 2 to DependenciaFinal.
                    object objDependenciaMinima = ResultadoParametro(0);
                    object objFechaInicial = ResultadoParametro(1);
                    object objFechaFinal = ResultadoParametro(2);
                    #endregion
                    #region Detalle
                    // dcNov and dcNovedades are the same command; parameters are created and
                    // valued through dcNov.
                    using (IDbCommand dcNov = dcNovedades = Motor.CrearCommand(cnBD))
                    {

                        // One row per detail record with TipoReg 2 whose dependency lies inside
                        // the bound range and whose scheme is listed in ESQUEMAGRUPODET_TCL for
                        // the bound group; EPS, AFP and FONDOCESANTIAS are scalar subqueries on
                        // affiliations with no FECHADESAFILIACION and fund types 1, 2 and 9, so
                        // each must return at most one row or the query fails.
                        dcNovedades.CommandText = @" SELECT VEs.VINCULACIONESTADO ESTADO_EMPLEADO, EMP.FECHAEXPDOCUMENTO, EMP.NUMDOCUMENTO, EMP.FECHANACIMIENTO,
                            EMP.GRUPOSANGUINEO RH, VGR.GRUPORIESGO GRUPO_DE_RIESGO, V.NUMVINCULACION, vd.VINCULACIONDET, EMP.APELLIDO1, 
                            EMP.APELLIDO2, EMP.NOMBRE1, EMP.NOMBRE2, VGE.GENEROEMPLEADO, VSE.SEXO, V.FECHAINGRESOEMPRESA FECHA_INGRESO,
                            V.RETIROFECHA FECHA_RETIRO, v.CONTINUIDADFECHA FECHA_CONTINUIDAD, VNO.VINCULACIONNOVEDAD, VEQ.ESQUEMA,
                            vd.FECHAINI FECHA_INICIO, vd.FECHAFIN FECHA_FIN, vd.CODOCURRENCIA ID_OCURRENCIA_TITULAR, vd.CODCARGOEMPRESA CODCARGO_TITULAR, 
                            VCA.CARGO CARGO_TITULAR, vd.BASICO BASICO_TITULAR, vd.CODDEPENDENCIA COD_DEPENDENCIA_TITULAR, VDE.DEPENDENCIA DEPENDENCIA_TITULAR,
                            vd.CODOCURRENCIAREF OCURRENCIA_PROVISIONAL, vd.CODENCARGO CODCARGO_PROVISIONAL, VC1.CARGO CARGO_PROVISIONAL, vd.BASICOENCARGO BASICO_PROVISIONAL,
                            vd.CodDependenciaEncargo COD_DEPENDENCIA_PROVISIONAL, VD1.DEPENDENCIA DEPENDENCIA_PROVISIONAL, EMP.EMAIL, EMP.TELEFONO, EMP.MOVIL,
                            (SELECT FONDO FROM EMPLEADOSPORFONDO_VRBS EXF Where EXF.CodEmpleado=vd.CODEMPLEADO AND FECHADESAFILIACION IS NULL AND CODFONDOTIPO=1) EPS,
                            (SELECT FONDO FROM EMPLEADOSPORFONDO_VRBS EXF Where EXF.CodEmpleado=vd.CODEMPLEADO AND FECHADESAFILIACION IS NULL AND CODFONDOTIPO=2) AFP,
                            (SELECT FONDO FROM EMPLEADOSPORFONDO_VRBS EXF Where EXF.CodEmpleado=vd.CODEMPLEADO AND FECHADESAFILIACION IS NULL AND CODFONDOTIPO=9) FONDOCESANTIAS,
                            VIB.BANCO BANCO, VIB.CUENTATIPO TIPOCUENTA, VIB.NUMCUENTA CUENTANOMINA
                            FROM VinculacionDet_TPP vd
                            INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = vd.NUMVINCULACION AND V.CODEMPLEADO = VD.CODEMPLEADO
                            left join EMPLEADO_TPP EMP on V.CODEMPLEADO=EMP.CODEMPLEADO
                            INNER JOIN VinculacionEstado_TPP VEs ON VEs.CODVINCULACIONESTADO=v.CODVINCULACIONESTADO
                            INNER JOIN GRUPORIESGO_TPP VGR ON VGR.CODGRUPORIESGO = vd.CODGRUPORIESGO
                            INNER JOIN Genero_TPP VGE ON VGE.CODGENEROEMPLEADO = EMP.CODGENEROEMPLEADO
                            INNER JOIN SEXO_TPP VSE ON VSE.CODSEXO=EMP.SEXO
                            INNER JOIN VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = vd.CODVINCULACIONNOVEDAD
                            INNER JOIN ESQUEMA_TCL VEQ ON VEQ.CODESQUEMA = vd.CODESQUEMA
                            LEFT JOIN CARGO_TPP VCA ON VCA.CODCARGO = vd.CODCARGOEMPRESA
                            LEFT JOIN CARGO_TPP VC1 ON VC1.CODCARGO = vd.CODENCARGO
                            LEFT JOIN DEPENDENCIA_VPP VDE ON VDE.CODDEPENDENCIA = vd.CODDEPENDENCIA
                            LEFT JOIN DEPENDENCIA_VPP VD1 ON VD1.CODDEPENDENCIA = vd.CodDependenciaEncargo
                            LEFT JOIN INFORMACIONBANCARIA_VUPP VIB ON VIB.CODEMPLEADO = vd.CODEMPLEADO AND VIB.CUENTANOMINA=1
                            ,ESQUEMAGRUPO_TCL EG
                            WHERE vd.TipoReg = 2 AND  vd.CODDEPENDENCIA BETWEEN  " + Motor.CrearParam(dcNov, "DependenciaInicial") + " AND  " + Motor.CrearParam(dcNov, "DependenciaFinal") + @" 
                                AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(dcNov, "CodEsquemaGrupo") + @" AND EXISTS ( SELECT 'X' FROM ESQUEMAGRUPODET_TCL E WHERE E.CODESQUEMA = vd.CODESQUEMA AND E.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO )
                        ";
                        // Values are passed as text, with ToString on whatever ResultadoParametro
                        // returned.
                        Motor.ValorParam(dcNov, "DependenciaInicial", objFechaInicial.ToString());
                        Motor.ValorParam(dcNov, "DependenciaFinal", objFechaFinal.ToString());
                        Motor.ValorParam(dcNov, "CodEsquemaGrupo", objDependenciaMinima.ToString());
                        using (drNovedades = dcNovedades.ExecuteReader())
                        {
                            // The column-name line is written right after the reader opens, before
                            // any row is read, so it appears even when the query returns nothing.
                            sb.Clear();
                            sb.Append("ESTADO_EMPLEADO" + Separador);
                            sb.Append("FECHAEXPDOCUMENTO" + Separador);
                            sb.Append("NUMDOCUMENTO" + Separador);
                            sb.Append("FECHANACIMIENTO" + Separador);
                            sb.Append("RH" + Separador);
                            sb.Append("GRUPO_DE_RIESGO" + Separador);
                            sb.Append("NUMVINCULACION" + Separador);
                            sb.Append("VINCULACIONDET" + Separador);
                            sb.Append("APELLIDO1" + Separador);
                            sb.Append("APELLIDO2" + Separador);
                            sb.Append("NOMBRE1" + Separador);
                            sb.Append("NOMBRE2" + Separador);
                            sb.Append("GENERO" + Separador);
                            sb.Append("SEXO" + Separador);
                            sb.Append("FECHA_INGRESO" + Separador);
                            sb.Append("FECHARETIRO" + Separador);
                            sb.Append("FECHACONTINUIDAD" + Separador);
                            sb.Append("VINCULACIONNOVEDAD" + Separador);
                            sb.Append("ESQUEMA" + Separador);
                            sb.Append("FECHA_INICIO" + Separador);
                            sb.Append("FECHA_FIN" + Separador);
                            sb.Append("ID_OCURRENCIA_TITULAR" + Separador);
                            sb.Append("CODCARGO_TITULAR" + Separador);
                            sb.Append("CARGO_TITULAR" + Separador);
                            sb.Append("BASICO_TITULAR" + Separador);
                            sb.Append("COD_DEPENDENCIA_TITULAR" + Separador);
                            sb.Append("DEPENDENCIA_TITULAR" + Separador);
                            sb.Append("OCURRENCIA_PROVISIONAL" + Separador);
                            sb.Append("CODCARGO_PROVISIONAL" + Separador);
                            sb.Append("CARGO_PROVISIONAL" + Separador);
                            sb.Append("BASICO_PROVISIONAL" + Separador);
                            sb.Append("COD_DEPENDENCIA_PROVISIONAL" + Separador);
                            sb.Append("DEPENDENCIA_PROVISIONAL" + Separador);
                            sb.Append("EMAIL" + Separador);
                            sb.Append("TELEFONO" + Separador);
                            sb.Append("MOVIL" + Separador);
                            sb.Append("EPS" + Separador);
                            sb.Append("AFP" + Separador);
                            sb.Append("FONDOCESANTIAS" + Separador);
                            sb.Append("BANCO" + Separador);
                            sb.Append("TIPOCUENTA" + Separador);
                            sb.Append("CUENTANOMINA");
                            // GenerarNodoGuia is given the reader before the first Read call here,
                            // and again for every data row in the loop.
                            prcHerramientas.GenerarNodoGuia(drNovedades);
                            prcHerramientas.EscribirLinea(sb, true, false, 0);

                            // Counts rows; the request status is updated on row 1 and on every
                            // 500th row (500, 1000, ...).
                            while (drNovedades.Read())
                            {
                                decCantidad++;
                                if (decCantidad == 1 || decCantidad % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + decCantidad);
                                sb.Clear();
                                // A NULL column is returned as DBNull, whose ToString is empty, so
                                // the field is written blank.
                                sb.Append(drNovedades.GetValue(0)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(1)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(2)?.ToString() + Separador);
                                // Birth date and, below, hire date are always reparsed and
                                // reformatted, for example to 31/01/2020 with the default pattern.
                                sb.Append(DateTime.Parse(drNovedades.GetValue(3).ToString()).ToString(sFormatoFecha) + Separador);
                                sb.Append(drNovedades.GetValue(4)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(5)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(6)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(7)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(8)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(9)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(10)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(11)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(12)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(13)?.ToString() + Separador);
                                sb.Append(DateTime.Parse(drNovedades.GetValue(14).ToString()).ToString(sFormatoFecha) + Separador);
                                // Retirement, continuity, start and end dates are written blank
                                // when the value is empty or whitespace and reformatted with
                                // sFormatoFecha otherwise.
                                sb.Append((string.IsNullOrWhiteSpace(drNovedades.GetValue(15).ToString()) ? "" : DateTime.Parse(drNovedades.GetValue(15).ToString()).ToString(sFormatoFecha)) + Separador);
                                sb.Append((string.IsNullOrWhiteSpace(drNovedades.GetValue(16).ToString()) ? "" : DateTime.Parse(drNovedades.GetValue(16).ToString()).ToString(sFormatoFecha)) + Separador);
                                sb.Append(drNovedades.GetValue(17)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(18)?.ToString() + Separador);
                                sb.Append((string.IsNullOrWhiteSpace(drNovedades.GetValue(19).ToString()) ? "" : DateTime.Parse(drNovedades.GetValue(19).ToString()).ToString(sFormatoFecha)) + Separador);
                                sb.Append((string.IsNullOrWhiteSpace(drNovedades.GetValue(20).ToString()) ? "" : DateTime.Parse(drNovedades.GetValue(20).ToString()).ToString(sFormatoFecha)) + Separador);
                                sb.Append(drNovedades.GetValue(21)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(22)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(23)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(24)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(25)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(26)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(27)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(28)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(29)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(30)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(31)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(32)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(33)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(34)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(35)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(36)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(37)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(38)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(39)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(40)?.ToString() + Separador);
                                sb.Append(drNovedades.GetValue(41)?.ToString() + Separador);
                                // Replacement runs on the finished line so it covers every field.
                                if (bCterEspeciales)
                                {
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                }
                                prcHerramientas.GenerarNodoGuia(drNovedades);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }
                    #endregion
                    // Calls SobreEscribir with 1 and "Cantidad: " plus the row count, left-padded
                    // to 15 characters; 42 gives "Cantidad: 42" (12 characters) plus three leading
                    // spaces.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad("Cantidad: " + decCantidad.ToString(), 15, ' '));
                    // With zero rows the file is neither closed through TerminarGeneracionArchivo
                    // nor inserted, yet the request is still marked Terminado below.
                    if (decCantidad > 0)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        // The file is registered with the extension CSV.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // On success the using block has already disposed the connection; this covers the
                // exception path.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as one more line through the shared writer, so it only works after
        /// Ejecutar has started generation.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sb = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sb, true, false, 0);
        }

        /// <summary>
        /// Copies the request data used by Ejecutar and ResultadoParametro and sets the request to
        /// the Proceso state with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses sParamXML again on each call and returns the Valor of the Param at position
        /// iIndex under PeticionReporte/Params; an index with no Param leads to an exception caught
        /// in Ejecutar.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal decCodigo;
            object objValor;
            string strTipoDato;
            #region Consulta Parametros
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode xmlPeticion = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            decCodigo = Decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            strTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" yields a DateTime read exactly as yyyy/MM/dd; every other type returns
            // the text unchanged.
            if (strTipoDato == "F")
                objValor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objValor = xmlParam.SelectSingleNode("Valor").InnerText.ToString();
            #endregion
            return objValor;
        }

    }
}
