/*
 * Writes a semicolon-separated text report of employees' languages, one line per employee,
 * language and skill combination, with the level chosen by the percentage range it falls in.
 * Inicializar stores the parameter XML, request code and flags and marks the request as in
 * process. Ejecutar binds four positional filters, streams the rows sorted by document number to
 * the report-tools helper, then closes and stores the file. The request ends marked finished or in
 * error.
 */
using System;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.PP
{
	   /// <summary>
	   /// Language report job run through the plain-file interface, using Motor from the base class
	   /// for database access.
	   /// </summary>
	   public class SuipIdioma : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {

        #region Declaracion de Variables
        /// <summary>
        /// Drives the output file: initialise, write each line, terminate, then insert.
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// Field rather than local so the finally block can check its state.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Target of every status update; it is assigned only by Inicializar.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Holds the parameter XML that ResultadoParametro parses on each call.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// When true, lines go through ReemplazarCaracteresEspeciales before being written.
        /// </summary>
        bool bCterEspeciales = false;
        bool bArchivoBase = false;
        
        #endregion

        #region Constructor
        public SuipIdioma(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }
        #endregion

        #region Metodos
        /// <summary>
        /// Runs the report and ignores the argument, matching callers that pass one object.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            #region Declaracion de Localizacion de Variables
            StringBuilder sb = new StringBuilder();
            
            string NombreArchivo = "SuipIdioma";
            string Proceso = "SuipIdioma";
            // Column separator placed between fields; EscribirLinea handles line endings.
            string cSalto = ";";
            decimal nRow = 0;
            #endregion

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(NombreArchivo, Proceso, bArchivoBase);

                    #region Armando Comando SQL del DataReader
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        #region Armando CommandSQL
                        // The level row is the one whose PORCINFERIOR to PORCSUPERIOR range
                        // contains the employee's percentage. For example, 75 selects the level
                        // whose range covers 75, and a percentage outside every range drops the
                        // row. Codes are mapped through the FRH functions. ORDER BY NUMDOCUMENTO
                        // keeps all rows of one document together. Unlike the other reports, the
                        // EXISTS subquery reads only the scheme-group table.
                        cmd.CommandText = "SELECT " + Motor.Sql.Owner() + "DOMINIO_FRH('SUIP_TPDOC', CAST(E.CODTIPODOCUMENTO AS varchar(2))) AS TipoDocumento, E.NUMDOCUMENTO, E.CODEMPLEADO" +
                            "," + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SUIP_IDIOMA', I.CODIDIOMA) AS " +
                            " CODIDIOMA," + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SUIP_IDIDEZ', ID.CODIDIOMADESTREZA ) AS " +
                            " CODIDIOMADESTREZA, IDN.CODIDIOMANIVEL from empleado_tpp e, "+
                            "idiomaempleado_tpp IE, idioma_tpp i,IDIOMADESTREZA_TPP ID, VINCULACIONDET_TPP VD, IDIOMANIVEL_TPP IDN where E.CODEMPLEADO=IE.CODEMPLEADO AND E.CODEMPLEADO=VD.CODEMPLEADO"+
                            " and IE.CODIDIOMA=I.CODIDIOMA AND ID.CODIDIOMADESTREZA=IE.CODIDIOMADESTREZA AND IE.PORCENTAJE between IDN.PORCINFERIOR and IDN.PORCSUPERIOR AND VD.TIPOREG=2"+ 
                            " AND E.CODEMPLEADO between " + Motor.CrearParam(cmd, "EmpleadoIni") + " and " + Motor.CrearParam(cmd, "EmpleadoFin")+
                            " AND VD.CODCENTROCOSTO like " + Motor.CrearParam(cmd, "CentroCosto") +
                            " And Exists(   Select 'X' From EsquemaGrupoDet_TCL eg   Where eg.CodEsquema=vd.CodEsquema  " +
                            "  And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquema") + " )  ORDER BY E.NUMDOCUMENTO";

                        #endregion
                        #region Asignacion de Parametros
                        // Positional binding: 0 scheme group, 1 cost-centre LIKE pattern, 2 and 3
                        // the inclusive employee range.
                        Motor.ValorParam(cmd, "Esquema", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "EmpleadoIni", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "EmpleadoFin", ResultadoParametro(3));

                        #endregion
                        #region Ejecucion de Query Principal y Escritura de Datos

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                nRow++;
                                #region Actualizar % Carga
                                // Status is written on row 1 and every 500th row after it.
                                if (nRow == 1 || (nRow % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nRow.ToString());
                                #endregion
                                // The builder is shared across rows and is cleared first.
                                sb.Clear();
                                sb.Append(dr.GetValue(0)?.ToString() + cSalto); //TipodocumentoID
                                // NUMDOCUMENTO uses GetString, so it must be non-null; column 2,
                                // CODEMPLEADO, is selected but not written.
                                sb.Append(dr.GetString(1) + cSalto); //NUMDOCUMENTO
                                sb.Append(dr.GetValue(3)?.ToString() + cSalto); //CODIDIOMA
                                sb.Append(dr.GetValue(4)?.ToString() + cSalto); //CODIDIOMADESTREZA
                                // Last of five fields, appended as an object with no trailing
                                // separator; a database null prints as empty text.
                                sb.Append(dr.GetValue(5)); //CODIDIOMANIVEL

                                #region Escritura y Contadores
                                // The replacement's result replaces sb before writing.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                                #endregion
                            }
                            #endregion
                        }
                    }
                    #endregion
                    // The file is closed before being stored under the request as "TXT", and only
                    // then is the request marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    #region Actualizar estado de Peticion al Finalizar
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion
                }                
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown; the request's Error status carries the
                // exception text.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection if it is still open after success or failure.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        #endregion

        #region Implementacion de Interfaz

        /// <summary>
        /// Must precede Ejecutar. It replaces the request helper and marks the request
        /// "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the Param at iIndex, parsed as a yyyy/MM/dd date when TipoDato is
        /// "F" and as text otherwise. Bad Cod text or a missing Param throws.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal CodParam;
            Object vValor;
            string TipoDato;
            #region Extraccion de datos de Parametro

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            System.Xml.XmlNode nodSolicitud = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode nodDatos = nodSolicitud.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            CodParam = Decimal.Parse(nodDatos.SelectSingleNode("Cod").InnerText);
            TipoDato = nodDatos.SelectSingleNode("TipoDato").InnerText.ToString();
            if (TipoDato == "F")
                vValor = DateTime.ParseExact(nodDatos.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = nodDatos.SelectSingleNode("Valor").InnerText.ToString();


            #endregion
            return vValor;

        }
        #endregion
    }
}
