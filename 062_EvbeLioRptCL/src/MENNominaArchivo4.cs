/*
 * Writes a semicolon-separated flat file with no header and no count: one line per place,
 * location, area, position type and contribution alias, holding the sum of the liquidated values
 * of concepts in non-group collections under 'MNED06AP%' for the requested month and scheme group.
 * Inicializar stores the request XML, request code and flags that Ejecutar needs;
 * ResultadoParametro reads year, month and scheme group from that XML. The HerramientasReportes
 * instance is started, receives the lines, then is finished and stored even when the query returns
 * nothing. The request ends as Terminado, or as Error with the exception text.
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
    public class MENNominaArchivo4 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Helper that holds the file; Ejecutar starts it, writes lines, then finishes and stores
        /// it, in that order.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block can close it if an exception leaves it open.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;

        //Parametros de la Peticion
        private long CodPeticion;
        /// <summary>
        /// Set by Inicializar; bCterEspeciales routes each line through
        /// ReemplazarCaracteresEspeciales, bArchivoBase goes to the helper at start and when the
        /// file is stored.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Empty until Inicializar; loading it empty makes ResultadoParametro throw and the request
        /// ends in Error.
        /// </summary>
        private string sParamXML = "";

        public MENNominaArchivo4(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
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

            string sIdentificadorNodoRaiz = "MENNominaArchivo4";
            string sCabeceraInformacionDetallada = "MENNominaArchivo4";
            string sSepara = ";";
            // Passed into each EscribirLinea call and replaced by its return value.
            long lTransaccion = 0;

            StringBuilder sb = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must come before the first EscribirLinea, since lines go into the file this
                    // starts.
                    prcHerramientas.inicializarGeneracionArchivo(sIdentificadorNodoRaiz, sCabeceraInformacionDetallada, bArchivoBase);

                    //Dejamos generado el Archivo...
                    using (IDbCommand cm = Motor.CrearCommand())
                    {

                        #region Generacion del resto del archivo.

                        sb.Clear();
                        // Sums Liq.Valor per group, excluding concept class 'RI' and keeping
                        // payroll codes that start with year plus two-digit month, e.g. month '3'
                        // gives the prefix year||'03'. Area 3 is reported as 2 and others
                        // unchanged, so areas 2 and 3 fall into one summed row. codciudad is '000'
                        // when OrdenTerritorial is 'D', otherwise the last three characters of
                        // CodCiudad, e.g. '05001' gives '001'. Only employees whose scheme is in
                        // the Esquemas group are counted.
                        cm.CommandText = " Select " + Motor.CrearParam(cm,"Anio") + " as anio, lpad(" + Motor.CrearParam(cm,"Mes") + ",2,'0') as mes, lpad(Ciu.CodDepartamento,2,'0') as coddepartamento, decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)) as codciudad, Ubicacion_FRPP(VDe.CodSituacionLaboral,CCo.CodCentroCosto,CCo.CodPadre,2) as ubicacion, decode(VDe.CodArea,3,2,VDe.CodArea) as codarea, Car.CodCargoTipo as cargotipo, Cl.ColeccionAlias as codigoaporte, sum(Liq.Valor) as valor From Liquidacion_TCL Liq, LiquidacionBase_TCL lb, Empresa_TPP E, VinculacionDet_TPP VDe, CentroCosto_TPP CCo, CargoEmpresa_TPP CEm, Cargo_TPP Car, Coleccion_TH Cl, ColeccionConcepto_TCL ClC, Ciudad_TH Ciu " +
                                        "Where   lb.NumVinculacion = liq.NumVinculacion And lb.CodNomina = liq.CodNomina " +
                                        "And VDe.NumVinculacion = lb.NumVinculacion " +
                                        "And VDe.VinculacionDet = lb.VinculacionDet " +
                                        "And CEm.CodCargoEmpresa = VDe.CodCargoEmpresa " +
                                        "And CCo.CodCentroCosto = VDe.CodCentroCosto " +
                                        "And Car.CodCargo = CEm.CodCargo " +
                                        "And Ciu.CodCiudad = E.CodCiudad " +
                                        "And Exists(  Select * From EsquemaGrupoDet_TCL d  Where d.CodEsquema = VDe.CodEsquema  And d.CodEsquemaGrupo = " + Motor.CrearParam(cm,"Esquemas") + ") " +
                                        "and Cl.CodColeccion = ClC.CodColeccion and\tClC.CodConcepto = Liq.CodConcepto and Liq.ClaseConcepto <> 'RI' " +
                                        "and Cl.CodColeccion like 'MNED06AP%' and Cl.EsGrupo = 'N' " +
                                        "and Liq.CodNomina like " + Motor.NombreParam("Anio") + "||lpad(" + Motor.NombreParam("Mes") + ",2,'0')||'%' " +
                                        "Group by Ciu.CodDepartamento,  decode(E.OrdenTerritorial,'D','000',substr(Ciu.CodCiudad,-3)), Ubicacion_FRPP(VDe.CodSituacionLaboral,CCo.CodCentroCosto,CCo.CodPadre,2), decode(VDe.CodArea,3,2,VDe.CodArea), Car.CodCargoTipo,  Cl.ColeccionAlias";

                        #region Inicializamos la configuración y las variables necesarias.

                        // Parameters 0, 1 and 2 of the request XML are year, month and scheme
                        // group; a missing one makes ResultadoParametro throw.
                        Motor.ValorParam(cm, "Anio", ResultadoParametro(0));
                        Motor.ValorParam(cm, "Mes", ResultadoParametro(1));
                        Motor.ValorParam(cm, "Esquemas", ResultadoParametro(2));

                        cm.Connection = cnBD;

                        #endregion

                        using (IDataReader idr = cm.ExecuteReader())
                        {
                            while (idr.Read())
                            {

                                sb.Clear();
                                // Line layout:
                                // anio;mes;coddepartamento;codciudad;ubicacion;codarea;cargotipo;codigoaporte;valor,
                                // nine fields with no separator after the last.
                                sb.Append(idr.GetValue(0) + sSepara);
                                sb.Append(idr.GetValue(1) + sSepara);
                                sb.Append(idr.GetValue(2) + sSepara);
                                sb.Append(idr.GetValue(3) + sSepara);
                                sb.Append(idr.GetValue(4) + sSepara);
                                sb.Append(idr.GetValue(5) + sSepara);
                                sb.Append(idr.GetValue(6) + sSepara);
                                sb.Append(idr.GetValue(7) + sSepara);
                                sb.Append(idr.GetValue(8));

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(idr);
                                // False marks a detail line; this file has no header line.
                                lTransaccion = prcHerramientas.EscribirLinea(sb, true, false, lTransaccion);
                            }
                        }

                        #endregion
                    }

                    // Runs even when the query returned no rows, so an empty file is finished and
                    // stored.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Failures in the query, XML parsing or writing end here; the Error state keeps
                // the full exception text.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only if still open, which covers an exception before the using block
                // disposed the connection.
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

            // Puts the request in Proceso with "Iniciando..." before Ejecutar starts.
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

            // Parses the XML on every call; a null XmlResolver stops external resources from being
            // fetched.
            XmlDocument xmlParamXML = new XmlDocument();
            xmlParamXML.XmlResolver = null;
            xmlParamXML.LoadXml(sParamXML);
            // First PeticionReporte element, then the iIndex-th Param under Params; an index past
            // the end yields null and a NullReferenceException.
            XmlNode xmlParams = xmlParamXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlParams.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            lCodigo = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type 'F' needs Valor in exactly yyyy/MM/dd and yields a DateTime; any other type
            // yields the Valor text.
            if (sTipoDato == "F")
                oRetorno = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oRetorno = xmlParam.SelectSingleNode("Valor").InnerText.ToString();

            return oRetorno;
        }
    }
}
