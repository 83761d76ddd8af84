/*
 * Builds a fixed-width TXT payment file from one payroll run, with one line per account. The
 * caller first calls Inicializar to store the request XML, the request code and the two flags, and
 * then calls Ejecutar. Ejecutar runs a single grouped query whose filters come from the request
 * parameters. It pads each column into a line and hands each line to HerramientasReportes. At the
 * end it stores the finished file and moves the request record to Terminado, or to Error if
 * anything throws.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data;
using EVROLIN.HG.Comun;
using System.Xml;


namespace EvbeLio.Rpt.CL
{
    public class BancoCajaSocial : BaseBD, IArchivosPLanos
    {
        private String sNombreClase;
        private String sModulo;
        private String sEspacioNombres;
        /// <summary>
        /// Holds the request XML given to Inicializar. ResultadoParametro parses it again on every
        /// call, so Ejecutar fails if Inicializar has not run first.
        /// </summary>
        private string sParamXML = "";
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        int iFila;
        /// <summary>
        /// Code of the request record whose status is updated at each stage of the run through
        /// bdPeticion.CambiarEstado.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, every built line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed both when the output is started and when it is inserted, so the two calls always
        /// see the same value.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Only creates the helpers that share the base Motor. No parameters or flags are known
        /// yet, so Inicializar must still be called.
        /// </summary>
        public BancoCajaSocial(Motor MotorBD)
            : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(Motor);
            this.bdPeticion = new PeticionBD(Motor);
            this.Funcion = new UtilHG();
            this.Util = new UtilRptBD(Motor);
            this.iFila = 0;
            // The runtime class name is used as the file name, and with an "XML" suffix as the
            // report name, in inicializarGeneracionArchivo.
            this.sNombreClase = this.GetType().Name;
            this.sEspacioNombres = this.GetType().Namespace;
        }
        #region Eventos
        /// <summary>
        /// Takes one object argument, so it can be passed where a delegate with one object
        /// parameter is expected. The argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Generates the whole file on one connection. Inside the row loop the request status is
        /// written on the first row and then on every 500th row (500, 1000, ...), so progress shows
        /// without a database write per row.
        /// </summary>
        public void Ejecutar()
        {
            decimal iNumReg = 0;
            try
            {

                /* Abrimos Conexion */
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    /* Inicializamos Proceso */

                    prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                    StringBuilder sbValores = new StringBuilder();
                    using (IDbCommand cmdPlanilla = Motor.CrearCommand(cnBD))
                    {
                        cmdPlanilla.CommandText = @"SELECT
                                                6 AS PREFIJO,
                                                CASE WHEN BS.TIPOCUENTA ='1' THEN '32' WHEN BS.TIPOCUENTA ='2' then '22' END TipoTransacción,
                                                SUM(CASE L.TIPOCONCEPTO WHEN 'I' THEN L.VALOR ELSE 0 END) - SUM(CASE L.TIPOCONCEPTO WHEN 'D' THEN L.VALOR ELSE 0 END) AS MONTO, 
                                                BS.NUMCUENTA,
                                                BA.CODACH,
                                                VEM.NUMDOCUMENTO,
                                                VEM.EMPLEADO,
                                                'V' AS ValidacionIdentificacion,
                                                ' ' AS Vacio1,
                                                " + Motor.Sql.SubStr("BS.CODNOMINA", 5, "2") + @" Descripcion,
                                                BS.CODNOMINA Referencia,
                                                ' ' AS Vacio2
                                                FROM LIQUIDACIONBASE_TCL BS
                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = BS.NUMVINCULACION AND 
									                                                BS.VINCULACIONDET = VD.VINCULACIONDET
                                                INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = VD.NUMVINCULACION AND
								                                                L.VINCULACIONDET = VD.VINCULACIONDET AND
                                                                                L.CODNOMINA = BS.CODNOMINA
                                                INNER JOIN EMPLEADO_VIPP VEM ON VEM.CODEMPLEADO = VD.CODEMPLEADO
                                                INNER JOIN BANCOGRUPODET_TCL BAD ON  BAD.CODBANCO = BS.CODBANCO
                                                INNER JOIN BANCO_TH BA ON BA.CODBANCO = BAD.CODBANCO
                                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                                INNER JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMA=VD.CODESQUEMA
                                                INNER JOIN ESQUEMAGRUPO_TCL ESG ON ESG.CODESQUEMAGRUPO=ESD.CODESQUEMAGRUPO
                                                WHERE 
                                                        L.TIPOCONCEPTO IN ( 'I', 'D' ) AND
                                                        BS.CODNOMINA =" + Motor.CrearParam(cmdPlanilla, "LIQUIDACION") + @"
                                                        AND ESG.CODESQUEMAGRUPO =" + Motor.CrearParam(cmdPlanilla, "CODESQUEMAGRUPO") + @"
                                                        AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmdPlanilla, "CODGRUPOPROCEDENCIA") + @"
                                                        AND VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdPlanilla, "CODCENTROCOSTO") + Motor.Sql.Concat() + @"'%'
                                                        AND BAD.CODBANCOGRUPO = " + Motor.CrearParam(cmdPlanilla, "CODBANCOGRUPO") + @"  GROUP BY  CASE WHEN BS.TIPOCUENTA = '1' THEN '32' WHEN BS.TIPOCUENTA = '2' then '22' END,
                                                        BS.NUMCUENTA,
                                                        BA.CODACH,
                                                        VEM.NUMDOCUMENTO,
                                                        VEM.EMPLEADO,
                                                        " + Motor.Sql.SubStr("BS.CODNOMINA", 5, "2") + @",
                                                        BS.CODNOMINA";
                        // Request parameters are read by position: 0 payroll, 1 scheme group, 2
                        // origin group, 3 cost centre, 4 bank group. Reordering the Param nodes in
                        // the XML changes which filter gets which value.
                        Motor.ValorParam(cmdPlanilla, "LIQUIDACION", this.ResultadoParametro(0));
                        Motor.ValorParam(cmdPlanilla, "CODESQUEMAGRUPO", this.ResultadoParametro(1));
                        Motor.ValorParam(cmdPlanilla, "CODGRUPOPROCEDENCIA", this.ResultadoParametro(2));
                        Motor.ValorParam(cmdPlanilla, "CODCENTROCOSTO", this.ResultadoParametro(3));
                        Motor.ValorParam(cmdPlanilla, "CODBANCOGRUPO", this.ResultadoParametro(4));
                        // IDbCommand.CommandTimeout is in seconds, so the query may run for about
                        // 16 minutes before timing out.
                        cmdPlanilla.CommandTimeout = 1000;
                        using (IDataReader drPlanilla = Motor.EjecutarReader(cmdPlanilla))
                        {
                            sbValores = new StringBuilder();
                            // Parameters 5 and 6 are read once before the loop, and the same text
                            // fills those two columns on every line.
                            string sTipoCuentaTxt = this.ResultadoParametro(5).ToString();
                            string sTipoTransaccionTxt = this.ResultadoParametro(6).ToString();
                            //Recorrido del datareader drPlanilla
                            while (drPlanilla.Read())
                            {
                                //reiniciar StringBuilder
                                sbValores.Clear();
                                //Llevar el conteo de las filas
                                iNumReg += 1;
                                //Notificacion al servidor
                                if (iNumReg == 1 || iNumReg % 500 == 0)
                                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iNumReg.ToString());


                                // The amount is made whole before padding, so the cents are always
                                // the fixed "00" added after it. For example, a net of 1500000
                                // becomes the text 1500000, which is then padded to 10 characters
                                // and followed by 00.
                                StringBuilder sbSinDecInstrucciones = new StringBuilder(Decimal.Round(Convert.ToInt32(drPlanilla.GetValue(2)), 0).ToString());

                                // The widths passed for the fields add up to 160 characters: 1, 2,
                                // 10+2, 17, 9, 15, 22, 2, 13, 10, 30 and 27. Changing one of them
                                // shifts every field that follows it.
                                sbValores.Append(Funcion.LPad(drPlanilla.GetValue(0).ToString(), 1, ' '));//PREFIJO
                                sbValores.Append(Funcion.LPad(drPlanilla.GetValue(1).ToString(), 2, ' '));//TipoTransacción
                                sbValores.Append(Funcion.LPad(sbSinDecInstrucciones.ToString(), 10, '0') + "00");//MONTO
                                sbValores.Append(Funcion.RPad(drPlanilla.GetValue(3).ToString(), 17, ' '));//NUMCUENTA
                                sbValores.Append(Funcion.LPad(drPlanilla.GetValue(4).ToString(), 9, ' '));//CODACH
                                sbValores.Append(Funcion.RPad(drPlanilla.GetValue(5).ToString(), 15, ' '));//NUMDOCUMENTO
                                sbValores.Append(Funcion.RPad(drPlanilla.GetValue(6).ToString(), 22, ' '));//EMPLEADO
                                sbValores.Append(Funcion.RPad(drPlanilla.GetValue(7).ToString(), 2, ' '));//ValidacionIdentificacion
                                sbValores.Append(Funcion.RPad(drPlanilla.GetValue(8).ToString(), 13, ' '));//Vacio1
                                // These two fields take the request parameters instead of query
                                // columns 9 and 10.
                                sbValores.Append(Funcion.RPad(sTipoCuentaTxt, 10, ' '));//TipoCuenta
                                sbValores.Append(Funcion.RPad(sTipoTransaccionTxt, 30, ' '));//TipoTransaccion
                                // Column 11 is the single-space literal Vacio2 from the query,
                                // padded to width 27.
                                sbValores.Append(Funcion.LPad(drPlanilla.GetValue(11).ToString(), 27, ' '));//Vacio2


                                //ReemplazarCaracteresEspeciales
                                if (this.bCterEspeciales)
                                    sbValores = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbValores);
                                //Guia de la Fila
                                prcHerramientas.GenerarNodoGuia(drPlanilla);
                                // GenerarNodoGuia gets the reader while it is still on the current
                                // row, just before the line is written.
                                prcHerramientas.EscribirLinea(sbValores, true, false, 0);
                            }
                        }
                    } // Using
                    /* Finalizamos el Proceso */
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file is finished before it is inserted. InsertarArchivoPlano uses the
                    // same bArchivoBase and the request code to store it as TXT.
                    prcHerramientas.TerminarGeneracionArchivo();
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "TXT", null);
                    // Terminado is set only after the insert has returned.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether in the query, the parsing or the writing, is logged and
                // then stored in full as the Error status text. The method itself does not
                // rethrow.
                UtilHG.EventoCatch(ex);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The connection is closed here only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            } //try-catch-finally
        }//Fin del Metodo procesar
        /// <summary>
        /// Must run before Ejecutar. It stores the inputs and marks the request as Proceso with
        /// "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // The status helper is created again, so status updates from here on use this
            // instance.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion
        /// <summary>
        /// Returns the Valor of the Param at position iIndex as an object. It is a DateTime when
        /// TipoDato is "F", and the raw text otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal sCodigo;
            object sValor;
            string sTipo;

            XmlDocument objXML = new XmlDocument();
            // The XML is parsed fresh on each call, so Ejecutar parses it seven times.
            objXML.LoadXml(sParamXML); ;
            XmlNode nodo = objXML.GetElementsByTagName("PeticionReporte")[0];
            // Only the first PeticionReporte element is used. An index past the last Param, or a
            // missing Params, Cod, TipoDato or Valor node, leads to an exception.
            XmlNode nParam = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal even though only Valor is returned. Text that is not a
            // number throws a FormatException.
            sCodigo = Decimal.Parse(nParam.SelectSingleNode("Cod").InnerText);
            sTipo = nParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // A date must be exactly in year/month/day form separated by slashes, for example
            // four-digit year, two-digit month, two-digit day. Any other layout throws.
            if (sTipo == "F")
                sValor = DateTime.ParseExact(nParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValor = nParam.SelectSingleNode("Valor").InnerText.ToString();

            return sValor;
        }
    }
}
