/*
 * Builds a yearly per-employee XML report from payroll liquidation data and stores it as one or
 * more generated files attached to a report request. Inicializar must run first: it keeps the
 * request XML and flags and marks the request as in process. Ejecutar then reads four positional
 * parameters from that XML, opens a connection and hands them to Detalle. Detalle runs one
 * aggregated query per employee and maps each row into a Rentra record of padded strings. It
 * splits the records into chunks of 5000 and, for each chunk, serializes a Mas document with a Cab
 * header and writes it through HerramientasReportes while updating the request state. Errors
 * raised inside Detalle are caught by Ejecutar and recorded on the request as an error state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Text;
using SpreadsheetLight;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Clase: Formato2276Version2
    /// </summary>
    public class Formato2276Version2 : BaseBD, IArchivosPLanos
    {
        #region Condiciones
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Raw request XML kept by Inicializar; ResultadoParametro parses it again on every call,
        /// so it must be set before Ejecutar runs, since an empty string makes LoadXml throw.
        /// </summary>
        private string sParamXML = "";
        private long CodPeticion;
        /// <summary>
        /// When true, EscribirLinea passes each line through ReemplazarCaracteresEspeciales before
        /// writing.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to every inicializarGeneracionArchivo and
        /// InsertarArchivoPlanoTipoArchivo call.
        /// </summary>
        private bool bArchivoBase;
        private decimal dFila = 0;
        /// <summary>
        /// Public so callers can set them before Ejecutar, which forwards both values to Detalle.
        /// </summary>
        public long Posicion = 0;
        public string sSeparador = ";";
        /// <summary>
        /// Shared buffer created in Ejecutar and reused by Detalle for every chunk, so Detalle
        /// depends on Ejecutar having run first.
        /// </summary>
        private StringBuilder sbLinea;
        /// <summary>
        /// Used to report progress and errors on the request identified by CodPeticion.
        /// </summary>
        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// Replaced by a new instance for each chunk in Detalle, so every chunk starts its own file
        /// generation.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private decimal dValorTotal = 0;

        #endregion Condiciones

        #region Formato Fecha
        string sFormato = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
        #endregion Formato Fecha

        #region Constructor y generales
        /// <summary>
        /// Builds the report, database and utility helpers on the shared Motor; no request data is
        /// loaded until Inicializar.
        /// </summary>
        public Formato2276Version2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Método que inicializa las primeras propiedades  
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>
        /// <param name="CterEspeciales"></param>
        /// <param name="ArchivoBase"></param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A fresh PeticionBD is created so the state change below goes through the same Motor
            // the constructor used.
            bdPeticion = new PeticionBD(Motor);
            // The request shows as in process before any parameter is read, so a later failure in
            // Ejecutar is seen against a started request.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Método que toma los parametros configurados desde el XML
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal dCodigoParam;
            // The document is parsed again on every call, so each of the four reads in Ejecutar
            // costs a full parse.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode xNodoPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // Takes the iIndex-th Param child under the first PeticionReporte/Params, counting
            // from zero; an index past the end yields null and the next line throws.
            XmlNode xNodo = xNodoPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            dynamic valorRetornar;
            // Cod must parse as a decimal, otherwise decimal.Parse throws even though the value is
            // not returned.
            dCodigoParam = decimal.Parse(xNodo.SelectSingleNode("Cod").InnerText);
            string Tipo;
            Tipo = xNodo.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values are read with the exact pattern yyyy/MM/dd, so "2023/03/15" becomes
            // a DateTime; every other type is returned as the raw text.
            if (Tipo == "F")
                valorRetornar = DateTime.ParseExact(xNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valorRetornar = xNodo.SelectSingleNode("Valor").InnerText.ToString();

            return valorRetornar;
        }

        /// <summary>
        /// Método para interfaz IArchivosPlanos
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // Interface entry point; the argument is ignored and all input comes from what
            // Inicializar stored.
            Ejecutar();
        }

        /// <summary>
        /// Función privada que genera la informacion de encabezado y detalle
        /// </summary>
        public void Ejecutar()
        {

            #region Cabecera
            //INFORMACION DE SALIDA
            string sArchSalida = "Dmuisca_";
            // Table name passed both to the first file initialization and to Detalle as
            // NombreTablaBase.
            string sArchConfig = "LIQUIDACION_TCL";
            // Parameters are positional: 0 is the year, 1 the concept, 2 the send date, 3 the send
            // number. A failure here happens outside the try blocks, so it propagates to the
            // caller without an error state.
            string sPeriodo = ResultadoParametro(0).ToString();
            decimal sConcepto = Convert.ToDecimal(ResultadoParametro(1).ToString());
            // Round trip through the string form, then reformatted with a literal T; for
            // 2023/03/15 the result is "2023-03-15T00:00:00".
            string sFecha = DateTime.Parse(ResultadoParametro(2).ToString()).ToString("yyyy-MM-ddTHH:mm:ss");
            decimal sNumEnvio = Convert.ToDecimal(ResultadoParametro(3).ToString());


            // With concept 1, year 2023 and send number 5 the name becomes "Dmuisca_0102276032023"
            // followed by "5"; the send number is not padded here, unlike the names built in
            // Detalle.
            sArchSalida += Funcion.LPad(sConcepto.ToString(), 2, '0') + "0227603" +  sPeriodo + sNumEnvio.ToString();

            // Outer try/finally disposes the connection whatever happens; the inner one closes it
            // only if it is open.
            cnBD = Motor.CrearConnection();
            try
            {
                // Starts a file under the unpadded name; Detalle later starts a separate
                // generation per chunk with its own helper instance.
                prcHerramientas.inicializarGeneracionArchivo(sArchSalida, sArchConfig, bArchivoBase, Encoding.UTF8);
                sbLinea = new StringBuilder();

                try
                {
                    // Detalle needs the connection open because its command is created on it.
                    cnBD.Open();
                    Detalle(cnBD, Posicion, sSeparador, sPeriodo, sConcepto.ToString(), sNumEnvio, sFecha, sArchConfig);
                }
                catch (Exception e)
                {
                    // Any failure in Detalle, including parse errors in row mapping, is logged and
                    // stored on the request as an error with the full exception text instead of
                    // being rethrown.
                    UtilHG.EventoCatch(e);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
                }
                finally
                {
                    // Closed here and disposed in the outer finally, so the connection is released
                    // on both success and error.
                    if (cnBD.State == ConnectionState.Open)
                        cnBD.Close();
                }
            }
            finally
            {
                if (cnBD != null)
                    cnBD.Dispose();
            }
        }
        #endregion Cabecera
        #endregion Constructor y generales

        #region Métodos Complementarios        
        /// <summary>
        /// Writes one line through HerramientasReportes, optionally cleaning special characters
        /// first and building a guide node from the reader's columns when it has any.
        /// </summary>
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            // Rebinds the local sbLinea to the cleaned builder, so the caller's reference is not
            // replaced.
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            // A reader with no columns skips guide generation and the line is still written.
            if (dr.FieldCount > 0)
                prcHerramientas.GenerarNodoGuia(dr);

            /// Método para escribir la línea en el archivo...
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }

        #endregion Métodos complementarios 

        #region Detalle
        /// <summary>
        /// Funcion para obtener los registros de la liquidación de nómina
        /// </summary>
        /// <param name="cnBD"></param>
        /// <param name="Posicion"></param>
        /// <param name="sSeparador"></param>
        /// <param name="Periodo"></param>
        public void Detalle(IDbConnection cnBD, long Posicion, string sSeparador, string Periodo, string Concepto, decimal NumeroEnvio, string FechaEnvio, string NombreTablaBase)
        {
            //INFORMACION CABECERA            

            string entInfo = Motor.LeerConfiguracion(6312, "1");


            //INFORMACION DETALLE
            List<Rentra> Rentras = new List<Rentra>();

            // The command is created on the caller's open connection and disposed in the finally
            // below.
            dcDetalle = Motor.CrearCommand(cnBD);
            try
            {
                // One row per employee and legal-entity combination: each pivot column C01..C27
                // for the liquidation's concept is multiplied by L.VALOR and summed. CESANTIAS
                // uses the C02 sum unless it is zero, then C22 plus C23. TOTALING adds salaries,
                // C18, fees through other income, that severance value and pensions. The legal
                // entity comes from the first alias row whose cost-centre prefix matches,
                // defaulting to entity 1. Only concepts in group CERTINGRET and payrolls whose
                // code starts with the year are included.
                dcDetalle.CommandText = @"SELECT 
                                                " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('TIPODOCFRTO2276',E.CODTIPODOCUMENTO) CODTIPODOCUMENTO,
                                                TD.TIPODOCUMENTO,
		                                        E.CODEMPLEADO, 
		                                        E.NUMDOCUMENTO,
		                                        E.APELLIDO1,
                                                E.APELLIDO2,
                                                E.NOMBRE1,
                                                E.NOMBRE2,
		                                        PJ.PERSONAJURIDICA,
		                                        E.DIRECCION,
		                                        PJ.TELEFONO,
		                                        PJ.NITPERSONAJURIDICA,
                                                PJ.DIGITOVERIFICACION,
                                                C.CODDEPARTAMENTO CODDEPARTAMENTO,
                                                C.CODCIUDAD CODCIUDAD,
                                                E.CODCIUDADRESIDENCIA CODMUNICIPIO,
                                                C.CIUDAD,
                                                DP.DEPARTAMENTO,
                                                E.DIRECCION,
                                                 " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('PAISFRTO2276',DP.CODPAIS) CODPAIS,
                                                SUM(C01*L.VALOR) SALARIOS, 
                                                SUM(C12*L.VALOR) HONORARIOS,
                                                SUM(C13*L.VALOR) SERVICIOS,
                                                SUM(C14*L.VALOR) COMISIONES,
                                                SUM(C15*L.VALOR) PRESTACIONES, 
                                                SUM(C16*L.VALOR) VIATICOS,     
                                                SUM(C03*L.VALOR) GASTOSREP,
                                                SUM(C17*L.VALOR) ASOCIADOCOOP,
                                                SUM(C05*L.VALOR) OTROSING,
                                                CASE WHEN SUM(C02*L.VALOR) <> 0 THEN SUM(C02*L.VALOR) ELSE (SUM(C22*L.VALOR) + SUM(C23*l.Valor)) END CESANTIAS,
                                                SUM(C04*L.VALOR) PENSIONES,                                                
                                               (SUM(C01*L.VALOR) + SUM(C18*l.Valor) + SUM(C12*L.VALOR) + SUM(C13*L.VALOR) + SUM(C14*L.VALOR) + SUM(C15*L.VALOR) + SUM(C16*L.VALOR) + SUM(C03*L.VALOR) + SUM(C17*L.VALOR) + SUM(C05*L.VALOR) + (CASE WHEN SUM(C02*L.VALOR) <> 0 THEN SUM(C02*L.VALOR) ELSE (SUM(C22*L.VALOR) + SUM(C23*l.Valor)) END) +  SUM(C04*L.VALOR)) TOTALING,
                                                SUM(C10*L.VALOR) APOOBLSAL, 
                                                (SUM(C06*L.VALOR) + SUM(C19*l.Valor)) APORTESOBLIRRAIS,                                                  
                                                SUM(C07*L.VALOR) APORTESVOL, 
                                                SUM(C11*L.VALOR) APORTESAFC,
                                                SUM(C26*L.VALOR) AVC,
                                                SUM(C08*L.VALOR) RENTAS,
                                                SUM(C09*L.VALOR) + SUM(C21*L.VALOR) RETENCION,                                                                                                                                                                                                                                                                                                                                                
                                                SUM(C18*l.Valor) IRBONO,
		                                        SUM(C27*l.Valor) APOYOEDCUCACION,
                                                SUM(C24*l.Valor) PALMAYOR41,
                                                SUM(C25*l.Valor) PALHASTA41
                                        FROM EMPLEADO_TPP E
		                                        INNER JOIN VINCULACION_TPP V ON E.CODEMPLEADO = V.CODEMPLEADO
		                                        INNER JOIN LIQUIDACION_TCL L ON V.NUMVINCULACION = L.NUMVINCULACION
		                                        INNER JOIN PIVCONCEPTO_TCL PC ON L.CODCONCEPTO = PC.CODCONCEPTO
		                                        LEFT JOIN ALIASNUMERODET_TH AL ON AL.CODALIASNUMERO = 'CIRCENTROCOSTOXPJ' AND L.CODCENTROCOSTO LIKE AL.CODENTRADA " + Motor.Sql.Concat() + @" '%'
		                                        INNER JOIN PERSONAJURIDICA_TPP PJ ON PJ.CODPERSONAJURIDICA = (CASE WHEN AL.CODALIASNUMERO IS NULL THEN 1 ELSE " + Motor.Sql.ConvNumber("AL.CODSALIDA") + @" END)				
		                                        INNER JOIN (
						                                        SELECT V.NUMVINCULACION, VD.CODCENTROCOSTO, VD.CODESQUEMA, VD.CODCIUDADUBICACIONLABORAL
						                                        FROM VINCULACIONDET_TPP VD, VINCULACION_TPP V
						                                        WHERE VD.NUMVINCULACION = V.NUMVINCULACION
						                                        AND VD.FECHAINI IS NOT NULL
						                                        AND VD.TIPOREG  IN (1, 2)
						                                        AND VD.FECHAINI = (
						                                        SELECT MAX(VDE.FECHAINI)
						                                        FROM VINCULACIONDET_TPP VDE, VINCULACION_TPP VI, LIQUIDACION_TCL LT
						                                        WHERE VDE.NUMVINCULACION = VI.NUMVINCULACION
						                                        AND VI.NUMVINCULACION = LT.NUMVINCULACION
						                                        AND VDE.CODEMPLEADO = LT.CODEMPLEADO
						                                        AND VDE.CODESQUEMA = LT.CODESQUEMA
						                                        AND LT.CODPROCESO = 10
						                                        AND VDE.FECHAINI IS NOT NULL
						                                        AND VDE.TIPOREG IN (1,2)
						                                        AND VI.NUMVINCULACION = V.NUMVINCULACION
						                                        AND VDE.FECHAINI <= " + Motor.Sql.Fecha2(Motor.NombreParam("Periodo") + Motor.Sql.Concat() + "'/12/31'") + @"
						                                        )
		                                        ) VD ON VD.NUMVINCULACION = V.NUMVINCULACION				
		                                        INNER JOIN CIUDAD_TH C ON E.CODCIUDADRESIDENCIA = C.CODCIUDAD
                                                INNER JOIN DEPARTAMENTO_TH DP ON DP.CODDEPARTAMENTO = C.CODDEPARTAMENTO
                                                INNER JOIN TIPODOCUMENTO_TPP TD ON TD.CODTIPODOCUMENTO = E.CODTIPODOCUMENTO
                                        WHERE PC.PIVCONCEPTOGRUPO = 'CERTINGRET'
                                              AND L.CODNOMINA LIKE " + Motor.CrearParam(dcDetalle, "Periodo", Periodo) + " " + Motor.Sql.Concat() + @" '%'              
                                        GROUP BY  	
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('TIPODOCFRTO2276',E.CODTIPODOCUMENTO),
			                                        E.CODEMPLEADO, 
			                                        E.NUMDOCUMENTO,
			                                        E.APELLIDO1,
			                                        E.APELLIDO2,
			                                        E.NOMBRE1,
			                                        E.NOMBRE2,
                                                    E.CODCIUDADRESIDENCIA,
			                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('CERTINGRETTIPODOC',E.CODTIPODOCUMENTO),
			                                        PJ.PERSONAJURIDICA,
			                                        E.DIRECCION,
			                                        PJ.TELEFONO,
			                                        PJ.NITPERSONAJURIDICA,
			                                        PJ.DIGITOVERIFICACION,
			                                        C.CODCIUDAD,
			                                        C.CIUDAD,
                                                    C.CODDEPARTAMENTO,
                                                    TD.TIPODOCUMENTO,
                                                    DP.DEPARTAMENTO,
                                                    E.DIRECCION,
                                                    " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('PAISFRTO2276',DP.CODPAIS)";

                // The reader is disposed when all rows have been copied into Rentras, before any
                // file work begins, so the whole result is held in memory.
                using (drDetalle = dcDetalle.ExecuteReader())
                {
                    while (drDetalle.Read())
                    {
                        // Every numeric column is parsed, truncated to whole units (1234567.89
                        // becomes 1234567) and padded to width 18. A NULL sum converts to an empty
                        // string, decimal.Parse throws, and Ejecutar records the error state.
                        Rentra Rentra = new Rentra()
                        {
                            Entinfo = entInfo,
                            Tdocb = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("CODTIPODOCUMENTO")).ToString(), 2, ' '),
                            Nitb = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("NUMDOCUMENTO")).ToString(), 20, ' '),
                            Pap = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("APELLIDO1")).ToString().Trim(), 60, ' '),
                            Sap = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("APELLIDO2")).ToString().Trim(), 60, ' '),
                            Pno = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("NOMBRE1")).ToString().Trim(), 60, ' '),
                            Ono = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("NOMBRE2")).ToString().Trim(), 60, ' '),
                            Dir = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("DIRECCION")).ToString().Trim(), 200, ' '),
                            Dpto = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("CODDEPARTAMENTO")).ToString().Trim(), 2, ' '),
                            Mun = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("CODMUNICIPIO")).ToString(), 3, ' '),
                            Pais = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("CODPAIS")).ToString(), 4, ' '),
                            Pasa = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("SALARIOS")).ToString())).ToString(), 18, ' '),
                            Paec = Funcion.LPad(" ", 18, ' '),
                            Paho = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("HONORARIOS")).ToString())).ToString(), 18, ' '),
                            Pase = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("SERVICIOS")).ToString())).ToString(), 18, ' '),
                            Paco = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("COMISIONES")).ToString())).ToString(), 18, ' '),
                            Papre = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("PRESTACIONES")).ToString())).ToString(), 18, ' '),
                            Pavia = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("VIATICOS")).ToString())).ToString(), 18, ' '),
                            Paga = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("GASTOSREP")).ToString())).ToString(), 18, ' '),
                            Patra = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("ASOCIADOCOOP")).ToString())).ToString(), 18, ' '),
                            Potro = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("OTROSING")).ToString())).ToString(), 18, ' '),
                            Cein = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("CESANTIAS")).ToString())).ToString(), 18, ' '),
                            Peju = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("PENSIONES")).ToString())).ToString(), 18, ' '),
                            Tingbtp = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("TOTALING")).ToString())).ToString(), 18, ' '),
                            Apos = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APOOBLSAL")).ToString())).ToString(), 18, ' '),
                            Apof = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APORTESOBLIRRAIS")).ToString())).ToString(), 18, ' '),
                            Apov = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APORTESVOL")).ToString())).ToString(), 18, ' '),
                            Apafc = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APORTESAFC")).ToString())).ToString(), 18, ' '),
                            Apavc = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("AVC")).ToString())).ToString(), 18, ' '),
                            Vare = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("RETENCION")).ToString())).ToString(), 18, ' '),
                            Pabo = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRBONO")).ToString())).ToString(), 18, ' '),
                            Apecofpe = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APOYOEDCUCACION")).ToString())).ToString(), 18, ' '),
                            Pagamuvt = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("PALMAYOR41")).ToString())).ToString(), 18, ' '),
                            Pagahuvt = Funcion.LPad(decimal.Truncate(decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("PALHASTA41")).ToString())).ToString(), 18, ' '),
                            Identfc = Funcion.LPad(" ", 14, ' '),
                            Tdocpcc = Funcion.LPad(" ", 2, ' '),
                            Nitpcc = Funcion.LPad(" ", 20, ' '),
                        };
                        // Rows keep the query's order; no sorting is applied before chunking.
                        Rentras.Add(Rentra);
                    }
                }

                // With 12001 records this gives chunks of 5000, 5000 and 2001; with no rows there
                // are no chunks, so no file is written and the request is not moved to the
                // finished state here.
                var ListaSplitRentra = SplitList<Rentra>(Rentras, 5000).ToList();
                // One-based chunk counter, passed as the file index when each chunk is inserted.
                int i = 0;
                foreach (List<Rentra> ListaRentras in ListaSplitRentra)
                {
                    i++;

					// Header built per chunk. For year 2023 and send number 5: Formato "02276",
					// Version "03", NumEnvio "00000005", dates "2023-01-01" and "2023-12-31". A
					// non-numeric year makes Convert.ToInt32 throw.
					Cab Cab = new Cab()
					{
						Ano = Funcion.LPad(Periodo, 4, ' '),
						CodCpt = Funcion.LPad(Concepto, 2, '0'),
						Formato = Funcion.LPad("2276", 5, '0'),
						Version = Funcion.LPad("3", 2, '0'),
						NumEnvio = Funcion.LPad(NumeroEnvio.ToString(), 8, '0'),
						FecEnvio = FechaEnvio,
						FecInicial = new DateTime(Convert.ToInt32(Periodo),1,1).ToString("yyyy-MM-dd"),
						FecFinal = new DateTime(Convert.ToInt32(Periodo), 12, 31).ToString("yyyy-MM-dd"),
						ValorTotal = string.Format("{0}", ((long)ListaRentras.Sum((Rentra y) => Convert.ToDecimal(y.Tingbtp)))),
						CantReg = (ListaRentras).Count.ToString()                        
                    };
					// The root element is mas, with the Cab element followed by one rentra element
					// per record and no wrapping list element.
					Mas mas = new Mas()
					{
						Cab = Cab,
						Rentra = ListaRentras
					};
					// The serializer is built from the runtime type of mas, which is always Mas
					// here.
					XmlSerializer ser = new XmlSerializer(mas.GetType());
					String xmlString = String.Empty;
					using (var stream = new MemoryStream())
					{
						ser.Serialize(stream, mas);
						// Rewinding is required; without it ReadToEnd starts at the end of the
						// written data and returns an empty string.
						stream.Position = 0;
						xmlString = new StreamReader(stream).ReadToEnd();
					}

                    /// Método para escribir la línea en el archivo...
                    prcHerramientas = new HerramientasReportes(Motor);
					// Unlike Ejecutar, this name pads the send number to 8 digits, so year 2023
					// and send number 5 give a name ending in "202300000005". Every chunk uses the
					// same name.
					prcHerramientas.inicializarGeneracionArchivo("Dmuisca_" + Funcion.LPad(Concepto, 2, '0') + "0227603" + Periodo + Funcion.LPad(NumeroEnvio.ToString(), 8, '0'), NombreTablaBase, bArchivoBase, Encoding.UTF8);
					// The whole serialized document is written as a single line.
					sbLinea.Append(xmlString);
                    // Position 0 is passed and the returned position is not kept; the final line
                    // break is kept and reserve filling is off.
                    prcHerramientas.EscribirLinea(sbLinea, true , false , 0);
                    // Clearing keeps the next chunk from repeating this chunk's XML in the shared
                    // buffer.
                    sbLinea.Clear();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
					// Generation is closed before the file is inserted, so the insert below works
					// on a finished file.
					prcHerramientas.TerminarGeneracionArchivo();

					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
					// Records the padded file name on the request.
					bdPeticion.ActualizarPeticion(CodPeticion, "Dmuisca_" + Funcion.LPad(Concepto, 2, '0') + "0227603" + Periodo + Funcion.LPad(NumeroEnvio.ToString(), 8, '0'));
					// Stored with type "xml", the chunk number as text and the fixed tag "BASE1".
					prcHerramientas.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "xml", i.ToString(), "BASE1");
					// Set once per chunk, so the request already reads as finished after the first
					// chunk while later chunks are still being processed.
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    
                }

            }
            finally
            {
                // Disposing the command releases it on both success and error; the connection
                // stays owned by Ejecutar.
                if (dcDetalle != null)
                    dcDetalle.Dispose();
            }
        }

        /// <summary>
        /// Lazily yields consecutive slices of at most nSize items, each a new list copied by
        /// GetRange. An empty list yields nothing. nSize must be positive: with zero the index
        /// never advances, and a negative size makes GetRange throw.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(List<T> locations, int nSize = 30)
        {
            for (int i = 0; i < locations.Count; i += nSize)
            {
                // The last slice takes only what remains; with 7 items and size 3 the slices hold
                // 3, 3 and 1.
                yield return locations.GetRange(i, Math.Min(nSize, locations.Count - i));
            }
        }

        #endregion

        #region Estructura de Clases
        /// <summary>
        /// Header element of each document; every value is a preformatted string, so the serializer
        /// writes it as is.
        /// </summary>
        [XmlRoot(ElementName = "Cab")]
        public class Cab
        {

            [XmlElement(ElementName = "Ano")]
            public string Ano { get; set; }

            [XmlElement(ElementName = "CodCpt")]
            public string CodCpt { get; set; }

            [XmlElement(ElementName = "Formato")]
            public string Formato { get; set; }

            [XmlElement(ElementName = "Version")]
            public string Version { get; set; }

            [XmlElement(ElementName = "NumEnvio")]
            public string NumEnvio { get; set; }

            [XmlElement(ElementName = "FecEnvio")]
            public string FecEnvio { get; set; }

            [XmlElement(ElementName = "FecInicial")]
            public string FecInicial { get; set; }

            [XmlElement(ElementName = "FecFinal")]
            public string FecFinal { get; set; }

            [XmlElement(ElementName = "ValorTotal")]
            public string ValorTotal { get; set; }

            [XmlElement(ElementName = "CantReg")]
            public string CantReg { get; set; }
        }

        /// <summary>
        /// One record per query row; every property is written as an XML attribute with the
        /// lowercase names below, already padded by Detalle.
        /// </summary>
        [XmlRoot(ElementName = "rentra")]
        public class Rentra
        {
            [XmlAttribute(AttributeName = "entinfo")]
            public string Entinfo { get; set; }

            [XmlAttribute(AttributeName = "tdocb")]
            public string Tdocb { get; set; }

            [XmlAttribute(AttributeName = "nitb")]
            public string Nitb { get; set; }

            [XmlAttribute(AttributeName = "pap")]
            public string Pap { get; set; }

            [XmlAttribute(AttributeName = "sap")]
            public string Sap { get; set; }

            [XmlAttribute(AttributeName = "pno")]
            public string Pno { get; set; }

            [XmlAttribute(AttributeName = "ono")]
            public string Ono { get; set; }

            [XmlAttribute(AttributeName = "dir")]
            public string Dir { get; set; }

            [XmlAttribute(AttributeName = "dpto")]
            public string Dpto { get; set; }

            [XmlAttribute(AttributeName = "mun")]
            public string Mun { get; set; }

            [XmlAttribute(AttributeName = "pais")]
            public string Pais { get; set; }

            [XmlAttribute(AttributeName = "pasa")]
            public string Pasa { get; set; }

            [XmlAttribute(AttributeName = "paec")]
            public string Paec { get; set; }

            [XmlAttribute(AttributeName = "paho")]
            public string Paho { get; set; }

            [XmlAttribute(AttributeName = "pase")]
            public string Pase { get; set; }

            [XmlAttribute(AttributeName = "paco")]
            public string Paco { get; set; }

            [XmlAttribute(AttributeName = "papre")]
            public string Papre { get; set; }

            [XmlAttribute(AttributeName = "pavia")]
            public string Pavia { get; set; }

            [XmlAttribute(AttributeName = "paga")]
            public string Paga { get; set; }

            [XmlAttribute(AttributeName = "patra")]
            public string Patra { get; set; }

            [XmlAttribute(AttributeName = "potro")]
            public string Potro { get; set; }

            [XmlAttribute(AttributeName = "cein")]
            public string Cein { get; set; }

            [XmlAttribute(AttributeName = "peju")]
            public string Peju { get; set; }

            [XmlAttribute(AttributeName = "tingbtp")]
            public string Tingbtp { get; set; }

            [XmlAttribute(AttributeName = "apos")]
            public string Apos { get; set; }

            [XmlAttribute(AttributeName = "apof")]
            public string Apof { get; set; }

            [XmlAttribute(AttributeName = "apov")]
            public string Apov { get; set; }

            [XmlAttribute(AttributeName = "apafc")]
            public string Apafc { get; set; }

            [XmlAttribute(AttributeName = "apavc")]
            public string Apavc { get; set; }

            [XmlAttribute(AttributeName = "vare")]
            public string Vare { get; set; }

            [XmlAttribute(AttributeName = "pabo")]
            public string Pabo { get; set; }

            [XmlAttribute(AttributeName = "apecofpe")]
            public string Apecofpe { get; set; }

            [XmlAttribute(AttributeName = "pagamuvt")]
            public string Pagamuvt { get; set; }

            [XmlAttribute(AttributeName = "pagahuvt")]
            public string Pagahuvt { get; set; }

            [XmlAttribute(AttributeName = "identfc")]
            public string Identfc { get; set; }

            [XmlAttribute(AttributeName = "tdocpcc")]
            public string Tdocpcc { get; set; }

            [XmlAttribute(AttributeName = "nitpcc")]
            public string Nitpcc { get; set; }
        }

        /// <summary>
        /// Root type handed to XmlSerializer in Detalle; each serialized chunk is one Mas.
        /// </summary>
        [XmlRoot(ElementName = "mas")]
        public class Mas
        { 
			[XmlElement(ElementName = "Cab")]
            public Cab Cab { get; set; }

			/// <summary>
			/// XmlElement on a list makes each item its own rentra element directly under mas.
			/// </summary>
			[XmlElement(ElementName = "rentra")]
			public List<Rentra> Rentra { get; set; }

			/// <summary>
			/// Namespace-qualified attributes: an unset (null) property is left out of the output
			/// by XmlSerializer.
			/// </summary>
			[XmlAttribute(AttributeName = "noNamespaceSchemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
            public string NoNamespaceSchemaLocation { get; set; }

            [XmlAttribute(AttributeName = "xsi", Namespace = "http://www.w3.org/2000/xmlns/")]
            public string Xsi { get; set; }

            
        }
        #endregion
    }
}
