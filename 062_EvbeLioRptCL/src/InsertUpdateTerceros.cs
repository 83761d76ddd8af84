/*
 * Builds a flat file of third parties for creation and update. Filter values come from a request's
 * parameter XML, and each person becomes one separated line written through HerramientasReportes.
 * Inicializar must run first to store the XML, the request code and the two flags. Ejecutar then
 * reads each parameter through ResultadoParametro, writes an optional spreadsheet header, runs its
 * queries on one connection and hands the finished file to InsertarArchivoPlano. Natural persons
 * come from employees and from embargo payees outside a fixed document-type list; juridical
 * persons come from the third-party table and from payees inside that list.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD. The inherited Motor supplies connections,
    /// commands, bound parameters, SQL fragments and configuration values used throughout. An
    /// instance holds per-request state (parameter XML, request code, flags), so each request needs
    /// its own Inicializar call before Ejecutar.
    /// </summary>
    public class InsertUpdateTerceros : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File builder used in a fixed order: inicializarGeneracionArchivo opens the output,
        /// EscribirLinea receives every header block and data row, TerminarGeneracionArchivo
        /// finishes it, and InsertarArchivoPlano stores it against the request.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Holds the same connection that the using block in Ejecutar owns. The finally clause can
        /// therefore still reach it and close it when an exception leaves it open.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Status channel for the request. Every progress message, the final Terminado state and
        /// any Error go through it, keyed by CodPeticion. Inicializar replaces the instance created
        /// in the constructor.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Parameter XML set by Inicializar. It starts empty, and XmlDocument.LoadXml rejects empty
        /// text, so any ResultadoParametro call made before Inicializar throws.
        /// </summary>
        String sParamXML = "";
        /// <summary>
        /// Supplies LPad, which is called with width 3 and fill '0' for bank and country codes in
        /// the data rows.
        /// </summary>
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request identifier passed to every CambiarEstado call and to InsertarArchivoPlano. It
        /// stays zero until Inicializar sets it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, every block written, the headers as well as each data row, first goes through
        /// ReemplazarCaracteresEspeciales before EscribirLinea.
        /// </summary>
        Boolean bCterEspeciales;
        /// <summary>
        /// Forwarded unchanged to inicializarGeneracionArchivo and InsertarArchivoPlano; nothing in
        /// this class branches on it.
        /// </summary>
        Boolean bArchivoBase;

        /// <summary>
        /// Builds the helpers from the Motor handed to the base class. No connection is opened
        /// here, and the request fields keep their defaults until Inicializar sets them.
        /// </summary>
        public InsertUpdateTerceros(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Has the shape of a single object-parameter delegate, so the export can be started with
        /// an argument. The argument is ignored and the work is exactly that of the parameterless
        /// overload.
        /// </summary>
        public void Ejecutar(Object o)
        { Ejecutar(); }

        /// <summary>
        /// Runs the whole export. Parameter positions are fixed: 0 person type, 1 and 2 start and
        /// end date, 3 and 4 requester name and phone, 5 company code, 6 CentroCosto, 7
        /// Liquidacion, 8 Formato, 9 Area, 10 TipoArchivo. Sections are written in order: natural
        /// header, employee rows, natural embargo rows, juridical header, third-party rows,
        /// juridical embargo rows. Parameter 0 and Formato decide which of them produce rows.
        /// </summary>
        public void Ejecutar()
        {
            var sSql = new StringBuilder();
            IDbCommand cmdBD;
            IDataReader drBD;
            String Empresa = string.Empty;
            String Direccion = string.Empty;
            string TipoCuenta = ResultadoParametro(0).ToString() == "0" ? "Todos" : ResultadoParametro(0).ToString() == "1" ? "Persona Natural" : "Persona Juridica";
            DateTime? FechaFin = null;
            var Reg = 0;
            // "1" switches the cost-centre condition off in the employee and third-party queries.
            // Any other value is bound as a parameter and compared with the acting-assignment cost
            // centre, or with the regular one when no acting centre is recorded.
            string CentroCosto = ResultadoParametro(6).ToString();
            // "0" switches the payroll condition (LQ.CODNOMINA) off in every query. Any other
            // value restricts all sources to that payroll and is printed in the header when no
            // date range was given.
            string Liquidacion = ResultadoParametro(7).ToString();
            // "1" writes full creation rows, "2" writes reduced modification rows and "3" writes
            // both. For any other value the employee and embargo blocks write no data rows, and
            // the third-party creation query still runs but its rows are not read.
            string Formato = ResultadoParametro(8).ToString();
            // Bound later as the Area parameter, where 99 means every area. Convert.ToDecimal
            // reads the text with the current culture and throws on non-numeric text; that happens
            // before the try block is entered.
            decimal Area = Convert.ToDecimal(ResultadoParametro(9).ToString());
            string TipoArchivo = ResultadoParametro(10).ToString();
            // TXT files are tab separated and every other file type uses semicolons. Only non-TXT
            // output gets the header blocks and a leading empty column on each data row, so rows
            // line up under the header cells that begin with a semicolon.
            string sSeparador = TipoArchivo.ToUpper().Equals("TXT") ? "\t" : ";";
            DateTime? hFechaIni = null;
            DateTime? hFechaFin = null;
            String sListCentroCosto = "";
            String sFechaIni = string.Empty;
            String sFechaFin = string.Empty;

            // Dates are optional. If a read throws, the exception is swallowed and the unread
            // value stays empty. Every date condition below requires both values, so an empty
            // value switches date filtering off.
            try
            {
                sFechaIni = ResultadoParametro(1).ToString();
                sFechaFin = ResultadoParametro(2).ToString();
            }
            catch (Exception) { }

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "es forma...");
            var sFormatoFechaFin = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");

            // Both dates are parsed only when both are present, so hFechaIni and hFechaFin are
            // either both set or both null. A date parameter (TipoDato F) arrives as a DateTime,
            // and its text is parsed back here under the current culture. The parse is outside the
            // try, so unreadable text ends Ejecutar with an exception instead of an Error status.
            if (sFechaIni != "" && sFechaFin != "")
            {
                hFechaIni = DateTime.Parse(String.Format(@"{0:dd/MM/yyyy}", sFechaIni));
                hFechaFin = DateTime.Parse(String.Format(@"{0:dd/MM/yyyy}", sFechaFin));
            }

            // The numbered Cargando Datos messages only report progress as each section finishes;
            // they do not affect the file content.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Cargando Datos...");

            try
            {
                // The connection goes both to the using variable and to the cnBD field. The using
                // disposes it when the block ends, and the field lets finally close it after an
                // exception.
                using (IDbConnection conn = cnBD = Motor.CrearConnection())
                {
                    // Opens the output file under this report name and title. Every EscribirLinea
                    // call below depends on this having run first.
                    prcHerramientas.inicializarGeneracionArchivo("InsertUpdateTerceros", "Creacion y Actualizacion Terceros", bArchivoBase);

                    // The command from this using serves only the company lookup. Each later query
                    // assigns a new command from CrearCommand to cmdBD before adding its own
                    // parameters, so the parameters of one query are not carried into the next.
                    using (IDbCommand cmd = cmdBD = Motor.CrearCommand(cnBD))
                    {
                        // Company name printed in the header, looked up with parameter 5 passed as
                        // a bound parameter.
                        cmdBD.CommandText = "select Empresa from empresa_tpp where CodEmpresa = " + Motor.CrearParam(cmdBD, "CodEmpresa", ResultadoParametro(5));
                        Empresa = Motor.LeerEscalar(cmdBD, "").ToString();

                        // Spreadsheet header for the natural-person section, written only for
                        // non-TXT files. Blank rows are runs of semicolons, so every header row
                        // keeps a fixed number of columns.
                        if (!TipoArchivo.ToUpper().Equals("TXT"))
                        {
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";SOLICITUD DE CREACION DE TERCEROS;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";DIRECCION DISTRITAL DE CONTABILIDAD;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";1. TIPO DE SOLICITUD:;;" + TipoCuenta + ";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            // Requester name (parameter 3) and phone (parameter 4) go into fixed
                            // cells of the same row, padded with empty columns.
                            sSql.AppendLine(";2. FUNCIONARIO SOLICITANTE:;;" + ResultadoParametro(3).ToString() + ";;;;;;;TELEFONO:;" + ResultadoParametro(4).ToString() + ";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            // Shows the date range when dates were given and the payroll code
                            // otherwise. The two dates are always set together, so checking either
                            // one is enough.
                            sSql.AppendLine(";3. ENTIDAD SOLICITANTE:;;" + Empresa + ";;;;;;;"
                                + (hFechaIni.HasValue || hFechaFin.HasValue ? "FECHA:" + hFechaIni.ToString() + " - " + hFechaFin.ToString() : "CODNOMINA:" + Liquidacion )
                                + ";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";A. PERSONA NATURAL;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            // Each column caption and its code share one quoted cell that spans
                            // two physical lines. AppendLine ends the line inside the quotes, and
                            // the next string closes the quote, adds the separator and opens the
                            // next caption. A spreadsheet therefore shows, for example, TIPO
                            // IDENTIFICACION above (A1) in one cell.
                            sSql.AppendLine(";\"TIPO IDENTIFICACION");
                            sSql.AppendLine("(A1)\";\"NUMERO IDENTIFICACION");
                            sSql.AppendLine("(A2)\";\"PRIMER NOMBRE");
                            sSql.AppendLine("(A3)\";\"SEGUNDO NOMBRE");
                            sSql.AppendLine("(A4)\";\"PRIMER APELLIDO");
                            sSql.AppendLine("(A5)\";\"SEGUNDO APELLIDO");
                            sSql.AppendLine("(A6)\";\"DIRECCION");
                            sSql.AppendLine("(A7)\";\"CODIGOPOSTAL");
                            sSql.AppendLine("(A8)\";\"PAIS");
                            sSql.AppendLine("(A9)\";\"DEPARTAMENTO");
                            sSql.AppendLine("(A10)\";\"CIUDAD");
                            sSql.AppendLine("(A11)\";\"TELEFONO FIJO");
                            sSql.AppendLine("(A12)\";\"PAIS");
                            sSql.AppendLine("(A13)\";\"TELEFONO CELULAR");
                            // The email caption is unquoted and complete on this line, so it forms
                            // a single-line cell between two quoted two-line cells.
                            sSql.AppendLine("(A14)\";CORREO ELECTRONICO (A15);\"FUNCIÓN IC AMPLIACIÓN");
                            sSql.AppendLine("(A16)\";\"CUENTA ASOCIADA");
                            sSql.AppendLine("(A17)\";\"BANCO");
                            sSql.AppendLine("(A18)\";\"NUMERO CUENTA");
                            sSql.AppendLine("(A19)\";\"PAIS");
                            sSql.AppendLine("(A20)\";\"TIPO DE CUENTA");
                            sSql.AppendLine("(A21)\";\"TIPO IDENTIFICACION RECEPTOR ALTERNATIVO");
                            sSql.AppendLine("(A22)\";\"RECEPTOR ALTERNATIVO");
                            sSql.AppendLine("(A23)\";\"TIPOS DE RETENCION DE IMPUESTOS 1");
                            sSql.AppendLine("(A24)\";\"TIPOS DE RETENCION DE IMPUESTOS 2");
                            // Closes the last quoted caption and pads the rest of the row with
                            // empty columns.
                            sSql.AppendLine("(A25)\";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                        }

                        // FechaFin is the end date plus one day, so the BETWEEN conditions include
                        // records stamped at any time on the end day; an end date at midnight of
                        // day D becomes midnight of day D+1. hFechaFin exists only when both dates
                        // were given. With an end date but no start date its text is empty, Parse
                        // throws, and the request ends in Error.
                        if (sFechaFin != "")
                        {
                            FechaFin = DateTime.Parse(hFechaFin.ToString()).AddDays(1);
                        }
                        

                        // ReemplazarCaracteresEspeciales returns the builder that sSql points to
                        // from then on. Later Clear and Append calls act on that returned builder.
                        if (bCterEspeciales)
                            sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                        prcHerramientas.EscribirLinea(sSql, true, false);

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Cargando Datos2...");

                        // All readers below share this one connection. Each reader is closed
                        // before the next query is executed on it.
                        conn.Open();

                        // Natural-person section, run when parameter 0 is "0" (all) or "1". It has
                        // two sources, employees and embargo payees. Each source has a creation
                        // pass for Formato 1 or 3 and a modification pass for Formato 2 or 3.
                        if (ResultadoParametro(0).ToString() == "0" || ResultadoParametro(0).ToString() == "1") //Persona Natural
                        {
                            // Creation query for employees. It takes employees with an active link
                            // (CODVINCULACIONESTADO '1') that appear in a payroll liquidation. The
                            // bank join keeps only the account flagged as payroll account
                            // (CUENTANOMINA '1'), and the activity value comes from the ACTEC
                            // additional-information entry.
                            cmdBD = Motor.CrearCommand(cnBD);
                            // Optional conditions are spliced in only when active, each adding its
                            // own bound parameter. Dates match the link's creation date or the
                            // employee's insertion date, with FECHAINI and FECHAFIN bound once and
                            // reused by name. Area is also bound once: when it is 99 the CASE
                            // yields VD.CODAREA itself, which matches every non-null area;
                            // otherwise the area must equal the value. GROUP BY over every
                            // selected column removes duplicates produced by several liquidations
                            // or link details of one person.
                            cmdBD.CommandText = @"SELECT 
                                                    T.TIPODOCUMENTO, 
                                                    E.NUMDOCUMENTO,
                                                    E.NOMBRE1,
                                                    E.NOMBRE2,
                                                    E.APELLIDO1,
                                                    E.APELLIDO2,
                                                    E.DIRECCION,  
                                                    P.PAIS,
                                                    D.DEPARTAMENTO,
                                                    CI.CIUDAD,
                                                    E.TELEFONO,
                                                    E.MOVIL,
                                                    E.EMAIL,
                                                    IT.CODBANCO,
                                                    B.BANCO,
                                                    IT.NUMCUENTA,
                                                    C.CUENTATIPO,
                                                    I.VALOR CODACTIVIDAD,
                                                    P.CODPAIS,
                                                    D.CODDEPARTAMENTO,
                                                    CI.CODCIUDAD," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', C.CODCUENTATIPO) CODCUENTATIPO
                                                FROM 
                                                    EMPLEADO_TPP E
                                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                                    INNER JOIN CIUDAD_TH CI ON CI.CODCIUDAD=E.CODCIUDADRESIDENCIA
                                                    INNER JOIN DEPARTAMENTO_TH D ON D.CODDEPARTAMENTO=CI.CODDEPARTAMENTO
                                                    INNER JOIN PAIS_TH P ON P.CODPAIS=D.CODPAIS
                                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION "
                                                     + (CentroCosto == "1" ? "" : "AND (CASE WHEN VD.CodCentroCostoEncargo IS NULL THEN VD.CODCENTROCOSTO ELSE  VD.CodCentroCostoEncargo END) = " + Motor.CrearParam(cmdBD, "CentroCosto", CentroCosto)) 
                                                    + @"
                                                    INNER JOIN LIQUIDACION_TCL LQ ON LQ.CODEMPLEADO = V.CODEMPLEADO AND LQ.NUMVINCULACION = VD.NUMVINCULACION  AND LQ.VINCULACIONDET = VD.VINCULACIONDET " 
                                                    + (Liquidacion == "0" ? "" : " AND LQ.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", Liquidacion)) + @"
                                                    INNER JOIN liquidacionbase_tcl LQB ON lqb.codnomina = lq.codnomina and lqb.numvinculacion = lq.numvinculacion
                                                    LEFT JOIN TIPODOCUMENTO_TPP T ON T.CODTIPODOCUMENTO = E.CODTIPODOCUMENTO
                                                    LEFT JOIN INFORMACIONBANCARIA_TPP IT ON IT.CODEMPLEADO = E.CODEMPLEADO AND IT.CUENTANOMINA = '1'
                                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = IT.CODBANCO
                                                    LEFT JOIN CUENTATIPO_TPP C ON C.CODCUENTATIPO = IT.CODCUENTATIPO
                                                    LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = E.CODEMPLEADO AND I.CODINFOADICIONALTIPO = 'ACTEC'
                                                WHERE 1 = 1
                                                    AND V.CODVINCULACIONESTADO = '1' "
                                                    + ((sFechaIni != "" && sFechaFin != "") ? @" AND (V.FECHACREACION BETWEEN " + Motor.CrearParam(cmdBD, "FECHAINI", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmdBD, "FECHAFIN", FechaFin) + " OR E.FECHAINSERCION BETWEEN " + Motor.NombreParam("FECHAINI") + " AND " + Motor.NombreParam("FECHAFIN") + " ) " : "") + @"
                                                    AND VD.CODAREA = (case when " + Motor.CrearParam(cmdBD, "Area", Area) + @"= 99 then VD.CODAREA else " + Motor.Sql.ConvNumber(Motor.NombreParam("Area")) + @" end)
                                                GROUP BY
                                                    T.TIPODOCUMENTO, 
                                                    E.NUMDOCUMENTO,
                                                    E.NOMBRE1,
                                                    E.NOMBRE2,
                                                    E.APELLIDO1,
                                                    E.APELLIDO2,
                                                    E.DIRECCION,  
                                                    P.PAIS,
                                                    D.DEPARTAMENTO,
                                                    CI.CIUDAD,
                                                    E.TELEFONO,
                                                    E.MOVIL,
                                                    E.EMAIL,
                                                    IT.CODBANCO,
                                                    B.BANCO,
                                                    IT.NUMCUENTA,
                                                    C.CUENTATIPO,
                                                    I.VALOR,
                                                    P.CODPAIS,
                                                    D.CODDEPARTAMENTO,
                                                    CI.CODCIUDAD," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', C.CODCUENTATIPO)";

                            // Reader for creation rows. When Formato is "2" this reader is opened
                            // but never read, and it is closed before the modification query runs.
                            drBD = Motor.EjecutarReader(cmdBD);

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Cargando Datos3...");

                            // Full creation row per employee, in the A header's column order:
                            // identity, names, normalised address, blank postal code, country,
                            // department and city codes, landline, padded country code, mobile,
                            // email, the fixed FLVN00 function, configuration entry 6405 as
                            // associated account, padded bank code, account number, country and
                            // account type.
                            if (Formato.Equals("1") || Formato.Equals("3"))
                            {
                                while (drBD.Read())
                                {
                                    // Address normalisation: '#' and '-' become spaces and CALLE
                                    // becomes CL. For example, CALLE 10 # 5-20 becomes CL 10   5
                                    // 20; the spaces that stood around '#' stay. An address
                                    // without any of these markers is copied unchanged.
                                    if (drBD["DIRECCION"].ToString().Contains('#') || drBD["DIRECCION"].ToString().Contains('-') || drBD["DIRECCION"].ToString().ToUpper().Contains("CALLE"))
                                    {
                                        Direccion = drBD["DIRECCION"].ToString().Replace('#', ' ');
                                        Direccion = Direccion.Contains('-') ? Direccion.Replace('-', ' ') : Direccion;
                                        Direccion = Direccion.ToUpper().Contains("CALLE") ? Direccion.Replace("CALLE", "CL") : Direccion;
                                    }
                                    else
                                    {
                                        Direccion = drBD["DIRECCION"].ToString();
                                    }
                                    // The shared builder is cleared for each row, so each
                                    // EscribirLinea call receives exactly one line.
                                    sSql.Clear();
                                    Reg++;
                                    // For non-TXT output the leading separator leaves the first
                                    // column empty. Country columns take the first two characters
                                    // of the country name, so a name shorter than two characters
                                    // makes Substring throw and the whole request ends in Error.
                                    sSql.Append((TipoArchivo.ToUpper().Equals("TXT") ? "" : sSeparador)
                                        + drBD["TIPODOCUMENTO"].ToString() + sSeparador
                                        + drBD["NUMDOCUMENTO"].ToString() + sSeparador
                                        + drBD["NOMBRE1"].ToString() + sSeparador
                                        + drBD["NOMBRE2"].ToString() + sSeparador
                                        + drBD["APELLIDO1"].ToString() + sSeparador
                                        + drBD["APELLIDO2"].ToString() + sSeparador
                                        + Direccion + sSeparador
                                        + " " + sSeparador
                                        + drBD["PAIS"].ToString().Substring(0,2) + sSeparador
                                        + drBD["CODDEPARTAMENTO"].ToString() + sSeparador
                                        + drBD["CODCIUDAD"].ToString() + sSeparador
                                        + drBD["TELEFONO"].ToString() + sSeparador
                                        + Funcion.LPad(drBD["CODPAIS"].ToString(), 3, '0') + sSeparador
                                        + drBD["MOVIL"].ToString() + sSeparador
                                        + drBD["EMAIL"].ToString() + sSeparador
                                        + "FLVN00" + sSeparador
                                        + Motor.LeerConfiguracion(6405, string.Empty) + sSeparador
                                        + Funcion.LPad(drBD["CODBANCO"].ToString(), 3, '0') + sSeparador
                                        + drBD["NUMCUENTA"].ToString() + sSeparador
                                        + drBD["PAIS"].ToString().Substring(0, 2) + sSeparador
                                        + drBD["CODCUENTATIPO"].ToString()
                                        );

                                    if (bCterEspeciales)
                                        sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                                    // Written immediately, row by row, while the reader is still
                                    // open; nothing is buffered across rows.
                                    prcHerramientas.EscribirLinea(sSql, true, false);
                                }
                            }

                            // Modification pass for employees. The creation reader is closed first
                            // so the connection has no open reader. The query repeats the creation
                            // query, except that the date condition uses the link's modification
                            // date or the employee's change date.
                            if (Formato.Equals("2") || Formato.Equals("3"))
                            {
                                drBD.Close();
                                cmdBD = Motor.CrearCommand(cnBD);
                                cmdBD.CommandText = @"SELECT 
                                                    T.TIPODOCUMENTO, 
                                                    E.NUMDOCUMENTO,
                                                    E.NOMBRE1,
                                                    E.NOMBRE2,
                                                    E.APELLIDO1,
                                                    E.APELLIDO2,
                                                    E.DIRECCION,  
                                                    P.PAIS,
                                                    D.DEPARTAMENTO,
                                                    CI.CIUDAD,
                                                    E.TELEFONO,
                                                    E.MOVIL,
                                                    E.EMAIL,
                                                    IT.CODBANCO,
                                                    B.BANCO,
                                                    IT.NUMCUENTA,
                                                    C.CUENTATIPO,
                                                    I.VALOR CODACTIVIDAD,
                                                    P.CODPAIS,
                                                    D.CODDEPARTAMENTO,
                                                    CI.CODCIUDAD," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', C.CODCUENTATIPO) CODCUENTATIPO
                                                FROM 
                                                    EMPLEADO_TPP E
                                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                                    INNER JOIN CIUDAD_TH CI ON CI.CODCIUDAD=E.CODCIUDADRESIDENCIA
                                                    INNER JOIN DEPARTAMENTO_TH D ON D.CODDEPARTAMENTO=CI.CODDEPARTAMENTO
                                                    INNER JOIN PAIS_TH P ON P.CODPAIS=D.CODPAIS
                                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION "
                                                     + (CentroCosto == "1" ? "" : "AND (CASE WHEN VD.CodCentroCostoEncargo IS NULL THEN VD.CODCENTROCOSTO ELSE  VD.CodCentroCostoEncargo END) = " + Motor.CrearParam(cmdBD, "CentroCosto", CentroCosto)) 
                                                    + @"
                                                    INNER JOIN LIQUIDACION_TCL LQ ON LQ.CODEMPLEADO = V.CODEMPLEADO AND LQ.NUMVINCULACION = VD.NUMVINCULACION  AND LQ.VINCULACIONDET = VD.VINCULACIONDET "
                                                    + (Liquidacion == "0" ? "" : " AND LQ.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", Liquidacion)) + @"
                                                    INNER JOIN liquidacionbase_tcl LQB ON lqb.codnomina = lq.codnomina and lqb.numvinculacion = lq.numvinculacion
                                                    LEFT JOIN TIPODOCUMENTO_TPP T ON T.CODTIPODOCUMENTO = E.CODTIPODOCUMENTO
                                                    LEFT JOIN INFORMACIONBANCARIA_TPP IT ON IT.CODEMPLEADO = E.CODEMPLEADO AND IT.CUENTANOMINA = '1'
                                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = IT.CODBANCO
                                                    LEFT JOIN CUENTATIPO_TPP C ON C.CODCUENTATIPO = IT.CODCUENTATIPO
                                                    LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = E.CODEMPLEADO AND I.CODINFOADICIONALTIPO = 'ACTEC'
                                                WHERE 1 = 1
                                                    AND V.CODVINCULACIONESTADO = '1' "
                                                    + ((sFechaIni != "" && sFechaFin != "") ? @" AND (V.FECHAMODIFICACION BETWEEN " + Motor.CrearParam(cmdBD, "FECHAINI", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmdBD, "FECHAFIN", FechaFin) + " OR E.FECHACAMBIO BETWEEN " + Motor.NombreParam("FECHAINI") + " AND " + Motor.NombreParam("FECHAFIN") + " ) " : "") + @"
                                                    AND VD.CODAREA = (case when " + Motor.CrearParam(cmdBD, "Area", Area) + @"= 99 then VD.CODAREA else " + Motor.Sql.ConvNumber(Motor.NombreParam("Area")) + @" end)
                                                GROUP BY
                                                    T.TIPODOCUMENTO, 
                                                    E.NUMDOCUMENTO,
                                                    E.NOMBRE1,
                                                    E.NOMBRE2,
                                                    E.APELLIDO1,
                                                    E.APELLIDO2,
                                                    E.DIRECCION,  
                                                    P.PAIS,
                                                    D.DEPARTAMENTO,
                                                    CI.CIUDAD,
                                                    E.TELEFONO,
                                                    E.MOVIL,
                                                    E.EMAIL,
                                                    IT.CODBANCO,
                                                    B.BANCO,
                                                    IT.NUMCUENTA,
                                                    C.CUENTATIPO,
                                                    I.VALOR,
                                                    P.CODPAIS,
                                                    D.CODDEPARTAMENTO,
                                                    CI.CODCIUDAD," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', C.CODCUENTATIPO)";

                                drBD = Motor.EjecutarReader(cmdBD);

                                // Reduced row: document type and number, single spaces for every
                                // personal, address and contact column, then FLVN00, configuration
                                // 6405, padded bank, account number, a blank country and the
                                // account type. The output therefore carries only identity and
                                // bank details for the update.
                                while (drBD.Read())
                                {
                                    sSql.Clear();
                                    Reg++;
                                    sSql.Append((TipoArchivo.ToUpper().Equals("TXT") ? "" : sSeparador)
                                        + drBD["TIPODOCUMENTO"].ToString() + sSeparador
                                        + drBD["NUMDOCUMENTO"].ToString() + sSeparador
                                        + " " + sSeparador//NOMBRE1
                                        + " " + sSeparador//NOMBRE2
                                        + " " + sSeparador//APELLIDO1
                                        + " " + sSeparador//APELLIDO2
                                        + " " + sSeparador//DIRECCION
                                        + " " + sSeparador//CODIGOPOSTAL
                                        + " " + sSeparador//PAIS
                                        + " " + sSeparador//CODDEPARTAMENTO
                                        + " " + sSeparador//CODCIUDAD
                                        + " " + sSeparador//TELEFONO
                                        + " " + sSeparador//CODPAIS
                                        + " " + sSeparador//CELULAR
                                        + " " + sSeparador//EMAIL
                                        + "FLVN00" + sSeparador
                                        + Motor.LeerConfiguracion(6405, string.Empty) + sSeparador
                                        + Funcion.LPad(drBD["CODBANCO"].ToString(), 3, '0') + sSeparador
                                        + drBD["NUMCUENTA"].ToString() + sSeparador
                                        + " " + sSeparador//PAIS
                                        + drBD["CODCUENTATIPO"].ToString());

                                    if (bCterEspeciales)
                                        sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                                    prcHerramientas.EscribirLinea(sSql, true, false);
                                }
                            }

                            // Closes the reader opened last in this block. That is the creation
                            // reader when Formato is "1" or any unrecognised value, and the
                            // modification reader when Formato is "2" or "3".
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Cargando Datos4...");

                            drBD.Close();
                        }


                        // Embargo payees written as natural persons, under the same parameter 0
                        // condition. Only payees whose account is marked as theirs
                        // (ESCUENTADEMANDANTE 'S') are taken, from embargoes that are not
                        // suspended, not historical and not in state N. Document types in the list
                        // 4, 7, 8 are excluded here and handled in the juridical section.
                        if (ResultadoParametro(0).ToString() == "0" || ResultadoParametro(0).ToString() == "1") //Persona Natural
                        {
                            cmdBD = Motor.CrearCommand(cnBD);
                            // Names are split in SQL. The first name is the text up to the first
                            // space, or the whole value when there is none. The second name is the
                            // text from that space onward, or empty when there is none, and both
                            // are trimmed. A value of two words fills both columns; a single word
                            // leaves the second empty. Address, location and contact columns are
                            // constant empty strings.
                            cmdBD.CommandText = @" SELECT 
                                                    T.TIPODOCUMENTO,
                                                    E.NUMDOCDEMANDANTE NUMDOCUMENTO,
                                                    " + Motor.Sql.Trim(Motor.Sql.SubStr3(" E.NOMBRESDEMANDANTE", "0", @"( CASE WHEN " + Motor.Sql.charIndex("E.NOMBRESDEMANDANTE", @"' '").ToString() + @" = 0 THEN " + Motor.Sql.Length("E.NOMBRESDEMANDANTE") + @" ELSE " + Motor.Sql.charIndex("E.NOMBRESDEMANDANTE", @"' '").ToString() + @" END) ")) + " NOMBRE1, "
                                                     + Motor.Sql.Trim(Motor.Sql.SubStr3(" E.NOMBRESDEMANDANTE", Motor.Sql.charIndex("E.NOMBRESDEMANDANTE", @"' '").ToString(), @"( CASE WHEN " + Motor.Sql.charIndex("E.NOMBRESDEMANDANTE", @"' '").ToString() + @" = 0 THEN 0 ELSE " + Motor.Sql.Length("E.NOMBRESDEMANDANTE").ToString() + @" END) ")) + " NOMBRE2, "
                                                     + Motor.Sql.Trim(Motor.Sql.SubStr3(" E.APELLIDOSDEMANDANTE", "0", @"( CASE WHEN " + Motor.Sql.charIndex("E.APELLIDOSDEMANDANTE", @"' '").ToString() + @" = 0 THEN " + Motor.Sql.Length("E.APELLIDOSDEMANDANTE") + @" ELSE " + Motor.Sql.charIndex("E.APELLIDOSDEMANDANTE", @"' '").ToString() + @" END) ")) + " APELLIDO1, "
                                                     + Motor.Sql.Trim(Motor.Sql.SubStr3(" E.APELLIDOSDEMANDANTE", Motor.Sql.charIndex("E.APELLIDOSDEMANDANTE", @"' '").ToString(), @"( CASE WHEN " + Motor.Sql.charIndex("E.APELLIDOSDEMANDANTE", @"' '").ToString() + @" = 0 THEN 0 ELSE " + Motor.Sql.Length("E.APELLIDOSDEMANDANTE").ToString() + @" END) ")) + @" APELLIDO2, 
                                                    '' DIRECCION, 
                                                    '' PAIS,
                                                    '' DEPARTAMENTO,
                                                    '' CIUDAD,
                                                    '' TELEFONO,
                                                    '' PAIS,
                                                    '' DEPARTAMENTO,
                                                    '' CIUDAD,
                                                    '' MOVIL,
                                                    '' EMAIL,
                                                    E.CODBANCO,
                                                    B.BANCO,
                                                    E.NUMEROCUENTA NUMCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', E.TIPOCUENTA) CUENTATIPO,
                                                    '' CODACTIVIDAD  
                                                FROM 
                                                  EMBARGO_TCL E
                                                  INNER JOIN LIQUIDACION_TCL LQ ON LQ.NUMVINCULACION = E.NUMVINCULACION
                                                  LEFT JOIN TIPODOCUMENTO_TPP T ON T.CODTIPODOCUMENTO = E.TIPODOC  
                                                  LEFT JOIN BANCO_TH B ON B.CODBANCO = E.CODBANCO
                                                WHERE 1 = 1"
                                                + ((sFechaIni != "" && sFechaFin != "") ? "AND (E.FECHACREACION BETWEEN " + Motor.CrearParam(cmdBD, "FECHAINI", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmdBD, "FECHAFIN", FechaFin) + ")" : "") + @"                                                                
                                                    AND E.TIPODOC NOT IN (4, 7, 8)
                                                    AND E.FECHASUSPENSION IS NULL
                                                    AND E.FECHAHISTORICO IS NULL AND E.ESTADO != 'N'
                                                    AND E.ESCUENTADEMANDANTE = 'S'
                                                    " + (Liquidacion == "0" ? "" : " AND LQ.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", Liquidacion)) + @"
                                                GROUP BY 
                                                    T.TIPODOCUMENTO, 
                                                    E.NUMDOCDEMANDANTE,
                                                    E.NOMBRESDEMANDANTE,
                                                    E.APELLIDOSDEMANDANTE,
                                                    E.CODBANCO,
                                                    B.BANCO,
                                                    E.NUMEROCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', E.TIPOCUENTA)";

                            // The liquidation join uses NUMVINCULACION alone, so one payee can
                            // match many liquidation rows. The GROUP BY keeps one row per distinct
                            // payee, bank and account.
                            drBD = Motor.EjecutarReader(cmdBD);

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Cargando Datos5...");

                            // Creation rows for payees use the A layout, but location and contact
                            // columns come out empty because the query returns empty constants for
                            // them. The associated account comes from configuration entry 6406
                            // instead of 6405.
                            if (Formato.Equals("1") || Formato.Equals("3"))
                            {
                                while (drBD.Read())
                                {
                                    sSql.Clear();
                                    Reg++;
                                    sSql.Append((TipoArchivo.ToUpper().Equals("TXT") ? "" : sSeparador)
                                        + drBD["TIPODOCUMENTO"].ToString() + sSeparador
                                        + drBD["NUMDOCUMENTO"].ToString() + sSeparador
                                        + drBD["NOMBRE1"].ToString() + sSeparador
                                        + drBD["NOMBRE2"].ToString() + sSeparador
                                        + drBD["APELLIDO1"].ToString() + sSeparador
                                        + drBD["APELLIDO2"].ToString() + sSeparador
                                        + " " + sSeparador//DIRECCION
                                        + drBD["PAIS"].ToString() + sSeparador
                                        + drBD["DEPARTAMENTO"].ToString() + sSeparador
                                        + drBD["CIUDAD"].ToString() + sSeparador
                                        + drBD["PAIS"].ToString() + sSeparador
                                        + drBD["DEPARTAMENTO"].ToString() + sSeparador
                                        + drBD["CIUDAD"].ToString() + sSeparador
                                        + drBD["MOVIL"].ToString() + sSeparador
                                        + drBD["EMAIL"].ToString() + sSeparador
                                        + "FLVN00" + sSeparador
                                        + Motor.LeerConfiguracion(6406, string.Empty) + sSeparador
                                        + Funcion.LPad(drBD["CODBANCO"].ToString(), 3, '0') + sSeparador
                                        + drBD["NUMCUENTA"].ToString() + sSeparador
                                        + " " + sSeparador//PAIS
                                        + drBD["CUENTATIPO"].ToString()
                                        );

                                    if (bCterEspeciales)
                                        sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                                    prcHerramientas.EscribirLinea(sSql, true, false);
                                }
                            }

                            // Modification pass for payees, filtered on the embargo's modification
                            // date instead of its creation date. The name columns are selected as
                            // empty strings, so only identity and bank data appear even though the
                            // row builder uses the full layout.
                            if (Formato.Equals("2") || Formato.Equals("3"))
                            {
                                drBD.Close();
                                cmdBD = Motor.CrearCommand(cnBD);
                                cmdBD.CommandText = @" SELECT 
                                                    T.TIPODOCUMENTO,
                                                    E.NUMDOCDEMANDANTE NUMDOCUMENTO,
                                                    '' NOMBRE1, 
                                                    '' NOMBRE2, 
                                                    '' APELLIDO1, 
                                                    '' APELLIDO2,                                                         
                                                    '' DIRECCION, 
                                                    '' PAIS,
                                                    '' DEPARTAMENTO,
                                                    '' CIUDAD,
                                                    '' TELEFONO,
                                                    '' PAIS,
                                                    '' DEPARTAMENTO,
                                                    '' CIUDAD,
                                                    '' MOVIL,
                                                    '' EMAIL,
                                                    E.CODBANCO,
                                                    B.BANCO,
                                                    E.NUMEROCUENTA NUMCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', E.TIPOCUENTA) CUENTATIPO,
                                                    '' CODACTIVIDAD  
                                                FROM 
                                                  EMBARGO_TCL E
                                                  INNER JOIN LIQUIDACION_TCL LQ ON LQ.NUMVINCULACION = E.NUMVINCULACION
                                                  LEFT JOIN TIPODOCUMENTO_TPP T ON T.CODTIPODOCUMENTO = E.TIPODOC  
                                                  LEFT JOIN BANCO_TH B ON B.CODBANCO = E.CODBANCO
                                                WHERE 1 = 1"
                                                + ((sFechaIni != "" && sFechaFin != "") ? " AND E.FECHAMODIFICACION BETWEEN " + Motor.CrearParam(cmdBD, "FECHAINI", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmdBD, "FECHAFIN", FechaFin) : "") + @"
                                                    AND E.TIPODOC NOT IN (4, 7, 8)
                                                    AND E.FECHASUSPENSION IS NULL
                                                    AND E.FECHAHISTORICO IS NULL AND E.ESTADO != 'N'
                                                    AND E.ESCUENTADEMANDANTE = 'S'
                                                    " + (Liquidacion == "0" ? "" : " AND LQ.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", Liquidacion)) + @"
                                                GROUP BY 
                                                    T.TIPODOCUMENTO, 
                                                    E.NUMDOCDEMANDANTE,
                                                    E.NOMBRESDEMANDANTE,
                                                    E.APELLIDOSDEMANDANTE,
                                                    E.CODBANCO,
                                                    B.BANCO,
                                                    E.NUMEROCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', E.TIPOCUENTA)";

                                drBD = Motor.EjecutarReader(cmdBD);

                                while (drBD.Read())
                                {
                                    sSql.Clear();
                                    Reg++;
                                    sSql.Append((TipoArchivo.ToUpper().Equals("TXT") ? "" : sSeparador)
                                        + drBD["TIPODOCUMENTO"].ToString() + sSeparador
                                        + drBD["NUMDOCUMENTO"].ToString() + sSeparador
                                        + drBD["NOMBRE1"].ToString() + sSeparador
                                        + drBD["NOMBRE2"].ToString() + sSeparador
                                        + drBD["APELLIDO1"].ToString() + sSeparador
                                        + drBD["APELLIDO2"].ToString() + sSeparador
                                        + " " + sSeparador//DIRECCION
                                        + drBD["PAIS"].ToString() + sSeparador
                                        + drBD["DEPARTAMENTO"].ToString() + sSeparador
                                        + drBD["CIUDAD"].ToString() + sSeparador
                                        + drBD["PAIS"].ToString() + sSeparador
                                        + drBD["DEPARTAMENTO"].ToString() + sSeparador
                                        + drBD["CIUDAD"].ToString() + sSeparador
                                        + drBD["MOVIL"].ToString() + sSeparador
                                        + drBD["EMAIL"].ToString() + sSeparador
                                        + "FLVN00" + sSeparador
                                        + Motor.LeerConfiguracion(6406, string.Empty) + sSeparador
                                        + Funcion.LPad(drBD["CODBANCO"].ToString(), 3, '0') + sSeparador
                                        + drBD["NUMCUENTA"].ToString() + sSeparador
                                        + " " + sSeparador//PAIS
                                        + drBD["CUENTATIPO"].ToString()
                                        );

                                    if (bCterEspeciales)
                                        sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                                    prcHerramientas.EscribirLinea(sSql, true, false);
                                }
                            }

                            // Progress update after both payee passes; the reader is closed right
                            // after so the juridical queries can run on the same connection.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Cargando Datos6...");

                            drBD.Close();
                        }


                        // Juridical header, again written only for non-TXT files. It does not
                        // depend on parameter 0, so a request limited to natural persons still
                        // ends with an empty B section.
                        if (!TipoArchivo.ToUpper().Equals("TXT"))
                        {
                            sSql.Clear();
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";B. PERSONA JURIDICA;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sSql.AppendLine(";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            // Same two-line quoted caption technique as the A header, with codes
                            // B1 onward.
                            sSql.AppendLine(";\"TIPO IDENTIFICACION");
                            sSql.AppendLine("(B1)\";\"NUMERO IDENTIFICACION");
                            sSql.AppendLine("(B2)\";\"NOMBRE O RAZON SOCIAL");
                            sSql.AppendLine("(B3)\";\"DIRECCION");
                            sSql.AppendLine("(B4)\";\"CÓDIGO POSTAL");
                            sSql.AppendLine("(B5)\";\"PAIS");
                            sSql.AppendLine("(B6)\";\"DEPARTAMENTO");
                            sSql.AppendLine("(B7)\";\"CIUDAD");
                            sSql.AppendLine("(B8)\";\"TELEFONO FIJO");
                            sSql.AppendLine("(B9)\";\"PAIS");
                            sSql.AppendLine("(B10)\";\"TELEFONO CELULAR");
                            sSql.AppendLine("(B11)\";CORREO ELECTRONICO (B12);\"FUNCIÓN IC AMPLIACIÓN");
                            sSql.AppendLine("(B13)\";\"CUENTA ASOCIADA");
                            sSql.AppendLine("(B14)\";\"BANCO");
                            sSql.AppendLine("(B15)\";\"NUMERO CUENTA");
                            sSql.AppendLine("(B16)\";\"PAIS");
                            sSql.AppendLine("(B17)\";\"TIPO DE CUENTA");
                            sSql.AppendLine("(B18)\";\"TIPO IDENTIFICACION RECEPTOR ALTERNATIVO");
                            sSql.AppendLine("(B19)\";\"RECEPTOR ALTERNATIVO");
                            sSql.AppendLine("(B20)\";\"TIPOS DE RETENCION DE IMPUESTOS 1");
                            sSql.AppendLine("(B21)\";\"TIPOS DE RETENCION DE IMPUESTOS 2");
                            sSql.AppendLine("(B22)\";;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");

                            // Reg restarts for the B section. It counts data rows only and is not
                            // part of the file.
                            Reg = 0;

                            if (bCterEspeciales)
                                sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                            prcHerramientas.EscribirLinea(sSql, true, false);
                        }

                        // Juridical section, run when parameter 0 is "0" or "2". A third party
                        // qualifies when it is a legal person (TIPOPERSONA 2) or a natural person
                        // with TIPO 'O'. It must also appear in a payroll liquidation whose link
                        // detail passes the same area and cost-centre conditions as the employee
                        // query.
                        if (ResultadoParametro(0).ToString() == "0" || ResultadoParametro(0).ToString() == "2")//Persona Juridica
                        {
                            cmdBD = Motor.CrearCommand(cnBD);
                            // In the inner query, a third party with TIPO 'J' reports COD_JUZGADO
                            // as document type and its own code as number. A null stored address
                            // is assembled from DIRECCION_TH parts joined with spaces, with ' # '
                            // before the secondary road number and ' - ' before the plate; the
                            // normalisation later turns both markers into spaces. CODSALIDA comes
                            // from the CUENTATERCERO alias mapping for the third-party code. The
                            // outer GROUP BY removes duplicates left by joining several
                            // liquidations.
                            cmdBD.CommandText = @"SELECT TER.CODTERCERO,
                                                            TER.TIPODOCUMENTO,
                                                            TER.NIT, 
                                                            TER.TERCERO, 
                                                            TER.CODDIRECCION, 
                                                            TER.DIRECCION,   
                                                            TER.CODPAIS, 
                                                            TER.CODCIUDAD, 
                                                            TER.TELEFONO,
                                                            TER.CODCIUDADTELEFONO, 
                                                            TER.CELULAR, 
                                                            TER.EMAIL,
                                                            TER.CODBANCO,
                                                            TER.BANCO,
                                                            TER.NUMCUENTA,
                                                            TER.CUENTATIPO,
                                                            TER.CODACTIVIDAD,
                                                            TER.PAIS,
                                                            TER.CODSALIDA FROM( SELECT TER.CODTERCERO, (CASE WHEN TER.TIPO = 'J' THEN 'COD_JUZGADO' ELSE TDOC.TIPODOCUMENTO END ) TIPODOCUMENTO, (CASE WHEN TER.TIPO = 'J' THEN TER.CODTERCERO ELSE TER.NIT END) NIT, TER.TERCERO, TER.CODDIRECCION, (CASE WHEN TER.DIRECCION IS NOT NULL THEN TER.DIRECCION ELSE (Select CODTIPOVIAPRINCIPAL " + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("NUMVIAPRINCIPAL") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODLETRAVIAPRINCIPAL") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODPREFIJO") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODLETRAPREFIJO") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODORIENTACIONVIAPRINCIPAL") + Motor.Sql.Concat() + Motor.Sql.Cadena(" # ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("NUMVIASECUNDARIA") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODLETRAVIASECUNDARIA") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODSUFIJO") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODLETRASUFIJO") + Motor.Sql.Concat() + Motor.Sql.Cadena(" - ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("NUMPLACA") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODORIENTACIONVIASECUNDARIA") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("COMPLEMENTO ") + "FROM DIRECCION_TH  WHERE CODDIRECCION = TER.CODDIRECCION) END) DIRECCION, TER.CODPAIS, TER.CODCIUDAD, TER.TELEFONO, TER.CODCIUDADTELEFONO, TER.CELULAR, TER.EMAIL, TER.CODBANCO, B.BANCO, TER.NUMCUENTA," + Motor.Sql.Owner() + "AliasNumero_FRTH('TERTIPODOC',TER.CUENTATIPO) CUENTATIPO, TER.CODACTIVIDAD, P.PAIS,  AD.CODSALIDA  FROM TERCEROS_TCL TER  INNER JOIN LIQUIDACION_TCL LQ ON LQ.CODTERCERO = TER.CODTERCERO INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = LQ.CODEMPLEADO and  V.NUMVINCULACION = LQ.NUMVINCULACION INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION  AND LQ.VINCULACIONDET = VD.VINCULACIONDET LEFT JOIN BANCO_TH B ON B.CODBANCO=TER.CODBANCO  INNER JOIN PAIS_TH P ON P.CODPAIS = TER.CODPAIS LEFT JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'CUENTATERCERO' AND AD.CODENTRADA = TER.CODTERCERO  LEFT JOIN TIPODOCUMENTO_TPP TDOC ON TER.TIPODOCUMENTO = TDOC.CODTIPODOCUMENTO  WHERE 1 = 1 "
                                                           + ((sFechaIni != "" && sFechaFin != "") ? "AND (TER.FECHACREACION BETWEEN " + Motor.CrearParam(cmdBD, "FECHAINI", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmdBD, "FECHAFIN", FechaFin) + " ) " : "") + @"
                                                            AND(TER.TIPOPERSONA = 2 OR(TER.TIPOPERSONA = 1 AND TER.TIPO = 'O')) "
                                                            + (Liquidacion == "0" ? "" : " AND LQ.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", Liquidacion)) + @"
                                                            AND VD.CODAREA = (case when " + Motor.CrearParam(cmdBD, "Area", Area) + @"= 99 then VD.CODAREA else " + Motor.Sql.ConvNumber(Motor.NombreParam("Area")) + @" end)" 
                                                            + ((CentroCosto == "1") ? " " : " AND (CASE WHEN VD.CodCentroCostoEncargo IS NULL THEN VD.CODCENTROCOSTO ELSE  VD.CodCentroCostoEncargo END) = " + Motor.CrearParam(cmdBD, "CentroCosto", CentroCosto))
                                                            + (Formato == "3" ? " " : (Formato == "1" ? " AND ter.fechamonitoreo IS NULL " : " AND ter.fechamonitoreo IS NOT NULL ")) + @"
                                                        GROUP BY 
                                                        TER.CODTERCERO, (CASE WHEN TER.TIPO = 'J' THEN 'COD_JUZGADO' ELSE TDOC.TIPODOCUMENTO END ) ,
                                                            (CASE WHEN TER.TIPO = 'J' THEN TER.CODTERCERO ELSE TER.NIT END), 
                                                            TER.TERCERO, 
                                                            TER.CODDIRECCION, 
                                                            TER.DIRECCION,   
                                                            TER.CODPAIS, 
                                                            TER.CODCIUDAD, 
                                                            TER.TELEFONO,
                                                            TER.CODCIUDADTELEFONO, 
                                                            TER.CELULAR, 
                                                            TER.EMAIL,
                                                            TER.CODBANCO,
                                                            B.BANCO,
                                                            TER.NUMCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', TER.CUENTATIPO),
                                                            TER.CODACTIVIDAD,                                                                                                                        
                                                            P.PAIS,
                                                            AD.CODSALIDA ) TER
                                                        GROUP BY
                                                        TER.CODTERCERO,
                                                        TER.TIPODOCUMENTO,
                                                            TER.NIT, 
                                                            TER.TERCERO, 
                                                            TER.CODDIRECCION, 
                                                            TER.DIRECCION,   
                                                            TER.CODPAIS, 
                                                            TER.CODCIUDAD, 
                                                            TER.TELEFONO,
                                                            TER.CODCIUDADTELEFONO, 
                                                            TER.CELULAR, 
                                                            TER.EMAIL,
                                                            TER.CODBANCO,
                                                            TER.BANCO,
                                                            TER.NUMCUENTA,
                                                            TER.CUENTATIPO,
                                                            TER.CODACTIVIDAD,
                                                            TER.PAIS,
                                                            TER.CODSALIDA";

                            // This query's Formato clause works on fechamonitoreo: "1" keeps rows
                            // where it is null, "3" adds no condition, and any other value keeps
                            // rows where it is set. The query runs for every Formato, but its rows
                            // are read only for 1 or 3.
                            drBD = Motor.EjecutarReader(cmdBD);

                            if (Formato.Equals("1") || Formato.Equals("3"))
                            {
                                while (drBD.Read())
                                {
                                    // Same address normalisation as for employees. It also applies
                                    // to addresses assembled from DIRECCION_TH, so their ' # ' and
                                    // ' - ' separators become runs of spaces.
                                    if (drBD["DIRECCION"].ToString().Contains('#') || drBD["DIRECCION"].ToString().Contains('-') || drBD["DIRECCION"].ToString().ToUpper().Contains("CALLE"))
                                    {
                                        Direccion = drBD["DIRECCION"].ToString().Replace('#', ' ');
                                        Direccion = Direccion.Contains('-') ? Direccion.Replace('-', ' ') : Direccion;
                                        Direccion = Direccion.ToUpper().Contains("CALLE") ? Direccion.Replace("CALLE", "CL") : Direccion;
                                    }
                                    else
                                    {
                                        Direccion = drBD["DIRECCION"].ToString();
                                    }
                                    sSql.Clear();
                                    Reg++;
                                    // Full B row. The department is the first two characters of
                                    // the city code: a code such as 12345 gives 12, and an empty
                                    // code gives an empty field instead of throwing. CODSALIDA
                                    // fills the associated-account column. Four blank trailing
                                    // fields each end with a separator, so the line ends with one.
                                    sSql.Append((TipoArchivo.ToUpper().Equals("TXT") ? "" : sSeparador)
                                        + drBD["TIPODOCUMENTO"].ToString() + sSeparador
                                        + drBD["NIT"].ToString() + sSeparador//NUMDOCUMENTO
                                        + drBD["TERCERO"].ToString() + sSeparador//NOMBRE
                                        + Direccion + sSeparador//DIRECCION
                                        + " " + sSeparador//CODIGOPOSTAL
                                        + drBD["PAIS"].ToString().Substring(0, 2) + sSeparador
                                        + (String.IsNullOrEmpty(drBD["CODCIUDAD"].ToString()) ? "" : drBD["CODCIUDAD"].ToString().Substring(0, 2)) + sSeparador //CODDEPARTAMENTO
                                        + drBD["CODCIUDAD"].ToString() + sSeparador
                                        + drBD["TELEFONO"].ToString() + sSeparador
                                        + drBD["PAIS"].ToString().Substring(0, 2) + sSeparador
                                        + drBD["CELULAR"].ToString() + sSeparador
                                        + drBD["EMAIL"].ToString() + sSeparador
                                        + "FLVN00" + sSeparador
                                        + drBD["CODSALIDA"].ToString() + sSeparador //TIPOCUENTA
                                        + Funcion.LPad(drBD["CODBANCO"].ToString(), 3, '0') + sSeparador
                                        + drBD["NUMCUENTA"].ToString() + sSeparador
                                        + drBD["PAIS"].ToString().Substring(0, 2) + sSeparador
                                        + drBD["CUENTATIPO"].ToString() + sSeparador
                                        + " " + sSeparador//CODACTIVIDAD
                                        + " " + sSeparador//CODIMPUESTORENTA
                                        + " " + sSeparador//CODIGOEMERGENTE
                                        + " " + sSeparador//VALOREMERGENTE
                                        );

                                    if (bCterEspeciales)
                                        sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                                    prcHerramientas.EscribirLinea(sSql, true, false);
                                }
                            }

                            // Modification pass for third parties, filtered on
                            // TER.FECHAMODIFICACION within the date range. With a payroll filter
                            // it also requires that date to be set. Formato is 2 or 3 inside this
                            // block, so the Formato clause either requires a modification date
                            // ("2") or adds nothing ("3").
                            if (Formato.Equals("2") || Formato.Equals("3"))
                            {
                                drBD.Close();
                                cmdBD = Motor.CrearCommand(cnBD);
                                cmdBD.CommandText = @"SELECT TER.CODTERCERO,
                                                            TER.TIPODOCUMENTO,
                                                            TER.NIT, 
                                                            TER.TERCERO, 
                                                            TER.CODDIRECCION, 
                                                            TER.DIRECCION,   
                                                            TER.CODPAIS, 
                                                            TER.CODCIUDAD, 
                                                            TER.TELEFONO,
                                                            TER.CODCIUDADTELEFONO, 
                                                            TER.CELULAR, 
                                                            TER.EMAIL,
                                                            TER.CODBANCO,
                                                            TER.BANCO,
                                                            TER.NUMCUENTA,
                                                            TER.CUENTATIPO,
                                                            TER.CODACTIVIDAD,
                                                            TER.PAIS,
                                                            TER.CODSALIDA FROM( SELECT TER.CODTERCERO, (CASE WHEN TER.TIPO = 'J' THEN 'COD_JUZGADO' ELSE TDOC.TIPODOCUMENTO END ) TIPODOCUMENTO, (CASE WHEN TER.TIPO = 'J' THEN TER.CODTERCERO ELSE TER.NIT END) NIT, TER.TERCERO, TER.CODDIRECCION, (CASE WHEN TER.DIRECCION IS NOT NULL THEN TER.DIRECCION ELSE (Select CODTIPOVIAPRINCIPAL " + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("NUMVIAPRINCIPAL") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODLETRAVIAPRINCIPAL") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODPREFIJO") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODLETRAPREFIJO") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODORIENTACIONVIAPRINCIPAL") + Motor.Sql.Concat() + Motor.Sql.Cadena(" # ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("NUMVIASECUNDARIA") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODLETRAVIASECUNDARIA") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODSUFIJO") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODLETRASUFIJO") + Motor.Sql.Concat() + Motor.Sql.Cadena(" - ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("NUMPLACA") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODORIENTACIONVIASECUNDARIA") + Motor.Sql.Concat() + Motor.Sql.Cadena(" ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("COMPLEMENTO ") + "FROM DIRECCION_TH  WHERE CODDIRECCION = TER.CODDIRECCION) END) DIRECCION, TER.CODPAIS, TER.CODCIUDAD, TER.TELEFONO, TER.CODCIUDADTELEFONO, TER.CELULAR, TER.EMAIL, TER.CODBANCO, B.BANCO, TER.NUMCUENTA," + Motor.Sql.Owner() + "AliasNumero_FRTH('TERTIPODOC',TER.CUENTATIPO) CUENTATIPO, TER.CODACTIVIDAD, P.PAIS,  AD.CODSALIDA  FROM TERCEROS_TCL TER  INNER JOIN LIQUIDACION_TCL LQ ON LQ.CODTERCERO = TER.CODTERCERO INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = LQ.CODEMPLEADO and  V.NUMVINCULACION = LQ.NUMVINCULACION INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION  AND LQ.VINCULACIONDET = VD.VINCULACIONDET LEFT JOIN BANCO_TH B ON B.CODBANCO=TER.CODBANCO  INNER JOIN PAIS_TH P ON P.CODPAIS = TER.CODPAIS LEFT JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'CUENTATERCERO' AND AD.CODENTRADA = TER.CODTERCERO  LEFT JOIN TIPODOCUMENTO_TPP TDOC ON TER.TIPODOCUMENTO = TDOC.CODTIPODOCUMENTO  WHERE 1=1 "
                                                               + ((sFechaIni != "" && sFechaFin != "") ? "AND (TER.FECHAMODIFICACION BETWEEN " + Motor.CrearParam(cmdBD, "FECHAINI", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmdBD, "FECHAFIN", FechaFin) + " ) " : "") + @"
                                                            AND(TER.TIPOPERSONA = 2 OR(TER.TIPOPERSONA = 1 AND TER.TIPO = 'O')) "
                                                            + (Liquidacion == "0" ? "" : " AND TER.FECHAMODIFICACION IS NOT NULL AND LQ.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", Liquidacion)) + @"
                                                            AND VD.CODAREA = (case when " + Motor.CrearParam(cmdBD, "Area", Area) + @"= 99 then VD.CODAREA else " + Motor.Sql.ConvNumber(Motor.NombreParam("Area")) + @" end)" 
                                                            + ((CentroCosto == "1") ? " " : " AND (CASE WHEN VD.CodCentroCostoEncargo IS NULL THEN VD.CODCENTROCOSTO ELSE  VD.CodCentroCostoEncargo END) = " + Motor.CrearParam(cmdBD, "CentroCosto", CentroCosto))
                                                            + (Formato == "3" ? " " : (Formato == "1" ? " AND TER.FECHAMODIFICACION IS NULL " : " AND TER.FECHAMODIFICACION IS NOT NULL ")) + @"
                                                        GROUP BY 
                                                        TER.CODTERCERO, (CASE WHEN TER.TIPO = 'J' THEN 'COD_JUZGADO' ELSE TDOC.TIPODOCUMENTO END ) ,
                                                            (CASE WHEN TER.TIPO = 'J' THEN TER.CODTERCERO ELSE TER.NIT END), 
                                                            TER.TERCERO, 
                                                            TER.CODDIRECCION, 
                                                            TER.DIRECCION,   
                                                            TER.CODPAIS, 
                                                            TER.CODCIUDAD, 
                                                            TER.TELEFONO,
                                                            TER.CODCIUDADTELEFONO, 
                                                            TER.CELULAR, 
                                                            TER.EMAIL,
                                                            TER.CODBANCO,
                                                            B.BANCO,
                                                            TER.NUMCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', TER.CUENTATIPO),
                                                            TER.CODACTIVIDAD,                                                                                                                        
                                                            P.PAIS,
                                                            AD.CODSALIDA ) TER
                                                        GROUP BY
                                                        TER.CODTERCERO,
                                                        TER.TIPODOCUMENTO,
                                                            TER.NIT, 
                                                            TER.TERCERO, 
                                                            TER.CODDIRECCION, 
                                                            TER.DIRECCION,   
                                                            TER.CODPAIS, 
                                                            TER.CODCIUDAD, 
                                                            TER.TELEFONO,
                                                            TER.CODCIUDADTELEFONO, 
                                                            TER.CELULAR, 
                                                            TER.EMAIL,
                                                            TER.CODBANCO,
                                                            TER.BANCO,
                                                            TER.NUMCUENTA,
                                                            TER.CUENTATIPO,
                                                            TER.CODACTIVIDAD,
                                                            TER.PAIS,
                                                            TER.CODSALIDA";

                                // Only this query gets a 120-second timeout; the other commands
                                // keep whatever timeout CrearCommand gives them.
                                cmdBD.CommandTimeout = 120;

                                drBD = Motor.EjecutarReader(cmdBD);

                                while (drBD.Read())
                                {
                                    sSql.Clear();
                                    Reg++;
                                    // Reduced B row. Only document type, number, FLVN00,
                                    // CODSALIDA, padded bank, account number and account type
                                    // carry data; every other column is a single space.
                                    sSql.Append((TipoArchivo.ToUpper().Equals("TXT") ? "" : sSeparador)
                                        + drBD["TIPODOCUMENTO"].ToString() + sSeparador
                                        + drBD["NIT"].ToString() + sSeparador//NUMDOCUMENTO
                                        + " " + sSeparador//NOMBRE
                                        + " " + sSeparador//DIRECCION
                                        + " " + sSeparador//CODIGOPOSTAL
                                        + " " + sSeparador//PAIS
                                        + " " + sSeparador//CODDEPARTAMENTO
                                        + " " + sSeparador //CODCIUDAD
                                        + " " + sSeparador
                                        + " " + sSeparador
                                        + " " + sSeparador
                                        + " " + sSeparador
                                        + "FLVN00" + sSeparador
                                        + drBD["CODSALIDA"].ToString() + sSeparador //TIPOCUENTA
                                        + Funcion.LPad(drBD["CODBANCO"].ToString(), 3, '0') + sSeparador
                                        + drBD["NUMCUENTA"].ToString() + sSeparador
                                        + " " + sSeparador//PAIS
                                        + drBD["CUENTATIPO"].ToString() + sSeparador
                                        + " " + sSeparador//CODACTIVIDAD
                                        + " " + sSeparador//CODIMPUESTORENTA
                                        + " " + sSeparador//CODIGOEMERGENTE
                                        );

                                    if (bCterEspeciales)
                                        sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                                    prcHerramientas.EscribirLinea(sSql, true, false);
                                }
                            }

                            // Closes the last third-party reader, creation or modification, before
                            // the juridical embargo queries start.
                            drBD.Close();
                            
                            // Embargo payees whose document type is in the list 4, 7, 8, the
                            // complement of the natural section's list, written as juridical
                            // persons. The creation pass runs for Formato 1 or 3 and the
                            // modification pass for 2 or 3.
                            if (Formato.Equals("1") || Formato.Equals("3"))
                            {
                                cmdBD = Motor.CrearCommand(cnBD);
                                // The four name pieces are split as in the natural payee query and
                                // then joined with single spaces into TERCERO. The account type
                                // column is aliased TIPOCUENTA here, and that is the name the row
                                // builder reads.
                                cmdBD.CommandText = @" SELECT 
                                                        T.TIPODOCUMENTO,
                                                        E.NUMDOCDEMANDANTE NUMDOCUMENTO,
                                                        " + Motor.Sql.Trim(Motor.Sql.SubStr3(" E.NOMBRESDEMANDANTE", "0", @"( CASE WHEN " + Motor.Sql.charIndex("E.NOMBRESDEMANDANTE", @"' '").ToString() + @" = 0 THEN " + Motor.Sql.Length("E.NOMBRESDEMANDANTE") + @" ELSE " + Motor.Sql.charIndex("E.NOMBRESDEMANDANTE", @"' '").ToString() + @" END) ")) + Motor.Sql.Concat() + "' '" + Motor.Sql.Concat()
                                                         + Motor.Sql.Trim(Motor.Sql.SubStr3(" E.NOMBRESDEMANDANTE", Motor.Sql.charIndex("E.NOMBRESDEMANDANTE", @"' '").ToString(), @"( CASE WHEN " + Motor.Sql.charIndex("E.NOMBRESDEMANDANTE", @"' '").ToString() + @" = 0 THEN 0 ELSE " + Motor.Sql.Length("E.NOMBRESDEMANDANTE").ToString() + @" END) ")) + Motor.Sql.Concat() + "' '" + Motor.Sql.Concat()
                                                         + Motor.Sql.Trim(Motor.Sql.SubStr3(" E.APELLIDOSDEMANDANTE", "0", @"( CASE WHEN " + Motor.Sql.charIndex("E.APELLIDOSDEMANDANTE", @"' '").ToString() + @" = 0 THEN " + Motor.Sql.Length("E.APELLIDOSDEMANDANTE") + @" ELSE " + Motor.Sql.charIndex("E.APELLIDOSDEMANDANTE", @"' '").ToString() + @" END) ")) + Motor.Sql.Concat() + "' '" + Motor.Sql.Concat()
                                                         + Motor.Sql.Trim(Motor.Sql.SubStr3(" E.APELLIDOSDEMANDANTE", Motor.Sql.charIndex("E.APELLIDOSDEMANDANTE", @"' '").ToString(), @"( CASE WHEN " + Motor.Sql.charIndex("E.APELLIDOSDEMANDANTE", @"' '").ToString() + @" = 0 THEN 0 ELSE " + Motor.Sql.Length("E.APELLIDOSDEMANDANTE").ToString() + @" END) ")) + @" TERCERO, 
                                                        '' DIRECCION, 
                                                        '' PAIS,
                                                        '' DEPARTAMENTO,
                                                        '' CIUDAD,
                                                        '' TELEFONO,
                                                        '' PAIS,
                                                        '' DEPARTAMENTO,
                                                        '' CIUDAD,
                                                        '' MOVIL,
                                                        '' EMAIL,
                                                        E.CODBANCO,
                                                        B.BANCO,
                                                        E.NUMEROCUENTA NUMCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', E.TIPOCUENTA) TIPOCUENTA,
                                                        '' CODACTIVIDAD  
                                                    FROM 
                                                      EMBARGO_TCL E
                                                     INNER JOIN LIQUIDACION_TCL LQ ON LQ.NUMVINCULACION = E.NUMVINCULACION
                                                      LEFT JOIN TIPODOCUMENTO_TPP T ON T.CODTIPODOCUMENTO = E.TIPODOC  
                                                      LEFT JOIN BANCO_TH B ON B.CODBANCO = E.CODBANCO
                                                    WHERE 1 = 1 "
                                                    + ((sFechaIni != "" && sFechaFin != "") ? " AND (E.FECHACREACION BETWEEN " + Motor.CrearParam(cmdBD, "FECHAINI", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmdBD, "FECHAFIN", FechaFin) + " ) " : "") + @"                                                    
                                                        AND E.TIPODOC IN (4, 7, 8)
                                                        AND E.FECHASUSPENSION IS NULL
                                                        AND E.FECHAHISTORICO IS NULL AND E.ESTADO != 'N'
                                                        AND E.ESCUENTADEMANDANTE = 'S'
                                                        " + (Liquidacion == "0" ? "" : " AND LQ.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", Liquidacion)) + @"
                                                    GROUP BY 
                                                        T.TIPODOCUMENTO, 
                                                        E.NUMDOCDEMANDANTE,
                                                        E.NOMBRESDEMANDANTE,
                                                        E.APELLIDOSDEMANDANTE,
                                                        E.CODBANCO,
                                                        B.BANCO,
                                                        E.NUMEROCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', E.TIPOCUENTA)";

                                drBD = Motor.EjecutarReader(cmdBD);

                                while (drBD.Read())
                                {
                                    sSql.Clear();
                                    Reg++;
                                    // Creation row in the B layout. Address, location and contact
                                    // values are empty from the query, and the associated account
                                    // is configuration entry 6407. This line ends with a single
                                    // space and no trailing separator, unlike the third-party
                                    // rows.
                                    sSql.Append((TipoArchivo.ToUpper().Equals("TXT") ? "" : sSeparador)
                                        + drBD["TIPODOCUMENTO"].ToString() + sSeparador
                                        + drBD["NUMDOCUMENTO"].ToString() + sSeparador
                                        + drBD["TERCERO"].ToString() + sSeparador
                                        + drBD["DIRECCION"].ToString() + sSeparador
                                        + " " + sSeparador//CODIGOPOSTAL
                                        + drBD["PAIS"].ToString() + sSeparador
                                        + drBD["DEPARTAMENTO"].ToString() + sSeparador
                                        + drBD["CIUDAD"].ToString() + sSeparador
                                        + drBD["TELEFONO"].ToString() + sSeparador
                                        + drBD["PAIS"].ToString() + sSeparador
                                        + " " + sSeparador//CELULAR
                                        + " " + sSeparador//EMAIL
                                        + "FLVN00" + sSeparador//FUNCION IC AMPLIACION
                                        + Motor.LeerConfiguracion(6407, string.Empty) + sSeparador
                                        + Funcion.LPad(drBD["CODBANCO"].ToString(), 3, '0') + sSeparador
                                        + drBD["NUMCUENTA"].ToString() + sSeparador
                                        + drBD["PAIS"].ToString() + sSeparador
                                        + drBD["TIPOCUENTA"].ToString() + sSeparador
                                        + " " + sSeparador//ACTIVIDAD
                                        + " " + sSeparador//IMPUESTO
                                        + " ");

                                    if (bCterEspeciales)
                                        sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                                    prcHerramientas.EscribirLinea(sSql, true, false);
                                }
                            }

                            // Modification pass for juridical payees, filtered on
                            // E.FECHAMODIFICACION. With a payroll filter it also requires that
                            // date to be set. The previous reader is closed first, as in the other
                            // passes.
                            if (Formato.Equals("2") || Formato.Equals("3"))
                            {
                                drBD.Close();
                                cmdBD = Motor.CrearCommand(cnBD);
                                cmdBD.CommandText = @" SELECT 
                                                    T.TIPODOCUMENTO,
                                                    E.NUMDOCDEMANDANTE NUMDOCUMENTO,
                                                    '' NOMBRE1, 
                                                    '' NOMBRE2, 
                                                    '' APELLIDO1, 
                                                    '' APELLIDO2,                                                         
                                                    '' DIRECCION, 
                                                    '' PAIS,
                                                    '' DEPARTAMENTO,
                                                    '' CIUDAD,
                                                    '' TELEFONO,
                                                    '' PAIS,
                                                    '' DEPARTAMENTO,
                                                    '' CIUDAD,
                                                    '' MOVIL,
                                                    '' EMAIL,
                                                    E.CODBANCO,
                                                    B.BANCO,
                                                    E.NUMEROCUENTA NUMCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', E.TIPOCUENTA) CUENTATIPO,
                                                    '' CODACTIVIDAD  
                                                FROM 
                                                  EMBARGO_TCL E
                                                  INNER JOIN LIQUIDACION_TCL LQ ON LQ.NUMVINCULACION = E.NUMVINCULACION
                                                  LEFT JOIN TIPODOCUMENTO_TPP T ON T.CODTIPODOCUMENTO = E.TIPODOC  
                                                  LEFT JOIN BANCO_TH B ON B.CODBANCO = E.CODBANCO
                                                WHERE 1 = 1"
                                                + ((sFechaIni != "" && sFechaFin != "") ? " AND E.FECHAMODIFICACION BETWEEN " + Motor.CrearParam(cmdBD, "FECHAINI", ResultadoParametro(1)) + " AND " + Motor.CrearParam(cmdBD, "FECHAFIN", FechaFin) : "") + @"
                                                    AND E.TIPODOC IN (4, 7, 8)
                                                    AND E.FECHASUSPENSION IS NULL
                                                    AND E.FECHAHISTORICO IS NULL AND E.ESTADO != 'N'
                                                    AND E.ESCUENTADEMANDANTE = 'S'
                                                    " + (Liquidacion == "0" ? "" : " AND E.FECHAMODIFICACION IS NOT NULL AND LQ.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", Liquidacion)) + @"
                                                GROUP BY 
                                                    T.TIPODOCUMENTO, 
                                                    E.NUMDOCDEMANDANTE,
                                                    E.NOMBRESDEMANDANTE,
                                                    E.APELLIDOSDEMANDANTE,
                                                    E.CODBANCO,
                                                    B.BANCO,
                                                    E.NUMEROCUENTA," + Motor.Sql.Owner() + @"AliasNumero_FRTH('TERTIPODOC', E.TIPOCUENTA)";

                                drBD = Motor.EjecutarReader(cmdBD);

                                while (drBD.Read())
                                {
                                    sSql.Clear();
                                    Reg++;
                                    // Reduced B row for payees: identity and bank data only, with
                                    // configuration entry 6407 as associated account and spaces
                                    // elsewhere.
                                    sSql.Append((TipoArchivo.ToUpper().Equals("TXT") ? "" : sSeparador)
                                        + drBD["TIPODOCUMENTO"].ToString() + sSeparador
                                        + drBD["NUMDOCUMENTO"].ToString() + sSeparador
                                        + " " + sSeparador//NOMBRE
                                        + " " + sSeparador//DIRECCION
                                        + " " + sSeparador//CODIGOPOSTAL
                                        + " " + sSeparador//PAIS
                                        + " " + sSeparador//CODDEPARTAMENTO
                                        + " " + sSeparador//CODCIUDAD
                                        + " " + sSeparador
                                        + " " + sSeparador
                                        + " " + sSeparador
                                        + " " + sSeparador
                                        + "FLVN00" + sSeparador
                                        + Motor.LeerConfiguracion(6407, string.Empty) + sSeparador
                                        + Funcion.LPad(drBD["CODBANCO"].ToString(), 3, '0') + sSeparador
                                        + drBD["NUMCUENTA"].ToString() + sSeparador
                                        + " " + sSeparador//PAIS
                                        + drBD["CUENTATIPO"].ToString() + sSeparador
                                        + " " + sSeparador//ACTIVIDAD
                                        + " " + sSeparador//IMPUESTO
                                        + " "
                                        );

                                    if (bCterEspeciales)
                                        sSql = prcHerramientas.ReemplazarCaracteresEspeciales(sSql);

                                    prcHerramientas.EscribirLinea(sSql, true, false);
                                }
                            }

                            // Closes the last juridical reader. The connection itself is closed by
                            // the using block, or by finally after an error.
                            drBD.Close();
                        }

                    } //fin using

                    // Reached only when every query and write succeeded. The file is finished
                    // before it is stored, and Terminado is set only after InsertarArchivoPlano
                    // returns.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // The file type is passed along with the request code, so the stored file
                    // keeps the TXT or other extension chosen by parameter 10.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, TipoArchivo);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Any exception raised inside the main try is logged and stored as the request's
                // Error status with the full exception text. Nothing is rethrown, so the caller
                // sees a normal return.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection if an exception left it open. cnBD stays null when
                // CrearConnection itself failed, hence the null check.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the parameter XML, the request code and both
        /// flags, creates a fresh status helper and records the first in-process status.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the helper built in the constructor; both use the same Motor.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns parameter iIndex, counted from zero by position among the Param elements under
        /// the first PeticionReporte's Params node. The whole XML is parsed again on every call.
        /// Cod must parse as a decimal, or the call throws. An index past the last Param makes the
        /// next child lookup throw.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal Cod;
            Object Valor;
            string TipoDato;
            XmlDocument xmldoc = new XmlDocument();

            xmldoc.LoadXml(sParamXML);
            // Only the first PeticionReporte element is used; a document without one makes the
            // following lookup throw.
            XmlNode nodeStaffMembers = xmldoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodePerson = nodeStaffMembers.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            Cod = decimal.Parse(nodePerson.SelectSingleNode("Cod").InnerText);
            TipoDato = nodePerson.SelectSingleNode("TipoDato").InnerText.ToString();

            // "F" marks a date. ParseExact with a null provider uses the current culture, so the
            // slashes in yyyy/MM/dd stand for that culture's date separator. Any other TipoDato
            // returns the raw Valor text.
            if (TipoDato == "F")
                Valor = DateTime.ParseExact(nodePerson.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Valor = nodePerson.SelectSingleNode("Valor").InnerText.ToString();

            return Valor;
        }
    }
}
