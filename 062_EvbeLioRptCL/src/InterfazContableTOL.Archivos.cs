/*
 * Builds two semicolon-separated text files for one request, for scheme 1 or scheme 5: a master
 * file with one line per contract group and a detail file with one line per remaining detail row.
 * Each part runs a query, reads every row into a list of text fields, groups the list by
 * NUMVINCULACION (scheme 5 also by CODCOLECCION), merges or nets the rows in memory, and writes
 * each result through prcHerramientas1 for the master file and prcHerramientas2 for the detail
 * file. Every line starts with a prefix built from the payroll year, a month or process alias, and
 * a cost-center or cargo-type part. The open connection in cnBD, the builders linea and linea2,
 * the counter FILA and the number P_siguiente_numero returned by each write are shared by both
 * parts. Both writers are initialized before the first query and closed and registered after the
 * last, and progress, completion or failure is reported through bdPeticion under CodPeticion.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace EvbeLio.Rpt.CL
{
    public partial class InterfazContableTOL : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Runs synchronously and reports its outcome only through bdPeticion: Terminado after both
        /// files are registered, or Error carrying the exception text. Only esquema 1 and esquema 5
        /// produce lines. Any other value still initializes, closes and registers both files with
        /// no lines in them and marks the request Terminado, so a wrong scheme number does not show
        /// up as an error.
        /// </summary>
        public void GenerarArchivos(Int32 esquema)
        {
            // Archivo1 and Archivo2 hold the same text and both writers receive the same pair. The
            // two outputs are told apart only when they are registered at the end, by the
            // DATO1/BASE1 and DATO2/BASE2 labels.
            String Archivo1 = "InterfazContableV3";
            String Archivo2 = "InterfazContableV3";
            String P_separador = ";";
            // Starts at 0 and is replaced by the value each EscribirLinea call returns. The same
            // variable is passed to both writers, so the value coming out of the last master write
            // is the one the first detail write receives.
            Int64 P_siguiente_numero = 0;

            // linea holds the master line being built and linea2 the detail line; each is cleared
            // and refilled for every row instead of being recreated, so a line has to be written
            // before the next one is started.
            StringBuilder linea = new StringBuilder();
            StringBuilder linea2 = new StringBuilder();

            IDbCommand cmd;

            IDataReader dr;

            // Used only for the progress messages: the request state is updated on the first
            // counted line and on every 500th. It is set back to 0 before each detail part, so
            // master and detail lines are counted separately.
            Int64 FILA = 0;

            // These three calls are made before anything is read or written. The lists they
            // receive are read later: aliasNumerosFondos and aliasNumerosFondosPatrono by the
            // scheme 1 merge passes, conceptosReajustesExcluir by the RI netting of both schemes.
            ObtenerFondosAlias("FONADMINTCON", aliasNumerosFondos);
            ObtenerFondosAlias("FONADMINTCONP", aliasNumerosFondosPatrono);
            // conceptosReajustesExcluir is matched by CODCONCEPTO against a row's PAR_CTA; an RI
            // debit whose PAR_CTA appears there is neither subtracted from a fund line nor removed
            // from the detail output, in either scheme.
            ObtenerConceptosReajustesExcluir("CONDESRIRJEXC", conceptosReajustesExcluir);

            // Set before the try block, so this call itself is not covered by the catch below; a
            // failure opening the connection or running a query after this point ends in the Error
            // state.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Arcdc hivos...");

            try
            {
                // The connection is stored in the field cnBD, which every command below uses, and
                // is also bound to cn so the using block disposes it when both files are done or
                // when an exception leaves the block.
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Both writers are initialized before any query runs, because rows are handed
                    // to them from the first read onward through GenerarNodoGuia and
                    // EscribirLinea. Both files are produced in UTF-8.
                    prcHerramientas1.inicializarGeneracionArchivo(Archivo1, Archivo2, bArchivoBase, Encoding.UTF8);
                    prcHerramientas2.inicializarGeneracionArchivo(Archivo1, Archivo2, bArchivoBase, Encoding.UTF8);

                    #region Esquema 1 PLANTA

                    // Scheme 1: master rows are grouped by NUMVINCULACION alone; detail rows are
                    // netted against the fund line of each configured cost center, the netted RI
                    // debits are dropped, and rows whose CODTERCERO matches an entry of the alias
                    // lists are merged before writing.
                    if (esquema == 1)
                    {

                        #region Archivo Maestro 1 PLANTA

                        // cmd is the variable declared above and is reused by every part; each
                        // using disposes the command at the end of its block and a new one is
                        // created for the next query.
                        using (cmd = Motor.CrearCommand())
                        {
                            // CommandTextMaestraAdministrativos receives the command before its
                            // text is set and returns that text. The loader below reads 21 columns
                            // by position, 0 to 20, so the query's column order and these
                            // positions must stay in step.
                            cmd.CommandText = CommandTextMaestraAdministrativos(cmd);
                            cmd.Connection = cnBD;

                            // The whole result is read into memory before any grouping, because
                            // rows of one NUMVINCULACION need not arrive next to each other.
                            using (dr = cmd.ExecuteReader())
                            {

                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");

                                var Datatable = new List<MNomina>();

                                // Every column goes through ToString, so a NULL column arrives as
                                // an empty string and numbers or dates arrive as text in the
                                // current culture. The totals and dates are parsed back later with
                                // Double.Parse and DateTime.Parse under that same culture.
                                while (dr.Read())
                                {
                                    Datatable.Add(new MNomina
                                    {
                                        TIPO_NOMINA = dr.GetValue(0).ToString(),
                                        NUMVINCULACION = dr.GetValue(1).ToString(),
                                        NIT_FUNCIONARIO = dr.GetValue(2).ToString(),
                                        FECHA_NOMINA = dr.GetValue(3).ToString(),
                                        NOM_FUNCIONARIO = dr.GetValue(4).ToString(),
                                        CTA_CORRIENTE_F = dr.GetValue(5).ToString(),
                                        COD_BANCO_F = dr.GetValue(6).ToString(),
                                        NIT_BANCO = dr.GetValue(7).ToString(),
                                        CAMBIO = dr.GetValue(8).ToString(),
                                        TOTAL_DEVENGADO = dr.GetValue(9).ToString(),
                                        TOTAL_DESCUENTOS = dr.GetValue(10).ToString(),
                                        PROCESADO = dr.GetValue(11).ToString(),
                                        DESCRIPCION = dr.GetValue(12).ToString(),
                                        FECHA_PROCESO = dr.GetValue(13).ToString(),
                                        ID_COM_ENTIDAD = dr.GetValue(14).ToString(),
                                        USUARIO = dr.GetValue(15).ToString(),
                                        CODPROCESO = dr.GetValue(16).ToString(),
                                        CODCENTROCOSTO = dr.GetValue(17).ToString(),
                                        CODCONCEPTOGRUPO = dr.GetValue(18).ToString(),
                                        CODCARGOTIPO = dr.GetValue(19).ToString(),
                                        PROCESO = dr.GetValue(20).ToString()
                                    });

                                    // Called once per raw row while the reader is positioned on
                                    // it, before any grouping, so it sees every row the query
                                    // returns, including rows that are later merged into one
                                    // master line.
                                    prcHerramientas1.GenerarNodoGuia(dr);
                                }

                                // One master line is written per distinct NUMVINCULACION. GroupBy
                                // keeps the order in which each key is first met, so the file
                                // follows the first appearance of each contract in the query
                                // result.
                                var query = Datatable.GroupBy(x => x.NUMVINCULACION);

                                foreach (var Vinculacion in query)
                                {

                                    List<MNomina> Maestras = Vinculacion.ToList();

                                    // This empty instance is always replaced below: a group holds
                                    // at least one row, and every branch assigns either a built
                                    // row or a row from the group.
                                    MNomina Maestra = new MNomina();

                                    // A single row is written as read. With several rows, four
                                    // cases are tried in order: a Nomina row exists; a Prima row
                                    // with a concept group exists; any row with a concept group
                                    // exists; none of these.
                                    if (Maestras.Count > 1)
                                    {
                                        // The test is case-sensitive: only a PROCESO of exactly
                                        // "Nomina" selects this branch, while the prefix step
                                        // further down compares the upper-cased value "NOMINA".
                                        if (Maestras.Exists(x => x.PROCESO == "Nomina"))
                                        {
                                            // Identity, bank and audit fields come from the first
                                            // row of the group whatever its PROCESO, both totals
                                            // are summed over all rows, and the five code fields
                                            // come from the first Nomina row. Example: a Prima row
                                            // of 200000 listed before a Nomina row of 1000000
                                            // gives TOTAL_DEVENGADO 1200000, the Prima row's name
                                            // and bank data, and PROCESO Nomina, so the prefix
                                            // uses the month.
                                            Maestra = new MNomina
                                            {
                                                TIPO_NOMINA = Maestras.First().TIPO_NOMINA,
                                                NUMVINCULACION = Maestras.First().NUMVINCULACION,
                                                NIT_FUNCIONARIO = Maestras.First().NIT_FUNCIONARIO,
                                                FECHA_NOMINA = Maestras.First().FECHA_NOMINA,
                                                NOM_FUNCIONARIO = Maestras.First().NOM_FUNCIONARIO,
                                                CTA_CORRIENTE_F = Maestras.First().CTA_CORRIENTE_F,
                                                COD_BANCO_F = Maestras.First().COD_BANCO_F,
                                                NIT_BANCO = Maestras.First().NIT_BANCO,
                                                CAMBIO = Maestras.First().CAMBIO,
                                                TOTAL_DEVENGADO = Maestras.Sum(x => Double.Parse(x.TOTAL_DEVENGADO)).ToString(),
                                                TOTAL_DESCUENTOS = Maestras.Sum(x => Double.Parse(x.TOTAL_DESCUENTOS)).ToString(),
                                                PROCESADO = Maestras.First().PROCESADO,
                                                DESCRIPCION = Maestras.First().DESCRIPCION,
                                                FECHA_PROCESO = Maestras.First().FECHA_PROCESO,
                                                ID_COM_ENTIDAD = Maestras.First().ID_COM_ENTIDAD,
                                                USUARIO = Maestras.First().USUARIO,
                                                CODPROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").CODPROCESO,
                                                CODCENTROCOSTO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").CODCENTROCOSTO,
                                                CODCONCEPTOGRUPO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").CODCONCEPTOGRUPO,
                                                CODCARGOTIPO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").CODCARGOTIPO,
                                                PROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").PROCESO,
                                            };
                                        }
                                        else if (Maestras.Exists(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)))
                                        {
                                            // With no Nomina row, the first Prima row with a
                                            // non-empty CODCONCEPTOGRUPO supplies every field,
                                            // totals included, and the other rows of the contract
                                            // are not added in. Example: a Prima row of 800000
                                            // next to another row of 200000 gives 800000, not
                                            // 1000000. A contract whose Prima rows all lack a
                                            // concept group does not enter this branch.
                                            Maestra = new MNomina
                                            {
                                                TIPO_NOMINA = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).TIPO_NOMINA,
                                                NUMVINCULACION = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).NUMVINCULACION,
                                                NIT_FUNCIONARIO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).NIT_FUNCIONARIO,
                                                FECHA_NOMINA = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).FECHA_NOMINA,
                                                NOM_FUNCIONARIO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).NOM_FUNCIONARIO,
                                                CTA_CORRIENTE_F = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CTA_CORRIENTE_F,
                                                COD_BANCO_F = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).COD_BANCO_F,
                                                NIT_BANCO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).NIT_BANCO,
                                                CAMBIO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CAMBIO,
                                                TOTAL_DEVENGADO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).TOTAL_DEVENGADO,
                                                TOTAL_DESCUENTOS = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).TOTAL_DESCUENTOS,
                                                PROCESADO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).PROCESADO,
                                                DESCRIPCION = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).DESCRIPCION,
                                                FECHA_PROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).FECHA_PROCESO,
                                                ID_COM_ENTIDAD = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).ID_COM_ENTIDAD,
                                                USUARIO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).USUARIO,
                                                CODPROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODPROCESO,
                                                CODCENTROCOSTO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCENTROCOSTO,
                                                CODCONCEPTOGRUPO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCONCEPTOGRUPO,
                                                CODCARGOTIPO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCARGOTIPO,
                                                PROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).PROCESO,
                                            };
                                        }
                                        else if(Maestras.Exists(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)))
                                        {
                                            // With no Nomina row and no Prima row with a concept
                                            // group, but at least one row carrying a concept group:
                                            // identity and bank fields
                                            // come from the first row and the totals are summed.
                                            // CODPROCESO, CODCENTROCOSTO, CODCONCEPTOGRUPO,
                                            // CODCARGOTIPO and PROCESO come from the first row
                                            // whose CODCONCEPTOGRUPO is not empty.
                                            Maestra = new MNomina
                                            {
                                                TIPO_NOMINA = Maestras.First().TIPO_NOMINA,
                                                NUMVINCULACION = Maestras.First().NUMVINCULACION,
                                                NIT_FUNCIONARIO = Maestras.First().NIT_FUNCIONARIO,
                                                FECHA_NOMINA = Maestras.First().FECHA_NOMINA,
                                                NOM_FUNCIONARIO = Maestras.First().NOM_FUNCIONARIO,
                                                CTA_CORRIENTE_F = Maestras.First().CTA_CORRIENTE_F,
                                                COD_BANCO_F = Maestras.First().COD_BANCO_F,
                                                NIT_BANCO = Maestras.First().NIT_BANCO,
                                                CAMBIO = Maestras.First().CAMBIO,
                                                TOTAL_DEVENGADO = Maestras.Sum(x => Double.Parse(x.TOTAL_DEVENGADO)).ToString(),
                                                TOTAL_DESCUENTOS = Maestras.Sum(x => Double.Parse(x.TOTAL_DESCUENTOS)).ToString(),
                                                PROCESADO = Maestras.First().PROCESADO,
                                                DESCRIPCION = Maestras.First().DESCRIPCION,
                                                FECHA_PROCESO = Maestras.First().FECHA_PROCESO,
                                                ID_COM_ENTIDAD = Maestras.First().ID_COM_ENTIDAD,
                                                USUARIO = Maestras.First().USUARIO,
                                                CODPROCESO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODPROCESO,
                                                CODCENTROCOSTO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCENTROCOSTO,
                                                CODCONCEPTOGRUPO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCONCEPTOGRUPO,
                                                CODCARGOTIPO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCARGOTIPO,
                                                PROCESO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).PROCESO,
                                            };
                                        }
                                        else
                                        {
                                            // No row carries a concept group: the first row
                                            // supplies every field except the two totals, which
                                            // are summed over the group. FirstOrDefault() and
                                            // First() return the same row here, so every copied
                                            // field comes from one source. An empty total in any
                                            // row makes Double.Parse throw, which ends the run in
                                            // the catch.
                                            Maestra = new MNomina
                                            {
                                                TIPO_NOMINA = Maestras.First().TIPO_NOMINA,
                                                NUMVINCULACION = Maestras.First().NUMVINCULACION,
                                                NIT_FUNCIONARIO = Maestras.First().NIT_FUNCIONARIO,
                                                FECHA_NOMINA = Maestras.First().FECHA_NOMINA,
                                                NOM_FUNCIONARIO = Maestras.First().NOM_FUNCIONARIO,
                                                CTA_CORRIENTE_F = Maestras.First().CTA_CORRIENTE_F,
                                                COD_BANCO_F = Maestras.First().COD_BANCO_F,
                                                NIT_BANCO = Maestras.First().NIT_BANCO,
                                                CAMBIO = Maestras.First().CAMBIO,
                                                TOTAL_DEVENGADO = Maestras.Sum(x => Double.Parse(x.TOTAL_DEVENGADO)).ToString(),
                                                TOTAL_DESCUENTOS = Maestras.Sum(x => Double.Parse(x.TOTAL_DESCUENTOS)).ToString(),
                                                PROCESADO = Maestras.First().PROCESADO,
                                                DESCRIPCION = Maestras.First().DESCRIPCION,
                                                FECHA_PROCESO = Maestras.First().FECHA_PROCESO,
                                                ID_COM_ENTIDAD = Maestras.First().ID_COM_ENTIDAD,
                                                USUARIO = Maestras.First().USUARIO,
                                                CODPROCESO = Maestras.FirstOrDefault().CODPROCESO,
                                                CODCENTROCOSTO = Maestras.FirstOrDefault().CODCENTROCOSTO,
                                                CODCONCEPTOGRUPO = Maestras.FirstOrDefault().CODCONCEPTOGRUPO,
                                                CODCARGOTIPO = Maestras.FirstOrDefault().CODCARGOTIPO,
                                                PROCESO = Maestras.FirstOrDefault().PROCESO,
                                            };
                                        }
                                    }
                                    else
                                    {
                                        // A single-row group is used exactly as read, so its
                                        // totals keep the reader's text form; only merged groups
                                        // have their totals reformatted through the double sum.
                                        Maestra = Maestras.FirstOrDefault();
                                    }

                                    FILA++;
                                    if (FILA == 1 || FILA % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Maestra - Fila: " + FILA.ToString());

                                    // auxConcepto becomes the first field: the year of
                                    // FECHA_NOMINA, then a period part, then an optional
                                    // cost-center part. Example: a Nomina group dated in month 3
                                    // whose cost center contains configuracion6344 gives the
                                    // four-digit year, then "03", then configuracion6359.
                                    StringBuilder auxConcepto = new StringBuilder();

                                    // Both values come from ToString of reader columns, so they
                                    // are never null; upper-casing makes the process tests below
                                    // case-insensitive and gives the alias lookup an upper-cased
                                    // concept group.
                                    string SCodProceso = Maestra.PROCESO.ToUpper();
                                    string SConceptoGrupo = Maestra.CODCONCEPTOGRUPO.ToUpper();
                                    string SCentroCostos = Maestra.CODCENTROCOSTO;
                                    // Parsed with the current culture; text that does not parse
                                    // throws, and the whole run then ends in the catch with
                                    // neither file registered.
                                    DateTime sFechaNomina = DateTime.Parse(Maestra.FECHA_NOMINA);

                                    auxConcepto.Append(sFechaNomina.Year.ToString());

                                    // For Nomina groups the month is passed through LPad with
                                    // width 2 and pad character '0'. Other processes get a value
                                    // read with LeerAliasNumero under the "PROCINTCONTADMIN" key,
                                    // with "NA" as its last argument.
                                    if (SCodProceso == "NOMINA") auxConcepto.Append(Funcion.LPad(sFechaNomina.Month.ToString(), 2, '0'));
                                    else
                                    {
                                        // RETROACTIVO is looked up by the process name itself; any
                                        // other non-Nomina process is looked up by its upper-cased
                                        // concept group, so two Prima groups with different
                                        // concept groups can receive different codes.
                                        if (SCodProceso == "RETROACTIVO")
                                        {
                                            auxConcepto.Append(Motor.LeerAliasNumero("PROCINTCONTADMIN", SCodProceso, "NA"));
                                        }
                                        else
                                        {
                                            auxConcepto.Append(Motor.LeerAliasNumero("PROCINTCONTADMIN", SConceptoGrupo, "NA"));
                                        }
                                    }


                                    // Substring test, first match wins: a cost center containing
                                    // configuracion6344 gets configuracion6359 even if it also
                                    // contains configuracion6345, and a cost center containing
                                    // neither gets no suffix at all.
                                    if (SCentroCostos.Contains(configuracion6344)) auxConcepto.Append(configuracion6359);
                                    else if (SCentroCostos.Contains(configuracion6345)) auxConcepto.Append(configuracion6360);


                                    // Cleared instead of recreated; because linea can be
                                    // reassigned to the builder returned by
                                    // ReemplazarCaracteresEspeciales, this clears whatever builder
                                    // linea currently refers to.
                                    linea.Clear();
                                    // Appending a StringBuilder to a string calls its ToString, so
                                    // the finished prefix text is what lands in the first field.
                                    linea.Append(auxConcepto + P_separador);
                                    linea.Append(Maestra.NUMVINCULACION + P_separador);
                                    linea.Append(Maestra.NIT_FUNCIONARIO + P_separador);
                                    // FECHA_NOMINA is parsed a second time and written as
                                    // dd/MM/yyyy, so the written date does not depend on the text
                                    // form the reader produced.
                                    linea.Append(DateTime.Parse(Maestra.FECHA_NOMINA).ToString("dd/MM/yyyy") + P_separador);
                                    linea.Append(Maestra.NOM_FUNCIONARIO + P_separador);
                                    linea.Append(Maestra.CTA_CORRIENTE_F + P_separador);
                                    linea.Append(Maestra.COD_BANCO_F + P_separador);
                                    linea.Append(Maestra.NIT_BANCO + P_separador);
                                    linea.Append(Maestra.CAMBIO + P_separador);
                                    // For merged groups these totals are the double sums turned
                                    // back into text; for single-row groups they are the reader's
                                    // text unchanged.
                                    linea.Append(Maestra.TOTAL_DEVENGADO + P_separador);
                                    linea.Append(Maestra.TOTAL_DESCUENTOS + P_separador);
                                    linea.Append(Maestra.PROCESADO + P_separador);
                                    // Fixed text "NOMINA " followed by ResultadoParametro(2) takes
                                    // the position of DESCRIPCION, and the date of the run takes
                                    // the position of FECHA_PROCESO; neither of those Maestra
                                    // fields is written.
                                    linea.Append("NOMINA " + ResultadoParametro(2).ToString() + P_separador);
                                    linea.Append(DateTime.Now.ToString("dd/MM/yyyy") + P_separador);
                                    linea.Append(Maestra.ID_COM_ENTIDAD + P_separador);
                                    linea.Append(Maestra.USUARIO + P_separador);

                                    // Applied to the finished line, separators included, and only
                                    // when bCterEspeciales is set; the returned builder replaces
                                    // linea.
                                    if (bCterEspeciales) linea = prcHerramientas1.ReemplazarCaracteresEspeciales(linea);
                                    // Each master line goes to prcHerramientas1 with the flags
                                    // true and false; the number returned becomes
                                    // P_siguiente_numero for the next write of either file.
                                    P_siguiente_numero = prcHerramientas1.EscribirLinea(linea, true, false, P_siguiente_numero);

                                }

                            }

                        }

                        #endregion

                        #region Archivo Detalle 1 DISTRITO

                        // The master reader was disposed when its using block ended, so this query
                        // runs on the still-open cnBD with only one reader open on the connection
                        // at a time.
                        using (cmd = Motor.CrearCommand())
                        {
                            // The loader below reads 32 columns by position, 0 to 31, into
                            // DNomina, so CommandTextDetalleAdministrativos and these positions
                            // have to stay in step.
                            cmd.CommandText = CommandTextDetalleAdministrativos(cmd);
                            cmd.Connection = cnBD;
                            // Reset so the detail progress messages count detail lines from 1
                            // instead of continuing the master count.
                            FILA = 0;

                            using (dr = cmd.ExecuteReader())
                            {
                                // Reported before any row is read; the next update comes with the
                                // first written detail line.
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");

                                var Datatable = new List<DNomina>();

                                // Same load pattern as the master: every row is kept in full as
                                // text before any netting, and GenerarNodoGuia on prcHerramientas2
                                // sees each raw row, including rows later removed or merged.
                                while (dr.Read())
                                {
                                    Datatable.Add(new DNomina
                                    {
                                        ID_COM_ENTIDAD = dr.GetValue(0).ToString(),
                                        TIPO_NOMINA = dr.GetValue(1).ToString(),
                                        NUMVINCULACION = dr.GetValue(2).ToString(),
                                        CODPRESUPUESTO = dr.GetValue(3).ToString(),
                                        NIT_FUNCIONARIO = dr.GetValue(4).ToString(),
                                        TIPO = dr.GetValue(5).ToString(),
                                        VALOR = dr.GetValue(6).ToString(),
                                        FECHA = dr.GetValue(7).ToString(),
                                        NIT_TERCERO = dr.GetValue(8).ToString(),
                                        NOM_TERCERO = dr.GetValue(9).ToString(),
                                        CENTRO_COSTOS = dr.GetValue(10).ToString(),
                                        COD_CTA = dr.GetValue(11).ToString(),
                                        PAR_CTA = dr.GetValue(12).ToString(),
                                        DB_CR = dr.GetValue(13).ToString(),
                                        BASE_GRV = dr.GetValue(14).ToString(),
                                        VIGENCIA = dr.GetValue(15).ToString(),
                                        NUM_CERTIFICADO = dr.GetValue(16).ToString(),
                                        NUM_COMPROMISO = dr.GetValue(17).ToString(),
                                        NUM_ORDEN = dr.GetValue(18).ToString(),
                                        COD_UNIDAD = dr.GetValue(19).ToString(),
                                        COD_GASTO = dr.GetValue(20).ToString(),
                                        COD_RECURSO = dr.GetValue(21).ToString(),
                                        NUM_COMP = dr.GetValue(22).ToString(),
                                        CLASECONCEPTO = dr.GetValue(23).ToString(),
                                        DIST_ING = dr.GetValue(24).ToString(),
                                        USUARIO = dr.GetValue(25).ToString(),
                                        CODCENTROCOSTO = dr.GetValue(26).ToString(),
                                        CODCONCEPTOGRUPO = dr.GetValue(27).ToString(),
                                        PROCESO = dr.GetValue(28).ToString(),
                                        DESCUENTOSALARIAL = dr.GetValue(29).ToString(),
                                        CODTERCERO = dr.GetValue(30).ToString(),
                                        CODPROCEDENCIA = dr.GetValue(31).ToString(),
                                    });

                                    prcHerramientas2.GenerarNodoGuia(dr);
                                }

                                // Each NUMVINCULACION group is handled on its own: netting, RI
                                // removal and merges never combine rows of different contracts.
                                var query = Datatable.GroupBy(x => x.NUMVINCULACION);

                                foreach (var Vinculacion in query)
                                {

                                    // Netting for cost center configuracion6344: the first row
                                    // with PAR_CTA configuracion6364 in that cost center has its
                                    // VALOR lowered by its own DESCUENTOSALARIAL and by the sum of
                                    // the group's RI debits of that cost center that are not
                                    // excluded and whose CODPROCEDENCIA is not "13". Example:
                                    // VALOR 5000000, DESCUENTOSALARIAL 300000 and RI debits of
                                    // 100000 and 50000 give 4550000. The cost center is compared
                                    // with == here.
                                    if (Vinculacion.Count(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6344) > 0)
                                    {
                                        // An empty VALOR or DESCUENTOSALARIAL on the fund line
                                        // counts as 0; the RI sum below parses the VALOR of each
                                        // RI row with no such check.
                                        double sumCredOGas = string.IsNullOrEmpty(Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6344).VALOR) ? 0 : Double.Parse(Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6344).VALOR);

                                        double sumConcSalarialDeb = string.IsNullOrEmpty(Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6344).DESCUENTOSALARIAL) ? 0 : Double.Parse(Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6344).DESCUENTOSALARIAL);

                                        // Exists guards the sum, so a group with no matching RI
                                        // debit adds 0; when there is one, the sum is turned into
                                        // text and parsed back before being added.
                                        sumConcSalarialDeb += Vinculacion.ToList().Exists(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCENTROCOSTO == configuracion6344 && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA) && x.CODPROCEDENCIA != "13") ? Double.Parse(
                                        Vinculacion.ToList().FindAll(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCENTROCOSTO == configuracion6344 && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA) && x.CODPROCEDENCIA != "13").Sum(x => (double.Parse(x.VALOR))).ToString()) : 0;

                                        // The result is stored in the row object itself; assigning
                                        // a property of the value First returns only compiles for
                                        // a reference type, so the change is shared with the
                                        // copied list below and written out. A result below zero
                                        // is kept as is.
                                        Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6344).VALOR = (sumCredOGas - sumConcSalarialDeb).ToString();
                                    }

                                    // Same netting for cost center configuracion6345, run after
                                    // the first block; the two blocks change different rows
                                    // because their cost centers differ.
                                    if (Vinculacion.Count(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6345) > 0)
                                    {
                                        double sumCredOGas = string.IsNullOrEmpty(Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6345).VALOR) ? 0 : Double.Parse(Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6345).VALOR);

                                        double sumConcSalarialDeb = string.IsNullOrEmpty(Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6345).DESCUENTOSALARIAL) ? 0 : Double.Parse(Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6345).DESCUENTOSALARIAL);

                                        sumConcSalarialDeb += Vinculacion.ToList().Exists(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCENTROCOSTO == configuracion6345 && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA) && x.CODPROCEDENCIA != "13") ? Double.Parse(
                                        Vinculacion.ToList().FindAll(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCENTROCOSTO == configuracion6345 && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA) && x.CODPROCEDENCIA != "13").Sum(x => (double.Parse(x.VALOR))).ToString()) : 0;

                                        Vinculacion.First(x => x.PAR_CTA == configuracion6364 && x.CODCENTROCOSTO == configuracion6345).VALOR = (sumCredOGas - sumConcSalarialDeb).ToString();
                                    }

                                    // ToList copies the group's row references into a new list, so
                                    // rows can be removed and added without touching the group,
                                    // while the netted VALOR set above travels with the shared row
                                    // objects.
                                    var RemoveRIDebitoOGasto = Vinculacion.ToList();

                                    // Removes from the copy every RI debit line that meets the
                                    // netting filter in a configured cost center that has a fund
                                    // line, since its amount was already subtracted from that
                                    // fund line above. Keeping the two filters identical stops an
                                    // amount from being both subtracted and written as its own
                                    // line.
                                    RemoveRIDebitoOGasto.RemoveAll(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA) && x.CODPROCEDENCIA != "13" && (x.CODCENTROCOSTO == configuracion6344 || x.CODCENTROCOSTO == configuracion6345) && Vinculacion.Any(y => y.PAR_CTA == configuracion6364 && y.CODCENTROCOSTO == x.CODCENTROCOSTO));

                                    // Both groupings are deferred: each foreach below builds its
                                    // groups from the whole list on its first step, so keys are
                                    // taken from the list as it stands when that loop starts,
                                    // merged rows from earlier passes included, and later adds and
                                    // removes inside the loop do not change the pass in progress.
                                    var query_3 = RemoveRIDebitoOGasto.GroupBy(x => x.CLASECONCEPTO);

                                    var query2 = RemoveRIDebitoOGasto.GroupBy(x => x.DB_CR);

                                    // First merge pass: for each entry of aliasNumerosFondos, each
                                    // CLASECONCEPTO key and each DB_CR key, the TIPO "D" rows
                                    // whose CODTERCERO equals the entry's CODENTRADA are replaced,
                                    // separately per configured cost center, by one row whose
                                    // VALOR is their sum and whose PAR_CTA is the entry's
                                    // CODSALIDA. Example: rows of 120000 and 80000 in
                                    // configuracion6344 with the same class and DB_CR become one
                                    // row of 200000.
                                    foreach (var fondos in aliasNumerosFondos)
                                    {

                                        foreach (var Clase_Concepto in query_3)
                                        {
                                            foreach (var DB_CR in query2)
                                            {
                                                // A single matching row also goes through the merge,
                                                // so even a lone row is rebuilt with PAR_CTA set to
                                                // CODSALIDA and its VALOR rewritten from the parsed
                                                // sum.
                                                if (RemoveRIDebitoOGasto.Exists(x => x.CODTERCERO == fondos.CODENTRADA && x.TIPO == "D" && x.CODCENTROCOSTO == configuracion6344 && x.DB_CR == DB_CR.Key.ToString() && x.CLASECONCEPTO == Clase_Concepto.Key.ToString()))
                                                {
                                                    var lista_ = RemoveRIDebitoOGasto.FindAll(x => x.CODTERCERO == fondos.CODENTRADA && x.TIPO == "D" && x.CODCENTROCOSTO == configuracion6344 && x.DB_CR == DB_CR.Key.ToString() && x.CLASECONCEPTO == Clase_Concepto.Key.ToString());

                                                    // Every field except VALOR and PAR_CTA is copied
                                                    // from the first matched row; VALOR is the parsed
                                                    // sum in the double's text form. CODPROCEDENCIA,
                                                    // CODCOLECCION and CODCARGOTIPO are not set on the
                                                    // new row.
                                                    DNomina linea_ = new DNomina()
                                                    {
                                                        ID_COM_ENTIDAD = lista_.First().ID_COM_ENTIDAD,
                                                        TIPO_NOMINA = lista_.First().TIPO_NOMINA,
                                                        NUMVINCULACION = lista_.First().NUMVINCULACION,
                                                        CODPRESUPUESTO = lista_.First().CODPRESUPUESTO,
                                                        NIT_FUNCIONARIO = lista_.First().NIT_FUNCIONARIO,
                                                        TIPO = lista_.First().TIPO,
                                                        VALOR = lista_.Sum(x => (double.Parse(x.VALOR))).ToString(),
                                                        FECHA = lista_.First().FECHA,
                                                        NIT_TERCERO = lista_.First().NIT_TERCERO,
                                                        NOM_TERCERO = lista_.First().NOM_TERCERO,
                                                        CENTRO_COSTOS = lista_.First().CENTRO_COSTOS,
                                                        COD_CTA = lista_.First().COD_CTA,
                                                        PAR_CTA = fondos.CODSALIDA,
                                                        DB_CR = lista_.First().DB_CR,
                                                        BASE_GRV = lista_.First().BASE_GRV,
                                                        VIGENCIA = lista_.First().VIGENCIA,
                                                        NUM_CERTIFICADO = lista_.First().NUM_CERTIFICADO,
                                                        NUM_COMPROMISO = lista_.First().NUM_COMPROMISO,
                                                        NUM_ORDEN = lista_.First().NUM_ORDEN,
                                                        COD_UNIDAD = lista_.First().COD_UNIDAD,
                                                        COD_GASTO = lista_.First().COD_GASTO,
                                                        COD_RECURSO = lista_.First().COD_RECURSO,
                                                        NUM_COMP = lista_.First().NUM_COMP,
                                                        CLASECONCEPTO = lista_.First().CLASECONCEPTO,
                                                        DIST_ING = lista_.First().DIST_ING,
                                                        USUARIO = lista_.First().USUARIO,
                                                        CODCENTROCOSTO = lista_.First().CODCENTROCOSTO,
                                                        CODCONCEPTOGRUPO = lista_.First().CODCONCEPTOGRUPO,
                                                        PROCESO = lista_.First().PROCESO,
                                                        DESCUENTOSALARIAL = lista_.First().DESCUENTOSALARIAL,
                                                        CODTERCERO = lista_.First().CODTERCERO,
                                                    };
                                                    // The merged row is appended at the end of the list,
                                                    // so it is written after the rows that were not
                                                    // merged; it still matches this entry's filter, but
                                                    // the same entry, class and DB_CR combination is not
                                                    // visited again in this pass.
                                                    RemoveRIDebitoOGasto.Add(linea_);

                                                    foreach (var item in lista_)
                                                    {
                                                        // Each matched row is taken out after the merged row
                                                        // is added; the merged VALOR already holds their
                                                        // amounts, so any row left in place would put its
                                                        // amount in the file twice.
                                                        RemoveRIDebitoOGasto.Remove(item);
                                                    }
                                                }

                                                // Same merge for cost center configuracion6345,
                                                // inside the same entry, class and DB_CR iteration,
                                                // so rows of the two cost centers are never merged
                                                // together.
                                                if (RemoveRIDebitoOGasto.Exists(x => x.CODTERCERO == fondos.CODENTRADA && x.TIPO == "D" && x.CODCENTROCOSTO == configuracion6345 && x.DB_CR == DB_CR.Key.ToString() && x.CLASECONCEPTO == Clase_Concepto.Key.ToString()))
                                                {
                                                    var lista_ = RemoveRIDebitoOGasto.FindAll(x => x.CODTERCERO == fondos.CODENTRADA && x.TIPO == "D" && x.CODCENTROCOSTO == configuracion6345 && x.DB_CR == DB_CR.Key.ToString() && x.CLASECONCEPTO == Clase_Concepto.Key.ToString());

                                                    DNomina linea_ = new DNomina()
                                                    {
                                                        ID_COM_ENTIDAD = lista_.First().ID_COM_ENTIDAD,
                                                        TIPO_NOMINA = lista_.First().TIPO_NOMINA,
                                                        NUMVINCULACION = lista_.First().NUMVINCULACION,
                                                        CODPRESUPUESTO = lista_.First().CODPRESUPUESTO,
                                                        NIT_FUNCIONARIO = lista_.First().NIT_FUNCIONARIO,
                                                        TIPO = lista_.First().TIPO,
                                                        VALOR = lista_.Sum(x => (double.Parse(x.VALOR))).ToString(),
                                                        FECHA = lista_.First().FECHA,
                                                        NIT_TERCERO = lista_.First().NIT_TERCERO,
                                                        NOM_TERCERO = lista_.First().NOM_TERCERO,
                                                        CENTRO_COSTOS = lista_.First().CENTRO_COSTOS,
                                                        COD_CTA = lista_.First().COD_CTA,
                                                        PAR_CTA = fondos.CODSALIDA,
                                                        DB_CR = lista_.First().DB_CR,
                                                        BASE_GRV = lista_.First().BASE_GRV,
                                                        VIGENCIA = lista_.First().VIGENCIA,
                                                        NUM_CERTIFICADO = lista_.First().NUM_CERTIFICADO,
                                                        NUM_COMPROMISO = lista_.First().NUM_COMPROMISO,
                                                        NUM_ORDEN = lista_.First().NUM_ORDEN,
                                                        COD_UNIDAD = lista_.First().COD_UNIDAD,
                                                        COD_GASTO = lista_.First().COD_GASTO,
                                                        COD_RECURSO = lista_.First().COD_RECURSO,
                                                        NUM_COMP = lista_.First().NUM_COMP,
                                                        CLASECONCEPTO = lista_.First().CLASECONCEPTO,
                                                        DIST_ING = lista_.First().DIST_ING,
                                                        USUARIO = lista_.First().USUARIO,
                                                        CODCENTROCOSTO = lista_.First().CODCENTROCOSTO,
                                                        CODCONCEPTOGRUPO = lista_.First().CODCONCEPTOGRUPO,
                                                        PROCESO = lista_.First().PROCESO,
                                                        DESCUENTOSALARIAL = lista_.First().DESCUENTOSALARIAL,
                                                        CODTERCERO = lista_.First().CODTERCERO,
                                                    };
                                                    RemoveRIDebitoOGasto.Add(linea_);

                                                    foreach (var item in lista_)
                                                    {
                                                        RemoveRIDebitoOGasto.Remove(item);
                                                    }
                                                }
                                            }

                                        }
                                    }

                                    // Second merge pass over aliasNumerosFondosPatrono, for TIPO
                                    // "A" rows instead of "D". It runs after the first pass on the
                                    // list that pass left, and the groupings are rebuilt, so rows
                                    // merged there keep their place at the end and new merged rows
                                    // follow them.
                                    foreach (var fondos in aliasNumerosFondosPatrono)
                                    {
                                        foreach (var Clase_Concepto in query_3)
                                        {
                                            foreach (var DB_CR in query2)
                                            {
                                                // Same predicate as the first pass except for TIPO
                                                // "A"; an entry whose CODENTRADA also appears in
                                                // aliasNumerosFondos does not touch the TIPO "D"
                                                // rows the first pass produced.
                                                if (RemoveRIDebitoOGasto.Exists(x => x.CODTERCERO == fondos.CODENTRADA && x.TIPO == "A" && x.CODCENTROCOSTO == configuracion6344 && x.DB_CR == DB_CR.Key.ToString() && x.CLASECONCEPTO == Clase_Concepto.Key.ToString()))
                                                {
                                                    var lista_ = RemoveRIDebitoOGasto.FindAll(x => x.CODTERCERO == fondos.CODENTRADA && x.TIPO == "A" && x.CODCENTROCOSTO == configuracion6344 && x.DB_CR == DB_CR.Key.ToString() && x.CLASECONCEPTO == Clase_Concepto.Key.ToString());

                                                    DNomina linea_ = new DNomina()
                                                    {
                                                        ID_COM_ENTIDAD = lista_.First().ID_COM_ENTIDAD,
                                                        TIPO_NOMINA = lista_.First().TIPO_NOMINA,
                                                        NUMVINCULACION = lista_.First().NUMVINCULACION,
                                                        CODPRESUPUESTO = lista_.First().CODPRESUPUESTO,
                                                        NIT_FUNCIONARIO = lista_.First().NIT_FUNCIONARIO,
                                                        TIPO = lista_.First().TIPO,
                                                        VALOR = lista_.Sum(x => (double.Parse(x.VALOR))).ToString(),
                                                        FECHA = lista_.First().FECHA,
                                                        NIT_TERCERO = lista_.First().NIT_TERCERO,
                                                        NOM_TERCERO = lista_.First().NOM_TERCERO,
                                                        CENTRO_COSTOS = lista_.First().CENTRO_COSTOS,
                                                        COD_CTA = lista_.First().COD_CTA,
                                                        PAR_CTA = fondos.CODSALIDA,
                                                        DB_CR = lista_.First().DB_CR,
                                                        BASE_GRV = lista_.First().BASE_GRV,
                                                        VIGENCIA = lista_.First().VIGENCIA,
                                                        NUM_CERTIFICADO = lista_.First().NUM_CERTIFICADO,
                                                        NUM_COMPROMISO = lista_.First().NUM_COMPROMISO,
                                                        NUM_ORDEN = lista_.First().NUM_ORDEN,
                                                        COD_UNIDAD = lista_.First().COD_UNIDAD,
                                                        COD_GASTO = lista_.First().COD_GASTO,
                                                        COD_RECURSO = lista_.First().COD_RECURSO,
                                                        NUM_COMP = lista_.First().NUM_COMP,
                                                        CLASECONCEPTO = lista_.First().CLASECONCEPTO,
                                                        DIST_ING = lista_.First().DIST_ING,
                                                        USUARIO = lista_.First().USUARIO,
                                                        CODCENTROCOSTO = lista_.First().CODCENTROCOSTO,
                                                        CODCONCEPTOGRUPO = lista_.First().CODCONCEPTOGRUPO,
                                                        PROCESO = lista_.First().PROCESO,
                                                        DESCUENTOSALARIAL = lista_.First().DESCUENTOSALARIAL,
                                                        CODTERCERO = lista_.First().CODTERCERO,
                                                    };
                                                    // Appended and then stripped of its sources in the
                                                    // same order as in the first pass, so the list
                                                    // always ends with the merged rows in the order they
                                                    // were built.
                                                    RemoveRIDebitoOGasto.Add(linea_);

                                                    foreach (var item in lista_)
                                                    {
                                                        RemoveRIDebitoOGasto.Remove(item);
                                                    }
                                                }

                                                // Same merge for TIPO "A" rows of cost center
                                                // configuracion6345.
                                                if (RemoveRIDebitoOGasto.Exists(x => x.CODTERCERO == fondos.CODENTRADA && x.TIPO == "A" && x.CODCENTROCOSTO == configuracion6345 && x.DB_CR == DB_CR.Key.ToString() && x.CLASECONCEPTO == Clase_Concepto.Key.ToString()))
                                                {
                                                    var lista_ = RemoveRIDebitoOGasto.FindAll(x => x.CODTERCERO == fondos.CODENTRADA && x.TIPO == "A" && x.CODCENTROCOSTO == configuracion6345 && x.DB_CR == DB_CR.Key.ToString() && x.CLASECONCEPTO == Clase_Concepto.Key.ToString());

                                                    DNomina linea_ = new DNomina()
                                                    {
                                                        ID_COM_ENTIDAD = lista_.First().ID_COM_ENTIDAD,
                                                        TIPO_NOMINA = lista_.First().TIPO_NOMINA,
                                                        NUMVINCULACION = lista_.First().NUMVINCULACION,
                                                        CODPRESUPUESTO = lista_.First().CODPRESUPUESTO,
                                                        NIT_FUNCIONARIO = lista_.First().NIT_FUNCIONARIO,
                                                        TIPO = lista_.First().TIPO,
                                                        VALOR = lista_.Sum(x => (double.Parse(x.VALOR))).ToString(),
                                                        FECHA = lista_.First().FECHA,
                                                        NIT_TERCERO = lista_.First().NIT_TERCERO,
                                                        NOM_TERCERO = lista_.First().NOM_TERCERO,
                                                        CENTRO_COSTOS = lista_.First().CENTRO_COSTOS,
                                                        COD_CTA = lista_.First().COD_CTA,
                                                        PAR_CTA = fondos.CODSALIDA,
                                                        DB_CR = lista_.First().DB_CR,
                                                        BASE_GRV = lista_.First().BASE_GRV,
                                                        VIGENCIA = lista_.First().VIGENCIA,
                                                        NUM_CERTIFICADO = lista_.First().NUM_CERTIFICADO,
                                                        NUM_COMPROMISO = lista_.First().NUM_COMPROMISO,
                                                        NUM_ORDEN = lista_.First().NUM_ORDEN,
                                                        COD_UNIDAD = lista_.First().COD_UNIDAD,
                                                        COD_GASTO = lista_.First().COD_GASTO,
                                                        COD_RECURSO = lista_.First().COD_RECURSO,
                                                        NUM_COMP = lista_.First().NUM_COMP,
                                                        CLASECONCEPTO = lista_.First().CLASECONCEPTO,
                                                        DIST_ING = lista_.First().DIST_ING,
                                                        USUARIO = lista_.First().USUARIO,
                                                        CODCENTROCOSTO = lista_.First().CODCENTROCOSTO,
                                                        CODCONCEPTOGRUPO = lista_.First().CODCONCEPTOGRUPO,
                                                        PROCESO = lista_.First().PROCESO,
                                                        DESCUENTOSALARIAL = lista_.First().DESCUENTOSALARIAL,
                                                        CODTERCERO = lista_.First().CODTERCERO,
                                                    };
                                                    RemoveRIDebitoOGasto.Add(linea_);

                                                    foreach (var item in lista_)
                                                    {
                                                        RemoveRIDebitoOGasto.Remove(item);
                                                    }
                                                }
                                            }

                                        }

                                    }

                                    // Writes what remains after netting, RI removal and both
                                    // merges, in list order: unmerged rows keep their reader order
                                    // and merged rows follow.
                                    foreach (var Detalle in RemoveRIDebitoOGasto)
                                    {

                                        // Prima rows with an empty concept group are left out of
                                        // the file, matching the master step, but they still took
                                        // part in the netting and merges above; skipped rows do
                                        // not advance FILA.
                                        if (Detalle.PROCESO == "Prima" && string.IsNullOrEmpty(Detalle.CODCONCEPTOGRUPO)) continue;

                                        #region Detalle

                                        FILA++;
                                        if (FILA == 1 || FILA % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + FILA.ToString());

                                        // The four plan fields stay empty when the cost center
                                        // starts with neither configured value; such a line is
                                        // still written, with empty fields in those positions.
                                        string Codplan = string.Empty;
                                        string Terceroplanb = string.Empty;
                                        string Terceroplanc = string.Empty;
                                        string Codplan2 = string.Empty;

                                        StringBuilder auxConcepto = new StringBuilder();

                                        // Here the cost center is tested with StartsWith, and the
                                        // same test decides both the prefix suffix and the four
                                        // plan fields.
                                        string SCentroCostos = Detalle.CODCENTROCOSTO;
                                        string SConceptoGrupo = Detalle.CODCONCEPTOGRUPO.ToUpper();
                                        string SCodProceso = Detalle.PROCESO.ToUpper();

                                        // FECHA drives both the prefix year and the written date;
                                        // text that does not parse throws and ends the run in the
                                        // catch.
                                        DateTime sFechaNomina = DateTime.Parse(Detalle.FECHA);

                                        auxConcepto.Append(sFechaNomina.Year.ToString());

                                        // Same period rule as the master: two-digit month for
                                        // Nomina, otherwise a "PROCINTCONTADMIN" alias keyed by
                                        // RETROACTIVO or by the upper-cased concept group.
                                        if (SCodProceso == "NOMINA") auxConcepto.Append(Funcion.LPad(sFechaNomina.Month.ToString(), 2, '0'));
                                        else
                                        {
                                            if (SCodProceso == "RETROACTIVO")
                                            {
                                                auxConcepto.Append(Motor.LeerAliasNumero("PROCINTCONTADMIN", SCodProceso, "NA"));
                                            }
                                            else
                                            {
                                                auxConcepto.Append(Motor.LeerAliasNumero("PROCINTCONTADMIN", SConceptoGrupo, "NA"));
                                            }
                                        }

                                        // configuracion6344 is checked first, so a cost center
                                        // starting with both values takes the first set.
                                        // Terceroplanb and Terceroplanc always receive the same
                                        // value.
                                        if (SCentroCostos.StartsWith(configuracion6344))
                                        {
                                            auxConcepto.Append(configuracion6359);
                                            Codplan =  configuracion6346;
                                            Terceroplanb = configuracion6348;
                                            Terceroplanc = configuracion6348;
                                            Codplan2 = configuracion6350;

                                        }
                                        else if (SCentroCostos.StartsWith(configuracion6345))
                                        {
                                            auxConcepto.Append(configuracion6360);
                                            Codplan = configuracion6347;
                                            Terceroplanb = configuracion6349;
                                            Terceroplanc = configuracion6349;
                                            Codplan2 = configuracion6351;
                                        }

                                        linea2.Clear();

                                        // The detail line starts with the entity id and puts the
                                        // prefix second, while the master line starts with the
                                        // prefix.
                                        linea2.Append(Detalle.ID_COM_ENTIDAD + P_separador);
                                        linea2.Append(auxConcepto + P_separador);
                                        // These three fields come from the cost-center block
                                        // above, not from the row, so every row of one cost center
                                        // carries the same three values.
                                        linea2.Append(Terceroplanc + P_separador);
                                        linea2.Append(Codplan + P_separador);
                                        linea2.Append(Terceroplanb + P_separador);
                                        linea2.Append(Detalle.TIPO + P_separador);
                                        // For the fund line this is the netted VALOR, for merged
                                        // rows the summed text, and for any other row the reader's
                                        // text.
                                        linea2.Append(Detalle.VALOR + P_separador);
                                        linea2.Append(DateTime.Parse(Detalle.FECHA).ToString("dd/MM/yyyy") + P_separador);
                                        linea2.Append(Detalle.NIT_TERCERO + P_separador);
                                        linea2.Append(Detalle.NOM_TERCERO + P_separador);
                                        linea2.Append(Codplan2 + P_separador);
                                        linea2.Append(Detalle.COD_CTA + P_separador);
                                        // For merged rows PAR_CTA is the CODSALIDA of the alias
                                        // entry instead of the reader value.
                                        linea2.Append(Detalle.PAR_CTA + P_separador);
                                        linea2.Append(Detalle.DB_CR + P_separador);
                                        linea2.Append(Detalle.BASE_GRV + P_separador);
                                        linea2.Append(Detalle.VIGENCIA + P_separador);
                                        linea2.Append(Detalle.NUM_CERTIFICADO + P_separador);
                                        linea2.Append(Detalle.NUM_COMPROMISO + P_separador);
                                        linea2.Append(Detalle.NUM_ORDEN + P_separador);
                                        linea2.Append(Detalle.COD_UNIDAD + P_separador);
                                        linea2.Append(Detalle.COD_GASTO + P_separador);
                                        linea2.Append(Detalle.COD_RECURSO + P_separador);
                                        linea2.Append(Detalle.NUM_COMP + P_separador);
                                        linea2.Append(Detalle.CLASECONCEPTO + P_separador);
                                        linea2.Append(Detalle.DIST_ING + P_separador);
                                        linea2.Append(Detalle.USUARIO + P_separador);

                                        // Same optional replacement as the master, applied to the
                                        // finished detail line.
                                        if (bCterEspeciales) linea2 = prcHerramientas2.ReemplazarCaracteresEspeciales(linea2);
                                        // Detail lines go to prcHerramientas2 with the same flags,
                                        // and P_siguiente_numero keeps flowing from the last
                                        // master write.
                                        P_siguiente_numero = prcHerramientas2.EscribirLinea(linea2, true, false, P_siguiente_numero);
                                        #endregion    
                                    }

                                }

                            }

                        }

                        #endregion
                    }

                    #endregion

                    #region Esquema 5 Docentes

                    // Scheme 5: master and detail rows are grouped by NUMVINCULACION together with
                    // CODCOLECCION, netting is keyed by CODCARGOTIPO "2" and "1" instead of cost
                    // center, the prefix gains a cargo-type part and a collection part, and no
                    // merge pass runs.
                    if (esquema == 5)
                    {

                        #region Archivo Maestro 5 DOCENTES

                        using (cmd = Motor.CrearCommand())
                        {
                            // Read by position 0 to 21: CODCOLECCION at column 20 moves PROCESO to
                            // column 21 compared with scheme 1.
                            cmd.CommandText = CommandTextMaestraDocentes(cmd);
                            cmd.Connection = cnBD;

                            using (dr = cmd.ExecuteReader())
                            {

                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");

                                var Datatable = new List<MNomina>();

                                while (dr.Read())
                                {
                                    Datatable.Add(new MNomina
                                    {
                                        TIPO_NOMINA = dr.GetValue(0).ToString(),
                                        NUMVINCULACION = dr.GetValue(1).ToString(),
                                        NIT_FUNCIONARIO = dr.GetValue(2).ToString(),
                                        FECHA_NOMINA = dr.GetValue(3).ToString(),
                                        NOM_FUNCIONARIO = dr.GetValue(4).ToString(),
                                        CTA_CORRIENTE_F = dr.GetValue(5).ToString(),
                                        COD_BANCO_F = dr.GetValue(6).ToString(),
                                        NIT_BANCO = dr.GetValue(7).ToString(),
                                        CAMBIO = dr.GetValue(8).ToString(),
                                        TOTAL_DEVENGADO = dr.GetValue(9).ToString(),
                                        TOTAL_DESCUENTOS = dr.GetValue(10).ToString(),
                                        PROCESADO = dr.GetValue(11).ToString(),
                                        DESCRIPCION = dr.GetValue(12).ToString(),
                                        FECHA_PROCESO = dr.GetValue(13).ToString(),
                                        ID_COM_ENTIDAD = dr.GetValue(14).ToString(),
                                        USUARIO = dr.GetValue(15).ToString(),
                                        CODPROCESO = dr.GetValue(16).ToString(),
                                        CODCENTROCOSTO = dr.GetValue(17).ToString(),
                                        CODCONCEPTOGRUPO = dr.GetValue(18).ToString(),
                                        CODCARGOTIPO = dr.GetValue(19).ToString(),
                                        CODCOLECCION = dr.GetValue(20).ToString(),
                                        PROCESO = dr.GetValue(21).ToString(),
                                    });

                                    // Called for every raw row, before grouping, as in scheme 1.
                                    prcHerramientas1.GenerarNodoGuia(dr);
                                }

                                // Grouping on an anonymous type compares both members, so one
                                // NUMVINCULACION with rows of an empty and of a filled
                                // CODCOLECCION produces two master lines.
                                var query = Datatable.GroupBy(x => new { x.NUMVINCULACION, x.CODCOLECCION });

                                foreach (var Vinculacion in query)
                                {

                                    List<MNomina> Maestras = Vinculacion.ToList();

                                    MNomina Maestra = new MNomina();

                                    if (Maestras.Count > 1)
                                    {
                                        // Same four-case merge as scheme 1, with CODCOLECCION
                                        // added; every row of a group shares CODCOLECCION because
                                        // it is part of the key, so the row it is taken from makes
                                        // no difference.
                                        if (Maestras.Exists(x => x.PROCESO == "Nomina"))
                                        {
                                            // As in scheme 1: identity and bank fields from the
                                            // first row, both totals summed, the code fields from
                                            // the first Nomina row.
                                            Maestra = new MNomina
                                            {
                                                TIPO_NOMINA = Maestras.First().TIPO_NOMINA,
                                                NUMVINCULACION = Maestras.First().NUMVINCULACION,
                                                NIT_FUNCIONARIO = Maestras.First().NIT_FUNCIONARIO,
                                                FECHA_NOMINA = Maestras.First().FECHA_NOMINA,
                                                NOM_FUNCIONARIO = Maestras.First().NOM_FUNCIONARIO,
                                                CTA_CORRIENTE_F = Maestras.First().CTA_CORRIENTE_F,
                                                COD_BANCO_F = Maestras.First().COD_BANCO_F,
                                                NIT_BANCO = Maestras.First().NIT_BANCO,
                                                CAMBIO = Maestras.First().CAMBIO,
                                                TOTAL_DEVENGADO = Maestras.Sum(x => Double.Parse(x.TOTAL_DEVENGADO)).ToString(),
                                                TOTAL_DESCUENTOS = Maestras.Sum(x => Double.Parse(x.TOTAL_DESCUENTOS)).ToString(),
                                                PROCESADO = Maestras.First().PROCESADO,
                                                DESCRIPCION = Maestras.First().DESCRIPCION,
                                                FECHA_PROCESO = Maestras.First().FECHA_PROCESO,
                                                ID_COM_ENTIDAD = Maestras.First().ID_COM_ENTIDAD,
                                                USUARIO = Maestras.First().USUARIO,
                                                CODPROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").CODPROCESO,
                                                CODCENTROCOSTO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").CODCENTROCOSTO,
                                                CODCONCEPTOGRUPO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").CODCONCEPTOGRUPO,
                                                CODCARGOTIPO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").CODCARGOTIPO,
                                                PROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Nomina").PROCESO,
                                                CODCOLECCION = Maestras.FirstOrDefault().CODCOLECCION,
                                            };
                                        }
                                        else if (Maestras.Exists(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)))
                                        {
                                            // With no Nomina row, the first Prima row with a
                                            // concept group supplies every field, totals included;
                                            // other rows of the group are not added in.
                                            Maestra = new MNomina
                                            {
                                                TIPO_NOMINA = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).TIPO_NOMINA,
                                                NUMVINCULACION = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).NUMVINCULACION,
                                                NIT_FUNCIONARIO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).NIT_FUNCIONARIO,
                                                FECHA_NOMINA = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).FECHA_NOMINA,
                                                NOM_FUNCIONARIO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).NOM_FUNCIONARIO,
                                                CTA_CORRIENTE_F = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CTA_CORRIENTE_F,
                                                COD_BANCO_F = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).COD_BANCO_F,
                                                NIT_BANCO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).NIT_BANCO,
                                                CAMBIO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CAMBIO,
                                                TOTAL_DEVENGADO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).TOTAL_DEVENGADO,
                                                TOTAL_DESCUENTOS = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).TOTAL_DESCUENTOS,
                                                PROCESADO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).PROCESADO,
                                                DESCRIPCION = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).DESCRIPCION,
                                                FECHA_PROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).FECHA_PROCESO,
                                                ID_COM_ENTIDAD = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).ID_COM_ENTIDAD,
                                                USUARIO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).USUARIO,
                                                CODPROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODPROCESO,
                                                CODCENTROCOSTO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCENTROCOSTO,
                                                CODCONCEPTOGRUPO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCONCEPTOGRUPO,
                                                CODCARGOTIPO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCARGOTIPO,
                                                PROCESO = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).PROCESO,
                                                CODCOLECCION = Maestras.FirstOrDefault(x => x.PROCESO == "Prima" && !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCOLECCION,
                                            };
                                        }
                                        else if (Maestras.Exists(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)))
                                        {
                                            // With no Nomina row and no Prima row with a concept
                                            // group: identity fields from the first row, summed
                                            // totals, and the code fields from the first row whose
                                            // CODCONCEPTOGRUPO is not empty.
                                            Maestra = new MNomina
                                            {
                                                CODCOLECCION = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCOLECCION,
                                                TIPO_NOMINA = Maestras.First().TIPO_NOMINA,
                                                NUMVINCULACION = Maestras.First().NUMVINCULACION,
                                                NIT_FUNCIONARIO = Maestras.First().NIT_FUNCIONARIO,
                                                FECHA_NOMINA = Maestras.First().FECHA_NOMINA,
                                                NOM_FUNCIONARIO = Maestras.First().NOM_FUNCIONARIO,
                                                CTA_CORRIENTE_F = Maestras.First().CTA_CORRIENTE_F,
                                                COD_BANCO_F = Maestras.First().COD_BANCO_F,
                                                NIT_BANCO = Maestras.First().NIT_BANCO,
                                                CAMBIO = Maestras.First().CAMBIO,
                                                TOTAL_DEVENGADO = Maestras.Sum(x => Double.Parse(x.TOTAL_DEVENGADO)).ToString(),
                                                TOTAL_DESCUENTOS = Maestras.Sum(x => Double.Parse(x.TOTAL_DESCUENTOS)).ToString(),
                                                PROCESADO = Maestras.First().PROCESADO,
                                                DESCRIPCION = Maestras.First().DESCRIPCION,
                                                FECHA_PROCESO = Maestras.First().FECHA_PROCESO,
                                                ID_COM_ENTIDAD = Maestras.First().ID_COM_ENTIDAD,
                                                USUARIO = Maestras.First().USUARIO,
                                                CODPROCESO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODPROCESO,
                                                CODCENTROCOSTO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCENTROCOSTO,
                                                CODCONCEPTOGRUPO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCONCEPTOGRUPO,
                                                CODCARGOTIPO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).CODCARGOTIPO,
                                                PROCESO = Maestras.FirstOrDefault(x => !string.IsNullOrEmpty(x.CODCONCEPTOGRUPO)).PROCESO,
                                            };
                                        }
                                        else
                                        {
                                            // No row has a concept group: the first row supplies
                                            // every field except the two summed totals.
                                            Maestra = new MNomina
                                            {
                                                TIPO_NOMINA = Maestras.First().TIPO_NOMINA,
                                                NUMVINCULACION = Maestras.First().NUMVINCULACION,
                                                NIT_FUNCIONARIO = Maestras.First().NIT_FUNCIONARIO,
                                                FECHA_NOMINA = Maestras.First().FECHA_NOMINA,
                                                NOM_FUNCIONARIO = Maestras.First().NOM_FUNCIONARIO,
                                                CTA_CORRIENTE_F = Maestras.First().CTA_CORRIENTE_F,
                                                COD_BANCO_F = Maestras.First().COD_BANCO_F,
                                                NIT_BANCO = Maestras.First().NIT_BANCO,
                                                CAMBIO = Maestras.First().CAMBIO,
                                                TOTAL_DEVENGADO = Maestras.Sum(x => Double.Parse(x.TOTAL_DEVENGADO)).ToString(),
                                                TOTAL_DESCUENTOS = Maestras.Sum(x => Double.Parse(x.TOTAL_DESCUENTOS)).ToString(),
                                                PROCESADO = Maestras.First().PROCESADO,
                                                DESCRIPCION = Maestras.First().DESCRIPCION,
                                                FECHA_PROCESO = Maestras.First().FECHA_PROCESO,
                                                ID_COM_ENTIDAD = Maestras.First().ID_COM_ENTIDAD,
                                                USUARIO = Maestras.First().USUARIO,
                                                CODPROCESO = Maestras.FirstOrDefault().CODPROCESO,
                                                CODCENTROCOSTO = Maestras.FirstOrDefault().CODCENTROCOSTO,
                                                CODCONCEPTOGRUPO = Maestras.FirstOrDefault().CODCONCEPTOGRUPO,
                                                CODCARGOTIPO = Maestras.FirstOrDefault().CODCARGOTIPO,
                                                PROCESO = Maestras.FirstOrDefault().PROCESO,
                                                CODCOLECCION = Maestras.FirstOrDefault().CODCOLECCION,
                                            };
                                        }
                                    }
                                    else
                                    {
                                        // A single-row group is used exactly as read, totals in
                                        // the reader's text form.
                                        Maestra = Maestras.FirstOrDefault();
                                    }

                                    FILA++;
                                    if (FILA == 1 || FILA % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Maestra - Fila: " + FILA.ToString());

                                    StringBuilder auxConcepto = new StringBuilder();

                                    string SCodProceso = Maestra.PROCESO.ToUpper();
                                    string SConceptoGrupo = Maestra.CODCONCEPTOGRUPO.ToUpper();
                                    string SCentroCostos = Maestra.CODCENTROCOSTO;
                                    DateTime sFechaNomina = DateTime.Parse(Maestra.FECHA_NOMINA);
                                    // Scheme 5 adds two prefix inputs: the cargo type for a
                                    // "DDDCIC" alias and the collection for a configuration value.
                                    string SCargoTipo = Maestra.CODCARGOTIPO;
                                    string SColeccion = Maestra.CODCOLECCION;

                                    auxConcepto.Append(sFechaNomina.Year.ToString());

                                    // Same period rule as scheme 1, but aliases are read under the
                                    // "PROCINTCONTDOC" key.
                                    if (SCodProceso == "NOMINA") auxConcepto.Append(Funcion.LPad(sFechaNomina.Month.ToString(), 2, '0'));
                                    else
                                    {
                                        if (SCodProceso == "RETROACTIVO")
                                        {
                                            auxConcepto.Append(Motor.LeerAliasNumero("PROCINTCONTDOC", SCodProceso, "NA"));
                                        }
                                        else
                                        {
                                            auxConcepto.Append(Motor.LeerAliasNumero("PROCINTCONTDOC", SConceptoGrupo, "NA"));
                                        }

                                    }

                                    // Appended for every group whatever its process: a value read
                                    // with LeerAliasNumero under "DDDCIC" for CODCARGOTIPO, with
                                    // "NA" as the last argument.
                                    auxConcepto.Append(Motor.LeerAliasNumero("DDDCIC", SCargoTipo, "NA"));

                                    // The last prefix part depends only on whether CODCOLECCION is
                                    // empty: configuration 6361, read with "1" as its second
                                    // argument, when empty, and 6362, read with "2", otherwise.
                                    // Example: a Nomina group with cargo type "1" and no
                                    // collection gives the year, the two-digit month, the "DDDCIC"
                                    // value for "1", then the 6361 value.
                                    if (string.IsNullOrEmpty(SColeccion)) auxConcepto.Append(Motor.LeerConfiguracion(6361, "1"));
                                    else auxConcepto.Append(Motor.LeerConfiguracion(6362, "2"));

                                    linea.Clear();
                                    linea.Append(auxConcepto + P_separador);
                                    linea.Append(Maestra.NUMVINCULACION + P_separador);
                                    linea.Append(Maestra.NIT_FUNCIONARIO + P_separador);
                                    linea.Append(DateTime.Parse(Maestra.FECHA_NOMINA).ToString("dd/MM/yyyy") + P_separador);
                                    linea.Append(Maestra.NOM_FUNCIONARIO + P_separador);
                                    linea.Append(Maestra.CTA_CORRIENTE_F + P_separador);
                                    linea.Append(Maestra.COD_BANCO_F + P_separador);
                                    linea.Append(Maestra.NIT_BANCO + P_separador);
                                    linea.Append(Maestra.CAMBIO + P_separador);
                                    linea.Append(Maestra.TOTAL_DEVENGADO + P_separador);
                                    // Groups with a non-empty CODCOLECCION write "0" for discounts
                                    // whatever the total; groups without one write
                                    // TOTAL_DESCUENTOS. Example: a summed 350000 in a group with a
                                    // collection is written as 0.
                                    linea.Append((string.IsNullOrEmpty(SColeccion) ? Maestra.TOTAL_DESCUENTOS : "0") + P_separador);
                                    linea.Append(Maestra.PROCESADO + P_separador);
                                    linea.Append("NOMINA " + ResultadoParametro(2).ToString() + P_separador);
                                    linea.Append(DateTime.Now.ToString("dd/MM/yyyy") + P_separador);
                                    linea.Append(Maestra.ID_COM_ENTIDAD + P_separador);
                                    linea.Append(Maestra.USUARIO + P_separador);

                                    if (bCterEspeciales) linea = prcHerramientas1.ReemplazarCaracteresEspeciales(linea);
                                    // Master lines of scheme 5 go to the same writer and number
                                    // sequence as in scheme 1.
                                    P_siguiente_numero = prcHerramientas1.EscribirLinea(linea, true, false, P_siguiente_numero);

                                }

                            }

                        }

                        #endregion

                        #region Archivo Detalle 5 DOCENTES

                        using (cmd = Motor.CrearCommand())
                        {
                            // The loader below reads columns by position out of order, so
                            // CommandTextDetalleDocentes and these positions have to stay in step.
                            cmd.CommandText = CommandTextDetalleDocentes(cmd);
                            cmd.Connection = cnBD;
                            // Reset so detail progress counts from 1.
                            FILA = 0;
                            using (dr = cmd.ExecuteReader())
                            {
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");

                                var Datatable = new List<DNomina>();

                                while (dr.Read())
                                {
                                    // Columns are not read in sequence: 26 cost center, 27 cargo
                                    // type, 29 collection, 30 process, 31 concept group, 32
                                    // DESCUENTOSALARIAL, 34 CODPROCEDENCIA; columns 28 and 33 are
                                    // not read.
                                    Datatable.Add(new DNomina
                                    {
                                        ID_COM_ENTIDAD = dr.GetValue(0).ToString(),
                                        TIPO_NOMINA = dr.GetValue(1).ToString(),
                                        NUMVINCULACION = dr.GetValue(2).ToString(),
                                        CODPRESUPUESTO = dr.GetValue(3).ToString(),
                                        NIT_FUNCIONARIO = dr.GetValue(4).ToString(),
                                        TIPO = dr.GetValue(5).ToString(),
                                        VALOR = dr.GetValue(6).ToString(),
                                        FECHA = dr.GetValue(7).ToString(),
                                        NIT_TERCERO = dr.GetValue(8).ToString(),
                                        NOM_TERCERO = dr.GetValue(9).ToString(),
                                        CENTRO_COSTOS = dr.GetValue(10).ToString(),
                                        COD_CTA = dr.GetValue(11).ToString(),
                                        PAR_CTA = dr.GetValue(12).ToString(),
                                        DB_CR = dr.GetValue(13).ToString(),
                                        BASE_GRV = dr.GetValue(14).ToString(),
                                        VIGENCIA = dr.GetValue(15).ToString(),
                                        NUM_CERTIFICADO = dr.GetValue(16).ToString(),
                                        NUM_COMPROMISO = dr.GetValue(17).ToString(),
                                        NUM_ORDEN = dr.GetValue(18).ToString(),
                                        COD_UNIDAD = dr.GetValue(19).ToString(),
                                        COD_GASTO = dr.GetValue(20).ToString(),
                                        COD_RECURSO = dr.GetValue(21).ToString(),
                                        NUM_COMP = dr.GetValue(22).ToString(),
                                        CLASECONCEPTO = dr.GetValue(23).ToString(),
                                        DIST_ING = dr.GetValue(24).ToString(),
                                        USUARIO = dr.GetValue(25).ToString(),
                                        CODCENTROCOSTO = dr.GetValue(26).ToString(),
                                        CODCONCEPTOGRUPO = dr.GetValue(31).ToString(),
                                        PROCESO = dr.GetValue(30).ToString(),
                                        CODCOLECCION = dr.GetValue(29).ToString(),
                                        DESCUENTOSALARIAL = dr.GetValue(32).ToString(),
                                        CODCARGOTIPO = dr.GetValue(27).ToString(),
                                        CODPROCEDENCIA = dr.GetValue(34).ToString(),
                                    });

                                    prcHerramientas2.GenerarNodoGuia(dr);
                                }

                                // Same key as the scheme 5 master, so netting and RI removal
                                // happen per contract and collection.
                                var query = Datatable.GroupBy(x => new { x.NUMVINCULACION, x.CODCOLECCION });

                                foreach (var Vinculacion in query)
                                {

                                    // Detalles is the list that gets written: RI rows are removed
                                    // from it, while Vinculacion keeps them and is still used for
                                    // the lookups and sums below.
                                    var Detalles = Vinculacion.ToList();

                                    // Netting for cargo type "2": the first row with PAR_CTA
                                    // configuracion6365 and CODCARGOTIPO "2" loses its
                                    // DESCUENTOSALARIAL and the sum of the group's RI debits of
                                    // that cargo type that are not excluded and whose
                                    // CODPROCEDENCIA is not "13". Example: 3000000 minus 200000
                                    // minus 150000 gives 2650000.
                                    if (Vinculacion.Count(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "2") > 0)
                                    {
                                        // An empty VALOR or DESCUENTOSALARIAL on the fund line
                                        // counts as 0; the RI sum parses each RI VALOR with no
                                        // such check.
                                        double sumCredOGas = string.IsNullOrEmpty(Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "2").VALOR) ? 0 : Double.Parse(Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "2").VALOR);

                                        double sumConcSalarialDeb = string.IsNullOrEmpty(Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "2").DESCUENTOSALARIAL) ? 0 : Double.Parse(Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "2").DESCUENTOSALARIAL);

                                        // RI rows are removed only inside this block, so RI debits
                                        // of a cargo type leave the output only when that cargo
                                        // type has a fund line; otherwise they are written
                                        // unchanged.
                                        if (Vinculacion.ToList().Exists(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCARGOTIPO == "2" && x.CODPROCEDENCIA != "13" && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA))) { 
                                                sumConcSalarialDeb += Double.Parse(
                                                Vinculacion.ToList().FindAll(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCARGOTIPO == "2" && x.CODPROCEDENCIA != "13" && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA)).Sum(x => (double.Parse(x.VALOR))).ToString());

                                            // Each row found with the same filter used for the sum
                                            // is taken out of Detalles, so an amount is either
                                            // subtracted or written, never both.
                                            foreach(var item in Vinculacion.ToList().FindAll(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCARGOTIPO == "2" && x.CODPROCEDENCIA != "13" && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA)))
                                            {
                                                Detalles.Remove(item);
                                            }
                                        }

                                        // Stored on the shared row object, so the copy in Detalles
                                        // carries the netted value when it is written; a result
                                        // below zero is kept as is.
                                        Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "2").VALOR = (sumCredOGas - sumConcSalarialDeb).ToString();
                                    }

                                    // Same netting for cargo type "1"; rows of any other cargo
                                    // type are never netted or removed.
                                    if (Vinculacion.Count(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "1") > 0)
                                    {
                                        double sumCredOGas = string.IsNullOrEmpty(Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "1").VALOR) ? 0 : Double.Parse(Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "1").VALOR);

                                        double sumConcSalarialDeb = string.IsNullOrEmpty(Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "1").DESCUENTOSALARIAL) ? 0 : Double.Parse(Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "1").DESCUENTOSALARIAL);

                                        if (Vinculacion.ToList().Exists(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCARGOTIPO == "1" && x.CODPROCEDENCIA != "13" && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA)))
                                        {
                                            sumConcSalarialDeb += Double.Parse(
                                            Vinculacion.ToList().FindAll(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCARGOTIPO == "1" && x.CODPROCEDENCIA != "13" && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA)).Sum(x => (double.Parse(x.VALOR))).ToString());

                                            foreach (var item in Vinculacion.ToList().FindAll(x => x.CLASECONCEPTO == "RI" && x.TIPO == "D" && x.CODCARGOTIPO == "1" && x.CODPROCEDENCIA != "13" && !conceptosReajustesExcluir.Exists(y => y.CODCONCEPTO == x.PAR_CTA)))
                                            {
                                                Detalles.Remove(item);
                                            }
                                        }

                                        Vinculacion.First(x => x.PAR_CTA == configuracion6365 && x.CODCARGOTIPO == "1").VALOR = (sumCredOGas - sumConcSalarialDeb).ToString();
                                    }

                                    // Iterates the copy of the group, so the netted VALOR set
                                    // above is the value written. No fund consolidation is applied
                                    // to this scheme.
                                    foreach (var Detalle in Detalles)
                                    {
                                        // Prima rows without a concept group are skipped here too,
                                        // after the netting, and do not advance FILA.
                                        if (Detalle.PROCESO == "Prima" && string.IsNullOrEmpty(Detalle.CODCONCEPTOGRUPO)) continue;

                                        FILA++;
                                        if (FILA == 1 || FILA % 500 == 0)
                                        {
                                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + FILA.ToString());
                                        }

                                        string Codplan = string.Empty;
                                        string Terceroplanb = string.Empty;
                                        string Terceroplanc = string.Empty;
                                        string Codplan2 = string.Empty;

                                        StringBuilder auxConcepto = new StringBuilder();

                                        string SCodProceso = Detalle.PROCESO.ToUpper();
                                        string SConceptoGrupo = Detalle.CODCONCEPTOGRUPO.ToUpper();
                                        // FECHA drives the prefix year and the written date; text
                                        // that does not parse ends the run in the catch.
                                        DateTime sFechaNomina = DateTime.Parse(Detalle.FECHA);
                                        string SCargoTipo = Detalle.CODCARGOTIPO;
                                        string SColeccion = Detalle.CODCOLECCION;

                                        auxConcepto.Append(sFechaNomina.Year.ToString());

                                        // Same period rule as the scheme 5 master, under
                                        // "PROCINTCONTDOC".
                                        if (SCodProceso == "NOMINA") auxConcepto.Append(Funcion.LPad(sFechaNomina.Month.ToString(), 2, '0'));
                                        else
                                        {
                                            if (SCodProceso == "RETROACTIVO")
                                            {
                                                auxConcepto.Append(Motor.LeerAliasNumero("PROCINTCONTDOC", SCodProceso, "NA"));
                                            }
                                            else
                                            {
                                                auxConcepto.Append(Motor.LeerAliasNumero("PROCINTCONTDOC", SConceptoGrupo, "NA"));
                                            }

                                        }

                                        // Same "DDDCIC" cargo-type part as the master prefix.
                                        auxConcepto.Append(Motor.LeerAliasNumero("DDDCIC", SCargoTipo, "NA"));

                                        // Plan fields come from configuration entries by cargo
                                        // type: 6354, 6356, 6356 and 6358 for "2", and 6353, 6355,
                                        // 6355 and 6357 for "1", each read with "CP" as its second
                                        // argument and read again for every line; any other cargo
                                        // type leaves all four empty.
                                        if (SCargoTipo == "2")
                                        {
                                            Codplan = Motor.LeerConfiguracion(6354, "CP");
                                            Terceroplanb = Motor.LeerConfiguracion(6356, "CP");
                                            Terceroplanc = Motor.LeerConfiguracion(6356, "CP");
                                            Codplan2 = Motor.LeerConfiguracion(6358, "CP");

                                        }
                                        else if (SCargoTipo == "1")
                                        {
                                            Codplan = Motor.LeerConfiguracion(6353, "CP");
                                            Terceroplanb = Motor.LeerConfiguracion(6355, "CP");
                                            Terceroplanc = Motor.LeerConfiguracion(6355, "CP");
                                            Codplan2 = Motor.LeerConfiguracion(6357, "CP");
                                        }

                                        // The collection part is added last, so the detail prefix
                                        // has the same order as the master prefix: year, period,
                                        // cargo-type value, collection value.
                                        if (string.IsNullOrEmpty(SColeccion))  auxConcepto.Append(Motor.LeerConfiguracion(6361, "1"));
                                        else auxConcepto.Append(Motor.LeerConfiguracion(6362, "2"));

                                        linea2.Clear();

                                        // Same 26-field layout and order as the scheme 1 detail
                                        // line.
                                        linea2.Append(Detalle.ID_COM_ENTIDAD + P_separador);
                                        linea2.Append(auxConcepto + P_separador);
                                        linea2.Append(Terceroplanc + P_separador);
                                        linea2.Append(Codplan + P_separador);
                                        linea2.Append(Terceroplanb + P_separador);
                                        linea2.Append(Detalle.TIPO + P_separador);
                                        // Written as held in the row: netted for the fund rows,
                                        // the reader's text otherwise; scheme 5 produces no merged
                                        // rows.
                                        linea2.Append(Detalle.VALOR + P_separador);
                                        linea2.Append(DateTime.Parse(Detalle.FECHA).ToString("dd/MM/yyyy") + P_separador);
                                        linea2.Append(Detalle.NIT_TERCERO + P_separador);
                                        linea2.Append(Detalle.NOM_TERCERO + P_separador);
                                        linea2.Append(Codplan2 + P_separador);
                                        linea2.Append(Detalle.COD_CTA + P_separador);
                                        linea2.Append(Detalle.PAR_CTA + P_separador);
                                        linea2.Append(Detalle.DB_CR + P_separador);
                                        linea2.Append(Detalle.BASE_GRV + P_separador);
                                        linea2.Append(Detalle.VIGENCIA + P_separador);
                                        linea2.Append(Detalle.NUM_CERTIFICADO + P_separador);
                                        linea2.Append(Detalle.NUM_COMPROMISO + P_separador);
                                        linea2.Append(Detalle.NUM_ORDEN + P_separador);
                                        linea2.Append(Detalle.COD_UNIDAD + P_separador);
                                        linea2.Append(Detalle.COD_GASTO + P_separador);
                                        linea2.Append(Detalle.COD_RECURSO + P_separador);
                                        linea2.Append(Detalle.NUM_COMP + P_separador);
                                        linea2.Append(Detalle.CLASECONCEPTO + P_separador);
                                        linea2.Append(Detalle.DIST_ING + P_separador);
                                        linea2.Append(Detalle.USUARIO + P_separador);

                                        if (bCterEspeciales) linea2 = prcHerramientas2.ReemplazarCaracteresEspeciales(linea2);
                                        // Detail lines go to prcHerramientas2 and continue the
                                        // shared P_siguiente_numero.
                                        P_siguiente_numero = prcHerramientas2.EscribirLinea(linea2, true, false, P_siguiente_numero);
                                    }

                                }

                            }
                        }

                        #endregion
                    }

                    #endregion

                    // Both writers are closed before their outputs are registered; these calls are
                    // reached only when nothing above threw, so after a failure neither file is
                    // closed or registered here.
                    prcHerramientas1.TerminarGeneracionArchivo();
                    prcHerramientas2.TerminarGeneracionArchivo();
                    // The master output is registered as "DATO1"/"BASE1" and the detail output as
                    // "DATO2"/"BASE2", both with the "csv" type, under CodPeticion.
                    prcHerramientas1.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "csv", "DATO1", "BASE1");
                    prcHerramientas2.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "csv", "DATO2", "BASE2");

                    // Set only after both registrations succeed, so Terminado means both files
                    // were written and recorded.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Generacion de Archivos Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any exception from the queries, the parsing or the writers ends here: it goes to
                // UtilHG.EventoCatch and its full text becomes the Error message. Nothing is
                // rethrown, so callers learn of a failure only through the request state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }
        
    }
}
