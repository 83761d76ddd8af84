/*
 * Exports employees inserted within a date range as a semicolon-separated CSV file of third
 * parties, tied to a report request. Inicializar must run first to store the parameter XML, the
 * request code and the option flags. Ejecutar then reads the two dates through ResultadoParametro
 * and runs one query joining employee, city, department, country, document type and alias tables.
 * It writes a 17-field header followed by one 17-field line per row through HerramientasReportes.
 * Progress, completion and errors are recorded through PeticionBD under the same request code, and
 * ValidarEmail and ValidarCasillasEnBlanco are helpers that Ejecutar does not call.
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
    public class ArchivoPlanoTercerosContarERP : BaseBD, IArchivosPLanos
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

        public ArchivoPlanoTercerosContarERP(Motor MotorBD) : base(MotorBD)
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
            String NombreArchivo = "ArchivoPlanoTercerosContarERP";
            String sNodoRaiz = "ArchivoPlanoTercerosContarERP";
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
                    // Runs before any EscribirLinea call, and the header built below is the first
                    // line written.
                    prcHerramientas.inicializarGeneracionArchivo(NombreArchivo, sNodoRaiz, bArchivoBase);

                    sbLinea = new StringBuilder();
                    // Seventeen column names follow, the last with no trailing separator. Each
                    // data row must append its values in exactly this order, one per column.
                    sbLinea.Append("ID_N" + strSepara);
                    sbLinea.Append("NIT" + strSepara);
                    sbLinea.Append("COMPANY" + strSepara);
                    sbLinea.Append("ADDR1" + strSepara);
                    sbLinea.Append("CITY" + strSepara);
                    sbLinea.Append("COD_CIUDAD" + strSepara);
                    sbLinea.Append("DEPARTAMENTO" + strSepara);
                    sbLinea.Append("COD_DEPTO" + strSepara);
                    sbLinea.Append("PAIS" + strSepara);
                    sbLinea.Append("CODIGOPAIS" + strSepara);
                    sbLinea.Append("PHONE1" + strSepara);
                    sbLinea.Append("CV" + strSepara);
                    sbLinea.Append("PRIMERNOMBRE" + strSepara);
                    sbLinea.Append("SEGUNDONOMBRE" + strSepara);
                    sbLinea.Append("PRIMERAPELLIDO" + strSepara);
                    sbLinea.Append("SEGUNDOAPELLIDO" + strSepara);
                    sbLinea.Append("TIPO_IDEN");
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
                        // The document type join is INNER, so an employee is kept only if its
                        // codtipodocumento matches a tipodocumento_tpp row. City, department,
                        // country and the FIATIPODOC alias are LEFT joins, so missing ones give
                        // empty fields. The company column joins the four name parts with no
                        // separator between them.
                        cmbTabla.CommandText = @"SELECT
                                            e.numdocumento,
                                            e.numdocumento as Nit,
                                            e.nombre1 || e.nombre2 || e.apellido1 || e.apellido2 as company,
                                            e.direccion,
                                            c.ciudad,
                                            e.codciudadresidencia,
                                            d.departamento,
                                            d.coddepartamento,
                                            p.pais,
                                            p.codpais,
                                            e.telefono,
                                            e.nombre1,
                                            e.nombre2,
                                            e.apellido1,
                                            e.apellido2,
                                            an.codsalida,
                                            td.tipodocumento
                                        FROM
                                            empleado_tpp e
                                            LEFT JOIN ciudad_th c on e.codciudadresidencia = c.codciudad
                                            LEFT JOIN departamento_th d on c.coddepartamento = d.coddepartamento
                                            LEFT JOIN pais_th p on d.codpais = p.codpais
                                            INNER JOIN tipodocumento_tpp td on td.codtipodocumento = e.codtipodocumento
                                            LEFT JOIN aliasnumerodet_th an on an.codaliasnumero= 'FIATIPODOC' and an.codentrada = td.tipodocumento
                                                WHERE " + Motor.Sql.TruncDate("e.fechainsercion") + " between " + Motor.CrearParam(cmbTabla, "FechaInicio", DbType.Date) + " and " + Motor.CrearParam(cmbTabla, "FechaFin", DbType.Date);


                            // SqlClient concatenates strings with + rather than ||, so every || in
                            // the command text is replaced. This must happen after the text is
                            // built and before the reader executes.
                            if (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient))
                            {
                                cmbTabla.CommandText = cmbTabla.CommandText.Replace("||", "+");
                            }

                        // The dates are bound as ToShortDateString text, whose layout follows the
                        // current culture, into parameters declared as DbType.Date; the inserted
                        // date goes through Motor.Sql.TruncDate, and BETWEEN includes both bounds.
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
                                string stipoDoc = dr[15].ToString().ToUpper();
                                sbLinea.Clear();
                                // The NIT and COMPANY columns are written empty: only separators
                                // are appended for them, so dr[1] and dr[2] never reach the file.
                                sbLinea.Append(dr[0].ToString() + strSepara);
                                sbLinea.Append(strSepara);
                                sbLinea.Append(strSepara);
                                // Addresses longer than 35 characters keep their first 35; for
                                // example, a 50-character address loses its last 15.
                                sbLinea.Append((dr[3].ToString().Length > 35 ? dr[3].ToString().Substring(0,35) : dr[3].ToString()) + strSepara);
                                sbLinea.Append(dr[4].ToString() + strSepara);
                                sbLinea.Append(dr[5]?.ToString() + strSepara);
                                // The department name is trimmed of leading and trailing
                                // whitespace; other text columns are written as read.
                                sbLinea.Append(dr[6].ToString().Trim() + strSepara);
                                sbLinea.Append(dr[7]?.ToString() + strSepara);
                                sbLinea.Append(dr[8].ToString() + strSepara);
                                sbLinea.Append(dr[9]?.ToString() + strSepara);
                                sbLinea.Append(dr[10].ToString() + strSepara);
                                // The CV column always holds a single space.
                                sbLinea.Append(" " + strSepara);
                            // Name parts fill PRIMERNOMBRE through SEGUNDOAPELLIDO in order, and
                            // DBNull values print as empty fields.
                            sbLinea.Append(dr[11].ToString() + strSepara);
                                sbLinea.Append(dr[12].ToString() + strSepara);
                                sbLinea.Append(dr[13].ToString() + strSepara);
                                sbLinea.Append(dr[14].ToString() + strSepara);
                                // TIPO_IDEN takes the FIATIPODOC alias output when it is non-empty
                                // and otherwise falls back to the stored tipodocumento, so a type
                                // with no alias row is written as stored.
                                sbLinea.Append((!string.IsNullOrEmpty(dr[15].ToString()) ? dr[15].ToString() : dr[16].ToString()));
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                 // Receives the reader while it is still on the current row,
                                 // before the line is written.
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
                        // Stores the finished file under the request code with the CSV type.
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
                // Runs on success and on failure, closing the connection only if it is still open.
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
