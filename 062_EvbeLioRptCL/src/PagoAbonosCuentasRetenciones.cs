/*
 * Builds yearly XML files of payments, deductions and withholdings for natural persons and legal
 * entities, reading its inputs from a request parameter XML and writing the results as stored flat
 * files. Inicializar must run before Ejecutar, because it stores the parameter XML and request
 * code that ResultadoParametro and every status update read. Ejecutar runs one query that unions
 * employee rows and third-party rows, loads them into PagoEmpleado objects, and cuts the list into
 * blocks of 5000 with SplitList. Each block becomes one XML document with a header and one element
 * per row, is written through HerramientasReportes and is registered against the request. Request
 * states move through PeticionBD from Proceso to Terminado, or to Error when an exception is
 * caught.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report generator that implements IArchivosPLanos; its shared state is set in the constructor
    /// and Inicializar and consumed by Ejecutar.
    /// </summary>
    public class PagoAbonosCuentasRetenciones : BaseBD, IArchivosPLanos
    {
        #region Variables
        /// <summary>
        /// File writer; Ejecutar replaces it with a fresh instance for every block of 5000 rows.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Status updater for the request; Inicializar replaces the instance built in the
        /// constructor.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Created in the constructor, then overwritten in Ejecutar by the connection of its using
        /// block; the finally block closes whatever it holds then.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Hold the command and reader of the main query while it runs; both are disposed by their
        /// using blocks.
        /// </summary>
        IDbCommand dcDetalle;
        IDataReader drDetalle;

        /// <summary>
        /// Set by Inicializar; every call to ResultadoParametro parses sParamXML again, so an empty
        /// value makes each parameter read fail.
        /// </summary>
        private long CodPeticion;
        private string sParamXML = "";

        bool bCterEspeciales;
        /// <summary>
        /// Passed to both the file generation and the file insertion calls for each block.
        /// </summary>
        bool bArchivoBase;
        decimal dFila = 0;
        #endregion

        #region Constructores
        /// <summary>
        /// All helpers share the same Motor, so they work against the same database settings.
        /// </summary>
        public PagoAbonosCuentasRetenciones(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

            cnBD = Motor.CrearConnection();
        }
        #endregion

        #region Metodos Publicos
        /// <summary>
        /// Sobrecarga de ejecutar debido a que el servicio solo acepta para ejecutar un solo objeto 
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(Object o)
        {
            // The argument is ignored; the call simply runs the parameterless version.
            Ejecutar();  // Llamo al metodo original
        }

        /// <summary>
        /// Metodo original que hace funcionar la extracci&oacute;n del reporte.
        /// </summary>
        public void Ejecutar()
        {
            //variables
            string sTituloInforme = "Pagos o Abonos en Cuenta y Retenciones practicadas";

            // Para Cargar Archivo en Base de datos
            string CodFormato = "LIQUIDACION_TCL";

            // Parameters are read by position: 0 is the year, 1 the send number, 2 the send date,
            // 3 the institution code. These reads run before the try block, so a missing or
            // unparsable value propagates to the caller without setting the Error state; the year
            // must also fit an unsigned 16-bit value.
            int mivigencia = Convert.ToUInt16(ResultadoParametro(0).ToString());
            string NumEnvio = ResultadoParametro(1).ToString();
            // If parameter 2 has type F, ResultadoParametro returns a DateTime, which ToString
            // turns into current-culture text that Convert.ToDateTime parses back when the header
            // is built.
            string FecEnvio = ResultadoParametro(2).ToString();
            string CodInstitucion = ResultadoParametro(3).ToString();

            StringBuilder sbLinea = new StringBuilder();

            //Se crea la conexion para el reader
            try
            {
                // The using both assigns the field cnBD and disposes this connection when the
                // block ends.
                using (IDbConnection ConnecBDrep = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    //Variables
                    string FecInicial = string.Empty;
                    string FecFinal = string.Empty;

                    List<PagoEmpleado> colParam = new List<PagoEmpleado>();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso");

                    // The reported period is the whole year; for 2023 these become "2023-01-01"
                    // and "2023-12-31".
                    FecInicial = new DateTime(Convert.ToInt32(mivigencia), 1, 1).ToString("yyyy-MM-dd");
                    FecFinal = new DateTime(Convert.ToInt32(mivigencia), 12, 31).ToString("yyyy-MM-dd");

                    //ID Pagador, Id Cuentante
                    using (IDbCommand cmd = dcDetalle = Motor.CrearCommand(cnBD))
                    {
                        // The first SELECT sums liquidation values of employees, via their
                        // vinculaciones, per concept collection under EXOGENANATURALES, with PNDED
                        // fixed at 0. The second sums third-party liquidations under
                        // EXOGENAJURIDICOS, with RETP fixed at 0, empty name columns and the
                        // third-party name in RAZ. Each SUM(CASE) keeps only the values of one
                        // collection, so a row with no matching concepts yields 0 there. MUN keeps
                        // the last three characters of the city code, with the function chosen by
                        // database type. Both halves filter CODNOMINA by the four-character year
                        // prefix; the second refers to the parameter only by name, so it depends
                        // on the first half having created it.
                        cmd.CommandText = @"
                        SELECT 
	                        '" + Motor.LeerConfiguracion(6310, "5002") + @"' CPT,
	                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EXOGTIPODOC', E.CODTIPODOCUMENTO) TDOC,
	                        E.NUMDOCUMENTO NID,
	                        E.APELLIDO1 APL1,
	                        E.APELLIDO2 APL2,
	                        E.NOMBRE1 NOM1,
	                        E.NOMBRE2 NOM2,
	                        NULL RAZ,
	                        E.DIRECCION DIR,
	                        C.CODDEPARTAMENTO DPTO,
	                        " + (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "RIGHT(E.CODCIUDADRESIDENCIA, 3)" : "SUBSTR(E.CODCIUDADRESIDENCIA, -3)") + @" MUN,
                            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('PAISFRTO1001', D.CODPAIS ) PAIS,
                            SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENPAGONAT' THEN L.VALOR ELSE 0 END) PAGO,
	                        0 PNDED,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENIDEDNAT' THEN L.VALOR ELSE 0 END) IDED,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENINDEDNAT' THEN L.VALOR ELSE 0 END) INDED,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENRETPNAT' THEN L.VALOR ELSE 0 END) RETP,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENRETANAT' THEN L.VALOR ELSE 0 END) RETA, 
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENCOMUNNAT' THEN L.VALOR ELSE 0 END) COMUN,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENNDOMNAT' THEN L.VALOR ELSE 0 END) NDOM
                        FROM EMPLEADO_TPP E
	                        INNER JOIN CIUDAD_TH C ON E.CODCIUDADRESIDENCIA = C.CODCIUDAD
	                        INNER JOIN DEPARTAMENTO_TH D ON C.CODDEPARTAMENTO = D.CODDEPARTAMENTO
	                        INNER JOIN VINCULACION_TPP V ON E.CODEMPLEADO = V.CODEMPLEADO
	                        INNER JOIN LIQUIDACION_TCL L ON V.NUMVINCULACION = L.NUMVINCULACION
	                        INNER JOIN COLECCIONCONCEPTO_TCL CC ON L.CODCONCEPTO = CC.CODCONCEPTO		
                            INNER JOIN COLECCION_TH CL ON CL.CODCOLECCION = CC.CODCOLECCION
                        WHERE 1=1
	                        AND CL.CODPADRE = 'EXOGENANATURALES'
	                        AND L.CODNOMINA LIKE " + Motor.CrearParam(cmd, "periodo", DbType.String, 4) + Motor.Sql.Concat() + @" + '%'           
                        GROUP BY 
	                        E.CODTIPODOCUMENTO,
	                        E.CODEMPLEADO,
	                        E.APELLIDO1,
	                        E.APELLIDO2,
	                        E.NOMBRE1,
	                        E.NOMBRE2,
	                        E.DIRECCION,
	                        C.CODDEPARTAMENTO,
	                        E.CODCIUDADRESIDENCIA,
	                        D.CODPAIS,
                            E.NUMDOCUMENTO
    
                        UNION ALL

                        SELECT 
	                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EXOGENCPT', T.CODTERCERO) CPT,
                            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EXOGTIPODOC', T.TIPODOCUMENTO) TDOC,
	                        " + Motor.Sql.ConvChar("T.NIT") + @" NID,
                            '' APL1,
	                        '' APL2,
	                        '' NOM1,
	                        '' NOM2,
	                        T.TERCERO RAZ,
	                        T.DIRECCION DIR,
	                        C.CODDEPARTAMENTO DPTO,
	                        " + (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "RIGHT(T.CODCIUDAD, 3)" : "SUBSTR(T.CODCIUDAD, -3)") + @" MUN,
	                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('PAISFRTO1001', D.CODPAIS ) PAIS,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENPAGOJUR' THEN L.VALOR ELSE 0 END) PAGO,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENPNDEDJUR' THEN L.VALOR ELSE 0 END) PNDED,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENIDEDJUR' THEN L.VALOR ELSE 0 END) IDED,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENINDEDJUR' THEN L.VALOR ELSE 0 END) INDED,
	                        0 RETP,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENRETAJUR' THEN L.VALOR ELSE 0 END) RETA, 
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENCOMUNJUR' THEN L.VALOR ELSE 0 END) COMUN,
	                        SUM(CASE WHEN CL.CODCOLECCION = 'EXOGENNDOMJUR' THEN L.VALOR ELSE 0 END) NDOM
                        FROM LIQUIDACION_TCL L
                            INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
	                        INNER JOIN CIUDAD_TH C ON T.CODCIUDAD = C.CODCIUDAD
	                        INNER JOIN DEPARTAMENTO_TH D ON C.CODDEPARTAMENTO = D.CODDEPARTAMENTO
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON L.CODCONCEPTO = CC.CODCONCEPTO		
                            INNER JOIN COLECCION_TH CL ON CL.CODCOLECCION = CC.CODCOLECCION
                        WHERE 1=1
                            AND CL.CODPADRE = 'EXOGENAJURIDICOS'
	                        AND L.CODNOMINA LIKE " + Motor.NombreParam("periodo") + Motor.Sql.Concat() + @" '%'   
                        GROUP BY 	
                            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EXOGENCPT', T.CODTERCERO),
                            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('EXOGTIPODOC', T.TIPODOCUMENTO),
                            T.NIT,
                            T.TERCERO,
                            T.CODCIUDAD,
	                        T.DIRECCION,
	                        C.CODDEPARTAMENTO,
                            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('PAISFRTO1001', D.CODPAIS)                   
                        ";
                        // The year is bound as the period, so payroll codes starting with, for
                        // example, "2023" match.
                        Motor.ValorParam(cmd, "periodo", mivigencia);

                        //Objetos
                        using (drDetalle = cmd.ExecuteReader())
                        {
                            // Every column is kept as a string; a database NULL becomes an empty
                            // string through DBNull.ToString.
                            while (drDetalle.Read())
                            {
                                PagoEmpleado drParams = new PagoEmpleado()
                                {
                                    cpt = drDetalle.GetValue(drDetalle.GetOrdinal("CPT")).ToString()
                                    ,
                                    tdoc = drDetalle.GetValue(drDetalle.GetOrdinal("TDOC")).ToString()
                                    ,
                                    nid = drDetalle.GetValue(drDetalle.GetOrdinal("NID")).ToString()
                                    ,
                                    apl1 = drDetalle.GetValue(drDetalle.GetOrdinal("APL1")).ToString()
                                    ,
                                    apl2 = drDetalle.GetValue(drDetalle.GetOrdinal("APL2")).ToString()
                                    ,
                                    nom1 = drDetalle.GetValue(drDetalle.GetOrdinal("NOM1")).ToString()
                                    ,
                                    nom2 = drDetalle.GetValue(drDetalle.GetOrdinal("NOM2")).ToString()
                                    ,
                                    raz = drDetalle.GetValue(drDetalle.GetOrdinal("RAZ")).ToString()
                                    ,
                                    dir = drDetalle.GetValue(drDetalle.GetOrdinal("DIR")).ToString()
                                    ,
                                    dpto = drDetalle.GetValue(drDetalle.GetOrdinal("DPTO")).ToString()
                                    ,
                                    mun = drDetalle.GetValue(drDetalle.GetOrdinal("MUN")).ToString()
                                    ,
                                    pais = drDetalle.GetValue(drDetalle.GetOrdinal("PAIS")).ToString()
                                    ,
                                    pago = drDetalle.GetValue(drDetalle.GetOrdinal("PAGO")).ToString()
                                    ,
                                    pnded = drDetalle.GetValue(drDetalle.GetOrdinal("PNDED")).ToString()
                                    ,
                                    ided = drDetalle.GetValue(drDetalle.GetOrdinal("IDED")).ToString()
                                    ,
                                    inded = drDetalle.GetValue(drDetalle.GetOrdinal("INDED")).ToString()
                                    ,
                                    retp = drDetalle.GetValue(drDetalle.GetOrdinal("RETP")).ToString()
                                    ,
                                    reta = drDetalle.GetValue(drDetalle.GetOrdinal("RETA")).ToString()
                                    ,
                                    comun = drDetalle.GetValue(drDetalle.GetOrdinal("COMUN")).ToString()
                                    ,
                                    ndom = drDetalle.GetValue(drDetalle.GetOrdinal("NDOM")).ToString()
                                };

                                // Rows keep query order, natural persons first and then legal
                                // entities, because the query uses UNION ALL.
                                colParam.Add(drParams);
                            }
                        }
                    }

                    //Se divide la lista en sublistas de 5000 registros
                    List<List<PagoEmpleado>> listSubList = SplitList(colParam, 5000).ToList();

                    // Numbers the blocks from 1; the number is passed as the file sequence when
                    // each block is inserted. With 12000 rows, blocks of 5000, 5000 and 2000 get
                    // numbers 1, 2 and 3.
                    int contaLista = 0;
                    // With no rows there are no blocks, so no file is written and the request is
                    // never moved to Terminado.
                    foreach (List<PagoEmpleado> outList in listSubList)
                    {
                        contaLista += 1;

                        XmlDocument doc = new XmlDocument();

                        //DECLARAR ENCODING ISO-8859-1 *** colocar tildes y Ñ
                        XmlDeclaration xmldecl;
                        // The declaration states ISO-8859-1 so accented characters and Ñ can be
                        // written.
                        xmldecl = doc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);

                        XmlElement root = doc.DocumentElement;
                        // DocumentElement is still null here, and InsertBefore with a null
                        // reference node appends, so the declaration becomes the first node.
                        doc.InsertBefore(xmldecl, root);

                        //XML 1001
                        XmlElement Main = doc.CreateElement(string.Empty, "mas", string.Empty);
                        // The root holds the header element first and then one pagos element per
                        // row, in append order.
                        doc.AppendChild(Main);

                        XmlElement cab = doc.CreateElement(string.Empty, "cab", string.Empty);
                        Main.AppendChild(cab);

                        XmlElement Ano = doc.CreateElement(string.Empty, "Ano", string.Empty);
                        cab.AppendChild(Ano);
                        // The header year is the same year used for the query and the period
                        // dates.
                        XmlText Ano_Text = doc.CreateTextNode(mivigencia.ToString());

                        Ano.AppendChild(Ano_Text);

                        XmlElement CodCpt = doc.CreateElement(string.Empty, "CodCpt", string.Empty);
                        cab.AppendChild(CodCpt);
                        XmlText CodCpt_Text = doc.CreateTextNode(CodInstitucion);

                        CodCpt.AppendChild(CodCpt_Text);

                        XmlElement Formato = doc.CreateElement(string.Empty, "Formato", string.Empty);
                        cab.AppendChild(Formato);
                        // Format and version are fixed literals written into every block's header.
                        XmlText Formato_Text = doc.CreateTextNode("01001");

                        Formato.AppendChild(Formato_Text);

                        XmlElement Version = doc.CreateElement(string.Empty, "Version", string.Empty);
                        cab.AppendChild(Version);
                        XmlText Version_Text = doc.CreateTextNode("10");

                        Version.AppendChild(Version_Text);

                        XmlElement NumEnvio_E = doc.CreateElement(string.Empty, "NumEnvio", string.Empty);
                        cab.AppendChild(NumEnvio_E);
                        XmlText NumEnvio_E_Text = doc.CreateTextNode(NumEnvio);

                        NumEnvio_E.AppendChild(NumEnvio_E_Text);

                        XmlElement FecEnvio_E = doc.CreateElement(string.Empty, "FecEnvio", string.Empty);
                        cab.AppendChild(FecEnvio_E);
                        // The send date is rewritten as date and time separated by T, for example
                        // 2024-03-05T00:00:00 for a date-only value.
                        XmlText FecEnvio_E_Text = doc.CreateTextNode(Convert.ToDateTime(FecEnvio).ToString("yyyy-MM-ddTHH:mm:ss"));

                        FecEnvio_E.AppendChild(FecEnvio_E_Text);

                        XmlElement FecInf = doc.CreateElement(string.Empty, "FecInicial", string.Empty);
                        cab.AppendChild(FecInf);
                        // The two elements take the period start and end computed before the
                        // query.
                        XmlText FecInf_Text = doc.CreateTextNode(FecInicial);

                        FecInf.AppendChild(FecInf_Text);

                        XmlElement FecIni = doc.CreateElement(string.Empty, "FecFinal", string.Empty);
                        cab.AppendChild(FecIni);
                        XmlText FecIni_Text = doc.CreateTextNode(FecFinal);

                        FecIni.AppendChild(FecIni_Text);

                        XmlElement ValorTotal = doc.CreateElement(string.Empty, "ValorTotal", string.Empty);
                        cab.AppendChild(ValorTotal);
                        // Sums the block's pago values as decimals and truncates toward zero;
                        // 1500.75 plus 200.50 gives 1701. Rows are truncated one by one below, so
                        // the same rows are written as 1500 and 200, whose sum is 1700. A pago
                        // text that is not a number throws here.
                        var dSumaPago = string.Format("{0}", (Int64)outList.Sum(x => Convert.ToDecimal(x.pago)));
                        XmlText ValorTotal_Text = doc.CreateTextNode(dSumaPago);

                        ValorTotal.AppendChild(ValorTotal_Text);

                        XmlElement CantReg = doc.CreateElement(string.Empty, "CantReg", string.Empty);
                        cab.AppendChild(CantReg);
                        // The count covers only this block, at most 5000.
                        XmlText CantReg_Text = doc.CreateTextNode(outList.Count.ToString());

                        CantReg.AppendChild(CantReg_Text);

                        // Each row becomes one pagos element appended after the header, with its
                        // fields as attributes.
                        foreach (PagoEmpleado dr in outList)
                        {
                            XmlElement Pagos = doc.CreateElement(string.Empty, "pagos", string.Empty);
                            Main.AppendChild(Pagos);

                            Pagos.SetAttribute("cpt", dr.cpt.ToString());
                            Pagos.SetAttribute("tdoc", dr.tdoc.ToString());
                            Pagos.SetAttribute("nid", dr.nid.ToString());
                            Pagos.SetAttribute("apl1", dr.apl1.ToString());
                            Pagos.SetAttribute("apl2", dr.apl2.ToString());
                            Pagos.SetAttribute("nom1", dr.nom1.ToString());
                            Pagos.SetAttribute("nom2", dr.nom2.ToString());
                            Pagos.SetAttribute("raz", dr.raz.ToString());
                            Pagos.SetAttribute("dir", dr.dir.ToString());
                            Pagos.SetAttribute("dpto", dr.dpto.ToString());
                            Pagos.SetAttribute("mun", dr.mun.ToString());
                            Pagos.SetAttribute("pais", dr.pais.ToString());
                            // Only pago and retp are truncated to integers; the other amounts keep
                            // the reader's string form, decimals included.
                            Pagos.SetAttribute("pago", string.Format("{0}", (Int64)Convert.ToDecimal(dr.pago)).ToString());
                            Pagos.SetAttribute("pnded", dr.pnded.ToString());
                            Pagos.SetAttribute("ided", dr.ided.ToString());
                            Pagos.SetAttribute("inded", dr.inded.ToString());
                            Pagos.SetAttribute("retp", string.Format("{0}", (Int64)Convert.ToDecimal(dr.retp)).ToString());
                            Pagos.SetAttribute("reta", dr.reta.ToString());
                            Pagos.SetAttribute("comun", dr.comun.ToString());
                            Pagos.SetAttribute("ndom", dr.ndom.ToString());
                        }

                        // A new writer per block keeps one block's output separate from the next.
                        prcHerramientas = new HerramientasReportes(Motor);
                        // The file name joins a fixed prefix, the institution code, a fixed digit
                        // string, the year and the send number left-padded with zeros to 8 digits
                        // ("7" becomes "00000007"). The name does not include the block number, so
                        // every block gets the same name.
                        prcHerramientas.inicializarGeneracionArchivo("Dmuisca_" + CodInstitucion + "0100110" + mivigencia + Funcion.LPad(NumEnvio, 8, '0'), CodFormato, bArchivoBase, Encoding.UTF8);

                        // The whole document is written as a single line; clearing the builder
                        // afterwards keeps the next block from repeating this one.
                        sbLinea.Append(doc.InnerXml);

                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        sbLinea.Clear();

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                        prcHerramientas.TerminarGeneracionArchivo();

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                        // The request is updated with the same file name, then the file is stored
                        // with extension xml, the block number as sequence and BASE1.
                        bdPeticion.ActualizarPeticion(CodPeticion, "Dmuisca_" + CodInstitucion + "0100110" + mivigencia + Funcion.LPad(NumEnvio, 8, '0'));
                        prcHerramientas.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "xml", contaLista.ToString(), "BASE1");

                        //Finaliza la peticion
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged first, then its full text is stored as the request's
                // Error message.
                UtilHG.EventoCatch(ex);
                //Error
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only a connection that is still open, whichever one cnBD holds at this
                // point.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Yields consecutive slices of at most nSize items, which GetRange copies into new lists;
        /// 12000 items with size 5000 give start indexes 0, 5000 and 10000 and sizes 5000, 5000 and
        /// 2000. The sequence is lazy, and an empty list yields nothing. nSize must be positive,
        /// because zero never advances the index.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(List<T> locations, int nSize = 30)
        {
            for (int i = 0; i < locations.Count; i += nSize)
            {
                yield return locations.GetRange(i, Math.Min(nSize, locations.Count - i));
            }
        }

        /// <summary>
        /// Inicializa el reporte
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>
        /// <param name="CterEspeciales"></param>
        /// <param name="ArchivoBase"></param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar, whose parameter reads and status changes use these values.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // The fields keep the flags for later use; bArchivoBase is what Ejecutar passes on.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            //Asigna el motor
            bdPeticion = new PeticionBD(Motor);
            //Se cambia a estado
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        #region Metodos privados

        /// <summary>
        /// Metodo que retorna un valor en el Array de parametros de la peticion
        /// </summary>
        /// <param name="iIndex">Index del parametro</param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            // Finds the Param node at a zero-based position under the first PeticionReporte's
            // Params element and returns its value. An index with no matching node leaves
            // parametro null, so the next member access throws.
            decimal CodigoParam;
            string TipoParam;
            object ValorParam;

            //Se Carga
            XmlDocument params_SQL = new XmlDocument();
            params_SQL.LoadXml(sParamXML);
            //Se Buscan los Parametros del reporte
            XmlNode peti = params_SQL.GetElementsByTagName("PeticionReporte")[0];
            XmlNode parametro = peti.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be numeric, because decimal.Parse throws otherwise.
            CodigoParam = decimal.Parse(parametro.SelectSingleNode("Cod").InnerText);
            TipoParam = parametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type F values must match yyyy/MM/dd exactly; with a null provider the current
            // culture applies, so "/" matches that culture's date separator. Any other type is
            // returned as raw text.
            if (TipoParam == "F")
                ValorParam = DateTime.ParseExact(parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorParam = parametro.SelectSingleNode("Valor").InnerText.ToString();

            return ValorParam;
        }
        #endregion

        /// <summary>
        /// One result row from either half of the query; every field is text, so amounts are
        /// converted only when written or summed.
        /// </summary>
        private class PagoEmpleado
        {
            public string cpt { get; set; }
            public string tdoc { get; set; }
            public string nid { get; set; }
            public string apl1 { get; set; }
            public string apl2 { get; set; }
            public string nom1 { get; set; }
            public string nom2 { get; set; }
            public string raz { get; set; }
            public string dir { get; set; }
            public string dpto { get; set; }
            public string mun { get; set; }
            public string pais { get; set; }
            public string pago { get; set; }
            public string pnded { get; set; }
            public string ided { get; set; }
            public string inded { get; set; }
            public string retp { get; set; }
            public string reta { get; set; }
            public string comun { get; set; }
            public string ndom { get; set; }
        }
    }
}
