using System;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;
// using EVROLIN.HG.BD.Funcion; (no part declares this namespace)
using EVROLIN.HG.Proceso;
using System.Xml;
using EVROLIN.HG.Comun;


namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// PENSIONADOS
    /// </summary>
    public class Pensionados : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Shared file writer: every header, detail, overwrite and save step in Ejecutar goes
        /// through this one instance.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Holds the same command object as dcTMP for the count query and is disposed with it.
        /// </summary>
        private IDbCommand dcCantidadRegistros;
        private Int64 CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Parameter XML set by Inicializar; ResultadoParametro re-parses it on every call.
        /// </summary>
        private string sParamXML = "";

        public Pensionados(Motor MotorBD) :
            base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument, so it can be passed where a delegate taking one object is
        /// required.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Process code and name handed to inicializarGeneracionArchivo.
            string CodProceso = "Pensionados";
            string NombreProceso = "Pensionados";

            string sPeriodo = "";
            string Sep = ",";
            String FechaInicioRep = "";

            String CodESPAS = "";

            IDbCommand dcSQL, dcTMP;
            IDataReader drSQL;
            StringBuilder sbDet;
            Decimal RegistroReporte = 0;
            long CantReg = 0;
            try
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = Motor.CrearConnection())
                {

                    cnBD.Open();
                    // Inicializar Proceso y Traer Información de la Peticion
                    prcHerramientas.inicializarGeneracionArchivo(CodProceso, NombreProceso, bArchivoBase);

                    // Parameter positions are fixed: 0 and 1 are period dates, 2 the period, 3 the
                    // code whose first three characters go into the header, and 4 the group bound
                    // in both queries.
                    DateTime FechaIniPeriodo = DateTime.Parse(ResultadoParametro(0).ToString());
					DateTime FechaFinPeriodo = DateTime.Parse(ResultadoParametro(1).ToString());

					// Recoger Datos Basicos
					sPeriodo = ResultadoParametro(2).ToString();
					CodESPAS = ResultadoParametro(3).ToString();

                    String sCountEmpleados = "0";
                    // The count query repeats the detail query's joins and filters, so its result
                    // is the header's expected number of detail rows.
                    using (dcTMP = dcCantidadRegistros = Motor.CrearCommand(cnBD))
                    {
                        dcTMP.CommandText = "SELECT count(*) " +
                        "FROM pensionado_tpp p,empleado_tpp e,vinculacion_tpp v, vinculaciondet_tpp vd," +
                        "tipodocumento_tpp t " +
                        "WHERE p.codempleado = e.codempleado AND v.codempleado = p.codempleado " +
                        "AND v.numvinculacion = p.numvinculacion " +
                        "AND vd.codempleado = v.codempleado " +
                        "AND t.codtipodocumento = e.codtipodocumento " +
                        "AND vd.tiporeg = 2 " +
                        "AND EXISTS " +
                            "( Select 'X' " +
                            "From EsquemaGrupoDet_TCL DGE " +
                            "where DGE.CodEsquema = vd.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcTMP, "CodEsquemaGrupo") + ")";
                        Motor.ValorParam(dcTMP, "CodEsquemaGrupo", ResultadoParametro(4));
                        using (drSQL = dcTMP.ExecuteReader())
                        {
                            // count(*) yields one row; the loop keeps the last value read, and the
                            // header gets "0" if nothing is read.
                            while (drSQL.Read())
                            {
                                sCountEmpleados = drSQL.GetValue(0).ToString();
                            }
                        }
                    }

                    // Generar Linea Encabezado
                    sbDet = new StringBuilder();
                    // The record type "1" is followed directly by the padded period with no
                    // separator, unlike the detail line's "2,".
                    sbDet.Append("1");
                    sbDet.Append(Funcion.LPad(sPeriodo, 6, ' ') + Sep);
                    sbDet.Append(FechaIniPeriodo.ToString("yyyy-MM-dd") + Sep);
                    sbDet.Append(FechaFinPeriodo.ToString("yyyy-MM-dd") + Sep);
                    sbDet.Append(Funcion.LPad(sCountEmpleados, 8, ' ') + Sep);
                    // CodESPAS needs at least three characters; a shorter value throws here, and
                    // the catch block marks the request as Error.
                    sbDet.Append(CodESPAS.Substring(0, 3) + Funcion.LPad(sPeriodo, 6, ' ')
                    + DateTime.Now.ToString("yyyyMMdd"));
                    if (bCterEspeciales) sbDet = prcHerramientas.ReemplazarCaracteresEspeciales(sbDet);
                    // The returned line count is kept only for the header; detail lines pass 0 and
                    // discard the result.
                    CantReg = prcHerramientas.EscribirLinea(sbDet, true, true, CantReg);


                    //FRTH
                    using (dcSQL = Motor.CrearCommand(cnBD))
                    {

                        // Each row gives the document-type alias from aliasnumero_frth for the
                        // 'TIPODOCPENS' list, then the document number.
                        dcSQL.CommandText = "SELECT "
						+ Motor.Sql.Owner()
						+ " aliasnumero_frth('TIPODOCPENS',e.codtipodocumento), e.numdocumento "
						+ "FROM  pensionado_tpp p, empleado_tpp e, vinculacion_tpp v, vinculaciondet_tpp vd, tipodocumento_tpp t "
						+ "WHERE p.codempleado = e.codempleado AND v.codempleado = p.codempleado "
						+ "AND v.numvinculacion = p.numvinculacion "
						+ "AND vd.codempleado = v.codempleado "
						+ "AND t.codtipodocumento = e.codtipodocumento "
						+ "AND vd.tiporeg = 2 "
						+ "AND EXISTS "
							+ "( Select 'X' "
							+ "From EsquemaGrupoDet_TCL DGE "
							+ "where DGE.CodEsquema = vd.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcSQL, "CodEsquemaGrupo") + ")";
                        // Binds the same group value as the count query, so both statements cover
                        // the same pensioners.
                        Motor.ValorParam(dcSQL, "CodEsquemaGrupo", ResultadoParametro(4));
						
                        dcSQL.Connection = cnBD;
						using (drSQL = dcSQL.ExecuteReader())
						{
							while (drSQL.Read())
							{
								RegistroReporte++;
								// Updates status on the first row and every 500th one. For
								// example, rows 1, 500 and 1000 report, while rows 2 to 499 do
								// not.
								if (RegistroReporte == 1 || RegistroReporte % 500 == 0)
								bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + RegistroReporte.ToString());

                                sbDet = new StringBuilder();
                                sbDet.Append("2" + Sep);
                                sbDet.Append(drSQL.GetValue(0).ToString() + Sep);
                                sbDet.Append(drSQL.GetValue(1).ToString());

                                // Character replacement is applied to the whole line after it is
                                // built, as for the header.
                                if (bCterEspeciales) sbDet = prcHerramientas.ReemplazarCaracteresEspeciales(sbDet);
                                prcHerramientas.GenerarNodoGuia(drSQL);
                                prcHerramientas.EscribirLinea(sbDet, true, false, 0);
                            }
                        }
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "SobreEcribirLineas");
                    prcHerramientas.SobreEscribir(1, RegistroReporte.ToString().PadRight(8, ' '));

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the finished file under this request with extension "TXT"; the
                    // request is marked Terminado only after this call returns.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad parameter or a short CodESPAS, ends here: it is
                // logged and its text is saved as the request's Error status.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the shared connection field if it is still open when Ejecutar exits.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar, because ResultadoParametro reads sParamXML and every
        /// status update uses CodPeticion.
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
        /// Takes the first PeticionReporte element and returns the iIndex-th Param under Params.
        /// Type "F" values are parsed as a DateTime in yyyy/MM/dd format. Other types are returned
        /// as the raw text. An index past the last Param gives a null node, and the next lookup
        /// throws into Ejecutar's catch.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal Codigo;
            object Valor;
            string Tipo;
            XmlDocument myXmlDocument = new XmlDocument();
            myXmlDocument.LoadXml(sParamXML);

            //unico nodo de la lista
            XmlNode myNode = myXmlDocument.GetElementsByTagName("PeticionReporte")[0];
            //Obtiene Nodo de los Parametros
            XmlNode myNodeParams = myNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            //toma nodos

            Codigo = Decimal.Parse(myNodeParams.SelectSingleNode("Cod").InnerText);

            Tipo = myNodeParams.SelectSingleNode("TipoDato").InnerText.ToString();
            if (Tipo == "F")
                Valor = DateTime.ParseExact(myNodeParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Valor = myNodeParams.SelectSingleNode("Valor").InnerText.ToString();

            return Valor;
        }
    }
}
