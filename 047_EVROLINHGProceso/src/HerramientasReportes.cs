/*
 * Builds report output for a request: a temp text file written line by line, an optional XML copy
 * of the rows, or an Excel workbook. It stores the files as blobs in PeticionArchivo_TH and
 * updates the request state. The usual order is an inicializarGeneracionArchivo overload, which
 * opens the temp files and sets the shared writer fields, then EscribirLinea, GenerarNodoGuia and
 * SobreEscribir, then TerminarGeneracionArchivo, then an InsertarArchivo variant that uploads and
 * deletes the temp files. EscribirLinea can record runs of the sKomodin character as Reserva
 * entries in Reemplazar, so SobreEscribir can later patch them in place. EjecutarAP1 is a separate
 * path that runs a report's SQL into memory and stores the result as a TXT file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;
using it = iTextSharp.text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using iTSPDF = iTextSharp.text.pdf;
// using PRCDatos = EVROLIN.HG.Comun.DatosPRCService;  (a service reference that no part holds; the alias is never used)
using System.Xml.Xsl;
using SpreadsheetLight;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;



namespace EVROLIN.HG.Proceso
{
    public class HerramientasReportes:BaseBD
    {
        /// <summary>
        /// Connection created in the constructor; EjecutarAP1 opens and closes it, and the cleanup
        /// blocks check its state before closing the text writer.
        /// </summary>
        private IDbConnection cnBD =null; 
        private long CodPeticion;
        private PeticionBD bdPeticion;
        private ReporteBD bdReporte;
        private UtilHGBD bdUtil;
        private bool bCterEspeciales = false;
        /// <summary>
        /// Last key used in Reemplazar; each inicializarGeneracionArchivo overload resets it to 0,
        /// and each recorded reserve increments it.
        /// </summary>
        private long idCont = 0;
        /// <summary>
        /// LLenarReservas compares this with single characters, so only a one-character value can
        /// match.
        /// </summary>
        public string sKomodin = "|";
        
        private string sPreparar;
        private string sTipo;
        /// <summary>
        /// Only the enumTipoArchivo overload of inicializarGeneracionArchivo sets this;
        /// TerminarGeneracionArchivo branches on it.
        /// </summary>
        private enumTipoArchivo TipoArchivo;
        

        private string sPathXml;
        private string sPathArchivo;
        private string sNombreArchivo;
        private string NombreDetalleXML;
		
		

        private XmlTextWriter xtwXml;
        private FileStream fsSalida;
        private StreamWriter sw;

        /// <summary>
        /// Maps reserve ids (idCont values) to Reserva objects that hold a position and a length.
        /// </summary>
        public Hashtable Reemplazar;

        private Boolean bGeneraXml;

        /// <summary>
        /// When above 0, the xlsx overload looks for a stored or on-disk template for this report.
        /// </summary>
        public decimal CodReporte = 0;

        /// <summary>
        /// Set by the xlsx overload: true when the workbook at the returned path came from a
        /// template rather than a new blank one.
        /// </summary>
        public bool bExisteArchivoPersonalizable = false;

		#region Constructor
        public HerramientasReportes(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            bdPeticion = new PeticionBD(Motor);
            bdUtil = new UtilHGBD(Motor);
            Reemplazar = new Hashtable();
        }
		#endregion

		#region Metodos Basicos
        /// <summary>
        /// Folds Spanish accented vowels and ñ to plain letters, then turns every remaining
        /// character above code 127 into a space. The builder is changed in place and the same
        /// instance is returned. For example, "Año € á" becomes "Ano   a".
        /// </summary>
        public StringBuilder ReemplazarCaracteresEspeciales(StringBuilder sbCadena)
        {
            char c;
            char cBlanco = ' ';

            sbCadena.Replace("ñ","n");
            sbCadena.Replace("Ñ","N");
            sbCadena.Replace("á","a");
            sbCadena.Replace("Á","A");
            sbCadena.Replace("é","e");
            sbCadena.Replace("É","E");
            sbCadena.Replace("í","i");
            sbCadena.Replace("Í","I");
            sbCadena.Replace("ó","o");
            sbCadena.Replace("Ó","O");
            sbCadena.Replace("ú","u");
            sbCadena.Replace("Ú","U");

            for (int i = 0; i < sbCadena.Length; i++)
            {
                c = Convert.ToChar(sbCadena.ToString().Substring(i, 1));
                if (c > 127)
                {
                    // Replace swaps every occurrence of c at once, so later iterations find none
                    // of that character left.
                    sbCadena.Replace(c, cBlanco);
                }
            }            
            return sbCadena;
        }

        /// <summary>
        /// Reads the whole stream from its start into a byte array and closes it, so the caller
        /// must not use the stream afterwards. It then inserts one PeticionArchivo_TH row with the
        /// bytes as a binary parameter sized to the stream length.
        /// </summary>
        public void InsertarArchivo(long CodPeticion, Stream lstream,string Formato, string TipoArchivo)
        {
            //Guarda el archivo(stream) en el campo Archivo
            lstream.Seek(0, SeekOrigin.Begin);
            IDbCommand cmdIns;
            int ls;
            ls = (int)lstream.Length;
            byte[] bytes = new byte[ls];
            lstream.Read(bytes, 0, ls);
            lstream.Close();

            cmdIns = Motor.CrearCommand(cnBD);
            cmdIns.CommandText = "Insert into PeticionArchivo_TH (CodPeticion,TipoArchivo,Archivo,Formato) values (" +
                    Motor.CrearParam(cmdIns, "CodPeticion") + "," +
                    Motor.CrearParam(cmdIns, "TipoArchivo") + "," +
                    Motor.CrearParam(cmdIns, "Archivo", DbType.Binary, ls) + "," +
                    Motor.CrearParam(cmdIns, "Formato", DbType.AnsiString, 10) + ")";
            Motor.ValorParam(cmdIns, "CodPeticion", CodPeticion);
            Motor.ValorParam(cmdIns, "TipoArchivo", TipoArchivo);
            Motor.ValorParam(cmdIns, "Archivo", bytes);
            Motor.ValorParam(cmdIns, "Formato", Formato);
            Motor.EjecutarNoQuery(cmdIns);
        }

        public void InsertarArchivo(long CodPeticion, Stream lstream, string Formato)
        {
            InsertarArchivo(CodPeticion, lstream, Formato, "DATOS");            
        }
        /// <summary>
        /// Sends the stored file to the report's automatic destination. The file name is the
        /// request name with spaces turned to underscores, plus the lowercased format, e.g. "Ventas
        /// Mes" with "TXT" gives "Ventas_Mes.txt". Parameter XML containing ParamGestorConsulta, a
        /// false bEnvioFtp, or a destination code of 0 skips the send.
        /// </summary>
        public void  VerificarDestinoEnviar(long CodPeticion,string Formato, Boolean bEnvioFtp =true)
        {
            String sParamXML;
            String lsNombreArchivo = bdPeticion.LeerPeticion(CodPeticion).Replace(' ', '_');
            decimal iCodDestinoEnviar;            
            iCodDestinoEnviar = 0;


            if (!String.IsNullOrWhiteSpace(Formato))
                lsNombreArchivo = lsNombreArchivo + "." + Formato.ToLower();

            sParamXML = bdPeticion.ParamXML(CodPeticion);

            if (!sParamXML.Contains("ParamGestorConsulta"))
            {

                EVROLIN.HG.Comun.PeticionReporte Peticion;

                // The XML is either a PeticionReporte or a ParamPeticion whose ParamXML holds one.
                // A failed first parse falls back to the wrapped form, and a failure there
                // propagates.
                try
                {
                    Peticion = (EVROLIN.HG.Comun.PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(EVROLIN.HG.Comun.PeticionReporte), sParamXML);
                }
                catch
                {
                    EVROLIN.HG.Comun.ParamPeticion ParamProc;
                    ParamProc = (EVROLIN.HG.Comun.ParamPeticion)EVROLIN.HG.Comun.Xml.Deserializar(typeof(EVROLIN.HG.Comun.ParamPeticion), sParamXML);
                    Peticion = (EVROLIN.HG.Comun.PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(EVROLIN.HG.Comun.PeticionReporte), ParamProc.ParamXML);
                }


                if (bEnvioFtp)
                {
                    using (DestinoEnviarBD bdEnvioReporte = new DestinoEnviarBD(Motor))
                        bdEnvioReporte.CargarDestinoAutomaticoxReporte(Peticion.CodReporte, ref iCodDestinoEnviar);

                    if (iCodDestinoEnviar > 0)
                    {
                        using (DestinoEnviarPrc bdDestinoEnviar = new DestinoEnviarPrc(Motor))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error /* ExitoParcial in the enum this was written for: the state is stored as its first letter, E, as for Error */, Traduccion.Traducir("Enviando Archivo a Destino Configurado"));
                            bdDestinoEnviar.DestinoEnviar(CodPeticion, lsNombreArchivo, iCodDestinoEnviar);
                        }
                    }                        
                }
            }
        }

        /// <summary>
        /// Uploads the temp text file as the DATOS row and, when GeneraXml is true, the temp XML
        /// file as a BASE row with format XML. It then runs destination sending unless the request
        /// is a partial of a consolidated report. Errors go to UtilHG.EventoCatch and are not
        /// rethrown. The finally block closes the writers and deletes both temp files, so this call
        /// ends a generation cycle.
        /// </summary>
        public void InsertarArchivoPlano(Boolean GeneraXml, long CodPeticion,string Formato, string PathArchivo=null)
        {
            // A non-empty PathArchivo replaces the temp text path, so a file produced elsewhere is
            // uploaded and then deleted.
            if (!string.IsNullOrWhiteSpace(PathArchivo))
                this.sPathArchivo = PathArchivo;

            try
            {
                bdPeticion.InsertarPeticionArchivo(CodPeticion, Formato, "DATOS");
                bdUtil.ActualizarBlob("PeticionArchivo_TH", "Archivo", " CodPeticion=" + CodPeticion.ToString() + " and TipoArchivo='DATOS'", sPathArchivo);
                if (GeneraXml)
                {
                    bdPeticion.InsertarPeticionArchivo(CodPeticion, "XML", "BASE");
                    bdUtil.ActualizarBlob("PeticionArchivo_TH", "Archivo", " CodPeticion=" + CodPeticion.ToString() + " and TipoArchivo='BASE'", sPathXml);
                }

                bool lblnEjecutarDestino = !bdPeticion.EsPeticionParcialDeReporteConsolidado(CodPeticion);

                VerificarDestinoEnviar(CodPeticion, Formato, lblnEjecutarDestino);
            }
            catch(Exception ex)
            {
                UtilHG.EventoCatch(ex);
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open && sw!=null)
                    sw.Close();

                if (fsSalida != null)
                    fsSalida.Close();
                if (File.Exists(sPathArchivo))
                    File.Delete(sPathArchivo);

                // This checks the field set at initialization, not the GeneraXml argument.
                if (bGeneraXml) xtwXml.Close();

                if (File.Exists(sPathXml))
                    File.Delete(sPathXml);                
            }        
        }

        /// <summary>
        /// Uses the TipoArchivo enum field as the format text.
        /// </summary>
        public void InsertarArchivo(Boolean GeneraXml, long CodPeticion, string PathArchivo = null)
        {
            InsertarArchivoPlano(GeneraXml, CodPeticion, TipoArchivo.ToString(), PathArchivo);            
        }

        /// <summary>
        /// Same upload as InsertarArchivoPlano, but with caller-chosen file type codes, no
        /// destination sending and no catch. Exceptions propagate after finally has closed the
        /// writers and deleted the temp files.
        /// </summary>
        public void InsertarArchivoPlanoTipoArchivo(Boolean GeneraXml, long CodPeticion, string Formato,string TipoArchivo, string TipoArchivoBase)
        {
            try
            {
                bdPeticion.InsertarPeticionArchivo(CodPeticion, Formato, TipoArchivo);
                bdUtil.ActualizarBlob("PeticionArchivo_TH", "Archivo", " CodPeticion=" + CodPeticion.ToString() + " and TipoArchivo='"+ TipoArchivo + "'", sPathArchivo);
                if (GeneraXml)
                {
                    bdPeticion.InsertarPeticionArchivo(CodPeticion, "XML", TipoArchivoBase);
                    bdUtil.ActualizarBlob("PeticionArchivo_TH", "Archivo", " CodPeticion=" + CodPeticion.ToString() + " and TipoArchivo='" + TipoArchivoBase + "'", sPathXml);
                }
            }
            finally
            {
                if (cnBD.State == ConnectionState.Open && sw != null)
                    sw.Close();

                if (fsSalida != null)
                    fsSalida.Close();
                if (File.Exists(sPathArchivo))
                    File.Delete(sPathArchivo);

                if (bGeneraXml) xtwXml.Close();

                if (File.Exists(sPathXml))
                    File.Delete(sPathXml);
            }

        }

        /// <summary>
        /// Starts a text generation: a new temp file written as UTF-8 without a byte order mark,
        /// with CRLF line ends and the reserve counter reset. With GeneraXml true it also opens a
        /// temp XML file and writes the declaration, a root element named NombreArchivo and a Begin
        /// comment.
        /// </summary>
        public void inicializarGeneracionArchivo( string NombreArchivo, string NombreDetalleXML,Boolean GeneraXml)
        {
            sPathXml = "";
            sPathArchivo = "";

            sPathArchivo = Path.GetTempFileName();
            sNombreArchivo = NombreArchivo;
            fsSalida = new FileStream(sPathArchivo, FileMode.Create, FileAccess.Write);
            sw = new StreamWriter(fsSalida, new System.Text.UTF8Encoding(false));

            sw.NewLine = "\r\n";
            idCont = 0;

            bGeneraXml = GeneraXml;
            if (bGeneraXml)
            {
                this.NombreDetalleXML = NombreDetalleXML;
                sPathXml = Path.GetTempFileName();
                xtwXml = new XmlTextWriter(sPathXml, Encoding.UTF8);
                GenerarEncabezadoXML();
                GenerarComentarioXML(ModoComentarioXml.Begin);
            }
            
        }

        /// <summary>
        /// Same as the UTF-8 overload, but the given encoding serves both the text file and the XML
        /// file.
        /// </summary>
        public void inicializarGeneracionArchivo(string NombreArchivo, string NombreDetalleXML, Boolean GeneraXml, Encoding Codificacion)
        {
            sPathXml = "";
            sPathArchivo = "";

            sPathArchivo = Path.GetTempFileName();
            sNombreArchivo = NombreArchivo;
            fsSalida = new FileStream(sPathArchivo, FileMode.Create, FileAccess.Write);
            sw = new StreamWriter(fsSalida, Codificacion);

            sw.NewLine = "\r\n";
            idCont = 0;

            bGeneraXml = GeneraXml;
            if (bGeneraXml)
            {
                this.NombreDetalleXML = NombreDetalleXML;
                sPathXml = Path.GetTempFileName();
                xtwXml = new XmlTextWriter(sPathXml, Codificacion);
                GenerarEncabezadoXML();
                GenerarComentarioXML(ModoComentarioXml.Begin);
            }
        }

        /// <summary>
        /// Prepares an output of the given type, also opens a temp text file, and returns a path.
        /// For xlsx the path is Archivos under the base directory with a new GUID and .xlsx. That
        /// file is seeded from the report's active stored template, else from
        /// Archivos\&lt;NombreArchivo&gt;.xlsx, else from a blank workbook with one sheet named
        /// Datos. For other types the path has no extension and no file is created.
        /// </summary>
        public string inicializarGeneracionArchivo( string NombreArchivo,enumTipoArchivo TipoArchivo)
        {
            this.TipoArchivo = TipoArchivo;
            sPathXml = "";
            sPathArchivo = "";

            sPathArchivo = Path.GetTempFileName();
            fsSalida = new FileStream(sPathArchivo, FileMode.Create, FileAccess.Write);
            sw = new StreamWriter(fsSalida, new System.Text.UTF8Encoding(false));
            
            sw.NewLine = "\r\n";
            idCont = 0;

            string FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Archivos", Guid.NewGuid().ToString());
            string FilePathReporte = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Archivos", NombreArchivo = NombreArchivo + ".xlsx");

            switch (TipoArchivo)
            {
                case enumTipoArchivo.xlsx:
                    FilePath += ".xlsx";
                    sNombreArchivo = FilePath;

                    bExisteArchivoPersonalizable = false;
                    using (EVROLIN.HG.BD.ArchivoBD bdArchivo = new ArchivoBD(Motor))
                    {
                        if (CodReporte > 0)
                        {
                            // Reads the code of the report's active REPORTEARCHIVO_TH file; a code
                            // above 0 selects that stored template.
                            Decimal ExisteArchivo = Decimal.Parse( ( Motor.LeerEscalar("SELECT RA.CODARCHIVO FROM REPORTE_TH R " +
                                                                                       "INNER JOIN REPORTEARCHIVO_TH RA ON RA.CODREPORTE = R.CODREPORTE " +
                                                                                       "WHERE RA.ACTIVO = 'S' AND R.CODREPORTE = " + CodReporte.ToString(), 0)).ToString() );

                            if (ExisteArchivo>0)
                            {
                                bdArchivo.Seleccionar(ExisteArchivo);
                                DataRow dr = bdArchivo.dsArchivo.Tables[0].Rows[0];
                                byte[] outputstream = (byte[])dr["ArchivoDato"];
                                
                                File.Create(sNombreArchivo).Close();
                                File.WriteAllBytes(sNombreArchivo, outputstream);
                                
                                bExisteArchivoPersonalizable = true;
                            }
                            else if (File.Exists(FilePathReporte))
                            {
                                File.Copy(FilePathReporte, FilePath);
                                bExisteArchivoPersonalizable = true;
                            }
                        }
                    }

                    if (!bExisteArchivoPersonalizable)
                    {
                        SLDocument slDocGestionIndicadores = new SLDocument();
                        slDocGestionIndicadores.RenameWorksheet(SLDocument.DefaultFirstSheetName, "Datos");
                        slDocGestionIndicadores.SaveAs(FilePath);
                    }

                break;
            }
            return FilePath;
        }

        /// <summary>
        /// For xlsx nothing is closed here. For other types it closes the text writer and stream
        /// and, when XML was requested, writes the End comment and closing tags and closes the XML
        /// writer. Call it before an InsertarArchivo variant so the XML file is complete.
        /// </summary>
        public void TerminarGeneracionArchivo()
        {
            switch (TipoArchivo)
            {
                case enumTipoArchivo.xlsx:
                    break;

                default:
                    CerrarGeneracionArchivo();
                    if (bGeneraXml)
                    {
                        GenerarComentarioXML(ModoComentarioXml.End);
                        GenerarPieXML();
                    }
                    break;
            }
        }

        /// <summary>
        /// Records each run of consecutive sKomodin characters as a Reserva. Pos is Posicion plus
        /// the run's start index, and NumCaracteres is the run length, stored under the next
        /// idCont. For Posicion 100 and "AB|||C||", the runs get Pos 102 with length 3 and Pos 106
        /// with length 2. Pos counts characters, so it matches file bytes only when the preceding
        /// text is single-byte in the writer's encoding.
        /// </summary>
        private StringBuilder LLenarReservas(StringBuilder Cadena,long Posicion)
        {
            string lc = "";
            long lCont = 0;
            int liProceso = 0;
            Reserva oReserva = new Reserva();
            for (int i = 0; i <= Cadena.Length-1; i++)
            {
                lc = Cadena.ToString().Substring(i, 1);
                if (lc == sKomodin)
                {
                    lCont++;
                    if (liProceso == 0)
                    {
                        oReserva = new Reserva();
                        oReserva.Pos = Posicion + i;
                        liProceso = 1;
                    }
                }
                else
                {
                    if (liProceso == 1)
                    {
                        oReserva.NumCaracteres = lCont;
                        this.idCont++;
                        Reemplazar.Add(this.idCont, oReserva);
                        lCont = 0;
                        liProceso = 0;
                    }                    
                }
            }
            if (liProceso == 1)
            {
                oReserva.NumCaracteres = lCont;
                this.idCont++;
                Reemplazar.Add(this.idCont, oReserva);
                lCont = 0;
                liProceso = 0;
            }
            return Cadena;
        }

		
		/// <summary>
		/// Writes the line, followed by CRLF when SaltoLineaFinal is true, flushes it, and returns
		/// the stream position where the next line starts. Pass that value as Posicion on the next
		/// reserve-filling call. For example, a first line "AB|||" at Posicion 0 records Pos 2 and
		/// returns 7.
		/// </summary>
		public Int64 EscribirLinea(StringBuilder Linea, Boolean SaltoLineaFinal = true, Boolean LLenarReserva = false, long Posicion = 0)
		{												   
			Int64 liPosicion = 0;

            if (LLenarReserva)
            {
                Linea = LLenarReservas(Linea, Posicion);
            }
            
            if (SaltoLineaFinal)
                   sw.WriteLine(Linea.ToString());
                else
                    sw.Write(Linea.ToString());

            sw.Flush();
     
            liPosicion = fsSalida.Position;			   

			return liPosicion;
		}
		
		/// <summary>
		/// Overwrites reserve id only when Cadena has exactly the reserved length; an unknown id or
		/// a different length writes nothing. The stream stays at the reserve, so the text reaches
		/// the file on the next flush or close, and later lines would continue from there. Patch
		/// reserves after the last line is written.
		/// </summary>
		public void SobreEscribir(long id,string Cadena)
		{
            try
            {
                Reserva oReserva = new Reserva();
                if (Reemplazar.ContainsKey(id))
                {
                    oReserva = (Reserva)Reemplazar[id];
                    if (oReserva.NumCaracteres == Cadena.Length)
                    {
                        sw.Flush();
                        fsSalida.Seek(oReserva.Pos, SeekOrigin.Begin);
                        sw.Write(Cadena);

                    }
                }
            }
            catch (Exception)
            {
                // On any exception the writers are closed and the exception is swallowed.
                if (cnBD.State == ConnectionState.Open)
                    sw.Close();
                
                fsSalida.Close();
                xtwXml.Close();
            }
			
		}
		
		public Int64 Posicion()
		{
			return fsSalida.Length;
		}
		
		private void CerrarGeneracionArchivo()
		{
            sw.Close();
			fsSalida.Close();
		}
		#endregion
		
		#region Metodos para la generacion de XML

		/// <summary>
		/// Writes a declaration with standalone="no" and opens the root element, which
		/// GenerarPieXML closes.
		/// </summary>
		private void GenerarEncabezadoXML()
		{ 
			xtwXml.WriteStartDocument(false); 
			xtwXml.WriteStartElement(sNombreArchivo);
		}
		
	    /// <summary>
	    /// Writes one NombreDetalleXML element per reader row, with a child per column named after
	    /// the column and holding its value's text; DBNull gives an empty value. Does nothing
	    /// unless XML was requested.
	    /// </summary>
	    public void GenerarNodoGuia(IDataReader drSel)
	    {
            if (bGeneraXml)
            {
                xtwXml.WriteStartElement(NombreDetalleXML);

                for (int i = 0; i <= drSel.FieldCount - 1; i++)
                {
                    xtwXml.WriteElementString(drSel.GetName(i).ToString(), drSel.GetValue(i).ToString());
                }

                xtwXml.WriteEndElement();
            }
		}
		
		private void GenerarComentarioXML(ModoComentarioXml ModoComent)
		{
	        if (ModoComent == ModoComentarioXml.Begin)
		        xtwXml.WriteComment(string.Format("Begin:{0}", NombreDetalleXML));		
	        else
		        xtwXml.WriteComment(string.Format("End:{0}", NombreDetalleXML));	
		}

		/// <summary>
		/// WriteEndDocument closes the root and any other open element before the flush and close.
		/// </summary>
		private void GenerarPieXML()
		{
			xtwXml.WriteEndDocument();
			xtwXml.Flush();
			xtwXml.Close();
		}

		#endregion
		
		#region Auxiliares
		//Valida si el Dataset de Datos tiene en el  campo respectivo un valor nulo (DBNull)
		public string ValidarNulo(IDataReader drSel,string  NombreCampo, string ValorxDefecto)
		{
		    if (drSel[NombreCampo] == System.DBNull.Value)
		        return ValorxDefecto;
		    else
		        return drSel[NombreCampo].ToString();
		}
	    #endregion
	    #region Metodos para ejecutar reportes no estructurados
		
		/// <summary>
		/// Stores the request, report object and options read by EjecutarAP1; call this first.
		/// </summary>
		public void inicializar(long pCodPeticion,ReporteBD pbdReporte,Boolean CterEspeciales,String Preparar ,String Tipo)
		{
            CodPeticion = pCodPeticion;
            bdReporte = pbdReporte;
            bCterEspeciales = CterEspeciales;
            sPreparar = Preparar;
            sTipo = Tipo;
		}
		
		/// <summary>
		/// Optionally prepares the report (sPreparar "S"). For type AP1 it runs the report's SQL,
		/// writes each row as one line in memory and stores the result as TXT. PR1 only marks the
		/// request finished. Failures set the Error state with the exception message instead of
		/// throwing.
		/// </summary>
		public void EjecutarAP1()
		{
			// Procedimiento que permite extraer los datos de los reportes no estructurados con el formato
			// AP1 
			if (sPreparar=="S")
			{
				try
				{
					bdReporte.Preparar();
				}
				catch(Exception e)
				{
					bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Error,e.Message);
					return;
				}
			}
			if (sTipo=="AP1")
			{
				// A numeric Parametros value above 127 selects the character with that code as the
				// text to strip; otherwise | is used.
				string sKomodin = "|" ;
				string ssql = bdReporte.dsReporte.Reporte[0].ComandoBD;
				object OTermino = bdReporte.dsReporte.Reporte[0]["Parametros"];
				if (OTermino != System.DBNull.Value)
				{
					if ((System.Convert.ToInt32(OTermino)>127))
					{
						sKomodin = System.Convert.ToChar(System.Convert.ToInt32(OTermino)).ToString();
					}
				}
				string Dato;
				int i;
				
				MemoryStream lstream = new MemoryStream();
				StreamWriter lsw = new StreamWriter(lstream);
	
				StringBuilder  Linea = new StringBuilder();
				IDbCommand cmdComando = Motor.CrearCommand(cnBD);
				IDataReader drSel;
				try
				{
					cmdComando.CommandText = ssql;
					foreach(EVROLIN.HG.BD.ReporteDs.ParametroRow prow in bdReporte.dsReporte.Parametro)
					{
						if (prow.Destino==(byte)enumParamDestino.SQL)
						{
							switch(prow.TipoDato)
								{
									case "N":
										Motor.CrearParam(cmdComando,prow.NombreInterno,DbType.Decimal,0);
										break;
									case "F":
										Motor.CrearParam(cmdComando,prow.NombreInterno,DbType.DateTime,0);
										break;
									case "C":
										Motor.CrearParam(cmdComando,prow.NombreInterno,DbType.String,0);
										break;
								}
						}
					}
					
					// The connection opens only after the parameters exist; F values are then
					// parsed from yyyy/MM/dd text.
					cnBD.Open();
					
					foreach(EVROLIN.HG.BD.ReporteDs.ParametroRow prow in bdReporte.dsReporte.Parametro)
					{
						if (prow.Destino==(byte)enumParamDestino.SQL)
						{
							if (prow.TipoDato== "F")
								Motor.ValorParam(cmdComando,prow.NombreInterno,DateTime.ParseExact(prow.Valor.ToString(),
									"yyyy/MM/dd",null));
							else
								Motor.ValorParam(cmdComando,prow.NombreInterno,prow.Valor);
						}
					}
					drSel = Motor.CrearDataReader(cmdComando);
					
					bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"Extración de Datos");
	
					// Columns are joined with no separator, and the separator is removed from the
					// growing line after each column: "12|3" and "AB" give "123AB".
					while(drSel.Read())
					{
						Linea.Remove(0,Linea.Length);
						for (i=0; i < drSel.FieldCount; i++)
						{
							Dato = drSel[i].ToString();
							Linea.Append(Dato);
							Linea.Replace(sKomodin,"");						
						}
						if(bCterEspeciales)
						{
							Linea = ReemplazarCaracteresEspeciales(Linea);
						}
						lsw.WriteLine(Linea);
					}
						
					drSel.Close();
					cmdComando.Dispose();
					
					lsw.Flush();
					
					// An empty result still ends as Terminado, with a no-data message and no
					// stored file.
					if (lstream.Length!=0)
					{
						if (cnBD.State == ConnectionState.Open)
							cnBD.Close();
						bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"Insertando Archivo");
						
						InsertarArchivo(CodPeticion,lstream,"TXT");
						bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Terminado,"Archivo Terminado");
					}
					else
					{
						bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Terminado,"Proceso Terminado(Sin Datos)");

                    }

                    lsw.Close();
					lstream.Close(); 
				}
				catch(Exception e)
				{
					bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Error,e.Message);
					return;
				}
				finally
				{
					if (cnBD.State == ConnectionState.Open)
						cnBD.Close();
				}
			}
			if (sTipo=="PR1")
			{
				bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Terminado,"Proceso Terminado");
			}
		}
	    #endregion

        #region Metodos Parametros XML AreaPersonal y Aviso

        /// <summary>
        /// Returns the Param at zero-based iIndex under the first PeticionReporte's Params: a
        /// DateTime from yyyy/MM/dd when TipoDato is F, otherwise the raw text. Cod must still
        /// parse as a decimal, and a missing element or out-of-range index throws.
        /// </summary>
        public static object ResultadoParametro(string sParamXML, int iIndex)
        {
            // iIndex: Orden de aparición del parámetro en el PamarXML

            decimal Cod;
            object oValor;
            string TipoDato;


            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(sParamXML);
            XmlNode PeticionR = xmldoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Param = PeticionR.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            Cod = decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            TipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString(); ;
            if (TipoDato == "F")
                oValor = System.DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = Param.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;

        }
        /// <summary>
        /// Counts Param elements at any depth.
        /// </summary>
        public static int NumeroParametrosXML(string sParamXML)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(sParamXML);
            XmlNodeList lParams = xmldoc.GetElementsByTagName("Param");
            return lParams.Count;
        }

        #endregion

        #region Metodos Excel

        /// <summary>
        /// Turns the temp text file into a workbook, one row per line and one cell per field split
        /// on separador. It saves the workbook to a path from the xlsx overload, which also
        /// replaces sPathArchivo with a new temp file; SaveAs writes over any template placed at
        /// that path.
        /// </summary>
        public string TextToExcel(char separador, string NomReporte, string NombreHoja  = "Datos")
        {
            SLDocument slDocGestionIndicadores = new SLDocument();

            slDocGestionIndicadores.RenameWorksheet(SLDocument.DefaultFirstSheetName, NombreHoja);

            using (var reader = new StreamReader(sPathArchivo))
            {
                int rowIndex = 1;

                while (!reader.EndOfStream)
                {
                    string[] csvLine = reader.ReadLine().Split(separador);

                    for (int i = 0; i < csvLine.Length; i++)
                    {
                        double dNumero = 0;

                        // Numeric only if it parses in the current culture and has no leading
                        // zero, except "0" itself. So "12.5" becomes a number, while "007" and
                        // "0.5" stay text. An empty field fails TryParse first, so index 0 is
                        // never read.
                        if ((double.TryParse(csvLine[i], out dNumero))&&(csvLine[i][0]!='0' || csvLine[i] == "0"))
                        { slDocGestionIndicadores.SetCellValueNumeric(rowIndex, i + 1, csvLine[i]); }
                        else { slDocGestionIndicadores.SetCellValue(rowIndex, i + 1, csvLine[i]); }
                    }

                    rowIndex++;
                }
            }

            string FilePath = inicializarGeneracionArchivo(NomReporte, enumTipoArchivo.xlsx);
            slDocGestionIndicadores.SaveAs(FilePath);

            return FilePath;
        }

        #endregion
    }
}
