/*
 * Exports the depuration records of one process as a tab-separated text file and stores it against
 * a report request. Inicializar must run first, because it keeps the request code, the parameter
 * XML and the two flags that Ejecutar reads later. Ejecutar writes a fixed header and runs one
 * query filtered by three values that ResultadoParametro takes by position from the XML. It writes
 * one line per row through HerramientasReportes, then finishes and inserts the file. Each stage is
 * reported through PeticionBD as a request state, and an exception caught in Ejecutar sets the
 * request to Error with the exception text.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class ProcesoDepuracionArchivo : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private long CodPeticion;

        /// <summary>
        /// When true, each data line passes through ReemplazarCaracteresEspeciales before it is
        /// written; the header line does not.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano, so both
        /// calls see the same value.
        /// </summary>
        private bool bArchivoBase;
        private string sParamXML = "";
        /// <summary>
        /// Column separator shared by the header and the data lines.
        /// </summary>
        private string sSeparador = "\t";



        /// <summary>
        /// Helpers are built from the Motor held by BaseBD; Inicializar later replaces bdPeticion
        /// with a new instance.
        /// </summary>
        public ProcesoDepuracionArchivo(Motor MotorBD) : base(MotorBD)
        {

            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// The argument is ignored; the call runs the same export as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNombreArchivo = "ProcesoDepuracionArchivo";
            string sProp1 = "EvaluacionEmpleado";
            Int64 x = 0;
            var sb = new StringBuilder();
            decimal count = 0;
            // This call sits outside the try block, so a failure here reaches the caller instead
            // of setting the Error state.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must come before the first EscribirLinea, since lines are written into the
                    // file this call starts.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sProp1, bArchivoBase);

                    //'Escribo cabecera del archivo
                    sb = new StringBuilder("CODDEPURACIONPROCESO" + sSeparador +
                        "CODDEPENDENCIA" + sSeparador +
                        "DEPENDENCIA" + sSeparador +
                        "CODEMPLEADO" + sSeparador +
                        "DEPURACIONESTADO" + sSeparador +
                        "OBSERVACIONRECTOR" + sSeparador +
                        "OBSERVACIONENTIDAD"+ sSeparador +
                        "CODEMPLEADORESPONSABLE" + sSeparador +
                        "EMPLEADORESPONSABLE");


                    
                    // The header passes position 0; for data lines the value EscribirLinea returns
                    // is kept in x and passed into the next call.
                    prcHerramientas.EscribirLinea(sb, true, false, 0);

                    //'Consulto los datos a exportar
                    sb = new StringBuilder();

                   
                    using (var cm = Motor.CrearCommand())
                    {
                        // The DEPENDENCIA column is built from the path that DependenciaPath_FIEO
                        // returns for the parent dependency, then a slash, then the dependency's
                        // own name; Motor.Sql supplies the owner prefix and the concatenation
                        // operator. The CODDEPENDENCIA filter appends '%' to the bound value, so
                        // it is a prefix match: a value of 12 keeps both dependency 12 and
                        // dependency 125. Every join is inner, so a row with no matching state,
                        // employee or responsible employee is left out.
                        cm.CommandText = @"SELECT                                                            
                                                        DPE.CODDEPURACIONPROCESO, 
                                                        DDP.CODDEPENDENCIA,                                                
                                                        " + Motor.Sql.Owner() + @"DependenciaPath_FIEO(DP.CodPadre) " + Motor.Sql.Concat() + @"'/'" + Motor.Sql.Concat() + @" DP.DEPENDENCIA DEPENDENCIA,
                                                        EMP.CODEMPLEADO,
                                                        DPR.DEPURACIONESTADOEMP,
                                                        DPE.OBSERVACIONRECTOR,
                                                        DPE.OBSERVACIONINCONSISTENCIAS,
                                                        EMP1.CODEMPLEADO CODEMPLEADORESPONSABLE,
                                                        EMP1.EMPLEADO EMPLEADORESPONSABLE

                                                        FROM DEPURACIONPROCESO_TPP DPP 
                                                        INNER JOIN DEPURACIONDEPENDENCIA_TPP DDP ON DDP.CODDEPURACIONPROCESO = DPP.CODDEPURACIONPROCESO
                                                        INNER JOIN DEPENDENCIA_TEO DP ON DP.CODDEPENDENCIA =DDP.CODDEPENDENCIA
                                                        INNER JOIN DEPURACIONEMPLEADO_TPP DPE ON DPE.CODDEPURACIONPROCESO = DDP.CODDEPURACIONPROCESO AND DPE.CODDEPENDENCIA = DDP.CODDEPENDENCIA
                                                        INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO = DPE.CODEMPLEADO 
                                                        INNER JOIN DEPURACIONESTADO_TPP DES ON DES.CODDEPURACIONESTADO = DDP.CODDEPURACIONESTADO
                                                        INNER JOIN DEPURACIONESTADOEMP_TPP DPR ON DPR.CODDEPURACIONESTADOEMP = DPE.CODDEPURACIONESTADOEMP
                                                        INNER JOIN EMPLEADO_VIPP EMP1 ON EMP1.CODEMPLEADO = DDP.CODEMPLEADORESPONSABLE

                                                        WHERE                                                                 
                                                        DPE.CODDEPURACIONPROCESO =" + Motor.CrearParam(cm, "CODDEPURACIONPROCESO") +
                                                        @"
                                                        AND DDP.CODDEPENDENCIA LIKE " + Motor.CrearParam(cm, "CODDEPENDENCIA") + Motor.Sql.Concat() + "'%'" +
                                                        @"
                                                        AND DDP.CODDEPURACIONESTADO= " + Motor.CrearParam(cm, "DEPURACIONESTADO") + "";


                        // The three values come from Param elements 0, 1 and 2 in that order, so
                        // reordering them in the XML changes which filter each one feeds; each
                        // call parses the whole XML again.
                        Motor.ValorParam(cm, "CODDEPURACIONPROCESO", ResultadoParametro(0));
                        Motor.ValorParam(cm, "CODDEPENDENCIA", ResultadoParametro(1));
                        Motor.ValorParam(cm, "DEPURACIONESTADO", ResultadoParametro(2));

                        cm.Connection = cnBD;
                        // Result columns match the header names by position only
                        // (OBSERVACIONINCONSISTENCIAS lands under OBSERVACIONENTIDAD), so any
                        // change to the select list must be mirrored in the header.
                        using (IDataReader dr = cm.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                            //'Escribo las lineas correspondientes a los datos de la BD
                            while (dr.Read())
                            {
                                //'Construyo la línea

                                sb = new StringBuilder();
                                // Each of the nine values is followed by a tab, the last one
                                // included; a database null gives an empty field because
                                // DBNull.ToString returns an empty string.
                                sb.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(1)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(2)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(3)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(4)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(5)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(6)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(7)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(8)?.ToString() + sSeparador);

                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // Called with the reader on the current row, before that row's
                                // line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                x = prcHerramientas.EscribirLinea(sb, true, false, x);

                            }
                        }

                    }


                    // The file is terminated before it is inserted, and the state moves to
                    // Terminado only after the insert returns.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                   


                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");
                    // Stored with type TXT and null as the last argument.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception exp)
            {
                // A failure anywhere from opening the connection to inserting the file ends here,
                // and the request keeps the full exception text as its Error message.
                UtilHG.EventoCatch(exp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exp.ToString());
            }
            finally
            {
                // cnBD is still null if CrearConnection failed on the first run, which the null
                // check covers.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }

        /// <summary>
        /// Stores the values that Ejecutar reads later and replaces bdPeticion with a new instance
        /// before setting the request to Proceso; Ejecutar then sets the same Iniciando state
        /// again.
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
        /// Finds the first PeticionReporte element and takes the iIndex-th Param under its Params
        /// child. It returns Valor as a DateTime when TipoDato is F, and as the raw string
        /// otherwise. An index past the last Param gives a null node, so the next member access
        /// throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            var xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);
            var nodoPeticion = xDoc.GetElementsByTagName("PeticionReporte")[0];
            var nodoParam = nodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be numeric text; anything else throws FormatException here.
            decimal iCodParametroReporte = decimal.Parse(nodoParam.SelectSingleNode("Cod").InnerText);
            string sTipoDato = nodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            object Resultado;
            // With no format provider, the slashes in yyyy/MM/dd match the current culture's date
            // separator, and a Valor in any other shape throws FormatException.
            if (sTipoDato == "F")
                Resultado = DateTime.ParseExact(nodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = nodoParam.SelectSingleNode("Valor").InnerText.ToString();
            return Resultado;
        }
    }
}
