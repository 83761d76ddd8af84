/*
 * Builds a semicolon-separated flat file for one report request: one header line read from the
 * request table, then one detail line per concept alias in the 'MNED06P%' group, each joined with
 * its administrative act. Inicializar has to run first, because it stores the request XML, request
 * code and flags that Ejecutar reads; ResultadoParametro takes year and month from that XML to
 * bind the detail query. All lines go through one HerramientasReportes instance, which is started,
 * fed the header and the details, given the detail count, then finished and stored only when there
 * is at least one detail row. The request state moves to Proceso in Inicializar, then to
 * Terminado, or to Error with the exception text.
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
    public class MENNominaArchivo2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Helper that holds the file being built; its start, write, count and finish calls in
        /// Ejecutar must keep that order.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can still reach the connection after
        /// the using block ends or an exception is thrown.
        /// </summary>
        private IDbConnection cnBD;
        private ReporteBD bdReporte;
        private PeticionBD bdPeticion;

        //Parametros de la Peticion
        private long CodPeticion;
        /// <summary>
        /// Set by Inicializar: bCterEspeciales sends every line through
        /// ReemplazarCaracteresEspeciales before it is written, bArchivoBase goes to the helper
        /// when the file is started and when it is stored.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;

        private UtilHG Funcion;

        /// <summary>
        /// Starts empty, so running Ejecutar before Inicializar makes LoadXml in ResultadoParametro
        /// throw, and the request ends in the Error state.
        /// </summary>
        private string sParamXML = "";

        public MENNominaArchivo2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            Funcion = new UtilHG();
            bdPeticion = new PeticionBD(Motor);
        }

        /// <summary>
        /// Has the single-object shape of ParameterizedThreadStart and WaitCallback; the argument
        /// is ignored.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            //Eztablecemos los datos iniciales.
            decimal NumReg = 0;

            string sIdentificadorNodoRaiz = "MENNominaArchivo2";
            string sCabeceraInformacionDetallada = "MENNominaArchivo2";
            string sSepara = ";";
            // Passed into each EscribirLinea call and replaced by its return value, so each write
            // receives the value left by the previous one.
            long lTransaccion = 0;

            StringBuilder sb = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must come before any EscribirLinea call, since every line is written into
                    // the file this starts.
                    prcHerramientas.inicializarGeneracionArchivo(sIdentificadorNodoRaiz, sCabeceraInformacionDetallada, bArchivoBase);

                    #region Llenado del encabezado del archivo.

                    using (IDbCommand cm = Motor.CrearCommand())
                    {
                        sb.Clear();
                        // Reads the name of company 1, the request code and the request date as
                        // DDMMYYYY; rownum = 1 gives at most one row, so the header is written
                        // once, or not at all when the request code has no row.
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
                                // After the three values, the header ends with what LPad builds
                                // from "|" at width 6 with fill '|'.
                                sb.Append(Funcion.LPad("|", 6, '|')); //Tipooperador y Filler.

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(idr);
                                // The third argument true marks this as the header line; detail
                                // lines pass false.
                                lTransaccion = prcHerramientas.EscribirLinea(sb, true, true, lTransaccion);
                            }
                        }
                    }

                    #endregion

                    #region Generacion del resto del archivo.

                    using (IDbCommand cm = Motor.CrearCommand())
                    {
                        sb.Clear();
                        // The two SELECTs differ only in cargotipo, '1' and '3', so each alias is
                        // listed once for each; UNION drops rows that repeat exactly. vrfijo holds
                        // Valor when the trimmed Tipo is '1', otherwise '0'; vrporcentaje holds it
                        // when Tipo is '2', so Tipo '2' with Valor 15 gives '0' and '15'.
                        // codciudad is '000' when OrdenTerritorial is 'D', otherwise the last
                        // three characters of CodCiudad, e.g. '05001' gives '001'. The second
                        // branch uses NombreParam, so it names the same Anio and Mes bound below.
                        cm.CommandText = " Select " + Motor.CrearParam(cm,"Anio") + " as anio, lpad(" + Motor.CrearParam(cm,"Mes") + ",2,'0') as mes, lpad(Ciu.CodDepartamento,2,'0') as coddepartamento, decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)) as codciudad, '1' as cargotipo, Aa.ActoAdministrativo, to_Char(Ca.FechaActoAdministrativo,'dd/mm/yyyy') as FechaActoAdministrativo, lpad(Ca.Alias,4,'0') as codprima, trim(Ca.Tipo) as tipo, decode(trim(Ca.Tipo),'1',to_Char(Ca.Valor),'0') vrfijo, decode(trim(Ca.Tipo),'2',to_Char(Ca.Valor),'0') vrporcentaje From Empresa_TPP E, Ciudad_TH Ciu, ConceptoAlias_TCL Ca, ActoAdministrativo_TH Aa " +
                                        "Where   Ciu.CodCiudad = E.CodCiudad " +
                                        "And Aa.CodActoAdministrativo = Ca.CodActoAdministrativo " +
                                        "And Ca.AliasGrupo Like 'MNED06P%' " +
                                        "Union " +
                                        "Select " + Motor.NombreParam("Anio") + " as anio, lpad(" + Motor.NombreParam("Mes") + ",2,'0') as mes, lpad(Ciu.CodDepartamento,2,'0') as coddepartamento, decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)) as codciudad, '3' as cargotipo, Aa.ActoAdministrativo, to_Char(Ca.FechaActoAdministrativo,'dd/mm/yyyy') as FechaActoAdministrativo, lpad(Ca.Alias,4,'0') as codprima, trim(Ca.Tipo) as tipo, decode(trim(Ca.Tipo),'1',to_Char(Ca.Valor),'0') vrfijo, decode(trim(Ca.Tipo),'2',to_Char(Ca.Valor),'0') vrporcentaje From Empresa_TPP E, Ciudad_TH Ciu, ConceptoAlias_TCL Ca, ActoAdministrativo_TH Aa " +
                                        "Where   Ciu.CodCiudad = E.CodCiudad " +
                                        "And Aa.CodActoAdministrativo = Ca.CodActoAdministrativo " +
                                        "And Ca.AliasGrupo Like 'MNED06P%'";

                        #region Inicializamos la configuración y las variables necesarias.

                        // Parameter 0 is the year and 1 the month; the query pads the month, so
                        // '3' is written as '03'.
                        Motor.ValorParam(cm, "Anio", ResultadoParametro(0));
                        Motor.ValorParam(cm, "Mes", ResultadoParametro(1));

                        // Configuration 5009, default "0"; added to every detail line as the third
                        // field.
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
                                // anio;mes;municipio;coddepartamento;codciudad;cargotipo;acto;fecha;codprima;tipo;vrfijo;vrporcentaje,
                                // twelve fields with no separator after the last.
                                sb.Append(idr.GetValue(0) + sSepara);
                                sb.Append(idr.GetValue(1) + sSepara);
                                // Cut to five characters: "1234567" is written as "12345", while
                                // "0" stays "0".
                                sb.Append((Municipio.Length > 5 ? Municipio.Substring(0, 5) : Municipio) + sSepara);
                                sb.Append(idr.GetValue(2) + sSepara);
                                sb.Append(idr.GetValue(3) + sSepara);
                                sb.Append(idr.GetValue(4) + sSepara);
                                sb.Append(idr.GetValue(5) + sSepara);
                                sb.Append(idr.GetValue(6) + sSepara);
                                sb.Append(idr.GetValue(7) + sSepara);
                                sb.Append(idr.GetValue(8) + sSepara);
                                sb.Append(idr.GetValue(9) + sSepara);
                                sb.Append(idr.GetValue(10));

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(idr);
                                lTransaccion = prcHerramientas.EscribirLinea(sb, true, false, lTransaccion);
                            }
                        }
                    }

                    #endregion

                    // Runs after the loop, once the count is final: SobreEscribir gets position 1
                    // and NumReg passed through LPad with width 6 and fill '0', e.g. 42 rows hands
                    // "42" to LPad.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(NumReg.ToString(), 6, '0'));

                    // With no detail rows the file is neither finished nor stored, yet the request
                    // is still marked Terminado below.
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
                // Failures in the queries, in XML parsing or in writing all end here; the request
                // keeps the full exception text as its Error message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open; the using block has usually
                // disposed it already.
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
            // Must run before Ejecutar: it stores the XML and request code that Ejecutar and
            // ResultadoParametro read.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Marks the request as Proceso with "Iniciando..." before any file work starts.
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

            // Parses the XML again on every call; with XmlResolver null, no external resource is
            // fetched while loading.
            XmlDocument xmlParamXML = new XmlDocument();
            xmlParamXML.XmlResolver = null;
            xmlParamXML.LoadXml(sParamXML);
            // Takes the first PeticionReporte element and the iIndex-th Param under its Params
            // node, in document order; an index past the last Param yields null and the next call
            // throws NullReferenceException.
            XmlNode xmlParams = xmlParamXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlParams.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal or decimal.Parse throws, even though the value returned
            // comes from Valor.
            lCodigo = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type 'F' requires Valor in exactly yyyy/MM/dd and returns a DateTime; any other type
            // returns the Valor text as a string.
            if (sTipoDato == "F")
                oRetorno = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oRetorno = xmlParam.SelectSingleNode("Valor").InnerText.ToString();

            return oRetorno;
        }
    }
}
