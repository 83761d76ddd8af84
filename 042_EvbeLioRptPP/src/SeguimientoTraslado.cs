/*
 * Produces a semicolon-separated report of transfer requests for the report request identified by
 * CodPeticion. The caller runs Inicializar first, which stores the request XML, the request code
 * and two flags. Ejecutar then opens a connection, writes a header line and runs one query whose
 * five filter values come from ResultadoParametro. It writes one line per row through
 * HerramientasReportes, and records progress and the final state against the request through
 * PeticionBD. The file is closed and stored as csv before the request is marked finished; an
 * exception inside Ejecutar instead marks it as failed with the exception text.
 */
using System;
using System.Linq;
using System.Text;

using System.Data;
using System.Xml;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Everything here is built from Motor, the engine passed to the constructor and handed to the
    /// base class: the helpers, the connection and the command.
    /// </summary>
    public class SeguimientoTraslado : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Request XML set by Inicializar; while it is still empty, LoadXml in ResultadoParametro
        /// throws, so Ejecutar ends in its catch block and marks the request as failed.
        /// </summary>
        private string sParamXML = "";
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Assigned by the using statement in Ejecutar and kept as a field so the finally block can
        /// still reach it.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private int iFila;
        /// <summary>
        /// Request code that every status change is written against; it stays 0 until Inicializar
        /// sets it.
        /// </summary>
        private long CodPeticion;

        /// <summary>
        /// When true, the header and every detail line pass through ReemplazarCaracteresEspeciales
        /// before being written.
        /// </summary>
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed unchanged both when the file is started and when it is inserted, so both calls
        /// see the same setting.
        /// </summary>
        private Boolean bArchivoBase;


        public SeguimientoTraslado(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion=new PeticionBD(Motor);
            Funcion=new UtilHG();
            Util=new UtilRptBD(Motor);
            iFila = 0;

            // The runtime type name is later handed to inicializarGeneracionArchivo, both as is
            // and with an "XML" suffix.
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
        }

        /// <summary>
        /// Entry point that takes an object, in the shape used to start a thread or callback; the
        /// argument is ignored and all input comes from the state Inicializar left behind.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
        //Implementacion de la interfas desde consola
        public void Ejecutar()
        {
            // The header and the detail lines both use this field separator.
            String Separador = ";";

            decimal cont;
            // Counts the rows read; it only drives the progress messages.
            cont = 0;             
            try
            {

                // The using statement disposes the connection when the block ends; the finally
                // block checks its state again and closes it if it is still open.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Starts the output file before anything is written, so the header below is
                    // the first line handed to EscribirLinea.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
                    //Texto Cabecera de los detalles

                    StringBuilder sbLinea = new StringBuilder();
                    // The header has 23 titles in the same order as the 23 columns the query
                    // returns. Adding or moving a column means changing the header, the SELECT
                    // list and the GetValue indexes together.
                    sbLinea.Append("Radicado" + Separador);
                    sbLinea.Append("Fecha de Radicacion" + Separador);
                    sbLinea.Append("Tipo de Solicitud " + Separador);
                    sbLinea.Append("Cedula " + Separador);
                    sbLinea.Append("Nombres y Apellidos" + Separador);
                    sbLinea.Append("Cargo" + Separador);
                    sbLinea.Append("Grado" + Separador);
                    sbLinea.Append("Establecimiento Actual" + Separador);
                    sbLinea.Append("Establecimiento DESTINO 1" + Separador + "Establecimiento DESTINO 2" + Separador + "Establecimiento DESTINO 3" + Separador);
                    sbLinea.Append("NUMVINCULACION PERMUTA" + Separador + "Establecimiento DESTINO PERMUTA" + Separador);
                    sbLinea.Append("Fecha  Jefe 1 " + Separador);
                    sbLinea.Append("Estado Jefe 1 " + Separador);
                    sbLinea.Append("Motivo Jefe 1 " + Separador);
                    sbLinea.Append("Fecha  Jefe 2 " + Separador);
                    sbLinea.Append("Estado Jefe 2 " + Separador);
                    sbLinea.Append("Motivo Jefe 2 " + Separador);
                    sbLinea.Append("Fecha  Entidad " + Separador);
                    sbLinea.Append("Estado Entidad " + Separador);
                    sbLinea.Append("Motivo Entidad " + Separador);
                    sbLinea.Append("Establecimiento Definitivo");
                    // The header gets the same optional character replacement as the detail lines.
                    if (bCterEspeciales)
                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                    prcHerramientas.EscribirLinea(sbLinea);

                    //Detalle de los datos
                    using (IDbCommand cmdDetalle = Motor.CrearCommand(cnBD))
                    {
                        // Steps 6, 7 and 8 each give a date, a state and a motive, counting only
                        // records created on or after the procedure's latest step 5 record.
                        // Example: step 5 has records on days 10 and 20, and step 6 on days 15 and
                        // 22. The date is day 22; state and motive come from the step 6 record
                        // with the highest CODTRAMITEEVOLUCION, and only if it is dated day 20 or
                        // later, otherwise they are NULL. Inner joins drop requests without a
                        // position or current establishment, while missing destinations and
                        // permuta data are left NULL.
                        cmdDetalle.CommandText = @"SELECT 
                                                    TTS.RADICADONUMERO,
                                                    TTS.FECHACREACION,
                                                    TP.TRASLADOTIPO,
                                                    E.NUMDOCUMENTO,
                                                    E.EMPLEADO,
                                                    CE.CARGOEMPRESA CARGO,
                                                    VD.GRADO,
                                                    CC.CENTROCOSTO ESTABLECIMIENTOACTUAL,
                                                    CC1.CENTROCOSTO CENTROCOSTO1,
                                                    CC2.CENTROCOSTO CENTROCOSTO2,
                                                    CC3.CENTROCOSTO CENTROCOSTO3,
                                                    EVP.NUMDOCUMENTO DOCUMENTOPERMUTA,
                                                    CCP.CENTROCOSTO CENTROCOSTOPERMUTA,
                                                    (SELECT MAX(TE1.FECHACREACION) FROM TRAMITEEVOLUCION_TTR  TE1   WHERE TE1.CODTRAMITE= TT.CODTRAMITE AND TE1.CODTRAMITEPASO=6 AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) FECHAPRIMERJEFE,
                                                    (SELECT TE1.EVOLUCION FROM TRAMITEEVOLUCION_TTR TE1 WHERE TE1.CODTRAMITE=TTS.CODTRAMITE AND TE1.CODTRAMITEPASO=6 AND TE1.CODTRAMITEEVOLUCION=(SELECT MAX(TE2.CODTRAMITEEVOLUCION) FROM TRAMITEEVOLUCION_TTR TE2 WHERE TE2.CODTRAMITE=TE1.CODTRAMITE AND TE2.CODTRAMITEPASO=6) AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) EVOLUCION,
                                                    (SELECT TE1.MOTIVO FROM TRAMITEEVOLUCION_TTR TE1 WHERE TE1.CODTRAMITE=TTS.CODTRAMITE AND TE1.CODTRAMITEPASO=6 AND TE1.CODTRAMITEEVOLUCION=(SELECT MAX(TE2.CODTRAMITEEVOLUCION) FROM TRAMITEEVOLUCION_TTR TE2 WHERE TE2.CODTRAMITE=TE1.CODTRAMITE AND TE2.CODTRAMITEPASO=6) AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) MOTIVO1,
                                                    (SELECT MAX(TE1.FECHACREACION) FROM TRAMITEEVOLUCION_TTR  TE1   WHERE TE1.CODTRAMITE= TT.CODTRAMITE AND TE1.CODTRAMITEPASO=7 AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) FECHASEGJEFE,
                                                    (SELECT TE1.EVOLUCION FROM TRAMITEEVOLUCION_TTR TE1 WHERE TE1.CODTRAMITE=TTS.CODTRAMITE AND TE1.CODTRAMITEPASO=7 AND TE1.CODTRAMITEEVOLUCION=(SELECT MAX(TE2.CODTRAMITEEVOLUCION) FROM TRAMITEEVOLUCION_TTR TE2 WHERE TE2.CODTRAMITE=TE1.CODTRAMITE AND TE2.CODTRAMITEPASO=7) AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) EVOLUCION,
                                                    (SELECT TE1.MOTIVO FROM TRAMITEEVOLUCION_TTR TE1 WHERE TE1.CODTRAMITE=TTS.CODTRAMITE AND TE1.CODTRAMITEPASO=7 AND TE1.CODTRAMITEEVOLUCION=(SELECT MAX(TE2.CODTRAMITEEVOLUCION) FROM TRAMITEEVOLUCION_TTR TE2 WHERE TE2.CODTRAMITE=TE1.CODTRAMITE AND TE2.CODTRAMITEPASO=7) AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) MOTIVO2,
                                                    (SELECT MAX(TE1.FECHACREACION) FROM TRAMITEEVOLUCION_TTR  TE1   WHERE TE1.CODTRAMITE= TT.CODTRAMITE AND TE1.CODTRAMITEPASO=8 AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) FECHAENTIDAD,
                                                    (SELECT TE1.EVOLUCION FROM TRAMITEEVOLUCION_TTR TE1 WHERE TE1.CODTRAMITE=TTS.CODTRAMITE AND TE1.CODTRAMITEPASO=8 AND TE1.CODTRAMITEEVOLUCION=(SELECT MAX(TE2.CODTRAMITEEVOLUCION) FROM TRAMITEEVOLUCION_TTR TE2 WHERE TE2.CODTRAMITE=TE1.CODTRAMITE AND TE2.CODTRAMITEPASO=8) AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) EVOLUCION,
                                                    (SELECT TE1.MOTIVO FROM TRAMITEEVOLUCION_TTR TE1 WHERE TE1.CODTRAMITE=TTS.CODTRAMITE AND TE1.CODTRAMITEPASO=8 AND TE1.CODTRAMITEEVOLUCION=(SELECT MAX(TE2.CODTRAMITEEVOLUCION) FROM TRAMITEEVOLUCION_TTR TE2 WHERE TE2.CODTRAMITE=TE1.CODTRAMITE AND TE2.CODTRAMITEPASO=8) AND TE1.FECHACREACION >= (SELECT MAX(TET.FECHACREACION) FECHASOLICITUD FROM TRAMITEEVOLUCION_TTR TET WHERE TET.CODTRAMITE=TTS.CODTRAMITE AND TET.CODTRAMITEPASO=5)) MOTIVO3,
                                                    CCD.CENTROCOSTO ESTABLECIMIENTODEFINITIVO
       
                                                FROM  TRAMITETRASLADO_TTR  TTS
                                                    INNER JOIN TRASLADOTIPO_TTR TP ON TP.CODTRASLADOTIPO=TTS.CODTRASLADOTIPO
                                                    INNER JOIN TRAMITE_TTR  TT  ON TT.CODTRAMITE=TTS.CODTRAMITE
                                                    INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO=TT.CODEMPLEADO
                                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = TTS.NUMVINCULACION AND VD.VINCULACIONDET=TTS.VINCULACIONDET
                                                    INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END)
                                                    INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = (CASE WHEN VD.CODCENTROCOSTOENCARGO IS NOT NULL THEN VD.CODCENTROCOSTOENCARGO ELSE VD.CODCENTROCOSTO END)
                                                    LEFT JOIN CENTROCOSTO_TPP CCD ON CCD.CODCENTROCOSTO=TTS.ESTABLECIMIENTODESTINODEFINITI
                                                    LEFT JOIN CENTROCOSTO_TPP CC1 ON CC1.CODCENTROCOSTO=TTS.ESTABLECIMIENTODESTINO
                                                    LEFT JOIN CENTROCOSTO_TPP CC2 ON CC2.CODCENTROCOSTO=TTS.ESTABLECIMIENTODESTINO2
                                                    LEFT JOIN CENTROCOSTO_TPP CC3 ON CC3.CODCENTROCOSTO=TTS.ESTABLECIMIENTODESTINO3                                                    
                                                    LEFT JOIN VINCULACIONDET_TPP VDP ON VDP.NUMVINCULACION=TTS.REFNUMVINCULACIONPERMUTA AND VDP.VINCULACIONDET=TTS.REFVINCULACIONDETPERMUTA
                                                    LEFT JOIN EMPLEADO_VIPP EVP ON EVP.CODEMPLEADO=VDP.CODEMPLEADO
                                                    LEFT JOIN CENTROCOSTO_TPP CCP ON CCP.CODCENTROCOSTO=TTS.ESTABLECIMIENTODESTINOPERMUTA
                                                WHERE 
                                                    1=1
                                                    AND TT.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmdDetalle, "CodEmpleado1") + " AND " + Motor.CrearParam(cmdDetalle, "CodEmpleado2") + @"
                                                    AND " + Motor.Sql.ConvDate("TTS.FECHACREACION") + " >= " + Motor.CrearParam(cmdDetalle, "FechaInicio") + @"
                                                    AND " + Motor.Sql.ConvDate("TTS.FECHACREACION") + " <= " + Motor.CrearParam(cmdDetalle, "FechaFin") + @" 
                                                    AND TT.CODTRAMITEESTADO =(CASE WHEN " + Motor.CrearParam(cmdDetalle, "ESTADOTRASLADO") + @" = '99' THEN TT.CODTRAMITEESTADO ELSE " + Motor.Sql.ConvNumber(Motor.NombreParam("ESTADOTRASLADO")) + @" END) 
                                                    AND TT.CODTRAMITEESTADO != 7
                                                    ORDER BY TT.CODEMPLEADO, TT.FECHACREACION ASC";
                        // Values are read by position from the request XML, so its Param nodes
                        // must come in this order. Indexes 0 and 1 bound the employee code range
                        // inclusively, 2 and 3 bound the converted creation date inclusively, and
                        // 4 is the procedure state. A state value of '99' makes the test compare
                        // the column with itself, so every state passes except 7, which is always
                        // excluded.
                        Motor.ValorParam(cmdDetalle, "CodEmpleado1", ResultadoParametro(0));
                        Motor.ValorParam(cmdDetalle, "CodEmpleado2", ResultadoParametro(1));
                        Motor.ValorParam(cmdDetalle, "FechaInicio", ResultadoParametro(2));
                        Motor.ValorParam(cmdDetalle, "FechaFin", ResultadoParametro(3));
                        Motor.ValorParam(cmdDetalle, "ESTADOTRASLADO", ResultadoParametro(4));
                        
                        // CommandTimeout is in seconds; this one command runs nine correlated
                        // subqueries per row.
                        cmdDetalle.CommandTimeout = 1000;
                        using (IDataReader rdrDetalle = Motor.EjecutarReader(cmdDetalle))
                        {
                            sbLinea = new StringBuilder();

                            // Rows arrive ordered by employee code and then by procedure creation
                            // date, so each employee's requests sit together in the file.
                            while (rdrDetalle.Read())
                            {
                                // The same builder is reused for every row, so it is emptied
                                // before the row's fields are appended.
                                sbLinea.Clear();
                                cont++;
                                // Reports progress on the first row and on every 500th row (rows
                                // 1, 500, 1000 and so on), so a large report writes only a few
                                // status updates.
                                if (cont==1 || (cont % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: "+cont);

                                //0
                                sbLinea.Append(rdrDetalle.GetValue(0).ToString() + Separador);
                                // The creation date is parsed from its string form with the
                                // current culture and rewritten as day/month/year; a value that
                                // does not parse throws and ends the run in the catch block.
                                sbLinea.Append(DateTime.Parse(rdrDetalle.GetValue(1).ToString()).ToString("dd/MM/yyyy") + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(2).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(3).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(4).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(5).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(6).ToString() + Separador);//Grado
                                sbLinea.Append(rdrDetalle.GetValue(7).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(8).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(9).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(10).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(11).ToString() + Separador);

                                sbLinea.Append(rdrDetalle.GetValue(12).ToString() + Separador);//Destino Permuta
                                sbLinea.Append(rdrDetalle.GetValue(13).ToString() + Separador);
                                // Indexes 13 to 21 are the three step groups from the subqueries,
                                // each as date, state, motive. Their dates keep the provider's
                                // default string form rather than the day/month/year format used
                                // for index 1.
                                sbLinea.Append(rdrDetalle.GetValue(14).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(15).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(16).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(17).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(18).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(19).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(20).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(21).ToString() + Separador);
                                sbLinea.Append(rdrDetalle.GetValue(22).ToString() + Separador);//Establecimiento definitivo
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                // Every kind of line break becomes ". " so each record stays on
                                // one physical line of the csv. This runs after the optional
                                // replacement, so it applies in both cases.
                                sbLinea = sbLinea.Replace("\r\n", ". ").Replace("\n", ". ").Replace("\r", ". ");
                                // Gets the reader while it is still on the current row; for each
                                // row the node comes first, then the line.
                                prcHerramientas.GenerarNodoGuia(rdrDetalle);
                                prcHerramientas.EscribirLinea(sbLinea);
                            }
                        }
                    }

                    // Status messages are written around the two final steps, so a request that
                    // stops partway shows which step it reached.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // Ends generation before the insertion below, which gets the same bArchivoBase
                    // flag used at start and the csv extension.
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "csv");
                    
                    // Reached only when every step above succeeded; an exception skips it and sets
                    // Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception, then stores its full text, stack trace included, as the
                // request's error status.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the shared connection field if it is still open at this point.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        // Recibe los parametros del reporte desde el servidor al crear el hilo
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            // Must run before Ejecutar, because ResultadoParametro and every status update read
            // the values stored here.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A new PeticionBD replaces the one from the constructor, and the first status is
            // written straight away. This happens outside any try block, so a failure here reaches
            // the caller.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reloads the whole request XML on every call, takes the first PeticionReporte element and
        /// returns the Param node at iIndex under its Params child. An index past the last node
        /// gives null, and the next member access throws.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {

            Decimal Cod;
            Object Dato;
            String tipo;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode root = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nlParam = root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];


            // Cod must parse as a decimal, or the call throws.
            Cod = Decimal.Parse(nlParam.SelectSingleNode("Cod").InnerText);
            tipo = nlParam.SelectSingleNode("TipoDato").InnerText.ToString();


            // TipoDato "F" marks a date: the value must match yyyy/MM/dd exactly and is returned
            // as a DateTime. Any other type returns the raw text.
            if (tipo == "F")
                Dato = DateTime.ParseExact(nlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Dato = nlParam.SelectSingleNode("Valor").InnerText.ToString();

            return Dato;
        }
    }
}
