/*
 * Builds a comma-delimited text report of payroll liquidation rows whose dependency code starts
 * with a requested prefix, reading its parameters by position from a request XML. Inicializar
 * stores the XML, request code and flags and marks the request as in process. Ejecutar then
 * writes, through HerramientasReportes, a header line from LiqGruposConceptoEnc_FRCL and, unless
 * it contains "ERROR", one line per detail row. Both queries are written with || concatenation and
 * the dual table, Oracle syntax, in the SQL text itself. On success the file is finished, stored
 * and the request marked finished; on an exception the request is marked as error with the
 * exception text.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    using BD = EVROLIN.HG.BD;
    using Proceso = EVROLIN.HG.Proceso;
    using Comun = EVROLIN.HG.Comun;

    public class LiquidacionDependencia : BD.BaseBD, Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Writer for the report file; Ejecutar calls inicializarGeneracionArchivo, EscribirLinea
        /// per line, TerminarGeneracionArchivo and then InsertarArchivoPlano, in that order.
        /// </summary>
        Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// A field so the finally block can close it after an exception thrown inside the using.
        /// </summary>
        IDbConnection cnBD;
        BD.PeticionBD bdPeticion;
        Comun.UtilHG funcion;

        // Variables Operador Reporte
        long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;

        /// <summary>
        /// Request XML from Inicializar, parsed again by every ResultadoParametro call.
        /// </summary>
        string sParamXML = "";

        public LiquidacionDependencia(BD.Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new Proceso.HerramientasReportes(Motor);
            bdPeticion = new BD.PeticionBD(Motor);
            funcion = new Comun.UtilHG();
        }

        #region IArchivosPLanos Miembros

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNomRpt, sCodRpt, sDelimitador;
            StringBuilder sb;
            string sErr;
            sNomRpt = "LiquidacionDependencia";
            sCodRpt = "LiquidacionDependencia";
            sDelimitador = ",";
            sb = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Inicio Generacion del Archivo
                    prcHerramientas.inicializarGeneracionArchivo(sNomRpt, sCodRpt, bArchivoBase);

                    // Encabezado
                    using (IDbCommand cm = Motor.CrearCommand())
                    {
                        sErr = "";
                        // The titles and the function result are joined with || into one column
                        // and selected from dual, so one header row comes back.
                        cm.CommandText =
                            // Titulos de los campos
                            " Select 'NumVinculacion,'||'Vinculacion,'||'CargoEmpresa,'||'Grado,'||'Basico,'||LiqGruposConceptoEnc_FRCL(" + Motor.CrearParam(cm, "Coleccion") +
                            "," + Motor.CrearParam(cm, "Caso") + ") Encabezado From dual";
                        // Positions 4 and 5 of the request parameters, reused for the detail
                        // query.
                        Motor.ValorParam(cm, "Caso", ResultadoParametro(4));
                        Motor.ValorParam(cm, "Coleccion", ResultadoParametro(5)); // 000 Para BDs Oracle
                        cm.Connection = cnBD;
                        using (IDataReader dr = cm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // An "ERROR" header is still written, but it stops the detail
                                // query from running.
                                if (dr["Encabezado"].ToString().IndexOf("ERROR") != -1)
                                {
                                    sErr = "ERROR";
                                }

                                // The builder is reused for every line, hence cleared first.
                                sb.Clear();
                                sb.Append(dr["Encabezado"]);

                                // Reemplaza los encodes
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // Escribe archivo
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }

                    // After an error header, the stored file contains only that header.
                    if (sErr != "ERROR")
                    {
                        // Detalle
                        using (IDbCommand cm = Motor.CrearCommand())
                        {
                            // Joins each liquidation base row to its vinculation detail,
                            // vinculation, employee and position. It keeps rows for the requested
                            // liquidation whose schema is in the requested schema group and whose
                            // dependency starts with the parameter, since ||'%' turns "02" into
                            // the pattern "02%". Name and entry date are joined in SQL into the
                            // Vinculacion column.
                            cm.CommandText =
                                // Columnas a mostrar
                                " Select vi.NumVinculacion, e.Empleado||' - '||vi.FechaIngresoEmpresa Vinculacion, ce.CargoEmpresa, vd.Grado, vd.Basico, LiqGruposConcepto_FRCL(lb.CodNomina,lb.NumVinculacion," +
                                Motor.CrearParam(cm, "Procedencias") + "," + Motor.CrearParam(cm, "Coleccion") + "," + Motor.CrearParam(cm, "Caso") + ") Totales " +

                                // Tablas y Relaciones padres
                                "From LiquidacionBase_TCL lb, VinculacionDet_TPP vd, Vinculacion_TPP vi, Empleado_viPP e, CargoEmpresa_TPP ce " +
                                "Where lb.CodNomina = " + Motor.CrearParam(cm, "Liquidacion") + " And vd.NumVinculacion = lb.NumVinculacion And vd.VinculacionDet = lb.VinculacionDet And vi.NumVinculacion = lb.NumVinculacion " +
                                "And e.CodEmpleado = vi.CodEmpleado And ce.CodCargoEmpresa = vd.CodCargoEmpresa " +
                                "And Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(cm, "Esquemas") + ") " +
                                "And vd.CodDependencia like " + Motor.CrearParam(cm, "Dependencia") + "||'%'";
                            // Request parameters by position: 0 dependency prefix, 1 schema group,
                            // 2 procedencias, 3 liquidation, 4 case, 5 collection.
                            Motor.ValorParam(cm, "Dependencia", ResultadoParametro(0));
                            Motor.ValorParam(cm, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cm, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(3));
                            Motor.ValorParam(cm, "Caso", ResultadoParametro(4));
                            Motor.ValorParam(cm, "Coleccion", ResultadoParametro(5)); // 000 Para BDs Oracle
                            cm.Connection = cnBD;
                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                // No progress is posted per row here; the request's only status
                                // changes are the one from Inicializar and the final one.
                                while (dr.Read())
                                {
                                    sb.Clear();
                                    sb.Append(dr["NumVinculacion"]?.ToString() + sDelimitador);
                                    sb.Append(dr["Vinculacion"]?.ToString() + sDelimitador);
                                    sb.Append(dr["CargoEmpresa"]?.ToString() + sDelimitador);
                                    sb.Append(dr["Grado"]?.ToString() + sDelimitador);
                                    // Basico is written as the reader's text form, with its
                                    // decimals as they come.
                                    sb.Append(dr["Basico"]?.ToString() + sDelimitador);
                                    // Totales closes the line with no delimiter after it.
                                    sb.Append(dr["Totales"]);

                                    // Reemplaza los encodes
                                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    // Escribe archivo
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sb, true, false, 0);
                                }
                            }
                        }
                    }

                    // Reached only without an exception, whether or not detail rows were written.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Terminado, "Archivo Terminado");
                } // usings 
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);

                // Excepciones
                bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Cierra la conexión
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Call before Ejecutar. It sets the XML, request code and flags read later, and posts
        /// "Iniciando..." through a new PeticionBD.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Actualizando el cambio de estado en la peticion
            bdPeticion = new BD.PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the zero-based iIndex-th Param under the first PeticionReporte's
        /// Params: a DateTime parsed exactly as yyyy/MM/dd when TipoDato is "F", otherwise the
        /// text. Too large an index leaves EleNodo null, and the following line throws.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal sCod;
            object ValorRes;
            string sTipoDato;

            XmlDocument DocXML = new XmlDocument();
            DocXML.LoadXml(sParamXML);

            XmlNode Ele = DocXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode EleNodo = Ele.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            sCod = decimal.Parse(EleNodo.SelectSingleNode("Cod").InnerText);
            sTipoDato = EleNodo.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                ValorRes = DateTime.ParseExact(EleNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorRes = EleNodo.SelectSingleNode("Valor").InnerText.ToString();

            return ValorRes;
        }

        #endregion

    }
}
