/*
 * Builds a fixed-width text file of company and employee bank-account data in three parts: a
 * header line for each row the header query returns, a detail line for each employee row, and a
 * closing '99' trailer that holds the total line count. Inicializar must run first, because it
 * stores the request XML, request code and flags that Ejecutar and ResultadoParametro read.
 * Ejecutar opens a connection and reads its filter values from the XML through ResultadoParametro.
 * It formats each row into one shared StringBuilder with the UtilHG padding helpers and writes it
 * through HerramientasReportes. It then stores the result as a TXT file and sets the request to
 * Terminado, or to Error on any exception.
 */
using System;
using System.Text;
using System.Data;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    public class ArchivoBeneficiarioBancoOccidente : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Single writer for the whole file: Ejecutar starts generation on it, sends every header,
        /// detail and trailer line through it, then finishes and stores the file with it.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar and checked again in its finally block, so it
        /// holds the connection of the latest run.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and replaced by Inicializar; every status change of the
        /// request goes through it, including the Error state set in the catch block.
        /// </summary>
        private PeticionBD bdPeticion;

        /// <summary>
        /// Padding helper used for every fixed-width field of the header, detail and trailer lines.
        /// </summary>
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Request code set by Inicializar; it stays zero until then, and Ejecutar uses it for
        /// every status update and when the file is stored.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, every header, detail and trailer line is passed through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged both when generation starts and when the finished file is stored.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Request XML read by ResultadoParametro; while it is still empty, LoadXml throws an
        /// XmlException, so calling Ejecutar before Inicializar ends in the Error state.
        /// </summary>
        private string sParamXML = "";


        public ArchivoBeneficiarioBancoOccidente(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(Motor);

            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is not read; the call runs the same generation as the parameterless
        /// Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Steps run in a fixed order: header query, detail query, trailer, then finishing and
        /// storing the file. The trailer has to come last because its count depends on how many
        /// header and detail rows were read.
        /// </summary>
        public void Ejecutar()
        {
            string sNomReporte = "ArchivoBeneficiarioBancoOccidente";
            string sModeloReporte = "ArchivoBeneficiarioBancoOccidente";
            // Counts detail rows; it drives the progress messages and, together with
            // iNumEncabezados, the trailer total.
            decimal iNumRegistros = default(decimal);
            decimal iNumEncabezados = 0;
            // Carries the value EscribirLinea returns for the header and trailer calls, each of
            // which takes the previous value back in.
            long lFilaEscrita = 0;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Generation must start before any EscribirLinea call; both names passed here
                    // are the same string.
                    prcHerramientas.inicializarGeneracionArchivo(sNomReporte, sModeloReporte, bArchivoBase);
                    StringBuilder sbFila = new StringBuilder();

                    using (IDbCommand cmCab = Motor.CrearCommand(cnBD))
                    {
                        // The query returns one row for each pairing of company 1 with a
                        // BancosEmpresa row whose CodBanco equals CONFIGURACION_FRH(6109); with no
                        // such row nothing is written here and iNumEncabezados stays 0.
                        // ORIGINADOR, TipoCuenta, NumeroCuenta and CODIGOBANCO each repeat the
                        // same EXISTS test, but the WHERE clause already requires that bank code,
                        // so every returned row takes their THEN branch.
                        cmCab.CommandText = @"SELECT 
                                                        1 AS TipoRegistro,
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109)) THEN 1 ELSE 0 END) ORIGINADOR,
                                                        (P.NitPersonaJuridica" + Motor.Sql.Concat() + @" P.DigitoVerificacion) IDORIGINADOR,
                                                        " + Motor.Sql.Owner() + @"AliasNumero_FRTH('ARCBENOCCTIPODOC', " + Motor.Sql.ConvChar("T.TIPO") + @") TIPOIDENTIFICACION,
                                                        P.PersonaJuridica NOMBREORIGINADOR,
                                                        (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109)) THEN " + Motor.Sql.ConvChar(Motor.Sql.Owner() + "AliasNumero_FRTH('ARCBENOCCTIPOCUEN',BEm.Tipocuenta)") + @" ELSE '0' END) AS TipoCuenta,
                                                         (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109)) THEN " + Motor.Sql.ConvChar("BEm.Cuenta") + @" ELSE '0' END) AS NumeroCuenta,
                                                          (CASE WHEN EXISTS(SELECT 1 FROM BANCOSEMPRESA_TCL WHERE CODBANCO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109)) THEN 23 ELSE 0 END) CODIGOBANCO,
                                                        'A185.DAT' IDARCHIVO,--NO VA CON FORMATO EN EL CODIGO
                                                        '1.00' VERSION
                                                        FROM
                                                        PersonaJuridica_TPP P INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = P.CODTERCERO , 
                                                        BancosEmpresa_TCL BEm
                                                        WHERE
                                                        P.CodPersonaJuridica = 1
                                                        AND BEm.CodBanco = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109)";

                        using (IDataReader drCab = cmCab.ExecuteReader())
                        {
                            while (drCab.Read())
                            {
                                iNumEncabezados++;
                                // sbFila is shared by header, detail and trailer lines and is
                                // cleared before each one is built.
                                sbFila.Clear();

                                // Columns are read by position in SELECT order, 0 TipoRegistro
                                // through 9 VERSION. The widths passed for the header add up to
                                // 168: 2, 1, 14, 1, 40, 2, 16, 4, 20 and 4, then 8 and 8 for date
                                // and time, 15 for the run of '|' characters and 33 for the blank
                                // tail.
                                sbFila.Append(Funcion.LPad(drCab.GetValue(0).ToString(), 2, '0'));
                                sbFila.Append(Funcion.LPad(drCab.GetValue(1).ToString(), 1, '0'));
                                // IDORIGINADOR is NitPersonaJuridica followed directly by
                                // DigitoVerificacion, so both go into the 14 positions as a single
                                // value.
                                sbFila.Append(Funcion.LPad(drCab.GetValue(2).ToString(), 14, '0'));
                                sbFila.Append(Funcion.RPad(drCab.GetValue(3).ToString(), 1, ' '));
                                sbFila.Append(Funcion.RPad(drCab.GetValue(4).ToString(), 40, ' '));
                                sbFila.Append(Funcion.RPad(drCab.GetValue(5).ToString(), 2, ' '));
                                sbFila.Append(Funcion.LPad(drCab.GetValue(6).ToString(), 16, '0'));
                                sbFila.Append(Funcion.LPad(drCab.GetValue(7).ToString(), 4, '0'));
                                sbFila.Append(Funcion.RPad(drCab.GetValue(8).ToString(), 20, ' '));
                                sbFila.Append(Funcion.LPad(drCab.GetValue(9).ToString(), 4, '0'));
                                // Date and time are read from the clock each time a line is built,
                                // not once per run; the six-character time is passed with width 8
                                // and '0' as fill.
                                sbFila.Append(Funcion.LPad(DateTime.Now.ToString("yyyyMMdd"), 8, '0'));
                                sbFila.Append(Funcion.LPad(DateTime.Now.ToString("HHmmss"), 8, '0'));
                                sbFila.Append(Funcion.LPad("|", 15, '|'));
                                sbFila.Append(Funcion.RPad("", 33, ' '));

                                // Replacement runs on the finished line, after all padding, and
                                // before GenerarNodoGuia and EscribirLinea see it.
                                if (bCterEspeciales)
                                    sbFila = prcHerramientas.ReemplazarCaracteresEspeciales(sbFila);

                                prcHerramientas.GenerarNodoGuia(drCab);
                                // The header call passes true, true and the running lFilaEscrita,
                                // and keeps the returned value for the trailer call.
                                lFilaEscrita = prcHerramientas.EscribirLinea(sbFila, true, true, lFilaEscrita);
                            }
                        }
                    }

                    using (IDbCommand cmCuerpo = Motor.CrearCommand(cnBD))
                    {
                        // Each row is an employee with an active vinculación, taken at the latest
                        // FECHAINGRESOEMPRESA among the active ones, that has a TIPOREG 2 detail
                        // and a payroll account (CUENTANOMINA = 1) at a bank listed in BANCO_TH.
                        // An employee who matches several such details or accounts appears once
                        // per match. JUSTIFICACION is '0' when NUMCUENTA is null, '1' when the
                        // account's bank equals CONFIGURACION_FRH(6109), and '2' for any other
                        // bank. VALORMAXIMO falls back to '1000000000' when
                        // CONFIGURACION_FRH(1163) is null.
                        cmCuerpo.CommandText = @"Select
                                                     2 TIPOREGISTRO,
                                                     EV.EMPLEADO NOMBRE,
                                                     EV.NumDocumento,
                                                     " + Motor.Sql.Owner() + @"AliasNumero_FRTH('ARCBENOCCTIPODOC', " + Motor.Sql.ConvChar("e.CodTipoDocumento") + @") TIPOIDENTIFICACION,
                                                     (CASE WHEN(IB.NUMCUENTA != '' OR IB.NUMCUENTA IS NOT NULL) THEN(CASE WHEN IB.CODBANCO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6109) THEN '1' ELSE '2' END)  ELSE '0' END) AS JUSTIFICACION,
                                                     IB.NUMCUENTA,
                                                     " + Motor.Sql.Owner() + @"AliasNumero_FRTH('ARCBENOCCTIPOCUEN', IB.CODCUENTATIPO) TIPOCUENTA,
                                                     BAT.CODSUPERBANCARIA, 
                                                     (CASE WHEN (" + Motor.Sql.Owner() + @"CONFIGURACION_FRH(1163) IS NOT NULL) THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(1163) ELSE  '1000000000' END) VALORMAXIMO,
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
                                                     vd.CodCentroCosto like (" + Motor.CrearParam(cmCuerpo, "CentroCosto") + @" " + Motor.Sql.Concat() + @" '%')";

                        // Param 0 is read as text and matched as a prefix, so '01' selects cost
                        // centers 01, 010, 0123 and so on.
                        Motor.ValorParam(cmCuerpo, "CentroCosto", ResultadoParametro(0));

                        

                        // Params 1 and 2 are cast to DateTime, so both need TipoDato F or the cast
                        // throws into the catch block. No FECHAINI range is added when a date is
                        // in January and a year is before 2019. So 2018/02/01–2018/03/31 is
                        // filtered here, and 2019/01/01–2019/01/31 is filtered by the next branch.
                        // But 2018/01/01–2018/03/31 gets no date filter and lists every matching
                        // account.
                        if (((((DateTime)ResultadoParametro(1)).Month != 1) && (((DateTime)ResultadoParametro(2)).Month != 1)))
                        {
                            // The date parameters are created inside the appended text and given
                            // their values right after, by name.
                            cmCuerpo.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmCuerpo, "FechaIni") + " AND " + Motor.CrearParam(cmCuerpo, "FechaFin");
                            Motor.ValorParam(cmCuerpo, "FechaIni", ResultadoParametro(1));
                            Motor.ValorParam(cmCuerpo, "FechaFin", ResultadoParametro(2));
                        }
                        else if ((((DateTime)ResultadoParametro(1)).Year >= 2019) && (((DateTime)ResultadoParametro(2)).Year >= 2019))
                        {
                            cmCuerpo.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmCuerpo, "FechaIni") + " AND " + Motor.CrearParam(cmCuerpo, "FechaFin");
                            Motor.ValorParam(cmCuerpo, "FechaIni", ResultadoParametro(1));
                            Motor.ValorParam(cmCuerpo, "FechaFin", ResultadoParametro(2));
                        }

                        using (IDataReader drCuerpo = cmCuerpo.ExecuteReader())
                        {
                            while (drCuerpo.Read())
                            {
                                // Rows are counted before formatting, so the first status message
                                // says Fila: 1, and later ones fire at 500, 1000, 1500 and so on.
                                iNumRegistros++;
                                if ((iNumRegistros == 1) || ((iNumRegistros % 500) == 0))
                                    bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iNumRegistros.ToString());

                                sbFila.Clear();
                                // Columns are read by position: 0 TIPOREGISTRO, 1 NOMBRE, 2
                                // NumDocumento, 3 TIPOIDENTIFICACION, 4 JUSTIFICACION, 5
                                // NUMCUENTA, through 12 TELEFONO1; the second CODSUPERBANCARIA at
                                // 13 is not read. The widths passed for a detail line add up to
                                // 360.
                                sbFila.Append(Funcion.LPad(drCuerpo.GetValue(0).ToString(), 2, '0'));
                                sbFila.Append(Funcion.RPad(drCuerpo.GetValue(1).ToString(), 40, ' '));
                                sbFila.Append(Funcion.LPad(drCuerpo.GetValue(2).ToString(), 14, '0'));
                                // TIPOIDENTIFICACION goes through LPad with a space fill here,
                                // while the header writes the same field with RPad.
                                sbFila.Append(Funcion.LPad(drCuerpo.GetValue(3).ToString(), 1, ' '));
                                // The 16-position account field depends on JUSTIFICACION: 0 writes
                                // "0" through LPad with '0', 1 writes NUMCUENTA through LPad with
                                // '0', and 2 writes it through RPad with ' '. The query yields
                                // only '0', '1' or '2', which decimal.Parse reads as 0, 1 and 2.
                                switch (decimal.Parse(drCuerpo.GetValue(4).ToString()))
                                {
                                    case 0:
                                        sbFila.Append(Funcion.LPad("0", 16, '0'));
                                        break;
                                    case 1:
                                        sbFila.Append(Funcion.LPad(drCuerpo.GetValue(5).ToString(), 16, '0'));
                                        break;
                                    case 2:
                                        sbFila.Append(Funcion.RPad(drCuerpo.GetValue(5).ToString(), 16, ' '));
                                        break;
                                }
                                sbFila.Append(Funcion.LPad(drCuerpo.GetValue(6).ToString(), 2, '0'));
                                // An empty CODSUPERBANCARIA is written as 23, zero-padded to four.
                                if (string.Equals(drCuerpo.GetValue(7).ToString(), ""))
                                    sbFila.Append(Funcion.LPad("23", 4, '0'));
                                else
                                    sbFila.Append(Funcion.LPad(drCuerpo.GetValue(7).ToString(), 4, '0'));
                                // VALORMAXIMO is given 17 positions, and TIPOAVISO, always 1 from
                                // the query, gets one.
                                sbFila.Append(Funcion.LPad(drCuerpo.GetValue(8).ToString(), 17, '0'));
                                sbFila.Append(Funcion.LPad(drCuerpo.GetValue(9).ToString(), 1, '0'));
                                sbFila.Append(Funcion.LPad(DateTime.Now.ToString("yyyyMMdd"), 8, '0'));
                                sbFila.Append(Funcion.LPad(DateTime.Now.ToString("HHmmss"), 8, '0'));
                                // Blank runs of 14, 40 and 3 positions follow the time; the query
                                // selects nothing for them.
                                sbFila.Append(Funcion.RPad("", 14, ' '));
                                sbFila.Append(Funcion.RPad("", 40, ' '));
                                sbFila.Append(Funcion.RPad("", 3, ' '));
                                // EMAIL1 takes 50 positions followed by 50 blanks; CELULAR1 and
                                // TELEFONO1 take 15 each with 15 blanks after each, and 30 blanks
                                // end the line.
                                sbFila.Append(Funcion.RPad(drCuerpo.GetValue(10).ToString(), 50, ' '));
                                sbFila.Append(Funcion.RPad("", 50, ' '));
                                sbFila.Append(Funcion.LPad(drCuerpo.GetValue(11).ToString(), 15, '0'));
                                sbFila.Append(Funcion.LPad("", 15, ' '));
                                sbFila.Append(Funcion.LPad(drCuerpo.GetValue(12).ToString(), 15, '0'));
                                sbFila.Append(Funcion.LPad("", 15, ' '));
                                sbFila.Append(Funcion.RPad("".ToString(), 30, ' '));

                                if (bCterEspeciales)
                                    sbFila = prcHerramientas.ReemplazarCaracteresEspeciales(sbFila);

                                prcHerramientas.GenerarNodoGuia(drCuerpo);
                                // Detail lines are written with false and 0, and the return value
                                // is dropped, so lFilaEscrita still holds the header's value when
                                // the trailer is written.
                                prcHerramientas.EscribirLinea(sbFila, true, false, 0);
                            }
                        }
                    }

                    // The trailer is built after the reader closes, when iNumRegistros is final.
                    // Its count adds the header lines written and the trailer, so one header and
                    // 3 details give 000000000000005.
                    sbFila.Clear();
                    // '99', the 15-digit total and 69 blanks give a trailer of 86 positions.
                    sbFila.Append("99");
                    sbFila.Append(Funcion.LPad((iNumRegistros + iNumEncabezados + 1).ToString(), 15, '0'));
                    sbFila.Append(Funcion.LPad("", 69, ' '));

                    if (bCterEspeciales)
                        sbFila = prcHerramientas.ReemplazarCaracteresEspeciales(sbFila);

                    // The trailer goes out in the same true, true form as the header and continues
                    // from the header's lFilaEscrita.
                    lFilaEscrita = prcHerramientas.EscribirLinea(sbFila, true, true, lFilaEscrita);

                    // Once the trailer is written, SobreEscribir receives 1 and the same 15-digit
                    // total that the trailer carries.
                    prcHerramientas.SobreEscribir(1, Funcion.LPad((iNumRegistros + iNumEncabezados + 1).ToString(), 15, '0'));

                    // Generation is finished before the file is stored; the status text changes
                    // before each step, so the last Proceso message shows which step was reached.
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // The file is stored as TXT under this request code; only after that is the
                    // request set to Terminado and updated with the report name.
                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT");
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    this.bdPeticion.ActualizarPeticion(this.CodPeticion, sNomReporte);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as bad XML, a missing Param or a failed date cast, lands here;
                // the exception goes to EventoCatch and its full text becomes the Error status.
                UtilHG.EventoCatch(e);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the request XML, code and flags, replaces the
        /// PeticionBD made in the constructor, and sets the request to Proceso with 'Iniciando...'.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            this.bdPeticion = new PeticionBD(Motor);
            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the whole XML again on every call and takes the iIndex-th Param under the first
        /// PeticionReporte's Params. With TipoDato 'F', the Valor text is parsed as yyyy/MM/dd into
        /// a DateTime, as in 2019/03/15; with any other TipoDato, the text comes back as a string.
        /// An index past the last Param yields a null node and a NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;

            System.Xml.XmlDocument oXMLDoc = new System.Xml.XmlDocument();
            oXMLDoc.LoadXml(sParamXML);

            System.Xml.XmlNode nodo = oXMLDoc.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode oParam = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be numeric text: a non-numeric Cod throws FormatException before Valor is
            // read.
            iCod = decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);

            //Validación Tipo de Dato, en el XML viene como Parámetro los atributos Cod, TipoDato, y Valor.
            sTipoDato = oParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = oParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }
}
