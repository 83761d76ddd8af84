/*
 * Loads a delimited text file of code, year and matricula rows into the ArchivoMatriculas_TBS
 * table and queries what has been loaded. ProcesarArchivo reads the file line by line, splits each
 * line with ParsingRow and GetCampo, and checks each field's presence, length and numeric form
 * with Getvalor. It passes valid rows to Insertar and writes a log line for every rejected row.
 * Insertar reuses the insert command built in the constructor, setting its parameters on each
 * call. ConsultarFiltro builds a separate joined query with optional filters and keeps its result
 * in the public dsFiltro.
 */
using System;
using System.Data;
using System.IO;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Diagnostics;


namespace EvbeLio.BS.BD
{
    /// <summary>
    /// Every command the class creates is bound to the one connection cnBD made in the constructor,
    /// so inserts and filter queries run over the same connection object.
    /// </summary>
    public class ArchivoMatriculaBD : BaseBD
    {
        /// <summary>
        /// Created anew on each ProcesarArchivo call and used only to create and append to that
        /// run's log file.
        /// </summary>
        private ArchivosSystemIO ArchivoIO;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Holds the result of the most recent ConsultarFiltro call; it is replaced on every
        /// successful call.
        /// </summary>
        public DataSet dsFiltro;
        /// <summary>
        /// Row count returned by the last insert, or 0 after a failed one; it is shared instance
        /// state, not local to a call.
        /// </summary>
        int rt = 0;

        public ArchivoMatriculaBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // The parameter placeholders come from Motor.CrearParam, so the column list and the
            // four parameter names must stay in step with the ValorParam calls in Insertar.
            dcIns.CommandText = " insert into  ArchivoMatriculas_TBS (CodArchivo, Codigo,Ano,Matricula) values ("
                    + Motor.CrearParam(dcIns, "CodArchivo") + ","
                    + Motor.CrearParam(dcIns, "Codigo") + ","
                    + Motor.CrearParam(dcIns, "Ano") + ","
                    + Motor.CrearParam(dcIns, "Matricula") + ")";
        }

        /// <summary>
        /// Returns an empty string on success, the text "No se almaceno el registro" when the
        /// insert affects a row count other than one, or the exception message on failure;
        /// ProcesarArchivo counts a row as loaded only when the result is empty.
        /// </summary>
        public string Insertar(decimal CodArchivo, string Codigo, decimal Ano, decimal Matricula)
        {
            string resultado = "";
            try
            {   /// Se guarda toda la informacion
                // Space-separated copy of the inserted values, kept for the audit trail, e.g. 7,
                // "A12", 2023, 456 gives "7 A12 2023 456".
                string Valores = Convert.ToString(CodArchivo) + " " + Codigo + " "
                    + Convert.ToString(Ano) + " " + Convert.ToString(Matricula);
                // The permission check runs before any parameter is set, so anything it throws is
                // caught below and returned as the message without touching the database.
                Motor.Seguridad.Permiso("ArchivoMatriculasBS", "I");
                Motor.ValorParam(dcIns, "CodArchivo", CodArchivo);
                Motor.ValorParam(dcIns, "Codigo", Codigo);
                Motor.ValorParam(dcIns, "Ano", Ano);
                Motor.ValorParam(dcIns, "Matricula", Matricula);
                rt = Motor.EjecutarNoQuery(dcIns);

                if (rt == 1)
                {
                    resultado = "";
                }
                else
                {
                    resultado = "No se almaceno el registro";
                }
                // The audit entry is written whether or not exactly one row was affected, but it
                // is skipped when any earlier step throws.
                Motor.Auditoria.Pista("BS", "ArchivoMABS", "I", Valores);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                rt = 0;
                resultado = e.Message;
            }
            return resultado;
        }

