/*
 * Builds a semicolon-separated text file of liquidated absence concepts per employee, with a
 * header row followed by one line per query row, and registers it against a report request.
 * Inicializar stores the request XML, request code and flags, and marks the request as starting.
 * Ejecutar reads three positional prefix filters through ResultadoParametro, runs one grouped
 * query and writes each row through HerramientasReportes. It passes the sequence value returned by
 * each EscribirLinea call into the next call. Progress, completion and any failure are recorded on
 * the request through PeticionBD.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Inicializar has to run before Ejecutar, since the request XML, the request code and both
    /// output flags are only set there.
    /// </summary>
    public class InformacionIncapacidades : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Define la utilidad asociada a las herramientas de los proceos de generación de reportes.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Opened inside Ejecutar's using block and kept as a field so the finally block can close
        /// it if it is still open.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and again in Inicializar; it records every status change of
        /// the request.
        /// </summary>
        PeticionBD bdPeticion;

        /// <summary>
        /// Define el código de la petición
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Set by Inicializar; when true, each data row passes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Set by Inicializar and passed to both inicializarGeneracionArchivo and
        /// InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase = false;
        UtilHG Funcion;
        /// <summary>
        /// Request XML from Inicializar; it is empty until then, and ResultadoParametro reparses it
        /// on every call.
        /// </summary>
        string sParamXML = "";
        string sFormato = "dd/MM/yyyy"; //por defecto
        public InformacionIncapacidades(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }
        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o) { Ejecutar(); }
        /// <summary>
        /// Filters are read by position: 0 is the liquidation code prefix, 1 the scheme group
        /// prefix and 2 the cost-center prefix.
        /// </summary>
        public void Ejecutar()
        {
            string Separador = ";";
            decimal DecContador = 0;
            // Sequence value returned by EscribirLinea. It starts at zero and is handed back on
            // every call, the header's included, so each write continues from the previous one.
            long iSec = 0;
            StringBuilder strLinea = new StringBuilder();
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    // The file is started before the connection opens, so the header written next
                    // is its first line.
                    prcHerramientas.inicializarGeneracionArchivo("InformacionIncapacidades", "InformacionIncapacidades", bArchivoBase);
                    cnBD.Open();
                    // The header names 21 columns in the same order as the 21 values written for
                    // each data row. Every name, the last one included, is followed by the
                    // separator, so the header ends with ';' just like the data lines.
                    strLinea = new StringBuilder();
                    strLinea.Append("CODNOMINA" + Separador);
                    strLinea.Append("CODEMPLEADO" + Separador);
                    strLinea.Append("EMPLEADO" + Separador);
                    strLinea.Append("TERCERO " + Separador);
                    strLinea.Append("CODCENTROCOSTO" + Separador);
                    strLinea.Append("CENTROCOSTO" + Separador);
                    strLinea.Append("CODCENTROCOSTOENCARGO" + Separador);
                    strLinea.Append("CENTROCOSTOENCARGO" + Separador);
                    strLinea.Append("CODCARGOEMPRESA" + Separador);
                    strLinea.Append("GRADO" + Separador);
                    strLinea.Append("BASICO" + Separador);
                    strLinea.Append("CODENCARGO" + Separador);
                    strLinea.Append("GRADOENCARGO" + Separador);
                    strLinea.Append("BASICOENCARGO" + Separador);
                    strLinea.Append("CODCONCEPTO" + Separador);
                    strLinea.Append("CONCEPTO" + Separador);
                    strLinea.Append("FECHAINICIAL" + Separador);
                    strLinea.Append("FECHAFINAL" + Separador);
                    strLinea.Append("TOTALESDEDÍAS" + Separador);
                    strLinea.Append("DÍASLIQUIDADOS" + Separador);
                    strLinea.Append("VALORDELCONCEPTO" + Separador);

                    // The header is written directly, without the special-character replacement or
                    // the GenerarNodoGuia call that data rows get.
                    iSec = prcHerramientas.EscribirLinea(strLinea, true, false, iSec);
                    // The command is created without a connection, and cnBD is attached just
                    // before execution. Dates are turned into text inside the query by
                    // Motor.Sql.ConvCharConFormato: with style 103 (dd/mm/yyyy) on SQL Server and
                    // with the dd/MM/YYYY pattern string otherwise.
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Each result row is one liquidation of an employee whose concept matches
                        // an absence. The AUSENCIA subquery links absences to periodic novelties
                        // with ORIGEN 4 whose concept appears in COLECCIONCONCEPTO_TCL. The
                        // liquidation must fall within the absence: LQ.FECHA on or after its
                        // start, and LQ.FECHAINI on or before its end unless the end is null. LQD
                        // supplies the detail value of the absence concept itself
                        // (DIASLIQUIDADOS), and LQD1 the detail whose base concept is that
                        // concept. DIASCALENDARIO is the DIFERENCIADIAS_FRCL result plus one.
                        // GROUP BY collapses duplicate rows produced by the joins.
                        cmd.CommandText = @"
                                                SELECT
                                                        LQ.CODNOMINA,
                                                        EM.CODEMPLEADO,
                                                        EM.EMPLEADO,
                                                        TER.TERCERO,
                                                        CEN.CODCENTROCOSTO,
                                                        CEN.CENTROCOSTO,
                                                        CENE.CODCENTROCOSTO CODCENTROCOSTOENCARGO,
                                                        CENE.CENTROCOSTO CENTROCOSTOENCARGO,
                                                        VD.CODCARGOEMPRESA,  
                                                        VD.GRADO,
                                                        VD.BASICO,
                                                        VD.CODENCARGO,    
                                                        VD.GRADOENCARGO,
                                                        VD.BASICOENCARGO,
                                                        CO.CODCONCEPTO,
                                                        CO.CONCEPTO," + Motor.Sql.ConvCharConFormato("AUSENCIA.FECHAINI", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/MM/YYYY") + @" FECHAINIOCURRENCIA, "
                                                         + Motor.Sql.ConvCharConFormato("AUSENCIA.FECHAFIN", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "103" : "dd/MM/YYYY") + @" FECHAFINOCURRENCIA,      
                                                    DIFERENCIADIAS_FRCL(AUSENCIA.FECHAINI, AUSENCIA.FECHAFIN, 1)+1 as DIASCALENDARIO,	
                                                    LQD.VALOR DIASLIQUIDADOS,
                                                    LQD1.VALOR
	                                            FROM
		                                                EMPLEADO_VIPP EM
                                                        INNER JOIN VINCULACIONDET_TPP VD ON EM.CODEMPLEADO = VD.CODEMPLEADO
                                                        LEFT JOIN CARGO_TPP CA ON VD.CODENCARGO = CA.CODCARGO
                                                        INNER JOIN CARGOEMPRESA_TPP CE ON VD.CODCARGOEMPRESA = CE.CODCARGOEMPRESA
                                                        LEFT JOIN CARGOEMPRESA_TPP CEE ON VD.CODENCARGO = CEE.CODCARGOEMPRESA
                                                        INNER JOIN ESQUEMA_TCL ET ON VD.CODESQUEMA = ET.CODESQUEMA
                                                        INNER JOIN ESQUEMAGRUPODET_TCL EGT ON ET.CODESQUEMA = EGT.CODESQUEMA
                                                        INNER JOIN ESQUEMAGRUPO_TCL EG ON EGT.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                                                        INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION 
                                                        INNER JOIN LIQUIDACION_TCL LQ ON LQ.NUMVINCULACION = VD.NUMVINCULACION
                                                        AND LQ.VINCULACIONDET = VD.VINCULACIONDET 
                                                        AND LB.CODNOMINA = LQ.CODNOMINA
                                                        INNER JOIN CONCEPTO_TCL CO ON CO.CODCONCEPTO = LQ.CODCONCEPTO
                                                        LEFT JOIN EMPLEADOSPORFONDO_VRBS FE ON FE.CODEMPLEADO = LQ.CODEMPLEADO AND FE.CODFONDOTIPO = 1 
                                                        LEFT JOIN terceros_tcl TER on TER.CODTERCERO = FE.CODTERCERO    
                                                        INNER JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = VD.CODCENTROCOSTO
                                                        LEFT JOIN CENTROCOSTO_TPP CENE ON CENE.CODCENTROCOSTO = VD.CODCENTROCOSTOENCARGO  
                                                        INNER JOIN(
                                                        SELECT
                                                        AU1.ESPRORROGA,
                                                        AU1.FECHAOCURRENCIA,
                                                        AU1.DIASCALENDARIO,
                                                        AU1.NUMVINCULACION,
                                                        AU1.VINCULACIONDET,    
                                                        NPE1.FECHAINI,
                                                        NPE1.FECHAFIN,
                                                        NPE1.SECUENCIANOVPERIODICA,
                                                        NPE1.CODCONCEPTO,
                                                        AT.AUSENCIATIPO,
                                                        AST.AUSENCIASUBTIPO,
                                                        AU1.NUMEROINCAPACIDAD    
                                                        FROM
                                                        AUSENCIA_TSS AU1
                                                        INNER JOIN NOVPERIODICA_TCL NPE1 ON AU1.NUMVINCULACION = NPE1.NUMVINCULACION AND NPE1.DETORIGEN = AU1.SECUENCIAAUSENCIA
                                                        INNER JOIN COLECCIONCONCEPTO_TCL CC2 ON NPE1.CODCONCEPTO = CC2.CODCONCEPTO AND NPE1.ORIGEN = 4
                                                        INNER JOIN AUSENCIATIPO_TSS AT ON AT.CODAUSENCIATIPO = AU1.CODAUSENCIATIPO
                                                        INNER JOIN AUSENCIASUBTIPO_TSS AST ON AST.CODAUSENCIASUBTIPO = AU1.CODAUSENCIASUBTIPO
                                                        ) AUSENCIA ON LQ.NUMVINCULACION = AUSENCIA.NUMVINCULACION
                                                        AND LQ.FECHA >= AUSENCIA.FECHAINI
                                                        AND(AUSENCIA.FECHAFIN IS NULL OR LQ.FECHAINI <= AUSENCIA.FECHAFIN)
                                                        AND AUSENCIA.CODCONCEPTO = CO.CODCONCEPTO 
                                                        INNER JOIN LIQUIDACIONDET_TCL LQD ON LQD.CODNOMINA = LQ.CODNOMINA AND LQD.CODCONCEPTO = AUSENCIA.CODCONCEPTO 
                                                        AND LQD.SECUENCIANOVPERIODICA = AUSENCIA.SECUENCIANOVPERIODICA AND LQD.NUMVINCULACION = AUSENCIA.NUMVINCULACION
                                                        INNER JOIN LIQUIDACIONDET_TCL LQD1 ON LQD1.CODNOMINA = LQ.CODNOMINA AND LQD1.CODCONCEPTOBASE = AUSENCIA.CODCONCEPTO 
                                                        AND LQD1.SECUENCIANOVPERIODICA = AUSENCIA.SECUENCIANOVPERIODICA AND LQD1.NUMVINCULACION = AUSENCIA.NUMVINCULACION
                                            WHERE 1=1 AND LQ.CODNOMINA LIKE " + Motor.CrearParam(cmd, "Liquidacion") + Motor.Sql.Concat() + "'%'" + @"
                                                      AND EG.CODESQUEMAGRUPO LIKE " + Motor.CrearParam(cmd, "Codesquemagrupo") + Motor.Sql.Concat() + "'%'" + @"
                                                      AND UPPER(CEN.CODCENTROCOSTO) LIKE " + Motor.CrearParam(cmd, "Codcentrocosto") + Motor.Sql.Concat() + "'%'" + @"
                                            GROUP BY
		                                            LQ.CODNOMINA,
                                                    EM.CODEMPLEADO,
                                                    EM.EMPLEADO,
                                                    TER.TERCERO,
                                                    CEN.CODCENTROCOSTO,
                                                    CEN.CENTROCOSTO,
                                                    CENE.CODCENTROCOSTO,
                                                    CENE.CENTROCOSTO ,
                                                    VD.CODCARGOEMPRESA,  
                                                    VD.GRADO,
                                                    VD.BASICO,
                                                    VD.CODENCARGO,    
                                                    VD.GRADOENCARGO,
                                                    VD.BASICOENCARGO,
                                                    CO.CODCONCEPTO,
                                                    CO.CONCEPTO,
                                                    AUSENCIA.FECHAINI,
                                                    AUSENCIA.FECHAFIN,
                                                    AUSENCIA.DIASCALENDARIO	,
                                                    LQD.VALOR,
                                                    LQD1.VALOR ";
                        // Each LIKE filter gets its parameter followed by '%' through
                        // Motor.Sql.Concat, so every value works as a prefix; the cost-center
                        // value is compared against UPPER(CEN.CODCENTROCOSTO). These names must
                        // match the CrearParam names in the text.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Codesquemagrupo", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Codcentrocosto", ResultadoParametro(2));

                        //Determinar si se ejecuta por cadena de conexión u objeto de conexión.
                        cmd.Connection = cnBD;

                        // Runs on cnBD, which was attached to the command just above.
                        using (IDataReader rd = cmd.ExecuteReader())
                        {
                            // Set once, when the reader opens and before any row is read;
                            // row-count messages then follow at rows 1, 500, 1000 and so on.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            while (rd.Read())
                            {

                                // The builder is shared with the header and with earlier rows, so
                                // it is emptied first.
                                strLinea.Clear();
                                DecContador = DecContador + 1;

                                if (DecContador == 1 || DecContador % 500 == 0)//Actualiza la petición
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, ("En Proceso Detalle - Fila: " + DecContador.ToString()));

                                // Values are read by position 0 to 20, so they follow the SELECT
                                // list: reordering or adding a selected column shifts every later
                                // field in the file. DBNull values turn into empty text.
                                strLinea.Append(rd.GetValue(0)?.ToString() + Separador);    //CodNomina
                                strLinea.Append(rd.GetValue(1)?.ToString() + Separador);    //CodEmpleado
                                strLinea.Append(rd.GetValue(2)?.ToString() + Separador);    //Empleado
                                strLinea.Append(rd.GetValue(3)?.ToString() + Separador);    //Tercero
                                strLinea.Append(rd.GetValue(4)?.ToString() + Separador);    //CodCentroCosto
                                strLinea.Append(rd.GetValue(5)?.ToString() + Separador);    //CentroCosto
                                strLinea.Append(rd.GetValue(6)?.ToString() + Separador);    //CodCentroCostoEncargo
                                strLinea.Append(rd.GetValue(7)?.ToString() + Separador);    //CentroCostoEncargo
                                strLinea.Append(rd.GetValue(8)?.ToString() + Separador);    //CodCargoEmpresa
                                strLinea.Append(rd.GetValue(9)?.ToString() + Separador);    //Grado
                                strLinea.Append(rd.GetValue(10)?.ToString() + Separador);    //Basico
                                strLinea.Append(rd.GetValue(11)?.ToString() + Separador);    //CodEncargo
                                strLinea.Append(rd.GetValue(12)?.ToString() + Separador);   //GradoEncargo
                                strLinea.Append(rd.GetValue(13)?.ToString() + Separador);    //BasicoEncargo
                                strLinea.Append(rd.GetValue(14)?.ToString() + Separador);    //CodConcepto
                                strLinea.Append(rd.GetValue(15)?.ToString() + Separador);    //Concepto
                                // Both dates already arrive as day-first text built in the query.
                                strLinea.Append(rd.GetValue(16)?.ToString() + Separador);   //FechaInicial
                                strLinea.Append(rd.GetValue(17)?.ToString() + Separador);   //FechaFinal
                                strLinea.Append(rd.GetValue(18)?.ToString() + Separador);   //DiasCalendario
                                strLinea.Append(rd.GetValue(19)?.ToString() + Separador);   //DiasLiquidados
                                // The last value also ends with ';', which matches the header.
                                strLinea.Append(rd.GetValue(20)?.ToString() + Separador);   //Valor del concepto

                                if (bCterEspeciales)
                                    strLinea = prcHerramientas.ReemplazarCaracteresEspeciales(strLinea);

                                //Guarda los codigos guia en las variables
                                prcHerramientas.GenerarNodoGuia(rd);
                                // The returned sequence value replaces iSec, so the next write
                                // continues from it.
                                iSec = prcHerramientas.EscribirLinea(strLinea, true, false, iSec);
                            }

                        }
                    }

                    // Reached only if no exception occurred: the file is finished, inserted for
                    // the request as TXT, and only then is the request marked Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Failures in parsing a parameter, in the query or in file handling are logged
                // through UtilHG.EventoCatch, and the exception text becomes the request's Error
                // state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only when it exists and is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }
        /// <summary>
        /// Inicializa los argumentos recibidos en el proceso para su consulta
        /// </summary>
        /// <param name="ParamXML">XML de parametrización de la petición</param>
        /// <param name="pCodPeticion">Código de la Petición</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar: the XML and request code feed ResultadoParametro and every
            // status change, and the request is marked "Iniciando...".
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        //----ARMADO DE LOS ARGUMENTOS XML DE CODPETICION---
        /// <summary>
        /// Devuelve el valor del Parámetro de la petición para el indice dado
        /// </summary>
        /// <param name="iIndex">Indice del parámetro</param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            // Reloads sParamXML on each call and picks the zero-based iIndex-th Param under Params
            // of the first PeticionReporte element. Cod must parse as a decimal or the call
            // throws. TipoDato "F" yields a DateTime parsed from yyyy/MM/dd text; any other type
            // returns the Valor text, which here becomes a LIKE prefix. An index past the last
            // Param leaves p null, and the next access throws.
            decimal c; string t; object v;
            XmlDocument d = new XmlDocument();
            d.LoadXml(sParamXML);
            XmlNode n = d.GetElementsByTagName("PeticionReporte")[0];
            XmlNode p = n.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            c = decimal.Parse(p.SelectSingleNode("Cod").InnerText);
            t = p.SelectSingleNode("TipoDato").InnerText.ToString();
            if (t == "F")
                v = DateTime.ParseExact(p.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                v = p.SelectSingleNode("Valor").InnerText.ToString();

            return v;
        }
    }
}
