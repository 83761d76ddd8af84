/*
 * Builds a semicolon-separated flat text file of contractor payments for one payroll, recording
 * the request's progress and final state through PeticionBD. Inicializar stores the request XML
 * and flags. Ejecutar reads the parameters through ResultadoParametro, runs one query and writes
 * one line per result row through HerramientasReportes. Parameter 4 chooses between a full payment
 * line (1) and a short line holding only a row number and a fixed code (2); both layouts use the
 * same query and numbering. Exceptions inside Ejecutar are caught, logged and stored as the
 * request's error state.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Receives its Motor through BaseBD; the inherited Motor creates the helpers, connections and
    /// commands used here.
    /// </summary>
    public class ArchivoSIIFContratistas : BaseBD, IArchivosPLanos
    {
        #region [Variables]
        /// <summary>
        /// File writer: started before the query, fed each line, then used to finish the file and
        /// store it for the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Reassigned by Ejecutar's using block and closed in its finally block if still open.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        
        #endregion
        #region [Inicialización de variables]
        /// <summary>
        /// Request identifier set by Inicializar and used for every state change.
        /// </summary>
        private long CodPeticion = 0;
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales = false;
        private bool bArchivoBase = false;
        /// <summary>
        /// Request XML that ResultadoParametro parses again on every call.
        /// </summary>
        private string sParamXML = "";
        #endregion
        #region [Function GetData]
        public ArchivoSIIFContratistas(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            cnBD = Motor.CrearConnection();            
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Marks the request in process, opens a connection, starts the file and reads the layout
        /// from parameter 4. For layouts 1 and 2 it writes one line per query row, then finishes
        /// and stores the file and marks the request finished. Any other layout number skips the
        /// query, and the file is finished and stored with no lines.
        /// </summary>
        public void Ejecutar()
        {
            string sCodigoGenerador = "ArchivoSIIFContratistas";
            string sCodigoInterfaz = "ArchivoSIIFContratistas";
            string sSeparadorCampo;
           
            // Guide counter handed to EscribirLinea and replaced by the value it returns.
            long lCuentaGuia = 0;
            decimal iRegistros;
         
            int FormatoGeneracion=0;
            
            // Plain row counter used as the line number: each result row gets the next number,
            // even several rows of one employee.
            int Secuencia = 0;

            sSeparadorCampo = ";";            
            iRegistros = 0;

                      
            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sCodigoGenerador, sCodigoInterfaz, bArchivoBase);

                    FormatoGeneracion = Int32.Parse(ResultadoParametro(4).ToString());
                    // Captured once, so every line of the run carries the same payment date.
                    DateTime hoy = DateTime.Now;
                    if (FormatoGeneracion == 1 || FormatoGeneracion == 2)//Pago Contratistas y Liquidacion Contratista
                    {
                        using (IDbCommand dcPeticion = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            // Returns one row per contract, procedencia and payroll of an
                            // employee, summing income concepts ('I') that belong to the
                            // SIIFCONTRATISTA concept collection. Several columns come from
                            // database functions: values from configuracion_frh, a concept value
                            // from ValorConceptoxCodNomina_FRH (TipoCuenPagar is 31 when it is
                            // positive, else 64), and two subqueries giving the empleado column of
                            // the responsible employee and the observation type's name. The cost
                            // centre is matched with LIKE on parameter 3, and ORDER BY
                            // numdocumento sets the row numbering.
                            dcPeticion.CommandText = " SELECT " + 
                                                            Motor.Sql.Owner() + " configuracion_frh(1167) as PciConexion, "+
                                                    " case when "+Motor.Sql.Owner()+" ValorConceptoxCodNomina_FRH(l.numvinculacion,l.codprocedencia,l.codnomina,"+Motor.Sql.Owner()+"configuracion_frh(1168)) > 0 then 31 else 64 end as TipoCuenPagar, "+
                                                    " e.codempleado, " +
                                                    " e.numdocumento, " +
                                                       Motor.Sql.Owner() + " " + "AliasNumero_FRTH('SIIFTIPODOC',e.CodTipoDocumento) as TipoDoc, " +
                                                    " c.numregistropresupuestal, " +
                                                    " c.numcontrato, " +
                                                    " l.fecha, "+
                                                    " l.numvinculacion, " +
                                                    " sum(l.valor) as VrlCanon, " +
                                                    " "+Motor.Sql.Owner()+" ValorConceptoxCodNomina_FRH(l.numvinculacion,l.codprocedencia,l.codnomina,"+Motor.Sql.Owner()+" configuracion_frh(1169)) as VrlIva, "+
                                                    " l.fechaliquidacion, "+
                                                    " " + Motor.Sql.Owner() + " configuracion_frh(1170) as Expedidor, "+

                                                    " (select empleado from obsempleado_tpp o, empleado_vipp e where o.codempleadoresponsable = e.codempleado and o.codempleado = l.codempleado and o.codobsempleadotipo = " + Motor.Sql.Owner()+" configuracion_frh(1171)), "+

                                                    " (select ot.obsempleadotipo from obsempleadotipo_tpp ot , obsempleado_tpp  o where o.codobsempleadotipo = ot.codobsempleadotipo and " +
                                                    "        o.codempleado = l.codempleado and ot.codobsempleadotipo = " + Motor.Sql.Owner() + " configuracion_frh(1171)) "+

                                                    " FROM " +
                                                    " liquidacion_tcl l, " +
                                                    " contrato_tpp c, " +
                                                    " empleado_tpp e, "+
                                                    " coleccionconcepto_tcl cc "+
                                                    " WHERE l.codnomina = " + Motor.CrearParam(dcPeticion, "Liquidacion") +" and l.numvinculacion = c.numvinculacion "+
                                                    " and l.tipoconcepto = 'I' "+
                                                     " AND l.CodCentroCosto LIKE " + Motor.CrearParam(dcPeticion, "CentroCosto") +
                                                     " AND EXISTS( " +
                                                     "   SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                                                     "   WHERE eg.CodEsquema = l.CodEsquema" +
                                                     "   AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcPeticion, "Esquemas") +
                                                     " AND gp.CodProcedencia = l.CodProcedencia " +
                                                     " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcPeticion, "Procedencias")  +
                                                     " )  "+
                                                     " and l.codempleado = e.codempleado " +
                                                     " and l.codconcepto = cc.codconcepto "+
                                                     " and cc.codcoleccion = 'SIIFCONTRATISTA' "+
                                                     " group by " +
                                                     " l.numvinculacion, " +
                                                     " l.codprocedencia, " +
                                                     " l.codnomina, " +
                                                     " e.codempleado, " +
                                                     " e.numdocumento, " +
                                                     " e.CodTipoDocumento, " +
                                                     " c.numregistropresupuestal, "+
                                                     " c.numcontrato, " +
                                                     " l.fecha, "+
                                                     " l.fechaliquidacion, "+
                                                     " l.codempleado " +
                                                     " ORDER BY e.numdocumento ";
                                      

                            // Only parameters 0 to 3 are bound; parameter 4 picks the layout in
                            // code and is not part of the SQL.
                            Motor.ValorParam(dcPeticion, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcPeticion, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcPeticion, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcPeticion, "CentroCosto", ResultadoParametro(3));
                                                    
                            using (IDataReader dr = dcPeticion.ExecuteReader())
                            {
                                // One builder reused for every row; each iteration clears it
                                // first.
                                StringBuilder sLinea= new StringBuilder();
                                while (dr.Read())
                                {
                                    iRegistros += 1;

                                    // Progress is posted on the first row and on every 500th row.
                                    if (iRegistros == 1 || iRegistros % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                            "En Proceso Detalle - Fila: " + iRegistros.ToString());

                                    sLinea.Clear();
                                    
                                    // Incremented before either layout is checked, so both number
                                    // the rows 1, 2, 3, ... in query order.
                                    Secuencia=Secuencia+1;
                                    // Reader columns used: 0 PciConexion, 1 TipoCuenPagar, 3
                                    // document number, 4 document type alias, 5 budget
                                    // registration, 6 contract number, 9 VrlCanon, 10 VrlIva, 11
                                    // fechaliquidacion, 12 Expedidor, 13 and 14 the two subquery
                                    // results.
                                    if (FormatoGeneracion == 1)//Contratistas
                                    {
                                       
                                        sLinea.Append(dr.GetValue(0).ToString() + sSeparadorCampo);//conexion
                                        sLinea.Append(Secuencia.ToString() + sSeparadorCampo);//No.
                                        sLinea.Append(hoy.ToString("dd/MM/yyyy") + sSeparadorCampo);//fecha pago
                                        sLinea.Append(dr.GetValue(4).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(3).ToString() + sSeparadorCampo);//Nit Contratista
                                        sLinea.Append(dr.GetValue(5).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(1).ToString() + sSeparadorCampo);
                                        // VrlCanon is written as the reader's text followed by
                                        // ",00", without truncation; the next field is the fixed
                                        // 0,00.
                                        sLinea.Append(dr.GetValue(9).ToString() + ",00" + sSeparadorCampo);//Base Retencion 
                                        sLinea.Append("0,00" + sSeparadorCampo);//Iva 
                                        sLinea.Append(dr.GetValue(10).ToString() + sSeparadorCampo);
                                        // The month is the full month name of fechaliquidacion in
                                        // the current culture, since five M letters print the full
                                        // name; the contract number and budget registration
                                        // follow, separated by spaces.
                                        sLinea.Append("Honorarios Mes de "+DateTime.Parse(dr.GetValue(11).ToString()).ToString("MMMMM")+" "+dr.GetValue(6).ToString()+" "+dr.GetValue(5).ToString() + sSeparadorCampo);//Motivo Pago
                                        sLinea.Append("23" + sSeparadorCampo);//Tipo Cuenta por pagar
                                        sLinea.Append(dr.GetValue(6).ToString() + sSeparadorCampo);
                                        // Takes a fresh DateTime.Now instead of hoy, so it can
                                        // show a different day than the payment date when a run
                                        // crosses midnight.
                                        sLinea.Append(DateTime.Now.ToString("dd/MM/yyyy") + sSeparadorCampo);//Fecha Registro
                                        sLinea.Append(dr.GetValue(12).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(13).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(14).ToString() + sSeparadorCampo);
                                        // Same text as the payment reason above.
                                        sLinea.Append("Honorarios Mes de " + DateTime.Parse(dr.GetValue(11).ToString()).ToString("MMMMM") + " " + dr.GetValue(6).ToString() + " " + dr.GetValue(5).ToString() + sSeparadorCampo);//Descripcion de la obligacion
                                        // The two closing fields are empty, so each adds only a
                                        // separator.
                                        sLinea.Append(sSeparadorCampo);//Nombre Fondo afectado Cuenta Maestra CON LSA ,""CON LSC
                                        sLinea.Append(sSeparadorCampo);//Consecutivo de cuenta por pagar Autorizacion de traslado
                                      
                                    }

                                    if (FormatoGeneracion == 2)//Liquidacion Contratistas
                                    {
                                        // The short line holds only the row number and the fixed
                                        // code 23, with no trailing separator.
                                        sLinea.Append(Secuencia.ToString() + sSeparadorCampo);//Secuencial
                                        sLinea.Append("23");
                                    }   

                                    // The optional replacement returns the builder that replaces
                                    // sLinea, then a guide node is built from the reader row, then
                                    // the line is written.
                                    if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    lCuentaGuia = prcHerramientas.EscribirLinea(sLinea, true, false, lCuentaGuia);
                                }
                            }
                        }
                    }
                    
                    // Runs whether or not a layout block executed, then the file is stored for the
                    // request and the request is marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The full exception text, stack trace included, becomes the request's status
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the field's connection if it is still open on the way out, whether or not
                // an exception occurred.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        #endregion

        #region [Inicialización de la petición]
        /// <summary>
        /// Must run before Ejecutar. It stores the request XML and the request code used by every
        /// parameter read and state change, plus the two flags Ejecutar passes on.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the constructor's instance, and the request is marked in
            // process at once.
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns the Valor of the iIndex-th Param (0-based) under the Params child of the first
        /// PeticionReporte element. A TipoDato of exactly F yields a DateTime parsed with the exact
        /// yyyy/MM/dd pattern; anything else yields the raw string. Cod must parse as a decimal,
        /// and an index past the last Param gives a null node, so either case makes the call throw.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal inIndex;
            object oValor;
            string type;

            //carga el parametro del resultado
            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);

            XmlNode xmlRoot = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParams = xmlRoot.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            inIndex = decimal.Parse(xmlParams.SelectSingleNode("Cod").InnerText);
            type = xmlParams.SelectSingleNode("TipoDato").InnerText.ToString();

            if (type == "F")//si es fecha convierte el elemento en fecha
                oValor = DateTime.ParseExact(xmlParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xmlParams.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;

        }
        #endregion
    }
}
