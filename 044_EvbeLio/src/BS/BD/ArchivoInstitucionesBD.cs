/*
 * Loads institution records from a delimited text file into ARCHIVOINSTITUCIONES_TBS and reads
 * them back joined with the loaded-files table. ProcesarArchivo reads the file line by line and
 * splits each line into 14 fields with ParsingRow and GetCampo. It checks each field against the
 * layout from IniciarArray (maximum length, and text or numeric) and passes complete rows to
 * Insertar; every rejected line and failed insert is written to a "Salida" log file beside the
 * input. Insertar runs the parameterized command prepared in the constructor and writes an audit
 * trail. ConsultarFiltro builds a new select command on each call, with optional filters. All
 * commands share the connection cnBD.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Diagnostics;
using System.IO;

namespace EvbeLio.BS.BD
{
    public class ArchivoInstitucionesBD : BaseBD 
    {
        /// <summary>
        /// Created anew at the start of each ProcesarArchivo call and used only to write that run's
        /// log file.
        /// </summary>
        private ArchivosSystemIO ArchivoIO;
        
        IDbConnection cnBD;
        IDbCommand dcIns, dcUpd, dcDel, dcSel;
        IDbDataAdapter daDatos, daFiltro;
        /// <summary>
        /// Public, and replaced on every ConsultarFiltro call, so it holds the result of the most
        /// recent query only.
        /// </summary>
        public DataSet dsFiltro;
        /// <summary>
        /// Rows affected by the last Insertar call; reset to 0 when that call throws.
        /// </summary>
        int rt=0;
        /// <summary>
        /// Creates one connection and builds every command on it; only the insert text is fixed
        /// here. Motor.CrearParam registers each named parameter and returns the placeholder text
        /// that is concatenated into the SQL. The values list follows the same order as the column
        /// list.
        /// </summary>
        public ArchivoInstitucionesBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
             
            dcIns.CommandText = " insert into  ARCHIVOINSTITUCIONES_TBS (CodArchivo, Codigo,Nombre,Direccion,Telefono,Estado, Tipo, EsSede, PadreInst, Calendario, Jornada, Resguardo, Etnia, ManejaDiscapacitados,Zona) " +
                                "values (" + Motor.CrearParam(dcIns, "CodArchivo") + "," + Motor.CrearParam(dcIns, "Codigo") + "," +  Motor.CrearParam(dcIns, "Nombre") +  "," + 
                                Motor.CrearParam(dcIns, "Direccion") + "," +  Motor.CrearParam(dcIns, "Telefono") + "," +  Motor.CrearParam(dcIns, "Estado") +  "," +  
                                Motor.CrearParam(dcIns, "Tipo") + "," +   Motor.CrearParam(dcIns, "EsSede") + "," +   Motor.CrearParam(dcIns, "PadreInst") +  "," +  
                                Motor.CrearParam(dcIns, "Calendario") + "," +   Motor.CrearParam(dcIns, "Jornada") +  "," +  Motor.CrearParam(dcIns, "Resguardo") + "," +  
                                Motor.CrearParam(dcIns, "Etnia") + "," +  Motor.CrearParam(dcIns, "ManejaDiscapacitados")  + "," +  Motor.CrearParam(dcIns, "Zona") +    ")";
        }

        /// <summary>
        /// Returns an empty string on success, "No se almaceno el registro" when the affected count
        /// is not 1, or the exception message. ProcesarArchivo treats any non-empty result as a
        /// failed line.
        /// </summary>
        public string Insertar(decimal CodArchivo,string Codigo,string Nombre,string Direccion,
                        string Telefono, string Estado,  string Tipo,
                          string EsSede,  string PadreInst,  string Calendario,
                        string Jornada, string Resguardo, string Etnia,  string ManejaDiscapacitados,
                        decimal Zona)
        {
            string mens = "";
            try
            {
                // Built before the permission call, so the text is ready for the trail; Nombre is
                // not part of it.
                string auditoria = CodArchivo.ToString() + " " + Codigo + " " +  Direccion  + " " + Telefono + " " +  Estado + " " +  Tipo + " " +
                          EsSede + " " +  PadreInst + " " +  Calendario + " " + Jornada + " " + Resguardo + " " + Etnia + " " +  ManejaDiscapacitados + " " + Zona.ToString();
                // Runs before any parameter is bound; if it throws, the catch returns the message
                // and no insert is executed.
                Motor.Seguridad.Permiso("ArchivoInstitucionesBS", "I");
                Motor.ValorParam(dcIns, "CodArchivo", CodArchivo);
                Motor.ValorParam(dcIns, "Codigo", Codigo);
                Motor.ValorParam(dcIns, "Nombre", Nombre);
                Motor.ValorParam(dcIns, "Direccion", Direccion);
                Motor.ValorParam(dcIns, "Telefono", Telefono);
                Motor.ValorParam(dcIns, "Estado", Estado);
                Motor.ValorParam(dcIns, "Tipo", Tipo);
                Motor.ValorParam(dcIns, "EsSede", EsSede);
                Motor.ValorParam(dcIns, "PadreInst", PadreInst);
                Motor.ValorParam(dcIns, "Calendario", Calendario);
                Motor.ValorParam(dcIns, "Jornada", Jornada);
                Motor.ValorParam(dcIns, "Resguardo", Resguardo);
                Motor.ValorParam(dcIns, "Etnia", Etnia);
                Motor.ValorParam(dcIns, "ManejaDiscapacitados", ManejaDiscapacitados);
                Motor.ValorParam(dcIns, "Zona", Zona);
                rt = Motor.EjecutarNoQuery(dcIns);
                // Exactly one affected row counts as success; any other count becomes the generic
                // failure message.
                if (rt == 1)
                {
                    mens = "";
                }
                else
                {
                    mens = "No se almaceno el registro";
                }
                // Written whether or not the count was 1, but skipped when any earlier step threw.
                Motor.Auditoria.Pista("BS", "ArchivoMABS", "I", auditoria);
                
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                rt = 0;
                mens = ex.Message;
            }
            return mens;
        }


        /// <summary>
        /// Empty-string arguments add no filter, and the date range applies only when both dates
        /// are given. Returns the first table of dsFiltro, or null on any error. Example:
        /// CodArchivo "7" with everything else empty appends " and ai.codarchivo = &lt;param&gt;"
        /// to the join condition.
        /// </summary>
        public DataTable ConsultarFiltro(string CodArchivo, string TipoArchivo, string FechaIni, string FechaFin)
        {

            try
            {
                string sentencias;
                sentencias = " select  ai.CodArchivo as Cod, ai.Codigo as Codigo,ai.Nombre as Nombre,ai.Direccion as Dirección, ai.Telefono as Teléfono,ai.Estado as Estado, ai.Tipo as Tipo, ai.EsSede as Es_Sede, " +
                             "               ai.PadreInst as Padre_Institucional,  ai.Calendario as Calendario, ai.Jornada as Jornada, ai.Resguardo as Resguardo, ai.Etnia as Etnia,  " +
                             "               ai.ManejaDiscapacitados as Discapacitados,ai.Zona as Zona, ar.FECHAPROCESAMIENTO as Fecha_Procesado " + 
                             "               from ArchivoInstituciones_tbs ai , archivoscargados_TBS ar " +
                             "   where ar.codarchivo = ai.codarchivo";
                // A new command starts with no parameters, so filters bound in an earlier call do
                // not carry over.
                dcSel = Motor.CrearCommand(cnBD);
                string filtro = "";

                if (CodArchivo != "")
                {
                    filtro = " and ai.codarchivo = " + Motor.CrearParam(dcSel, "CodArchivo");
                    Motor.ValorParam(dcSel, "CodArchivo", CodArchivo);
                }
                if (TipoArchivo != "")
                {
                    filtro = filtro + " and ar.CodTipo=  " + Motor.CrearParam(dcSel, "TipoArchivo");
                    Motor.ValorParam(dcSel, "TipoArchivo", TipoArchivo);
                }
                if (FechaIni != "" && FechaFin != "")
                {
                    // Both bounds go through to_date with a 'yyyy/mm/dd' mask, so
                    // FechaLocalANeutral must produce text in that form; BETWEEN includes both end
                    // dates.
                    filtro = filtro + " and ar.fechaprocesamiento  BETWEEN to_date(" + Motor.CrearParam(dcSel, "FechaIni") + ",'yyyy/mm/dd') and to_date(" + Motor.CrearParam(dcSel, "FechaFin") + ",'yyyy/mm/dd')";
                    Motor.ValorParam(dcSel, "FechaIni", Convertir.FechaLocalANeutral(FechaIni));
                    Motor.ValorParam(dcSel, "FechaFin", Convertir.FechaLocalANeutral(FechaFin));
                }
                sentencias = sentencias + filtro;
                dcSel.CommandText = sentencias;
                daFiltro = Motor.CrearDataAdapter(dcSel);
                dsFiltro = new DataSet();
                Motor.CargarDatos(dsFiltro, daFiltro, "Archivo");
                // Only writes the final SQL and row count to debug output; the result is the same
                // either way.
                if (dsFiltro.Tables[0].Rows.Count > 0)
                {
                    Debug.WriteLine(sentencias + "   " + dsFiltro.Tables[0].Rows.Count.ToString());
                }
           }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                return null;
            }
            return dsFiltro.Tables[0];

        }


        /// <summary>
        /// Returns "lines&amp;inserted&amp;rejected&amp;logpath". Example: 10 lines, 7 inserted and
        /// 3 rejected give "10&amp;7&amp;3&amp;" followed by the log path that CreateLog returned.
        /// Empty lines, rejected fields and failed inserts each add one to the rejected count.
        /// </summary>
        public string ProcesarArchivo(decimal CodArchivo,string sArchivo, string sSeparador)
        {
            ArchivoIO = new ArchivosSystemIO();
            string strLineaEntrada, sMensHistoria, retornoProceso;
           
            // Drops the last four characters, assumed to be an extension: "datos.txt" becomes
            // "datosSalida.txt". A name shorter than four characters throws here, outside the try.
            string fileSalida = sArchivo.Substring(0, sArchivo.Length - 4) + "Salida.txt";
            int contLinea = 0, contIncompletos = 0, contCompletos = 0;
            // Opened before the try, so an error opening the file reaches the caller instead of
            // the log.
            FileStream missuministros = File.OpenRead(sArchivo);
            // CreateLog returns the path it actually used, and all later log writes go there.
            fileSalida = ArchivoIO.CreateLog(fileSalida);
            ArchivoIO.AppendLog(DateTime.Now.ToString(), fileSalida);
            StreamReader legsuministros = new StreamReader(missuministros);

            try
            {
                // Peek returns -1 at end of stream, so the loop stops after the last line.
                while (legsuministros.Peek() > -1)
                {
                    contLinea++;
                    strLineaEntrada = legsuministros.ReadLine();
                    if (strLineaEntrada != "")
                    {
                        string[,] ArrayArchivo = new string[14, 4];
                        // A fresh layout for each line keeps values stored in column 3 from
                        // leaking into the next line.
                        ArrayArchivo = IniciarArray();
                        string[] vArrayArchivoRow = new string[14];
                        vArrayArchivoRow = ParsingRow(strLineaEntrada, sSeparador);
                        // Every accepted field sets this to true, and the first rejected field
                        // sets it to false and breaks. So it is true after the loop only when all
                        // 14 fields passed.
                        bool rowCompleto=false;
                        for (int lngPosicion = 0; lngPosicion < 14; lngPosicion++)
                        {
                            Debug.WriteLine("Valor Vector :" + vArrayArchivoRow[lngPosicion]);
                            // A null slot means the line had too few separators; ParsingRow leaves
                            // unfilled slots null.
                            if (vArrayArchivoRow[lngPosicion] != null)
                            {
                                if (ValidaNoNull(vArrayArchivoRow[lngPosicion].ToString()) == true)
                                {
                                    // The limit comes from column 0 of the layout; for example, a
                                    // 16-character Codigo fails its limit of 15.
                                    if (ValidaLongitud(vArrayArchivoRow[lngPosicion].ToString(), int.Parse(ArrayArchivo[lngPosicion, 0].ToString())))
                                    {
                                        // Fields marked "S" are stored as given; the others (only
                                        // Zona) must parse as a decimal.
                                        if (ArrayArchivo[lngPosicion, 1].ToString() == "S")
                                        {
                                            ArrayArchivo[lngPosicion, 3] = vArrayArchivoRow[lngPosicion].ToString();
                                            Debug.WriteLine("Longitud: " + ArrayArchivo[lngPosicion, 0] + " Tipo Dato: " + ArrayArchivo[lngPosicion, 1] + " Nombre: " + ArrayArchivo[lngPosicion, 2] + " Valor: " + ArrayArchivo[lngPosicion, 3]);
                                            rowCompleto = true;
                                        }
                                        else
                                        {
                                            decimal valor = GetvalorD(vArrayArchivoRow[lngPosicion].ToString());
                                            // GetvalorD returns -1 on a parse failure, so a field
                                            // that literally reads "-1" is also rejected here.
                                            if (valor != -1)
                                            {
                                                ArrayArchivo[lngPosicion, 3] = vArrayArchivoRow[lngPosicion].ToString();
                                                Debug.WriteLine("Longitud: " + ArrayArchivo[lngPosicion, 0] + " Tipo Dato: " + ArrayArchivo[lngPosicion, 1] + " Nombre: " + ArrayArchivo[lngPosicion, 2] + " Valor: " + ArrayArchivo[lngPosicion, 3]);
                                                rowCompleto = true;

                                            }
                                            else
                                            {
                                                sMensHistoria = "Linea " + contLinea.ToString() + ": El campo " + lngPosicion.ToString() + "  " + ArrayArchivo[lngPosicion, 2].ToString() + " No contiene un formato numerico ";
                                                ArchivoIO.AppendLog(sMensHistoria, fileSalida);
                                                contIncompletos++;
                                                rowCompleto = false;
                                                // Each break stops at the first bad field, so each
                                                // rejected line produces exactly one log entry and
                                                // one count.
                                                break;
                                            }
                                       }
                                    }

                                    else
                                    {
                                            sMensHistoria = "Linea " + contLinea.ToString() + ": El campo " + lngPosicion.ToString() + "  " + ArrayArchivo[lngPosicion, 2].ToString() + " Execede la longitud de " + ArrayArchivo[lngPosicion, 0].ToString();
                                            ArchivoIO.AppendLog(sMensHistoria, fileSalida);
                                            contIncompletos++;
                                            rowCompleto = false;
                                            break;
                                        }
                                }
                                else
                                {
                                    sMensHistoria = "Linea " + contLinea.ToString() + ": NO tiene valor en el campo " + lngPosicion.ToString() + " " + ArrayArchivo[lngPosicion, 2].ToString();
                                    ArchivoIO.AppendLog(sMensHistoria, fileSalida);
                                    contIncompletos++;
                                    rowCompleto = false;
                                    break;
                                }
                            }
                            else
                            {
                                sMensHistoria = "Linea " + contLinea.ToString() + ": NO tiene valor en el campo " + lngPosicion.ToString() + " " + ArrayArchivo[lngPosicion, 2].ToString();
                                ArchivoIO.AppendLog(sMensHistoria, fileSalida);
                                contIncompletos++;
                                rowCompleto = false;
                                break;
                            }
                        }
                        if (rowCompleto==true)
                        {
                            // Layout rows 0 to 13 map in order to Insertar's arguments from Codigo
                            // to Zona. Zona is parsed again with decimal.Parse, which already
                            // succeeded during validation.
                            string ocupacion = Insertar(CodArchivo, ArrayArchivo[0, 3].ToString(), ArrayArchivo[1, 3].ToString(), ArrayArchivo[2, 3].ToString(), ArrayArchivo[3, 3].ToString(),
                                            ArrayArchivo[4, 3].ToString(), ArrayArchivo[5, 3].ToString(), ArrayArchivo[6, 3].ToString(), ArrayArchivo[7, 3].ToString(), ArrayArchivo[8, 3].ToString(),
                                            ArrayArchivo[9, 3].ToString(), ArrayArchivo[10, 3].ToString(), ArrayArchivo[11, 3].ToString(), ArrayArchivo[12, 3].ToString(), decimal.Parse(ArrayArchivo[13, 3].ToString()));
                            // An empty string from Insertar means one row was stored.
                            if (ocupacion == "")
                            {
                                contCompletos++;

                            }
                            else
                            {
                                sMensHistoria = "Linea " + contLinea.ToString() + ": Error al insertar " + ocupacion;
                                ArchivoIO.AppendLog(sMensHistoria, fileSalida);
                                contIncompletos++;
                            }
                        }
                        
                    }
                    else
                    {
                        sMensHistoria = "Linea " + contLinea.ToString() + ": no contiene datos";
                        ArchivoIO.AppendLog(sMensHistoria, fileSalida);
                        contIncompletos++;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, so later lines are not read; the counts reached so
                // far are still returned.
                Debug.WriteLine(ex.ToString());
                ArchivoIO.AppendLog("Error en la linea " + contLinea.ToString() + " falla procesamiento motivo:" + ex.ToString(), fileSalida);
            }
            retornoProceso = contLinea.ToString() + "&" + contCompletos.ToString() + "&" + contIncompletos.ToString() + "&" + fileSalida;
            // Closing the file stream releases the input file. Exceptions inside the loop are
            // caught, so this line is still reached after them.
            missuministros.Close();
            missuministros = null;

            return retornoProceso;

        }
        /// <summary>
        /// True for any non-empty string, including one made only of spaces.
        /// </summary>
        protected bool ValidaNoNull(string NuevoValor)
        {
            if (NuevoValor != "")
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// The limit is inclusive: a value of exactly Longitud characters passes.
        /// </summary>
        protected bool ValidaLongitud(string NuevoValor, int Longitud)
        {
            if (NuevoValor.Length <= Longitud)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// decimal.Parse(string) uses the current culture, so whether "12.5" or "12,5" is accepted
        /// depends on the machine. Any parse failure returns -1.
        /// </summary>
        public decimal GetvalorD(string campo)
        {
            decimal valor;
            valor = 0;

            try
            {
                valor = decimal.Parse(campo);

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                valor = -1;
            }
            return valor;
        }


        /// <summary>
        /// Fills at most 14 slots. The first field is read at position 0, and each separator
        /// character starts the next one. Example: "A;B;;C" with ";" gives "A", "B", "", "C", then
        /// nulls. A fifteenth field would index past the array; the exception is caught and the
        /// slots filled so far are returned.
        /// </summary>
        protected string[] ParsingRow(string Row, string Separador)
        {
            string[] rowArchivo = new string[14];
            try
            {
                int rowLongitud = Row.Length, rowCont = 0;
                for (int i = 0; i < rowLongitud; i++)
                {
                    if (i == 0)
                    {
                        rowArchivo[rowCont] = GetCampo(Row, Separador, i);
                        rowCont++;
                    }
                    Debug.WriteLine(Row);
                    // Compares one character at a time, so a separator longer than one character
                    // never matches and the whole line lands in slot 0.
                    if (Row.Substring(i, 1).ToString() == Separador)
                    {
                       
                       // A separator at the very end of the line yields an empty last field,
                       // because GetCampo starts past the end and collects nothing.
                       rowArchivo[rowCont] = GetCampo(Row, Separador, i + 1);
                       
                       Debug.WriteLine("Valor vector pos " + rowCont.ToString() + " " + rowArchivo[rowCont].ToString());
                       rowCont++;
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return rowArchivo;


        }
        /// <summary>
        /// Collects characters from PosicionIni up to the next separator or the end of the line. A
        /// separator right at PosicionIni gives an empty string.
        /// </summary>
        protected string GetCampo(string Row, string Separador, int PosicionIni)
        {
            string semp = "";
            try
            {

                int rowLongitud = Row.Length;
                for (int i = PosicionIni; i < rowLongitud; i++)
                {
                    Debug.WriteLine(Row.Substring(i, 1).ToString());
                    if (Row.Substring(i, 1).ToString() != Separador)
                    {
                        semp = semp + Row.Substring(i, 1).ToString();
                    }
                    else
                    {
                        break;
                    }

                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return semp;
        }

        /// <summary>
        /// Each of the 14 rows holds the maximum length in column 0, the type ("S" for text, "N"
        /// for numeric) in column 1, the field name used in log messages in column 2, and the
        /// accepted value in column 3. The row order must match the argument order in the Insertar
        /// call in ProcesarArchivo.
        /// </summary>
        public string[,] IniciarArray()
        {
            string[,] Vector = new string[14, 4];
            Vector[0, 0] = "15";
            Vector[0, 1] = "S";
            Vector[0, 2] = "Codigo";
            Vector[0, 3] = "";

            Vector[1, 0] = "120";
            Vector[1, 1] = "S";
            Vector[1, 2] = "Nombre";
            Vector[1, 3] = "";

            Vector[2, 0] = "120";
            Vector[2, 1] = "S";
            Vector[2, 2] = "Direccion";
            Vector[2, 3] = "";

            Vector[3, 0] = "50";
            Vector[3, 1] = "S";
            Vector[3, 2] = "Telefono";
            Vector[3, 3] = "";

            Vector[4, 0] = "1";
            Vector[4, 1] = "S";
            Vector[4, 2] = "Estado";
            Vector[4, 3] = "";

            Vector[5, 0] = "1";
            Vector[5, 1] = "S";
            Vector[5, 2] = "Tipo";
            Vector[5, 3] = "";

            Vector[6, 0] = "1";
            Vector[6, 1] = "S";
            Vector[6, 2] = "EsSede";
            Vector[6, 3] = "";

            Vector[7, 0] = "15";
            Vector[7, 1] = "S";
            Vector[7, 2] = "PadreInst";
            Vector[7, 3] = "";

            Vector[8, 0] = "1";
            Vector[8, 1] = "S";
            Vector[8, 2] = "Calendario";
            Vector[8, 3] = "";
           
            Vector[9, 0] = "1";
            Vector[9, 1] = "S";
            Vector[9, 2] = "Jornada";
            Vector[9, 3] = "";

            Vector[10, 0] = "1";
            Vector[10, 1] = "S";
            Vector[10, 2] = "Resguardo";
            Vector[10, 3] = "";

            Vector[11, 0] = "1";
            Vector[11, 1] = "S";
            Vector[11, 2] = "Etnia";
            Vector[11, 3] = "";

            Vector[12, 0] = "1";
            Vector[12, 1] = "S";
            Vector[12, 2] = "ManejaDiscapacitados";
            Vector[12, 3] = "";

            // Zona is the only numeric field. With a length of 1, only a single character such as
            // "3" passes, so "12" is rejected.
            Vector[13, 0] = "1";
            Vector[13, 1] = "N";
            Vector[13, 2] = "Zona";
            Vector[13, 3] = "";

            return Vector;
        }
    }
}
