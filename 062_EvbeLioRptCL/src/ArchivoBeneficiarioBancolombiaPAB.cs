/*
 * Builds a fixed-width payroll bank text file: header lines come from the company's account at one
 * bank, then one line is written per employee whose payroll account matches the requested cost
 * center and, in most cases, a date range. Inicializar must run first, because it stores the
 * request XML, the request code and the two flags that Ejecutar reads later. Ejecutar opens a
 * connection, reads its inputs by position through ResultadoParametro and writes every line
 * through HerramientasReportes. It then stores the file and moves the request from Proceso to
 * Terminado. Any exception inside Ejecutar instead leaves the request in Error with the exception
 * text.
 */
using System;
using System.Text;
using System.Xml;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, whose Motor supplies connections, commands,
    /// parameters, SQL dialect helpers and configuration values.
    /// </summary>
    public class ArchivoBeneficiarioBancolombiaPAB : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Request XML stored by Inicializar. While it is still empty, the first ResultadoParametro
        /// call fails in LoadXml and Ejecutar ends in its catch block.
        /// </summary>
        private string sParamXML = "";

        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can still reach the connection opened
        /// by the using statement.
        /// </summary>
        System.Data.IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request code whose state CambiarEstado updates at each stage. It stays zero until
        /// Inicializar sets it.
        /// </summary>
        long CodPeticion;

        #region Miembros de IArchivosPLanos
        public ArchivoBeneficiarioBancolombiaPAB(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        bool bCterEspeciales;
        bool bArchivoBase;
        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar, so the work can be started
        /// from a one-argument callback.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sTipoReporte = "ArchivoBeneficiarioBancolombiaPAB";
            string sNombreArchivo = "ArchivoBeneficiarioBancolombiaPAB";
            // Holds the employee's account number from column 6, or "0" when Nvl finds no value.
            string sValor1 = "0";

            StringBuilder sb = new StringBuilder();

            // Row counter used both for the progress messages and for the six-digit count written
            // after the detail loop.
            decimal dCont;
            dCont = 0;
            long lNodo = 0;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // bArchivoBase comes from Inicializar. If Ejecutar runs without it, false is
                    // passed here.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoReporte,
                                                                 sNombreArchivo,
                                                                 bArchivoBase);
                    DateTime dFecha;
                    DateTime dFecha2;

                    // Parameters are read by position: 0 bank code, 1 cost center prefix, 2
                    // generation date, 3 application date, 4 name text, and 5 and 6 the bounds for
                    // IB.FECHAINI. The ToString-then-Parse path accepts both an "F" typed value
                    // and plain text, as long as the current culture can parse it.
                    dFecha = DateTime.Parse(ResultadoParametro(2).ToString());
                    dFecha2 = DateTime.Parse(ResultadoParametro(3).ToString());
                    int iCodBanco;
                    iCodBanco = int.Parse(ResultadoParametro(0).ToString());
                    string sNomPres;
                    sNomPres = ResultadoParametro(4).ToString();


                    using (System.Data.IDbCommand cmdHeader = Motor.CrearCommand(cnBD))
                    {
                        // Reads company 1's accounts at the requested bank. CrearParam binds
                        // iCodBanco and returns the placeholder text spliced into the SQL.
                        // TIPOCUENTA is mapped through AliasNumero_FRTH under the dialect's owner
                        // prefix.
                        cmdHeader.CommandText = "Select" +
                                        @"
                            pj.CodPersonaJuridica,
                            pj.NitPersonaJuridica,
                            pj.PersonaJuridica,
                            pj.DigitoVerificacion,
                            " + Motor.Sql.Owner() + @"AliasNumero_FRTH('ARCBANCOLOTIPOCUEN',BE.TIPOCUENTA) TIPOCUENTA,
                            BE.CUENTA
                            From
                            PersonaJuridica_TPP pj
                            INNER JOIN BancosEmpresa_TCL BE ON BE.CODEMPRESA=pj.CODPERSONAJURIDICA
                            Where pj.CodPersonaJuridica=1
                            AND BE.CODBANCO=" + Motor.CrearParam(cmdHeader, "Banco", iCodBanco);

                        using (System.Data.IDataReader dr = cmdHeader.ExecuteReader())
                        {
                            // One header line is written per returned account row. If the company
                            // has no account at this bank, the file gets no header line.
                            while (dr.Read())
                            {
                                sb.Clear();
                                // The header fields add up to 264 characters
                                // (1+15+1+15+3+10+8+2+8+6+17+17+11+1+149), the same width as each
                                // detail line.
                                sb.Append("1");//TIPO DE REGISTRO
                                sb.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0'));//NUMERO DE SERVICIO EMPRESA CONAVE 
                                sb.Append("I");//NOMBRE DE SERVICIO EMPRESA CONVENIO
                                sb.Append(Funcion.LPad(" ", 15, ' '));//IDENTIFICADOR INFORMACION ADICIONAL 
                                sb.Append("240");//IDENTIFICADOR INFORMACION ADICIONAL 
                                sb.Append(Funcion.LPad(sNomPres, 10, ' '));//NOMBRE ARCHIVO
                                sb.Append(dFecha.ToString("yyyyMMdd"));//FECHA DE GENERACION
                                sb.Append("AA");//RECURRENCIA DEL SERVICIO

                                sb.Append(dFecha2.ToString("yyyyMMdd"));//FECHA DE APLICACION
                                // Six '|' characters. This width matches the six-digit row count
                                // later passed to SobreEscribir(1, …).
                                sb.Append(Funcion.LPad("|", 6, '|'));//HORA DE QEU SE CREO LOS REGISTROS

                                sb.Append(Funcion.LPad("0", 17, '0'));//IDENTIFICADOR DE LA REMESA

                                // Seventeen '|' characters, the same width as the 17-character
                                // value later passed to SobreEscribir(2, …).
                                sb.Append(Funcion.LPad("|", 17, '|'));//IDENTIFICADOR UNICO DEL EMISOR
                                sb.Append(Funcion.LPad(dr.GetValue(5).ToString(), 11, '0'));//CTA CARGO
                                sb.Append(Funcion.LPad(dr.GetValue(4).ToString(), 1, '0'));//TIPO CUENTA CARGO

                                sb.Append(Funcion.LPad(" ", 149, ' '));//USO FUTURO

                                // Runs after the whole line is built, so every field goes through
                                // ReemplazarCaracteresEspeciales. The builder it returns is the
                                // one written.
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(dr);
                                // Header lines pass true as the third argument and chain the node
                                // value: each call receives the lNodo returned by the previous
                                // one.
                                lNodo = prcHerramientas.EscribirLinea(sb, true, true, lNodo);
                            }
                        }
                    }

                    using (System.Data.IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Selects employees with a payroll account (CUENTANOMINA=1) and an active
                        // link, keeping only the link with the latest FECHAINGRESOEMPRESA. The
                        // cost center test is a prefix match, so "01" also selects "0105".
                        cmd.CommandText = @"SELECT
                                                    e.codempleado,
                                                    e.numdocumento,
                                                    e.codtipodocumento,
                                                    ev.empleado,
                                                    ib.codbanco,
                                                    " + Motor.Sql.Owner() + @"aliasnumero_frth('ARCBANCOLOTIPOCUEN',ib.CODCUENTATIPO) tipocuenta,
                                                    ib.numcuenta,
                                                    pj.nitpersonajuridica,
                                                    pj.digitoverificacion,
                                                    b.codach,
                                                    b.CODSUPERBANCARIA
                                                FROM
                                                    empleado_tpp e
                                                    INNER JOIN empleado_vipp ev ON ev.codempleado = e.codempleado
                                                    INNER JOIN INFORMACIONBANCARIA_TPP ib ON ib.CUENTANOMINA=1
                                                    INNER JOIN vinculacion_tpp v ON v.CODEMPLEADO=ib.CODEMPLEADO and v.CODVINCULACIONESTADO=1 AND V.FECHAINGRESOEMPRESA=(SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO=1)
                                                    INNER JOIN vinculaciondet_tpp vd ON vd.tiporeg=2 AND vd.NUMVINCULACION=v.NUMVINCULACION
                                                    INNER JOIN banco_th b ON ib.CODBANCO=b.CODBANCO 
                                                    INNER JOIN personajuridica_tpp pj ON pj.codpersonajuridica =1 
                                                WHERE
                                                    1=1
                                                    AND   e.codempleado = v.codempleado
                                                    AND   vd.codcentrocosto LIKE " + Motor.CrearParam(cmd, "CentroCosto") + @" "+Motor.Sql.Concat()+" '%' ";

                        // These casts require parameters 5 and 6 to be typed "F". A text value
                        // makes ResultadoParametro return a string, and the cast then throws into
                        // the catch block.
                        DateTime dtFechaIni = (DateTime)ResultadoParametro(5);
                        DateTime dtFechaFin = (DateTime)ResultadoParametro(6);

                        // Both branches add the same range on the truncated IB.FECHAINI. The range
                        // is left out only when a bound falls in January and the two years are not
                        // both 2019 or later. Example: March and May bounds always filter, while a
                        // January bound in a year before 2019 returns every matching account
                        // whatever its FECHAINI.
                        if (dtFechaIni.Month != 1 && dtFechaFin.Month != 1)
                        {
                            cmd.CommandText += @"AND " + Motor.Sql.TruncDate("IB.FECHAINI") + @" BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + @" AND " + Motor.CrearParam(cmd, "FechaFin");
                            Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(5));
                            Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(6));
                        }
                        else if (dtFechaIni.Year >= 2019 && dtFechaFin.Year >= 2019)//Posterior a 2018
                        {
                            cmd.CommandText += @"AND " + Motor.Sql.TruncDate("IB.FECHAINI") + @" BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + @" AND " + Motor.CrearParam(cmd, "FechaFin");
                            Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(5));
                            Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(6));
                        }
                        // Bound in every case, whereas FechaIni and FechaFin exist only when one
                        // of the branches above created them.
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(1));
                        cmd.CommandTimeout = 1000;

                        using (System.Data.IDataReader dr = cmd.ExecuteReader())
                        {
                            string sTipoTransaccion;
                            // Configuration values 6107 and 6106 are joined once before the loop
                            // and then right-padded to 21 in every detail line.
                            sTipoTransaccion = Motor.LeerConfiguracion(6107, "") + Motor.LeerConfiguracion(6106, "");

                            while (dr.Read())
                            {
                                dCont++;
                                // Progress is reported on row 1 and on every 500th row (500, 1000,
                                // …), keeping state updates few on large results.
                                if (dCont == 1 || (dCont % 500 == 0)) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dCont.ToString());

                                sb.Clear();
                                sValor1 = Funcion.Nvl(dr, 6, "0").ToString();// Numero de la Cuenta

                                // The detail fields total 264 characters:
                                // 1+15+30+9+17+1+2+17+8+21+1+5+15+80+15+27.
                                sb.Append("6");//TIPO DE REGISTRO
                                sb.Append(Funcion.RPad(dr.GetValue(1).ToString(), 15, ' '));//NUMER DOCUMENTO DEL EMPLEADO
                                sb.Append(Funcion.RPad(dr.GetValue(3).ToString().Trim(), 30, ' '));//NOMBRE COMPLETO DEL EMPLEADO

                                // Column 9 is b.codach from the query, padded with zeros to nine.
                                sb.Append(Funcion.LPad(dr.GetValue(9).ToString(), 9, '0'));//RUT DEL EMPLEADO

                                sb.Append(Funcion.RPad(sValor1, 17, ' '));//CUENTA BANCARIA DESTINO 
                                sb.Append(" ");//INDICADOR DE GMF
                                sb.Append(Funcion.LPad(dr.GetValue(5).ToString(), 2, '0'));//INDICADOR_BANCO_AVISO 

                                // The amount field is always seventeen zeros here, and so is the
                                // total passed to SobreEscribir after the loop.
                                sb.Append(Funcion.LPad("00", 17, '0'));//VALOR DE LA TRANACCION                     

                                sb.Append("00000000");//FECHA DE APLICACION

                                sb.Append(Funcion.RPad(sTipoTransaccion.ToString(), 21, ' '));//NUMERO DE CUENTA O CREDITO
                                sb.Append(" ");//TIPO DE DOCUMENTO DE IDENTIFICACION DEL TITULAR
                                sb.Append(Funcion.LPad(" ", 5, ' '));//COD BANCO BENEFICIARIO
                                sb.Append(Funcion.LPad(" ", 15, ' '));//NIT DEL BENEFICIARIO
                                sb.Append(Funcion.LPad(" ", 80, ' '));//NOMBRE DEL BENEFICIARIO
                                sb.Append(Funcion.LPad(" ", 15, ' '));//IDENTIFICADOR DE LA TRANSACCION DEL BENEFICIARIO
                                sb.Append(Funcion.LPad(" ", 27, ' '));//USO FUTURO
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.GenerarNodoGuia(dr);
                                // Detail lines pass false as the third argument and no node value,
                                // unlike the header lines.
                                prcHerramientas.EscribirLinea(sb, true, false);
                            }
                        }
                    }

                    // Count example: 42 rows give "000042". Above 999999 rows, Substring keeps
                    // only the first six digits, so 1234567 becomes "123456".
                    prcHerramientas.SobreEscribir(1, dCont.ToString().PadLeft(6, '0').Substring(0, 6));
                    prcHerramientas.SobreEscribir(2, "0".PadLeft(17, '0').Substring(0, 17));

                    // The state stays Proceso while the file is finished and inserted. It becomes
                    // Terminado only after InsertarArchivoPlano returns; an exception in either
                    // step sets Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the finished file as "TXT" for this request. It uses the same
                    // bArchivoBase passed to inicializarGeneracionArchivo.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure, from a missing parameter to a SQL error, is logged and its full
                // text stored as the request's Error message. Nothing is rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as one ordinary, non-header line through the same
        /// HerramientasReportes instance that Ejecutar uses.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sb = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sb, true, false);
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the request XML, the request code and the two
        /// flags, then marks the request as Proceso "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the one made in the constructor before the first state
            // change.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Param at position iIndex: a DateTime when its TipoDato is "F", otherwise its
        /// Valor text. The XML is loaded again on every call.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCodParametro;
            object sResultado;
            string sTipoDato;

            XmlDocument XmlPeticion = new XmlDocument();
            XmlPeticion.LoadXml(sParamXML);
            XmlNode xmlPeticionReporte = XmlPeticion.GetElementsByTagName("PeticionReporte")[0];
            // Only the first PeticionReporte element is read. An index past the last Param gives a
            // null node, so the next line throws NullReferenceException.
            XmlNode xmlPeticionReporteParam = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodParametro = decimal.Parse(xmlPeticionReporteParam.SelectSingleNode("Cod").InnerText);

            sTipoDato = xmlPeticionReporteParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // "F" values must match "yyyy/MM/dd" exactly, or ParseExact throws FormatException.
            if (sTipoDato == "F")
                sResultado = DateTime.ParseExact(xmlPeticionReporteParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sResultado = xmlPeticionReporteParam.SelectSingleNode("Valor").InnerText.ToString();

            return sResultado;
        }
        #endregion
    }
}
