/*
 * Builds a semicolon-separated flat file of staff movements for one payroll run and month, and
 * records its progress against a report request. Inicializar must run first: it stores the
 * request's parameter XML, request code and flags that Ejecutar and ResultadoParametro read later.
 * Ejecutar reads its filters from that XML by position and runs one grouped query. It writes one
 * line per result row through HerramientasReportes, then stores the finished file. The request
 * moves through the states Proceso, Terminado or Error as it goes.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
// using EvbeLio.CL.Modelo.Models.SuipNovedades; (no part declares this namespace)
// using EvbeLio.CL.Modelo.Modelo; (no part declares this namespace)
// using EvbeLio.HG.Modelo.Modelo; (no part declares this namespace)
using static EVROLIN.HG.BD.UtilRptBD;

namespace EvbeLio.Rpt.CL
{

    #region  REPORTE SUIP NOVEDADES
    /// <summary>
    /// Runs one report request per instance, because the request code, parameter XML and flags are
    /// held in fields shared by Inicializar and Ejecutar.
    /// </summary>
    public class SuipNovedades : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Generates the file: it is started, fed line by line, finished and then stored against
        /// the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Held as a field so the finally block in Ejecutar can still reach the connection that the
        /// using statement opened.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Updates the request's state and progress message.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion = new UtilHG();
        private UtilRptBD Util;

        //Datos de la petición
        private long CodPeticion;
        /// <summary>
        /// Parameter XML from Inicializar, parsed again on each ResultadoParametro call.
        /// </summary>
        private string sParamXML = "";
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Builds the helper objects on the same Motor as the base class, so they share the
        /// database engine and its SQL dialect.
        /// </summary>
        public SuipNovedades(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Matches the void(object) shape used by thread-start and thread-pool callbacks; the
        /// argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {   Ejecutar(); }
        /// <summary>
        /// Runs the query, writes each row as a line, stores the file and sets the request's final
        /// state. Any exception is logged and turns the request into Error with the full exception
        /// text.
        /// </summary>
        public void Ejecutar()
        {
            StringBuilder sb = new StringBuilder();
            string sIdentificacion = "SuipNovedades";
            string sNombreArchivo = "SuipNovedades";
            // Default only; it is replaced by parameter 4 before any line is written, and that
            // value fills two fixed columns of every line.
            string sCaracter = ";";
            // Field separator between all columns; a separator also follows the last column.
            string sSeparador = ";";
            decimal iRegistro = 0;

            try
            {
                //Configuración Inicial
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Called before any EscribirLinea so lines go to a started file;
                    // TerminarGeneracionArchivo and InsertarArchivoPlano close the sequence.
                    prcHerramientas.inicializarGeneracionArchivo(sIdentificacion, sNombreArchivo, bArchivoBase);

                    using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
                    {
                        // The owner prefix is joined before the DOMINIO_FRH and ALIASNUMERO_FRH
                        // functions so they resolve in the configured schema. The query keeps
                        // links hired in the month, links with a confirmed retirement settled in
                        // the month, or links with situation 2. INGRESO and SUBTIPO_NOVEDAD test
                        // those same cases in the same order: a link both hired and retired in the
                        // month gets '1' and '102'. DEVENGADO sums the type 'I' settlement values
                        // for the payroll code, grouped per link. COORDINACION is 'T' when the
                        // link has a PRICO periodic entry.
                        cmdConsulta.CommandText = @"SELECT  EV.NOMBRES, EV.apellido1, EV.apellido2, " + Motor.Sql.Owner() + @"DOMINIO_FRH('SUIP_TPDOC', CAST(EV.CODTIPODOCUMENTO AS varchar(2))) AS TipoDocumento, 
                                            EV.NUMDOCUMENTO, VC.CODCARGOEMPRESA, 
                                            VC.CARGOEMPRESA, 
                                            VC.GRADO, 
                                            VC.CODCARGONIVEL, 
                                            VC.CODCARGO,
                                            VC.CARGO," + Motor.Sql.Owner() + @"DOMINIO_FRH('SUIP_NIVEL', CAST(VC.CODCARGONIVEL AS varchar(2))) AS NIVELORIGINAL,
                                            EM.EMPRESA,
                                            D.DEPENDENCIA,
                                            case when(SELECT NP.CODCONCEPTO FROM NOVPERIODICA_TCL NP WHERE VD.NUMVINCULACION=NP.NUMVINCULACION AND CODCONCEPTO='PRICO') is null then 'F' else 'T' end COORDINACION , 
                                            (SELECT FECHAINI FROM  NOVPERIODICA_TCL NP WHERE VD.NUMVINCULACION=NP.NUMVINCULACION AND CODCONCEPTO='PRICO') FECHANOVEDAD,
                                            (SELECT CODACTOADMINISTRATIVO FROM  NOVPERIODICA_TCL NP WHERE VD.NUMVINCULACION=NP.NUMVINCULACION AND CODCONCEPTO='PRICO') CODACTOADMINISTRATIVO,
                                            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SUIP_CODESQ', vd.CODESQUEMA) AS TipoEmpleado, " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SUIP_ESTRUC', D.CODESTRUCTURA) AS  TIPOPLANTA,
                                            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SUIP_NIVCONT', VD.CODNIVELCONTRATACION) AS  CODNIVELCONTRATACION,
                                            VD.BASICO AS SALARIO, SUM(L.VALOR) AS DEVENGADO, 
                                            case VD.HORASTRAB WHEN 240 THEN '8' ELSE '4' END AS JORNADALAB,
                                            case when (v.FECHAINGRESONOMINA BETWEEN " + Motor.CrearParam(cmdConsulta, "FechaIni", DbType.Date, 0) + @" AND " + Motor.CrearParam(cmdConsulta, "FechaFin", DbType.Date, 0) + @") 
                                            THEN '1'
                                            ELSE	case WHEN (v.RETIROFECHALIQ BETWEEN " + Motor.NombreParam("FechaIni") + @" AND " + Motor.NombreParam("FechaFin") + @" AND V.RETIROCONFIRMADO='S') then '2' ELSE '3' END END AS INGRESO,
                                            
                                            case when (v.FECHAINGRESONOMINA BETWEEN " + Motor.CrearParam(cmdConsulta, "FechaIni", DbType.Date, 0) + @" AND " + Motor.CrearParam(cmdConsulta, "FechaFin", DbType.Date, 0) + @") 
                                            THEN '102'
                                            ELSE	case WHEN (v.RETIROFECHALIQ BETWEEN " + Motor.NombreParam("FechaIni") + @" AND " + Motor.NombreParam("FechaFin") + @" AND V.RETIROCONFIRMADO='S') then '203' ELSE '304' END END AS SUBTIPO_NOVEDAD
                                            FROM  EMPLEADO_VIPP EV, vinculaciondet_tpp vd, vinculacion_tpp v, VINCULACIONCARGOEMPRESA_VIPP VC, 
                                            EMPRESA_TPP EM, DEPENDENCIA_TEO D,  LIQUIDACION_TCL L,  ESTRUCTURA_TEO ES
                                            WHERE V.CODEMPLEADO=EV.CODEMPLEADO AND V.CODEMPLEADO=VD.CODEMPLEADO AND L.NUMVINCULACION=V.NUMVINCULACION AND VD.NUMVINCULACION=VC.NUMVINCULACION AND VD.NUMVINCULACION=L.NUMVINCULACION
                                            AND VD.VINCULACIONDET=VC.VINCULACIONDET AND D.CODDEPENDENCIA=VD.CODDEPENDENCIA AND D.CODESTRUCTURA=ES.CODESTRUCTURA AND VD.TIPOREG=2 AND EM.CODEMPRESA=1 AND L.TIPOCONCEPTO='I'  AND ((v.FECHAINGRESONOMINA BETWEEN " + Motor.NombreParam("FechaIni") + @" AND " + Motor.NombreParam("FechaFin") + @" ) 
                                            OR (v.RETIROFECHALIQ BETWEEN " + Motor.NombreParam("FechaIni") + @" AND " + Motor.NombreParam("FechaFin") + @" AND V.RETIROCONFIRMADO='S') 
                                            OR  (vd.codsituacionlaboral=2))  
                                            AND VD.CODCENTROCOSTO like " + Motor.CrearParam(cmdConsulta, "CentroCosto") + @"
                                            And Exists(
                                                        Select 'X'
                                                        From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp
                                                        Where eg.CodEsquema=vd.CodEsquema 
                                                        And gp.CodProcedencia=l.CodProcedencia 
                                                        And eg.CodEsquemaGrupo="+ Motor.CrearParam(cmdConsulta, "Esquema") + @"
                                                        And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdConsulta, "Procedencias") + @"
                                                       )
                                            AND VD.CODESQUEMA=" + Motor.CrearParam(cmdConsulta, "Esquema") + @" AND L.CODNOMINA = " + Motor.CrearParam(cmdConsulta, "Liquidacion") + @" group by ev.nombres, EV.apellido1,EV.apellido2,EV.NUMDOCUMENTO,EV.CODTIPODOCUMENTO,VC.CODCARGOEMPRESA, VC.CARGOEMPRESA, 
                                            VC.GRADO, VC.CODCARGONIVEL,VC.CODCARGO,VC.CARGO,VC.GRADO,EM.EMPRESA,D.DEPENDENCIA,
                                            VD.NUMVINCULACION,V.NUMVINCULACION, 
                                            VD.CODESQUEMA,D.CODESTRUCTURA,VD.CODNIVELCONTRATACION,
                                            VD.BASICO,VD.TIPOREG,VD.HORASTRAB,v.FECHAINGRESONOMINA,v.RETIROFECHALIQ,V.RETIROCONFIRMADO,vd.codsituacionlaboral";

                        // Parameter 3 serves twice, as the period and as the payroll code bound to
                        // Liquidacion. Its text must start with four year digits followed by two
                        // month digits.
                        string sPeriodo = ResultadoParametro(3).ToString();

                        // Characters 0-3 give the year and 4-5 the month; a shorter or non-numeric
                        // value throws here and the request ends in Error.
                        int iAnio = int.Parse(sPeriodo.Substring(0, 4));
                        int iMes = int.Parse(sPeriodo.Substring(4, 2));

                        // The range covers the whole month. For month 02 of a non-leap year,
                        // DaysInMonth returns 28, so FechaFin is day 28.
                        DateTime iIni = new DateTime(iAnio, iMes, 1);
                        DateTime iFin = new DateTime(iAnio, iMes, DateTime.DaysInMonth(iAnio, iMes));

                        // Parameters are bound by position in the request XML: 0 scheme group, 1
                        // procedence group, 2 cost centre, 3 payroll code. The cost centre is
                        // compared with LIKE, so SQL wildcards in it widen the match.
                        Motor.ValorParam(cmdConsulta, "Esquema", ResultadoParametro(0));
                        Motor.ValorParam(cmdConsulta, "Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmdConsulta, "CentroCosto", ResultadoParametro(2));                    
                        Motor.ValorParam(cmdConsulta, "Liquidacion", ResultadoParametro(3));
                        sCaracter = ResultadoParametro(4).ToString();

                        Motor.ValorParam(cmdConsulta, "FechaIni", iIni);
                        Motor.ValorParam(cmdConsulta, "FechaFin", iFin);


                        // Column indexes below follow the SELECT order: 0-4 names and document,
                        // 5-11 post data, 12 company, 13 dependency, 14-16 PRICO data, 17-19
                        // aliases, 20 salary, 21 accrued, 22 working day, 23 INGRESO, 24 subtype.
                        using (IDataReader drdConsulta = cmdConsulta.ExecuteReader())
                        {
                            string FECHANOVEDAD;


                            while (drdConsulta.Read())
                            {
                                // Counts rows only to report progress.
                                iRegistro++;

                                // Updates the request at row 1 and then at rows 500, 1000, 1500
                                // and so on, which limits state writes on large results.
                                if ((iRegistro == 1) || (iRegistro % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRegistro.ToString());

                                // FECHANOVEDAD comes from the PRICO subquery and is null when the
                                // link has none; the value is written as an empty field. Otherwise
                                // the value is turned into text, parsed back with the current
                                // culture and reformatted as day/month/year.
                                if (drdConsulta.IsDBNull(15))
                                    FECHANOVEDAD = "";
                                else
                                    FECHANOVEDAD = DateTime.Parse(drdConsulta.GetValue(15).ToString()).ToString("dd/MM/yyyy");

                                //Escritura del WriteLine
                                sb.Clear();
                                // Columns read with GetString need a non-null text value; a null
                                // there throws, and the catch marks the request Error.
                                sb.Append(drdConsulta.GetString(0) + sSeparador);
                                sb.Append(drdConsulta.GetString(1) + sSeparador);
                                sb.Append(drdConsulta.GetValue(2)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(3)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetString(4) + sSeparador);
                                // Parameter 4 is inserted as a fixed column between the document
                                // number and the post code, and again after the level code.
                                sb.Append(sCaracter + sSeparador);
                                sb.Append(drdConsulta.GetString(5) + sSeparador);
                                sb.Append(drdConsulta.GetString(6) + sSeparador);                            
                                sb.Append(drdConsulta.GetValue(7)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(8)?.ToString() + sSeparador);
                                sb.Append(sCaracter + sSeparador);
                                sb.Append(drdConsulta.GetValue(9)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(10)?.ToString() + sSeparador);
                                // Grade is written a second time, after the post name.
                                sb.Append(drdConsulta.GetValue(7)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(11)?.ToString() + sSeparador);
                                // Two fixed 'F' columns precede the company name.
                                sb.Append("F"  + sSeparador);
                                sb.Append("F" + sSeparador);
                                sb.Append(drdConsulta.GetString(12) + sSeparador);
                                // The dependency name fills two consecutive columns.
                                sb.Append(drdConsulta.GetString(13) + sSeparador);
                                sb.Append(drdConsulta.GetString(13) + sSeparador);
                                sb.Append(drdConsulta.GetValue(14)?.ToString() + sSeparador);
                                // An empty column sits between COORDINACION and the novelty date.
                                sb.Append(sSeparador);
                                sb.Append(FECHANOVEDAD + sSeparador);
                                sb.Append(drdConsulta.GetValue(16)?.ToString() + sSeparador);
                                // Each alias value is written twice in a row: employee type, plant
                                // type and hiring level.
                                sb.Append(drdConsulta.GetValue(17)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(17)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(18)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(18)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(19)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(19)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(20)?.ToString() + sSeparador);
                                sb.Append(drdConsulta.GetValue(21)?.ToString() + sSeparador);                                                        
                                // Constant '1' precedes INGRESO and the subtype. The working day,
                                // 8 when HORASTRAB is 240 and 4 otherwise, closes the line twice.
                                sb.Append("1"+ sSeparador);
                                sb.Append(drdConsulta.GetValue(23)?.ToString()+ sSeparador);                            
                                sb.Append(drdConsulta.GetValue(24)?.ToString()+ sSeparador);
                                sb.Append(drdConsulta.GetValue(22)?.ToString()+ sSeparador);
                                sb.Append(drdConsulta.GetValue(22)?.ToString()+ sSeparador);

                                // The helper returns the builder to use, so the result is assigned
                                // back to sb.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // Gets the current row before its line is written.
                                prcHerramientas.GenerarNodoGuia(drdConsulta);
                                prcHerramientas.EscribirLinea(sb, true, false,0);

                            };
                        }
                    }

                    //TERMINAR ARCHIVO
                    prcHerramientas.TerminarGeneracionArchivo();
                    // Stores the generated file under the request code with type "TXT" once the
                    // file has been finished.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT",null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logs first, then records the whole exception text as the request's error
                // message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only when it exists and is still open, so a failure before
                // the connection was created does not throw again here.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        #region PARAMETROS
        /// <summary>
        /// Must be called before Ejecutar. It sets the request code and parameter XML, copies the
        /// flags into the fields Ejecutar reads, and marks the request as started.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;            
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A fresh PeticionBD replaces the one built in the constructor before the first state
            // change.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns parameter number iIndex (zero-based) of the request as a DateTime when its
        /// TipoDato is "F", and as text otherwise. The XML is loaded again on every call.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodParam;
            object Resultado;
            string sTipoDato;

            //Recuperar XMLFilter otrogado por el motor
            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);

            //Buscar el nodo que contiene los filtros
            XmlNode xmlNodo = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Param = xmlNodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodParam = decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            sTipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString();

            // Date parameters must use the exact year/month/day pattern with slashes; any other
            // text throws a FormatException.
            if (sTipoDato == "F")
                Resultado = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = Param.SelectSingleNode("Valor").InnerText.ToString();
            
            return Resultado;

        }
        #endregion
    }

}
#endregion
