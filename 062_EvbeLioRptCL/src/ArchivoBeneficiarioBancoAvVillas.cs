/*
 * Builds a fixed-width text file of employee payroll accounts from request parameters held in XML.
 * It writes a header line from the debiting bank's company account, one detail line per employee
 * account matched by cost centre and sometimes by account start date, and a trailer with the
 * detail count. Inicializar must run before Ejecutar, because it stores the XML and request code
 * that ResultadoParametro and every status update read. Ejecutar opens one connection, hands each
 * line to HerramientasReportes, then finishes and stores the file, recording progress, completion
 * or the exception text against the request.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Call order is constructor, Inicializar, then Ejecutar, since the parameters and request code
    /// only exist after Inicializar.
    /// </summary>
    public class ArchivoBeneficiarioBancoAvVillas : HG.BD.BaseBD, HG.Proceso.IArchivosPLanos
    {

        HG.Proceso.HerramientasReportes prcHerramientas;

        /// <summary>
        /// Holds the connection opened in Ejecutar so the finally block can still reach it after an
        /// exception inside the using block.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request identifier set by Inicializar; every status change made in Ejecutar is recorded
        /// against it.
        /// </summary>
        long CodPeticion;

        /// <summary>
        /// Copied from Inicializar; when true, each header, detail and trailer line goes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales = false;
        bool bArchivoBase = false;

        /// <summary>
        /// Read on every ResultadoParametro call.
        /// </summary>
        string sParamXML = "";

        public ArchivoBeneficiarioBancoAvVillas(Motor MotorBD) : base(MotorBD)
        {

            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }

        /// <summary>
        /// Matches a single-object callback signature; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sCodArchivo = "ArchivoBeneficiarioBancoAvVillas";
            string sTipoTramite = "ArchivoBeneficiarioBancoAvVillas";
            string sCodAch = "0";
            decimal numRegs;
            numRegs = 0;
            StringBuilder sb;
            int iTotal = 0;
            DateTime fecha;
            fecha = DateTime.Now;
            // Fixed value written into the 8-character date field of every detail line.
            string sFeAct = "99991201";

            try
            {
                sb = new StringBuilder();
                // The local alias and the cnBD field refer to the same connection, so the using
                // block and the finally block both release it.
                using (IDbConnection dbConection = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    #region Inicializar Generacion
                    // Called before any line is written and paired with TerminarGeneracionArchivo
                    // after the trailer.
                    prcHerramientas.inicializarGeneracionArchivo(sCodArchivo, sTipoTramite, bArchivoBase);
                    #endregion

                    #region Encabezado
                    using (IDbCommand cmdData = Motor.CrearCommand(cnBD))
                    {
                        // Parameter 0 is the debiting bank code. Only the first returned row is
                        // read, so any further matching company accounts are ignored and no header
                        // is written when none match.
                        cmdData.CommandText = @"Select be.cuenta, be.tipocuenta, e.nitempresa, e.empresa from bancosempresa_tcl be, empresa_tpp e where be.codbanco = " + Motor.CrearParam(cmdData, "BancoDebitar") + " And e.codempresa= be.codempresa";
                        Motor.ValorParam(cmdData, "BancoDebitar", ResultadoParametro(0));

                        using (IDataReader dr = cmdData.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                            if (dr.Read())
                            {
                                sb.Clear();
                                // Header layout in order: record type 1, the account number
                                // right-padded to 17, the account type passed through Decode, a
                                // configuration value, today's date as yyyyMMdd, the company tax
                                // id left-padded with zeros to 15, constant 03, the company name
                                // to 16, a configuration value zero-padded to 4, PPD, parameter 2
                                // zero-padded to 6, and 4.
                                sb.Append("1");
                                sb.Append(Funcion.RPad(dr.GetString(0), 17, ' '));
                                sb.Append(Funcion.Decode(dr.GetString(1), "A", "1", "C", "0", " "));
                                sb.Append(Motor.LeerConfiguracion(1206, "PP"));
                                sb.Append(fecha.ToString("yyyyMMdd"));
                                sb.Append(Funcion.LPad(dr.GetString(2), 15, '0'));
                                sb.Append("03");
                                sb.Append(Funcion.RPad(dr.GetString(3), 16, ' '));
                                sb.Append(Funcion.LPad(Motor.LeerConfiguracion(1207, "0735"), 4, '0'));
                                sb.Append("PPD");
                                sb.Append(Funcion.LPad(ResultadoParametro(2).ToString(), 6, '0'));
                                sb.Append("4");

                                // ReemplazarCaracteresEspeciales returns the builder used from
                                // here on, so its result replaces sb.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }
                    #endregion

                    #region Cuerpo
                    using (IDbCommand cmdData = Motor.CrearCommand(cnBD))
                    {
                        // Detail fields are read by column position from this SELECT (1 document,
                        // 2 document type, 3 name, 5 account type alias, 6 account number, 11
                        // codsuperbancaria). Reordering the columns shifts the record fields.
                        cmdData.CommandText = @"SELECT
                                                    e.codempleado,
                                                    e.numdocumento,
                                                    e.codtipodocumento,
                                                    ev.empleado,
                                                    ib.codbanco,
                                                    " + Motor.Sql.Owner() + @"aliasnumero_frth('BANAVVITIPOCUEN',ib.CODCUENTATIPO) tipocuenta,
                                                    ib.numcuenta,
                                                    pj.nitpersonajuridica,
                                                    pj.digitoverificacion,
                                                    b.codach,
                                                    b.codbancolombia,
                                                    b.codsuperbancaria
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
                                                    AND   vd.codcentrocosto LIKE " + Motor.CrearParam(cmdData, "CentroCosto") + " " + Motor.Sql.Concat() + @"'%'
                                                    ";
                        // Parameters 3 and 4 must have type F; otherwise the cast throws and the
                        // request ends in Error.
                        DateTime domIni = (DateTime)ResultadoParametro(3);
                        DateTime domFin = (DateTime)ResultadoParametro(4);
                        // The account start-date filter is added when neither bound falls in
                        // January, or when both bounds are in 2019 or later. For example,
                        // 2018-01-15 to 2018-03-31 passes neither test, so accounts are returned
                        // whatever their start date.
                        if (domIni.Month != 1 && !(domFin.Month == 1))
                        {
                            cmdData.CommandText += @"AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmdData, "FechaIni") + " AND " + Motor.CrearParam(cmdData, "FechaFin");
                            Motor.ValorParam(cmdData, "FechaIni", ResultadoParametro(3));
                            Motor.ValorParam(cmdData, "FechaFin", ResultadoParametro(4));
                        }
                        else if (domIni.Year >= 2019 && !(domFin.Year < 2019))
                        {
                            cmdData.CommandText += @"AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmdData, "FechaIni") + " AND " + Motor.CrearParam(cmdData, "FechaFin");
                            Motor.ValorParam(cmdData, "FechaIni", ResultadoParametro(3));
                            Motor.ValorParam(cmdData, "FechaFin", ResultadoParametro(4));
                        }

                        // Parameter 1 is a cost centre prefix; the SQL appends %, so every centre
                        // code beginning with it matches.
                        Motor.ValorParam(cmdData, "CentroCosto", ResultadoParametro(1));

                        using (IDataReader dr = cmdData.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                            string pagosAIX = Motor.LeerConfiguracion(6107, "") + Motor.LeerConfiguracion(6106, "");
                            string CenCosto41 = Motor.LeerConfiguracion(6128, "0");
                            string Ciudadpago = Motor.LeerConfiguracion(1207, "0735");

                            while (dr.Read())
                            {
                                numRegs += 1;
                                // Status is refreshed on the first row and on every 500th row
                                // (500, 1000, …) rather than on each row.
                                if (numRegs == 1 || numRegs % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + numRegs.ToString());

                                sb.Clear();
                                iTotal = int.Parse(Funcion.Nvl(dr, 4, "0").ToString());
                                sCodAch = Funcion.Nvl(dr, 10, "0").ToString();
                                // Detail layout: type 2, a configuration value zero-padded to 2,
                                // column 11 padded to 4, Ciudadpago padded to 4, the document
                                // left-padded with spaces to 15, the document type to 2, the
                                // account number right-padded to 17, the account type to 1, the
                                // name to 22, then 0, 18 zeros, sFeAct, 01 and 0.
                                sb.Append("2");
                                sb.Append(Funcion.LPad(CenCosto41, 2, '0'));
                                sb.Append(Funcion.LPad(dr.GetValue(11).ToString(), 4, '0'));
                                sb.Append(Funcion.LPad(Ciudadpago, 4, '0'));
                                sb.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, ' '));
                                sb.Append(Funcion.LPad(dr.GetValue(2).ToString(), 2, '0'));
                                sb.Append(Funcion.RPad(dr.GetValue(6).ToString(), 17, ' '));
                                sb.Append(Funcion.LPad(dr.GetValue(5).ToString(), 1, '0'));
                                sb.Append(Funcion.RPad(dr.GetValue(3).ToString(), 22, ' '));
                                sb.Append("0");
                                sb.Append(Funcion.LPad("000", 18, '0'));
                                sb.Append(sFeAct);
                                sb.Append(Funcion.LPad("1", 2, '0'));
                                sb.Append("0");

                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // Passes the current row to HerramientasReportes before its line
                                // is written.
                                prcHerramientas.GenerarNodoGuia(dr);

                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }
                    #endregion

                    #region Fin
                    // Trailer: record type 4, the detail row count zero-padded to 8 (37 rows give
                    // 00000037), then 18 zeros; with no detail rows the count is 00000000.
                    sb.Clear();
                    sb.Append("4");
                    sb.Append(numRegs.ToString().PadLeft(8, '0'));
                    sb.Append("0".PadLeft(18, '0'));

                    if (bCterEspeciales)
                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                    prcHerramientas.EscribirLinea(sb, true, false, 0);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    #endregion

                    #region TerminarGeneracionArchivo
                    // Ends generation before InsertarArchivoPlano stores the result as TXT under
                    // CodPeticion.
                    prcHerramientas.TerminarGeneracionArchivo();
                    #endregion

                    #region Insertar Archivo Base
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", (string)null);
                    #endregion

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
            }
            catch (Exception ex)
            {
                // Any failure, including parameter parsing or a cast, lands here. The remaining
                // steps are skipped, so no file is inserted, and the request is set to Error with
                // the full exception text.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only a connection that is still open; on the normal path the using block
                // has already disposed it.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        /// <summary>
        /// Stores the XML and request code, copies the two flags into the fields Ejecutar reads,
        /// creates a new PeticionBD and marks the request as starting.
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
        /// Reloads sParamXML on each call and takes the zero-based iIndex-th Param under
        /// PeticionReporte/Params. When TipoDato is F it returns a DateTime parsed exactly as
        /// yyyy/MM/dd; otherwise it returns the Valor text. An index past the last Param, or a Cod
        /// that is not a decimal, throws.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCodigo_Param;
            object sValorFinal;
            string sTipoDato;

            XmlDocument XMLDoc = new XmlDocument();
            XMLDoc.LoadXml(sParamXML);

            XmlNode root = XMLDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParams = root.SelectSingleNode("Params");
            XmlNode nodoParam = nodoParams.SelectNodes("Param")[iIndex];
            iCodigo_Param = decimal.Parse(nodoParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                sValorFinal = DateTime.ParseExact(nodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValorFinal = nodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return sValorFinal;
        }

    }
}
