/*
 * Produces a semicolon-separated text file of payroll deductions whose concepts belong to the
 * CONCEPTOLIB collection, with third party, cost centre and administrative act on each row.
 * Inicializar stores the parameter XML, the request code and the flags, and marks the request as
 * starting. Ejecutar opens a connection, starts the output through HerramientasReportes, binds
 * seven positional parameters read by ResultadoParametro, writes one line per row, and then
 * finishes and stores the file. Progress, completion and failure are recorded as request statuses
 * through PeticionBD.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Implements IArchivosPLanos so it runs through the same Inicializar then Ejecutar sequence as
    /// ArchivoDispersionDavivienda, using the Motor from BaseBD for database access.
    /// </summary>
    public class ArchivoGeneralLibranzas : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        public ArchivoGeneralLibranzas(HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            this.prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(this.Motor);
            this.bdPeticion = new HG.BD.PeticionBD(Motor);
            this.Funcion = new HG.Comun.UtilHG();
            this.Util = new HG.BD.UtilRptBD(Motor);
            // Class name, namespace and module suffix are taken from the runtime type, so a
            // derived class gets its own values.
            this.sNombreClase = this.GetType().Name;
            this.sEspacioNombres = this.GetType().Namespace;
            // Last two characters of the namespace; for EvbeLio.Rpt.CL this is CL.
            this.sModulo = this.sEspacioNombres.Substring(this.sEspacioNombres.Length - 2);
        }

        #region "Propieades y Membresias"

        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;

        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        private long lCodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        public IDbConnection cnBD;

        private string sParamXML = "";

        EVROLIN.HG.BD.PeticionBD bdPeticion;
        HG.Comun.UtilHG Funcion;
        HG.Comun.PeticionReporte oPeticionReporte;
        EVROLIN.HG.BD.UtilRptBD Util;

        /// <summary>
        /// Created anew on each Ejecutar call and cleared before every row.
        /// </summary>
        StringBuilder sbLinea;

        #endregion


        #region "Metodos"

        /// <summary>
        /// Punto de entrada hilos
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Método que genera el archivo
        /// </summary>
        public void Ejecutar()
        {
            /// inicializo la generación del archivo
            string sSolucion = "ArchivoGeneralLibranzas";
            string sNombreGuia = "ArchivoGeneralLibranzas";
            string sSeparador = ";";
            // A local counter, so each run starts counting rows from zero.
            int iFila = 0;

            // The try also covers creating and opening the connection, so those failures are
            // recorded with the Error status as well.
            try
            {
                /// BD
                using (this.cnBD = this.Motor.CrearConnection())
                {
                    cnBD.Open();

                    this.prcHerramientas.inicializarGeneracionArchivo(sSolucion, sNombreGuia, this.bArchivoBase);

                    /// Ejecución de archivo

                    sbLinea = new StringBuilder();

                    
                    // The command is created already bound to the open connection.
                    using (IDbCommand dcDetalle = Motor.CrearCommand(cnBD))
                    {
                        // Selects deduction lines (TIPOCONCEPTO D) of one payroll whose concept
                        // belongs to CONCEPTOLIB, filtered by cost-centre prefix, origin group,
                        // area and employee range, with SUM(VALOR) per group. The administrative
                        // act comes through a left join, so a row without an act still appears
                        // with an empty act name. When the Tercero parameter is 0, the CASE
                        // compares L.CODTERCERO with Motor.Sql.ConvChar applied to that same
                        // column instead of a fixed value.
                        dcDetalle.CommandText =
                      @" 
                            SELECT 
                                L.CODNOMINA,
                                L.CODEMPLEADO,
                                L.CODCONCEPTO,
                                C.CONCEPTO,
                                T.CODTERCERO,
                                T.TERCERO,
                                SUM(L.VALOR) VALOR,
                                L.CODCENTROCOSTO,
                                CC.CENTROCOSTO,
                                VD.NUMEROACTOADMINISTRATIVO,
                                AA.ACTOADMINISTRATIVO
                            FROM LIQUIDACION_TCL L
                                INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION
                                INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO
                                INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = L.NUMVINCULACION
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND L.VINCULACIONDET = VD.VINCULACIONDET
                                INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = L.CODEMPLEADO
                                INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN NOVPERIODICA_TCL N ON N.NUMVINCULACION = L.NUMVINCULACION AND N.CODCONCEPTO = L.CODCONCEPTO
                                LEFT JOIN ACTOADMINISTRATIVO_TH AA  ON AA.CODACTOADMINISTRATIVO = N.CODACTOADMINISTRATIVO
                                INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO
                                INNER JOIN COLECCIONCONCEPTO_TCL CT ON CT.CODCONCEPTO = C.CODCONCEPTO
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GD ON GD.CODPROCEDENCIA = L.CODPROCEDENCIA
                            WHERE 1 = 1
                                AND CT.CODCOLECCION = 'CONCEPTOLIB'
                                AND L.TIPOCONCEPTO IN ('D')
                                AND L.CODNOMINA = " + this.Motor.CrearParam(dcDetalle, "Liquidacion") + @"
                                AND L.CODCENTROCOSTO LIKE CONCAT(" + this.Motor.CrearParam(dcDetalle, "CentroCosto") + @",'%')
                                AND GD.CODGRUPOPROCEDENCIA IN (" + this.Motor.CrearParam(dcDetalle, "Procedencias") + @")
                                AND A.CODAREA in (" + this.Motor.CrearParam(dcDetalle, "Area") + @")
                                AND E.CODEMPLEADO BETWEEN " + this.Motor.CrearParam(dcDetalle, "EmpleadoIni") + @" and " + this.Motor.CrearParam(dcDetalle, "EmpleadoFin") + @"
                                AND L.CODTERCERO = CASE WHEN " + this.Motor.CrearParam(dcDetalle, "Tercero") + @" = 0 THEN " + Motor.Sql.ConvChar("L.CODTERCERO")
                                               + @" ELSE " + this.Motor.NombreParam("Tercero")
                                               + @" END
                            GROUP BY  L.CODNOMINA,
                                L.CODEMPLEADO,
                                L.CODCONCEPTO,
                                C.CONCEPTO,
                                T.CODTERCERO,
                                T.TERCERO,
                                L.VALOR,
                                L.CODCENTROCOSTO,
                                CC.CENTROCOSTO,
                                AA.ACTOADMINISTRATIVO,
                                VD.NUMEROACTOADMINISTRATIVO,
                                A.CODAREA";

                        
                        // Positional binding: 0 payroll, 1 cost-centre prefix, 2 origin group, 3
                        // area, 4 and 5 the employee range, 6 the third party, where 0 switches
                        // the CASE to the row's own value.
                        this.Motor.ValorParam(dcDetalle, "Liquidacion", ResultadoParametro(0));
                        this.Motor.ValorParam(dcDetalle, "CentroCosto", ResultadoParametro(1));
                        this.Motor.ValorParam(dcDetalle, "Procedencias", ResultadoParametro(2));
                        this.Motor.ValorParam(dcDetalle, "Area", ResultadoParametro(3));
                        this.Motor.ValorParam(dcDetalle, "EmpleadoIni", ResultadoParametro(4));
                        this.Motor.ValorParam(dcDetalle, "EmpleadoFin", ResultadoParametro(5));
                        this.Motor.ValorParam(dcDetalle, "Tercero", ResultadoParametro(6));


                        using (IDataReader dr = dcDetalle.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                iFila++;
                                // Status is refreshed on rows 1, 500, 1000 and so on rather than
                                // on every row.
                                if (iFila == 1 || iFila % 500 == 0)
                                    this.bdPeticion.CambiarEstado(lCodPeticion, HG.BD.enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iFila.ToString());

                                sbLinea.Clear();
                                // Each of the eleven fields is followed by the separator, so a
                                // line ends with ';'; for example, fields A and B would give A;B;.
                                sbLinea.Append(dr["CODNOMINA"].ToString() + sSeparador);
                                sbLinea.Append(dr["CODEMPLEADO"].ToString() + sSeparador);
                                sbLinea.Append(dr["CODCONCEPTO"].ToString() + sSeparador);
                                sbLinea.Append(dr["CONCEPTO"].ToString() + sSeparador);
                                sbLinea.Append(dr["CODTERCERO"].ToString() + sSeparador);
                                sbLinea.Append(dr["TERCERO"].ToString() + sSeparador);
                                sbLinea.Append(dr["VALOR"].ToString() + sSeparador);
                                sbLinea.Append(dr["CODCENTROCOSTO"].ToString() + sSeparador);
                                sbLinea.Append(dr["CENTROCOSTO"].ToString() + sSeparador);
                                sbLinea.Append(dr["NUMEROACTOADMINISTRATIVO"].ToString() + sSeparador);
                                sbLinea.Append(dr["ACTOADMINISTRATIVO"].ToString() + sSeparador);


                                if (this.bCterEspeciales)
                                    sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                
                                // The guide node is built from the current reader row before the
                                // line is written.
                                this.prcHerramientas.GenerarNodoGuia(dr);
                                this.prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }

                        // The file is finished, stored and marked as finished even when the query
                        // returned no rows, with a status update before each step.
                        bdPeticion.CambiarEstado(this.lCodPeticion, HG.BD.enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(this.lCodPeticion, HG.BD.enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, this.lCodPeticion, "TXT", null);

                        this.bdPeticion.CambiarEstado(this.lCodPeticion, HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                   
                }
            }
            catch (Exception ex)
            {
                HG.Comun.UtilHG.EventoCatch(ex);
                // The exception is logged and its full text is stored as the Error status; it is
                // not rethrown.
                this.bdPeticion.CambiarEstado(this.lCodPeticion, HG.BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The null check covers a failure that happens before any connection was assigned
                // to cnBD.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar: stores the parameter XML, the request code and the flags,
        /// creates a new PeticionBD and marks the request as starting.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.lCodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            bdPeticion = new HG.BD.PeticionBD(this.Motor);
            this.bdPeticion.CambiarEstado(this.lCodPeticion, HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reloads the XML on every call and returns the Param at position iIndex under the first
        /// PeticionReporte's Params. An index past the last Param gives null, so the next access
        /// throws, and a non-numeric Cod also throws. TipoDato F yields a DateTime parsed exactly
        /// as yyyy/MM/dd, and any other type yields the Valor text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oVal;
            string sTipoDato;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(this.sParamXML);
            XmlNode nodoPeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParam = nodoPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(nodoParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                oVal = DateTime.ParseExact(nodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oVal = nodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return oVal;
        }
        #endregion
    }
}