        /// <summary>
        /// Each filter is added only when its argument is not the empty string, so passing all
        /// empty strings returns every loaded row joined to its file record.
        /// </summary>
        public DataTable ConsultarFiltro(string CodArchivo, string TipoArchivo, string FechaIni, string FechaFin)
        {

            try
            {
                string sCondicion =
                    " Select am.CodArchivo as Cod_Archivo,am.Codigo as Codigo,am.Ano as Año,am.Matricula as Matricula,ar.FECHAPROCESAMIENTO as Fecha_Procesado " +
                    "  from ArchivoMatriculas_tbs am , archivoscargados_TBS ar " +
                    "  where ar.codarchivo = am.codarchivo";
                string sFiltro = "";
                // A fresh command is created on each call so parameters from a previous filter do
                // not accumulate on it.
                dcSel = Motor.CrearCommand(cnBD);
                if (CodArchivo != "")
                {
                    sFiltro = " and am.codarchivo = " + Motor.CrearParam(dcSel, "CodArchivo");
                    Motor.ValorParam(dcSel, "CodArchivo", CodArchivo);
                }
                if (TipoArchivo != "")
                {
                    sFiltro = sFiltro + " and ar.CodTipo=  " + Motor.CrearParam(dcSel, "TipoArchivo");
                    Motor.ValorParam(dcSel, "TipoArchivo", TipoArchivo);
                }
                // The date range is applied only when both dates are given; one date alone is
                // ignored.
                if (FechaIni != "" && FechaFin != "")
                {
                    // The to_date mask expects yyyy/mm/dd text, so FechaLocalANeutral must yield
                    // dates in that shape for the comparison to work.
                    sFiltro = sFiltro + " and ar.fechaprocesamiento  BETWEEN to_date(" + Motor.CrearParam(dcSel, "FechaIni") + ",'yyyy/mm/dd') and to_date(" + Motor.CrearParam(dcSel, "FechaFin") + ",'yyyy/mm/dd')";
                    Motor.ValorParam(dcSel, "FechaIni", Convertir.FechaLocalANeutral(FechaIni));
                    Motor.ValorParam(dcSel, "FechaFin", Convertir.FechaLocalANeutral(FechaFin));
                }
                sCondicion = sCondicion + sFiltro;
                dcSel.CommandText = sCondicion;
                daFiltro = Motor.CrearDataAdapter(dcSel);
                dsFiltro = new DataSet();
                // Results land in a table named "Archivo", which is the first table of the new
                // DataSet read below.
                Motor.CargarDatos(dsFiltro, daFiltro, "Archivo");

                if (dsFiltro.Tables[0].Rows.Count > 0)
                {
                    Debug.WriteLine(sCondicion + "   " + dsFiltro.Tables[0].Rows.Count.ToString());

                }

            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                // Any failure while building or running the query yields null, so callers must
                // check for null before using the table.
                return null;
            }

            return dsFiltro.Tables[0];
        }

