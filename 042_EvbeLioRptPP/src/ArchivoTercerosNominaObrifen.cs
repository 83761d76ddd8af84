/*
 * Builds a fixed-width text file of payroll bindings for one month and one scheme group, then
 * stores it against a report request. Inicializar must run first: it stores the request XML, the
 * request code and two flags that every later step reads. Ejecutar gets the month from parameter 0
 * and the scheme group from parameter 1 through ResultadoParametro, which parses the stored XML
 * again on each call. It writes a header line, then for each matching binding a record-200 line
 * followed by that binding's 201, 202 and 634 lines from three nested queries, and closes with a
 * 9999 footer line. One shared counter numbers every line across all sections and decides when
 * progress messages are sent to the request record.
 */
#region Using
using System;
using System.Data;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
#endregion

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// All run state lives in instance fields: the parameter XML, request code, flags, connections
    /// and helpers. Ejecutar reads what Inicializar stored, so Inicializar has to be called first.
    /// Two runs on the same instance at the same time would share and overwrite these fields.
    /// </summary>
    public class ArchivoTercerosNominaObrifen : EVROLIN.HG.BD.BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// The engine goes to the BaseBD base first, which is why Motor is already usable in the
        /// body. The report file helper, the request-state helper and the padding utility are all
        /// built from it here.
        /// </summary>
        public ArchivoTercerosNominaObrifen(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            // Inicializar later replaces this PeticionBD with a new one built from the same Motor,
            // so status calls made after Inicializar go through that replacement.
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        #region manejador de Hilos

        /// <summary>
        /// Takes an object so it fits the single-argument delegate shape used by
        /// ParameterizedThreadStart and WaitCallback. The argument is ignored, and the run depends
        /// only on what Inicializar stored in the fields.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        #endregion
       
        #region Variables

        /// <summary>
        /// Starts empty and is set only by Inicializar. Both Ejecutar parameters are read from this
        /// text.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Owns the output file for one run. The calls must come in this order:
        /// inicializarGeneracionArchivo, any number of EscribirLinea calls,
        /// TerminarGeneracionArchivo, and finally InsertarArchivoPlano.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Serves the header, detail and footer queries. The detail reader stays open on this
        /// connection while the nested queries run, which is why those queries each use a
        /// connection of their own.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Replaced by a new connection for every detail row and disposed by its using block once
        /// that row's 201 query is done.
        /// </summary>
        private IDbConnection cnBD2;
        /// <summary>
        /// Holds the 634 query's connection. It is opened only after the 202 query's connection has
        /// closed, so each detail row has at most two connections open at once: cnBD and one nested
        /// connection.
        /// </summary>
        private IDbConnection cnBD3;
        private IDbConnection cnBD4;
        /// <summary>
        /// Every status message in Ejecutar goes through this helper, keyed by CodPeticion:
        /// progress, finishing, storing, completion and errors.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request key from Inicializar. It is passed to every CambiarEstado call and to
        /// InsertarArchivoPlano, so the stored file and the status messages refer to the same
        /// request.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When bCterEspeciales is true, every line goes through ReemplazarCaracteresEspeciales
        /// before it is written. bArchivoBase is passed both when the file is started and when it
        /// is inserted, so the two calls always get the same value.
        /// </summary>
        private Boolean bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Supplies LPad and RPad, which take the text, a width and a fill character. Every
        /// fixed-width field in the output is built with one of them, or is appended exactly as the
        /// query returned it.
        /// </summary>
        private UtilHG Funcion;

        #endregion       

        /// <summary>
        /// Runs the whole generation on the calling thread. It computes the month range, then
        /// writes the header, the per-binding groups and the footer. Finally it closes and stores
        /// the file and marks the request Terminado. Any exception inside the try block is logged
        /// and recorded as the request's Error state instead of reaching the caller. The month
        /// parsing that precedes the try block is not covered by it: a bad parameter or a missing
        /// Inicializar call throws straight to the caller.
        /// </summary>
        public void Ejecutar()
        {
            // Running line number shared by every section and never reset. Numbering therefore
            // continues from the header through all groups to the footer. Adding 1 to a decimal
            // with no fractional digits keeps its ToString output as plain digits, such as 1, 2 or
            // 500, which is what LPad receives.
            decimal iLinea;
            iLinea = 0;
            // sLineaResp builds the header, 200 and footer lines. sLineaCollect builds the 201,
            // 202 and 634 lines. Nested sections therefore never touch the builder of the current
            // 200 line.
            StringBuilder sLineaResp, sLineaCollect;

            //Validacion de fecha inicial y fecha final del reporte
            var fec = ResultadoParametro(0).ToString();
            // Takes the first four characters of parameter 0 as the year and the next two as the
            // month. A value shorter than four characters falls back to the current year, and one
            // shorter than six falls back to the current month. Non-digit characters make
            // Convert.ToInt32 throw. The start bound is day 1 at midnight.
            var P_FECHA_INI = new DateTime(fec.Length >= 4 ? Convert.ToInt32(fec.Substring(0, 4)) : DateTime.Now.Year, fec.Length >= 6 ? Convert.ToInt32(fec.Substring(4, 2)) : DateTime.Now.Month, 1);
            // Uses the same year and month as the start bound. The next line then moves it to the
            // last day of that month.
            var P_FECHA_FIN = new DateTime(fec.Length >= 4 ? Convert.ToInt32(fec.Substring(0, 4)) : DateTime.Now.Year, fec.Length >= 6 ? Convert.ToInt32(fec.Substring(4, 2)) : DateTime.Now.Month, 1);
            // DaysInMonth chooses the end day: month 02 of a leap year gives 29, and month 04
            // gives 30. The time stays at midnight. Both bounds feed the BETWEEN on
            // FECHAINGRESONOMINA in every query below, so all five queries see the same month.
            P_FECHA_FIN = new DateTime(P_FECHA_FIN.Year, P_FECHA_FIN.Month, DateTime.DaysInMonth(P_FECHA_FIN.Year, P_FECHA_FIN.Month));

            try
            {
                #region INICIO DE PROCESO

                // cnBD is both the using variable and a field, so the finally block can still
                // reach it. The using statement disposes it as soon as this block ends, before
                // catch or finally run.
                using (cnBD = Motor.CrearConnection())
                {
                    // Starts the output file with UTF-8 encoding and the bArchivoBase flag before
                    // any query runs. Every EscribirLinea below writes into this file until
                    // TerminarGeneracionArchivo is called.
                    prcHerramientas.inicializarGeneracionArchivo("ArchivoTercerosNominaObrifen", "ArchivoTercerosNominaObrifen", this.bArchivoBase, Encoding.UTF8);

                    cnBD.Open();

                    #region Consulta Principal

                    // The header query selects four literal columns over the same joins and
                    // filters as the detail query. It therefore returns rows only when at least
                    // one binding matches the month and scheme group; with no match, no header
                    // line is written. On Oracle, DISTINCT reduces the repeated literal rows to a
                    // single row.
                    using (var txSQL = Motor.CrearCommand(cnBD))
                    {
                        //INICIALIZACION
                        txSQL.CommandText = "SELECT" + ( (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) ? " DISTINCT " : string.Empty) + @"
                                                  '0000' CAMPO2INICIAL,
                                                  '00' CAMPO3INICIAL,
                                                  '01' CAMPO4INICIAL,
                                                  '1' CAMPO5INICIAL                                                
                                                  FROM EMPLEADO_VIPP EMV
                                                  INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION 
                                                  INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN CIUDAD_TH C ON c.codciudad = em.codciudadresidencia
                                                  INNER JOIN DEPARTAMENTO_TH D ON d.coddepartamento = c.coddepartamento
                                                  INNER JOIN PAIS_TH P ON P.CODPAIS = d.codpais
                                                  LEFT JOIN DIRECCION_TH DN ON dn.coddireccion = em.coddireccion
                                                  INNER JOIN EMPLEADO_VUPP EMVU ON EMVU.CODEMPLEADO = EM.CODEMPLEADO
                                                  INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VD.CODESQUEMA
                                                  LEFT JOIN INFORMACIONBANCARIA_TPP B ON B.CODEMPLEADO = EM.CODEMPLEADO AND (b.FECHAFIN IS NULL AND B.CUENTANOMINA IN (1))
                                                  WHERE
                                                  V.FECHAINGRESONOMINA BETWEEN " + Motor.CrearParam(txSQL, "FechaIni") + " AND " + Motor.CrearParam(txSQL, "FechaFin") + @"
                                                  AND EGD.CODESQUEMAGRUPO =" + Motor.CrearParam(txSQL, "Esquemas");

                        // Non-Oracle engines get no DISTINCT in the statement above, so this GROUP
                        // BY over the same four literals takes its place.
                        if (!Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle))
                            txSQL.CommandText += " group by '0000','00','01','1' ";

                        // Each value name must match a placeholder created with CrearParam in this
                        // command's text. Every command below creates and binds the same names
                        // again, because placeholders belong to one command.
                        Motor.ValorParam(txSQL, "FechaIni", P_FECHA_INI);
                        Motor.ValorParam(txSQL, "FechaFin", P_FECHA_FIN);
                        // Parameter 1 is passed exactly as ResultadoParametro returns it: the raw
                        // text, or a DateTime when its TipoDato is F.
                        Motor.ValorParam(txSQL, "Esquemas", ResultadoParametro(1));

                        using (var drSQL = txSQL.ExecuteReader())
                        {
                            sLineaResp = new StringBuilder();
                            while (drSQL.Read())
                            {
                                // Incremented before the line is built, so the first line in the
                                // file is numbered 1.
                                iLinea = iLinea + 1;

                                if (iLinea == 1 || (iLinea % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Inicio - Fila: " + iLinea.ToString());

                                sLineaResp.Clear();

                                sLineaResp.Append(Funcion.LPad(iLinea.ToString(), 7, '0'));
                                sLineaResp.Append(drSQL.GetValue(0).ToString());
                                sLineaResp.Append(drSQL.GetValue(1).ToString());
                                sLineaResp.Append(drSQL.GetValue(2).ToString());
                                sLineaResp.Append(Funcion.LPad(drSQL.GetValue(3).ToString(), 3, '0'));

                                //Reemplaza Caracteres Especiales
                                if (bCterEspeciales)
                                    sLineaResp = prcHerramientas.ReemplazarCaracteresEspeciales(sLineaResp);

                                // Lines are written one at a time as they are built. If an
                                // exception occurs later, InsertarArchivoPlano is never reached,
                                // so the partly written file is not stored.
                                prcHerramientas.EscribirLinea(sLineaResp, true, false,0);
                            }
                        }
                    }
                    #endregion

                    #region Consulta Detalle

                    // The detail query returns one row per distinct set of GROUP BY values.
                    // NUMVINCULACION is among them, so an employee with two bindings in the month
                    // produces two rows and two full groups of lines. Bank columns are neither
                    // selected nor grouped here, so several matching accounts do not multiply
                    // these rows. The inner joins to city, department, country and EMPLEADO_VUPP
                    // drop any employee who lacks one of them.
                    using (var txSQL = Motor.CrearCommand(cnBD))
                    {
                        //DETALLE
                        txSQL.CommandText = "SELECT " + @"
                                                  '200' CAMPO2TERCERO,
                                                  '00' CAMPO3TERCERO,
                                                  '08' CAMPO4TERCERO, 
                                                  '001' CAMPO5TERCERO,
                                                  '1' CAMPO6TERCERO,
                                                  EMV.NUMDOCUMENTO CAMPO7TERCERO,
                                                  EMV.NUMDOCUMENTO CAMPO8TERCERO,
                                                  '   ' CAMPO9TERCERO,
                                                  (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'DOCTIPOTERICESI' and CODENTRADA = EMV.CODTIPODOCUMENTO) CAMPO10TERCERO,
                                                  '1' CAMPO11TERCERO,
                                                  EMV.APELLIDO1 CAMPO13TERCERO,
                                                  EMV.APELLIDO2 CAMPO13TERCERO,
                                                  EMV.NOMBRES CAMPO14TERCERO,
                                                  EMV.EMPLEADO CAMPO15TERCERO,
                                                  '1' CAMPO16TERCERO,
                                                  '1' CAMPO17TERCERO,
                                                  '1' CAMPO18TERCERO,
                                                  '0' CAMPO19TERCERO,
                                                  '0' CAMPO20TERCERO,
                                                  '0' CAMPO20TERCERO,
                                                  EMV.EMPLEADO CAMPO21TERCERO,
                                                  em.direccion CAMPO22TERCERO,
                                                  P.CODPAIS CAMPO23TERCERO,
                                                  d.coddepartamento CAMPO24TERCERO,
                                                  c.codciudad CAMPO25TERCERO,
                                                  dn.COMPLEMENTO CAMPO26TERCERO,
                                                  EM.TELEFONO CAMPO27TERCERO,
                                                  EMVU.EMAIL CAMPO28TERCERO,
                                                  " + Motor.Sql.ConvCharConFormato("(em.fechanacimiento) ", (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle))? "112" : "yyyymmdd" ) + @" CAMPO29TERCERO,
                                                  '1' CAMPO32TERCERO,
                                                  EM.MOVIL CAMPO33TERCERO,
                                                  V.NUMVINCULACION
                                                  FROM EMPLEADO_VIPP EMV
                                                  INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION 
                                                  INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN CIUDAD_TH C ON c.codciudad = em.codciudadresidencia
                                                  INNER JOIN DEPARTAMENTO_TH D ON d.coddepartamento = c.coddepartamento
                                                  INNER JOIN PAIS_TH P ON P.CODPAIS = d.codpais
                                                  LEFT JOIN DIRECCION_TH DN ON dn.coddireccion = em.coddireccion
                                                  INNER JOIN EMPLEADO_VUPP EMVU ON EMVU.CODEMPLEADO = EM.CODEMPLEADO
                                                  INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VD.CODESQUEMA
                                                  LEFT JOIN INFORMACIONBANCARIA_TPP B ON B.CODEMPLEADO = EM.CODEMPLEADO AND (b.FECHAFIN IS NULL AND B.CUENTANOMINA IN (1))
                                                  WHERE
                                                  V.FECHAINGRESONOMINA BETWEEN " + Motor.CrearParam(txSQL, "FechaIni") + " AND " + Motor.CrearParam(txSQL, "FechaFin") + @"
                                                  AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(txSQL, "Esquemas") + @" 
                                                  GROUP BY EMV.NUMDOCUMENTO, 
                                                  EMV.CODTIPODOCUMENTO,
                                                  EMV.APELLIDO1, 
                                                  EMV.APELLIDO2, 
                                                  EMV.NOMBRES, 
                                                  EMV.EMPLEADO, 
                                                  em.direccion, 
                                                  d.coddepartamento,
                                                  P.CODPAIS, 
                                                  c.codciudad, 
                                                  dn.COMPLEMENTO, 
                                                  EM.TELEFONO, 
                                                  EMVU.EMAIL, 
                                                  " + Motor.Sql.ConvCharConFormato("(em.fechanacimiento) ", (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) ? "112" : "yyyymmdd") + @",
                                                  EM.MOVIL,
                                                  V.NUMVINCULACION";

                        // The formatted birth date appears in both the select list and the GROUP
                        // BY with the same arguments, so it counts as a grouped column. The format
                        // argument passed to ConvCharConFormato is chosen by engine type.
                        Motor.ValorParam(txSQL, "FechaIni", P_FECHA_INI);
                        Motor.ValorParam(txSQL, "FechaFin", P_FECHA_FIN);
                        Motor.ValorParam(txSQL, "Esquemas", ResultadoParametro(1));

                        using (var drSQL = txSQL.ExecuteReader())
                        {
                            sLineaResp = new StringBuilder();
                            // These locals are declared outside the loop. numDoc and sNumVinc
                            // carry the current row's document number and binding number into the
                            // three nested queries. sCampoVacio is the empty text that RPad turns
                            // into blank filler fields.
                            string numDoc = string.Empty;
                            string sCampoVacio = string.Empty;
                            string sCampoRetiIca = string.Empty;
                            string sNumVinc = string.Empty;

                            while (drSQL.Read())
                            {
                                #region Tercero

                                // Same shared counter: the 200 line takes the number after the
                                // header, or after the previous group's last 634 line.
                                iLinea = iLinea + 1;

                                if (iLinea == 1 || (iLinea % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Tercero - Fila: " + iLinea.ToString());

                                sLineaResp.Clear();

                                //Llenado desde la consulta
                                numDoc = drSQL.GetValue(5).ToString();
                                // Columns 5 and 6 both read EMV.NUMDOCUMENTO. The line writes that
                                // value twice, once at width 15 and once at width 25.
                                var numDocTercero = drSQL.GetValue(6).ToString();
                                var sApellido1 = drSQL.GetValue(10).ToString();
                                var sApellido2 = drSQL.GetValue(11).ToString();
                                var sNombres = drSQL.GetValue(12).ToString();
                                // Columns 13 and 20 both hold EMV.EMPLEADO. The value appears
                                // twice in the line, each time at width 50.
                                var sNombreCompleto = drSQL.GetValue(13).ToString();

                                var sNombreTercero = drSQL.GetValue(20).ToString();
                                var sDireccion = drSQL.GetValue(21).ToString();
                                var sPais = drSQL.GetValue(22).ToString();
                                var sDepartamento = drSQL.GetValue(23).ToString();
                                // Drops the first two characters of the city code before it is
                                // padded to three; for example, 12345 becomes 345. A code shorter
                                // than two characters makes Substring throw, which ends the run
                                // through the catch block. The 201 and 202 lines apply the same
                                // cut.
                                var sCiudad = System.Convert.ToString(drSQL.GetValue(24).ToString()).Substring(2);
                                var sComplemento = drSQL.GetValue(25).ToString();
                                var sTelefono = drSQL.GetValue(26).ToString();
                                var sMovil = drSQL.GetValue(30).ToString();
                                // Stored next to numDoc. The nested queries filter on both values,
                                // so they return only rows for this binding.
                                sNumVinc = drSQL.GetValue(31).ToString();

                                var sEmail = drSQL.GetValue(27).ToString();
                                // Appended later as a single 0, between the four-character blank
                                // and column 29.
                                sCampoRetiIca = "0";

                                //Llenado automatico
                                sLineaResp.Append(this.Funcion.LPad(iLinea.ToString(), 7, '0'));
                                sLineaResp.Append(Funcion.LPad(drSQL.GetValue(0).ToString(), 4, '0'));
                                sLineaResp.Append(drSQL.GetValue(1).ToString());
                                sLineaResp.Append(drSQL.GetValue(2).ToString());
                                sLineaResp.Append(Funcion.LPad(drSQL.GetValue(3).ToString(), 3, '0'));
                                sLineaResp.Append(drSQL.GetValue(4).ToString());
                                sLineaResp.Append(Funcion.RPad(numDoc, 15, ' '));
                                sLineaResp.Append(Funcion.RPad(numDocTercero, 25, ' '));
                                sLineaResp.Append(drSQL.GetValue(7).ToString());
                                // Column 8 comes from a scalar subquery. When no alias row matches
                                // the employee's document type, the result is NULL, read back as
                                // DBNull, whose ToString is an empty string, so nothing is
                                // appended at this position.
                                sLineaResp.Append(drSQL.GetValue(8).ToString());

                                sLineaResp.Append(drSQL.GetValue(9).ToString());
                                // A 100-character blank field, made by RPad from the empty
                                // sCampoVacio with a space fill. The blank fields of 40, 20, 10
                                // and 4 characters later in the line are built the same way.
                                sLineaResp.Append(Funcion.RPad(sCampoVacio, 100, ' '));
                                // Name block: first surname at 29, second surname at 29, given
                                // names at 40 and the full employee name at 50.
                                sLineaResp.Append(Funcion.RPad(sApellido1, 29, ' '));
                                sLineaResp.Append(Funcion.RPad(sApellido2, 29, ' '));
                                sLineaResp.Append(Funcion.RPad(sNombres, 40, ' '));
                                sLineaResp.Append(Funcion.RPad(sNombreCompleto, 50, ' '));
                                // Columns 14 to 19 are the literals 1, 1, 1, 0, 0 and 0, each
                                // appended as a single character with no padding.
                                sLineaResp.Append(drSQL.GetValue(14).ToString());
                                sLineaResp.Append(drSQL.GetValue(15).ToString());
                                sLineaResp.Append(drSQL.GetValue(16).ToString());
                                sLineaResp.Append(drSQL.GetValue(17).ToString());
                                sLineaResp.Append(drSQL.GetValue(18).ToString());
                                sLineaResp.Append(drSQL.GetValue(19).ToString());

                                // Address block: the employee name again at 50, the address at 40,
                                // two 40-character blanks, country at 3, department at 2, the cut
                                // city code at 3, complement at 40 and telephone at 20. The
                                // complement comes from a LEFT JOIN, so a missing DIRECCION_TH row
                                // yields empty text padded to 40.
                                sLineaResp.Append(Funcion.RPad(sNombreTercero, 50, ' '));
                                sLineaResp.Append(Funcion.RPad(sDireccion, 40, ' '));
                                sLineaResp.Append(Funcion.RPad(sCampoVacio, 40, ' '));
                                sLineaResp.Append(Funcion.RPad(sCampoVacio, 40, ' '));
                                sLineaResp.Append(Funcion.RPad(sPais, 3, ' '));
                                sLineaResp.Append(Funcion.RPad(sDepartamento, 2, ' '));
                                sLineaResp.Append(Funcion.RPad(sCiudad, 3, ' '));
                                sLineaResp.Append(Funcion.RPad(sComplemento, 40, ' '));
                                sLineaResp.Append(Funcion.RPad(sTelefono, 20, ' '));

                                sLineaResp.Append(Funcion.RPad(sCampoVacio, 20, ' '));
                                sLineaResp.Append(Funcion.RPad(sCampoVacio, 10, ' '));
                                // The email at 255 is followed by the formatted birth date from
                                // column 28 with no padding. After that come four blanks, the 0
                                // from sCampoRetiIca, the 1 from column 29, and finally the mobile
                                // number at 50.
                                sLineaResp.Append(Funcion.RPad(sEmail, 255, ' '));
                                sLineaResp.Append(drSQL.GetValue(28).ToString());
                                sLineaResp.Append(Funcion.RPad(sCampoVacio, 4, ' '));
                                sLineaResp.Append(sCampoRetiIca);
                                sLineaResp.Append(drSQL.GetValue(29).ToString());
                                sLineaResp.Append(Funcion.RPad(sMovil, 50, ' '));

                                //Reemplaza Caracteres Especiales
                                if (bCterEspeciales)
                                    sLineaResp = prcHerramientas.ReemplazarCaracteresEspeciales(sLineaResp);

                                //Escribe Registro
                                prcHerramientas.EscribirLinea(sLineaResp, true, false,0);

                                #endregion

                                #region Cliente

                                // A separate connection is needed because drSQL is still reading
                                // on cnBD. One is created, opened and disposed for every 200 line,
                                // and the 202 and 634 sections do the same. A month with N
                                // bindings therefore opens 3N extra connections, one after
                                // another.
                                cnBD2 = Motor.CrearConnection();
                                using (cnBD2)
                                {
                                    cnBD2.Open();
                                    using (var txSQL2 = Motor.CrearCommand(cnBD2))
                                    {
                                        // The client query uses the same month and scheme-group
                                        // filters, plus the current numDoc and sNumVinc, so its
                                        // rows belong to the 200 line just written. Oracle treats
                                        // the '' literals as NULL; DBNull.ToString gives empty
                                        // text, so both engines produce blanks after padding.
                                        txSQL2.CommandText = "SELECT " + @"
                                                  '201' CAMPO2CLIENTE,
                                                  '00' CAMPO3CLIENTE,
                                                  '15' CAMPO4CLIENTE,
                                                  '1' CAMPO5CLIENTE,
                                                  '1' CAMPO6CLIENTE,
                                                  EMV.NUMDOCUMENTO CAMPO7CLIENTE,
                                                  '001' CAMPO8CLIENTE,
                                                  '1' CAMPO9CLIENTE,
                                                  EMV.EMPLEADO CAMPO10CLIENTE,
                                                  'COP' CAMPO11CLIENTE,
                                                  'ICE' CAMPO12CLIENTE,
                                                  'A' CAMPO13CLIENTE,
                                                  '8D' CAMPO14CLIENTE,
                                                  '000' CAMPO15CLIENTE,
                                                  '+000000000000000.0000' CAMPO16CLIENTE,
                                                  '' CAMPO17CLIENTE,
                                                  '' CAMPO18CLIENTE,
                                                  '910' CAMPO19CLIENTE,
                                                  '' CAMPO20CLIENTE,
                                                  '001' CAMPO21CLIENTE,
                                                  '4' CAMPO21CLIENTE,
                                                  '0000.00' CAMPO22CLIENTE,
                                                  '0000.00' CAMPO23CLIENTE,
                                                  '0000.00' CAMPO24CLIENTE,
                                                  '1' CAMPO25CLIENTE,
                                                  '0' CAMPO26CLIENTE,
                                                  '0' CAMPO27CLIENTE,
                                                  '0' CAMPO28CLIENTE,
                                                  '01' CAMPO30CLIENTE,
                                                  '' CAMPO31CLIENTE,
                                                  EMV.EMPLEADO CAMPO32CLIENTE,
                                                  em.direccion CAMPO33CLIENTE,
                                                  '' CAMPO34CLIENTE,
                                                  '' CAMPO35CLIENTE,
                                                  P.CODPAIS CAMPO36CLIENTE,
                                                  d.coddepartamento CAMPO37CLIENTE,
                                                  c.codciudad CAMPO38CLIENTE,
                                                  dn.COMPLEMENTO CAMPO39CLIENTE,
                                                  EM.MOVIL CAMPO40CLIENTE,
                                                  '' CAMPO41CLIENTE,
                                                  '' CAMPO42CLIENTE,
                                                  EMVU.EMAIL CAMPO43CLIENTE," + Motor.Sql.ConvCharConFormato("(V.FECHAINGRESOEMPRESA)", (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) ? "112" : "yyyymmdd") + @" CAMPO44CLIENTE,
                                                  '' CAMPO45CLIENTE,
                                                  '' CAMPO46CLIENTE,
                                                  '' CAMPO47CLIENTE,
                                                  '' CAMPO48CLIENTE,
                                                  '' CAMPO49CLIENTE,
                                                  '0000.00' CAMPO50CLIENTE,
                                                  '00' CAMPO51CLIENTE,
                                                  '' CAMPO52CLIENTE,
                                                  '' CAMPO53CLIENTE,
                                                  '0' CAMPO54CLIENTE,
                                                  '0' CAMPO55CLIENTE,
                                                  '' CAMPO56CLIENTE,
                                                  '0' CAMPO57CLIENTE,
                                                  '' CAMPO58CLIENTE,
                                                  '0' CAMPO59CLIENTE,
                                                  '0' CAMPO60CLIENTE,
                                                  '0' CAMPO61CLIENTE,
                                                  '0' CAMPO62CLIENTE
                                                  FROM EMPLEADO_VIPP EMV
                                                  INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                                  INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN CIUDAD_TH C ON c.codciudad = em.codciudadresidencia
                                                  INNER JOIN DEPARTAMENTO_TH D ON d.coddepartamento = c.coddepartamento
                                                  INNER JOIN PAIS_TH P ON P.CODPAIS = d.codpais
                                                  LEFT JOIN DIRECCION_TH DN ON dn.coddireccion = em.coddireccion
                                                  INNER JOIN EMPLEADO_VUPP EMVU ON EMVU.CODEMPLEADO = EM.CODEMPLEADO
                                                  INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VD.CODESQUEMA
                                                  LEFT JOIN INFORMACIONBANCARIA_TPP B ON B.CODEMPLEADO = EM.CODEMPLEADO AND (b.FECHAFIN IS NULL AND B.CUENTANOMINA IN (1))
                                                  WHERE
                                                  V.FECHAINGRESONOMINA BETWEEN " + Motor.CrearParam(txSQL2, "FechaIni") + " AND " + Motor.CrearParam(txSQL2, "FechaFin") + @"
                                                  AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(txSQL2, "Esquemas") + @" 
                                                  and EM.NUMDOCUMENTO = " + Motor.CrearParam(txSQL2, "NumDocumento") + @"
                                                  and V.NUMVINCULACION = " + Motor.CrearParam(txSQL2, "NumVinculacion") + @" 
                                                  GROUP BY EMV.NUMDOCUMENTO, 
                                                  EMV.CODTIPODOCUMENTO,
                                                  EMV.APELLIDO1, 
                                                  EMV.APELLIDO2, 
                                                  EMV.NOMBRES, 
                                                  EMV.EMPLEADO, 
                                                  em.direccion, 
                                                  d.coddepartamento,
                                                  P.CODPAIS, 
                                                  c.codciudad, 
                                                  dn.COMPLEMENTO, 
                                                  EM.TELEFONO, 
                                                  EMVU.EMAIL, 
                                                  " + Motor.Sql.ConvCharConFormato("(V.FECHAINGRESOEMPRESA)", (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) ? "112" : "yyyymmdd") + @",
                                                  EM.MOVIL,
                                                  V.NUMVINCULACION";

                                        Motor.ValorParam(txSQL2, "FechaIni", P_FECHA_INI);
                                        Motor.ValorParam(txSQL2, "FechaFin", P_FECHA_FIN);
                                        Motor.ValorParam(txSQL2, "Esquemas", ResultadoParametro(1));
                                        // numDoc and sNumVinc are bound as the strings read from
                                        // the detail reader. Any conversion to the column types of
                                        // NUMDOCUMENTO and NUMVINCULACION is left to the provider
                                        // and the database.
                                        Motor.ValorParam(txSQL2, "NumDocumento", numDoc);
                                        Motor.ValorParam(txSQL2, "NumVinculacion", sNumVinc);

                                        using (var drSQL2 = txSQL2.ExecuteReader())
                                        {
                                            // Created once per client query. The Clear at the
                                            // start of each row reuses it for the next line.
                                            sLineaCollect = new StringBuilder();
                                            while (drSQL2.Read())
                                            {
                                                // The counter keeps rising inside the nested loops,
                                                // so numbering runs without gaps across all four
                                                // record types in the group.
                                                iLinea = iLinea + 1;

                                                if (iLinea == 1 || (iLinea % 500) == 0)
                                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + iLinea.ToString());

                                                sLineaCollect.Clear();
                                                //Llenado automatico
                                                sLineaCollect.Append(Funcion.LPad(iLinea.ToString(), 7, '0'));
                                                // The 201 line opens like the 200 line: line number,
                                                // then the code padded to 0201, 00 and 15, and LPad
                                                // turns the literal 1 into 001. Then come 1, the
                                                // document at 15, 001, 1 and the employee name at
                                                // 40.
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(0).ToString(), 4, '0'));
                                                sLineaCollect.Append(drSQL2.GetValue(1).ToString());
                                                sLineaCollect.Append(drSQL2.GetValue(2).ToString());
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(3).ToString(), 3, '0'));
                                                sLineaCollect.Append(drSQL2.GetValue(4).ToString());
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(5).ToString(), 15, ' '));
                                                sLineaCollect.Append(drSQL2.GetValue(6).ToString());
                                                sLineaCollect.Append(drSQL2.GetValue(7).ToString());
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(8).ToString(), 40, ' '));
                                                // Then COP with no padding, ICE padded to 4, A, 8D
                                                // padded to 3, the literal 000, and the 21-character
                                                // signed zero amount, appended as returned.
                                                sLineaCollect.Append(drSQL2.GetValue(9).ToString());
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(10).ToString(), 4, ' '));
                                                sLineaCollect.Append(drSQL2.GetValue(11).ToString());
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(12).ToString(), 3, ' '));
                                                sLineaCollect.Append(drSQL2.GetValue(13).ToString());
                                                sLineaCollect.Append(drSQL2.GetValue(14).ToString());
                                                // Columns 15 to 18 are empty or short literals
                                                // padded with spaces to widths 15, 3, 4 and 4, so
                                                // 910 is written as 910 followed by one space.
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(15).ToString(), 15, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(16).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(17).ToString(), 4, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(18).ToString(), 4, ' '));
                                                sLineaCollect.Append(drSQL2.GetValue(19).ToString());
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(20).ToString(), 1, ' '));
                                                // Columns 21 to 23 hold 0000.00, which is already
                                                // seven characters and matches the width of 7. The
                                                // four single-width calls that follow write the 1
                                                // and 0 flags from columns 24 to 27.
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(21).ToString(), 7, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(22).ToString(), 7, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(23).ToString(), 7, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(24).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(25).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(26).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(27).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(28).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(29).ToString(), 255, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(30).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(31).ToString(), 40, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(32).ToString(), 40, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(33).ToString(), 40, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(34).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(35).ToString(), 2, ' '));
                                                // The city code is cut by Substring(2) as in the 200
                                                // line, then padded to 3. Country at 3 and
                                                // department at 2 come just before it.
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(36).ToString().Substring(2), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(37).ToString(), 40, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(38).ToString(), 20, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(39).ToString(), 20, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(40).ToString(), 10, ' '));
                                                // The email goes at 255, then the formatted company
                                                // entry date from column 42 at width 8.
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(41).ToString(), 255, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(42).ToString(), 8, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(43).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(44).ToString(), 20, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(45).ToString(), 4, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(46).ToString(), 35, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(47).ToString(), 8, ' '));
                                                // RPad with a zero fill is applied to 0000.00 and
                                                // 00, which already fill widths 7 and 2. At the end
                                                // of the line, LPad turns the 0 in column 57 into
                                                // 0000000 and the 0 in column 58 into 000, and two
                                                // single 0 flags close the line.
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(48).ToString(), 7, '0'));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(49).ToString(), 2, '0'));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(50).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(51).ToString(), 4, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(52).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(53).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(54).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(55).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL2.GetValue(56).ToString(), 10, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(57).ToString(), 7, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(58).ToString(), 3, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(59).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL2.GetValue(60).ToString(), 1, '0'));

                                                //Reemplaza Caracteres Especiales
                                                if (bCterEspeciales)
                                                    sLineaCollect = prcHerramientas.ReemplazarCaracteresEspeciales(sLineaCollect);

                                                //Escribe Registro
                                                prcHerramientas.EscribirLinea(sLineaCollect, true, false, 0);
                                            }
                                        }
                                    }
                                    // The using block disposes the connection after this Close.
                                    // The field keeps a reference to the closed connection until
                                    // the next detail row assigns a new one.
                                    cnBD2.Close();
                                }
                                #endregion

                                #region Proveedores 2

                                // This second nested query runs for the same binding after the
                                // client lines and before the 634 lines. That fixes the order
                                // inside each group as 200, 201, 202, 634.
                                cnBD4 = Motor.CrearConnection();
                                using (cnBD4)
                                {
                                    cnBD4.Open();
                                    using (var txSQL4 = Motor.CrearCommand(cnBD4))
                                    {
                                        // The GROUP BY adds B.CODBANCO, B.NUMCUENTA and
                                        // b.codcuentatipo even though none of them is selected.
                                        // The query therefore yields one row per joined account
                                        // with FECHAFIN null and CUENTANOMINA 1. When no such
                                        // account exists, the LEFT JOIN still produces one row
                                        // with those columns NULL, so one 202 line is written.
                                        txSQL4.CommandText = "SELECT " + @"
                                                  '202' CAMPO1PROVEE2,
                                                  '00' CAMPO2PROVEE,
                                                  '09' CAMPO3PROVEE2,
                                                  '001' CAMPO4PROVEE2,
                                                  '1' CAMPO5PROVEE2,
                                                  EMV.NUMDOCUMENTO CAMPO6PROVEE,
                                                  '001' CAMPO7PROVEE,
                                                  '1' CAMPO7PROVEE,
                                                  EMV.EMPLEADO CAMPO8PROVEE2,
                                                  'COP' CAMPO9PROVEE2,
                                                  '004' CAMPO10PROVEE2,
                                                  '8D' CAMPO11PROVEE2,
                                                  '00' CAMPO12PROVEE,
                                                  '+000000000000000.0000' CAMPO13PROVEE,
                                                  '010' CAMPO14PROVEE,
                                                  '2' CAMPO15PROVEE,
                                                  '' CAMPO16PROVEE,
                                                  EMV.EMPLEADO CAMPO17PROVEE,
                                                  EM.DIRECCION CAMPO18PROVEE,
                                                  '' CAMPO19PROVEE,
                                                  '' CAMPO20PROVEE,
                                                  P.CODPAIS CAMPO30PROVEE2,
                                                  D.coddepartamento CAMPO21PROVEE,
                                                  C.codciudad CAMPO22PROVEE2,
                                                  dn.COMPLEMENTO CAMPO23PROVEE2,
                                                  EM.MOVIL CAMPO24PROVEE2,
                                                  '' CAMPO25PROVEE,
                                                  '' CAMPO26PROVEE,
                                                  EMVU.EMAIL CAMPO27PROVEE," + Motor.Sql.ConvCharConFormato("(V.FECHAINGRESOEMPRESA)", (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) ? "112" : "yyyymmdd") + @" CAMPO25PROVEE2,
                                                  '000.00' CAMPO29PROVEE,
                                                  '0000000000000.00' CAMPO31PROVEE2,
                                                  '0' CAMPO32PROVEE2,
                                                  '0' CAMPO33PROVEE2,
                                                  '0' CAMPO34PROVEE2,
                                                  '0' CAMPO35PROVEE2,
                                                  '' CAMPO36PROVEE2,
                                                  '' CAMPO37PROVEE2,
                                                  '1' CAMPO38PROVEE2,
                                                  '0' CAMPO39PROVEE2
                                                  FROM EMPLEADO_VIPP EMV
                                                  INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                                  INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN CIUDAD_TH C ON c.codciudad = em.codciudadresidencia
                                                  INNER JOIN DEPARTAMENTO_TH D ON d.coddepartamento = c.coddepartamento
                                                  INNER JOIN PAIS_TH P ON P.CODPAIS = d.codpais
                                                  LEFT JOIN DIRECCION_TH DN ON dn.coddireccion = em.coddireccion
                                                  INNER JOIN EMPLEADO_VUPP EMVU ON EMVU.CODEMPLEADO = EM.CODEMPLEADO
                                                  INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VD.CODESQUEMA
                                                  LEFT JOIN INFORMACIONBANCARIA_TPP B ON B.CODEMPLEADO = EM.CODEMPLEADO AND (b.FECHAFIN IS NULL AND B.CUENTANOMINA IN (1))
                                                  WHERE
                                                  V.FECHAINGRESONOMINA BETWEEN " + Motor.CrearParam(txSQL4, "FechaIni") + " AND " + Motor.CrearParam(txSQL4, "FechaFin") + @"
                                                  AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(txSQL4, "Esquemas") + @" 
                                                  and EM.NUMDOCUMENTO = " + Motor.CrearParam(txSQL4, "NumDocumento") + @"
                                                  and V.NUMVINCULACION = " + Motor.CrearParam(txSQL4, "NumVinculacion") + @" 
                                                  GROUP BY EMV.NUMDOCUMENTO, 
                                                  EMV.CODTIPODOCUMENTO,
                                                  EMV.APELLIDO1, 
                                                  EMV.APELLIDO2, 
                                                  EMV.NOMBRES, 
                                                  EMV.EMPLEADO, 
                                                  em.direccion, 
                                                  d.coddepartamento,
                                                  P.CODPAIS, 
                                                  c.codciudad, 
                                                  dn.COMPLEMENTO, 
                                                  EM.TELEFONO, 
                                                  EMVU.EMAIL, 
                                                  EM.MOVIL,
                                                  V.NUMVINCULACION,
                                                  B.CODBANCO,
                                                  " + Motor.Sql.ConvCharConFormato("(V.FECHAINGRESOEMPRESA)", (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) ? "112" : "yyyymmdd") + @",
                                                  B.NUMCUENTA,
                                                  b.codcuentatipo";

                                        Motor.ValorParam(txSQL4, "FechaIni", P_FECHA_INI);
                                        Motor.ValorParam(txSQL4, "FechaFin", P_FECHA_FIN);
                                        Motor.ValorParam(txSQL4, "Esquemas", ResultadoParametro(1));
                                        Motor.ValorParam(txSQL4, "NumDocumento", numDoc);
                                        Motor.ValorParam(txSQL4, "NumVinculacion", sNumVinc);

                                        using (var drSQL4 = txSQL4.ExecuteReader())
                                        {
                                            sLineaCollect = new StringBuilder();
                                            while (drSQL4.Read())
                                            {
                                                iLinea = iLinea + 1;

                                                if (iLinea == 1 || (iLinea % 500) == 0)
                                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Proveedores 2 - Fila: " + iLinea.ToString());

                                                sLineaCollect.Clear();
                                                //Llenado automatico
                                                sLineaCollect.Append(Funcion.LPad(iLinea.ToString(), 7, '0'));
                                                // Unlike the 201 line, every literal here goes
                                                // through LPad or RPad: 0202, 00, 09, 001, 1, the
                                                // document at 15, 001 at 3, 1, and the employee name
                                                // at 40.
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(0).ToString(), 4, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(1).ToString(), 2, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(2).ToString(), 2, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(3).ToString(), 3, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(4).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(5).ToString(), 15, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(6).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(7).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(8).ToString(), 40, ' '));

                                                // COP at 3, then 004 padded to 4 and 8D padded to 3.
                                                // LPad turns 00 into 000, and the 21-character
                                                // signed zero amount keeps its width of 21.
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(9).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(10).ToString(), 4, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(11).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(12).ToString(), 3, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(13).ToString(), 21, '0'));
                                                // 010 padded to 4 and the flag 2 are followed by a
                                                // 255-character blank from column 16, the employee
                                                // name at 50 and the address at 40.
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(14).ToString(), 4, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(15).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(16).ToString(), 255, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(17).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(18).ToString(), 40, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(19).ToString(), 40, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(20).ToString(), 40, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(21).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(22).ToString(), 2, ' '));
                                                // Column 23 is the city code, cut with Substring(2)
                                                // and then padded to 3. It follows country at 3 and
                                                // department at 2.
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(23).ToString().Substring(2), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(24).ToString(), 40, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(25).ToString(), 20, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(26).ToString(), 20, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(27).ToString(), 10, ' '));
                                                // The email goes at 255 and the company entry date
                                                // at 8. Next come 000.00 at 6 and the 16-character
                                                // zero amount at 16, both already at their widths.
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(28).ToString(), 255, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(29).ToString(), 8, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(30).ToString(), 6, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(31).ToString(), 16, '0'));
                                                // Four single 0 flags, two blanks of 3 and 50
                                                // characters, and the closing 1 and 0 flags end the
                                                // 202 line.
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(32).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(33).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(34).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(35).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(36).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL4.GetValue(37).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(38).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL4.GetValue(39).ToString(), 1, '0'));

                                                //Reemplaza Caracteres Especiales
                                                if (bCterEspeciales)
                                                    sLineaCollect = prcHerramientas.ReemplazarCaracteresEspeciales(sLineaCollect);

                                                //Escribe Registro
                                                prcHerramientas.EscribirLinea(sLineaCollect, true, false, 0);
                                            }
                                        }
                                    }
                                    cnBD4.Close();
                                }
                                #endregion

                                #region Proveedores

                                // The last nested query for the binding, also on a fresh
                                // connection, produces the 634 lines that close each group.
                                cnBD3 = Motor.CrearConnection();
                                using (cnBD3)
                                {
                                    cnBD3.Open();
                                    using (var txSQL3 = Motor.CrearCommand(cnBD3))
                                    {
                                        // Grouped by bank code, account number and account type
                                        // like the 202 query, so it also yields one row per joined
                                        // account. Columns 8, 10, 17 and 19 translate the bank and
                                        // account-type codes through ALIASNUMERODET_TH. Column 18
                                        // is 2 when the translated bank equals the CONFIGURACION
                                        // value for code 6236, and 3 otherwise. With no account,
                                        // the NULL bank makes that comparison not true, so the
                                        // flag is 3.
                                        txSQL3.CommandText = "SELECT " + @"
                                                  '634' CAMPO1PROVEE,
                                                  '00' CAMPO2PROVEE,
                                                  '02' CAMPO3PROVEE,
                                                  '1' CAMPO4PROVEE,
                                                  '1' CAMPO5PROVEE,
                                                  EMV.NUMDOCUMENTO CAMPO6PROVEE,
                                                  '001' CAMPO7PROVEE,
                                                  '1' CAMPO7PROVEE,
                                                  (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'BANCOPROVEEICESI' AND CODENTRADA = B.CODBANCO) CAMPO8PROVEE,
                                                  B.NUMCUENTA CAMPO9PROVEE,
                                                  (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CODCUENTATIPICESI' AND CODENTRADA = B.codcuentatipo) CAMPO10PROVEE,
                                                  '00000002' CAMPO11PROVEE,
                                                  '1' CAMPO12PROVEE,
                                                  '1' CAMPO13PROVEE,
                                                  '1' CAMPO14PROVEE,
                                                  B.NUMCUENTA CAMPO15PROVEE,
                                                  EMV.NUMDOCUMENTO CAMPO16PROVEE,
                                                  (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'BANCOPROVEEICESI' AND CODENTRADA = B.CODBANCO) CAMPO17PROVEE,
                                                  (CASE WHEN (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'BANCOPROVEEICESI' AND CODENTRADA = B.CODBANCO) = (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6236) THEN '2' ELSE '3' END) CAMPO18PROVEE,
                                                  (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'CUENTATIPICESI' AND CODENTRADA = B.codcuentatipo) CAMPO19PROVEE,
                                                  '' CAMPO20PROVEE,
                                                  '' CAMPO21PROVEE,
                                                  '' CAMPO22PROVEE,
                                                  '' CAMPO23PROVEE,
                                                  '' CAMPO24PROVEE,
                                                  '' CAMPO25PROVEE,
                                                  '' CAMPO26PROVEE,
                                                  '' CAMPO27PROVEE,
                                                  '' CAMPO28PROVEE,
                                                  '' CAMPO29PROVEE
                                                  FROM EMPLEADO_VIPP EMV
                                                  INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                                  INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN CIUDAD_TH C ON c.codciudad = em.codciudadresidencia
                                                  INNER JOIN DEPARTAMENTO_TH D ON d.coddepartamento = c.coddepartamento
                                                  INNER JOIN PAIS_TH P ON P.CODPAIS = d.codpais
                                                  LEFT JOIN DIRECCION_TH DN ON dn.coddireccion = em.coddireccion
                                                  INNER JOIN EMPLEADO_VUPP EMVU ON EMVU.CODEMPLEADO = EM.CODEMPLEADO
                                                  INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VD.CODESQUEMA
                                                  LEFT JOIN INFORMACIONBANCARIA_TPP B ON B.CODEMPLEADO = EM.CODEMPLEADO AND (b.FECHAFIN IS NULL AND B.CUENTANOMINA IN (1))
                                                  WHERE
                                                  V.FECHAINGRESONOMINA BETWEEN " + Motor.CrearParam(txSQL3, "FechaIni") + " AND " + Motor.CrearParam(txSQL3, "FechaFin") + @"
                                                  AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(txSQL3, "Esquemas") + @" 
                                                  and EM.NUMDOCUMENTO = " + Motor.CrearParam(txSQL3, "NumDocumento") + @"
                                                  and V.NUMVINCULACION = " + Motor.CrearParam(txSQL3, "NumVinculacion") + @" 
                                                  GROUP BY EMV.NUMDOCUMENTO, 
                                                  EMV.CODTIPODOCUMENTO,
                                                  EMV.APELLIDO1, 
                                                  EMV.APELLIDO2, 
                                                  EMV.NOMBRES, 
                                                  EMV.EMPLEADO, 
                                                  em.direccion, 
                                                  d.coddepartamento,
                                                  P.CODPAIS, 
                                                  c.codciudad, 
                                                  dn.COMPLEMENTO, 
                                                  EM.TELEFONO, 
                                                  EMVU.EMAIL, 
                                                  EM.MOVIL,
                                                  V.NUMVINCULACION,
                                                  B.CODBANCO,
                                                  B.NUMCUENTA,
                                                  b.codcuentatipo";

                                        Motor.ValorParam(txSQL3, "FechaIni", P_FECHA_INI);
                                        Motor.ValorParam(txSQL3, "FechaFin", P_FECHA_FIN);
                                        Motor.ValorParam(txSQL3, "Esquemas", ResultadoParametro(1));
                                        Motor.ValorParam(txSQL3, "NumDocumento", numDoc);
                                        Motor.ValorParam(txSQL3, "NumVinculacion", sNumVinc);

                                        using (var drSQL3 = txSQL3.ExecuteReader())
                                        {
                                            sLineaCollect = new StringBuilder();
                                            while (drSQL3.Read())
                                            {
                                                iLinea = iLinea + 1;

                                                if (iLinea == 1 || (iLinea % 500) == 0)
                                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Proveedores - Fila: " + iLinea.ToString());

                                                sLineaCollect.Clear();
                                                //Llenado automatico
                                                sLineaCollect.Append(Funcion.LPad(iLinea.ToString(), 7, '0'));
                                                // Layout: line number, 0634, 00, 02, 001 from the
                                                // literal 1 padded to 3, and 1. Then come the
                                                // document at 15, 001 at 3, the 1 flag, the
                                                // translated bank at 10 and the account number at
                                                // 30.
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(0).ToString(), 4, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(1).ToString(), 2, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(2).ToString(), 2, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(3).ToString(), 3, '0'));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(4).ToString(), 1, '0'));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(5).ToString(), 15, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(6).ToString(), 3, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(7).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(8).ToString(), 10, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(9).ToString(), 30, ' '));

                                                // Next: the account-type alias at 1, 00000002 at 8
                                                // and three 1 flags. After them, columns 15 to 29
                                                // are each padded to 50: account number, document,
                                                // bank alias, the 2 or 3 flag, the second
                                                // account-type alias, and ten empty fields.
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(10).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(11).ToString(), 8, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(12).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(13).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.LPad(drSQL3.GetValue(14).ToString(), 1, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(15).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(16).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(17).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(18).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(19).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(20).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(21).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(22).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(23).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(24).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(25).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(26).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(27).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(28).ToString(), 50, ' '));
                                                sLineaCollect.Append(Funcion.RPad(drSQL3.GetValue(29).ToString(), 50, ' '));

                                                //Reemplaza Caracteres Especiales
                                                if (bCterEspeciales)
                                                    sLineaCollect = prcHerramientas.ReemplazarCaracteresEspeciales(sLineaCollect);

                                                //Escribe Registro
                                                prcHerramientas.EscribirLinea(sLineaCollect, true, false, 0);
                                            }
                                        }
                                    }
                                    cnBD3.Close();
                                }
                                #endregion
                            }
                        }
                    }

                    #endregion

                    #region Consulta Final
                    // The footer query mirrors the header but uses 9999 as its code, with the same
                    // filters, so a footer is written only when some binding matches. It runs on
                    // cnBD after the detail reader has been disposed.
                    using (var txSQL = Motor.CrearCommand(cnBD))
                    {
                        //FINAL
                        txSQL.CommandText = "SELECT " + (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " DISTINCT " : string.Empty) + @"
                                                  '9999' CAMPO2INICIAL,
                                                  '00' CAMPO3INICIAL,
                                                  '01' CAMPO4INICIAL,
                                                  '1' CAMPO5INICIAL                                                
                                                  FROM EMPLEADO_VIPP EMV
                                                  INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION 
                                                  INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = EMV.CODEMPLEADO
                                                  INNER JOIN CIUDAD_TH C ON c.codciudad = em.codciudadresidencia
                                                  INNER JOIN DEPARTAMENTO_TH D ON d.coddepartamento = c.coddepartamento
                                                  INNER JOIN PAIS_TH P ON P.CODPAIS = d.codpais
                                                  LEFT JOIN DIRECCION_TH DN ON dn.coddireccion = em.coddireccion
                                                  INNER JOIN EMPLEADO_VUPP EMVU ON EMVU.CODEMPLEADO = EM.CODEMPLEADO
                                                  INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VD.CODESQUEMA
                                                  LEFT JOIN INFORMACIONBANCARIA_TPP B ON B.CODEMPLEADO = EM.CODEMPLEADO AND (b.FECHAFIN IS NULL AND B.CUENTANOMINA IN (1))
                                                  WHERE
                                                  V.FECHAINGRESONOMINA BETWEEN " + Motor.CrearParam(txSQL, "FechaIni") + " AND " + Motor.CrearParam(txSQL, "FechaFin") + @"
                                                  AND EGD.CODESQUEMAGRUPO =" + Motor.CrearParam(txSQL, "Esquemas");
                        // Added only for engines other than Oracle, which received no DISTINCT in
                        // the statement above.
                        if (!Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) 
                            txSQL.CommandText += " group by '99999' ,'00' ,'01' ,'1' ";

                        Motor.ValorParam(txSQL, "FechaIni", P_FECHA_INI);
                        Motor.ValorParam(txSQL, "FechaFin", P_FECHA_FIN);
                        Motor.ValorParam(txSQL, "Esquemas", ResultadoParametro(1));
                        using (var drSQL = txSQL.ExecuteReader())
                        {
                            sLineaResp = new StringBuilder();
                            while (drSQL.Read())
                            {
                                // Continues the shared count, so the footer's number is one more
                                // than the number of lines written before it.
                                iLinea = iLinea + 1;

                                if (iLinea == 1 || (iLinea % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Inicio - Fila: " + iLinea.ToString());

                                sLineaResp.Clear();

                                // The footer starts with the 7-digit line number, followed by
                                // 9999, 00 and 01 exactly as returned.
                                sLineaResp.Append(Funcion.LPad(iLinea.ToString(), 7, '0'));
                                sLineaResp.Append(drSQL.GetValue(0).ToString());
                                sLineaResp.Append(drSQL.GetValue(1).ToString());
                                sLineaResp.Append(drSQL.GetValue(2).ToString());
                                sLineaResp.Append(Funcion.LPad(drSQL.GetValue(2).ToString(), 3, '0'));

                                //Reemplaza Caracteres Especiales
                                if (bCterEspeciales)
                                    sLineaResp = prcHerramientas.ReemplazarCaracteresEspeciales(sLineaResp);

                                prcHerramientas.EscribirLinea(sLineaResp, true, false, 0);
                            }
                        }
                    }
                    #endregion

                    // Proceso messages are sent both before closing the file and before storing
                    // it. If either step fails, the last message shows which step was running,
                    // until the catch block replaces it with Error.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file must be closed before InsertarArchivoPlano stores it under
                    // CodPeticion with the txt extension and the same bArchivoBase value used when
                    // it was started.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "txt");
                    // Terminado is set only after the insert returns, so a request in that state
                    // has its file stored.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Logs the exception through UtilHG.EventoCatch, then moves the request to Error
                // with ex.ToString(), which includes the exception type, message and stack trace.
                // The exception does not propagate.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD is still null if CrearConnection threw before assigning it. Otherwise the
                // using block has already disposed it, so this check only closes a connection that
                // is somehow still open.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }
     

        /// <summary>
        /// Parses sParamXML anew on every call and returns the Param at position iIndex, counting
        /// from 0, under Params in the first PeticionReporte element. When TipoDato is F, the Valor
        /// text becomes a DateTime; any other TipoDato returns the raw text. A missing element or
        /// an index past the last Param gives a null node, so the next member access throws
        /// NullReferenceException. A non-numeric Cod throws FormatException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodValor;
            object ovValorRetornar;
            string sTipoDato;

            //Cargar valor XML
            XmlDocument xmlDocRes = new XmlDocument();
            // sParamXML must hold well-formed XML. Before Inicializar runs it is still empty, and
            // LoadXml throws an XmlException.
            xmlDocRes.LoadXml(sParamXML);
            XmlNode xmlNodoPeticion = xmlDocRes.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlNodoParam = xmlNodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCodValor = decimal.Parse(xmlNodoParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlNodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Only an exact uppercase F selects date parsing. The Valor text must then have a
            // four-digit year, month and day separated by slashes. The null provider means the
            // current culture is used, and the result carries a midnight time.
            if (sTipoDato == "F")
                ovValorRetornar = DateTime.ParseExact(xmlNodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ovValorRetornar = xmlNodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return ovValorRetornar;
        }


        /// <summary>
        /// Must run before Ejecutar. It stores the request XML, request code and both flags in
        /// fields, and replaces the constructor's PeticionBD with a new one from the same Motor. It
        /// then immediately records the request as Proceso with a starting message.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML=ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
    }
}
