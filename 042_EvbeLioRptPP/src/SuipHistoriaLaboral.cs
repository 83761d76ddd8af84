/*
 * Writes a semicolon-separated text report of employees' previous jobs, one line per row of a
 * query that joins employees, work-history entries, the entry's city, department and country, and
 * employment-link details. Inicializar stores the parameter XML, request code and flags and marks
 * the request as in process. Ejecutar binds four positional filters from that XML, streams the
 * rows to the report-tools helper, then closes and stores the file as "TXT". The request ends
 * marked finished, or marked in error with the exception text. Status is updated on row 1 and
 * every 500th row.
 */
using System;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.PP
{
	  /// <summary>
	  /// Report job run through the plain-file interface, built on the same pattern as the other
	  /// report classes here.
	  /// </summary>
	  public class SuipHistoriaLaboral : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {

        #region Declaracion de Variables
        /// <summary>
        /// Handles file creation, per-row writing, closing and storage, which must happen in that
        /// order.
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// Field so that the finally block can close it after the using block.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request code that every status change targets. It is set only in Inicializar.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Parameter XML read by position in ResultadoParametro; it must be set through Inicializar
        /// first.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Enables special-character replacement on each output line.
        /// </summary>
        bool bCterEspeciales = false;
        bool bArchivoBase = false;
        
        #endregion
        #region Constructor
        public SuipHistoriaLaboral(EVROLIN.HG.BD.Motor MotorBD)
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
        /// Ignores its argument and runs the report, for callers that pass a method with one object
        /// parameter.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            #region Declaracion de Localizacion de Variables
            StringBuilder sb = new StringBuilder();
            string NombreArchivo = "SuipHistoriaLaboral";
            string Proceso = "SuipHistoriaLaboral";           
            // Separator placed after every field except the last.
            string cSep = ";";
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
                        // Department code 11 is reported as 25, and the result is left-padded to
                        // two digits. City code 11001 is reported as 2. The city code is then
                        // padded to five characters, and SUBSTR with -3 keeps the last three:
                        // 11001 gives "002", and 5001 gives "05001", then "001". Only link rows
                        // with TIPOREG 2, the employee range, a LIKE match on cost centre and the
                        // scheme-group check are kept.
                        cmd.CommandText = "SELECT "+Motor.Sql.Owner()+ "DOMINIO_FRH('SUIP_TPDOC', CAST(E.CODTIPODOCUMENTO AS varchar(2))) AS TipoDocumento, E.NUMDOCUMENTO "+
                            ","+Motor.Sql.Owner()+ "ALIASNUMERO_FRH('SUIP_EMPTIPO', HL.EMPRESATIPO) AS "+
                            " EMPRESATIPO, HL.EMPRESA, HL.CARGO,"+Motor.Sql.Owner()+" ALIASNUMERO_FRH('SUIP_PAIS', CAST(D.CODPAIS AS varchar(10))) AS PAIS, HL.DIRECCION, HL.EMAIL, HL.TELEFONO, HL.FECHAINI, HL.FECHAFIN, "+
                            " LPAD ((case D.CODDEPARTAMENTO when 11 then 25 else D.CODDEPARTAMENTO end ),2,'0') as CODDEPARTAMENTO,"+Motor.Sql.Owner()+ " SUBSTR(lpad((case C.CODCIUDAD when 11001 then 2 else C.CODCIUDAD end) ,5,'0'),-3) as codciudad, HL.DEPENDENCIA "+
                            "FROM empleado_tpp e, "+
                            "CIUDAD_TH C, DEPARTAMENTO_TH D, PAIS_TH P, HISTORIALABORAL_TPP HL, VINCULACIONDET_TPP VD "+
                            "WHERE  E.CODEMPLEADO=HL.CODEMPLEADO AND E.CODEMPLEADO=VD.CODEMPLEADO AND HL.CODCIUDAD=C.CODCIUDAD AND C.CODDEPARTAMENTO=D.CODDEPARTAMENTO AND P.CODPAIS=D.CODPAIS AND VD.TIPOREG=2"+
                            " AND E.CODEMPLEADO between " + Motor.CrearParam(cmd, "EmpleadoIni") + " and " + Motor.CrearParam(cmd, "EmpleadoFin") +
                            " AND VD.CODCENTROCOSTO like " + Motor.CrearParam(cmd, "CentroCosto") +
                            " And Exists(  Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                            " Where eg.CodEsquema=vd.CodEsquema  " +
                            " And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquema") + " )";

                        #endregion
                        #region Asignacion de Parametros
                        // Binds by XML position: 0 scheme group, 1 cost centre, 2 first employee,
                        // 3 last employee.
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
                                string FechaInicio;
                                string FechaFin;

                                nRow++;
                                #region Actualizar % Carga
                                // Progress is written on rows 1, 500, 1000 and so on, not on every
                                // row.
                                if (nRow == 1 || (nRow % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nRow.ToString());
                                #endregion

                                // Columns 9 and 10 are FECHAINI and FECHAFIN. A non-null value is
                                // reparsed with the current culture and written as dd/MM/yyyy; a
                                // null becomes an empty field.
                                if (dr.IsDBNull(9)) FechaInicio = ""; else FechaInicio = DateTime.Parse(dr.GetValue(9).ToString()).ToString("dd/MM/yyyy");
                                if (dr.IsDBNull(10)) FechaFin = ""; else FechaFin = DateTime.Parse(dr.GetValue(10).ToString()).ToString("dd/MM/yyyy");

                                // The shared builder is emptied so that rows do not accumulate.
                                sb.Clear();
                                sb.Append(dr.GetValue(0)?.ToString() + cSep); //DOMINIO_FRH('SUIP_TPDOC', CAST(E.CODTIPODOCUMENTO AS varchar(2)))
                                // Columns 1 to 5 are read with GetString and so must be non-null
                                // text. The columns read through GetValue and ToString turn a
                                // database null into empty text.
                                sb.Append(dr.GetString(1) + cSep); //NUMDOCUMENTO
                                sb.Append(dr.GetString(2) + cSep); //EMPRESATIPO
                                sb.Append(dr.GetString(3) + cSep); //EMPRESA 
                                sb.Append(dr.GetString(4) + cSep);//CARGO
                                sb.Append(dr.GetString(5) + cSep); //PAIS
                                sb.Append(dr.GetValue(6)?.ToString() + cSep); //DIRECCION
                                sb.Append(dr.GetValue(7)?.ToString() + cSep); //EMAIL
                                sb.Append(dr.GetValue(8)?.ToString() + cSep); //TELEFONO
                                sb.Append(FechaInicio + cSep); //FECHAINI
                                sb.Append(FechaFin + cSep); //FECHAFIN
                                sb.Append(dr.GetValue(11)?.ToString() + cSep);//DEPARTAMENTO
                                sb.Append(dr.GetValue(12)?.ToString() + cSep);//CIUDAD
                                // Appended as an object with no separator after it, giving 14
                                // fields per line. A database null prints as empty text.
                                sb.Append(dr.GetValue(13)); //DEPENDENCIA

                                #region Escritura y Contadores
                                // The replacement's returned builder replaces sb.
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
                    // Closes the file, stores it for the request as "TXT", then marks the request
                    // finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    #region Actualizar estado de Peticion al Finalizar
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion
                }                
            }
            catch (Exception e)
            {
                // The exception is swallowed after logging; only the Error status and its
                // exception text report the failure.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection if it is still open, including after an exception.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        #endregion
        #region Implementacion de Interfaz

        /// <summary>
        /// Stores the settings that Ejecutar reads and sets the request to "Iniciando...". It has
        /// to be called before Ejecutar.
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
        /// Parses sParamXML each time and returns the Valor of the iIndex-th Param. Type "F" is
        /// parsed exactly as yyyy/MM/dd; other types are returned as the raw text. A non-numeric
        /// Cod or a missing node throws.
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
