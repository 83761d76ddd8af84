/*
 * Exports cost centres created within a date range as a semicolon-separated CSV file tied to a
 * report request. Inicializar must run first: it stores the parameter XML, the request code and
 * the two option flags, and marks the request as starting. Ejecutar then reads the start and end
 * dates from that XML through ResultadoParametro and queries the matching rows. It writes a header
 * and one line per row through HerramientasReportes, and reports progress and the final or error
 * state through PeticionBD under the same request code. ValidarEmail and ValidarCasillasEnBlanco
 * are standalone helpers that Ejecutar does not call.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    public class ArchivoPlanoCentrosCosto : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Builds the output file; Ejecutar calls its setup, write, count, finish and insert
        /// methods in that order on this one instance.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using statement in Ejecutar and checked again in its finally block.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request parameter XML stored by Inicializar; ResultadoParametro parses it again on every
        /// call.
        /// </summary>
        private String sParamXML = "";
        private string sReemplazo = "";
        /// <summary>
        /// Request code under which every status change is recorded; it stays zero until
        /// Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, the header and each data line pass through ReemplazarCaracteresEspeciales
        /// before being written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both to the file setup and to InsertarArchivoPlano, so both calls see the same
        /// choice.
        /// </summary>
        private bool bArchivoBase;

        public ArchivoPlanoCentrosCosto(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Ejecuta el proceso principal
        /// </summary>
        public void Ejecutar()
        {

            String NombreArchivo = "ArchivoPlanoCentroCostos";
            String sNodoRaiz = "ArchivoPlanoCentroCostos";
            string strSepara = ";";
            string strFormato = "dd/MM/yyyy";
            decimal contadorTr = 0;
            StringBuilder sbLinea;
            Int64 ind = 0;
            IDbCommand cmbTabla;
            IDataReader dr;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Runs before any EscribirLinea call, and the header below is the first line
                    // written.
                    prcHerramientas.inicializarGeneracionArchivo(NombreArchivo, sNodoRaiz, bArchivoBase);

                    sbLinea = new StringBuilder();
                    sbLinea.Append("TIPO" + strSepara);
                    sbLinea.Append("CODIGO" + strSepara);
                    // The header has three fields and no trailing separator, and each data row
                    // follows the same three-field order.
                    sbLinea.Append("DESCRIPCIÓN");
                    if (bCterEspeciales)
                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                    prcHerramientas.EscribirLinea(sbLinea, true);

                    using (cmbTabla = Motor.CrearCommand(cnBD))
                    {

                        // Parameters 0 and 1 must both have TipoDato F; otherwise
                        // ResultadoParametro returns a string, the cast throws, and the catch
                        // block records an error state.
                        DateTime FechaInicio = (DateTime)ResultadoParametro(0);
                        DateTime FechaFin = (DateTime)ResultadoParametro(1);
                        // The creation date goes through Motor.Sql.TruncDate and is compared with
                        // BETWEEN, which includes both bounds. The alias join is LEFT, so a cost
                        // centre with no CENTROCOSTOTIPO alias is still returned, with a DBNull
                        // first column that prints as an empty string.
                        cmbTabla.CommandText = "select ad.codsalida, codalterno, cc.centrocosto from centrocosto_tpp cc LEFT JOIN aliasnumerodet_th ad on ad.codentrada = cc.codcentrocostotipo and ad.codaliasnumero = 'CENTROCOSTOTIPO' where " + Motor.Sql.TruncDate("cc.fechacreacion") + " between " + Motor.CrearParam(cmbTabla, "FechaInicio", DbType.Date) + " and " + Motor.CrearParam(cmbTabla, "FechaFin", DbType.Date);
                        // The dates are bound as ToShortDateString text, whose layout follows the
                        // current culture, into parameters declared as DbType.Date.
                        Motor.ValorParam(cmbTabla, "FechaInicio", FechaInicio.ToShortDateString());
                        Motor.ValorParam(cmbTabla, "FechaFin", FechaFin.ToShortDateString());

                        using (dr = cmbTabla.ExecuteReader())
                        {

                            while (dr.Read())
                            {
                                contadorTr += 1;
                                // Progress is posted on the first row and then on every 500th row,
                                // so a 1200-row export posts updates at rows 1, 500 and 1000.
                                if ((contadorTr == 1) || (contadorTr % 500 == 0)) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + contadorTr.ToString());

                                sbLinea.Clear();
                                sbLinea.Append(dr[0].ToString() + strSepara);
                                sbLinea.Append(dr[1].ToString() + strSepara);

                                // Descriptions longer than 40 characters are cut to their first
                                // 40; for example, a 55-character name keeps characters 0 to 39.
                                if (dr[2].ToString().Length > 40)
                                {
                                    sbLinea.Append(dr[2].ToString().Substring(0, 40));

                                }
                                else
                                {
                                    sbLinea.Append(dr[2].ToString());
                                }

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                // Receives the reader while it is still on the current row, before
                                // the line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sbLinea, true);

                            }
                        }
                    }

                    // The row count reaches SobreEscribir as text passed through Funcion.LPad with
                    // width 6 and '0'.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(contadorTr.ToString(), 6, '0')); // Total de los registros

                    // With no rows, the file is neither finished nor inserted, yet the request
                    // still ends in the Terminado state below.
                    if (contadorTr > 0)
                    {
                        prcHerramientas.SobreEscribir(1, Funcion.LPad(contadorTr.ToString(), 6, '0'));

                        if (contadorTr > 0)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        }
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);

                // The full exception text, including the stack trace, becomes the request's status
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }

        /// <summary>
        /// Must run before Ejecutar: it fills the fields that Ejecutar and ResultadoParametro read,
        /// creates a fresh PeticionBD and records the Iniciando status.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        /// <summary>
        /// Obtiene un resultado de parametro en XML
        /// </summary>
        /// <param name="iIndex">Indice del parametro a buscar</param>
        /// <returns>Valor del parametro</returns>
        private Object ResultadoParametro(int iIndex)
        {
            decimal vCodigo;
            Object sValor;
            string sTipoDato;

            // Parses the stored XML on each call, takes the first PeticionReporte element, its
            // Params child and that child's Param elements, and picks one by zero-based index. An
            // index past the end yields null, so the next access throws.
            XmlDocument vDocumentoXML = new XmlDocument();
            vDocumentoXML.LoadXml(sParamXML);

            XmlNode vDocParamXML;
            XmlNodeList vListaParams;

            vDocParamXML = vDocumentoXML.GetElementsByTagName("PeticionReporte")[0];
            vListaParams = vDocParamXML.SelectSingleNode("Params").SelectNodes("Param");
            XmlNode vNodoID = vListaParams[iIndex];
            // Cod must parse as a decimal, or decimal.Parse throws before Valor is read.
            vCodigo = decimal.Parse(vNodoID.SelectSingleNode("Cod").InnerText);

            sTipoDato = vNodoID.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F means a date in the exact layout yyyy/MM/dd, parsed with the current
            // culture because the provider is null; any other type returns the Valor text
            // unchanged.
            if (sTipoDato == "F")
                sValor = DateTime.ParseExact(vNodoID.SelectSingleNode("Valor").InnerText.ToString(), "yyyy/MM/dd", null);
            else
                sValor = vNodoID.SelectSingleNode("Valor").InnerText.ToString();

            return sValor;
        }

        /// <summary>
        /// Valida la estructura de una direccion de correo electrónico.
        /// </summary>
        /// <param name="sEmail">Dirección de correo a validar</param>
        /// <returns>true cuando la estructura es válida</returns>
        public static bool ValidarEmail(string sEmail)
        {
            // The local part is either a quoted string ending at the @, or starts and ends with a
            // letter or digit with no two dots in a row. The domain is either a bracketed group of
            // four dotted 1-3 digit numbers, or dot-separated labels ending in a 2 to 6 letter
            // suffix. A null argument makes Regex.IsMatch throw.
            return System.Text.RegularExpressions.Regex.IsMatch(sEmail,
                @"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))" +
                @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
        }

        public string ValidarCasillasEnBlanco(string valor, string valorDefecto)
        {
            // Returns valorDefecto for null, empty or whitespace-only input such as three spaces;
            // any other value comes back unchanged.
            return string.IsNullOrWhiteSpace(valor) ? valorDefecto : valor;
        }
    }
}
