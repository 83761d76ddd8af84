/*
 * Builds a semicolon-separated CSV listing job occurrences with position, school, employee
 * identity and name, contract level and plant type. Inicializar stores the request XML, request
 * code and flags. Ejecutar writes a fixed header line, turns the five positional parameters into
 * typed filter values and queries the vinculation details that match them. Each row becomes one
 * eight-field line written through HerramientasReportes. The file is finished and registered as
 * CSV only when at least one row was read; the request ends finished either way, or in the Error
 * state if an exception occurs.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using EVROLIN.HG.Comun;
using System.Runtime.Serialization.Json;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class OcurrenciasConsolidado : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Output helper that starts, writes, finishes and registers the CSV.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// A field, so the finally block can test and close it after the using block or an
        /// exception.
        /// </summary>
        System.Data.IDbConnection cnBD;
        /// <summary>
        /// Request-status writer; Inicializar replaces it with a new instance.
        /// </summary>
        PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.UtilHG Funcion;
        UtilRptBD Util;
        long CodPeticion;
        /// <summary>
        /// Filled by Inicializar; ResultadoParametro reparses it on each call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Applies ReemplazarCaracteresEspeciales to the header and to every row when true.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed to both the file start and the file registration.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD"></param>
        public OcurrenciasConsolidado(Motor MotorBD) : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(Motor);
            this.bdPeticion = new PeticionBD(Motor);
            Funcion = new EVROLIN.HG.Comun.UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Drops its argument and runs Ejecutar, so the work fits a callback that takes one object.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNomArchivo = "InformeOcurrenciasConsolidado";
            string sNomReporte = "VINCULACIONDET_TPP";
            System.Text.StringBuilder sLinea = new System.Text.StringBuilder();
            // Counts the rows read; it drives the progress messages and decides whether the file
            // is registered.
            decimal i = 0;
            string sDatoSeparador = ";";
            string sCODDEPENDENCIA;
            DateTime dtFECHAINI=new DateTime();
            decimal decCODPLANTAVIABILIZADATIPO;
            decimal decCODOCURRENCIAINI;
            decimal decCODOCURRENCIAFIN;
            // Receives the count returned when the header is written; the row writes that follow
            // use the overload that returns nothing.
            long lLineCount=0;

            //------------------------------------
            //   Get datos del archivo
            //------------------------------------
            try
            {
                using (cnBD = Motor.CrearConnection())//Apertura conexion
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sNomArchivo, sNomReporte, bArchivoBase);
                    //Encabezado del archivo csv
                    sLinea.Clear();
                    // Eight titles, each followed by a semicolon, so the header ends with a
                    // separator just as every row does.
                    sLinea.Append("Cargo;Descripcion del Cargo;Numero de Ocurrencia;Colegio;Numero de Identificacion;Nombre y Apellido del Funcionario;Tipo Vinculacion (Nivel Contratacion);Tipo Recurso" + sDatoSeparador);
                    if (bCterEspeciales)
                        sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);//Caracteres especiales
                    //Grabar encabezado
                    lLineCount = prcHerramientas.EscribirLinea(sLinea, true, true, lLineCount);

                    // All five parameters are converted before the command is built, so a bad
                    // value fails before any query runs. Parameter 1 goes through ToString and
                    // DateTime.Parse, which accepts either the DateTime a TipoDato F entry yields
                    // or date text. Parameters 2 to 4 must be numeric text, or Decimal.Parse
                    // throws.
                    sCODDEPENDENCIA = ResultadoParametro(0).ToString();
                    dtFECHAINI = DateTime.Parse(ResultadoParametro(1).ToString());
                    decCODPLANTAVIABILIZADATIPO = Decimal.Parse(ResultadoParametro(2).ToString());
                    decCODOCURRENCIAINI = Decimal.Parse(ResultadoParametro(3).ToString());
                    decCODOCURRENCIAFIN = Decimal.Parse(ResultadoParametro(4).ToString());

                    using (IDbCommand Command = Motor.CrearCommand(cnBD))
                    {
                        //Armar la sentencia SQL
                        Command.CommandText = "" +
                                            @"SELECT 
                                         VD.CODCARGOEMPRESA, 
                                         CE.CARGOEMPRESA, 
                                         VD.CODOCURRENCIA, 
                                         DEP.DEPENDENCIA ,
                                         EV.NUMDOCUMENTO, 
                                         EV.EMPLEADO, 
                                         VD.FECHAINI, 
                                         VD.FECHAFIN, 
                                         NC.NIVELCONTRATACION, 
                                         PVT.PLANTAVIABILIZADATIPO 
                                     FROM VINCULACIONDET_TPP VD 
                                         INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=VD.NUMVINCULACION 
                                         INNER JOIN EMPLEADO_VIPP EV ON VD.CODEMPLEADO=EV.CODEMPLEADO 
                                         INNER JOIN CARGOEMPRESA_TPP CE ON VD.CODCARGOEMPRESA=CE.CODCARGOEMPRESA 
                                         INNER JOIN CARGODEPOCURRENCIA_TEO CDO ON VD.CODOCURRENCIA=CDO.CODOCURRENCIA 
                                         INNER JOIN DEPENDENCIA_TEO D ON CDO.CODDEPENDENCIA=D.CODDEPENDENCIA 
                                         INNER JOIN DEPENDENCIA_TEO DEP ON DependenciaGobiernaXTipo_FREO(CDO.CODDEPENDENCIA,4)=DEP.CODDEPENDENCIA 
                                         INNER JOIN NIVELCONTRATACION_VRPP NC ON VD.CODNIVELCONTRATACION=NC.CODNIVELCONTRATACION 
                                         INNER JOIN PLANTAVIABILIZADATIPO_TH PVT ON CDO.CODPLANTAVIABILIZADATIPO=PVT.CODPLANTAVIABILIZADATIPO 
                                         WHERE VD.TIPOREG=2 AND V.CODVINCULACIONESTADO=1 
                                         AND D.CODDEPENDENCIA LIKE " + Motor.CrearParam(Command, "CODDEPENDENCIA") + @" 
                                         AND VD.FECHAINI <= " + Motor.CrearParam(Command, "FECHAINI") + @" 
                                         AND PVT.CODPLANTAVIABILIZADATIPO = " + Motor.CrearParam(Command, "CODPLANTAVIABILIZADATIPO") + @" 
                                         AND VD.CODOCURRENCIA BETWEEN " + Motor.CrearParam(Command, "CODOCURRENCIAINI") + @" AND " + Motor.CrearParam(Command, "CODOCURRENCIAFIN") + @" 
                                         ORDER BY VD.CODOCURRENCIA, V.FECHAINGRESOEMPRESA";

                        // The query keeps detail records with TIPOREG 2 whose vinculation has
                        // state 1. The dependency pattern is applied to the occurrence's own
                        // dependency D, while the name written comes from DEP, the dependency
                        // returned by DependenciaGobiernaXTipo_FREO for 4. FECHAINI keeps records
                        // starting on or before the given date, and the occurrence bounds are
                        // inclusive, so 100 to 200 includes both 100 and 200.
                        Motor.ValorParam(Command, "CODDEPENDENCIA", sCODDEPENDENCIA);
                        Motor.ValorParam(Command, "FECHAINI", dtFECHAINI);
                        Motor.ValorParam(Command, "CODPLANTAVIABILIZADATIPO", decCODPLANTAVIABILIZADATIPO);
                        Motor.ValorParam(Command, "CODOCURRENCIAINI", decCODOCURRENCIAINI);
                        Motor.ValorParam(Command, "CODOCURRENCIAFIN", decCODOCURRENCIAFIN);


                        //Ejecutar Query
                        using (IDataReader drDatos = Command.ExecuteReader())
                        {
                            while (drDatos.Read())
                            {
                                i += 1;
                                // Reports progress at row 1 and at every 500th row after that.
                                if (i == 1 || i % 500 == 0)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + i.ToString());
                                }

                                // The builder that held the header is reused, so it is cleared
                                // before each row.
                                sLinea.Clear();//Row
                                sLinea.Append(drDatos.GetValue(0)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(1)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(2)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(3)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(4)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(5)?.ToString() + sDatoSeparador);
                                // Columns 6 and 7 (FECHAINI, FECHAFIN) are skipped here; the eight
                                // fields written line up with the eight header titles.
                                sLinea.Append(drDatos.GetValue(8)?.ToString() + sDatoSeparador);
                                sLinea.Append(drDatos.GetValue(9)?.ToString() + sDatoSeparador);

                                // The builder returned by the helper replaces sLinea, and later
                                // Clear calls act on it.
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);//Caracteres especiales

                                // Called while the reader is on the current row, so it must stay
                                // before the next Read.
                                prcHerramientas.GenerarNodoGuia(drDatos);
                                prcHerramientas.EscribirLinea(sLinea, true);//Escribe en el buffer de escritura
                            }//Fin While lector
                        }//Fin Using Lector
                    }//Fin Using Command

                    // With no rows, TerminarGeneracionArchivo and InsertarArchivoPlano are
                    // skipped, so no CSV is registered for the request.
                    if (i > 0)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);//Insertar el nombre y ruta del archivo de salida de texto
                    }
                    // Reached with or without rows, so an empty result still ends in the Terminado
                    // state.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }//Fin Using Conexion
            }
            catch (Exception e)
            {
                // Any failure, including a parameter that does not convert, is logged and saved as
                // the request's Error state with the full exception text; nothing is rethrown.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection only when it still reports Open after the using block.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();//Cerrar conexion al motor de BD
            }
        }//Fin Ejecutar

        /// <summary>
        /// Must run before Ejecutar: it saves the XML, request code and flags, replaces the
        /// PeticionBD from the constructor, and records the starting state.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }


        /// <summary>
        /// Parses sParamXML and returns the Valor of the Param at position iIndex under
        /// PeticionReporte/Params. TipoDato F gives a DateTime read strictly as yyyy/MM/dd, and
        /// other types give the text. A missing node or a non-numeric Cod throws, and the exception
        /// reaches the catch in Ejecutar.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal vnum;
            object vcol;
            string tipodato;
            XmlDocument docParamXML = new XmlDocument();
            docParamXML.LoadXml(sParamXML);
            XmlNode rootNode = docParamXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode ParamsNode = rootNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            vnum = decimal.Parse(ParamsNode.SelectSingleNode("Cod").InnerText);
            tipodato = ParamsNode.SelectSingleNode("TipoDato").InnerText.ToString();
            if (tipodato == "F")
                vcol = DateTime.ParseExact(ParamsNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vcol = ParamsNode.SelectSingleNode("Valor").InnerText.ToString();

            return vcol;
        }
    }
}
