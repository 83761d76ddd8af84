/*
 * Writes a semicolon-separated text report with one line per row of a query that joins employees,
 * birth and residence places, basic-study academic records and employment-link details. The caller
 * first calls Inicializar, which stores the parameter XML, the request code and the two output
 * flags, and marks the request as in process. Ejecutar then opens a connection, binds four filters
 * read by position from that XML, and streams each row through the report-tools helper. At the end
 * it marks the request finished, or marks it in error with the exception text. Progress is
 * recorded on the first row and on every 500th row.
 */
using System;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.PP
{
	   /// <summary>
	   /// Report job run through the plain-file interface; Motor, used for connections, commands
	   /// and parameters, comes from the base class.
	   /// </summary>
	   public class SuipFormacionBasica : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {

        #region Declaracion de Variables
        /// <summary>
        /// Owns the output file's lifecycle: inicializarGeneracionArchivo, then EscribirLinea per
        /// row, then TerminarGeneracionArchivo and InsertarArchivoPlano, in that order.
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block can still see the connection after the using block
        /// assigns it.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request whose status every CambiarEstado call updates; it is set only by Inicializar.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Set by Inicializar and parsed again on every ResultadoParametro call, so Inicializar
        /// must run before Ejecutar.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// When true, each built line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the file is
        /// created and stored under the same mode.
        /// </summary>
        bool bArchivoBase = false;
        
        #endregion
        #region Constructor
        public SuipFormacionBasica(EVROLIN.HG.BD.Motor MotorBD)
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
        /// The argument is ignored; this overload only lets the job be handed to code that expects
        /// a method taking one object.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            #region Declaracion de Localizacion de Variables
            StringBuilder sb = new StringBuilder();
            string NombreArchivo = "SuipFormacionBasica";
            string Proceso = "SuipFormacionBasica";
            // Field separator between columns, not a line break; EscribirLinea ends each line.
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
                        // The FRH functions, prefixed by the schema owner, turn internal codes
                        // into report codes. Nationality is 1 when the country code is 1,
                        // otherwise 2. LIBRETACLASE keeps only '1' to '3' and becomes empty
                        // otherwise. TITULO comes from PERIODOAPROBADO: 1 to 5 give '1', 6 to 9
                        // give '2', 10 and 11 give '3', anything else gives '0'; for example 7
                        // gives '2'. Only rows with TIPOREG 2 and study type 'B' are kept. The
                        // cost centre is matched with LIKE, so the value may carry wildcards.
                        cmd.CommandText = "SELECT  E.NOMBRE1, E.APELLIDO1, E.APELLIDO2 " +
                            "," + Motor.Sql.Owner() + " DOMINIO_FRH('SUIP_TPDOC', CAST(E.CODTIPODOCUMENTO AS varchar(2))) AS TipoDocumento, E.NUMDOCUMENTO, E.CODEMPLEADO " +
                            "," + Motor.Sql.Owner() + " ALIASNUMERO_FRH('SUIP_GENERO', E.SEXO )AS Genero, case E.CODPAISNACIONALIDAD when 1 then 1 else 2 end  as nacionalidad, case E.LIBRETACLASE when '1' then '1' when '2' then '2' when '3' then '3' else '' end  as LIBRETACLASE, LIBRETA, DISTRITO, FECHANACIMIENTO " +
                            "," + Motor.Sql.Owner() + " ALIASNUMERO_FRH('SUIP_CIUDAD', CAST(E.CODCIUDADNACIMIENTO AS varchar(10))) AS CIUDADNACIMIENTO, D.CODDEPARTAMENTO DEPTONACIMIENTO " +
                            "," + Motor.Sql.Owner() + " ALIASNUMERO_FRH('SUIP_PAIS', CAST(D.CODPAIS AS varchar(10))) AS PAISNACIMIENTO, TELEFONO, EMAIL, DIRECCION " +
                            "," + Motor.Sql.Owner() + " ALIASNUMERO_FRH('SUIP_CIUDAD', CAST(E.CODCIUDADRESIDENCIA AS varchar(10))) AS CIUDADRESIDENCIA, D2.CODDEPARTAMENTO DEPTORESIDENCIA " +
                            "," + Motor.Sql.Owner() + " ALIASNUMERO_FRH('SUIP_PAIS', CAST(D2.CODPAIS AS varchar(10))) AS PAISRESIDENCIA, A.PERIODOAPROBADO, case A.PERIODOAPROBADO when 1 then '1' when 2 then '1' when 3 then '1'when 4 then '1'when 5 then '1' when 6 then '2'when 7 then '2'when 8 then '2'when 9 then '2'when 10 then '3'when 11 then '3'else '0' end as TITULO, A.FECHAGRADO " +
                            "FROM EMPLEADO_TPP E,CIUDAD_TH C, DEPARTAMENTO_TH D, PAIS_TH P ,CIUDAD_TH C2,DEPARTAMENTO_TH D2, ACADEMICA_TPP A, VINCULACIONDET_TPP VD " +
                            "WHERE  A.CODEMPLEADO=E.CODEMPLEADO AND A.CODEMPLEADO=VD.CODEMPLEADO AND E.CODEMPLEADO=VD.CODEMPLEADO AND C.CODCIUDAD=E.CODCIUDADNACIMIENTO AND C.CODDEPARTAMENTO=D.CODDEPARTAMENTO AND C2.CODDEPARTAMENTO=D2.CODDEPARTAMENTO AND C2.CODCIUDAD=E.CODCIUDADRESIDENCIA AND P.CODPAIS=D.CODPAIS AND VD.TIPOREG=2 AND A.CODTIPOESTUDIO='B' " +
                            "AND E.CODEMPLEADO between " + Motor.CrearParam(cmd, "EmpleadoIni") + " and " + Motor.CrearParam(cmd, "EmpleadoFin") +
                            " AND VD.CODCENTROCOSTO like " + Motor.CrearParam(cmd, "CentroCosto") +
                            " And Exists(  Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                            " Where eg.CodEsquema=vd.CodEsquema  " +
                            " And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquema") + " )";

                        #endregion
                        #region Asignacion de Parametros
                        // Binding depends on position in the XML: Param 0 is the scheme group, 1
                        // the cost centre, and 2 and 3 the employee range. Reordering the XML
                        // would bind the wrong values.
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
                                string FechaNacimiento;
                                string Fechagrado;
                                nRow++;
                                #region Actualizar % Carga
                                // Limits status writes: rows 1, 500, 1000 and so on update the
                                // request, and the other rows do not.
                                if (nRow == 1 || (nRow % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nRow.ToString());
                                #endregion
                                // Indexes 11 and 23 are FECHANACIMIENTO and FECHAGRADO in the
                                // SELECT order. Each value is turned into text, reparsed with the
                                // current culture and rewritten as dd/MM/yyyy. A database null
                                // becomes an empty field.
                                if (dr.IsDBNull(11)) FechaNacimiento = ""; else FechaNacimiento = DateTime.Parse(dr.GetValue(11).ToString()).ToString("dd/MM/yyyy");
                                if (dr.IsDBNull(23)) Fechagrado = ""; else Fechagrado = DateTime.Parse(dr.GetValue(23).ToString()).ToString("dd/MM/yyyy");

                                // One builder is reused for every row, so it must be cleared
                                // before the row is appended.
                                sb.Clear();
                                // GetString is used for columns 0, 1, 4 and 6, which must
                                // therefore be non-null strings. The other columns use GetValue
                                // and ToString, which gives empty text for a database null. Column
                                // 5, CODEMPLEADO, is not written.
                                sb.Append(dr.GetString(0) + cSalto); //NOMBRE1
                                sb.Append(dr.GetString(1) + cSalto); //APELLIDO1
                                sb.Append(dr.GetValue(2)?.ToString() + cSalto); //APELLIDO2
                                sb.Append(dr.GetValue(3)?.ToString() + cSalto); //tipodocumento
                                sb.Append(dr.GetString(4) + cSalto); //NUMDOCUMENTO
                                sb.Append(dr.GetString(6) + cSalto); //GENERO
                                sb.Append(dr.GetValue(7)?.ToString() + cSalto);//NACIONALidad
                                sb.Append(dr.GetValue(8)?.ToString() + cSalto); //LIBRETACLASE
                                sb.Append(dr.GetValue(9)?.ToString() + cSalto); //LIBRETA
                                sb.Append(dr.GetValue(10)?.ToString() + cSalto); //DISTRITO
                                sb.Append(FechaNacimiento + cSalto); //FECHANACIMIENTO
                                sb.Append(dr.GetValue(12)?.ToString() + cSalto);//CIUDADNACIMIENTO
                                // Pads the department code to two characters, so 5 becomes "05".
                                sb.Append(Funcion.LPad(dr.GetValue(13).ToString(), 2, '0') + cSalto); //DEPTONACIMIENTO
                                sb.Append(dr.GetValue(14)?.ToString() + cSalto); //PAISNACIMIENTO
                                sb.Append(dr.GetValue(15)?.ToString() + cSalto); //TELEFONO
                                sb.Append(dr.GetValue(16)?.ToString() + cSalto); //EMAIL
                                sb.Append(dr.GetValue(17)?.ToString() + cSalto); //DIRECCION
                                sb.Append(dr.GetValue(18)?.ToString() + cSalto);//CIUDADRESIDENCIA
                                sb.Append(dr.GetValue(19)?.ToString() + cSalto); //DEPTORESIDENCIA
                                sb.Append(dr.GetValue(20)?.ToString() + cSalto); //PAISRESIDENCIA
                                sb.Append(dr.GetValue(21)?.ToString() + cSalto); //PERIODOAPROBADO
                                sb.Append(dr.GetValue(22)?.ToString() + cSalto); //TITULO
                                // The last field has no trailing separator, so a line has 23
                                // fields and 22 semicolons.
                                sb.Append(Fechagrado); //FECHAGRADO
                                

                                #region Escritura y Contadores
                                // The replacement returns a builder, so sb is reassigned with the
                                // result.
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
                    // The file is closed before it is inserted under the request code with type
                    // "TXT". Only then is the request marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    #region Actualizar estado de Peticion al Finalizar
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    #endregion
                }                
            }
            catch (Exception e)
            {
                // The exception is not rethrown; the caller learns of a failure only through the
                // request's Error status, which carries the full exception text.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Also runs after failures inside the using block, closing the connection if it is
                // still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        #endregion
        #region Implementacion de Interfaz

        /// <summary>
        /// Must run before Ejecutar. It recreates the request helper and sets the status to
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
        /// Reloads the XML and takes the Param node at the given index under Params in the first
        /// PeticionReporte element. When TipoDato is "F", Valor is parsed with the exact pattern
        /// yyyy/MM/dd into a DateTime; otherwise it is returned as text. Cod must parse as a
        /// decimal or the call throws. An index past the last Param leaves nodDatos null and the
        /// next access throws.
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
