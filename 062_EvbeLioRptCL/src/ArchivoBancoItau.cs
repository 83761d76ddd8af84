/*
 * Builds a fixed-width text file of net pay per employee for one payroll and one bank, and stores
 * it against a report request. Inicializar must run before Ejecutar because it sets the parameter
 * XML, the request code and the two flags that Ejecutar and ResultadoParametro read. Ejecutar
 * opens a connection and runs a single grouped query filtered by XML parameters 0 to 5. It cuts or
 * pads each value to a fixed width and writes one line per row through HerramientasReportes.
 * Progress, completion and failure are all reported by changing the request's state through
 * PeticionBD.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Xml;
using System.Data;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
// using EVROLIN.HG.Comun.Excepcion; (no part declares this namespace)

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos; the inherited Motor supplies the connection, command and named
    /// parameters for all database work.
    /// </summary>
    public  class ArchivoBancoItau : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;

        /// <summary>
        /// Parameter XML set by Inicializar and loaded again on every ResultadoParametro call;
        /// while it is still empty, loading it throws.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Request whose state is updated at each stage; it stays 0 until Inicializar sets it.
        /// </summary>
        long CodPeticion = 0;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed unchanged both when the file is started and when it is inserted.
        /// </summary>
        bool bArchivoBase = false;

        #region Constructor

        public ArchivoBancoItau(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            // Inicializar later replaces this instance with a fresh PeticionBD on the same Motor.
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        #endregion

        #region Implementacion Interfaces

        /// <summary>
        /// Overload that ignores o and runs the same generation.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            
            string sSeparador = ";";
            decimal dFilas = 0;
            string sFormatoFecha = "dd/MM/yyyy";
            string sEmpleado = string.Empty;
            string sDescripcion = string.Empty;
            string sNumCuenta = string.Empty;
            string sTipoCuenta = string.Empty;
            string sNumDocumento = string.Empty;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                   

                    // The file is started in UTF-8 before the query runs. If the query fails, the
                    // catch runs and neither TerminarGeneracionArchivo nor InsertarArchivoPlano is
                    // reached.
                    prcHerramientas.inicializarGeneracionArchivo("ArchivoBancoItau", "ArchivoBancoItau", bArchivoBase, Encoding.UTF8);
                    cnBD.Open();
                    using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
                    {
                        #region CONSULTA PRINCIPAL

                        dcSel.CommandText = @"SELECT 
                                                              '1' AS CAMPO1,
                                                              EM.EMPLEADO AS CAMPO2,
                                                              LB.NUMCUENTA AS CAMPO3,
                                                              LB.TIPOCUENTA AS CAMPO4,
                                                              cast(sum(
                                                               CASE L.TIPOCONCEPTO
                                                               WHEN 'I' THEN l.VALOR
                                                               ELSE 0
                                                              END) -
                                                              sum(
                                                              CASE l.TIPOCONCEPTO
                                                              WHEN 'D' THEN l.VALOR
                                                              ELSE 0 END) as INT) AS CAMPO5,
                                                              '00' AS CAMPO6,
                                                              '051' AS CAMPO7,
                                                              EM.NUMDOCUMENTO AS CAMPO8 
                                                              FROM 
                                                              LIQUIDACION_tCL L
                                                              INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA 
                                                              INNER JOIN EMPLEADO_VIPP EM ON EM.CODEMPLEADO = L.CODEMPLEADO
                                                              INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                              INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMAGRUPO =" + Motor.CrearParam(dcSel, "Esquemas") +
                                                              @" AND EGD.CODESQUEMA = L.CODESQUEMA
                                                              INNER JOIN GRUPOPROCEDENCIADET_tCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcSel, "Procedencias") +
                                                              @"  AND GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                                              INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = (CASE WHEN VD.CODCENTROCOSTOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
                                                              INNER JOIN BANCOGRUPODET_TCL BGD ON BGD.CODBANCOGRUPO = " + Motor.CrearParam(dcSel, "BancoGrupo") +
                                                             @"  AND BGD.CODBANCO = LB.CODBANCO
                                                              INNER JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO AND B.CODBANCO = BGD.CODBANCO
                                                              WHERE L.CODNOMINA = " + Motor.CrearParam(dcSel, "Liquidacion") +
                                                            @"
                                                              AND L.TIPOCONCEPTO IN ('I','D')
                                                              AND LB.CODBANCO = " + Motor.CrearParam(dcSel, "Banco") +
                                                            @"
                                                              AND (CASE WHEN VD.CODCENTROCOSTOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END) LIKE " + Motor.CrearParam(dcSel, "CentroCosto") + Motor.Sql.Concat() + "'%'" +
                                                            @"
                                                              GROUP BY 
                                                              EM.EMPLEADO ,
                                                              LB.NUMCUENTA ,
                                                              LB.TIPOCUENTA ,
                                                              EM.NUMDOCUMENTO";

                        // Values are bound by the names declared in the query text. The XML
                        // positions are fixed: 0 payroll, 1 origin group, 2 scheme group, 3 centre
                        // cost, 4 bank group, 5 bank.
                        Motor.ValorParam(dcSel, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dcSel, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(dcSel, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(dcSel, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(dcSel, "BancoGrupo", ResultadoParametro(4));
                        Motor.ValorParam(dcSel, "Banco", ResultadoParametro(5));
                        #endregion

                        // Timeout is in seconds and applies to the grouped query.
                        dcSel.CommandTimeout = 1000;

                        using (IDataReader dr = dcSel.ExecuteReader())
                        {
                            StringBuilder sbSQL = new StringBuilder();
                            while (dr.Read())
                            {
                                // dFilas counts the rows read. State is written on the first row
                                // and on every 500th row (500, 1000, ...).
                                dFilas++;

                                //Guad cada 500
                                if (dFilas == 1 || (dFilas % 500 == 0))
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Arhivo - Fila: " + dFilas.ToString());

                                sbSQL.Clear();
                                // Name from CAMPO2 with every space removed, so 'ANA MARIA'
                                // becomes 'ANAMARIA' before it is fitted to 30 characters.
                                sEmpleado = dr.GetValue(1).ToString().Replace(" ","");
                                sNumCuenta = dr.GetValue(2).ToString();
                                // Reader index 4 is CAMPO5, the net amount, not the account-type
                                // column; this value becomes the 16-character zero-padded amount.
                                sTipoCuenta = dr.GetValue(4).ToString();
                                sNumDocumento = dr.GetValue(7).ToString();
                                // Description is XML parameter 6. It is the same on every line and
                                // is read from the XML again for each row.
                                sDescripcion = ResultadoParametro(6).ToString();

                                #region Tamaños

                                // Each text field is cut to its width when longer and right-padded
                                // with spaces when shorter: name 30, account 9, description 80.
                                // For example, 'ANAMARIA' gets 22 trailing spaces.
                                if (sEmpleado.Length > 30)
                                {
                                    sEmpleado = sEmpleado.Substring(0,30).ToString();
                                }

                                if (sEmpleado.Length < 30)
                                {
                                    for (int i = sEmpleado.Length; i < 30; i++)
                                    {
                                        sEmpleado = sEmpleado + " ";
                                    }
                                }

                                if (sNumCuenta.Length > 9)
                                {
                                    sNumCuenta = sNumCuenta.Substring(0, 9).ToString();
                                }

                                if (sNumCuenta.Length < 9)
                                {
                                    for (int i = sNumCuenta.Length; i < 9; i++)
                                    {
                                        sNumCuenta = sNumCuenta + " ";
                                    }
                                }

                                if (sTipoCuenta.Length > 16)
                                {
                                    sTipoCuenta = sTipoCuenta.Substring(0, 16).ToString();
                                }

                                // The amount is left-padded with zeros. The loop runs 16 minus the
                                // length times, clearing the string on its first pass and adding
                                // one '0' per pass. For example, '125000' yields ten zeros. A
                                // value of exactly 16 characters skips this step, and a longer one
                                // was already cut to its first 16.
                                if (sTipoCuenta.Length < 16)
                                {
                                    for (int i = sTipoCuenta.Length; i < 16; i++)
                                    {
                                        if (i == sTipoCuenta.Length)
                                            sTipoCuenta = string.Empty;

                                        sTipoCuenta = sTipoCuenta + 0.ToString();
                                    }

                                    // The raw column is read again because the loop above cleared
                                    // sTipoCuenta before adding the zeros.
                                    sTipoCuenta = sTipoCuenta + dr.GetValue(4).ToString();
                                }

                                if (sDescripcion.Length > 80)
                                {
                                    sDescripcion = sDescripcion.Substring(0, 80).ToString();
                                }

                                if (sDescripcion.Length < 80)
                                {
                                    for (int i = sDescripcion.Length; i < 80; i++)
                                    {
                                        sDescripcion = sDescripcion + " ";
                                    }
                                }

                                if (sNumDocumento.Length > 14)
                                {
                                    sNumDocumento = sNumDocumento.Substring(0, 14).ToString();
                                }

                                // Same zero left-padding to 14 characters, so an 8-digit document
                                // gets six leading zeros.
                                if (sNumDocumento.Length < 14)
                                {
                                    for (int i = sNumDocumento.Length; i < 14; i++)
                                    {
                                        if (i == sNumDocumento.Length)
                                            sNumDocumento = string.Empty;

                                        sNumDocumento = sNumDocumento + 0.ToString();
                                    }

                                    // The original document value is appended after the zeros,
                                    // because the loop emptied sNumDocumento.
                                    sNumDocumento = sNumDocumento + dr.GetValue(7).ToString();
                                }
                                #endregion

                                // Line layout, with no separators: '1', name(30), account(9), raw
                                // CAMPO4 of free width, amount(16), '00', description(80), '051',
                                // document(14).
                                sbSQL.Append(dr.GetValue(0).ToString());//CAMPO1
                                sbSQL.Append(sEmpleado);//CAMPO2
                                sbSQL.Append(sNumCuenta);//CAMPO3
                                sbSQL.Append(dr.GetValue(3).ToString()); //CAMPO4
                                sbSQL.Append(sTipoCuenta);//CAMPO5
                                sbSQL.Append(dr.GetValue(5)); //CAMPO6
                                sbSQL.Append(sDescripcion);//CAMPO7
                                sbSQL.Append(dr.GetValue(6)); //CAMPO8
                                sbSQL.Append(sNumDocumento);//CAMPO9
                                
                                // The replace call returns the builder to use from here on, which
                                // is why sbSQL is reassigned.
                                if (bCterEspeciales) sbSQL = prcHerramientas.ReemplazarCaracteresEspeciales(sbSQL);
                                prcHerramientas.EscribirLinea(sbSQL, true, false, 0);

                            }
                        }
                    }
                    // Once the reader is closed, the code sets a state, finishes the file, sets
                    // another state, inserts the file as txt for the request and then marks it
                    // Terminado. The file is finished before it is inserted.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the request is set to Error with the full exception
                // text. Nothing is rethrown, so the caller learns the outcome only from the
                // request state.
                UtilHG.EventoCatch(ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection here if it is still open at this point, for example after
                // an exception.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the XML, the request code and both flags, creates a fresh PeticionBD and sets the
        /// request to Proceso with 'Iniciando...'; Ejecutar depends on all of this.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion,
                enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion

        #region Funciones Heredadas

        /// <summary>
        /// Loads sParamXML on each call and takes the first PeticionReporte element, its Params
        /// child and the zero-based Param at iIndex. If TipoDato is 'F', Valor is parsed exactly as
        /// year/month/day with slashes into a DateTime; otherwise it is returned as a string. Cod
        /// must parse as a decimal, and a missing node or an index out of range makes the call
        /// throw.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal dCod;
            object odValor;
            string sTipo;
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(sParamXML);
            XmlNode nodoPeticion = xmlDocument.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodo = nodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            dCod = decimal.Parse(nodo.SelectSingleNode("Cod").InnerText);
            sTipo = nodo.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipo == "F")
                odValor = DateTime.ParseExact(nodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else odValor = nodo.SelectSingleNode("Valor").InnerText.ToString();
            return odValor;
        }

        #endregion
    }
}
