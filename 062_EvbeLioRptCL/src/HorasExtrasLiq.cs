/*
 * Builds a semicolon-separated report of hour totals from occasional novelty records matched to
 * payroll liquidation lines, filtered by the parameters of a queued report request, and stores it
 * as a csv flat file. A caller creates the object with a Motor, calls Inicializar with the request
 * XML and request code, and then calls Ejecutar. Ejecutar reads ten positional parameters through
 * ResultadoParametro, opens a connection and hands them to Detalle. Detalle chooses a SQL Server
 * or Oracle query, streams the rows, and writes a header plus one line per row through the shared
 * HerramientasReportes instance, counting rows in dFila. Ejecutar then finishes and stores the
 * file only when dFila is above zero, and records progress, completion or error for the request
 * through PeticionBD.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Linq;
using System.Xml;
using System.Text;
using EVROLIN.HG.Comun;
using Newtonsoft.Json;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, whose Motor supplies the connections, commands,
    /// parameters and database type used throughout. One instance holds the state of a single
    /// request: its XML, its code, the row count and the current line.
    /// </summary>
    public class HorasExtrasLiq : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// nombre de la clase del proceso
        /// </summary>
        private string sNombreClase;
        /// <summary>
        /// nombre del modulo
        /// </summary>
        private string sModulo;
        /// <summary>
        /// nombre del espacio de nombres donde se encuentra la clase para la reflexión
        /// </summary>
        private string sEspacioNombres;
        /// <summary>
        /// parametros xml recibidos
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Codigo de la petición para las estadísticas
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// numeros de fila de los registros de datos
        /// </summary>
        private decimal dFila = 0;
        /// <summary>
        /// posiciones del archivo
        /// </summary>
        public long Posicion = 0;
        public decimal TotalDebito = 0;
        public decimal TotalIngreso = 0;
        public decimal TotalAporte = 0;
        public decimal TotalRecuperacion = 0;
        /// <summary>
        /// When true, the header and every data line pass through ReemplazarCaracteresEspeciales
        /// before they are written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// indica si es o no la creación del archivo plano básico de resolución
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Separador
        /// </summary>
        public string sSeparador = ";";
        /// <summary>
        /// Linea
        /// </summary>
        StringBuilder sbLinea;
        /// <summary>
        /// BD
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Petición
        /// </summary>
        PeticionReporte oPeticionReporte;
        /// <summary>
        /// Herramientas generales para los procesos de resolución
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Connection
        /// </summary>
        IDbConnection cnBD = null;
        /// <summary>
        /// Command de Detalle
        /// </summary>
        IDbCommand dcDetalle = null;
        /// <summary>
        /// DataReader de Detalle
        /// </summary>
        IDataReader drDetalle = null;
        /// <summary>
        /// Command de Encabezado
        /// </summary>
        IDbCommand dcEncabezado = null;
        /// <summary>
        /// DataReader de Encabezado
        /// </summary>
        IDataReader drEncabezado = null;
        /// <summary>
        /// Funciones Generales
        /// </summary>
        UtilHG Funcion;
        /// <summary>
        /// Herramientas para los procesos de resolución
        /// </summary>
        UtilRptBD Util;

        /// <summary>
        /// Every helper is built from the same Motor that the base class receives, so they all work
        /// against the same database settings.
        /// </summary>
        public HorasExtrasLiq(Motor MotorBD)
        : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Must run before Ejecutar, because it stores the request XML that ResultadoParametro
        /// parses on every call, along with the flags that Detalle and the file helpers read. It
        /// replaces the PeticionBD created in the constructor and immediately marks the request as
        /// in process.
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
        /// Retorna los parametros enviados al reporte
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal cod;
            object resultado;
            string tipoDato;
            string valor;
            // Reloads and parses the whole XML on every call, then takes the Param element at
            // position iIndex under PeticionReporte/Params. The order of the Param elements, not
            // their Cod, decides which value comes back. An empty or malformed XML, an index past
            // the last Param, or a missing Cod, TipoDato or Valor child ends in an exception.
            XmlDocument document = new XmlDocument();
            document.LoadXml(sParamXML);
            // Cargamos el XML que se paso por parametro
            XmlNode root = document.GetElementsByTagName("PeticionReporte")[0];
            XmlNode subNode = root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // decimal.Parse throws when Cod is not numeric text, even though only Valor and
            // TipoDato shape the result.
            cod = decimal.Parse(subNode.SelectSingleNode("Cod").InnerText);
            tipoDato = subNode.SelectSingleNode("TipoDato").InnerText.ToString();
            valor = subNode.SelectSingleNode("Valor").InnerText.ToString();
            // Type F marks a date. Valor must match yyyy/MM/dd exactly and comes back as a
            // dd/MM/yyyy string. That text is parsed again with the current culture before
            // formatting, so it must also be readable in that culture. Every other type returns
            // the raw Valor text, so the result is always a string.
            if (tipoDato == "F")
            {

                DateTime fecha = DateTime.ParseExact(subNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                var fec = fecha.ToString("dd/MM/yyyy");
                resultado = DateTime.Parse(fec).ToString("dd/MM/yyyy");
            }
            else
            {
                resultado = subNode.SelectSingleNode("Valor").InnerText.ToString();
            }
            return resultado;
        }

        /// <summary>
        /// The object overload ignores its argument and runs the same process.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Contiene la lógica general del proceso, incluye el proceso de notificación y el esqueleto donde debe ir la lógica particular del proceso en el método Detalle
        /// </summary>
        public void Ejecutar()
        {

            #region PROCESO
            // This local shadows the sModulo field; both names feed inicializarGeneracionArchivo
            // and nothing else.
            string sModulo = "HorasExtrasLiq";
            string NombreReporte = "HorasExtrasLiq";


            // Parameters are taken by position: 0 scheme group, 1 procedencia group, 2 area, 3
            // cost center, 4 concept collection, 5 payroll code, 6 and 7 the vinculación range, 8
            // and 9 the liquidation dates. Convert.ToDecimal throws on non-numeric text at
            // positions 0, 1, 2, 6 and 7. These reads come before the try block, so a bad
            // parameter propagates to the caller and the request is not set to Error here.
            decimal esquema = Convert.ToDecimal(ResultadoParametro(0).ToString()); decimal procedencia = Convert.ToDecimal(ResultadoParametro(1).ToString()); decimal area = Convert.ToDecimal(ResultadoParametro(2).ToString()); string centrocosto = ResultadoParametro(3).ToString(); string coleccion = ResultadoParametro(4).ToString(); string liquidacion = ResultadoParametro(5).ToString();
            decimal vinculacionIni = Convert.ToDecimal(ResultadoParametro(6).ToString());
            decimal vinculacionFin = Convert.ToDecimal(ResultadoParametro(7).ToString());
            // When the XML types these parameters as F, both dates arrive as dd/MM/yyyy strings.
            // Otherwise they arrive as the raw Valor text.
            string fechaIniLiq = ResultadoParametro(8).ToString(); string fechaFinLiq = ResultadoParametro(9).ToString();




            #region CREAR CONNECTION

            // The using disposes the connection at the end. The field cnBD holds the same object
            // that Detalle receives.
            using (cnBD = Motor.CrearConnection())
            {
                // File generation starts with UTF-8 before the query runs, whether or not any rows
                // come back.
                prcHerramientas.inicializarGeneracionArchivo(sModulo, NombreReporte, bArchivoBase, Encoding.UTF8);
                sbLinea = new StringBuilder();
                try
                {
                    #region CREAR Y ABRIR CONNECTION

                    cnBD.Open();
                    #endregion

                    #region CONSULTA DETALLE
                    // Posicion is the field's value, 0, passed by value, and Detalle does not use
                    // it. All other arguments come from the parameters read above.
                    Detalle(cnBD, Posicion, sSeparador, liquidacion, esquema, procedencia, centrocosto, coleccion, area, vinculacionIni, vinculacionFin, fechaIniLiq, fechaFinLiq);
                    #endregion

                    // With no rows the file is neither finished nor stored, yet the request still
                    // ends as Terminado.
                    if (dFila > 0)
                    {
                        #region GENERA ARCHIVO
                        prcHerramientas.TerminarGeneracionArchivo();
                        // Stores the generated file for the request with the csv extension. It
                        // must follow TerminarGeneracionArchivo so that the complete content is
                        // stored.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "csv");
                        #endregion
                    }
                    #region LIQUIDAR PETICIÓN
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion
                }
                catch (Exception x)
                {
                    #region CATCH
                    // Any failure while opening, querying, writing or storing is logged, and the
                    // full exception text becomes the request's error message. The exception is
                    // not rethrown, so Ejecutar returns normally.
                    UtilHG.EventoCatch(x);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, x.ToString());
                    #endregion
                }
                finally
                {
                    #region FINALLY
                    // Closes explicitly only when the connection is open; the surrounding using
                    // disposes it in either case.
                    if (cnBD.State == ConnectionState.Open)
                        cnBD.Close();
                    #endregion
                }
            }
            #endregion
            #endregion
        }
        #region HERRAMIENTAS
        /// <summary>
        /// Escribir la Línea con o sin saldo de línea final y con reservación de espacios.
        /// </summary>
        /// <param name="sbLinea">Línea</param>
        /// <param name="Posicion">Posicion de la línea</param>
        /// <param name="dr">Para identificar el encabezado.</param>
        /// <param name="SaltoLineaFinal">Si se requiere el SaltoLineaFinal</param>
        /// <param name="LLenarReserva">Si se inserta el largo de la reserva</param>
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            //Reemplazo de caracteres especiales: Ñ u otros no definidos. 
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            // The reader is handed to GenerarNodoGuia before the line is written. The position
            // returned by the helper is stored in the parameter, which is a local copy.
            prcHerramientas.GenerarNodoGuia(dr);
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }

        /// <summary>
        /// Da el espacio en blanco especificado en la línea
        /// </summary>
        /// <param name="opcion">1=Numerico 2=Caracter</param>
        /// <param name="id">Id del ArchivoPlanoTexto</param>
        /// <param name="Cadena">Cadena a Escribir</param>
        /// <param name="Posicion">Posicion en el String</param>
        public void EspaciosReservados(int opcion, long id, string Cadena, int Posicion)
        {
            //Reserva en Blanco un numero
            switch (opcion)
            {
                // Numeric reservation truncates toward zero, then pads on the right with spaces
                // and cuts to the width. Cadena 12.7 with width 5 gives "12   ", -3.9 gives "-3
                // ", and 123456 with width 3 gives "123". Non-numeric Cadena throws in
                // decimal.Parse.
                case 1:
                    prcHerramientas.SobreEscribir(id, Math.Truncate(decimal.Parse(Cadena)).ToString().PadRight(Posicion, ' ').Substring(0, Posicion));
                    break;
                //Reserva en blanco String    
                case 2:
                    // Text reservation uses the same pad-and-cut without numeric handling: abc
                    // with width 5 gives "abc  ". An opcion other than 1 or 2 writes nothing.
                    prcHerramientas.SobreEscribir(id, Cadena.PadRight(Posicion, ' ').Substring(0, Posicion));
                    break;
            }

        }

        /// <summary>
        /// Consulta de Detalle
        /// </summary>
        /// <param name="cnBD">Connection</param>
        /// <param name="posicion">posición</param>
        /// <param name="sSeparador">Separador</param>
        /// <param name="liquidacion">Nómina</param>
        /// <param name="esquema">Grupo de esquema</param>
        /// <param name="procedencia">Grupo de procedencia</param>
        /// <param name="centrocosto">Centro de costo</param>
        /// <param name="coleccion">Colección de conceptos</param>
        /// <param name="area">Área (99 = todas)</param>
        /// <param name="vinculacionIni">Vinculación inicial</param>
        /// <param name="vinculacionFin">Vinculación final</param>
        /// <param name="fechaIniLiq">Fecha inicial de liquidación</param>
        /// <param name="fechaFinLiq">Fecha final de liquidación</param>
        private void Detalle(IDbConnection cnBD,
                            long posicion,
                            string sSeparador, string liquidacion, decimal esquema, decimal procedencia, string centrocosto, string coleccion, decimal area, decimal vinculacionIni, decimal vinculacionFin, string fechaIniLiq, string fechaFinLiq)
        {
            DateTime fechaServidor;
            // An end date whose text contains 1900 is replaced by tomorrow's date in dd/MM/yyyy
            // form, so the range reaches the present. The date comes from the clock of the running
            // process, not from the database server.
            if (fechaFinLiq.Contains("1900"))
            {
                fechaServidor = DateTime.Now;
                fechaServidor = fechaServidor.AddDays(1);
                fechaFinLiq = fechaServidor.ToString("dd/MM/yyyy");
            }

            // Motor.CrearCommand binds the command to the already open connection, and the using
            // disposes the command when the rows have been written.
            using (dcDetalle = Motor.CrearCommand(cnBD))
            {
                dcDetalle.CommandText = "";

                // Only SqlServer takes this branch; every other database type gets the Oracle
                // text.
                if (Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer))
                {
                    #region SQLSERVER
                    // CE is cross joined and cut down to the single cost center whose code equals
                    // the parameter with % removed; that row supplies the CENTRO_DE_COSTO name.
                    // VD.CODCENTROCOSTO is matched as a prefix instead, so 10 matches 10, 101 and
                    // 1050. The N subquery sums novelty VALOR per vinculación, concept, class and
                    // date. It joins to liquidation lines whose concept code plus H equals the
                    // novelty code, so concept X matches XH, with the novelty date between
                    // L.FECHAINI and L.FECHA. An AREA of 99 turns the area test into VD.CODAREA =
                    // VD.CODAREA. L.VALOR is part of the grouping, so one employee and concept
                    // with two different values give two rows.
                    dcDetalle.CommandText =
                   @"SELECT
                L.CODNOMINA NOMINA,
                CE.CENTROCOSTO CENTRO_DE_COSTO,
                EGP.ESQUEMAGRUPO REGIMEN_SALARIAL,
                ARE.AREA AREA,
                EV.CODEMPLEADO CEDULA,
                V.NUMVINCULACION NUMVINCULACION,
                EV.EMPLEADO COLABORADOR,
                VC.CARGOEMPRESA CARGO,
                VC.GRADO GRADO,
                CC.CODCONCEPTO CODCONCEPTO,
                CNP.CONCEPTO CONCEPTO,
                SUM(CAST(N.HORAS AS INT)) HORAS,
                L.VALOR VALOR
                FROM CENTROCOSTO_TPP  CE, LIQUIDACION_TCL  L
                INNER JOIN LIQUIDACIONBASE_TCL  LB 
                    ON L.CODNOMINA = LB.CODNOMINA
                    AND L.NUMVINCULACION = LB.NUMVINCULACION
                INNER JOIN VINCULACION_TPP  V
                    ON L.NUMVINCULACION = V.NUMVINCULACION
                INNER JOIN VINCULACIONDET_TPP VD 
                    ON LB.NUMVINCULACION = VD.NUMVINCULACION
                    AND LB.VINCULACIONDET = VD.VINCULACIONDET
                INNER JOIN VINCULACIONCARGOEMPRESA_VIPP  VC
                    ON VD.NUMVINCULACION = VC.NUMVINCULACION
                    AND VD.VINCULACIONDET = VC.VINCULACIONDET
                INNER JOIN COLECCIONCONCEPTO_TCL  CC
                    ON L.CODCONCEPTO = CC.CODCONCEPTO
                INNER JOIN EMPLEADO_VIPP  EV
                    ON V.CODEMPLEADO = EV.CODEMPLEADO
                INNER JOIN (
                    SELECT N.NUMVINCULACION,N.CODCONCEPTO,N.CLASECONCEPTO,N.FECHALIQUIDACION,SUM(N.VALOR) HORAS 
                        FROM NOVOCASIONAL_TCL N
                        GROUP BY N.NUMVINCULACION,N.CODCONCEPTO,N.CLASECONCEPTO,N.FECHALIQUIDACION
                    ) N 
                    ON L.NUMVINCULACION = N.NUMVINCULACION 
                        AND N.CODCONCEPTO = L.CODCONCEPTO + 'H'
                    AND L.CLASECONCEPTO = N.CLASECONCEPTO
                INNER JOIN ESQUEMAGRUPODET_TCL  EGD
                    ON VD.CODESQUEMA = EGD.CODESQUEMA
                    AND EGD.CODESQUEMAGRUPO =   " + Motor.CrearParam(dcDetalle, "ESQUEMA") + @"
                INNER JOIN GRUPOPROCEDENCIADET_TCL  GP
                    ON L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                    AND CODGRUPOPROCEDENCIA =  " + Motor.CrearParam(dcDetalle, "PROCEDENCIAS") + @" 
                INNER JOIN ESQUEMAGRUPO_TCL  EG
                    ON EGD.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                INNER JOIN CENTROCOSTO_TPP  CV
                    ON VD.CODCENTROCOSTO = CV.CODCENTROCOSTO
                INNER JOIN ESQUEMAGRUPO_TCL EGP
                    ON EGP.CODESQUEMAGRUPO = VD.CODESQUEMA
                INNER JOIN AREA_TPP  ARE
                    ON VD.CODAREA = ARE.CODAREA
                        AND VD.CODAREA =  CASE WHEN " + Motor.CrearParam(dcDetalle, "AREA") + " =99 THEN VD.CODAREA ELSE " + Motor.NombreParam("AREA") + @" END
                INNER JOIN CONCEPTO_TCL CNP
                    ON CC.CODCONCEPTO = CNP.CODCONCEPTO
                WHERE 
                    VD.CODCENTROCOSTO LIKE  " + Motor.CrearParam(dcDetalle, "CENTROCOSTO") + @"  + '%'
                    AND CC.CODCOLECCION =  " + Motor.CrearParam(dcDetalle, "COLECCION") + @"
                    AND L.CLASECONCEPTO NOT IN ('RJ','RI')
                    AND N.FECHALIQUIDACION BETWEEN L.FECHAINI AND L.FECHA
                    AND CE.CODCENTROCOSTO = REPLACE( " + Motor.CrearParam(dcDetalle, "CENTROCOSTO2") + @" , '%', '')
                    AND L.CODNOMINA = " + Motor.CrearParam(dcDetalle, "LIQUIDACION") + @"
                    AND V.NUMVINCULACION BETWEEN " + Motor.CrearParam(dcDetalle, "VINCULACIONINI") + "\tAND " + Motor.CrearParam(dcDetalle, "VINCULACIONFIN") + @"
                    AND L.FECHALIQUIDACION >= " + Motor.CrearParam(dcDetalle, "FECHAINILIQ") + @" 
                    AND L.FECHALIQUIDACION <= " + Motor.CrearParam(dcDetalle, "FECHAFINLIQ") + @"
                GROUP BY
                    L.CODNOMINA,
                CE.CENTROCOSTO,
                EGP.ESQUEMAGRUPO,
                ARE.AREA,
                EV.CODEMPLEADO,
                V.NUMVINCULACION,
                EV.EMPLEADO,
                VC.CARGOEMPRESA,
                VC.GRADO,
                CC.CODCONCEPTO,
                CNP.CONCEPTO,
                L.VALOR
                ORDER BY CC.CODCONCEPTO";
                    // Every placeholder created by CrearParam above gets its value here. AREA is
                    // created once and referenced a second time through NombreParam, so one value
                    // fills both spots. CENTROCOSTO and CENTROCOSTO2 carry the same text, one for
                    // the prefix match and one for the exact name lookup.
                    Motor.ValorParam(dcDetalle, "LIQUIDACION", liquidacion);
                    Motor.ValorParam(dcDetalle, "ESQUEMA", esquema);
                    Motor.ValorParam(dcDetalle, "PROCEDENCIAS", procedencia);
                    Motor.ValorParam(dcDetalle, "CENTROCOSTO", centrocosto);
                    Motor.ValorParam(dcDetalle, "CENTROCOSTO2", centrocosto);
                    Motor.ValorParam(dcDetalle, "COLECCION", coleccion);
                    Motor.ValorParam(dcDetalle, "AREA", area);
                    Motor.ValorParam(dcDetalle, "VINCULACIONINI", vinculacionIni);
                    Motor.ValorParam(dcDetalle, "VINCULACIONFIN", vinculacionFin);
                    // Reading position 8 again yields the same string already held in fechaIniLiq.
                    Motor.ValorParam(dcDetalle, "FECHAINILIQ", ResultadoParametro(8));
                    // This uses the end date after the replacement made for the 1900 case, not the
                    // raw parameter.
                    Motor.ValorParam(dcDetalle, "FECHAFINLIQ", fechaFinLiq);
                    #endregion
                }
                else
                {
                    #region ORACLE
                    // Same query as the SQL Server branch except that string concatenation uses ||
                    // instead of +; columns, joins, filters and order are identical, so the
                    // writing code below serves both.
                    dcDetalle.CommandText =
                        @"SELECT
                        L.CODNOMINA NOMINA,
                        CE.CENTROCOSTO CENTRO_DE_COSTO,
                        EGP.ESQUEMAGRUPO REGIMEN_SALARIAL,
                        ARE.AREA AREA,
                        EV.CODEMPLEADO CEDULA,
                        V.NUMVINCULACION NUMVINCULACION,
                        EV.EMPLEADO COLABORADOR,
                        VC.CARGOEMPRESA CARGO,
                        VC.GRADO GRADO,
                        CC.CODCONCEPTO CODCONCEPTO,
                        CNP.CONCEPTO CONCEPTO,
                        SUM(CAST(N.HORAS AS INT)) HORAS,
                        L.VALOR VALOR
                        FROM CENTROCOSTO_TPP  CE, LIQUIDACION_TCL  L
                        INNER JOIN LIQUIDACIONBASE_TCL  LB 
                            ON L.CODNOMINA = LB.CODNOMINA
                            AND L.NUMVINCULACION = LB.NUMVINCULACION
                        INNER JOIN VINCULACION_TPP  V
                            ON L.NUMVINCULACION = V.NUMVINCULACION
                        INNER JOIN VINCULACIONDET_TPP VD 
                            ON LB.NUMVINCULACION = VD.NUMVINCULACION
                            AND LB.VINCULACIONDET = VD.VINCULACIONDET
                        INNER JOIN VINCULACIONCARGOEMPRESA_VIPP  VC
                            ON VD.NUMVINCULACION = VC.NUMVINCULACION
                            AND VD.VINCULACIONDET = VC.VINCULACIONDET
                        INNER JOIN COLECCIONCONCEPTO_TCL  CC
                            ON L.CODCONCEPTO = CC.CODCONCEPTO
                        INNER JOIN EMPLEADO_VIPP  EV
                            ON V.CODEMPLEADO = EV.CODEMPLEADO
                        INNER JOIN (
                            SELECT N.NUMVINCULACION,N.CODCONCEPTO,N.CLASECONCEPTO,N.FECHALIQUIDACION,SUM(N.VALOR) HORAS 
                                FROM NOVOCASIONAL_TCL N
                                GROUP BY N.NUMVINCULACION,N.CODCONCEPTO,N.CLASECONCEPTO,N.FECHALIQUIDACION
                            ) N 
                            ON L.NUMVINCULACION = N.NUMVINCULACION 
                                AND N.CODCONCEPTO = L.CODCONCEPTO || 'H'
                            AND L.CLASECONCEPTO = N.CLASECONCEPTO
                        INNER JOIN ESQUEMAGRUPODET_TCL  EGD
                            ON VD.CODESQUEMA = EGD.CODESQUEMA
                            AND EGD.CODESQUEMAGRUPO =   " + Motor.CrearParam(dcDetalle, "ESQUEMA") + @"
                        INNER JOIN GRUPOPROCEDENCIADET_TCL  GP
                            ON L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                            AND CODGRUPOPROCEDENCIA =  " + Motor.CrearParam(dcDetalle, "PROCEDENCIAS") + @" 
                        INNER JOIN ESQUEMAGRUPO_TCL  EG
                            ON EGD.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                        INNER JOIN CENTROCOSTO_TPP  CV
                            ON VD.CODCENTROCOSTO = CV.CODCENTROCOSTO
                        INNER JOIN ESQUEMAGRUPO_TCL EGP
                            ON EGP.CODESQUEMAGRUPO = VD.CODESQUEMA
                        INNER JOIN AREA_TPP  ARE
                            ON VD.CODAREA = ARE.CODAREA
                                AND VD.CODAREA =  CASE WHEN " + Motor.CrearParam(dcDetalle, "AREA") + @" =99 THEN VD.CODAREA ELSE " + Motor.NombreParam("AREA") + @" END
                        INNER JOIN CONCEPTO_TCL CNP
                            ON CC.CODCONCEPTO = CNP.CODCONCEPTO
                        WHERE 
                            VD.CODCENTROCOSTO LIKE  " + Motor.CrearParam(dcDetalle, "CENTROCOSTO") + @" || '%'
                            AND CC.CODCOLECCION =  " + Motor.CrearParam(dcDetalle, "COLECCION") + @"
                            AND L.CLASECONCEPTO NOT IN ('RJ','RI')
                            AND N.FECHALIQUIDACION BETWEEN L.FECHAINI AND L.FECHA
                            AND CE.CODCENTROCOSTO = REPLACE(" + Motor.CrearParam(dcDetalle, "CENTROCOSTO2") + @" , '%', '')
                            AND L.CODNOMINA = " + Motor.CrearParam(dcDetalle, "LIQUIDACION") + @"
                            AND V.NUMVINCULACION BETWEEN " + Motor.CrearParam(dcDetalle, "VINCULACIONINI") + "\tAND " + Motor.CrearParam(dcDetalle, "VINCULACIONFIN") + @"
                            AND L.FECHALIQUIDACION >= " + Motor.CrearParam(dcDetalle, "FECHAINILIQ") + @" 
                            AND L.FECHALIQUIDACION <= " + Motor.CrearParam(dcDetalle, "FECHAFINLIQ") + @"
                        GROUP BY
                            L.CODNOMINA,
                        CE.CENTROCOSTO,
                        EGP.ESQUEMAGRUPO,
                        ARE.AREA,
                        EV.CODEMPLEADO,
                        V.NUMVINCULACION,
                        EV.EMPLEADO,
                        VC.CARGOEMPRESA,
                        VC.GRADO,
                        CC.CODCONCEPTO,
                        CNP.CONCEPTO,
                        L.VALOR
                        ORDER BY CC.CODCONCEPTO";


                    // Same bindings as the SQL Server branch; both dates come from the local
                    // variables.
                    Motor.ValorParam(dcDetalle, "LIQUIDACION", liquidacion);
                    Motor.ValorParam(dcDetalle, "ESQUEMA", esquema);
                    Motor.ValorParam(dcDetalle, "PROCEDENCIAS", procedencia);
                    Motor.ValorParam(dcDetalle, "CENTROCOSTO", centrocosto);
                    Motor.ValorParam(dcDetalle, "CENTROCOSTO2", centrocosto);
                    Motor.ValorParam(dcDetalle, "COLECCION", coleccion);
                    Motor.ValorParam(dcDetalle, "AREA", area);
                    Motor.ValorParam(dcDetalle, "VINCULACIONINI", vinculacionIni);
                    Motor.ValorParam(dcDetalle, "VINCULACIONFIN", vinculacionFin);
                    Motor.ValorParam(dcDetalle, "FECHAINILIQ", fechaIniLiq);
                    Motor.ValorParam(dcDetalle, "FECHAFINLIQ", fechaFinLiq);
                    #endregion
                }
                // Rows arrive ordered by concept code, and the reader is disposed when the loop
                // ends or an exception leaves it.
                using (drDetalle = dcDetalle.ExecuteReader())
                {
                    sbLinea = new StringBuilder();
                    while (drDetalle.Read())
                    {
                        #region CONSULTA

                        #region ENCABEZADO (CONSULTA)

                        // The header is written once, before the first data row, and only while
                        // dFila is still zero, so a query with no rows writes nothing at all.
                        // Unlike the data lines, the header ends with a separator after VALOR.
                        if (dFila == 0)
                        {
                            #region ENCABEZADO (INSERCIÓN)
                            sbLinea.Clear();
                            sbLinea.Append("NOMINA" + sSeparador);
                            sbLinea.Append("CENTRO DE COSTO" + sSeparador);
                            sbLinea.Append("REGIMEN SALARIAL" + sSeparador);
                            sbLinea.Append("AREA" + sSeparador);
                            sbLinea.Append("CEDULA" + sSeparador);
                            sbLinea.Append("NUMVINCULACION" + sSeparador);
                            sbLinea.Append("COLABORADOR" + sSeparador);
                            sbLinea.Append("CARGO" + sSeparador);
                            sbLinea.Append("GRADO" + sSeparador);
                            sbLinea.Append("CODCONCEPTO" + sSeparador);
                            sbLinea.Append("CONCEPTO" + sSeparador);
                            sbLinea.Append("HORAS" + sSeparador);
                            sbLinea.Append("VALOR" + sSeparador);
                            //Reemplazo de caracteres especiales: Ñ u otros no definidos. 
                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            // Written with a final line break, no reservation and position 0, the
                            // same arguments used for every data row.
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            #endregion
                        }
                        sbLinea.Clear();
                        // After this increment dFila equals the number of data rows written so
                        // far. Ejecutar uses it to decide whether to store the file.
                        dFila++;
                        // Progress is reported on the first row and every 500th row (1, 500, 1000
                        // and so on), which limits status writes on large results.
                        if (dFila == 1 || dFila % 500 == 0)
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());
                        #region INFORMACIÓN PARA ESCRIBIR
                        sbLinea.Clear();
                        // Columns are read by index in SELECT order. A DBNull value turns into an
                        // empty field, because DBNull.ToString returns an empty string; ?. only
                        // guards against a null object.
                        sbLinea.Append(drDetalle.GetValue(0)?.ToString() + sSeparador).ToString();            //NOMINA
                        sbLinea.Append(drDetalle.GetValue(1)?.ToString() + sSeparador).ToString();            //CENTRO DE COSTO
                        sbLinea.Append(drDetalle.GetValue(2)?.ToString() + sSeparador).ToString();            //REGIMEN SALARIAL
                        sbLinea.Append(drDetalle.GetValue(3)?.ToString() + sSeparador).ToString();            //AREA
                        sbLinea.Append(drDetalle.GetValue(4)?.ToString() + sSeparador).ToString();            //CEDULA
                        sbLinea.Append(drDetalle.GetValue(5)?.ToString() + sSeparador).ToString();            //NUMVINCULACION
                        sbLinea.Append(drDetalle.GetValue(6)?.ToString() + sSeparador).ToString();            //COLABORADOR
                        sbLinea.Append(drDetalle.GetValue(7)?.ToString() + sSeparador).ToString();            //CARGO
                        sbLinea.Append(drDetalle.GetValue(8)?.ToString() + sSeparador).ToString();            //GRADO
                        sbLinea.Append(drDetalle.GetValue(9)?.ToString() + sSeparador).ToString();            //CODCONCEPTO
                        sbLinea.Append(drDetalle.GetValue(10)?.ToString() + sSeparador).ToString();            //CONCEPTO
                        sbLinea.Append(drDetalle.GetValue(11)?.ToString() + sSeparador).ToString();            //HORAS
                        // VALOR is truncated toward zero to a whole number and has no separator
                        // after it: 1520.75 becomes 1520 and -8.9 becomes -8. A DBNull value gives
                        // empty text, which decimal.Parse rejects. The exception then ends the run
                        // as Error in Ejecutar, and the lines already written are not stored.
                        sbLinea.Append(Math.Truncate(decimal.Parse(drDetalle.GetValue(12).ToString())));     //VALOR

                        //Reemplazo de caracteres especiales: Ñ u otros no definidos.
                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                        //Escribe la línea.
                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        #endregion
                        sbLinea.Clear();

                        #endregion
                        #endregion
                    }
                }
            }
        }
        #endregion

        private class ConsultaHorasLiquidasPerTiempo
        {
            public DateTime FechaLiquidación { get; set; }
            public string CodCentroCosto { get; set; }
            public string CentroCosto { get; set; }
            public string CodEmpleado { get; set; }
            public string Empleado { get; set; }
            public string CargoEmpresa { get; set; }
            public string Grado { get; set; }
            public string Encargo { get; set; }
            public string GradoEncargo { get; set; }
            public string CodConcepto { get; set; }
            public double Horas { get; set; }
            public double Valor { get; set; }
            public string CodEsquema { get; set; }
            public string EsquemaGrupo { get; set; }
            public string Area { get; set; }
            public string CentroCostoParametro { get; set; }
            public string FechaIni { get; set; }
            public string FechaFin { get; set; }
        }
    }
}
