/*
 * Exports, as comma-separated text, the payroll liquidation messages of one configured type for a
 * given payroll code. Each message is joined to its pensioner, employee, document type and pension
 * and, when the message holds a bracketed code, to the matching concept. A header line comes
 * first, then one line per message, with each field quoted by Campo where needed. The file is
 * finished and stored even when no message matched. The request ends in Terminado, or in Error
 * with the full exception text when something throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class ArchivoLibranzaDesplazada : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Alias of the connection opened in the using block.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        IDbCommand dcCantidadRegistros;

        long CodPeticion;
        bool bCterEspeciales, bArchivoBase;
        string sParamXML = "";

        public ArchivoLibranzaDesplazada(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Names given to the file generator.
            string proc = "Archivo Libranza Desplazada";
            string archivo = "LiquidacionMensaje";
            // Comma separator. Campo quotes any detail field that contains it.
            string separador = ",";
            IDbCommand dcEncabezado;
            StringBuilder sDetalle;
            decimal iLineaDetalle;
            iLineaDetalle = 0;
            long iSecuenciaArchivo = 0;

            // Message type to export, read from configuration EMB_TILIQMEN with default "L". This
            // call sits before the try, so a failure here is neither caught nor reported on the
            // request.
            string ValorBase = Motor.LeerConfiguracion2("EMB_TILIQMEN", "L");

            try
            {
                // Sets the starting state again, after Inicializar has already set it.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (IDbConnection conn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(proc, archivo, bArchivoBase);

                    // Parameter 0 is the payroll code, taken as text.
                    string codNomina = ResultadoParametro(0).ToString();

                    using (IDbCommand dcConsulta = dcEncabezado = Motor.CrearCommand(cnBD))
                    {
                        // REGEXP_SUBSTR returns the first text between square brackets in the
                        // message, as subexpression 1 of a non-greedy match, so a message
                        // containing [ABC] joins to concept ABC. The LEFT JOIN keeps messages with
                        // no brackets or no matching concept, leaving their concept columns empty.
                        dcEncabezado.CommandText = @"
                            SELECT TD.TIPODOCUMENTO, 
                                   E.NUMDOCUMENTO, 
                                   E.NOMBRE1, 
                                   E.NOMBRE2, 
                                   E.APELLIDO1, 
                                   E.APELLIDO2, 
                                   P.CODPRESTACION, 
                                   LM.CODPROCESO,
                                   C.CODCONCEPTO,
                                   C.CONCEPTO, 
                                   LM.MENSAJE 
                            FROM LIQUIDACIONMENSAJE_TCL LM
                            INNER JOIN PENSIONADO_TPP PE ON LM.NUMVINCULACION = PE.NUMVINCULACION
                            INNER JOIN EMPLEADO_TPP E ON PE.CODEMPLEADO = E.CODEMPLEADO
                            INNER JOIN TIPODOCUMENTO_TPP TD ON E.CODTIPODOCUMENTO = TD.CODTIPODOCUMENTO
                            INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION
                            LEFT JOIN CONCEPTO_TCL C
                                ON C.CODCONCEPTO = REGEXP_SUBSTR(LM.MENSAJE, '\[(.*?)\]', 1, 1, NULL, 1)
                            WHERE LM.TIPO = " + Motor.CrearParam(dcConsulta, "Tipo") + @"
                            AND LM.CODNOMINA = "+Motor.CrearParam(dcConsulta, "CodNomina");
                        // Bound by name after the placeholders were created in the text.
                        Motor.ValorParam(dcConsulta, "Tipo", ValorBase);
                        Motor.ValorParam(dcConsulta, "CodNomina", codNomina);
                        using (IDataReader lectLibranzaDesplazada = dcConsulta.ExecuteReader())
                        {
                            sDetalle = new StringBuilder();

                            // Header: eight labels, each followed by the separator, the last one
                            // included.
                            sDetalle.Append("Tipo Documento" + separador);
                            sDetalle.Append("Número Documento" + separador);
                            sDetalle.Append("Nombre Completo" + separador);
                            sDetalle.Append("Código Prestación" + separador);
                            sDetalle.Append("Código Proceso" + separador);
                            sDetalle.Append("Código Concepto" + separador);
                            sDetalle.Append("Concepto" + separador);
                            sDetalle.Append("Mensaje" + separador);

                            // The reader is passed before the first Read, while no row is current.
                            prcHerramientas.GenerarNodoGuia(lectLibranzaDesplazada);
                            // The header is written with false and 0. Each detail line passes true
                            // for both flags and the running sequence.
                            prcHerramientas.EscribirLinea(sDetalle, true, false, 0);

                            while (lectLibranzaDesplazada.Read())
                            {
                                // Empties the builder left over from the previous row.
                                sDetalle.Remove(0, sDetalle.Length);

                                sDetalle.Append(Campo(lectLibranzaDesplazada.GetValue(0)) + separador);
                                sDetalle.Append(Campo(lectLibranzaDesplazada.GetValue(1)) + separador);

                                // Name parts are joined with single spaces and not trimmed. A null
                                // part reads as empty, so a missing second name leaves two spaces
                                // between the first name and the first surname.
                                string sNombreCompleto = lectLibranzaDesplazada.GetValue(2) + " " +
                                    lectLibranzaDesplazada.GetValue(3) + " " +
                                    lectLibranzaDesplazada.GetValue(4) + " " +
                                    lectLibranzaDesplazada.GetValue(5);

                                // The whole name is one field, quoted by Campo if it contains a
                                // comma.
                                sDetalle.Append(Campo(sNombreCompleto) + separador);
                                sDetalle.Append(Campo(lectLibranzaDesplazada.GetValue(6)) + separador);
                                sDetalle.Append(Campo(lectLibranzaDesplazada.GetValue(7)) + separador);
                                sDetalle.Append(Campo(lectLibranzaDesplazada.GetValue(8)) + separador);
                                sDetalle.Append(Campo(lectLibranzaDesplazada.GetValue(9)) + separador);
                                sDetalle.Append(Campo(lectLibranzaDesplazada.GetValue(10)) + separador);

                                // Replacement runs after quoting, over the whole line.
                                if (bCterEspeciales == true)
                                    sDetalle = prcHerramientas.ReemplazarCaracteresEspeciales(sDetalle);
                                
                                prcHerramientas.GenerarNodoGuia(lectLibranzaDesplazada);
                                iSecuenciaArchivo = prcHerramientas.EscribirLinea(sDetalle, true, true, iSecuenciaArchivo);
                            }

                            // Runs even when the loop wrote no rows, so a header-only file is
                            // stored.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The request gets the full exception text. With no finally here, the using block
                // releases the connection.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }

       /// <summary>
       /// Stores the request data and marks the request as starting. It must run before Ejecutar,
       /// because ResultadoParametro reads the stored XML.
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
        /// Returns the value as text, enclosed in double quotes (inner quotes doubled) when it
        /// contains a comma, a double quote or a line break.
        /// </summary>
        private static string Campo(object valor)
        {
            string s = Convert.ToString(valor);
            // For example, the value a"b,c becomes "a""b,c". A null or DBNull value becomes an
            // empty string and stays unquoted.
            if (s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                s = "\"" + s.Replace("\"", "\"\"") + "\"";
            return s;
        }
        /// <summary>
        /// Returns the Param at position iIndex: a DateTime for type F in yyyy/MM/dd form, raw text
        /// otherwise. An index beyond the list or a non-decimal Cod throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValorParam;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode xParam;
            XmlNode xPeticion = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParams = xPeticion.SelectSingleNode("Params");
            XmlNodeList xListaParams = xParams.SelectNodes("Param");
            xParam = xListaParams[iIndex];
            iCod = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            string sTipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oValorParam = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValorParam = xParam.SelectSingleNode("Valor").InnerText.ToString();
            return oValorParam;
        }
    }
}
