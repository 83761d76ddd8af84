/*
 * Builds a fixed-width accounting-movement text file for one payroll liquidation, restricted to
 * one procedence group, one scheme group and a list of concept types, and hands it to
 * InsertarArchivoPlano for the current request. Ejecutar reads five run parameters and two
 * configuration values and opens the output through prcHerramientas. It then queries the database
 * section by section: a header, summary lines per scheme group, company NIT and payroll name,
 * per-account detail lines whose queries and sign handling depend on the concept letters, an
 * optional block for collection ICESICONCXC concepts, net balance lines and a trailer. Every
 * written line starts with the shared counter Consecutivo, may pass through special-character
 * replacement and goes out through EscribirLinea, while cuentaLinea drives progress reports to
 * bdPeticion. Once the database work has begun, any exception is logged and puts the request into
 * the error state instead of reaching the caller.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    public partial class ArchivoMovimientoContableObrifen : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// Runs the whole export synchronously and returns nothing; its results are the written
        /// file and the state messages recorded against CodPeticion. It uses the class members
        /// Motor, bdPeticion, prcHerramientas, bArchivoBase, bCterEspeciales and the connections
        /// cnBD, cnBD2 and cnBD3, and it assigns the member Proceso. The sections share Consecutivo
        /// and cuentaLinea and must run in the order shown: the header takes number 1 and each
        /// later line takes the next number, so reordering the sections renumbers the file.
        /// </summary>
        public void Ejecutar()
        {
                string separador = ";";
                // cuentaLinea counts every line written in every section and is used only for
                // progress reports, which fire when it is 1 or a multiple of 500. For example, the
                // 1st, 500th and 1000th lines each trigger a CambiarEstado call, while the 499th
                // and 501st do not.
                decimal cuentaLinea = 0;
                string fechaFormato = "dd/MM/yyyy";
                string strSeleccionador = string.Empty;
                // Consecutivo is incremented together with cuentaLinea before each line and
                // written as the first field of every line, left-padded with '0' to seven
                // characters, so the 42nd line starts with 0000042. Both counters start at 0, so
                // the first line written, normally the header, carries 0000001.
                int Consecutivo = 0;
                string NombreArchivo = string.Empty;
                // Parameter 0 identifies the liquidation. Every query binds it under the name
                // Liquidacion and compares it with L.CODNOMINA, so a value that matches no
                // liquidation leaves each section with no rows to write.
                string Liquidacion = this.ResultadoParametro(0).ToString();
                // Parameter 1 is compared with GPD.CODGRUPOPROCEDENCIA in every query, which keeps
                // only liquidation rows whose CODPROCEDENCIA belongs to that procedence group.
                string Procedencia = this.ResultadoParametro(1).ToString();
                // Parameter 2 is compared with EGD.CODESQUEMAGRUPO in every query, which keeps
                // only rows whose scheme belongs to this scheme group. The summary and balance
                // queries also group by that column.
                string Esquemas = this.ResultadoParametro(2).ToString();
                // Parameter 3 is a comma-separated list of concept types. Split keeps spaces and
                // empty entries, so "I, D" yields "I" and " D", and "I,,D" yields three entries,
                // one of them empty. Each entry later becomes one quoted literal in the
                // TIPOCONCEPTO IN list.
                string[] ConceptosTipo = this.ResultadoParametro(3).ToString().Split(',');
                // The payroll period is read from parameter 0 again, the same value as
                // Liquidacion. Its first four characters are taken as the year and the next two as
                // the month.
                string PeriodoNomina = this.ResultadoParametro(0).ToString();

                int anioPeriodoNominaI;
                int mesPeriodoNominaI;

                // With fewer than four characters no year can be cut, so the current year is used.
                // With four or more, the first four must be digits or Convert.ToInt32 throws; this
                // code runs before the try blocks, so such an exception leaves Ejecutar without
                // any error state being recorded for the request.
                if (PeriodoNomina.Length < 4)
                    anioPeriodoNominaI = DateTime.Now.Year;
                else
                    anioPeriodoNominaI = Convert.ToInt32(PeriodoNomina.Substring(0, 4));

                // The month needs six characters: with "20245" the year is 2024 and the month
                // falls back to the current month. A month outside 1 to 12, such as the one in
                // "202413", makes the DateTime constructor below throw
                // ArgumentOutOfRangeException.
                if (PeriodoNomina.Length < 6)
                    mesPeriodoNominaI = DateTime.Now.Month;
                else
                    mesPeriodoNominaI = Convert.ToInt32(PeriodoNomina.Substring(4, 2));

                // First day of the period: "202402" gives 2024-02-01.
                DateTime fechaPeriodoNominaI = new DateTime(anioPeriodoNominaI, mesPeriodoNominaI, 1);

                int anioPeriodoNominaF;
                int mesPeriodoNominaF;

                // The end date repeats the same year and month derivation from the same string, so
                // both dates always fall in the same month.
                if (PeriodoNomina.Length < 4)
                    anioPeriodoNominaF = DateTime.Now.Year;
                else
                   anioPeriodoNominaF = Convert.ToInt32(PeriodoNomina.Substring(0, 4));

                if (PeriodoNomina.Length < 6)
                    mesPeriodoNominaF = DateTime.Now.Month;
                else
                   mesPeriodoNominaF = Convert.ToInt32(PeriodoNomina.Substring(4, 2));

                DateTime fechaPeriodoNominaF = new DateTime(anioPeriodoNominaF, mesPeriodoNominaF, 1);
                // Moves the end date to the last day of its month with DaysInMonth, which accounts
                // for leap years: "202402" gives 2024-02-29 and "202302" gives 2023-02-28.
                fechaPeriodoNominaF = new DateTime(fechaPeriodoNominaF.Year, fechaPeriodoNominaF.Month, DateTime.DaysInMonth(fechaPeriodoNominaF.Year, fechaPeriodoNominaF.Month));
                string ConceptosPCD = string.Empty;

                // bHistorico turns on the block for concepts of collection ICESICONCXC. That block
                // is written only when this flag is true and the concept list contains neither A
                // nor P.
                bool bHistorico = false;

                // Configuration 6511 must equal "S" exactly. The comparison is case-sensitive and
                // does not trim, so "s" or "S " leaves the flag false.
                if (Motor.LeerConfiguracion(6511, "").Equals("S"))
                    bHistorico = true;

                int cont = 0;

                // Parameter 4 is stored in the member Proceso, which the queries compare with "1"
                // to choose LC as the movement type. It is placed directly into the SQL text
                // through Motor.Sql.ConvChar and is not bound as a parameter.
                Proceso = this.ResultadoParametro(4).ToString().ToString();
                // Any non-digit character replaces the value with "0", so "1" stays "1", "12"
                // stays "12" and "1a" becomes "0". An empty string passes the check, because All
                // over no characters is true, and stays empty.
                if (!Proceso.All(char.IsDigit))
                    Proceso = "0";
                // Configuration 6542, read with "2" as the second argument, lists the schemes that
                // the detail queries label NP. The value is placed into SQL IN lists and is also
                // used in C# to skip the account-prefix rewrite for listed schemes.
                string Codesquemas = Motor.LeerConfiguracion(6542, "2").ToString();
                // Keeps only digits and commas, so "2, 5" becomes "2,5" and "3-4" becomes "34".
                // The result is placed into the SQL text without quotes.
                Codesquemas = new string(Codesquemas.Where(c => char.IsDigit(c) || c == ',').ToArray());

                // Turns the concept types into a SQL IN list of quoted literals. Any single quote
                // inside an entry is doubled so that each literal stays well formed in the SQL
                // text.
                foreach (string cons in ConceptosTipo)
                {
                    cont = cont + 1;
                    // A comma follows every entry except the last, because cont equals the array
                    // length only on the final pass; cont > 0 always holds after the increment.
                    // "I,D" becomes 'I','D' and a single "A" becomes 'A'. Later tests such as
                    // Contains("A") search this whole quoted text, so they also match the letter
                    // inside a longer code.
                    ConceptosPCD = ConceptosPCD + "'" + cons.Replace("'", "''") + "'" + (cont > 0 && cont < ConceptosTipo.Count() ? "," : "");
                }

                // One StringBuilder holds the line being built. Each section assigns a new
                // instance and every line clears it first. ReemplazarCaracteresEspeciales may
                // replace it, so the code always works on the current reference.
                StringBuilder dato = null;
                IDbCommand cmdInicio;
                IDataReader drInicio;
                IDbCommand cmd;
                IDataReader dr;

            // The outer try exists only so that its finally closes the main connection. The inner
            // try below turns failures into the request's error state.
            try
            {
                // Everything from opening the output to inserting the file runs inside this try.
                // An exception in any section stops the remaining sections, skips the trailer and
                // the file insertion, and goes to the catch.
                try
                {
                    // The main connection is kept in the member cnBD and disposed when this block
                    // ends. It serves the header, the summary query and the trailer, while the
                    // detail, historical and balance sections open their own connections.
                    using (cnBD = Motor.CrearConnection())
                    {
                    // Starts the output with UTF-8 encoding before any query runs. It registers
                    // bArchivoBase, the same object later passed to InsertarArchivoPlano; the two
                    // name arguments identify this export.
                    prcHerramientas.inicializarGeneracionArchivo("ArchivoMovimientoContableObrifen", "ArchivoMovimientoContableObrifen", bArchivoBase, System.Text.Encoding.UTF8);
                    // The connection is opened only after the output has been started. If opening
                    // fails, the catch records the error for the request.
                    cnBD.Open();
                    // Header command. Motor.CrearParam takes this command and returns placeholder
                    // text that is spliced into the SQL; the matching value is assigned afterwards
                    // through Motor.ValorParam under the same name.
                    using (cmdInicio = Motor.CrearCommand(cnBD))
                    {
                        // The header query selects only constants; its joins and filters only
                        // decide whether at least one liquidation row matches the run. Every
                        // matching row repeats the same four constants, so the result is either
                        // empty or a set of identical rows. The concept list is spliced in as
                        // text, while the three run values are bound as parameters.
                        cmdInicio.CommandText = "SELECT\r\n" +
                                                  "'0000' CAMPO2INICIAL,\r\n" +
                                                  "'00' CAMPO3INICIAL,\r\n" +
                                                  "'01' CAMPO4INICIAL,\r\n" +
                                                  "'001' CAMPO5INICIAL                                       \r\n" +
                                                  "FROM LIQUIDACION_TCL L\r\n" +
                                                  "INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = L.CODEMPLEADO\r\n" +
                                                  "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET AND VD.CODESQUEMA = L.CODESQUEMA\r\n" +
                                                  "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VD.CODESQUEMA \r\n" +
                                                  "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON gpd.codprocedencia = L.CODPROCEDENCIA \r\n" +
                                                  "WHERE\r\n" +
                                                  "L.CODNOMINA =" + Motor.CrearParam(cmdInicio, "Liquidacion") + "\r\n" +
                                                  "AND L.TIPOCONCEPTO IN (" + ConceptosPCD + ")\r\n" +
                                                  "AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmdInicio, "Procedencia") + "\r\n" +
                                                  "AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdInicio, "Esquemas") + "";

                        // Values are bound after their placeholders were created inside the SQL
                        // text. Every name created with CrearParam must receive a value here
                        // before the command executes.
                        Motor.ValorParam(cmdInicio, "Liquidacion", Liquidacion);
                        Motor.ValorParam(cmdInicio, "Procedencia", Procedencia);
                        Motor.ValorParam(cmdInicio, "Esquemas", Esquemas);

                        // The reader is consumed completely into a DataTable, so the number of
                        // matching rows is known before the header is written.
                        using (drInicio = cmdInicio.ExecuteReader())
                        {
                            dato = new StringBuilder();
                            // Loading the result is needed only to find out whether any row
                            // exists, since every row carries the same constants.
                            DataTable table = new DataTable();
                            table.Load(drInicio);
                            // Select with no filter returns every row as an array, and the array
                            // is empty when nothing matched.
                            var ListOne = table.Select();

                            // Grouping by an empty anonymous type puts every row under one key,
                            // because all such keys are equal. The query therefore yields one
                            // element when at least one row exists and none otherwise, which
                            // collapses any number of identical rows into a single header line.
                            var query =
                            (from x in ListOne
                             group x by new { } into group_by
                             select new
                             {
                                 // Each value is read from the first row of the whole result, and
                                 // every row carries the same constants. First runs only when a
                                 // group exists, so it is never called on an empty array.
                                 ValuOne = ListOne.First().Field<string>("CAMPO2INICIAL"),
                                 ValueTwo = ListOne.First().Field<string>("CAMPO3INICIAL"),
                                 ValueThree = ListOne.First().Field<string>("CAMPO4INICIAL"),
                                 ValueFour = ListOne.First().Field<string>("CAMPO5INICIAL"),
                                 Grupo = group_by.Key,
                                 Filas = group_by.ToList()
                             }).ToList();

                            // The header is written only if the run matches at least one
                            // liquidation row through the header's joins. Otherwise the file
                            // starts directly with the summary section.
                            if (query.Count > 0)
                            {
                                // The two counters advance together here and before every later
                                // line. Each section that writes a line must repeat this step, or
                                // numbering and progress reports drift.
                                cuentaLinea = cuentaLinea + 1;
                                Consecutivo = Consecutivo + 1;
                                if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Inicio - Fila: " + cuentaLinea);

                                dato.Clear();
                                // Header layout: the counter in seven characters, then 0000, 00,
                                // 01 padded to two, and 001. With the counter at 1 the line is
                                // 000000100000001001, 18 characters long. Only the counter and the
                                // third constant go through LPad; the others are appended as they
                                // are.
                                dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                dato.Append(query.Select(x => x.ValuOne).FirstOrDefault());
                                dato.Append(query.Select(x => x.ValueTwo).FirstOrDefault());
                                // The third constant, 01, already has two characters, so the
                                // padding leaves it as it is.
                                dato.Append(Funcion.LPad(query.Select(x => x.ValueThree).FirstOrDefault(), 2, '0'));
                                dato.Append(query.Select(x => x.ValueFour).FirstOrDefault());

                                // When bCterEspeciales is set, ReemplazarCaracteresEspeciales
                                // returns a builder that replaces dato before the line is written.
                                if (bCterEspeciales)
                                    dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);       

                                // Writes the finished header line to the output that
                                // inicializarGeneracionArchivo opened.
                                prcHerramientas.EscribirLinea(dato);

                                query.Clear();
                            }                            
                        }
                    }
                    cmdInicio.Dispose();
                    drInicio.Close();

                    // Summary command, still on the main connection. The reader opened below stays
                    // open through the detail and historical sections, which are nested inside its
                    // using block.
                    using (cmd = Motor.CrearCommand(cnBD))
                    {
                        // The leading columns are fixed: 350 and 00 go through Motor.Sql.ConvChar
                        // and the others are plain literals. The select list is built in pieces
                        // because the movement-type column depends on the concept letters.
                        cmd.CommandText = "SELECT \r\n" +
                                                   Motor.Sql.ConvChar("350") + " CAMPO1,\r\n" +
                                                   Motor.Sql.ConvChar("00") + " CAMPO2, \r\n" +
                                                   "'02' CAMPO3,\r\n" +
                                                   "'001' CAMPO4,\r\n" +
                                                   "'0' CAMPO5,\r\n" +
                                                   "'01' CAMPO6,";

                        if (ConceptosPCD.Contains("I") || ConceptosPCD.Contains("D"))
                             cmd.CommandText += "(CASE WHEN " + Motor.Sql.ConvChar(Proceso) + " = " + Motor.Sql.ConvChar("1") + " THEN 'LC' ELSE case when EGD.CODESQUEMAGRUPO IN (2) THEN  'NP' ELSE  'PL' END  END)   CAMPO7,";
                        else if (ConceptosPCD.Contains("A"))
                            cmd.CommandText += "'PS'  CAMPO7,";
                        else if (ConceptosPCD.Contains("P"))
                            cmd.CommandText += "'PC' CAMPO7,";

                        // The date column is the latest FECHANOMINA of the group as text. On SQL
                        // Server, style 112 gives yyyymmdd, such as 20240229; for other engines
                        // the format string yyyymmdd is passed instead. Rows are grouped by scheme
                        // group, company NIT and payroll name, and each distinct combination
                        // produces one line.
                        cmd.CommandText += "'00000000' CAMPO8,\r\n" +
                                                   Motor.Sql.ConvCharConFormato("MAX(L.FECHANOMINA)", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") +
                                                   " CAMPO9,\r\n" +
                                                   "'' CAMPO10,\r\n" +
                                                   "'30' CAMPO11,\r\n" +
                                                   "'1' CAMPO12,\r\n" +
                                                   "'1' CAMPO13,\r\n" +
                                                   "PLD.NOMINA CAMPO140,\r\n" +
                                                   "'' CAMPO15\r\n" +
                                                   "FROM LIQUIDACION_TCL L\r\n" +
                                                   "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                   "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = L.CODEMPLEADO\r\n" +
                                                   "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                   "INNER JOIN EMPRESA_TPP EMP ON EMP.CODEMPRESA = 1\r\n" +
                                                   "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                   "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                   "WHERE \r\n" +
                                                   "L.CODNOMINA = " + Motor.CrearParam(cmd, "Liquidacion") + "\r\n" +
                                                   "AND L.TIPOCONCEPTO IN (" + ConceptosPCD + ")\r\n" +
                                                   "AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd, "Procedencia") + "\r\n" +
                                                   "AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd, "Esquemas") + "\r\n" +
                                                   "GROUP BY\r\n" +
                                                   "EGD.CODESQUEMAGRUPO,\r\n" +
                                                   "EMP.NITEMPRESA,\r\n" +
                                                    "PLD.NOMINA\r\n             \r\n" +
                                                  "";

                        // The same three names are bound again because each command holds its own
                        // parameter collection.
                        Motor.ValorParam(cmd, "Liquidacion", Liquidacion);
                        Motor.ValorParam(cmd, "Procedencia", Procedencia);
                        Motor.ValorParam(cmd, "Esquemas", Esquemas);

                        // EMPRESA_TPP is joined on the constant CODEMPRESA = 1, so every summary
                        // row pairs with that one company. This reader stays open while the detail
                        // sections below run, and so those sections use separate connections.
                        using (dr = cmd.ExecuteReader())
                        {
                            dato = new StringBuilder();

                            // One line is written per summary row. The columns are: 0 to 5 the
                            // fixed codes, 6 the movement type, 7 the zero block, 8 the date, 9
                            // empty, 10 the constant 30, 11 and 12 the constant 1, 13 the payroll
                            // name and 14 empty. The appends below depend on these positions.
                            while (dr.Read())
                            {
                                // The summary lines continue the numbering from the header. If no
                                // header was written, the first summary line takes number 1 and
                                // triggers the first progress report.
                                cuentaLinea = cuentaLinea + 1;
                                Consecutivo = Consecutivo + 1;
                                // The progress label for this section is Tercero, so the request
                                // state shows which section reached the reported line.
                                if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Tercero - Fila: " + cuentaLinea);

                                dato.Clear();
                                // Summary layout: counter (7), 0350 (4), 00, 02, 001, 0 (1), 01
                                // right-padded to 3, the movement type right-padded to 3 so that
                                // LC becomes "LC ", 00000000, the date (8), 15 spaces, 00030 (5),
                                // 1, 1, the payroll name in 255 and 15 trailing spaces. When no
                                // value exceeds its width, the line is 333 characters long.
                                dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                dato.Append(Funcion.LPad(dr.GetValue(0).ToString(), 4, '0'));
                                dato.Append(Funcion.LPad(dr.GetValue(1).ToString(), 2, '0'));
                                dato.Append(Funcion.LPad(dr.GetValue(2).ToString(), 2, '0'));
                                dato.Append(Funcion.LPad(dr.GetValue(3).ToString(), 3, '0'));
                                dato.Append(Funcion.LPad(dr.GetValue(4).ToString(), 1, '0'));
                                // Text-like fields are right-padded with spaces, while numeric
                                // codes are left-padded with zeros; the detail sections follow the
                                // same convention.
                                dato.Append(Funcion.RPad(dr.GetValue(5).ToString(), 3, ' '));
                                dato.Append(Funcion.RPad(dr.GetValue(6).ToString(), 3, ' '));
                                dato.Append(Funcion.LPad(dr.GetValue(7).ToString(), 8, '0'));
                                dato.Append(Funcion.RPad(dr.GetValue(8).ToString(), 8, ' '));
                                dato.Append(Funcion.RPad(dr.GetValue(9).ToString(), 15, ' '));
                                dato.Append(Funcion.LPad(dr.GetValue(10).ToString(), 5, '0'));
                                dato.Append(Funcion.LPad(dr.GetValue(11).ToString(), 1, '0'));
                                dato.Append(Funcion.LPad(dr.GetValue(12).ToString(), 1, '0'));
                                // The payroll name fills a 255-character slot padded on the right,
                                // the widest field of the summary line.
                                dato.Append(Funcion.RPad(dr.GetValue(13).ToString(), 255, ' '));
                                // The last column is an empty literal left-padded with spaces, so
                                // it always adds 15 spaces.
                                dato.Append(Funcion.LPad(dr.GetValue(14).ToString(), 15, ' '));

                                if (bCterEspeciales)
                                    dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);       

                                prcHerramientas.EscribirLinea(dato);
                            }                           

                            if (!ConceptosPCD.Contains("A") && !ConceptosPCD.Contains("P")) 
                            {
                            // A second connection, kept in the member cnBD2, is opened because the
                            // summary reader on cnBD is still open. The using block disposes it at
                            // the end.
                            using (cnBD2 = Motor.CrearConnection())
                            {
                                // Opened right away so that the command created below can execute
                                // on it.
                                cnBD2.Open();
                                using (IDbCommand cmd2 = Motor.CrearCommand(cnBD2))
                                {
                                    // The first half reads LIQUIDACION_TCL rows, leaving out
                                    // concepts that have a cost-center distribution for the same
                                    // payroll, employee, concept and date, and concepts of
                                    // collection ICESICONCXC. The second half reads the
                                    // distributed amounts from DISTRIBUCIONCENTROCOSTO_TCL as
                                    // VALORDISTRIBUIDO, so distributed concepts are counted once,
                                    // from the distribution. Both halves group by accounts, cost
                                    // center, concept type, payroll, employee, scheme, alias,
                                    // classification, third-party NIT and concept. The outer query
                                    // orders by the employee document FEILD39, so each employee's
                                    // lines stay together.
                                    cmd2.CommandText = "SELECT A.* FROM (SELECT '351' field2,\r\n" +                                                                
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                      "(CASE WHEN " + Motor.Sql.ConvChar(Proceso) + " = " + Motor.Sql.ConvChar("1") + " THEN 'LC' ELSE (CASE WHEN VD.CODESQUEMA IN (1) THEN 'PL' ELSE case when VD.CODESQUEMA IN (" + Codesquemas + ") THEN  'NP' ELSE 'PL' END END) END)  field7,\r\n" +
                                                                                     "'00000000' CAMPO8,\r\n" +  
                                                                                     "(CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) field9,\r\n" +
                                                                                     "(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONTEREM') THEN Convert(varchar,T.NIT) ELSE EM.NUMDOCUMENTO END) ELSE (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONTEREM') THEN Convert(varchar,T.NIT) ELSE EM.NUMDOCUMENTO END) END) field10,\r\n" +
                                                                                      "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then CASE WHEN (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) IN (AD.CODENTRADA) THEN (SELECT CAST(CODCENTROCOSTOTIPO AS VARCHAR) FROM CENTROCOSTO_TPP WHERE CODALTERNO = AD.CODSALIDA  ) ELSE '' END else CASE WHEN (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) IN (AD.CODENTRADA) THEN (SELECT CAST(CODCENTROCOSTOTIPO AS VARCHAR) FROM CENTROCOSTO_TPP WHERE CODALTERNO = AD.CODSALIDA  ) ELSE CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) END end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then case when (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) IN (AD.CODENTRADA) THEN AD.CODSALIDA ELSE '' end else CASE WHEN (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) IN (AD.CODENTRADA) THEN AD.CODSALIDA  ELSE CC.CODALTERNO end end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN L.VALOR ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('D') THEN L.VALOR ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN L.VALOR ELSE 0 END)) AS INT) field20,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('D') THEN L.VALOR ELSE 0 END)) AS INT)  field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN L.VALOR ELSE 0 END)) AS INT) field25,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('D') THEN L.VALOR ELSE 0 END)) AS INT) field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA ESQUEMA,\r\n" +
                                                                                     "L.TIPOCONCEPTO FEILD38,\r\n" +
													                                 " EM.NUMDOCUMENTO FEILD39\r\n" +
                                                                                     "FROM LIQUIDACION_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" + 
													                                 " LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO\r\n" +
													                                 " LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND (C2.CODCUENTA = L.CTADEBITO OR C2.CODCUENTA = L.CTACREDITO)\r\n" +
                                                                                     "LEFT JOIN ALIASNUMERODET_TH AD ON AD.CODENTRADA = (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) AND AD.CODALIASNUMERO = 'ICESICUENTACC'\r\n" +
                                                                                     "WHERE\r\n" +
                                                                                     "L.CODNOMINA =" + Motor.CrearParam(cmd2, "Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd2, "Procedencia") + " AND\r\n" +
													                                 "L.CODCONCEPTO NOT IN(SELECT CODCONCEPTO FROM DISTRIBUCIONCENTROCOSTO_TCL WHERE CODNOMINA = L.CODNOMINA AND CODEMPLEADO = L.CODEMPLEADO AND CODCONCEPTO = L.CODCONCEPTO AND FECHANOMINA = L.FECHANOMINA) AND\r\n" +
													                                "L.CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONCXC') AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO =  " + Motor.CrearParam(cmd2, "Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,\r\n" +
                                                                                     "CC.CODALTERNO,     \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "PLD.NOMINA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "L.CODPROCEDENCIA,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
													                                 "l.codnomina,\r\n" +
													                                 "    AD.CODENTRADA,\r\n" +
													                                 "AD.CODSALIDA,\r\n" +
													                                 "C2.CODCLASIFICACIONCUENTA,\r\n" +
                                                                                     "Convert(varchar,T.NIT),\r\n" +
                                                                                     "L.CODCONCEPTO\r\n" +
													                                 "UNION ALL \r\n" +
													                                 "SELECT \r\n" +
													                                 "'351' field2,\r\n" +
													                                 "'00' field3,\r\n" +
													                                 "'04' field4,\r\n" +
													                                 "'001' field5,\r\n" +
													                                 "'01' field6,\r\n" +
                                                                                      "(CASE WHEN " + Motor.Sql.ConvChar(Proceso) + " = " + Motor.Sql.ConvChar("1") + " THEN 'LC' ELSE (CASE WHEN VD.CODESQUEMA IN (1) THEN 'PL' ELSE case when VD.CODESQUEMA IN (" + Codesquemas + ") THEN  'NP' ELSE 'PL' END END) END)  field7,\r\n" +
													                                 "'00000000' CAMPO8,\r\n" +
													                                 " (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) field9,\r\n" +
                                                                                     "(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONTEREM') THEN Convert(varchar,T.NIT) ELSE EM.NUMDOCUMENTO END) ELSE (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONTEREM') THEN Convert(varchar,T.NIT) ELSE EM.NUMDOCUMENTO END) END) field10,\r\n" +
													                                 "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then CASE WHEN (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) IN (AD.CODENTRADA) THEN (SELECT CAST(CODCENTROCOSTOTIPO AS VARCHAR) FROM CENTROCOSTO_TPP WHERE CODALTERNO = AD.CODSALIDA  ) ELSE '' END else CASE WHEN (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) IN (AD.CODENTRADA) THEN (SELECT CAST(CODCENTROCOSTOTIPO AS VARCHAR) FROM CENTROCOSTO_TPP WHERE CODALTERNO = AD.CODSALIDA  ) ELSE CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) END end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then case when (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) IN (AD.CODENTRADA) THEN AD.CODSALIDA ELSE '' end else CASE WHEN (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) IN (AD.CODENTRADA) THEN AD.CODSALIDA  ELSE CC.CODALTERNO end end) CODALTERNO,\r\n" +
													                                 "'' field14,\r\n" +
													                                 "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field15,\r\n" +
													                                 "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('D') THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field16,\r\n" +
													                                 "'0' field17,\r\n" +
													                                 "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
													                                 "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field20,\r\n" +
													                                 "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('D') THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field21,\r\n" +
													                                 "'0' field22,\r\n" +
													                                 "'0' field23,\r\n" +
													                                 "'0' field24,\r\n" +
													                                 "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field25,\r\n" +
													                                 "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('D') THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field26,\r\n" +
													                                 "'0' field27,\r\n" +
													                                 "'0' field28,\r\n" +
													                                 "'0' field29,\r\n" +
													                                 "'0' field30,\r\n" +
													                                 "'0' field31,\r\n" +
													                                 "'0' field32,\r\n" +
													                                 "'' field33,\r\n" +
													                                 "'0' field34,\r\n" +
													                                 "'' field35,\r\n" +
													                                 "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
													                                 "VD.CODESQUEMA ESQUEMA,\r\n" +
                                                                                     "L.TIPOCONCEPTO FEILD38,\r\n" +
													                                 " EM.NUMDOCUMENTO FEILD39\r\n" +
													                                 "FROM DISTRIBUCIONCENTROCOSTO_TCL L\r\n" +
													                                 "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
													                                 "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
													                                 "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
													                                 "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
													                                 " LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO\r\n" +
													                                 " LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND (C2.CODCUENTA = L.CTADEBITO OR C2.CODCUENTA = L.CTACREDITO) \r\n" +
													                                 " LEFT JOIN ALIASNUMERODET_TH AD ON AD.CODENTRADA = (CASE WHEN L.CTADEBITO IS NULL THEN L.CTACREDITO ELSE L.CTADEBITO END) AND AD.CODALIASNUMERO = 'ICESICUENTACC'\r\n" +
													                                 "WHERE\r\n" +
													                                 "L.CODNOMINA =" + Motor.NombreParam("Liquidacion") + " AND\r\n" +
													                                 "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
													                                 "GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencia") + " AND\r\n" +
													                                 "L.CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONCXC') AND\r\n" +
													                                 "EGD.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + "\r\n" +
													                                 "GROUP BY\r\n" +
													                                 "L.CTACREDITO, \r\n" +
													                                 "L.CTADEBITO, \r\n" +
													                                 "CC.CODCENTROCOSTOTIPO,\r\n" +
													                                 "CC.CODALTERNO,     \r\n" +
													                                 "L.TIPOCONCEPTO,\r\n" +
													                                 "PLD.NOMINA,\r\n" +
													                                 "EM.NUMDOCUMENTO,\r\n" +
													                                 "L.CODPROCEDENCIA,\r\n" +
													                                 "VD.CODESQUEMA,\r\n" +
													                                 "l.codnomina,\r\n" +
													                                 "    AD.CODENTRADA,\r\n" +
													                                 "AD.CODSALIDA,\r\n" +
													                                 "C2.CODCLASIFICACIONCUENTA,\r\n" +
													                                 "Convert(varchar,T.NIT),\r\n" +
													                                 "L.CODCONCEPTO) AS A\r\n" +
													                                 "ORDER BY A.FEILD39\r\n" +
                                                                                     "";

                                    // Placeholders were created with CrearParam only in the first
                                    // half. The second half refers to the same names through
                                    // NombreParam, which takes no command, so these three bindings
                                    // serve both halves of the UNION ALL.
                                    Motor.ValorParam(cmd2, "Liquidacion", Liquidacion);
                                    Motor.ValorParam(cmd2, "Procedencia", Procedencia);
                                    Motor.ValorParam(cmd2, "Esquemas", Esquemas);

                                    // Index 7 is CTADEBITO, or CTACREDITO when the debit account
                                    // is null. Index 8 is the third party's NIT when the concept
                                    // belongs to collection ICESICONTEREM and the employee's
                                    // document otherwise, whatever the concept type. Index 9 is
                                    // the constant 01.
                                    using (IDataReader dr2 = cmd2.ExecuteReader())
                                    {
                                        dato = new StringBuilder();
                                       
                                        while (dr2.Read())
                                        {
                                            // Index 10 is the cost-center type as text. When the
                                            // account found an alias row in ALIASNUMERODET_TH
                                            // under ICESICUENTACC, the test account IN
                                            // (AD.CODENTRADA) is true and the type comes from the
                                            // cost center whose CODALTERNO equals AD.CODSALIDA.
                                            // Without an alias it is empty, or the row's own
                                            // cost-center type when the CUENTACONCEPTO_TCL
                                            // classification is 1.
                                            string CUENTA = dr2.GetValue(10).ToString();
                                            string alterno = string.Empty;
                                            // The sums are cast to INT in SQL and use ELSE 0, so
                                            // each grouped row delivers whole numbers.
                                            // decimal.Parse uses the current culture, the same
                                            // culture the formatting below uses.
                                            decimal valor1 = decimal.Parse(dr2.GetValue(13).ToString());
                                            decimal valor2 = decimal.Parse(dr2.GetValue(14).ToString());

                                            // A one-character cost-center type is left-padded to
                                            // two digits, so "7" becomes "07". Any other length,
                                            // including empty, leaves alterno empty and the raw
                                            // value is written instead.
                                            if (CUENTA.Length == 1)
                                                alterno = alterno + "0" + CUENTA;

                                            // Every grouped row produces exactly one line in this
                                            // branch, even when both sums are zero, whereas the A
                                            // and P branches skip zero sums.
                                            cuentaLinea = cuentaLinea + 1;
                                            Consecutivo = Consecutivo + 1;
                                            // The progress label Cliente is shared by all detail
                                            // sections and by the balance section. The count
                                            // continues from the header and summary lines.
                                            if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                            dato.Clear();
                                            // Leading codes of a detail line: counter (7), 0351,
                                            // 00, 04 and 001, followed by 01 and the movement
                                            // type, each right-padded to 3, and then 00000000.
                                            dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                            dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                            dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                            dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                            dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                            dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                            // The movement type is LC when Proceso is "1", PL for
                                            // scheme 1, NP for schemes listed in configuration
                                            // 6542 and PL for every other scheme. Scheme 1 is
                                            // tested before the list, so it stays PL even if 6542
                                            // lists it.
                                            dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                            dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                            // The account is padded to 20 before any inspection,
                                            // which guarantees that indexes 0 and 1 exist even for
                                            // an empty or one-character account. A null account
                                            // prints as 20 spaces and never starts with 5.
                                            string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                            // tipoActivo is index 11, the alternate cost-center
                                            // code chosen by the query: AD.CODSALIDA when an alias
                                            // matched, otherwise empty, or CC.CODALTERNO when the
                                            // classification is 1.
                                            string tipoActivo = dr2.GetValue(11).ToString();
                                            // Index 35 is VD.CODESQUEMA, the scheme of the
                                            // contract detail. It is used only in the test below
                                            // and is not written to the line.
                                            string codesquemaH = dr2.GetValue(35).ToString();
                                            // Contains is a plain substring test on the configured
                                            // text: with Codesquemas "2,15", schemes 1, 5, 15 and
                                            // 2 all count as listed, and an empty scheme always
                                            // counts. Listed schemes keep their account unchanged.
                                            if (!Codesquemas.Contains(codesquemaH))
                                            {
                                                // Codes shorter than two characters, including an
                                                // empty code, skip the rewrite.
                                                if (tipoActivo.Length >= 2)
                                                {
                                                    string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                    // For codes starting with CD, an account that starts
                                                    // with 5 gets 1 as its second digit: 5305010101
                                                    // becomes 5105010101. Accounts that already have 1
                                                    // there, or that do not start with 5, are left
                                                    // alone.
                                                    if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                    {
                                                        cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                    }
                                                    else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                    {
                                                        // For codes starting with CA, the second digit
                                                        // becomes 2 instead: 5105050505 becomes 5205050505.
                                                        // The CD test runs first, so a code triggers at most
                                                        // one rewrite.
                                                        cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                    }
                                                }
                                            }
                                            // After PadRight the account has at least 20
                                            // characters, and the rewrite replaces a single
                                            // character, so its length does not change.
                                            dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                            // The third-party NIT or the employee document,
                                            // right-padded to 15 characters.
                                            dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                            dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                            // Cost-center type slot of 20 characters: the
                                            // two-digit form for single-character types and the
                                            // raw text otherwise. An empty type gives 20 spaces.
                                            dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                            // The alternate cost-center code is written in full
                                            // here, after it has already steered the account
                                            // rewrite.
                                            dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                            // Index 12 is the empty literal field14, so this slot
                                            // is 10 spaces.
                                            dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                            // First amount slot. A negative deduction sum is
                                            // negated and placed here; otherwise a negative income
                                            // sum forces zero; otherwise the income sum is
                                            // written. An income row of 1500 gives
                                            // +000000000001500.0000, and a deduction row of -200
                                            // gives +000000000000200.0000. Every amount is a
                                            // literal "+" followed by the value left-padded with
                                            // '0' to 20 characters.
                                            dato.Append("+" + Funcion.LPad(valor2 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor1 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000"), 20, '0'));
                                            // The second slot mirrors the first: a negative income
                                            // sum is negated here, a negative deduction sum forces
                                            // zero, and otherwise the deduction sum is written. A
                                            // D row of 800 gives +000000000000800.0000 here and
                                            // zero in the first slot, so income goes left and
                                            // deductions go right.
                                            dato.Append("+" + Funcion.LPad(valor1 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor2 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000"), 20, '0'));
                                            // For the constant-zero columns, decimal 0 formatted
                                            // with #.0000 prints .0000, because # drops a lone
                                            // zero. Padding to 20 gives 000000000000000.0000, the
                                            // same text the 19-character zero literal produces
                                            // after padding.
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                            // The second pair uses indexes 18 and 19, which repeat
                                            // the income and deduction sums, and applies the same
                                            // sign swap driven by valor1 and valor2 from indexes
                                            // 13 and 14.
                                            dato.Append("+" + Funcion.LPad(valor2 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(19).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor1 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(18).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(valor1 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(18).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor2 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(19).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                            // The third pair, indexes 23 and 24, repeats the sums
                                            // again under the same swap rules.
                                            dato.Append("+" + Funcion.LPad(valor2 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(24).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor1 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(23).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(valor1 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(23).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor2 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(24).ToString()).ToString("#.0000"), 20, '0'));
                                            // Indexes 25 to 30 are constant zeros, each printed as
                                            // a padded zero amount.
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                            // Index 31 is empty and gives two spaces; index 32 is
                                            // '0' and is padded to 00000000.
                                            dato.Append(Funcion.LPad(dr2.GetValue(31).ToString(), 2, ' '));
                                            dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                            // Index 33 is empty and fills 30 spaces.
                                            dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                            // Index 34 is the payroll name joined to the payroll
                                            // code with the operator that Motor.Sql.Concat
                                            // supplies, right-padded to 255.
                                            dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                            if (bCterEspeciales)
                                                dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);       

                                            // Lines are written in the document order that the
                                            // query returns.
                                            prcHerramientas.EscribirLinea(dato);
                                        }                                     
                                    }
                                }
                                // Closes the second connection explicitly; the using block then
                                // disposes it.
                                cnBD2.Close();
                            }
                            }
                            else if(ConceptosPCD.Contains("A"))
                            {
                                // Branch for lists that contain A. Two queries run one after the
                                // other on one connection, the first for debit accounts and the
                                // second for credit accounts. Each grouped row can produce up to
                                // two lines, one for its positive sum and one for its negative
                                // sum.
                                using (cnBD2 = Motor.CrearConnection())
                                {
                                    // The summary reader is still open on cnBD here as well, so
                                    // this branch also works on cnBD2.
                                    cnBD2.Open();
                                    using (IDbCommand cmd2 = Motor.CrearCommand(cnBD2))
                                    {
                                        // Debit query for A concepts: movement type PS, account
                                        // CTADEBITO and the third party's NIT as identifier.
                                        // TERCEROS_TCL is an inner join, so rows without a
                                        // matching third party are left out. Index 13 sums
                                        // positive VALOR and index 14 negative VALOR, repeated at
                                        // 18-19 and 23-24. The second half does the same with
                                        // VALORDISTRIBUIDO for distributed concepts, and the rows
                                        // are ordered by employee document.
                                        cmd2.CommandText = "SELECT A.* FROM (SELECT '351' field2,\r\n" +
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                     "'PS' field7,\r\n" +
                                                                                      "'00000000' CAMPO8,\r\n" +
                                                                                     "L.CTADEBITO field9,\r\n" +
                                                                                     "T.NIT field10,\r\n" +
                                                                                     "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then '' else CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then '' else CC.CODALTERNO end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field20,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field25,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO\r\n" +
                                                                                     "FROM LIQUIDACION_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                                                     "INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO\r\n" +
													                                 " LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND C2.CODCUENTA = L.CTADEBITO\r\n" +
                                                                                     "WHERE\r\n" +
                                                                                     "L.CODNOMINA =" + Motor.CrearParam(cmd2, "Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
													                                 "L.CODCONCEPTO NOT IN(SELECT CODCONCEPTO FROM DISTRIBUCIONCENTROCOSTO_TCL WHERE CODNOMINA = L.CODNOMINA AND CODEMPLEADO = L.CODEMPLEADO AND CODCONCEPTO = L.CODCONCEPTO AND FECHANOMINA = L.FECHANOMINA) AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd2, "Procedencia") + " AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd2, "Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,\r\n" +
                                                                                     "CC.CODALTERNO,  \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "PLD.NOMINA,\r\n" +
                                                                                     "L.CODNOMINA,\r\n" +
                                                                                     "C2.CODCLASIFICACIONCUENTA, \r\n" +
                                                                                     "T.NIT,\r\n" +
													                                 "    VD.CODESQUEMA     \r\n" +
                                                                                     "UNION ALL \r\n" +
                                                                                    "SELECT \r\n" +
                                                                                     "'351' field2,\r\n" +
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                     "'PS' field7,\r\n" +
                                                                                      "'00000000' CAMPO8,\r\n" +
                                                                                     "L.CTADEBITO field9,\r\n" +
                                                                                     "T.NIT field10,\r\n" +
                                                                                     "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then '' else CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then '' else CC.CODALTERNO end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field20,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field25,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO\r\n" +
                                                                                     "FROM DISTRIBUCIONCENTROCOSTO_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                                                     "INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO\r\n" +
                                                                                     "LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND C2.CODCUENTA = L.CTADEBITO\r\n" +
                                                                                     "WHERE\r\n" +
                                                                                     "L.CODNOMINA = " + Motor.NombreParam("Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencia") + " AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,   \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "CC.CODALTERNO,\r\n" +
                                                                                     "PLD.NOMINA,\r\n" +
                                                                                     "L.CODNOMINA,\r\n" +
                                                                                     "C2.CODCLASIFICACIONCUENTA, \r\n" +
                                                                                     "T.NIT,\r\n" +
													                                 " VD.CODESQUEMA) AS A                                                  \r\n" +
                                                                                     "ORDER BY A.NUMDOCUMENTO";

                                        // As in the other detail queries, the second half uses the
                                        // bound names through NombreParam, so these three values
                                        // serve both halves.
                                        Motor.ValorParam(cmd2, "Liquidacion", Liquidacion);
                                        Motor.ValorParam(cmd2, "Procedencia", Procedencia);
                                        Motor.ValorParam(cmd2, "Esquemas", Esquemas);

                                        // Index 10 holds the cost-center type and index 11 the
                                        // alternate code. Both are empty unless the
                                        // CUENTACONCEPTO_TCL row matched on the debit account has
                                        // classification 1, so the CD/CA rewrite applies only to
                                        // those accounts. Index 35 is the scheme.
                                        using (IDataReader dr2 = cmd2.ExecuteReader())
                                        {
                                            dato = new StringBuilder();
                                            while (dr2.Read())
                                            {
                                                // Index 10 is read before the zero checks because
                                                // both possible lines of a row share the same
                                                // cost-center type.
                                                string CUENTA = dr2.GetValue(10).ToString();
                                                string alterno = string.Empty;
                                                // valor1 is the positive sum and valor2 the negative
                                                // sum for the same debit account and grouping keys.
                                                decimal valor1 = decimal.Parse(dr2.GetValue(13).ToString());
                                                decimal valor2 = decimal.Parse(dr2.GetValue(14).ToString());

                                                if (CUENTA.Length == 1)
                                                    alterno = alterno + "0" + CUENTA;

                                                // Positive-sum line, written only when the sum is
                                                // not zero. A group with +500 and -120 writes this
                                                // line and the next one with consecutive numbers. A
                                                // group where both sums are zero writes nothing and
                                                // does not advance the counter.
                                                if (valor1 != 0)
                                                {
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;
                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                                    // Each line of a row computes the account and the
                                                    // rewrite again, so the positive and negative lines
                                                    // of one row always carry the same account text.
                                                    string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                                    string tipoActivo = dr2.GetValue(11).ToString();
                                                    // The scheme check works as in the I/D branch, with
                                                    // the same substring semantics on Codesquemas.
                                                    string codesquemaH = dr2.GetValue(35).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                                    // The positive sum goes into the first slot
                                                    // unchanged, so 500 becomes +000000000000500.0000,
                                                    // and the second slot is fixed at zero.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    // The zero literal has 19 characters and gains one
                                                    // leading zero, which gives it the same width as
                                                    // every other amount.
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                                    // Indexes 18 and 23 carry the same positive sum, so
                                                    // all three pairs show the amount in their first
                                                    // slot.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(18).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(23).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(31).ToString(), 2, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);       

                                                    prcHerramientas.EscribirLinea(dato);
                                                }

                                                // Negative-sum line, written after the positive line
                                                // of the same row when the negative sum is not zero.
                                                if (valor2 != 0)
                                                {
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;
                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                                    string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                                    string tipoActivo = dr2.GetValue(11).ToString();
                                                    string codesquemaH = dr2.GetValue(35).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                                    // Writes zero by parsing the zero literal and
                                                    // formatting it with #.0000, which gives .0000
                                                    // before padding.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString("#.0000").ToString(), 20, '0'));
                                                    // The negative sum is formatted, parsed again and
                                                    // multiplied by -1, so -120 is written as
                                                    // +000000000000120.0000 in the second slot. The
                                                    // value here is never negative, because index 14
                                                    // sums only negative amounts.
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString("#.0000").ToString(), 20, '0'));
                                                    // The repeated second slots reuse index 14 instead
                                                    // of 19 and 24, which hold the same negative sum in
                                                    // this query.
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(31).ToString(), 2, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);       

                                                    prcHerramientas.EscribirLinea(dato);
                                                }
                                            }
                                        }
                                    cmd2.Dispose();
                                    }

                                    // Credit query on the same cnBD2 connection. The debit reader
                                    // has already been disposed, so the connection is free for a
                                    // new command.
                                    using (IDbCommand cmd2 = Motor.CrearCommand(cnBD2))
                                    {
                                        // Mirror of the debit query for CTACREDITO, with the sums
                                        // swapped: index 13 now sums negative VALOR and index 14
                                        // positive VALOR, and the CUENTACONCEPTO_TCL match uses
                                        // the credit account. The movement type is still PS, under
                                        // the alias LETRA, and the identifier is the third party's
                                        // NIT.
                                        cmd2.CommandText = "SELECT A.* FROM (SELECT '351' field2,\r\n" +
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                     "'PS' LETRA,\r\n" +
                                                                                      "'00000000' CAMPO8,\r\n" +
                                                                                     "L.CTACREDITO field9,\r\n" +
                                                                                     "T.NIT field10,\r\n" +
                                                                                     "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then '' else CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then '' else CC.CODALTERNO end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field20,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field25,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO\r\n" +
                                                                                     "FROM LIQUIDACION_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                                                     "INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO\r\n" +
                                                                                     "LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND C2.CODCUENTA = L.CTACREDITO\r\n" +
                                                                                   "WHERE\r\n" +
                                                                                     "L.CODNOMINA =" + Motor.CrearParam(cmd2, "Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" + 
													                                 "L.CODCONCEPTO NOT IN(SELECT CODCONCEPTO FROM DISTRIBUCIONCENTROCOSTO_TCL WHERE CODNOMINA = L.CODNOMINA AND CODEMPLEADO = L.CODEMPLEADO AND CODCONCEPTO = L.CODCONCEPTO AND FECHANOMINA = L.FECHANOMINA) AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd2, "Procedencia") + " AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd2, "Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,   \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "L.CODNOMINA,\r\n" +
                                                                                     "C2.CODCLASIFICACIONCUENTA,\r\n" +
                                                                                     "CC.CODALTERNO,\r\n" +
                                                                                     "PLD.NOMINA, T.NIT,\r\n" +
													                                 "    VD.CODESQUEMA \r\n" +
                                                                                     "UNION ALL \r\n" +
                                                                                     "SELECT '351' field2,\r\n" +
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                     "'PS' LETRA,\r\n" +
                                                                                      "'00000000' CAMPO8,\r\n" +
                                                                                     "L.CTACREDITO field9,\r\n" +
                                                                                     "T.NIT field10,\r\n" +
                                                                                     "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL then '' else CC.CODALTERNO end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field20,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field25,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO\r\n" +
                                                                                     "FROM DISTRIBUCIONCENTROCOSTO_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" + 
                                                                                     "INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO\r\n" +
                                                                                     "LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND C2.CODCUENTA = L.CTACREDITO\r\n" +
                                                                                     "WHERE\r\n" +
                                                                                     "L.CODNOMINA =" + Motor.NombreParam("Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencia") + " AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,   \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "L.CODNOMINA,\r\n" +
                                                                                     "C2.CODCLASIFICACIONCUENTA,\r\n" +
                                                                                     "CC.CODALTERNO,                                                                     \r\n" +
                                                                                     "PLD.NOMINA, T.NIT,\r\n" +
													                                 "VD.CODESQUEMA) AS A\r\n" +
                                                     "ORDER BY A.NUMDOCUMENTO";

                                        // Binds the three run values for this new command; they
                                        // again serve both halves of the union.
                                        Motor.ValorParam(cmd2, "Liquidacion", Liquidacion);
                                        Motor.ValorParam(cmd2, "Procedencia", Procedencia);
                                        Motor.ValorParam(cmd2, "Esquemas", Esquemas);

                                        // For each credit row, the positive sum at index 14 is
                                        // written first and the negated negative sum at index 13
                                        // second, the reverse of the debit order.
                                        using (IDataReader dr2 = cmd2.ExecuteReader())
                                        {
                                            dato = new StringBuilder();

                                            while (dr2.Read())
                                            {
                                                string CUENTA = dr2.GetValue(10).ToString();
                                                string alterno = string.Empty;
                                                // valor1 now holds the negative sum and valor2 the
                                                // positive sum, because the query swapped them.
                                                decimal valor1 = decimal.Parse(dr2.GetValue(13).ToString());
                                                decimal valor2 = decimal.Parse(dr2.GetValue(14).ToString());

                                                if (CUENTA.Length == 1)
                                                    alterno = alterno + "0" + CUENTA;
                                                // Positive credit line: zero in the first slot and
                                                // the sum in the second, so 750 gives
                                                // +000000000000750.0000 on the right.
                                                if (valor2 != 0)
                                                {
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;
                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                                    string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                                    string tipoActivo = dr2.GetValue(11).ToString();
                                                    string codesquemaH = dr2.GetValue(35).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    // The positive sum is already non-negative, so it is
                                                    // formatted without negation.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    // Indexes 19 and 24 hold the same positive sum, but
                                                    // index 14 is reused for the repeated slots.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    // Index 31 is empty, so right-padding here and
                                                    // left-padding in the debit section both give two
                                                    // spaces.
                                                    dato.Append(Funcion.RPad(dr2.GetValue(31).ToString(), 2, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);
                                                    prcHerramientas.EscribirLinea(dato);
                                                }

                                                // Negative credit line: the sum is negated into the
                                                // first slot, so -300 becomes +000000000000300.0000
                                                // there, and the second slot is zero.
                                                if (valor1 != 0)
                                                {
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;
                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                                    string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                                    string tipoActivo = dr2.GetValue(11).ToString();
                                                    string codesquemaH = dr2.GetValue(35).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                                    // The negation is applied to the formatted and
                                                    // parsed value, so the four decimals are kept: -300
                                                    // becomes 300.0000.
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    // Parsing the zero literal keeps four decimals, so
                                                    // ToString without a format gives 0.0000, and
                                                    // padding gives 000000000000000.0000, the same text
                                                    // as the formatted zeros elsewhere.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(31).ToString(), 2, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);
                                                    prcHerramientas.EscribirLinea(dato);
                                                }
                                            }
                                        }
                                        cmd2.Dispose();
                                    }
                                    // Closes cnBD2 after both A queries; its using block then
                                    // disposes it.
                                    cnBD2.Close();
                                }
                            }else
                            {
                                // Remaining case: the list contains P but not A. It follows the
                                // same two-query pattern as the A branch, with movement type PC,
                                // the employee's document in place of a third-party NIT, and no
                                // third-party join.
                                using (cnBD2 = Motor.CrearConnection())
                                {
                                    cnBD2.Open();
                                    using (IDbCommand cmd2 = Motor.CrearCommand(cnBD2))
                                    {
                                        // Debit query for P concepts: CTADEBITO as account and
                                        // EM.NUMDOCUMENTO as identifier, the positive VALOR sum at
                                        // index 13 and the negative at 14, repeated at 18-19 and
                                        // 23-24, plus the distributed amounts in the union.
                                        // Cost-center type and alternate code depend on
                                        // classification 1 of the debit account, as in the A
                                        // branch.
                                        cmd2.CommandText = "SELECT A.* FROM (SELECT '351' field2,\r\n" +
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                     "'PC'  FIELD7,\r\n" +
                                                                                      "'00000000' CAMPO8,\r\n" +
                                                                                     "L.CTADEBITO field9,\r\n" +
                                                                                     "EM.NUMDOCUMENTO field10,\r\n" +
                                                                                     "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CC.CODALTERNO end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field20,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field25,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO\r\n" +
                                                                                     "FROM LIQUIDACION_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                                                     "LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND C2.CODCUENTA = L.CTADEBITO\r\n" +
                                                                                     "WHERE\r\n" +
                                                                                     "L.CODNOMINA =" + Motor.CrearParam(cmd2, "Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
													                                 "L.CODCONCEPTO NOT IN(SELECT CODCONCEPTO FROM DISTRIBUCIONCENTROCOSTO_TCL WHERE CODNOMINA = L.CODNOMINA AND CODEMPLEADO = L.CODEMPLEADO AND CODCONCEPTO = L.CODCONCEPTO AND FECHANOMINA = L.FECHANOMINA) AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA =" + Motor.CrearParam(cmd2, "Procedencia") + " AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd2, "Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,\r\n" +
                                                                                     "CC.CODALTERNO,     \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "L.CODNOMINA,\r\n" +
                                                                                     "C2.CODCLASIFICACIONCUENTA,\r\n" +
                                                                                     "PLD.NOMINA,\r\n" +
													                                 "VD.CODESQUEMA\r\n" +
                                                                                     "UNION ALL\r\n" +
                                                                                     "SELECT '351' field2,\r\n" +
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                     "'PC'  FIELD7,\r\n" +
                                                                                      "'00000000' CAMPO8,\r\n" +
                                                                                     "L.CTADEBITO field9,\r\n" +
                                                                                     "EM.NUMDOCUMENTO field10,\r\n" +
                                                                                     "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CC.CODALTERNO end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN  L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN  L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN  L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field20,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN  L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO > 0 THEN  L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field25,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALORDISTRIBUIDO < 0 THEN  L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO\r\n" +
                                                                                     "FROM DISTRIBUCIONCENTROCOSTO_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" + 
                                                                                     "LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND C2.CODCUENTA = L.CTADEBITO\r\n" +
                                                                                     "WHERE\r\n" +
                                                                                     "L.CODNOMINA =" + Motor.NombreParam("Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencia") + " AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,\r\n" +
                                                                                     "CC.CODALTERNO,     \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "L.CODNOMINA,\r\n" +
                                                                                     "C2.CODCLASIFICACIONCUENTA,\r\n" +
                                                                                     "PLD.NOMINA,\r\n" +
													                                 " VD.CODESQUEMA) AS A\r\n" +
                                                                                     "ORDER BY A.NUMDOCUMENTO";

                                        // Binds the run values once for both halves of the P debit
                                        // query.
                                        Motor.ValorParam(cmd2, "Liquidacion", Liquidacion);
                                        Motor.ValorParam(cmd2, "Procedencia", Procedencia);
                                        Motor.ValorParam(cmd2, "Esquemas", Esquemas);

                                        // Rows arrive ordered by employee document, and each row
                                        // can yield a positive line and a negative line.
                                        using (IDataReader dr2 = cmd2.ExecuteReader())
                                        {
                                            dato = new StringBuilder();
                                            while (dr2.Read())
                                            {
                                                string CUENTA = dr2.GetValue(10).ToString();
                                                string alterno = string.Empty;
                                                // As in the A debit section, index 13 is the
                                                // positive sum and index 14 the negative sum.
                                                decimal valor1 = decimal.Parse(dr2.GetValue(13).ToString());
                                                decimal valor2 = decimal.Parse(dr2.GetValue(14).ToString());

                                                if (CUENTA.Length == 1)
                                                    alterno = alterno + "0" + CUENTA;

                                                // Positive debit line, skipped when the sum is zero.
                                                if (valor1 != 0)
                                                {
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;
                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                                    string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                                    string tipoActivo = dr2.GetValue(11).ToString();
                                                    string codesquemaH = dr2.GetValue(35).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                                    // The positive sum fills the first slot of all three
                                                    // pairs and is taken from index 13 each time; the
                                                    // second slot of each pair is zero.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(31).ToString(), 2, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);
                                                    prcHerramientas.EscribirLinea(dato);
                                                }

                                                // Negative debit line, which follows the positive
                                                // line of the same row.
                                                if (valor2 != 0)
                                                {
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;

                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                                    string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                                    string tipoActivo = dr2.GetValue(11).ToString();
                                                    string codesquemaH = dr2.GetValue(35).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    // The negated negative sum goes into the second
                                                    // slot, so -45 gives +000000000000045.0000. The zero
                                                    // slots use the unformatted parse, which prints
                                                    // 0.0000 before padding.
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(31).ToString(), 2, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);
                                                    prcHerramientas.EscribirLinea(dato);
                                                }
                                            }
                                        }
                                        cmd2.Dispose();
                                    }

                                    // Credit query for P concepts on the same connection, started
                                    // after the debit reader and command were disposed.
                                    using (IDbCommand cmd2 = Motor.CrearCommand(cnBD2))
                                    {
                                        // Credit mirror: index 13 sums negative VALOR and index 14
                                        // positive VALOR. In the distribution half, indexes 18,
                                        // 19, 23 and 24 are constant zeros rather than sums, but
                                        // the code below writes every pair from indexes 13 and 14,
                                        // so those zeros are never printed.
                                        cmd2.CommandText = "SELECT A.* FROM (SELECT '351' field2,\r\n" +
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                     "'PC' FIELD7,\r\n" +
                                                                                      "'00000000' CAMPO8,\r\n" +
                                                                                     "L.CTACREDITO field9,\r\n" +
                                                                                     "EM.NUMDOCUMENTO field10,\r\n" +
                                                                                     "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CC.CODALTERNO end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field20,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR < 0 THEN L.VALOR ELSE 0 END)) AS INT) field25,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN L.VALOR > 0 THEN L.VALOR ELSE 0 END)) AS INT) field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO\r\n" +
                                                                                     "FROM LIQUIDACION_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                                                     "LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND C2.CODCUENTA = L.CTACREDITO         \r\n" +
                                                                                     "WHERE\r\n" +
                                                                                     "L.CODNOMINA =" + Motor.CrearParam(cmd2, "Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
                                                                                     "L.CODCONCEPTO NOT IN(SELECT CODCONCEPTO FROM DISTRIBUCIONCENTROCOSTO_TCL WHERE CODNOMINA = L.CODNOMINA AND CODEMPLEADO = L.CODEMPLEADO AND CODCONCEPTO = L.CODCONCEPTO AND FECHANOMINA = L.FECHANOMINA) AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd2, "Procedencia") + " AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd2, "Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,   \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "L.CODNOMINA,\r\n" +
                                                                                     "PLD.NOMINA,\r\n" +
                                                                                     "C2.CODCLASIFICACIONCUENTA,\r\n" +
                                                                                     "CC.CODALTERNO,\r\n" +
                                                                                     "VD.CODESQUEMA\r\n" +
                                                                                     "UNION ALL\r\n" +
                                                                                     "SELECT \r\n" +
                                                                                     "'351' field2,\r\n" +
                                                                                     "'00' field3,\r\n" +
                                                                                     "'04' field4,\r\n" +
                                                                                     "'001' field5,\r\n" +
                                                                                     "'01' field6,\r\n" +
                                                                                     "'PC' FIELD7,\r\n" +
                                                                                      "'00000000' CAMPO8,\r\n" +
                                                                                     "L.CTACREDITO field9,\r\n" +
                                                                                     "EM.NUMDOCUMENTO field10,\r\n" +
                                                                                     "'01' field11,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CAST(CC.CODCENTROCOSTOTIPO AS VARCHAR) end) field12,\r\n" +
                                                                                     "(CASE WHEN C2.CODCLASIFICACIONCUENTA <> 1 OR C2.CODCLASIFICACIONCUENTA IS NULL  then '' else CC.CODALTERNO end) CODALTERNO,\r\n" +
                                                                                     "'' field14,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN  L.VALORDISTRIBUIDO < 0 THEN  L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field15,\r\n" +
                                                                                     "CAST ((SUM(CASE WHEN  L.VALORDISTRIBUIDO > 0 THEN  L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) field16,\r\n" +
                                                                                     "'0' field17,\r\n" +
                                                                                     "'0' field18,\r\n" +
                                                                                     "'0' field19,\r\n" +
                                                                                     "'0' field20,\r\n" +
                                                                                     "'0' field21,\r\n" +
                                                                                     "'0' field22,\r\n" +
                                                                                     "'0' field23,\r\n" +
                                                                                     "'0' field24,\r\n" +
                                                                                     "'0' field25,\r\n" +
                                                                                     "'0' field26,\r\n" +
                                                                                     "'0' field27,\r\n" +
                                                                                     "'0' field28,\r\n" +
                                                                                     "'0' field29,\r\n" +
                                                                                     "'0' field30,\r\n" +
                                                                                     "'0' field31,\r\n" +
                                                                                     "'0' field32,\r\n" +
                                                                                     "'' field33,\r\n" +
                                                                                     "'0' field34,\r\n" +
                                                                                     "'' field35,\r\n" +
                                                                                     "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) field37,\r\n" +
                                                                                     "VD.CODESQUEMA,\r\n" +
                                                                                     "EM.NUMDOCUMENTO\r\n" +
                                                                                     "FROM DISTRIBUCIONCENTROCOSTO_TCL L\r\n" +
                                                                                     "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                                     "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                                     "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                                     "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                                     "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                                     "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA\r\n" +
                                                                                     "LEFT JOIN CUENTACONCEPTO_TCL C2 ON C2.CODCONCEPTO = L.CODCONCEPTO AND C2.CODESQUEMA = VD.CODESQUEMA AND C2.TIPOCONCEPTO = L.TIPOCONCEPTO AND C2.CODAREA = VD.CODAREA AND C2.CODCUENTA = L.CTACREDITO\r\n" +
                                                                                     "WHERE\r\n" +
                                                                                     "L.CODNOMINA =" + Motor.NombreParam("Liquidacion") + " AND\r\n" +
                                                                                     "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
                                                                                     "GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencia") + " AND\r\n" +
                                                                                     "EGD.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + "\r\n" +
                                                                                     "GROUP BY\r\n" +
                                                                                     "L.CTACREDITO, \r\n" +
                                                                                     "EM.NUMDOCUMENTO,\r\n" +
                                                                                     "L.CTADEBITO, \r\n" +
                                                                                     "CC.CODCENTROCOSTOTIPO,   \r\n" +
                                                                                     "L.TIPOCONCEPTO,\r\n" +
                                                                                     "L.CODNOMINA,\r\n" +
                                                                                     "PLD.NOMINA,\r\n" +
                                                                                     "C2.CODCLASIFICACIONCUENTA,\r\n" +
                                                                                     "CC.CODALTERNO,\r\n" +
                                                                                     "VD.CODESQUEMA) AS A\r\n" +
                                                                                     "ORDER BY A.NUMDOCUMENTO";

                                        // Binds the run values for the P credit query.
                                        Motor.ValorParam(cmd2, "Liquidacion", Liquidacion);
                                        Motor.ValorParam(cmd2, "Procedencia", Procedencia);
                                        Motor.ValorParam(cmd2, "Esquemas", Esquemas);

                                        // Each credit row writes its positive-sum line before its
                                        // negative-sum line.
                                        using (IDataReader dr2 = cmd2.ExecuteReader())
                                        {
                                            dato = new StringBuilder();
                                            while (dr2.Read())
                                            {
                                                string CUENTA = dr2.GetValue(10).ToString();
                                                string alterno = string.Empty;
                                                decimal valor1 = decimal.Parse(dr2.GetValue(13).ToString());
                                                decimal valor2 = decimal.Parse(dr2.GetValue(14).ToString());

                                                if (CUENTA.Length == 1)
                                                    alterno = alterno + "0" + CUENTA;

                                                // Positive credit line, written when the positive
                                                // sum at index 14 is not zero.
                                                if (valor2 != 0)
                                                {
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;
                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                                    string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                                    string tipoActivo = dr2.GetValue(11).ToString();
                                                    string codesquemaH = dr2.GetValue(35).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    // The positive credit sum goes into the second slot
                                                    // of each pair, so 960 gives +000000000000960.0000,
                                                    // with zero in the first slot.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad("00000000000000.0000", 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(31).ToString(), 2, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);
                                                    prcHerramientas.EscribirLinea(dato);
                                                }

                                                // Negative credit line; the negative sum is at index
                                                // 13.
                                                if (valor1 != 0)
                                                {
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;
                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                                    string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                                    string tipoActivo = dr2.GetValue(11).ToString();
                                                    string codesquemaH = dr2.GetValue(35).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(alterno != string.Empty ? alterno : CUENTA, 20, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                                    // The negative credit sum is negated into the first
                                                    // slot of each pair.
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad((decimal.Parse(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse("00000000000000.0000").ToString(), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(31).ToString(), 2, ' '));
                                                    dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                                    dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);
                                                    prcHerramientas.EscribirLinea(dato);
                                                }
                                            }
                                        }
                                    }
                                    // Closes cnBD2 after both P queries.
                                    cnBD2.Close();
                                }
                            }

                            // The block for collection ICESICONCXC applies only to lists without A
                            // or P. Those concepts were excluded from the I/D detail query, so
                            // this is the only section that lists them per account.
                            if (!ConceptosPCD.Contains("A") && !ConceptosPCD.Contains("P"))
                            {
                                // Also requires configuration 6511 to be S; otherwise these
                                // concepts do not appear per account in the file.
                                if (bHistorico == true)
                                {
                                    // A third connection, kept in the member cnBD3, is opened
                                    // because the summary reader on cnBD is still open.
                                    using (cnBD3 = Motor.CrearConnection())
                                    {
                                        cnBD3.Open();
                                        using (IDbCommand cmd3 = Motor.CrearCommand(cnBD3))
                                        {
                                            cmd3.CommandText = " SELECT A.* FROM(\r\n" +
                                                                          "SELECT \r\n" +
                                                                          "'351' CAMPO1,\r\n" +
                                                                          "'01' CAMPO2,\r\n" +
                                                                          "'02' CAMPO3,\r\n" +
                                                                          "'001' CAMPO4,\r\n" +
                                                                          "'01'CAMPO5,\r\n" +
                                                                          "(CASE WHEN " + Motor.Sql.ConvChar(Proceso) + " = " + Motor.Sql.ConvChar("1") + " THEN 'LC' ELSE (CASE WHEN VD.CODESQUEMA IN (1) THEN 'PL' ELSE case when VD.CODESQUEMA IN (" + Codesquemas + ") THEN  'NP' ELSE 'PL' END END) END)  FIELD7,\r\n" +
                                                                          "'00000000' CAMPO7,\r\n" +
                                                                           "(CASE WHEN L.CTADEBITO IS NULL THEN l.ctacredito ELSE L.CTADEBITO END) field8,\r\n" +
                                                                          "(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONTEREM') THEN " + Motor.Sql.ConvChar("L.CODTERCERO") + " ELSE EM.NUMDOCUMENTO END)  FIELD93,\r\n" +
                                                                          "'01' FIELD9,\r\n" +
                                                                          "'00' FIELD10,\r\n" +
                                                                          "'' FIELD11,\r\n" +
                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN L.VALOR ELSE 0 END)) AS INT) FIELD12,\r\n" +
                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('D') THEN L.VALOR ELSE 0 END)) AS INT) FIELD13,\r\n" +
                                                                          "'0' FIELD14,\r\n" +
                                                                          "'0' FIELD15,\r\n" +
                                                                          "'0' FIELD16,\r\n" +
                                                                          "'0' FIELD17,\r\n" +
                                                                          "'0' FIELD18,\r\n" +
                                                                          "'0' FIELD19,\r\n" +
                                                                          "'0' FIELD20,\r\n" +
                                                                          "'0' FIELD90,\r\n" +
                                                                          "PLD.NOMINA FIELD21,\r\n" +
                                                                          "'001' FIELD22,\r\n" +
                                                                          "'FEV' FIELD92,\r\n" +
                                                                          "(CASE WHEN NP.ACTOADMINISTRATIVONUMERO IS NULL THEN NOC.ACTOADMINISTRATIVONUMERO ELSE NP.ACTOADMINISTRATIVONUMERO END) FIELD91,\r\n" +
                                                                          "'0' FIELD23,\r\n" +
                                                                          " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") + " FIELD24,\r\n" +
                                                                          " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") + " FIELD25,\r\n" +
                                                                          "'0' FIELD26,\r\n" +
                                                                          "'0' FIELD27,\r\n" +
                                                                          "'0' FIELD28,\r\n" +
                                                                          "'0' FIELD29,\r\n" +
                                                                          "'0' FIELD30,\r\n" +
                                                                          "'0' FIELD31,\r\n" +
                                                                          "'0' FIELD32,\r\n" +
                                                                          "'900000000' FILED33,\r\n" +
                                                                           " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") + " FIELD34,\r\n" +
                                                                           " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") + " FIELD35,\r\n" +
                                                                          "PLD.NOMINA,\r\n" +
													                                "      VD.CODESQUEMA,\r\n" +
													                                "        EM.NUMDOCUMENTO                                  \r\n" +
                                                                          "FROM LIQUIDACION_TCL L\r\n" +
                                                                          "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                          "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                          "LEFT JOIN NOVPERIODICA_TCL NP ON NP.NUMVINCULACION = L.NUMVINCULACION AND NP.CODCONCEPTO = L.CODCONCEPTO AND (L.FECHA BETWEEN NP.FECHAINI AND NP.FECHAFIN OR L.FECHA BETWEEN NP.FECHAINI AND NP.FECHAFIN or np.FECHAFIN IS null)\r\n" +
                                                                          "LEFT JOIN NOVOCASIONAL_TCL NOC ON NOC.NUMVINCULACION = L.NUMVINCULACION  AND NOC.CODCONCEPTO = L.CODCONCEPTO AND L.FECHALIQUIDACION = L.FECHA\r\n" +
                                                                          "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                          "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                          "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                          "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                                          "WHERE\r\n" +
                                                                          "L.CODNOMINA = " + Motor.CrearParam(cmd3, "Liquidacion") + "\r\n" +
                                                                          "AND L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONCXC')\r\n" +
													                                "AND  L.CODCONCEPTO NOT IN(SELECT CODCONCEPTO FROM DISTRIBUCIONCENTROCOSTO_TCL WHERE CODNOMINA = L.CODNOMINA AND CODEMPLEADO = L.CODEMPLEADO AND CODCONCEPTO = L.CODCONCEPTO AND FECHANOMINA = L.FECHANOMINA) \r\n" +
                                                                          "AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd3, "Procedencia") + "\r\n" +
                                                                          "AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd3, "Esquemas") + "\r\n" +
                                                                          "GROUP BY\r\n" +
                                                                          "L.CODPROCEDENCIA,\r\n" +
                                                                          "VD.CODESQUEMA,\r\n" +
                                                                          "L.TIPOCONCEPTO,\r\n" +
                                                                          "EM.NUMDOCUMENTO, \r\n" +
                                                                          "PLD.NOMINA,  \r\n" +
                                                                          "L.CTADEBITO,\r\n" +
                                                                          "L.CTACREDITO,\r\n" +
                                                                          "(CASE WHEN NP.ACTOADMINISTRATIVONUMERO IS NULL THEN NOC.ACTOADMINISTRATIVONUMERO ELSE NP.ACTOADMINISTRATIVONUMERO END), \r\n" +
                                                                         " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") +
                                                                         ",\r\n" +
                                                                          "L.CODCENTROCOSTO,\r\n" +
                                                                          "L.CODCONCEPTO,\r\n" +
													                                 "      VD.CODESQUEMA,\r\n" +
                                                                          "" + Motor.Sql.ConvChar("L.CODTERCERO") + "\r\n" +
                                                                          "UNION ALL\r\n" +
                                                                          "SELECT \r\n" +
                                                                          "'351' CAMPO1,\r\n" +
                                                                          "'00' CAMPO2,\r\n" +
                                                                          "'05' CAMPO3,\r\n" +
                                                                          "'001' CAMPO4,\r\n" +
                                                                          "'01'CAMPO5,\r\n" +
                                                                          "(CASE WHEN " + Motor.Sql.ConvChar(Proceso) + " = " + Motor.Sql.ConvChar("1") + " THEN 'LC' ELSE (CASE WHEN VD.CODESQUEMA IN (1) THEN 'PL' ELSE case when VD.CODESQUEMA IN (" + Codesquemas + ") THEN  'NP' ELSE 'PL' END END) END)  FIELD7,\r\n" +
                                                                          "'00000000' CAMPO7,\r\n" +
                                                                          "(CASE WHEN L.CTADEBITO IS NULL THEN l.ctacredito ELSE L.CTADEBITO END) field8,\r\n" +
                                                                          "(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONTEREM') THEN " + Motor.Sql.ConvChar("L.CODTERCERO") + " ELSE EM.NUMDOCUMENTO END)  FIELD93,\r\n" +
                                                                          "'01' FIELD9,\r\n" +
                                                                          "'00' FIELD10,\r\n" +
                                                                          "'' FIELD11,\r\n" +
                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('I') THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) FIELD12,\r\n" +
                                                                     "CAST ((SUM(CASE WHEN L.TIPOCONCEPTO IN ('D') THEN L.VALORDISTRIBUIDO ELSE 0 END)) AS INT) FIELD13,\r\n" +
                                                                          "'0' FIELD14,\r\n" +
                                                                          "'0' FIELD15,\r\n" +
                                                                          "'0' FIELD16,\r\n" +
                                                                          "'0' FIELD17,\r\n" +
                                                                          "'0' FIELD18,\r\n" +
                                                                          "'0' FIELD19,\r\n" +
                                                                          "'0' FIELD20,\r\n" +
                                                                          "'0' FIELD90,\r\n" +
                                                                          "PLD.NOMINA FIELD21,\r\n" +
                                                                          "'001' FIELD22,\r\n" +
                                                                          "'FEV' FIELD92,\r\n" +
                                                                          "(CASE WHEN NP.ACTOADMINISTRATIVONUMERO IS NULL THEN NOC.ACTOADMINISTRATIVONUMERO ELSE NP.ACTOADMINISTRATIVONUMERO END) FIELD91,\r\n" +
                                                                          "'0' FIELD23,\r\n" +
                                                                          " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") + " FIELD24,\r\n" +
                                                                          " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") + " FIELD25,\r\n" +
                                                                          "'0' FIELD26,\r\n" +
                                                                          "'0' FIELD27,\r\n" +
                                                                          "'0' FIELD28,\r\n" +
                                                                          "'0' FIELD29,\r\n" +
                                                                          "'0' FIELD30,\r\n" +
                                                                          "'0' FIELD31,\r\n" +
                                                                          "'0' FIELD32,\r\n" +
                                                                          "'900000000' FILED33,\r\n" +
                                                                           " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") + " FIELD34,\r\n" +
                                                                           " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") + " FIELD35,\r\n" +
                                                                          "PLD.NOMINA,\r\n" +
													                                "      VD.CODESQUEMA,\r\n" +
													                                "        EM.NUMDOCUMENTO                                  \r\n" +
                                                                          "FROM DISTRIBUCIONCENTROCOSTO_TCL L\r\n" +
                                                                          "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                          "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                          "LEFT JOIN NOVPERIODICA_TCL NP ON NP.NUMVINCULACION = L.NUMVINCULACION AND NP.CODCONCEPTO = L.CODCONCEPTO AND (L.FECHA BETWEEN NP.FECHAINI AND NP.FECHAFIN OR L.FECHA BETWEEN NP.FECHAINI AND NP.FECHAFIN or np.FECHAFIN IS null)\r\n" +
                                                                          "LEFT JOIN NOVOCASIONAL_TCL NOC ON NOC.NUMVINCULACION = L.NUMVINCULACION  AND NOC.CODCONCEPTO = L.CODCONCEPTO AND L.FECHALIQUIDACION = L.FECHA\r\n" +
                                                                          "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                          "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                          "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                          "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                                          "WHERE\r\n" +
                                                                          "L.CODNOMINA = " + Motor.NombreParam("Liquidacion") + "\r\n" +
                                                                          "AND L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'ICESICONCXC')\r\n" +
                                                                          "AND GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencia") + "\r\n" +
                                                                          "AND EGD.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + "\r\n" +
                                                                          "GROUP BY\r\n" +
                                                                          "L.CODPROCEDENCIA,\r\n" +
                                                                          "VD.CODESQUEMA,\r\n" +
                                                                          "L.TIPOCONCEPTO,\r\n" +
                                                                          "EM.NUMDOCUMENTO, \r\n" +
                                                                          "PLD.NOMINA,  \r\n" +
                                                                          "L.CTADEBITO,\r\n" +
                                                                          "L.CTACREDITO,\r\n" +
                                                                          "(CASE WHEN NP.ACTOADMINISTRATIVONUMERO IS NULL THEN NOC.ACTOADMINISTRATIVONUMERO ELSE NP.ACTOADMINISTRATIVONUMERO END), \r\n" +
                                                                         " " + Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "yyyymmdd") +
                                                                         ",\r\n" +
                                                                          "L.CODCENTROCOSTO,\r\n" +
                                                                          "L.CODCONCEPTO,\r\n" +
													                                 "      VD.CODESQUEMA,\r\n" +
                                                                          "" + Motor.Sql.ConvChar("L.CODTERCERO") + "\r\n" +
                                                                          ") AS A\r\n" +
                                                                          "ORDER BY A.NUMDOCUMENTO ";
                                            // Binds the three run values, again shared by both
                                            // halves through NombreParam.
                                            Motor.ValorParam(cmd3, "Liquidacion", Liquidacion);
                                            Motor.ValorParam(cmd3, "Procedencia", Procedencia);
                                            Motor.ValorParam(cmd3, "Esquemas", Esquemas);

                                            // Column map: 0-6 codes and movement type, 7 account,
                                            // 8 CODTERCERO text for ICESICONTEREM concepts or the
                                            // employee document, 9 the literal 01, 10 the literal
                                            // 00, 11 empty, 12-13 sums, 14-21 zeros, 22 payroll
                                            // name, 23 001, 24 FEV, 25 act number, 26 the literal
                                            // 0, 27-28 dates, 29-35 zeros, 36 900000000, 37-38
                                            // dates, 39 payroll name, 40 scheme, 41 document.
                                            using (IDataReader dr3 = cmd3.ExecuteReader())
                                            {
                                                dato = new StringBuilder();
                                                while (dr3.Read())
                                                {
                                                    // valor1 is the income sum and valor2 the deduction
                                                    // sum. Concept type is grouped, so one of them is
                                                    // zero on each row.
                                                    decimal valor1 = decimal.Parse(dr3.GetValue(12).ToString());
                                                    decimal valor2 = decimal.Parse(dr3.GetValue(13).ToString());

                                                    // Every row is written; this block has no zero-sum
                                                    // check.
                                                    cuentaLinea = cuentaLinea + 1;
                                                    Consecutivo = Consecutivo + 1;

                                                    // Progress for this block is labelled Proveedores.
                                                    if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Proveedores - Fila: " + cuentaLinea);

                                                    dato.Clear();
                                                    dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                                    dato.Append(Funcion.LPad(dr3.GetValue(0).ToString(), 4, '0'));
                                                    dato.Append(Funcion.LPad(dr3.GetValue(1).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr3.GetValue(2).ToString(), 2, '0'));
                                                    dato.Append(Funcion.LPad(dr3.GetValue(3).ToString(), 3, '0'));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(4).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(5).ToString(), 3, ' '));
                                                    dato.Append(Funcion.LPad(dr3.GetValue(6).ToString(), 8, '0'));
                                                    // The account is padded to 20 as in the other detail
                                                    // sections.
                                                    string cuenta = dr3.GetValue(7).ToString().PadRight(20, ' ');
                                                    // Index 11 is the empty literal FIELD11 in this
                                                    // query, so tipoActivo has length 0 and the CD/CA
                                                    // rewrite below leaves the account unchanged.
                                                    string tipoActivo = dr3.GetValue(11).ToString();
                                                    // The scheme is read from index 40 because this
                                                    // query has more columns in front of it.
                                                    string codesquemaH = dr3.GetValue(40).ToString();
                                                    if (!Codesquemas.Contains(codesquemaH))
                                                    {
                                                        if (tipoActivo.Length >= 2)
                                                        {
                                                            string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                            if (tipoActivo2 == "CD" && cuenta[1] != '1' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                            }
                                                            else if (tipoActivo2 == "CA" && cuenta[1] != '2' && cuenta[0].ToString().Equals("5"))
                                                            {
                                                                cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                            }
                                                        }
                                                    }
                                                    dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                                    // Index 8 is the CODTERCERO text for ICESICONTEREM
                                                    // concepts and the employee document otherwise,
                                                    // written in 15 characters.
                                                    dato.Append(Funcion.RPad(dr3.GetValue(8).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(9).ToString(), 3, ' '));
                                                    // Index 10 is the literal 00, written in a
                                                    // 20-character slot; this block has no two-digit
                                                    // cost-center handling.
                                                    dato.Append(Funcion.RPad(dr3.GetValue(10).ToString(), 20, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(11).ToString(), 15, ' '));
                                                    // Same sign swap as in the I/D detail, applied to
                                                    // indexes 12 and 13: an income row of 2000 gives
                                                    // +000000000002000.0000 here and zero in the next
                                                    // slot.
                                                    dato.Append("+" + Funcion.LPad(valor2 < 0 ? (decimal.Parse(decimal.Parse(dr3.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor1 < 0 ? "00000000000000.0000" : decimal.Parse(dr3.GetValue(12).ToString()).ToString("#.0000"), 20, '0'));
                                                    // A deduction row of 350 gives zero in the previous
                                                    // slot and +000000000000350.0000 here.
                                                    dato.Append("+" + Funcion.LPad(valor1 < 0 ? (decimal.Parse(decimal.Parse(dr3.GetValue(12).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor2 < 0 ? "00000000000000.0000" : decimal.Parse(dr3.GetValue(13).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(14).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                                    // Index 22, the payroll name, in 255 characters,
                                                    // followed by 001 and FEV, each right-padded to 3.
                                                    dato.Append(Funcion.RPad(dr3.GetValue(22).ToString(), 255, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(23).ToString(), 3, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(24).ToString(), 3, ' '));
                                                    // The act number comes from the periodic novelty
                                                    // whose date range covers L.FECHA or that has no end
                                                    // date, or else from the occasional novelty. When
                                                    // neither has one, it is null, becomes empty text
                                                    // and prints as 00000000.
                                                    dato.Append(Funcion.LPad(dr3.GetValue(25).ToString(), 8, '0'));
                                                    // Index 26 is 0, padded to 000.
                                                    dato.Append(Funcion.LPad(dr3.GetValue(26).ToString(), 3, '0'));
                                                    // Indexes 27 and 28 are the payroll date as yyyymmdd
                                                    // text, eight characters each.
                                                    dato.Append(Funcion.RPad(dr3.GetValue(27).ToString(), 8, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(28).ToString(), 8, ' '));
                                                    // Seven zero amounts, taken from indexes 29 to 35.
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(31).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(32).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(33).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(34).ToString()).ToString("#.0000"), 20, '0'));
                                                    dato.Append("+" + Funcion.LPad(decimal.Parse(dr3.GetValue(35).ToString()).ToString("#.0000"), 20, '0'));
                                                    // Index 36, 900000000, is right-padded to 15,
                                                    // followed by the date twice more and the payroll
                                                    // name in 255 characters. Indexes 40 and 41 are not
                                                    // written.
                                                    dato.Append(Funcion.RPad(dr3.GetValue(36).ToString(), 15, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(37).ToString(), 8, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(38).ToString(), 8, ' '));
                                                    dato.Append(Funcion.RPad(dr3.GetValue(39).ToString(), 255, ' '));

                                                    if (bCterEspeciales)
                                                        dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);
                                                    prcHerramientas.EscribirLinea(dato);
                                                }
                                            }
                                        }
                                        // Closes cnBD3; its using block then disposes it.
                                        cnBD3.Close();
                                    }
                                }
                            }                            
                        }
                    }

                        //Seccion en la que generamos lineas con los debitos y creditos juntos
                        if (!ConceptosPCD.Contains("A") && !ConceptosPCD.Contains("P")) 
                        {
                            using (cnBD2 = Motor.CrearConnection())
                            {
                                cnBD2.Open();
                                using (IDbCommand cmd2 = Motor.CrearCommand(cnBD2))
                                {
                                    cmd2.CommandText = "SELECT \r\n" +
                                                                       "'351' field2,\r\n" +
                                                                       "'00' field3,\r\n" +
                                                                       "'04' field4,\r\n" +
                                                                       "'001' field5,\r\n" +
                                                                       "'01' field6,\r\n" +
                                                                       "(CASE WHEN " + Motor.Sql.ConvChar(Proceso) + " = " + Motor.Sql.ConvChar("1") + " THEN 'LC' ELSE case when EGD.CODESQUEMAGRUPO IN (2) THEN  'NP' ELSE  'PL' END  END)   CAMPO7, \r\n" +
                                                                       "(CASE WHEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6510) = '1' THEN '00000000' ELSE '00000000' END) CAMPO8,\r\n" +
                                                                       "(SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6513) FIELD9,\r\n" +
                                                                       "'' FIELD10,\r\n" +
                                                                       "'01' FIELD11,\r\n" +
                                                                       "'' FIELD12,\r\n" +
                                                                       "'' ALTERNO,\r\n" +
                                                                       "'' FIELD14,\r\n" +
                                                                       "'0' FIELD15,\r\n" +
                                                                       "CAST(SUM(CASE \r\n" +
                                                                       "WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR \r\n" +
                                                       				   "WHEN L.TIPOCONCEPTO = 'D' THEN -L.VALOR \r\n" +
                                                                       "END) AS DECIMAL) FIELD16,\r\n" +
                                                                       "'0' FIELD17,\r\n" +
                                                                       "'0' FIELD18,\r\n" +
                                                                       "'0' FIELD19,\r\n" +
                                                                       "'0' FIELD20,\r\n" +
                                                                       "CAST(SUM(CASE \r\n" +
                                                                       "WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR \r\n" +
                                                       				   "WHEN L.TIPOCONCEPTO = 'D' THEN -L.VALOR \r\n" +
                                                                       "END) AS DECIMAL) FIELD21,\r\n" +
                                                                       "'0' FIELD22,\r\n" +
                                                                       "'0' FIELD23,\r\n" +
                                                                       "'0' FIELD24,\r\n" +
                                                                       "'0' FIELD25, \r\n" +
                                                                       "CAST(SUM(CASE \r\n" +
                                                                       "WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR \r\n" +
                                                       				   "WHEN L.TIPOCONCEPTO = 'D' THEN -L.VALOR \r\n" +
                                                                       "END) AS DECIMAL) FIELD26,\r\n" +
                                                                       "'0' FIELD27,\r\n" +
                                                                       "'0' FIELD28,\r\n" +
                                                                       "'0' FIELD29,\r\n" +
                                                                       "'0' FIELD30,\r\n" +
                                                                       "'0' FIELD31,\r\n" +
                                                                       "'0' FIELD32,\r\n" +
                                                                       "'' FIELD33,\r\n" +
                                                                       "'0' FIELD34,\r\n" +
                                                                       "'' FIELD35,\r\n" +
                                                                       "(PLD.NOMINA" + Motor.Sql.Concat() + "L.CODNOMINA) FIELD37\r\n" +
                                                                       "FROM LIQUIDACION_TCL L\r\n" +
                                                                       "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET\r\n" +
                                                                       "INNER JOIN EMPLEADO_TPP EM ON EM.CODEMPLEADO = VD.CODEMPLEADO\r\n" +
                                                                       "INNER JOIN PROCESOLIQUIDACION_TCL PLD ON PLD.CODNOMINA = L.CODNOMINA \r\n" +
                                                                       "INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = L.CODCENTROCOSTO\r\n" +
                                                                       "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA \r\n" +
                                                                       "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA \r\n" +
                                                                       "WHERE\r\n" +
                                                                       "L.CODNOMINA = " + Motor.CrearParam(cmd2, "Liquidacion") + " AND\r\n" +
                                                                       "L.TIPOCONCEPTO IN (" + ConceptosPCD + ") AND\r\n" +
                                                                       "GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd2, "Procedencia") + " AND\r\n" +
                                                                       "EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd2, "Esquemas") + "\r\n" +
                                                                       "GROUP BY                                                                                               \r\n" +
                                                                       "PLD.NOMINA,\r\n" +
                                                         			   "L.CODNOMINA,\r\n" +
                                                         			   "EGD.CODESQUEMAGRUPO";


                                          // Binds the run values for the balance query.
                                          Motor.ValorParam(cmd2, "Liquidacion", Liquidacion);
                                    Motor.ValorParam(cmd2, "Procedencia", Procedencia);
                                    Motor.ValorParam(cmd2, "Esquemas", Esquemas);
                                    // Usually one row, since the filter fixes both the liquidation
                                    // and the scheme group.
                                    using (IDataReader dr2 = cmd2.ExecuteReader())
                                    {
                                        dato = new StringBuilder();
                                        while (dr2.Read())
                                        {
                                            // valor1 is always 0 here, so only the sign of the net
                                            // amount in valor2 decides which slot it goes into.
                                            decimal valor1 = decimal.Parse(dr2.GetValue(13).ToString());
                                            decimal valor2 = decimal.Parse(dr2.GetValue(14).ToString());
                                            string CUENTA = dr2.GetValue(10).ToString();
                                            string alterno = string.Empty;
                                            // Every balance row is written, including one whose
                                            // net is zero.
                                            cuentaLinea = cuentaLinea + 1;
                                            Consecutivo = Consecutivo + 1;

                                            if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Cliente - Fila: " + cuentaLinea);

                                            dato.Clear();
                                            dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                            dato.Append(Funcion.LPad(dr2.GetValue(0).ToString(), 4, '0'));
                                            dato.Append(Funcion.LPad(dr2.GetValue(1).ToString(), 2, '0'));
                                            dato.Append(Funcion.LPad(dr2.GetValue(2).ToString(), 2, '0'));
                                            dato.Append(Funcion.LPad(dr2.GetValue(3).ToString(), 3, '0'));
                                            dato.Append(Funcion.RPad(dr2.GetValue(4).ToString(), 3, ' '));
                                            dato.Append(Funcion.RPad(dr2.GetValue(5).ToString(), 3, ' '));
                                            dato.Append(Funcion.LPad(dr2.GetValue(6).ToString(), 8, '0'));
                                            // Index 7 is the configured account, padded to 20.
                                            string cuenta = dr2.GetValue(7).ToString().PadRight(20, ' ');
                                            // Index 11 is the empty literal ALTERNO, so the
                                            // rewrite below, which unlike the detail sections
                                            // checks neither the scheme list nor a leading 5,
                                            // leaves the configured account unchanged.
                                            string tipoActivo = dr2.GetValue(11).ToString();
                                            if (tipoActivo.Length >= 2)
                                            {
                                                string tipoActivo2 = tipoActivo.Substring(0, 2);
                                                if (tipoActivo2 == "CD" && cuenta[1] != '1')
                                                {
                                                    cuenta = cuenta.Substring(0, 1) + "1" + cuenta.Substring(2);
                                                }
                                                else if (tipoActivo2 == "CA" && cuenta[1] != '2')
                                                {
                                                    cuenta = cuenta.Substring(0, 1) + "2" + cuenta.Substring(2);
                                                }
                                            }
                                            dato.Append(Funcion.RPad(cuenta, 20, ' '));
                                            dato.Append(Funcion.RPad(dr2.GetValue(8).ToString(), 15, ' '));
                                            dato.Append(Funcion.RPad(dr2.GetValue(9).ToString(), 3, ' '));
                                            // Index 10 is empty and gives 20 spaces for the
                                            // cost-center type.
                                            dato.Append(Funcion.RPad(dr2.GetValue(10).ToString(), 20, ' '));
                                            dato.Append(Funcion.RPad(dr2.GetValue(11).ToString(), 15, ' '));
                                            dato.Append(Funcion.RPad(dr2.GetValue(12).ToString(), 10, ' '));
                                            // With valor1 at zero, a negative net is negated into
                                            // the first slot and a positive net goes into the
                                            // second. Income 10000 and deductions 3000 give a net
                                            // of 7000, so the second slot reads
                                            // +000000000007000.0000 and the first is zero. Income
                                            // 3000 and deductions 10000 put 7000 in the first slot
                                            // instead.
                                            dato.Append("+" + Funcion.LPad(valor2 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor1 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(valor1 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(13).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor2 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(14).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(15).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(16).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(17).ToString()).ToString("#.0000"), 20, '0'));
                                            // The second and third pairs use indexes 18-19 and
                                            // 23-24. Indexes 18 and 23 are zero and 19 and 24
                                            // repeat the net, so all three pairs show the same
                                            // amount.
                                            dato.Append("+" + Funcion.LPad(valor2 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(19).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor1 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(18).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(valor1 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(18).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor2 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(19).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(20).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(21).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(22).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(valor2 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(24).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor1 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(23).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(valor1 < 0 ? (decimal.Parse(decimal.Parse(dr2.GetValue(23).ToString()).ToString("#.0000")) * decimal.MinusOne).ToString() : valor2 < 0 ? "00000000000000.0000" : decimal.Parse(dr2.GetValue(24).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(25).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(26).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(27).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(28).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(29).ToString()).ToString("#.0000"), 20, '0'));
                                            dato.Append("+" + Funcion.LPad(decimal.Parse(dr2.GetValue(30).ToString()).ToString("#.0000"), 20, '0'));
                                            // Trailing fields as in the I/D detail: two spaces,
                                            // 00000000, 30 spaces, then the payroll name with its
                                            // code in 255 characters.
                                            dato.Append(Funcion.RPad(dr2.GetValue(31).ToString(), 2, ' '));
                                            dato.Append(Funcion.LPad(dr2.GetValue(32).ToString(), 8, '0'));
                                            dato.Append(Funcion.RPad(dr2.GetValue(33).ToString(), 30, ' '));
                                            dato.Append(Funcion.RPad(dr2.GetValue(34).ToString(), 255, ' '));

                                            if (bCterEspeciales)
                                                dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);
                                            prcHerramientas.EscribirLinea(dato);
                                        }
                                    }
                                }
                                cnBD2.Close();
                            }
                        }

                    cmdInicio.Dispose();
                    drInicio.Close();
                    cmd.Dispose();
                    dr.Close();

                    //Ultimo Registro
                    using (IDbCommand cmd1 = Motor.CrearCommand(cnBD))
                    {
                        // Trailer query: the same joins and filters as the header, with 9999 in
                        // place of 0000, so a trailer is written under the same conditions as the
                        // header.
                        cmd1.CommandText = "SELECT \r\n" +
                                                  "'9999' CAMPO2INICIAL,\r\n" +
                                                  "'00' CAMPO3INICIAL,\r\n" +
                                                  "'01' CAMPO4INICIAL,\r\n" +
                                                  "'001' CAMPO5INICIAL                                             \r\n" +
                                                  "FROM LIQUIDACION_TCL L\r\n" +
                                                  "INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = L.CODEMPLEADO\r\n" +
                                                  "INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET AND VD.CODESQUEMA = L.CODESQUEMA\r\n" +
                                                  "INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = VD.CODESQUEMA \r\n" +
                                                  "INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON gpd.codprocedencia = L.CODPROCEDENCIA \r\n" +
                                                  "WHERE\r\n" +
                                                  "L.CODNOMINA =" + Motor.CrearParam(cmd1, "Liquidacion") + "\r\n" +
                                                  "AND L.TIPOCONCEPTO IN (" + ConceptosPCD + ")\r\n" +
                                                  "AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmd1, "Procedencia") + "\r\n" +
                                                  "AND EGD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd1, "Esquemas") + "";
           

                        // Binds the run values for the trailer command on the main connection.
                        Motor.ValorParam(cmd1, "Liquidacion", Liquidacion);
                        Motor.ValorParam(cmd1, "Procedencia", Procedencia);
                        Motor.ValorParam(cmd1, "Esquemas", Esquemas);

                        // Runs on cnBD, whose summary reader has closed by this point.
                        using (IDataReader dr1 = cmd1.ExecuteReader())
                        {
                            dato = new StringBuilder();

                            dato = new StringBuilder();
                            DataTable table = new DataTable();
                            table.Load(dr1);
                            var ListOne = table.Select();

                            // The same one-group collapse as for the header: any number of
                            // matching rows yields a single trailer line.
                            var query2 =
                            (from x in ListOne
                             group x by new { } into group_by
                             select new
                             {
                                 ValuOne = ListOne.First().Field<string>("CAMPO2INICIAL"),
                                 ValueTwo = ListOne.First().Field<string>("CAMPO3INICIAL"),
                                 ValueThree = ListOne.First().Field<string>("CAMPO4INICIAL"),
                                 ValueFour = ListOne.First().Field<string>("CAMPO5INICIAL"),
                                 Grupo = group_by.Key,
                                 Filas = group_by.ToList()
                             }).ToList();

                            // With no matching rows, no trailer is written and the file ends after
                            // the last section that wrote a line.
                            if (query2.Count > 0)
                            {
                                // The trailer takes the next counter value, so its prefix is the
                                // total number of lines including itself. After a header, one
                                // summary line, 40 detail lines and one balance line, the trailer
                                // starts with 0000044.
                                cuentaLinea = cuentaLinea + 1;
                                Consecutivo = Consecutivo + 1;
                                if (cuentaLinea == 1 || cuentaLinea % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Archivo Inicio - Fila: " + cuentaLinea);

                                dato.Clear();
                                // The trailer layout mirrors the header: counter, 9999, 00, 01,
                                // 001. With the counter at 44 the line is 000004499990001001.
                                dato.Append(Funcion.LPad(Consecutivo.ToString(), 7, '0'));
                                dato.Append(query2.Select(x => x.ValuOne).FirstOrDefault());
                                dato.Append(query2.Select(x => x.ValueTwo).FirstOrDefault());
                                dato.Append(Funcion.LPad(query2.Select(x => x.ValueThree).FirstOrDefault(), 2, '0'));
                                dato.Append(query2.Select(x => x.ValueFour).FirstOrDefault());

                                if (bCterEspeciales)
                                    dato = prcHerramientas.ReemplazarCaracteresEspeciales(dato);       

                                prcHerramientas.EscribirLinea(dato);
                                query2.Clear();
                            }                            
                        }                        
                    }

                    // Reports that generation has finished before the output is closed and stored.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    // Closes the output that inicializarGeneracionArchivo started. It runs before
                    // InsertarArchivoPlano, which receives the same bArchivoBase.
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the content collected in bArchivoBase as a txt file for CodPeticion.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");
                    // The request becomes Terminado only after the insert succeeds; a failure
                    // during the insert goes to the catch instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged through UtilHG.EventoCatch, and Ejecutar then
                    // returns normally, so callers see the failure only through the request state.
                    UtilHG.EventoCatch(ex);
                    // Stores the exception's full text, including the stack trace, as the error
                    // message of the request.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
            }
            finally
            {
                // cnBD is a member, so it is checked for null and for the Open state before
                // closing. On the normal path, the using block has already disposed it.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }
    }
}
