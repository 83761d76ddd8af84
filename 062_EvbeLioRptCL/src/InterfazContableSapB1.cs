using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Data;
using System.Xml;
using EVROLIN.HG.Proceso;
using SpreadsheetLight;
using Newtonsoft.Json;
using EvbeLio.CL.Modelo;
using System.Text.RegularExpressions;
using System.Linq;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Builds a journal entry from payroll extraction rows, either as a tab-separated sheet
    /// converted to Excel or as JSON stored in a text file. Inicializar must run before Ejecutar,
    /// because it fills the parameters and oPeticionReporte that Ejecutar reads.
    /// </summary>
    public class InterfazContableSapB1 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Raw request XML kept as given; ResultadoParametro parses it again on every call rather
        /// than caching the document.
        /// </summary>
        string sParamXML = string.Empty;
        /// <summary>
        /// True only when the digits of parameter 1 are exactly "1"; SendJournalEntry uses it to
        /// decide whether the entry is wrapped in voucher and draft objects.
        /// </summary>
        bool SEND_DRAFT     = false;

        /// <summary>
        /// Payroll code from parameter 0, bound as the query parameter in both the date query and
        /// the line query.
        /// </summary>
        String COD_NOMINA = string.Empty;

        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        PeticionReporte oPeticionReporte;
        Int64 CodPeticion;
        Boolean bCterEspeciales;
        Boolean bArchivoBase;
        /// <summary>
        /// Set from the date query in Ejecutar and formatted as both due date and reference date in
        /// SendJournalEntry, so SendJournalEntry depends on Ejecutar having run that query.
        /// </summary>
        DateTime Date = new DateTime();

        /// <summary>
        /// Only journalEntry collects lines; the draft and voucher objects are filled and
        /// serialized only when SEND_DRAFT is true.
        /// </summary>
        JournalEntryDraft journalEntryDraft = new JournalEntryDraft();
        JournalVoucher journalVoucher = new JournalVoucher();
        JournalEntry journalEntry = new JournalEntry();

        /// <summary>
        /// Chosen by parameter 2 and used by the switch in Ejecutar to pick the source table.
        /// </summary>
        Estructura ESTRUCTURA;

        public InterfazContableSapB1(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(this.Motor);
        }

        /// <summary>
        /// Values match the integer in parameter 2, e.g. "2" casts to DistribucionCentroCosto and
        /// selects TAN_EXTRACCIONDISTCC_SAP.
        /// </summary>
        private enum Estructura
        {
            Liquidacion = 1,
            DistribucionCentroCosto = 2,
            DistribucionArea = 3
        }

        /// <summary>
        /// Takes the first PeticionReporte element, its Params child, and the Param at zero-based
        /// position iIndex; Cod must parse as a decimal or the call throws. A TipoDato of "F" makes
        /// the value a DateTime parsed strictly as yyyy/MM/dd, and any other type returns the raw
        /// text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal dCod;
            object resultado;
            XmlDocument XmlParams = new XmlDocument();
            string sTipoValor;

            XmlParams.LoadXml(sParamXML);
            XmlNode loadNodo = XmlParams.GetElementsByTagName("PeticionReporte")[0];

            XmlNode oPeticionReporte = loadNodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            dCod = decimal.Parse(oPeticionReporte.SelectSingleNode("Cod").InnerText);
            sTipoValor = oPeticionReporte.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoValor == "F")
                resultado = DateTime.ParseExact(oPeticionReporte.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resultado = oPeticionReporte.SelectSingleNode("Valor").InnerText.ToString();

            return resultado;
        }

        /// <summary>
        /// Turns null and the literal text NULL in any casing into an empty string, e.g. "Null"
        /// gives "", so text stored as NULL in the database never reaches the output.
        /// </summary>
        private string ReplaceNull(string txt)
        {
            if (txt == null || ((txt != null) && txt.ToUpper() == "NULL")) { txt = ""; }

            return txt;
        }
        /// <summary>
        /// Stores the request data, reads parameters 0, 1 and 2 in that order, marks the petition
        /// as in process and deserializes the XML to get the requested output format.
        /// </summary>
        public void Inicializar(string ParamXML
                                , Int64 pCodPeticion
                                , Boolean CterEspeciales
                                , Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(this.Motor);

            COD_NOMINA = ResultadoParametro(0).ToString();
            // Non-digits are stripped first, so "S1" becomes "1" and gives true, while "10" stays
            // "10" and gives false.
            SEND_DRAFT = Regex.Replace(ResultadoParametro(1).ToString(), "[^0-9]", "").Equals("1");
            // Convert.ToInt32 throws on non-numeric text, and the cast accepts any integer even if
            // it matches no Estructura member.
            ESTRUCTURA = (Estructura)Convert.ToInt32(ResultadoParametro(2).ToString());

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }

        /// <summary>
        /// Discards the argument and runs the same work as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Opens the output file, reads the closing date, streams the extraction rows into either
        /// text lines or JournalEntryLine objects, then stores the result and marks the petition
        /// finished. Any exception is caught and recorded as the petition's Error state.
        /// </summary>
        public void Ejecutar()
        { 
            try
            {
                string sFormato = oPeticionReporte.Formato;
                StringBuilder sbTexto = new StringBuilder();

                // Configuration 6900 equal to "S" adds the twenty-first selected column (index 20,
                // BPLID) to each line.
                string PLANTILLA_SAP = Motor.LeerConfiguracion(6900, "N");

                prcHerramientas.inicializarGeneracionArchivo("InterfazSAPB1", "InterfazSAPB1", bArchivoBase);

                // The XLSX header is the JournalEntryLine property names joined by tab and space,
                // the same separator used for the data rows below.
                if (sFormato.ToUpper() == "XLSX")
                {

                    var columns = typeof(JournalEntryLine).GetProperties();

                    String nombre_colums = String.Join("\t ", columns.Select(p => p.Name ?? ""));

                    sbTexto.Append(nombre_colums);

                    if (bCterEspeciales)
                        sbTexto = prcHerramientas.ReemplazarCaracteresEspeciales(sbTexto);

                    //Escribir el texto en el Stream
                    prcHerramientas.EscribirLinea(sbTexto, true, false, 0);
                }

                //Abrir la conexión
                cnBD = Motor.CrearConnection();
                try
                {
                    cnBD.Open();

                    using (IDbCommand cmdFecha = Motor.CrearCommand(cnBD))
                    {
                        // Uses FECHAFIN when present, otherwise FECHACORTE. If no row matches,
                        // ExecuteScalar yields null and the DateTime cast throws, which ends in
                        // the outer catch with an Error state.
                        cmdFecha.CommandText = "select CASE WHEN PL.FECHAFIN IS NULL THEN PL.FECHACORTE ELSE PL.FECHAFIN END FECHA FROM PROCESOLIQUIDACIONDET_TCL PL WHERE PL.CODNOMINA = " + Motor.CrearParam(cmdFecha, "CodNomina");
                        Motor.ValorParam(cmdFecha, "CodNomina", COD_NOMINA);
                        Date = (DateTime)cmdFecha.ExecuteScalar();
                    }
                        
                    using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
                    {
                        // The selected columns are identical in both queries, so the ordinal reads
                        // below work for either table.
                        switch (ESTRUCTURA)
                        {
                            case Estructura.Liquidacion:
                                cmdConsulta.CommandText = @"
						        SELECT
						        CODCONCEPTO,
						        TIPOCONCEPTO,
						        CODEMPLEADO,
						        Cuenta,
						        NombreCuenta,
						        CuentaAsociada,
						        Debito,
						        Credito,
						        Comentario,
						        Proyecto,
						        CentroCosto,
						        SocioNegocio,
						        TIPO_MM,
						        Cod_Retencion,
						        base_retencion,
						        tarifa_retencion,
						        Asistente_Impuesto,
						        Asistente_Terceros,
						        Notas_IFRS,
						        Asistente_Tipo_MM,
                                BPLID
						        FROM TAN_Extraccion_SAP
						        WHERE CODNOMINA = " + Motor.CrearParam(cmdConsulta, "Liquidacion");
                                break;
                            case Estructura.DistribucionCentroCosto:
                                cmdConsulta.CommandText = @"
						        SELECT
						        CODCONCEPTO,
						        TIPOCONCEPTO,
						        CODEMPLEADO,
						        Cuenta,
						        NombreCuenta,
						        CuentaAsociada,
						        Debito,
						        Credito,
						        Comentario,
						        Proyecto,
						        CentroCosto,
						        SocioNegocio,
						        TIPO_MM,
						        Cod_Retencion,
						        base_retencion,
						        tarifa_retencion,
						        Asistente_Impuesto,
						        Asistente_Terceros,
						        Notas_IFRS,
						        Asistente_Tipo_MM,
                                BPLID
						        FROM TAN_EXTRACCIONDISTCC_SAP
						        WHERE CODNOMINA = " + Motor.CrearParam(cmdConsulta, "Liquidacion");
                                break;
                        }

                        // Bound after the switch because both query texts declare the same
                        // parameter name, Liquidacion.
                        Motor.ValorParam(cmdConsulta, "Liquidacion", COD_NOMINA);
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso. Se inicia validación de la consulta...");
                        using (IDataReader rdrLector = cmdConsulta.ExecuteReader())
                        {
                            // A fresh list on every run keeps lines from an earlier Ejecutar call
                            // on the same instance from being sent again.
                            journalEntry.JournalEntryLines = new List<JournalEntryLine>();
                            while (rdrLector.Read())
                            {
                                JournalEntryLine oJournalEntryLine = new JournalEntryLine();
                                // Each row goes to exactly one output: a text line for XLSX, or an
                                // object in journalEntry for any other format. Ordinals 0, 1, 2
                                // and 4 (concept, concept type, employee and account name) are not
                                // used by either branch.
                                if (sFormato.ToUpper() == "XLSX")
                                {
                                    sbTexto.Clear();
                                    // Ordinals follow the SELECT list: 5 CuentaAsociada first,
                                    // then 3 Cuenta, then 6 to 19 in order. Numeric columns that
                                    // are null are written as 0, so a row with no credit shows 0
                                    // in the Credito position.
                                    sbTexto.Append(
                                          ReplaceNull(rdrLector.GetValue(5).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(3).ToString()) + "\t "
                                        + ((!rdrLector.IsDBNull(6)) ? Convert.ToDouble(rdrLector.GetValue(6)) : 0).ToString() + "\t "
                                        + ((!rdrLector.IsDBNull(7)) ? Convert.ToDouble(rdrLector.GetValue(7)) : 0).ToString() + "\t "
                                        + ReplaceNull(rdrLector.GetValue(8).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(9).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(10).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(11).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(12).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(13).ToString()) + "\t "
                                        + ((!rdrLector.IsDBNull(14)) ? Convert.ToDouble(rdrLector.GetValue(14)) : 0).ToString() + "\t "
                                        + ((!rdrLector.IsDBNull(15)) ? Convert.ToDouble(rdrLector.GetValue(15)) : 0).ToString() + "\t "
                                        + ReplaceNull(rdrLector.GetValue(16).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(17).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(18).ToString()) + "\t "
                                        + ReplaceNull(rdrLector.GetValue(19).ToString()) + ((PLANTILLA_SAP == "S") ? "\t " + ReplaceNull(rdrLector.GetValue(20).ToString()) : ""));
                                    if (bCterEspeciales)
                                        sbTexto = prcHerramientas.ReemplazarCaracteresEspeciales(sbTexto);

                                    prcHerramientas.EscribirLinea(sbTexto, true, false, 0);
                                }
                                else
                                {
                                    // Same ordinals as the text branch; each null text column
                                    // becomes an empty string and each null amount becomes 0.
                                    oJournalEntryLine.AccountCode = (!rdrLector.IsDBNull(5)) ? ReplaceNull(rdrLector.GetValue(5).ToString()) : ""; //Cuenta asociada
                                    oJournalEntryLine.ShortName = (!rdrLector.IsDBNull(3)) ? ReplaceNull(rdrLector.GetValue(3).ToString()) : ""; //Cuenta
                                    oJournalEntryLine.Debit = (!rdrLector.IsDBNull(6)) ? Convert.ToDouble(rdrLector.GetValue(6)) : 0; //Debitos
                                    oJournalEntryLine.Credit = (!rdrLector.IsDBNull(7)) ? Convert.ToDouble(rdrLector.GetValue(7)) : 0; //Creditos
                                    oJournalEntryLine.LineMemo = (!rdrLector.IsDBNull(8)) ? ReplaceNull(rdrLector.GetValue(8).ToString()) : ""; //Comentario
                                    oJournalEntryLine.ProjectCode = (!rdrLector.IsDBNull(9)) ? ReplaceNull(rdrLector.GetValue(9).ToString()) : ""; //Proyecto
                                    oJournalEntryLine.CostingCode = (!rdrLector.IsDBNull(10)) ? ReplaceNull(rdrLector.GetValue(10).ToString()) : ""; //CC
                                    oJournalEntryLine.U_EXX_SocioNegocio = (!rdrLector.IsDBNull(11)) ? ReplaceNull(rdrLector.GetValue(11).ToString()) : ""; //Socio de negocio
                                    oJournalEntryLine.U_EXX_TipoMM = (!rdrLector.IsDBNull(12)) ? ReplaceNull(rdrLector.GetValue(12).ToString()) : ""; //Tipo MM
                                    oJournalEntryLine.U_EXX_CodRet = (!rdrLector.IsDBNull(13)) ? ReplaceNull(rdrLector.GetValue(13).ToString()) : ""; //Codigo Retencion
                                    oJournalEntryLine.U_EXX_BaseRet = (!rdrLector.IsDBNull(14)) ? Convert.ToDouble(rdrLector.GetValue(14)) : 0; //Base Retencion
                                    oJournalEntryLine.U_EXX_TarifaRet = (!rdrLector.IsDBNull(15)) ? Convert.ToDouble(rdrLector.GetValue(15)) : 0; //Tarifa
                                    oJournalEntryLine.U_EXX_FlagImp = (!rdrLector.IsDBNull(16)) ? ReplaceNull(rdrLector.GetValue(16).ToString()) : ""; //Flag Impuesto
                                    oJournalEntryLine.U_EXX_FlagTer = (!rdrLector.IsDBNull(17)) ? ReplaceNull(rdrLector.GetValue(17).ToString()) : ""; //Flag Tercero
                                    oJournalEntryLine.U_EXX_IFRS_Notas = (!rdrLector.IsDBNull(18)) ? ReplaceNull(rdrLector.GetValue(18).ToString()) : ""; //Nota IFRS
                                    oJournalEntryLine.U_EXX_FlagTMM = (!rdrLector.IsDBNull(19)) ? ReplaceNull(rdrLector.GetValue(19).ToString()) : ""; //Flag TMM
                                    // When the setting is not "S", BPLID is never assigned and
                                    // keeps whatever default JournalEntryLine gives it.
                                    if (PLANTILLA_SAP == "S")
                                        oJournalEntryLine.BPLID = (!rdrLector.IsDBNull(20)) ? ReplaceNull(rdrLector.GetValue(20).ToString()) : ""; //BRANCH
                                    journalEntry.JournalEntryLines.Add(oJournalEntryLine);
                                }
                            }
                        }

                    }

                    // The temporary text file must be closed before TextToExcel reads it by tab,
                    // and the returned workbook path is what gets stored for the petition.
                    if (sFormato.ToUpper() == "XLSX")
                    {
                        //Se termina la generacion del Archivo
                        prcHerramientas.TerminarGeneracionArchivo();

                        //Obtengo la ruta del archivo generado
                        string sArchivoTemp = prcHerramientas.TextToExcel('\t', "Interfaz contableSap", "Datos");

                        //Inserto el Archivo a la BD
                        prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sArchivoTemp);
                    }
                    else
                    {

                        // The serialized JSON is written as a single line into the text output and
                        // stored as a TXT file.
                        string JWT = SendJournalEntry();

                        StringBuilder sbJWT = new StringBuilder(JWT);
                        //Escribir el texto en el Stream
                        prcHerramientas.EscribirLinea(sbJWT, true, false, 0);

                        //Se termina la generacion del Archivo
                        prcHerramientas.TerminarGeneracionArchivo();

                        //Inserto el Archivo a la BD
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    }

                        //Terminar la petición
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Consulta Terminada. No hay inconvenientes con la consulta, puede continuar con el envío");
                }
                finally
                {
                    // Disposes the connection on success and on failure inside the inner block,
                    // before the outer catch records any error.
                    if (cnBD != null)
                        cnBD.Dispose();
                }
            }

            catch (Exception ex)
            {
                // The full exception text, stack trace included, becomes the petition's status
                // message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Sets both dates as yyyy-MM-dd from Date and serializes journalEntry without its null
        /// properties. When SEND_DRAFT is true, the entry is nested inside journalVoucher, which is
        /// nested inside journalEntryDraft, and that outer object's JSON replaces the first result.
        /// The JSON text is returned.
        /// </summary>
        public string SendJournalEntry()
        {
            journalEntry.DueDate = Date.ToString("yyyy-MM-dd");
            journalEntry.ReferenceDate = Date.ToString("yyyy-MM-dd");

            // Parsear todo el objerto a string
            string bodyContent = JsonConvert.SerializeObject(journalEntry, new JsonSerializerSettings()
            {

                NullValueHandling = NullValueHandling.Ignore

            });

            // si es borrador el asiento va dentro del comprobante
            if (SEND_DRAFT == true) {
                journalVoucher.JournalEntry = journalEntry;
                journalEntryDraft.JournalVoucher = journalVoucher;

                bodyContent = JsonConvert.SerializeObject(journalEntryDraft, new JsonSerializerSettings()
                {

                    NullValueHandling = NullValueHandling.Ignore

                });
            }

            return bodyContent;

        }

        /// <summary>
        /// Writes the message as one line through EscribirLinea with the same arguments that
        /// Ejecutar uses for its data lines.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sbError = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sbError, true, false, 0);
        }
    }
}
