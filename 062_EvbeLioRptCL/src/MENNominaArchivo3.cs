/*
 * Writes a semicolon-separated flat file for one report request: a header line from the request
 * table, then one line per employee document and prima code whose income concept in the 'MNED06P%'
 * alias group was paid in the requested month and backed by an occasional or periodic novelty of
 * the same value. Inicializar stores the request XML, request code and flags, and Ejecutar depends
 * on them; ResultadoParametro supplies year, month and scheme group from that XML. A single
 * HerramientasReportes instance is started, receives header and detail lines, is given the detail
 * count, and is finished and stored only when at least one detail row was read. The request ends
 * as Terminado, or as Error carrying the exception text.
 */
using System;
using System.Text;


using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

using System.Data;


using System.Xml;

using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Descripción breve de MENNomina.
    /// </summary>
    public class MENNominaArchivo3 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Helper that holds the file being built; Ejecutar calls it in the order start, write
        /// lines, set count, finish and store.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// A field rather than a local so the finally block can check and close it after an
        /// exception.
        /// </summary>
        private IDbConnection cnBD;
        private ReporteBD bdReporte;
        private PeticionBD bdPeticion;

        //Parametros de la Peticion
        private long CodPeticion;
        /// <summary>
        /// Copied in by Inicializar; bCterEspeciales makes each line pass through
        /// ReemplazarCaracteresEspeciales, bArchivoBase is given to the helper when the file is
        /// started and when it is stored.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;

        private UtilHG Funcion;

        /// <summary>
        /// Empty until Inicializar runs; parsing it empty makes LoadXml throw, which ends the
        /// request in Error.
        /// </summary>
        private string sParamXML = "";

        public MENNominaArchivo3(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            Funcion = new UtilHG();
            bdPeticion = new PeticionBD(Motor);
        }

        /// <summary>
        /// Has the single-object shape of ParameterizedThreadStart and WaitCallback; the argument
        /// is not used.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            //Eztablecemos los datos iniciales.
            decimal NumReg = 0;

            string sIdentificadorNodoRaiz = "MENNominaArchivo3";
            string sCabeceraInformacionDetallada = "MENNominaArchivo3";
            string sSepara = ";";
            // Handed to each EscribirLinea call and overwritten by what it returns, linking each
            // write to the one before.
            long lTransaccion = 0;

            StringBuilder sb = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Has to precede the first EscribirLinea, since the lines go into the file
                    // this starts.
                    prcHerramientas.inicializarGeneracionArchivo(sIdentificadorNodoRaiz, sCabeceraInformacionDetallada, bArchivoBase);

                    #region Llenado del encabezado del archivo.

                    using (IDbCommand cm = Motor.CrearCommand())
                    {
                        sb.Clear();
                        // One row at most because of rownum = 1: the name of company 1, the
                        // request code and the request date as DDMMYYYY; a request code with no
                        // row writes no header.
                        cm.CommandText = "select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, \r\n" +
                                         "                        pet.codpeticion, \r\n" +
                                         "                        to_char(pet.fecha,'DDMMYYYY') \r\n" +
                                         "                        from peticion_th pet\r\n" +
                                         "                        where pet.codpeticion = " + CodPeticion.ToString() +
                                         "and rownum = 1 group by pet.codpeticion, pet.fecha";
                        cm.Connection = cnBD;
                        using (IDataReader idr = cm.ExecuteReader())
                        {
                            while (idr.Read())
                            {
                                sb.Remove(0, sb.Length);
                                sb.Append(idr.GetValue(0) + sSepara);
                                sb.Append(idr.GetValue(1) + sSepara);
                                sb.Append(idr.GetValue(2) + sSepara);
                                // The header ends with the LPad result for "|" at width 6 with
                                // fill '|'.
                                sb.Append(Funcion.LPad("|", 6, '|')); //Tipooperador y Filler.

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(idr);
                                // Third argument true marks the header; the detail loop passes
                                // false.
                                lTransaccion = prcHerramientas.EscribirLinea(sb, true, true, lTransaccion);
                            }
                        }
                    }

                    #endregion

                    #region Generacion del resto del archivo.

                    using (IDbCommand cm = Motor.CrearCommand())
                    {
                        sb.Clear();
                        // Joins liquidation lines to their base, employee, schemes in the Esquemas
                        // group and aliases in 'MNED06P%', keeping only concept type 'I' and
                        // payroll codes starting with year plus two-digit month, e.g. month '3'
                        // gives the prefix year||'03'. A line counts only if an occasional novelty
                        // other than class 'RI' was liquidated within that month, from day 1 to
                        // last_day, or a periodic novelty overlaps the month (FechaIni not after
                        // its last day, FechaFin not before its first day or null), each with the
                        // alias Valor. GROUP BY leaves one row per place, document type, document
                        // number and prima code.
                        cm.CommandText = " Select " + Motor.CrearParam(cm, "Anio") + " as anio, lpad(" + Motor.CrearParam(cm, "Mes") + ",2,'0') as mes, lpad(c.CodDepartamento,2,'0') as coddepartamento,  decode(em.OrdenTerritorial,'D','000',substr(c.CodCiudad,-3)) as codciudad,  AliasNumero_FRTH('R16606TIPODOC',e.CodTipoDocumento) as codtipodocumento, e.NumDocumento as numdocumento, lpad(ca.Alias,4,'0') as codprima From LiquidacionBase_TCL lb, Liquidacion_TCL l, Empleado_TPP e, VinculacionDet_TPP vd, Empresa_TPP em, Ciudad_TH c, ConceptoAlias_TCL ca Where   lb.NumVinculacion = l.NumVinculacion And lb.CodNomina = l.CodNomina And vd.NumVinculacion = lb.NumVinculacion And vd.VinculacionDet = lb.VinculacionDet And e.CodEmpleado = vd.CodEmpleado And c.CodCiudad = em.CodCiudad And Exists(  Select * From EsquemaGrupoDet_TCL d  Where d.CodEsquema = vd.CodEsquema  And d.CodEsquemaGrupo = " + Motor.CrearParam(cm, "Esquemas") + ") And l.CodConcepto = ca.CodConcepto And ca.AliasGrupo Like 'MNED06P%' And l.TipoConcepto = 'I' And l.CodNomina like " + Motor.NombreParam("Anio") + "||lpad(" + Motor.NombreParam("Mes") + ",2,'0')||'%' And (Exists (  Select * From NovOcasional_TCL n  Where n.NumVinculacion = l.NumVinculacion  And n.CodConcepto = l.CodConcepto  And n.ClaseConcepto <> 'RI'  And n.Valor = ca.Valor  And n.FechaLiquidacion between to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy') And last_day(to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy')) ) Or Exists (  Select * From NovPeriodica_TCL n  Where n.NumVinculacion = l.NumVinculacion  And n.CodConcepto = l.CodConcepto  And n.Valor = ca.Valor  And n.FechaIni <= last_day(to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy'))  And (n.FechaFin >= to_date('01/'||" + Motor.NombreParam("Mes") + "||'/'||" + Motor.NombreParam("Anio") + ",'dd/mm/yyyy') Or n.FechaFin is NULL) )) Group by c.CodDepartamento, decode(em.OrdenTerritorial,'D','000',substr(c.CodCiudad,-3)), AliasNumero_FRTH('R16606TIPODOC',e.CodTipoDocumento), e.NumDocumento, lpad(ca.Alias,4,'0')";

                        #region Inicializamos la configuración y las variables necesarias.

                        // Parameter 0 is the year, 1 the month and 2 the scheme group; a missing
                        // third Param makes ResultadoParametro throw.
                        Motor.ValorParam(cm, "Anio", ResultadoParametro(0));
                        Motor.ValorParam(cm, "Mes", ResultadoParametro(1));
                        Motor.ValorParam(cm, "Esquemas", ResultadoParametro(2));

                        // Configuration 5009, default "0"; written as the third field of every
                        // detail line.
                        string Municipio = Motor.LeerConfiguracion(5009, "0");

                        cm.Connection = cnBD;

                        #endregion

                        using (IDataReader idr = cm.ExecuteReader())
                        {
                            while (idr.Read())
                            {
                                NumReg++;

                                sb.Clear();
                                // Line layout:
                                // anio;mes;municipio;coddepartamento;codciudad;codtipodocumento;numdocumento;codprima,
                                // eight fields with no separator after the last.
                                sb.Append(idr.GetValue(0) + sSepara);
                                sb.Append(idr.GetValue(1) + sSepara);
                                // Longer values keep only five characters: "1234567" becomes
                                // "12345"; "0" is left as is.
                                sb.Append((Municipio.Length > 5 ? Municipio.Substring(0, 5) : Municipio) + sSepara);
                                sb.Append(idr.GetValue(2) + sSepara);
                                sb.Append(idr.GetValue(3) + sSepara);
                                sb.Append(idr.GetValue(4) + sSepara);
                                sb.Append(idr.GetValue(5) + sSepara);
                                sb.Append(idr.GetValue(6));

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(idr);
                                // False marks a detail line, as opposed to the header.
                                lTransaccion = prcHerramientas.EscribirLinea(sb, true, false, lTransaccion);
                            }
                        }
                    }

                    #endregion

                    // Runs after the loop so the count is final: SobreEscribir gets position 1 and
                    // NumReg through LPad with width 6 and fill '0', e.g. 7 rows hands "7" to
                    // LPad.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(NumReg.ToString(), 6, '0'));

                    // No detail rows means no finished or stored file, but the request is still
                    // marked Terminado.
                    if (NumReg > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Query, XML or write failures all land here; the full exception text becomes the
                // Error message for the request.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only if still open, which covers an exception thrown before the using
                // block disposed the connection.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Inicializa el proceso de generación del archivo.
        /// </summary>
        /// <param name="ParamXML"></param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar, which reads the stored XML and request code.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Sets the request to Proceso with "Iniciando..." before Ejecutar is called.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Retorna el resultado de un parámetro en específico de la petición.
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal lCodigo;
            object oRetorno;
            string sTipoDato;

            // Loads the XML on every call; a null XmlResolver keeps external resources from being
            // fetched.
            XmlDocument xmlParamXML = new XmlDocument();
            xmlParamXML.XmlResolver = null;
            xmlParamXML.LoadXml(sParamXML);
            // First PeticionReporte element, then the iIndex-th Param under Params in document
            // order; an index past the end yields null and a NullReferenceException on the next
            // line.
            XmlNode xmlParams = xmlParamXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlParams.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be a valid decimal or decimal.Parse throws, though only Valor is returned.
            lCodigo = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type 'F' needs Valor in exactly yyyy/MM/dd and yields a DateTime; other types yield
            // the raw Valor text.
            if (sTipoDato == "F")
                oRetorno = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oRetorno = xmlParam.SelectSingleNode("Valor").InnerText.ToString();

            return oRetorno;
        }
    }
}
