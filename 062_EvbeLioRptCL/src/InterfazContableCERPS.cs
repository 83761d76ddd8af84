/*
 * Builds a semicolon-separated accounting CSV from the payroll liquidation for one request.
 * Inicializar stores the request XML, request code and flags. Ejecutar reads the payroll code,
 * schema group and procedence group through ResultadoParametro, writes a fixed header, and runs
 * one query that yields debit lines, credit lines and a single net line. It then writes one line
 * per row and stores the file as CSV. Inicializar must run first, since the parameters and every
 * status change depend on what it stores. The writer is used in a fixed order: start, header,
 * detail lines, finish, insert.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Driven through IArchivosPLanos: Inicializar stores the request state in the fields, then
    /// Ejecutar produces the file.
    /// </summary>
    public class InterfazContableCERPS : BaseBD, IArchivosPLanos
    {

        #region Inicializar Variables

        /// <summary>
        /// Single writer per instance, created in the constructor and used for the header and every
        /// detail line.
        /// </summary>
        HerramientasReportes prcHerramientas;//declaracion de la clase de procesos  
        IDbConnection cnBD;
        /// <summary>
        /// Replaced by a new instance in Inicializar; status updates after that go through the new
        /// one.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        Int64 CodPeticion;//Valor de la peticion del archivo
        /// <summary>
        /// When true, detail lines pass through ReemplazarCaracteresEspeciales; the header line
        /// never does.
        /// </summary>
        Boolean bCterEspeciales; //Variable que me controla la validacion si la empresa requiere caracteres especiales
        /// <summary>
        /// Forwarded unchanged to inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        Boolean bArchivoBase;
        UtilRptBD Util;
        /// <summary>
        /// Empty until Inicializar; ResultadoParametro reparses it on each call.
        /// </summary>
        string sParamXML = "";

        public InterfazContableCERPS(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }

        #endregion

        /// <summary>
        /// Ejecutar con parametros que se requieren en el ThreadStart
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // Ignores the argument so the method can serve as a parameterized thread entry point.
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNombre = "InterfazContableCERPS";
            // Passed to inicializarGeneracionArchivo as the origin of the generated file.
            string sOrigen = "LIQUIDACION_TCL";
            StringBuilder Detalle;
            decimal Cont = 0;
            // Field separator for both the header and the detail lines.
            string sSepDecimal = ";";

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    Detalle = new StringBuilder();

                    cnBD.Open();

                    #region Inicializa la generacion y toma el consecutivo
                    prcHerramientas.inicializarGeneracionArchivo(sNombre, sOrigen, bArchivoBase);
                    #endregion

                    #region Cabecera Archivo
                    //Desde Liquidado Definitivo 
                    string sCodigoNomina = ResultadoParametro(0).ToString();
                    // Parameter 1 is parsed as decimal; non-numeric text throws before any file
                    // line is written, after generation has started.
                    Decimal dEsquema = Decimal.Parse(ResultadoParametro(1).ToString());
                    string sProcedencias = ResultadoParametro(2).ToString();

                    // Header of eleven column names; each detail line below writes the same eleven
                    // fields in this order.
                    Detalle.Append("CENTROCOSTO" + sSepDecimal + "CODIGOCUENTA" + sSepDecimal +
                        "IDENTIFICADORDENEGOCIOS" + sSepDecimal + "VALORMONETARIO" + sSepDecimal +
                        "CODIGOMONETARIO" + sSepDecimal + "FECHA" + sSepDecimal + "DESCRIPCION" +
                        sSepDecimal + "TIPOTRANSACCION" + sSepDecimal + "TIPOCUENTA" + sSepDecimal +
                         "FECHAMENSAJE" + sSepDecimal + "IDENTIFICADORUNICO");
                    prcHerramientas.EscribirLinea(Detalle, true);
                    #endregion


                    #region Sentencia SQL para la interfaz contable.
                    using (IDbCommand cmD = Motor.CrearCommand(cnBD))
                    {
                        // Three UNION ALL branches feed an outer GROUP BY. Branch one uses the
                        // debit account, branch two the credit account, and branch three produces
                        // one net line. Each value is truncated with ROUND(x,0,1), cast to BIGINT
                        // and made absolute. The identifier is 'CO01' when the certificate entity
                        // equals one specific name, ignoring case, and 'CO02' otherwise.
                        // FECHACREACION is the server date in style 103 with '/' replaced by '.',
                        // giving dd.mm.yyyy.
                        cmD.CommandText = @"
                SELECT CODCENTROCOSTO, CODIGOCUENTA, IDENTIFICADOR, SUM(VALORMONETARIO) VALORMONETARIO, CODIGOMONETARIO, FECHACREACION, DESCRIPCION, TIPOCUENTA
                FROM (
                        SELECT  CASE WHEN LEFT(LQD.CTADEBITO, 1) = 1 OR LEFT(LQD.CTADEBITO, 1) = 2 THEN '' ELSE CC.CODALTERNO END CODCENTROCOSTO,
                                CASE WHEN LQD.CTADEBITO IS NULL THEN '' ELSE LQD.CTADEBITO END AS CODIGOCUENTA,
                                " + (Motor.Certificado.Entidad.Equals("Fenrotor", StringComparison.OrdinalIgnoreCase) ? "'CO01'" : "'CO02'") + @" AS IDENTIFICADOR,
                                SUM(CASE WHEN CONVERT(BIGINT, ROUND(LQD.VALOR, 0, 1)) < 0 THEN CONVERT(BIGINT, ROUND(LQD.VALOR, 0, 1)) * - 1 ELSE CONVERT(BIGINT, ROUND(LQD.VALOR, 0, 1)) END) AS VALORMONETARIO,
                                'COP' AS CODIGOMONETARIO,
                                REPLACE(Convert(varchar(10),CONVERT(date,GETDATE(),106),103),'/','.') AS FECHACREACION, 
                                CON.CONCEPTO AS DESCRIPCION,
                                CASE WHEN CONVERT(BIGINT, ROUND(LQD.VALOR, 0, 1)) < 0 THEN '50' ELSE '40' END AS TIPOCUENTA
                        FROM LIQUIDACION_TCL LQD
                        INNER JOIN VINCULACIONDET_TPP VDE ON LQD.NUMVINCULACION=VDE.NUMVINCULACION AND LQD.VINCULACIONDET=VDE.VINCULACIONDET AND LQD.CODCENTROCOSTO=VDE.CODCENTROCOSTO
                        INNER JOIN CONCEPTO_TCL CON ON LQD.CODCONCEPTO=CON.CODCONCEPTO
                        INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA
                        INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                        INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA=LQD.CODPROCEDENCIA
                        INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA=GPD.CODGRUPOPROCEDENCIA
                        INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = LQD.CODCONCEPTO
                        INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = VDE.CODCENTROCOSTO
                        WHERE 1=1
                                AND LQD.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(cmD, "PERIODO")) + @"
                                AND GG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmD, "ESQUEMAS") + @"
                                AND GPR.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmD, "PROCEDENCIAS") + @"
                                AND LQD.CTADEBITO IS NOT NULL 
                                AND C.TIPOCONCEPTO IN ('I', 'D', 'A', 'P')
                        GROUP BY	CASE WHEN LEFT(LQD.CTADEBITO, 1) = 1 OR LEFT(LQD.CTADEBITO, 1) = 2 THEN '' ELSE CC.CODALTERNO END,
			                        CASE WHEN LQD.CTADEBITO IS NULL THEN '' ELSE LQD.CTADEBITO END,
                                    CON.CONCEPTO,
                                    LQD.VALOR
                        UNION ALL
                        SELECT  CASE WHEN LEFT(LQD.CTACREDITO, 1) = 1 OR LEFT(LQD.CTACREDITO, 1) = 2 THEN '' ELSE CC.CODALTERNO END CODCENTROCOSTO,
                                CASE WHEN LQD.CTACREDITO IS NULL THEN '' ELSE LQD.CTACREDITO END AS CODIGOCUENTA,
                                " + (Motor.Certificado.Entidad.Equals("Fenrotor", StringComparison.OrdinalIgnoreCase) ? "'CO01'" : "'CO02'") + @" AS IDENTIFICADOR,
                                SUM(CASE WHEN CONVERT(BIGINT, ROUND(LQD.VALOR, 0, 1)) < 0 THEN CONVERT(BIGINT, ROUND(LQD.VALOR, 0, 1)) * - 1 ELSE CONVERT(BIGINT, ROUND(LQD.VALOR, 0, 1)) END) AS VALORMONETARIO,
                                'COP' AS CODIGOMONETARIO,
                                REPLACE(Convert(varchar(10),CONVERT(date,GETDATE(),106),103),'/','.') AS FECHACREACION, 
                                CON.CONCEPTO AS DESCRIPCION,
                                CASE WHEN CONVERT(BIGINT, ROUND(LQD.VALOR, 0, 1)) < 0 THEN '40' ELSE '50' END AS TIPOCUENTA
                        FROM LIQUIDACION_TCL LQD
                        INNER JOIN VINCULACIONDET_TPP VDE ON LQD.NUMVINCULACION=VDE.NUMVINCULACION AND LQD.VINCULACIONDET=VDE.VINCULACIONDET AND LQD.CODCENTROCOSTO=VDE.CODCENTROCOSTO
                        INNER JOIN CONCEPTO_TCL CON ON LQD.CODCONCEPTO=CON.CODCONCEPTO
                        INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA
                        INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                        INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA=LQD.CODPROCEDENCIA
                        INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA=GPD.CODGRUPOPROCEDENCIA
                        INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = LQD.CODCONCEPTO
                        INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = VDE.CODCENTROCOSTO
                        WHERE 1=1
                                AND LQD.CODNOMINA = " + Motor.Sql.ConvChar(Motor.NombreParam("PERIODO")) + @"
                                AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMAS") + @"
                                AND GPR.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("PROCEDENCIAS") + @"
                                AND LQD.CTACREDITO IS NOT NULL 
                                AND C.TIPOCONCEPTO IN ('I', 'D', 'A', 'P')
                        GROUP BY	CASE WHEN LEFT(LQD.CTACREDITO, 1) = 1 OR LEFT(LQD.CTACREDITO, 1) = 2 THEN '' ELSE CC.CODALTERNO END,
			                        CASE WHEN LQD.CTACREDITO IS NULL THEN '' ELSE LQD.CTACREDITO END,
                                    CON.CONCEPTO,
                                    LQD.VALOR
                        UNION ALL
                        SELECT  '' CODCENTROCOSTO,
                                '2017500' AS CODIGOCUENTA,
                                " + (Motor.Certificado.Entidad.Equals("Fenrotor", StringComparison.OrdinalIgnoreCase) ? "'CO01'" : "'CO02'") + @" AS IDENTIFICADOR,
                                SUM(CONVERT(BIGINT, ROUND((CASE WHEN C.TIPOCONCEPTO = 'I' THEN LQD.VALOR 
                                                             WHEN C.TIPOCONCEPTO = 'D' THEN LQD.VALOR * -1
                                                             ELSE 0
                                                        END), 0, 1))) AS VALORMONETARIO,
                                'COP' AS CODIGOMONETARIO,
                                REPLACE(Convert(varchar(10),CONVERT(date,GETDATE(),106),103),'/','.') AS FECHACREACION, 
                                'NETO' AS DESCRIPCION,
                                '50' AS TIPOCUENTA
                        FROM LIQUIDACION_TCL LQD
                        INNER JOIN VINCULACIONDET_TPP VDE ON LQD.NUMVINCULACION=VDE.NUMVINCULACION AND LQD.VINCULACIONDET=VDE.VINCULACIONDET AND LQD.CODCENTROCOSTO=VDE.CODCENTROCOSTO
                        INNER JOIN CONCEPTO_TCL CON ON LQD.CODCONCEPTO=CON.CODCONCEPTO
                        INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA
                        INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                        INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA=LQD.CODPROCEDENCIA
                        INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA=GPD.CODGRUPOPROCEDENCIA
                        INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = LQD.CODCONCEPTO
                        WHERE 1=1
                                AND LQD.CODNOMINA = " + Motor.Sql.ConvChar(Motor.NombreParam("PERIODO")) + @"
                                AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMAS") + @"
                                AND GPR.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("PROCEDENCIAS") + @"
                                AND (LQD.CTADEBITO IS NOT NULL OR LQD.CTACREDITO IS NOT NULL)
                        GROUP BY LQD.CODNOMINA
                        HAVING SUM(CONVERT(BIGINT, ROUND((CASE WHEN C.TIPOCONCEPTO = 'I' THEN LQD.VALOR 
                                                             WHEN C.TIPOCONCEPTO = 'D' THEN LQD.VALOR * -1
                                                             ELSE 0
                                                        END), 0, 1))) <> 0
                    ) DATOS
                    GROUP BY
                    CODCENTROCOSTO, CODIGOCUENTA, IDENTIFICADOR, CODIGOMONETARIO, FECHACREACION, DESCRIPCION, TIPOCUENTA
                        ";

                        // The debit branch creates the three parameters with CrearParam, and the
                        // later branches only refer to them by NombreParam. Each value is
                        // therefore bound once here and serves all three branches; if the first
                        // branch stopped creating them, the later references would have no value.
                        Motor.ValorParam(cmD, "PERIODO", sCodigoNomina);
                        Motor.ValorParam(cmD, "ESQUEMAS", dEsquema);
                        Motor.ValorParam(cmD, "PROCEDENCIAS", sProcedencias);

                        using (IDataReader dr = cmD.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                #region Ciclo de registros
                                // Counts detail rows only and feeds the progress message.
                                Cont += 1;

                                #region Actualiza Peticion
                                // Status is written on row 1 and then on rows 500, 1000, and so
                                // on, not on every row.
                                if (Cont == 1 || Cont % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Cont.ToString());
                                #endregion

                                // Reused builder, emptied for each row so no text carries over
                                // between lines.
                                Detalle.Clear();

                                // Columns 0 to 5 map to centro de costo, cuenta, identificador,
                                // valor, moneda and fecha, in the header's order.
                                Detalle.Append(dr.GetValue(0).ToString() + sSepDecimal);
                                Detalle.Append(dr.GetValue(1).ToString() + sSepDecimal);
                                Detalle.Append(dr.GetValue(2).ToString() + sSepDecimal);
                                Detalle.Append(dr.GetValue(3).ToString() + sSepDecimal);
                                Detalle.Append(dr.GetValue(4).ToString() + sSepDecimal);
                                Detalle.Append(dr.GetValue(5).ToString() + sSepDecimal);
                                Detalle.Append(dr.GetValue(6).ToString() + sSepDecimal); // descripcion
                                // TIPOTRANSACCION has no source column and is always written
                                // empty.
                                Detalle.Append(sSepDecimal); // Tipotransaccion
                                // Column 7 is the '40'/'50' account type computed in the query.
                                Detalle.Append(dr.GetValue(7).ToString() + sSepDecimal);
                                // DateTime.Now is read for each row, so FECHAMENSAJE can differ
                                // between lines of the same file.
                                Detalle.Append(DateTime.Now.ToString("yyyyMMddHHmmss") + sSepDecimal );
                                // Unique identifier is the current date as yyyyMMdd followed by
                                // the request code; code 42 gives the eight date digits then "42".
                                // Every line of one run normally shares it.
                                Detalle.Append(DateTime.Now.ToString("yyyyMMdd") + CodPeticion.ToString());

                                // The replacement returns the builder assigned back to Detalle,
                                // which the next row clears.
                                if (bCterEspeciales)
                                    Detalle = prcHerramientas.ReemplazarCaracteresEspeciales(Detalle);

                                // Receives the reader on the current row before the line is
                                // written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(Detalle, true);
                                #endregion
                            }
                        }
                    }
                    #endregion

                    #region Finaliza la Generacion del Archivo
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // Finishes the file before it is inserted as CSV and before the request is
                    // marked Terminado.
                    prcHerramientas.TerminarGeneracionArchivo();
                    #endregion

                    #region Base de datos Archivo Plano
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    //Llama el proceso en la base de datos para insertar el archivo               
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
                    // Reached only if every earlier step completed without an exception.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion

                } //Cierra la conexion
            }
            catch (Exception ex)
            {
                // Any exception ends the run with Error status and the full exception text; the
                // file is neither finished nor inserted, and nothing is rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block disposes the connection; this check closes it only if it is
                // still open when control leaves.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the state Ejecutar needs and records "Iniciando..." against the request.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            //Se valida si la empresa requiere caracteres especiales
            bCterEspeciales = CterEspeciales;

            //Valida si el Archivo es Base para salir por la ruta configurada o por la ruta que designe el usuario
            bArchivoBase = ArchivoBase;

            //Instancia la clase PeticionBD para actualizar el estado del proceso en la BD
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses sParamXML on each call and returns the zero-based iIndex-th Param of Params under
        /// the first PeticionReporte. A missing node or an index past the end leads to an exception
        /// that Ejecutar's catch reports.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object vValor;
            string sTipo;
            XmlDocument xmlParams = new XmlDocument();
            xmlParams.LoadXml(sParamXML);
            XmlNode ndPeticionReporte = xmlParams.GetElementsByTagName("PeticionReporte")[0];
            XmlNode ndParam = ndPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as decimal or the call throws, although its value is not returned.
            iCod = Decimal.Parse(ndParam.SelectSingleNode("Cod").InnerText);
            sTipo = ndParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Unlike the other format, a date that does not match "yyyy/MM/dd" does not throw here
            // and becomes DateTime.MinValue. Non-date types are returned as their raw text.
            if (sTipo == "F")
            {
                try
                {
                    vValor = DateTime.ParseExact(ndParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                }
                catch (Exception) 
                {
                    vValor = DateTime.MinValue;
                }
            }
            else
                vValor = ndParam.SelectSingleNode("Valor").InnerText.ToString();

            return vValor;
        }
    }
}