        /// <summary>
        /// Returns "total&amp;loaded&amp;errors&amp;logPath", e.g.
        /// "10&amp;8&amp;2&amp;matSalida.txt" for ten lines with two rejected. Opening the file
        /// happens outside the try, so a missing or unreadable file throws to the caller.
        /// </summary>
        public string ProcesarArchivo(decimal CodArchivo, string sArchivo, string sSeparador)
        {

            ArchivoIO = new ArchivosSystemIO();

            string sValores, sValoresLog;
            // Drops the last four characters, assumed to be the extension, and appends Salida.txt:
            // "mat.txt" becomes "matSalida.txt". A path shorter than four characters makes
            // Substring throw.
            string sRutaArchivoLog = sArchivo.Substring(0, sArchivo.Length - 4) + "Salida.txt";

            string sCodigo, sRetorno;

            decimal sAño, sMatricula;

            decimal TotRegistros = 0, TotError = 0, TotOK = 0;

            FileStream fstream = File.OpenRead(sArchivo);
            sRutaArchivoLog = ArchivoIO.CreateLog(sRutaArchivoLog);

            StreamReader streamReader = new
                 StreamReader(fstream);

            try
            {
                // Peek returns -1 only at end of stream, so every physical line is read, including
                // the last one without a newline.
                while (streamReader.Peek() > -1)
                {
                    // Counted before validation, so the count doubles as the 1-based line number
                    // used in every log message.
                    TotRegistros = TotRegistros + 1;
                    sValores = streamReader.ReadLine();
                    // An empty line is an error; a line of only spaces passes here but trims to
                    // nothing, leaves every field null and is reported below as incomplete.
                    if (sValores != "")
                    {
                        string[] Campos = new string[3];

                        Campos = ParsingRow(sValores.Trim(), sSeparador);

                        // A line needs at least two separators to fill all three slots. The checks
                        // that follow stop at the first failure, so each line adds to exactly one
                        // of TotOK or TotError.
                        if (Campos[0] != null && Campos[1] != null && Campos[2] != null)
                        {
                            if (Campos[0].ToString() == "")
                            {
                                sValoresLog = "Linea " + TotRegistros.ToString() + ": Campo Codigo no se encontro";
                                ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                TotError = TotError + 1;
                            }
                            else
                            {
                                if (Campos[0].ToString().Length > 15)
                                {
                                    sValoresLog = "Linea " + TotRegistros.ToString() + ": Campo Codigo Tiene una mayor a 15 Bytes";
                                    ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                    TotError = TotError + 1;
                                }
                                else
                                {
                                    sCodigo = Campos[0].ToString();
                                    if (Campos[1].ToString() == "")
                                    {
                                        sValoresLog = "Linea " + TotRegistros.ToString() + ": Campo  Año no se encontro";
                                        ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                        TotError = TotError + 1;
                                    }
                                    else
                                    {
                                        if (Campos[1].ToString().Length > 4)
                                        {
                                            sValoresLog = "Linea " + TotRegistros.ToString() + ": Campo  Año Tiene una mayor a 4 Bytes";
                                            ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                            TotError = TotError + 1;
                                        }
                                        else
                                        {
                                            // The four-character limit is checked before parsing.
                                            // Getvalor's -1 means unparseable, so a year written
                                            // as "-1" is reported as badly formatted, while text
                                            // decimal.Parse accepts such as "20.5" passes.
                                            sAño = Getvalor(Campos[1].ToString());
                                            if (sAño == -1)
                                            {
                                                sValoresLog = "Linea " + TotRegistros.ToString() + ": Campo  Año no tiene el formato correcto";
                                                ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                                TotError = TotError + 1;
                                            }
                                            else
                                            {
                                                if (Campos[2].ToString() == "")
                                                {
                                                    sValoresLog = "Linea " + TotRegistros.ToString() + ": Campo Matricula no se encontro";
                                                    ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                                    TotError = TotError + 1;
                                                }
                                                else
                                                {
                                                    if (Campos[2].ToString().Length > 6)
                                                    {
                                                        sValoresLog = "Linea " + TotRegistros.ToString() + ": Campo Matricula Tiene una mayor a 6 Bytes";
                                                        ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                                        TotError = TotError + 1;
                                                    }
                                                    else
                                                    {
                                                        sMatricula = Getvalor(Campos[2].ToString());
                                                        if (sMatricula == -1)
                                                        {
                                                            sValoresLog = "Linea " + TotRegistros.ToString() + ": Campo Matricula no tiene el formato correcto";
                                                            ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                                            TotError = TotError + 1;
                                                        }
                                                        else
                                                        {
                                                            // Only rows that pass every check reach the
                                                            // database; an insert failure is logged with the
                                                            // returned message rather than stopping the run.
                                                            sRetorno = Insertar(CodArchivo, sCodigo, sAño, sMatricula);
                                                            if (sRetorno == "")
                                                            {
                                                                TotOK = TotOK + 1;
                                                            }
                                                            else
                                                            {
                                                                sValoresLog = "Linea " + TotRegistros.ToString() + ": Error producido " + sRetorno;
                                                                ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                                                                TotError = TotError + 1;
                                                            }

                                                        }
                                                    }
                                                }

                                            }

                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            sValoresLog = "Linea " + TotRegistros.ToString() + ": no contiene los campos completos";
                            ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                            TotError = TotError + 1;
                        }
                    }
                    else
                    {
                        sValoresLog = "Linea " + TotRegistros.ToString() + ": no contiene datos";
                        ArchivoIO.AppendLog(sValoresLog, sRutaArchivoLog);
                        TotError = TotError + 1;
                    }

                }
            }
            catch (Exception e)
            {
                // The catch is outside the loop, so one exception ends processing of the remaining
                // lines. The failing line is counted in the total but in neither loaded nor
                // errors.
                Debug.WriteLine(e.ToString());
                ArchivoIO.AppendLog("Error en la linea " + TotRegistros.ToString() + " falla procesamiento motivo:" + e.ToString(), sRutaArchivoLog);
            }
            // Built after the catch, so the summary is returned even when processing stopped
            // early.
            sRetorno = TotRegistros.ToString() + "&" + TotOK.ToString() + "&" + TotError.ToString() + "&" + sRutaArchivoLog;
            fstream.Close();
            fstream = null;
            return sRetorno;
        }

        /// <summary>
        /// Splits a row into at most three fields: "A12,2023,456" with "," gives A12, 2023 and 456.
        /// A leading separator leaves the first field empty: ",2023,456" gives "", 2023, 456. Slots
        /// without a field stay null.
        /// </summary>
        protected string[] ParsingRow(string Row, string Separador)
        {
            string[] Campos = new string[3];
            try
            {
                int Longitud = Row.Length;
                int Pos = 0;
                // The separator is trimmed, so one given with surrounding spaces still matches a
                // single character. A whitespace-only separator is compared as is.
                string SeparadorComparado = Separador.Trim() != "" ? Separador.Trim() : Separador;
                for (int i = 0; i < Longitud; i++)
                {
                    // The first field is read from position 0 before the separator test, so both
                    // can run at i = 0 when the row starts with a separator.
                    if (i == 0)
                    {
                        Campos[Pos] = GetCampo(Row, Separador, i);
                        Pos = Pos + 1;
                    }
                    Debug.WriteLine(Row);
                    // Only a single-character separator can match here. A fourth field would index
                    // past the three slots; the exception is caught and the three fields already
                    // read are returned.
                    if (Row.Substring(i, 1).ToString() == SeparadorComparado)
                    {
                        Campos[Pos] = GetCampo(Row, Separador, i + 1);
                        Debug.WriteLine("Valor vector pos " + Pos.ToString() + " " + Campos[Pos].ToString());
                        Pos = Pos + 1;
                    }
                }

            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
            }

            return Campos;
        }

        /// <summary>
        /// Collects characters from PosicionIni up to, but not including, the next separator or the
        /// end of the row; a start at or past the end yields "".
        /// </summary>
        protected string GetCampo(string Row, string Separador, int PosicionIni)
        {
            string retorno = "";

            try
            {
                int Longitud = Row.Length;
                for (int i = PosicionIni; i < Longitud; i++)
                {
                    Debug.WriteLine(Row.Substring(i, 1).ToString());
                    if (Row.Substring(i, 1).ToString() != Separador)
                    {
                        retorno = retorno + Row.Substring(i, 1).ToString();
                    }
                    else
                    {
                        break;
                    }
                }

            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
            return retorno;
        }

        /// <summary>
        /// Parses with decimal.Parse under the current culture and returns -1 for any text that
        /// does not parse, which callers treat as a format error.
        /// </summary>
        public decimal Getvalor(string campo)
        {
            decimal retorno = 0;

            try
            {
                retorno = decimal.Parse(campo);

            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                retorno = -1;
            }

            return retorno;
        }
    }
}
