/*
 * Builds a semicolon-separated payroll flat file for one year and month and stores it against a
 * report request. Inicializar must run first, because it stores the request code, the parameter
 * XML and the two flags, and marks the request as in process. Ejecutar reads year, month and
 * scheme group from that XML through ResultadoParametro. It then runs one query over employees,
 * their latest assignment detail and their summed liquidation values, and writes one line per row
 * through HerramientasReportes. The request ends as Terminado once the file is stored, or as Error
 * with the exception text if any step throws.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Office2010.Excel;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;


namespace EvbeLio.Rpt.CL
{
    public class MENNominaArchivo1V2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Starts the file, writes each line and guide node, and stores the finished file; it
        /// shares the Motor of the other helpers.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Opened inside Ejecutar's using block and checked again in its finally block.
        /// </summary>
        IDbConnection cnBD = null;
        /// <summary>
        /// Built in the constructor and built again in Inicializar; every status change for the
        /// request goes through it.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion = new UtilHG();
        /// <summary>
        /// Supplies AliasNumero, which translates raw column values by alias name before they go
        /// into a line.
        /// </summary>
        UtilRptBD Util;
        /// <summary>
        /// Set only by Inicializar; ResultadoParametro parses it again on each call, so Ejecutar
        /// parses it three times.
        /// </summary>
        string sParamXML = "";
        long CodPeticion;
        /// <summary>
        /// When true, each finished line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Given both to inicializarGeneracionArchivo and InsertarArchivoPlano, so the start and
        /// the storage of the file follow the same flag.
        /// </summary>
        bool bArchivoBase;

        public MENNominaArchivo1V2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless overload, giving an entry point with an
        /// object parameter.
        /// </summary>
        public void Ejecutar(object o) { Ejecutar(); }

        public void Ejecutar()
        {
            StringBuilder sbLinea;
            string sProceso = "MENNominaArchivo1";
            string sModelo = "MENNominaArchivo1";
            string sCarSepara = ";";
            string sPeriodo;
            string sExistePlanta;
            // Counts rows only for progress messages.
            decimal lNumFila = 0;
            int iAnno;
            int iMes;
            // Every branch of the chain below sets this again for each row, so no value carries
            // over from the previous row.
            string tipoTrab = "4";

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    //Inicializar proceso
                    prcHerramientas.inicializarGeneracionArchivo(sProceso, sModelo, bArchivoBase);

                    //E:Codigo de Consulta
                    iAnno = int.Parse(ResultadoParametro(0).ToString());
                    // Parameter order is fixed: index 0 is the year and 1 is the month, and index
                    // 2 below is the scheme group. A value that is not an integer throws here and
                    // the request ends in Error.
                    iMes = int.Parse(ResultadoParametro(1).ToString());

                    // Month 3 gives the year followed by "03%", a LIKE pattern matching every
                    // CodNomina that starts with that year and month.
                    sPeriodo = iAnno.ToString() + Funcion.LPad(iMes.ToString(), 2, '0') + "%";
                    // Last day of the month, for example 29 for February of a leap year;
                    // assignment details starting after it are ignored.
                    DateTime fechaCorte = new DateTime(iAnno, iMes, DateTime.DaysInMonth(iAnno, iMes));

                    using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                    {
                        // The subquery sums liquidation values per employee and collection alias
                        // for non-group MNED06IN collections, negating class RI, so 100 and RI 30
                        // give 70. The outer query keeps company 1, the employee's detail with the
                        // latest FechaIni up to the cutoff among TipoReg 1 and 2, and only schemes
                        // in the requested group. It prefers the acting (Encargo) position type
                        // and level over the base ones. It yields one row per employee and alias.
                        // The code below reads columns by position, so their order here must not
                        // change.
                        dbCommand.CommandText = "SELECT c.CodDepartamento, c.CodCiudad, ep.OrdenTerritorial, " +
                            "e.CodTipoDocumento, e.NumDocumento, " +
                            "CASE WHEN vc.CodCargoTipoEncargo IS NULL THEN vc.CodCargoTipo ELSE CodCargoTipoEncargo END CodCargoTipo, " +
                            "CASE WHEN vc.CodCargoNivelEncargo IS NULL THEN vc.CodCargoNivel ELSE CodCargoNivelEncargo END CodCargoNivel, " +
                            "0 Ubicacion, vd.CodArea, vd.CodNivelContratacion, vd.Grado, " +
                            "l.ColeccionAlias, l.Valor, vd.CodSituacionLaboral, d2.CodAlterno, " +
                            "dt.Opciones, (SELECT dt2.opciones" +
                            "   FROM dependenciatipo_teo dt2" +
                            "  WHERE dt2.coddependenciatipo =" +
                            "                        (SELECT coddependenciatipo" +
                            "                           FROM dependencia_teo d3" +
                            "                          WHERE coddependencia = d.codpadre)) tipoPadre" +
                        " FROM Ciudad_TH c, Empresa_TPP ep, Empleado_TPP e, " +
                        "VinculacionCargoEmpresa_VIPP vc, VinculacionDet_TPP vd, " +
                        "Dependencia_TEO d, DependenciaTipo_TEO dt, " +
                        "DependenciaGobiernaXTipo_VREO dg " +
                        " LEFT JOIN Dependencia_TEO d2" +
                        "  ON d2.CodDependencia = dg.CodDependenciaGobierna, " +
                        "Vinculacion_TPP v, " +
                        "( " +
                        " SELECT " +
                        " v.CodEmpleado, " +
                        " c.ColeccionAlias, " +
                        " SUM( CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * ( -1 ) ELSE l.Valor END ) Valor " +
                        " FROM " +
                        " Liquidacion_TCL l, " +
                        " Vinculacion_TPP v, " +
                        " Coleccion_TH c, " +
                        " ColeccionConcepto_TCL cc " +
                        " WHERE " +
                        " v.NumVinculacion = l.NumVinculacion " +
                        " AND l.CodConcepto = cc.CodConcepto " +
                        " AND cc.CodColeccion = c.CodColeccion " +
                        " AND c.CodColeccion like 'MNED06IN%' " +
                        " AND c.EsGrupo = 'N' " +
                        " AND l.CodNomina LIKE " + Motor.CrearParam(dbCommand, "Periodo") +
                        "  GROUP BY " +
                        " v.CodEmpleado, " +
                        " c.ColeccionAlias " +
                        ") l " +
                        "WHERE c.CodCiudad = ep.CodCiudad " +
                        "AND e.CodEmpleado = v.CodEmpleado " +
                        "AND vc.NumVinculacion = vd.NumVinculacion " +
                        "AND vc.VinculacionDet = vd.VinculacionDet " +
                        "AND d.CodDependencia = vd.CodDependencia " +
                        "AND d.CodDependenciaTipo = dt.CodDependenciaTipo " +
                        "AND dg.CodDependencia = d.CodDependencia " +
                        "AND v.NumVinculacion = vd.NumVinculacion " +
                        "AND ep.CodEmpresa = 1 " +
                        "AND vd.FechaIni IS NOT NULL " +
                        "AND vd.FechaIni = ( " +
                            " SELECT MAX(vd2.FechaIni) FROM VinculacionDet_TPP vd2, Vinculacion_TPP v2 " +
                            " WHERE " +
                            " v2.NumVinculacion = vd2.NumVinculacion " +
                            " AND v2.CodEmpleado = v.CodEmpleado " +
                            " AND vd2.FechaIni IS NOT NULL " +
                            " AND vd2.TipoReg IN ( 1, 2 ) " +
                            " AND vd2.FechaIni <= " + Motor.CrearParam(dbCommand, "FechaCorte", DbType.DateTime) +
                            " ) " +
                        "AND EXISTS ( " +
                        " SELECT * FROM EsquemaGrupoDet_TCL eg " +
                        " WHERE " +
                        " eg.CodEsquema = vd.CodEsquema " +
                        " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dbCommand, "Esquemas") +
                        " ) " +
                        "AND l.CodEmpleado = e.CodEmpleado";
                        // The names must match those given to CrearParam above; Esquemas is passed
                        // as the string from the XML.
                        Motor.ValorParam(dbCommand, "Periodo", sPeriodo);
                        Motor.ValorParam(dbCommand, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(dbCommand, "FechaCorte", fechaCorte);

                        using (IDataReader dataReader = dbCommand.ExecuteReader())
                        {
                            //M:Consulta
                            while (dataReader.Read())
                            {
                                lNumFila += 1;
                                // Updates progress on rows 1, 500, 1000 and so on, keeping status
                                // writes few on large results.
                                if (lNumFila == 1 || lNumFila % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + lNumFila.ToString());

                                // Checks are made in order and the first match wins: situation
                                // alias R166ENCOMISION "1" gives 3; a governing dependency code
                                // other than "0" gives 1; bit 2 in the dependency type options, a
                                // null parent options, or bit 2 in the parent options gives 2;
                                // otherwise 4. For example, options 4 with parent options 5 fail
                                // both bit tests and give 4.
                                if (Util.AliasNumero("R166ENCOMISION", dataReader.GetDecimal(13).ToString(), "0").Equals("1"))
                                    tipoTrab = "3";
                                else if (!Funcion.Nvl(dataReader, 14, "0").ToString().Equals("0"))
                                    tipoTrab = "1";
                                else if ((int.Parse(dataReader.GetDecimal(15).ToString()) & 2) == 2)
                                    tipoTrab = "2";
                                else if (dataReader.IsDBNull(16))
                                    tipoTrab = "2";
                                else if ((int.Parse(dataReader.GetDecimal(16).ToString()) & 2) == 2)
                                    tipoTrab = "2";
                                else
                                    tipoTrab = "4";

                                // Decode receives the position type with the key "3", the level
                                // looked up through R16606GRADO and the grade looked up through
                                // MENAR1_HGRADO.
                                sExistePlanta = Funcion.Decode(dataReader.GetValue(5).ToString(), "3", Util.AliasNumero("R16606GRADO", dataReader.GetValue(6).ToString(), ""), Util.AliasNumero("MENAR1_HGRADO", dataReader.GetValue(10).ToString(), "")).ToString();

                                // Field order is year, month, department, city or territorial
                                // code, document type, document number, position type, worker
                                // type, area, hiring level, grade value, alias and value. Column 7
                                // of the query is never written.
                                sbLinea = new StringBuilder();
                                sbLinea.Append(iAnno.ToString() + sCarSepara);
                                sbLinea.Append(Funcion.LPad(iMes.ToString(), 2, '0') + sCarSepara);
                                // Department is left-padded to two digits, so 5 becomes "05".
                                sbLinea.Append(Funcion.LPad(dataReader.GetValue(0).ToString(), 2, '0') + sCarSepara);
                                // Decode receives the territorial order with the key "D", the text
                                // "000" and the last three characters of the city code.
                                sbLinea.Append(Funcion.Decode(dataReader.GetValue(2).ToString(), "D", "000", Funcion.Substr(dataReader.GetValue(1).ToString(), -3)) + sCarSepara);

                                sbLinea.Append(Util.AliasNumero("R16606TIPODOC", dataReader.GetValue(3).ToString(), "") + sCarSepara);
                                sbLinea.Append(dataReader.GetValue(4) + sCarSepara);
                                sbLinea.Append(dataReader.GetValue(5) + sCarSepara);

                                //Este no está en la tabla
                                sbLinea.Append(tipoTrab + sCarSepara);

                                // Decode receives the area with the key "3", the result "2" and
                                // the area itself as the remaining argument.
                                sbLinea.Append(Funcion.Decode(dataReader.GetValue(8).ToString(), "3", "2", dataReader.GetValue(8).ToString()) + sCarSepara);

                                sbLinea.Append(Util.AliasNumero("R16606NIVCON", dataReader.GetValue(9).ToString(), "") + sCarSepara);
                                sbLinea.Append(sExistePlanta + sCarSepara);

                                sbLinea.Append(dataReader.GetValue(11) + sCarSepara);
                                // The last field has no trailing separator.
                                sbLinea.Append(dataReader.GetValue(12));

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                // Called with the reader still on the current row, before the line
                                // is written.
                                prcHerramientas.GenerarNodoGuia(dataReader);
                                prcHerramientas.EscribirLinea(sbLinea, true);
                            }
                        }
                    }

                    //Termina archivo
                    prcHerramientas.TerminarGeneracionArchivo();

                    //Inserta el archivo plano
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    //Actualizar peticion a terminada
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Any failure, including a bad parameter, a null column read with GetDecimal or a
                // failed query, stops the whole file and stores the full exception text on the
                // request.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }


        /// <summary>
        /// Must be called before Ejecutar, which reads the request code, the XML and the flags set
        /// here; it also marks the request as starting.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            //Valores de los parámetros de la petición
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }


        /// <summary>
        /// Returns the Param at position iIndex under Params of the first PeticionReporte element.
        /// TipoDato "F" gives a DateTime parsed from the yyyy/MM/dd format and any other type gives
        /// the text. A missing node or an index past the last Param throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal lCodParam;
            object oValorParam;
            string sTipoDato;
            
            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);

            XmlNode xmlNodo = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlNodoParam = xmlNodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            lCodParam = decimal.Parse(xmlNodoParam.SelectSingleNode("Cod").InnerText);

            sTipoDato = xmlNodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // ParseExact with a null provider uses the current culture, and a value in any other
            // format throws.
            if (sTipoDato == "F")
                oValorParam = DateTime.ParseExact(xmlNodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValorParam = xmlNodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValorParam;
        }

    }
}
