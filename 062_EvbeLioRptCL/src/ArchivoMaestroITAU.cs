/*
 * Produces a semicolon-delimited payroll payment file from a single grouped query, one line per
 * result row. Inicializar keeps the request XML and flags and sets the request to in process.
 * Ejecutar reads six positional parameters, opens the connection and starts the output file.
 * Detalle then queries, formats each row into the shared sbLinea buffer and writes it through
 * EscribirLinea. The dFila counter it raises decides whether Ejecutar finalizes and stores the
 * file, and the request ends as Terminado or, on an exception, as Error.
 */
using System;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Text;


namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Implements IArchivosPLanos; connections, commands, parameter binding and SQL dialect helpers
    /// all come from the Motor inherited through BaseBD.
    /// </summary>
    public class ArchivoMaestroITAU : BaseBD, IArchivosPLanos


    {
        private string sNombreClase, sModulo, sEspacioNombres;
        /// <summary>
        /// Request XML kept by Inicializar and parsed afresh by each ResultadoParametro call; it
        /// must be set before Ejecutar.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Incremented once per written row by Detalle; Ejecutar finalizes and stores the file only
        /// when it is above zero.
        /// </summary>
        private decimal dFila = 0;
        private long CodPeticion;
        /// <summary>
        /// When set, each line goes through ReemplazarCaracteresEspeciales inside EscribirLinea.
        /// </summary>
        private bool bCterEspeciales = false;
        /// <summary>
        /// The same flag drives both file creation and the InsertarArchivoPlano registration.
        /// </summary>
        private bool bArchivoBase = false;
        public long Posicion = 0;
        /// <summary>
        /// Shared line buffer, created in Ejecutar and cleared by Detalle for every row.
        /// </summary>
        private StringBuilder sbLinea;
        private PeticionBD bdPeticion;
        private HG.Comun.PeticionReporte oPeticionReporte;
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD; //conn
        //detalle
        private IDbCommand dcDetalle;
        IDataReader drDetalle;
        //encabezado
        private IDbCommand dcEncabezado;
        private IDataReader drEncabezado;

        public decimal totalDebito = 0, totalCredito = 0;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Appended after every field, including the last, so lines end with the delimiter; it can
        /// be changed before Ejecutar.
        /// </summary>
        public string sSeparador = ";";
        public string Nit = string.Empty;
        public string CuentaContable = string.Empty;
        public decimal sNetoSSFDO = 0;
        public decimal NetoTotal1 = 0;

        /// <summary>
        /// Only builds the helpers from the base-class Motor; the request itself is supplied later
        /// through Inicializar.
        /// </summary>
        public ArchivoMaestroITAU(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(  Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        //sParamXML: Parametros XML
        //pCodPeticion:codigo Peticion
        //CterEspeciales:Si deseo cambiar los caracteres Especiales
        //ArchivoBase: Generar Hacia Raiz de carpeta Bin
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A fresh PeticionBD replaces the constructor's instance before the request is set to
            // in process.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }//Fin Inicializar

        /// <summary>
        /// Selects the Param node at zero-based index iIndex under PeticionReporte/Params. Type F
        /// values become dates parsed strictly as yyyy/MM/dd, and other types return their text
        /// unchanged. A missing node or unparseable Cod or date throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal lCod;
            object sValor;
            string sTipoDato;
            XmlDocument xmlDoc = new XmlDocument();

            //Retorna el string como XML
            xmlDoc.LoadXml(sParamXML);

            //Parametros
            XmlNode xParamsList = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParam = xParamsList.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            lCod = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                sValor = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValor = xParam.SelectSingleNode("Valor").InnerText.ToString();
            return sValor;
        }

        //Llamado sitema: Generar Archivo con PeticionBD
        public void Ejecutar(Object o)
        {
            // Ignores its argument and runs the parameterless Ejecutar.
            Ejecutar();
        }//Fin Ejecutar


        public void Ejecutar()
        {
            string sRuta = "ArchivoDispersionITAU";
            string nombreArchivo = "ArchivoMaestroITAU";
            // All six values are read by position before the try, so a parse failure here
            // propagates to the caller and leaves the request state as it was.
            string Codnomina = ResultadoParametro(0).ToString();
            string ESQUEMA = ResultadoParametro(1).ToString();
            string CODBANCOGRUPO = ResultadoParametro(2).ToString();
            string CODCENTROCOSTO = ResultadoParametro(3).ToString();
            string PROCEDENCIAS = ResultadoParametro(4).ToString();
            // Position 5 is a free-text reference that is written into every line, not bound in
            // the query.
            string REFERENCIA = ResultadoParametro(5).ToString();
            // The connection is disposed by using even if the try throws; the finally also closes
            // it when open.
            using (cnBD = Motor.CrearConnection())
            {
                prcHerramientas.inicializarGeneracionArchivo(sRuta, nombreArchivo, bArchivoBase);
                sbLinea = new StringBuilder();
                try
                {
                    cnBD.Open();

                    // Trimming here strips surrounding spaces from every parameter, REFERENCIA
                    // included, before it is used.
                    Detalle(cnBD, Posicion, Codnomina.Trim(), ESQUEMA.Trim(), CODBANCOGRUPO.Trim(), CODCENTROCOSTO.Trim(), PROCEDENCIAS.Trim(), REFERENCIA.Trim(), sSeparador);


                    // An empty result skips finalizing and storing the file, but the request is
                    // still reported as Terminado.
                    if (dFila > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }// Fin Try
                catch (Exception ex)
                {
                    // The exception is logged and its text stored as the Error message; it is not
                    // rethrown.
                    UtilHG.EventoCatch(ex);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }// Fin Catch
                finally
                {
                    if (cnBD.State == ConnectionState.Open)
                        cnBD.Close();
                }//Fin Fianlly
            }
        }//Fin Ejecutar

        //Escribe el cuerpo del archivo
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            //Cambiar Caracteres Especiales
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            // GenerarNodoGuia reads the current row, so it must run before the reader advances.
            prcHerramientas.GenerarNodoGuia(dr);
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);

        }//Fin EscribirLinea

        //Titulos y valores de espacios reservados como valores acumulados e imprimir dentro del detalle
        public void EspaciosReservados(int opcion, long id, string Cadena, int Posicion)
        {
            // Option 1 truncates a decimal string and left-pads it with '0' to width Posicion, so
            // 87.9 with width 5 gives 00087. Option 2 pads the raw text. In both options a longer
            // result keeps its leftmost Posicion characters, and other option values write
            // nothing.
            switch (opcion)
            {
                case 1:
                    prcHerramientas.SobreEscribir(id, Math.Truncate(decimal.Parse(Cadena)).ToString().PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
                case 2:
                    //Posicionamiento Izquierda
                    prcHerramientas.SobreEscribir(id, Cadena.PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
            }//Fin switch
        }//Fin EspaciosReservados

        //Creacion del detalle del archivo
        public void Detalle(IDbConnection cnBD, long Posicion, string Codnomina, string ESQUEMA, string CODBANCOGRUPO, string CODCENTROCOSTO, string PROCEDENCIAS, string REFERENCIA, string sSeparador)
        {

            //Crear el comando
            dcDetalle = Motor.CrearCommand(cnBD);
            try
            {
                // Returns one row for each distinct combination of id type, document, name, bank,
                // account type, account number, email, mobile, telephone and address. VALOR is the
                // summed income minus deductions through TruncNumeric2, and the codes come from
                // ALIASNUMERO_FRH with the DISITAU keys. The account number is always selected.
                // The cost centre is matched by prefix, and EXISTS restricts amounts to
                // procedencias of the requested group.
                dcDetalle.CommandText = $@"SELECT
                                            {Motor.Sql.Owner()}ALIASNUMERO_FRH ('DISITAUTIPID',TP.CODTIPODOCUMENTO) as TIPO_ID,
                                            E.NUMDOCUMENTO,
                                            VD.EMPLEADO,
                                            BC.CODSUPERBANCARIA AS Banco,
                                            {Motor.Sql.Owner()}ALIASNUMERO_FRH('DISITAUTIPCUE',LB.TIPOCUENTA)  AS TIPO_CUENTA,
                                            LB.NUMCUENTA,
                                          { Motor.Sql.TruncNumeric2("SUM(S.SUMAINGRESOS - S.SUMAEGRESOS)") } VALOR,
                                            E.EMAIL,
                                            E.MOVIL,
                                            E.TELEFONO,
                                            E.DIRECCION
                                            FROM
                                                VINCULACIONDET_VIPP VD
                                                INNER JOIN TIPODOCUMENTO_TPP TP ON TP.CODTIPODOCUMENTO = VD.CODTIPODOCUMENTO
                                                INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET
                                                INNER JOIN BANCO_TH BC ON BC.CODBANCO = LB.CODBANCO
                                                INNER JOIN BANCOGRUPODET_TCL BCGD ON BCGD.CODBANCO = BC.CODBANCO
                                                INNER JOIN BANCOGRUPO_TCL BCG ON BCG.CODBANCOGRUPO = BCGD.CODBANCOGRUPO
                                                INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = VD.CODEMPLEADO
                                                INNER JOIN SUMINGRESOSEGRESOS_VICL S ON S.CODEMPLEADO = VD.CODEMPLEADO AND S.CODNOMINA = LB.CODNOMINA AND S.NUMVINCULACION = VD.NUMVINCULACION AND S.VINCULACIONDET = VD.VINCULACIONDET
                                                INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VD.CODESQUEMA
                                            WHERE
                                            1 = 1
                                            AND LB.CODNOMINA = { Motor.CrearParam(dcDetalle, "CODNOMINA")  }
                                            AND EG.CODESQUEMAGRUPO = { Motor.CrearParam(dcDetalle, "ESQUEMA")  }
                                            AND BCGD.CODBANCOGRUPO = { Motor.CrearParam(dcDetalle, "CODBANCOGRUPO")  }
                                            AND VD.CODCENTROCOSTO LIKE { Motor.CrearParam(dcDetalle, "CODCENTROCOSTO") + Motor.Sql.Concat()}'%'
                                            AND EXISTS(SELECT
                                                'X'
                                            FROM
                                                GRUPOPROCEDENCIADET_TCL GP
                                            WHERE
                                                GP.CODPROCEDENCIA = S.CODPROCEDENCIA
                                                AND GP.CODGRUPOPROCEDENCIA = { Motor.CrearParam(dcDetalle, "PROCEDENCIAS")}) 
                                            GROUP BY
                                           {Motor.Sql.Owner()}ALIASNUMERO_FRH ('DISITAUTIPID',TP.CODTIPODOCUMENTO) ,
                                            E.NUMDOCUMENTO,
                                            VD.EMPLEADO,
                                            BC.CODSUPERBANCARIA,
                                           {Motor.Sql.Owner()}ALIASNUMERO_FRH('DISITAUTIPCUE',LB.TIPOCUENTA),
                                            LB.NUMCUENTA,
                                            E.EMAIL,
                                            E.MOVIL,
                                            E.TELEFONO,
                                            E.DIRECCION";

                // Bound under the names passed to CrearParam in the query text; REFERENCIA has no
                // placeholder and is not bound.
                Motor.ValorParam(dcDetalle, "CODNOMINA", Codnomina);
                Motor.ValorParam(dcDetalle, "ESQUEMA", ESQUEMA);
                Motor.ValorParam(dcDetalle, "CODBANCOGRUPO", CODBANCOGRUPO);
                Motor.ValorParam(dcDetalle, "CODCENTROCOSTO", CODCENTROCOSTO);
                Motor.ValorParam(dcDetalle, "PROCEDENCIAS", PROCEDENCIAS);


                //Ejecutar Reader detalle
                drDetalle = dcDetalle.ExecuteReader();
                try
                {
                    // Progress is reported on row 1 and then every 500th row, for example 500 and
                    // 1000.
                    while (drDetalle.Read())
                    {
                        sbLinea.Clear();

                        dFila += 1;

                        //Mostrar detalle procesado en la Peticion de Reporte
                        if (dFila == 1 || dFila % 500 == 0)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());
                        }





                        // Leading fields are TIPO_ID, the document and the employee name, each
                        // followed by the separator.
                        sbLinea.Append(drDetalle.GetValue(0).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(1).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(2).ToString() + sSeparador);//Nombre


                        // The bank code is padded to width 2 with '0', then the account type and
                        // the account number follow.
                        sbLinea.Append(Funcion.LPad(drDetalle.GetValue(3).ToString(), 2, '0') + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(4).ToString() + sSeparador);

                        sbLinea.Append(drDetalle.GetValue(5).ToString() + sSeparador);


                        // VALOR is truncated toward zero, so 2500.99 prints as 2500.
                        sbLinea.Append(Math.Truncate(decimal.Parse(drDetalle.GetValue(6).ToString())).ToString() + sSeparador);

                        // REFERENCIA, an empty field, email, mobile, telephone, another empty
                        // field and the address complete 14 fields per line; the empty fields keep
                        // the later columns at fixed positions.
                        sbLinea.Append(REFERENCIA + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(7).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(8).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(9).ToString() + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(10).ToString() + sSeparador);


                        // Written with a final line break and with LLenarReserva false.
                        EscribirLinea(sbLinea, Posicion, drDetalle, true, false);
                    }//Fin Reader detalle 
                }
                finally
                {
                    // The reader is always disposed here before the command is disposed in the
                    // outer finally.
                    drDetalle.Dispose();
                }
            }
            finally
            {
                dcDetalle.Dispose();
            }//fin
        }//Fin datalle
    }//Fin clase
}//Fin
