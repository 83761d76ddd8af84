/*
 * Builds a comma-separated plain text file of pensioners for one scheme group and registers it
 * against a report request. Ejecutar reads its positional parameters from the request XML, counts
 * the expected records, writes a header line that includes the generated file name, writes one
 * detail line per distinct document, then overwrites a counter and hands the file to
 * HerramientasReportes for storage. Progress and the final state go to the request through
 * PeticionBD. Inicializar has to run before Ejecutar, because the request code, the flags and the
 * parameter XML that Ejecutar and ResultadoParametro read are set only there.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using EVROLIN.HG.BD; 
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Generación de archivos planos para las pensiones
    /// </summary>
    public class PensionadosV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writes every line of the output file; Ejecutar calls inicializarGeneracionArchivo first,
        /// then EscribirLinea and SobreEscribir, then TerminarGeneracionArchivo and
        /// InsertarArchivoPlano in that order.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar and checked again in its finally block.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Reports progress and the final state of the request; Inicializar replaces the instance
        /// built by the constructor.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        private IDbCommand dcCantidadRegistros;

        /// <summary>
        /// Request code, special-character flag, base-file flag and parameter XML, all copied in by
        /// Inicializar and read by Ejecutar and ResultadoParametro.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private string sParamXML = "";
        public PensionadosV2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            
            Ejecutar();
        }

        public void Ejecutar()
        {
            #region Configuraciones
            string sNombreProceso = "Pensionados Supervivencia";
            string sSubFolder = "Pensionados";            
            string sCtoPensionado = "";
            string Separador = ",";

            #endregion
            #region Inicializacion
            IDbCommand dcEstructura;
            IDataReader ddrEstructura;
            StringBuilder sb;
            decimal decCantidad = 0;
            long lCantidad = 0;
            #endregion
            // Any exception below is logged and stored on the request as the Error state with its
            // full text, so the method never throws to its caller.
            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before any EscribirLinea or SobreEscribir call in this method.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreProceso, sSubFolder, bArchivoBase);
                    #region Consulta Parametros
                    // Parameters are read by position: 0 and 1 are the period dates, 2 the
                    // generation date, 3 the code that goes into the header and the file name, 4
                    // the scheme group used by both queries.
                    DateTime dttFecInicial = DateTime.Parse(ResultadoParametro(0).ToString());
                    DateTime dttFecFinal = DateTime.Parse(ResultadoParametro(1).ToString());
                    DateTime dFechaGeneracion = DateTime.Parse(ResultadoParametro(2).ToString());
                    sCtoPensionado = ResultadoParametro(3).ToString();
                    #endregion
                    // Stays "0" when the count query returns no row.
                    string iEsperado = "0";
                    #region Consulta Registro Control
                    using (IDbCommand dcCantidad = Motor.CrearCommand(cnBD))
                    {
                        // Counts distinct document numbers of pensioners whose detail rows have
                        // tiporeg 2 and whose scheme belongs to the requested scheme group.
                        dcCantidad.CommandText = @"
                                SELECT COUNT(1) 
                                FROM (SELECT DISTINCT e.numdocumento 
                                      FROM pensionado_tpp p,empleado_tpp e,vinculacion_tpp v,
                                           vinculaciondet_tpp vd,tipodocumento_tpp t 
                                      WHERE p.codempleado = e.codempleado AND 
                                            v.codempleado = p.codempleado AND 
                                            v.numvinculacion = p.numvinculacion AND 
                                            vd.codempleado = v.codempleado AND 
                                            t.codtipodocumento = e.codtipodocumento AND 
                                            vd.tiporeg = 2 AND 
                                            EXISTS ( Select 'X' 
                                                     From EsquemaGrupoDet_TCL DGE 
                                                     where DGE.CodEsquema = vd.CodEsquema and 
                                                     DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcCantidad, "CodEsquemaGrupo") + ")) PENSIONADOS";
                        Motor.ValorParam(dcCantidad, "CodEsquemaGrupo", ResultadoParametro(4));
                        using (IDataReader DrCantidad = dcCantidad.ExecuteReader())
                        {
                            // COUNT yields a single row, so the loop only keeps that one value.
                            while (DrCantidad.Read())
                            {
                                iEsperado = DrCantidad.GetValue(0).ToString();
                            }
                        }
                    }
                    #endregion
                    #region Encabezado
                    sb = new StringBuilder();
                    // Header line: record type 1, the code cut to 6 characters, both period dates
                    // as yyyy-MM-dd, the expected count cut to 8 characters, then the file name
                    // with .TXT.
                    sb.Append("1" + Separador);
                    // A code of "1234567" becomes "123456"; a code of six characters or fewer is
                    // written unchanged.
                    sb.Append((sCtoPensionado.Length> 6 ? sCtoPensionado.Substring(0, 6): sCtoPensionado) + Separador);
                    sb.Append(dttFecInicial.ToString("yyyy-MM-dd") + Separador);
                    sb.Append(dttFecFinal.ToString("yyyy-MM-dd") + Separador);
                    sb.Append((iEsperado.Length > 8 ? iEsperado.Substring(0, 8): iEsperado) + Separador);
                    // File name is RUA250SMCS, the four-digit year, month and day each passed to
                    // LPad with width 2 and '0', then NI, the NIT from ObtenerNit through LPad
                    // with width 12, CO and the full untruncated code.
                    string strNombreArchivo = "RUA250SMCS" + dFechaGeneracion.Year.ToString() +
                            Funcion.LPad(dFechaGeneracion.Month.ToString(), 2, '0') +
                            Funcion.LPad(dFechaGeneracion.Day.ToString(), 2, '0') +
                            "NI" + Funcion.LPad(ObtenerNit(sCtoPensionado), 12, '0') + "CO" + sCtoPensionado;
                    sb.Append(strNombreArchivo + ".TXT");
                    // ReemplazarCaracteresEspeciales returns the builder that the next write uses,
                    // so sb is reassigned.
                    if (bCterEspeciales)
                    {
                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    }
                    // Only the header call passes true as the third argument and keeps the
                    // returned value in lCantidad.
                    lCantidad = prcHerramientas.EscribirLinea(sb, true, true, lCantidad);
                    #endregion
                    #region Segmento Fond-115
                    // dcEst and dcEstructura are the same command; the using disposes it through
                    // dcEst.
                    using (IDbCommand dcEst = dcEstructura = Motor.CrearCommand(cnBD))
                    {
                        // Detail query: each distinct pair of the aliasnumero_frth value for the
                        // document type and the document number, with the same joins and filters
                        // as the count query; the function name is prefixed by Motor.Sql.Owner().
                        dcEstructura.CommandText = "SELECT DISTINCT " + Motor.Sql.Owner() + " aliasnumero_frth('TIPODOCPENS',e.codtipodocumento), e.numdocumento FROM ";
                        dcEstructura.CommandText += " pensionado_tpp p, empleado_tpp e, vinculacion_tpp v, vinculaciondet_tpp vd,";
                        dcEstructura.CommandText += " tipodocumento_tpp t WHERE p.codempleado = e.codempleado AND v.codempleado = p.codempleado AND v.numvinculacion = p.numvinculacion AND vd.codempleado = v.codempleado AND t.codtipodocumento = e.codtipodocumento AND vd.tiporeg = 2 AND ";
                        dcEstructura.CommandText += "EXISTS ( Select 'X' From EsquemaGrupoDet_TCL DGE where DGE.CodEsquema = vd.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcEst, "CodEsquemaGrupo") + ")";
                        Motor.ValorParam(dcEst, "CodEsquemaGrupo", ResultadoParametro(4));
                        dcEstructura.Connection = cnBD;

                        using (ddrEstructura = dcEstructura.ExecuteReader())
                        {
                            while (ddrEstructura.Read())
                            {
                                // Counts detail rows; progress is written on row 1 and on every
                                // 500th row (500, 1000, ...).
                                decCantidad++;
                                if (decCantidad == 1 || decCantidad % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + decCantidad);
                                sb.Clear();
                                // Detail line: record type 2, the first column, then the document
                                // number with no trailing separator.
                                sb.Append("2" + Separador);
                                sb.Append(ddrEstructura.GetValue(0).ToString() + Separador);
                                sb.Append(ddrEstructura.GetValue(1).ToString());
                                if (bCterEspeciales)
                                {
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                }
                                prcHerramientas.GenerarNodoGuia(ddrEstructura);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }
                    #endregion
                      
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                    // Calls SobreEscribir with 1 and the number of detail lines written, padded on
                    // the right to 8 characters, so 42 becomes "42" followed by six spaces.
                    prcHerramientas.SobreEscribir(1, decCantidad.ToString().PadRight(8, ' '));
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file is closed before it is inserted, and the request is marked
                    // Terminado and given the file name only after the insert succeeds.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    bdPeticion.ActualizarPeticion(CodPeticion, strNombreArchivo);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection when an exception left it open; on success the using block
                // has already disposed it.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the request data that Ejecutar needs and sets the request to the Proceso state
        /// with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Opens its own connection, reads the single Nitempresa value of the Empresa_TPP row with
        /// CodEmpresa 1 through Motor.LeerEscalar and returns it as a string.
        /// </summary>
        public string ObtenerNit(string codEmpresa)
        {
            IDbCommand cmdIndicadorContrato;
            string strIndicadorContrato = "";
            using (IDbConnection cnIndicadorContrato = Motor.CrearConnection())
            {
                using (cmdIndicadorContrato = Motor.CrearCommand(cnIndicadorContrato) )
                {
                    cmdIndicadorContrato.CommandText = " Select Nitempresa From Empresa_TPP Where CodEmpresa = 1 ";

                    strIndicadorContrato = Motor.LeerEscalar(cmdIndicadorContrato, "").ToString();
                }
            }
                return strIndicadorContrato;
        }

        /// <summary>
        /// Reparses sParamXML on every call and returns the Valor of the Param element at position
        /// iIndex under PeticionReporte/Params; a missing node ends in an exception that Ejecutar
        /// catches.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal decCodigo;
            object objValor;
            string strTipoDato;
            #region Consulta Parametros
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode xmlPeticion = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            decCodigo = Decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            strTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" gives a DateTime parsed exactly as yyyy/MM/dd, so "2020/01/31" works
            // but "2020-01-31" throws; any other type gives the raw text.
            if (strTipoDato == "F")
                objValor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objValor = xmlParam.SelectSingleNode("Valor").InnerText.ToString();
            #endregion
            return objValor;
        }

    }
}
