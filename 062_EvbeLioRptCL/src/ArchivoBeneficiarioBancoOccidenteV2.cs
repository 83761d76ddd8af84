/*
 * Builds a fixed-width beneficiary file with three record kinds. There is a header for each
 * company bank row, a detail for each employee with a payroll account in the requested cost
 * center, and one trailer holding the counts. Every record kind adds up to 215 characters when
 * each field fits its width. Inicializar must run first, because it stores the request XML,
 * request code and flags that Ejecutar reads. Header lines take a daily file sequence from
 * ValidarSecuenciaArchivo, which keeps two SECUENCIA_TH rows in step. The request status is
 * updated through PeticionBD at each stage, and any exception leaves it in Error.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class ArchivoBeneficiarioBancoOccidenteV2 : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar, so the finally block can still reach it after
        /// an exception.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// The request whose status every stage updates; only Inicializar sets it.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When true, each header, detail and trailer line goes through special character
        /// replacement before it is written.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Request XML that ResultadoParametro parses again on every call.
        /// </summary>
        private String sParamXML = "";

        /// <summary>
        /// The PeticionBD created here is replaced by the one Inicializar creates.
        /// </summary>
        public ArchivoBeneficiarioBancoOccidenteV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            this.Util = new UtilRptBD(this.Motor);
        }

        /// <summary>
        /// The argument is ignored; this overload runs the same generation as Ejecutar().
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            String sCodigoGenerador = "ArchivoBeneficiarioBancoOccidente";
            string sNombreGenerador = "ArchivoBeneficiarioBancoOccidente";
            // contador counts detail lines and contadorEncabezado counts header lines. Both are
            // local, so every run starts at zero, and both feed the trailer totals.
            decimal contador;
            contador = 0;
            decimal contadorEncabezado = 0;
            string NumeroCuenta = "";
            string sFecha;
            const string sFormatoDiaMesAgno = "yyyyMMdd";

            try
            {
                using (cnBD = this.Motor.CrearConnection())
                {
                    cnBD.Open();
                    this.prcHerramientas.inicializarGeneracionArchivo(sCodigoGenerador, sNombreGenerador, bArchivoBase);
                    String sRazonSocial;
                    StringBuilder sbDetalle = new StringBuilder();
                    // Parameter 1 is the account number placed in every detail line, 2 is a date
                    // and 3 is the company name. All three are read before any query, so a bad
                    // parameter ends the run before any header is written.
                    NumeroCuenta = ResultadoParametro(1).ToString();
                    // A DateTime parameter is turned into text and parsed back under the current
                    // culture, then formatted as yyyyMMdd. A text parameter must parse as a date,
                    // or the run ends in Error.
                    sFecha = DateTime.Parse(ResultadoParametro(2).ToString()).ToString(sFormatoDiaMesAgno);
                    sRazonSocial = ResultadoParametro(3).ToString();

                    using (var cmdEncabezado = this.Motor.CrearCommand(cnBD))
                    {
                        // Returns the company account at the configured bank for company 1, or '0'
                        // when no company bank row exists for that code. Owner() is prefixed to
                        // each database function name.
                        cmdEncabezado.CommandText = @"SELECT 
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + this.Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109)) THEN " + this.Motor.Sql.ConvChar("BEm.Cuenta") + @" ELSE '0' END) AS NumeroCuenta
                                                    FROM
                                                        PersonaJuridica_TPP P INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO , 
                                                        BancosEmpresa_TCL BEm
                                                    WHERE
                                                        P.CodPersonaJuridica = 1
                                                        AND BEm.CodBanco = " + this.Motor.Sql.Owner() + "CONFIGURACION_FRH(6109)";

                        using (IDataReader drEncabezado = cmdEncabezado.ExecuteReader())
                        {
                            // One header is written per matching company bank row. With no row
                            // there is no header, and the trailer counts the headers written.
                            while (drEncabezado.Read())
                            {
                                // Counted before the line is built, so the trailer total includes
                                // every header written.
                                contadorEncabezado++;
                                sbDetalle.Clear();
                                // Header layout: '01', today as yyyyMMdd, company account (16,
                                // padded right), sequence (6), three zero fields (6, 4 and 4), the
                                // date again, the time as HHmmss, and then '2' followed by 154
                                // spaces.
                                sbDetalle.Append("01");
                                sbDetalle.Append(DateTime.Now.ToString("yyyyMMdd"));
                                sbDetalle.Append(Funcion.RPad(drEncabezado.GetValue(0).ToString(), 16, ' '));
                                // Called once per header row, so each header row reads the
                                // sequence and may reset it.
                                sbDetalle.Append(Funcion.LPad(ValidarSecuenciaArchivo().ToString(), 6, '0'));
                                sbDetalle.Append(Funcion.LPad("0", 6, '0'));
                                sbDetalle.Append(Funcion.LPad("0", 4, '0'));
                                sbDetalle.Append(Funcion.LPad("0", 4, '0'));
                                sbDetalle.Append(DateTime.Now.ToString("yyyyMMdd"));
                                sbDetalle.Append(DateTime.Now.ToString("HHmmss"));
                                sbDetalle.Append(Funcion.RPad("2", 155, ' '));
                                if (this.bCterEspeciales) sbDetalle = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbDetalle);
                                this.prcHerramientas.EscribirLinea(sbDetalle, true, false, 0);
                            }
                        }
                    }

                    using (var cmd = this.Motor.CrearCommand(cnBD))
                    {
                        // Same employee selection as the other bank file: payroll account, latest
                        // active hiring record, detail of type 2, and cost center matched as a
                        // prefix. Columns are read by position, so reordering the select list
                        // changes the output fields.
                        cmd.CommandText = @"Select
                                                     EV.EMPLEADO NOMBRE,
                                                     EV.NumDocumento,
                                                     " + this.Motor.Sql.Owner() + @"AliasNumero_FRTH('ARCBENOCCTIPODOC', " + this.Motor.Sql.ConvChar("e.CodTipoDocumento") + @") TIPOIDENTIFICACION,
                                                     (CASE WHEN(IB.NUMCUENTA != '' OR IB.NUMCUENTA IS NOT NULL) THEN(CASE WHEN IB.CODBANCO = " + this.Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109) THEN '1' ELSE '2' END)  ELSE '0' END) AS JUSTIFICACION,
                                                     IB.NUMCUENTA,
                                                     " + this.Motor.Sql.Owner() + @"AliasNumero_FRTH('ARCPREOCCTIPOCUEN', IB.CODCUENTATIPO) TIPOCUENTA,
                                                     BAT.CODSUPERBANCARIA, 
                                                     (CASE WHEN (" + this.Motor.Sql.Owner() + "CONFIGURACION_FRH(1163) IS NOT NULL) THEN " + this.Motor.Sql.Owner() + @"CONFIGURACION_FRH(1163) ELSE  '1000000000' END) VALORMAXIMO,
                                                     1 TIPOAVISO,
                                                     --NO VA FAX, CIUDAD E INDICATIVO
                                                     E.EMAIL EMAIL1,
                                                     E.MOVIL CELULAR1,
                                                     E.TELEFONO TELEFONO1,
                                                     BAT.CODSUPERBANCARIA
                                                     From
                                                     Empleado_VIPP ev
                                                     INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = EV.CODEMPLEADO
                                                     INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EV.CODEMPLEADO AND V.CODVINCULACIONESTADO = 1 AND V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO = 1)
                                                     INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.TIPOREG = 2
                                                     INNER JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = EV.CODEMPLEADO AND IB.CUENTANOMINA = 1
                                                     INNER JOIN BANCO_TH BAT ON BAT.CODBANCO=IB.CODBANCO
                                                     Where
                                                     vd.CodCentroCosto like (" + Motor.CrearParam(cmd, "CentroCosto") + " " + Motor.Sql.Concat() + " '%')";

                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(0));
                        using (IDataReader drGeneral = cmd.ExecuteReader())
                        {
                            string Tipo;
                            string Secuencial;
                            // Both configuration values are read once before the loop and default
                            // to '0'. Tipo is padded to 3 characters and Secuencial to 17 in every
                            // detail line.
                            Tipo = Motor.LeerConfiguracion(6107, "0");
                            Secuencial = Motor.LeerConfiguracion(6106, "0");
                            while (drGeneral.Read())
                            {
                                contador++;
                                // Status is written on row 1 and on every multiple of 500, so 1200
                                // rows update it at rows 1, 500 and 1000.
                                if (contador == 1 || contador % 500 == 0)
                                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + contador.ToString());

                                //DETALLE
                                sbDetalle.Clear();
                                // Detail layout: '02', the account from parameter 1 (16), the date
                                // (8), document type (1), document number (14), name (30), bank
                                // code (4), account type (1), employee account (16), 'TR', Tipo
                                // (3), 'DM', Secuencial (17), company name (56) and 43 spaces.
                                sbDetalle.Append(Funcion.LPad("2", 2, '0'));
                                sbDetalle.Append(Funcion.RPad(NumeroCuenta, 16, ' '));
                                sbDetalle.Append(sFecha);
                                // Column 2 is the mapped document type, column 1 the document
                                // number and column 0 the name; column 6 is the employee bank's
                                // CODSUPERBANCARIA.
                                sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(2).ToString(), 1, ' '));
                                sbDetalle.Append(Funcion.RPad(drGeneral.GetValue(1).ToString(), 14, ' '));
                                sbDetalle.Append(Funcion.RPad(drGeneral.GetValue(0).ToString(), 30, ' '));
                                sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(6).ToString(), 4, '0'));
                                sbDetalle.Append(Funcion.LPad(drGeneral.GetValue(5).ToString(), 1, '0'));
                                sbDetalle.Append(Funcion.RPad(drGeneral.GetValue(4).ToString(), 16, ' '));
                                sbDetalle.Append("TR");
                                sbDetalle.Append(Funcion.LPad(Tipo, 3, '0'));
                                sbDetalle.Append("DM");
                                sbDetalle.Append(Funcion.RPad(Secuencial, 17, ' '));
                                sbDetalle.Append(Funcion.RPad(sRazonSocial, 56, ' '));
                                sbDetalle.Append(Funcion.RPad("", 43, ' '));
                                if (this.bCterEspeciales) sbDetalle = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbDetalle);
                                this.prcHerramientas.EscribirLinea(sbDetalle, true, false, 0);
                            }
                        }
                    }

                    // Trailer layout: '99', total lines, detail count, then zero fields of 5, 20,
                    // 5, 5 and 20 characters and 148 spaces. LPad of an empty text to 18 plus "00"
                    // yields 20 zeros.
                    sbDetalle.Clear();
                    sbDetalle.Append("99");
                    // The total counts the headers written and the trailer. With one header and
                    // 120 details this gives "00122" and then "00120".
                    sbDetalle.Append(Funcion.LPad((contador + contadorEncabezado + 1).ToString(), 5, '0'));
                    // With no employees this writes 00000, and the total above still counts the
                    // headers and the trailer.
                    sbDetalle.Append(Funcion.LPad(contador.ToString(), 5, '0'));
                    sbDetalle.Append(Funcion.LPad("", 5, '0'));
                    sbDetalle.Append(Funcion.LPad("", 18, '0') + "00");
                    sbDetalle.Append(Funcion.LPad("", 5, '0'));
                    sbDetalle.Append(Funcion.LPad("", 5, '0'));
                    sbDetalle.Append(Funcion.LPad("", 18, '0') + "00");
                    sbDetalle.Append(Funcion.RPad("", 148, ' '));
                    if (this.bCterEspeciales) sbDetalle = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbDetalle);
                    // Only the trailer passes true as the third argument of EscribirLinea.
                    this.prcHerramientas.EscribirLinea(sbDetalle, true, true, 0);

                    // The file is finished before it is inserted, and the request is marked
                    // Terminado only after the insert.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    this.prcHerramientas.TerminarGeneracionArchivo();
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT");
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    // The request description is updated after the request is already marked
                    // Terminado.
                    this.bdPeticion.ActualizarPeticion(CodPeticion, "Archivo Prenotificacion Banco Occidente");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The failure is logged and its full text is stored as the request's Error status.
                // No later step runs, so no trailer or insert follows a failed detail.
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block already disposes the connection; this closes it only if it is
                // still open.
                if (this.cnBD != null && this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Keeps a per-day sequence in two SECUENCIA_TH rows: ARCBENBANOCC1 holds the day of month
        /// of the last reset and ARCBENBANOCC2 the sequence. When today's day differs, the first
        /// row gets today's day and the second gets 0 before it is read. For example, a stored 14
        /// on a run on the 15th resets both rows and then returns what ValorSecuencia gives for
        /// ARCBENBANOCC2. Only the day of month is compared, so month and year play no part. A
        /// stored value that is not numeric throws.
        /// </summary>
        public decimal ValidarSecuenciaArchivo()
        {
            DateTime fecha = DateTime.Now;
            if (fecha.Day != int.Parse(Motor.ValorSecuencia("ARCBENBANOCC1").ToString()))
            {
                // The updates run through LeerEscalar, with the day written as a literal in the
                // SQL text.
                Motor.LeerEscalar("UPDATE SECUENCIA_TH SET SECUENCIA=" + (fecha.Day).ToString() + " WHERE CODSECUENCIA='ARCBENBANOCC1'");
                Motor.LeerEscalar("UPDATE SECUENCIA_TH SET SECUENCIA=0 WHERE CODSECUENCIA='ARCBENBANOCC2'");
                return decimal.Parse(Motor.ValorSecuencia("ARCBENBANOCC2").ToString());
            }
            else
            {
                return decimal.Parse(Motor.ValorSecuencia("ARCBENBANOCC2").ToString());
            }
        }

        /// <summary>
        /// Stores the request XML, request code and flags that Ejecutar reads, and creates a new
        /// PeticionBD that marks the request as starting. Call it before Ejecutar.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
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
        /// Parses the whole XML on every call and returns the Valor of the zero-based iIndex-th
        /// Param under the first PeticionReporte's Params node. Index 0 is the cost center, 1 the
        /// account, 2 the date and 3 the company name. TipoDato F gives a DateTime read as
        /// yyyy/MM/dd; any other type gives the text. An index past the last Param, or a missing
        /// child node, throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal cod;
            object valor;
            string tipodata;

            XmlDocument oXML = new XmlDocument();
            oXML.LoadXml(sParamXML);
            XmlNode oPeticionReporte = oXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oParametro = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a number or the call throws, even though its value is not
            // returned.
            cod = decimal.Parse(oParametro.SelectSingleNode("Cod").InnerText);

            tipodata = oParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            if (tipodata == "F")
                valor = DateTime.ParseExact(oParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valor = oParametro.SelectSingleNode("Valor").InnerText.ToString();

            return valor;
        }
    }
}
