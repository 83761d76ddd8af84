/*
 * Loads teacher-need records from a delimited text file into necesidadesdocentes_tbs and reads
 * them back joined with their uploaded-file records. ProcesarArchivo reads the file line by line.
 * It splits each line into four fields through ParsingRow and GetCampo, checks each field's length
 * and numeric value with Getvalor, and passes valid rows to Insertar. Insertar runs the insert
 * command prepared in the constructor, with a permission check before it and an audit record after
 * it. Every rejected line is written to a companion log that CreateLog creates and AppendLog
 * extends, and the method returns the counts plus the log path. ConsultarFiltro builds its own
 * filtered join and leaves the result in the public dsFiltro.
 */
using System;
using System.IO;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Diagnostics;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// Clase NecesidadesDocentesBD
    /// </summary>
    public class NecesidadesDocentesBD : BaseBD
    {
        /// <summary>
        /// Typed dataset whose ArchivoNecesidades table GetDataSource returns. ConsultarFiltro
        /// replaces it with a new instance on every call, so a table reference taken before that
        /// call belongs to the discarded instance.
        /// </summary>
        private NecesidadesDocentes NDocentes;
        /// <summary>
        /// Single connection shared by every command built in the constructor and by the command
        /// ConsultarFiltro builds.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Reused by every Insertar call. Its parameters are created once in the constructor and
        /// only their values are rebound per call, so the names used in Insertar must match the
        /// names created there.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        /// <summary>
        /// Starts as the single-row select by CodArchivo that daDatos wraps. ConsultarFiltro
        /// reassigns this field to a new filter command, while daDatos keeps the command it was
        /// built with.
        /// </summary>
        private IDbCommand dcSel;
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Adapter and result set of the latest ConsultarFiltro call. dsFiltro is public, so
        /// callers can read the last result directly, and it is replaced with a new DataSet on each
        /// call.
        /// </summary>
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;
        /// <summary>
        /// Rows affected by the last Insertar: 1 on success, 0 after a zero-row insert or an
        /// exception. Inside the ProcesarArchivo loop a local string also named rt hides this
        /// field.
        /// </summary>
        private int rt = 0;

        /// <summary>
        /// Inicializa la instancia de capa de datos de la tabla Necesidades Docentes
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public NecesidadesDocentesBD(Motor MotorBD) : base(MotorBD)
        {

            NDocentes = new NecesidadesDocentes();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            //Asigna la instruccion sql para insertar datos del objeto NecesidadesDocentes
            dcIns.CommandText = " insert into necesidadesdocentes_tbs (CodArchivo,Ano,CodSecretaria,Cupo,SubtipoNecesidad) " +
            " values (" + Motor.CrearParam(dcIns, "CodArchivo") + ","
                + Motor.CrearParam(dcIns, "Ano") + ","
                + Motor.CrearParam(dcIns, "CodSecretaria") + ","
                + Motor.CrearParam(dcIns, "Cupo")  + ","
                + Motor.CrearParam(dcIns, "SubtipoNecesidad") + ")" ;

            //Asigna la instruccion sql para actualizar datos del objeto NecesidadesDocentes
            dcUpd.CommandText =  "update necesidadesdocentes_tbs set " +
                "   Ano=" + Motor.CrearParam(dcUpd, "Ano") + ", codsecretaria=" + Motor.CrearParam(dcUpd, "CodSecretaria") +
                ", Cupo=" + Motor.CrearParam(dcUpd, "Cupo") +
                ", SubtipoNecesidad = " + Motor.CrearParam(dcUpd, "SubtipoNecesidad") +
                "  where CodArchivo = " + Motor.CrearParam(dcUpd, "CodArchivo") ;

            // Update, delete and select are keyed only on CodArchivo, which ProcesarArchivo gives
            // to every line of the same file, so they match all rows loaded from that file.
            dcDel.CommandText = "Delete from necesidadesdocentes_tbs where CodArchivo = " + Motor.CrearParam(dcDel, "CodArchivo");

            //Asigna la instruccion sql para leer un registro del objeto NecesidadesDocentes
          dcSel.CommandText = " Select CodArchivo,Ano,CodSecretaria,Cupo,SubtipoNecesidad " +
              " from necesidadesdocentes_tbs " +
              " where CodArchivo = " + Motor.CrearParam(dcSel, "CodArchivo") ;
        }

        /// <summary>
        /// Filtra el archivo segun lo ingresado 
        /// </summary>
        /// <param name="CodArchivo">El codigo del Archivo</param>
        /// <param name="TipoArchivo">El tipo del Archivo</param>
        /// <param name="FechaIni">Fecha inicial de procesamiento</param>
        /// <param name="FechaFin">Fecha final de procesamiento</param>
        public DataTable ConsultarFiltro(string CodArchivo, string TipoArchivo, string FechaIni, string FechaFin)
        {
            // Any exception while building or running the query goes to the debug output and turns
            // into a null return, so callers have to check for null before using the table.
            try
            {
                
                NDocentes = new NecesidadesDocentes();
                // The base query joins each need row to its uploaded-file record and already has a
                // WHERE clause, which is why every optional filter below starts with and. The
                // aliases become the column names of the returned DataTable.
                string filtroNecesidades = " Select ne.CodArchivo as Cod_Archivo,ne.Ano as Año,ne.CodSecretaria as Cod_Secretaria,ne.Cupo as Cupo,ne.SubtipoNecesidad As T_Necesidad " +
                    "  from necesidadesdocentes_tbs ne , archivoscargados_TBS ar where ar.codarchivo = ne.codarchivo";
                string filtroWhere = "";

                // A fresh command is built per call, so parameters from an earlier filter do not
                // pile up. It replaces the constructor's select in the dcSel field.
                dcSel = Motor.CrearCommand(cnBD);
                // Each filter is added only when its argument differs from the empty string, so a
                // null argument still adds its condition and is bound as the value. Example:
                // CodArchivo 12 with TipoArchivo empty appends only the codarchivo condition.
                if(CodArchivo != "")
                {
                    filtroWhere = " and ne.codarchivo = " + Motor.CrearParam(dcSel, "CodArchivo", CodArchivo);
                }
                if(TipoArchivo != "")
                {
                    filtroWhere = filtroWhere + " and ar.CodTipo=  " + Motor.CrearParam(dcSel, "CodTipo", TipoArchivo);
                }
                // The date range is applied only when both ends are given, so one date alone adds
                // nothing. Each date goes through FechaLocalANeutral and then to_date with the
                // mask yyyy/mm/dd, so the converted text has to follow that mask. BETWEEN includes
                // both ends.
                if (FechaIni != "" && FechaFin != "")
                {
                    filtroWhere = filtroWhere + " and ar.fechaprocesamiento  BETWEEN to_date(" + Motor.CrearParam(dcSel, "FechaIni", EVROLIN.HG.Comun.Convertir.FechaLocalANeutral(FechaIni)) + ",'yyyy/mm/dd')" +
                     " and to_date(" + Motor.CrearParam(dcSel, "FechaFin", EVROLIN.HG.Comun.Convertir.FechaLocalANeutral(FechaFin)) + ",'yyyy/mm/dd')";
                }


                filtroNecesidades += filtroWhere;

                dcSel.CommandText = filtroNecesidades;
                daFiltro = Motor.CrearDataAdapter(dcSel);
                dsFiltro = new DataSet();
                // Rows are loaded into a table named Archivo in the DataSet created empty just
                // above, and that table is what Tables[0] returns.
                Motor.CargarDatos(dsFiltro, daFiltro, "Archivo");
                if (dsFiltro.Tables[0].Rows.Count > 0)
                {
                    Debug.WriteLine(filtroNecesidades + "   " +  dsFiltro.Tables[0].Rows.Count.ToString());

                }


            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                return null;
            }

            return dsFiltro.Tables[0];
        }

        public DataTable GetDataSource
        {
            get 
            {
                // Returns the table of whichever NecesidadesDocentes instance is held now.
                // ConsultarFiltro swaps that instance, so read this property again after each
                // filter call rather than keeping the table.
                return NDocentes.Tables["ArchivoNecesidades"]; 
            }
        }


        /// <summary>
        /// Inserta un registro de necesidades docentes
        /// </summary>
        /// <returns>Cadena vacia si se almaceno el registro, de lo contrario el motivo del error</returns>
        public string Insertar(decimal CodArchivo, decimal Ano, decimal CodSecretaria, decimal Cupo, decimal SubtipoNecesidad)
        {
            // The empty string means success. Any other text is the reason the row was not stored,
            // and ProcesarArchivo copies it into the log.
            string sColExcepcion = "";
            try
            {
                this.rt = 0;
                // The audit text joins CodArchivo, Ano, CodSecretaria and SubtipoNecesidad with
                // spaces; Cupo is left out. Example: 7, 1, 15 and 2 give the text 7 1 15 2.
                string sSentencia = CodArchivo.ToString() + " " + Ano.ToString() + " " +
                    CodSecretaria.ToString() + " " + SubtipoNecesidad.ToString();
                
                // The permission check is inside the try. If it throws, nothing is inserted and
                // the exception message becomes the return value.
                Motor.Seguridad.Permiso("NecesidadesDocentesBS", "I");
                Motor.ValorParam(dcIns, "CodArchivo", CodArchivo);
                Motor.ValorParam(dcIns, "CodSecretaria", CodSecretaria);
                Motor.ValorParam(dcIns, "Cupo", Cupo);
                Motor.ValorParam(dcIns, "Ano", Ano); 
                Motor.ValorParam(dcIns, "SubtipoNecesidad", SubtipoNecesidad);
                // Only exactly one affected row counts as success. Any other count returns the
                // fixed message below.
                this.rt = Motor.EjecutarNoQuery(dcIns);

                if (this.rt == 1)
                {
                    sColExcepcion = "";
                }
                else
                {
                    sColExcepcion = "No se almaceno el registro";
                }
                // The audit entry is written after a successful insert and after a zero-row
                // insert, but not once an exception was thrown. It uses ArchivoBS as its object
                // name, not the name given to the permission check.
                Motor.Auditoria.Pista("BS", "ArchivoBS", "I", sSentencia);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                // On an exception rt drops back to 0 and the message is returned, so Insertar
                // itself never throws to its caller.
                this.rt = 0;
                sColExcepcion = e.Message;
            }
            return sColExcepcion;
        }

        /// <summary>
        /// Crea un archivo de log para las validaciones resultantes del procesamiento de los archivos.
        /// </summary>
        /// <param name="PathFile">Archvio log a crear para mostrar las lineas que estan fallando</param>
        /// <returns>El string vacio cuando el archivo de log no se puedo crear</returns>
        public string CreateLog(string PathFile)
        {
            // Both branches end with an empty file at PathFile and return its path. An existing
            // file is deleted and recreated, so the log of an earlier run on the same input file
            // is discarded.
            try
            {
                if (File.Exists(PathFile))
                {
                    File.Delete(PathFile);
                    FileStream xfs = new FileStream(PathFile, FileMode.Create);
                    xfs.Close();
                    return PathFile;
                }

                FileStream fs = new FileStream(PathFile, FileMode.Create);
                fs.Close();
                // The existence check after closing confirms the file was made; if it is missing,
                // the empty string is returned.
                if (File.Exists(PathFile))
                    return PathFile;
                else
                    return "";
            }
            catch (Exception e)
            {
                // Failures such as a bad path or missing rights go to the console and return the
                // empty string, and ProcesarArchivo keeps that empty string as its log path.
                Console.WriteLine(DateTime.Now.ToString() + "Error creando log de instalacion. Revise los permisos de usuario");
                Console.WriteLine(e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Agrega al archivo de Log una cadena de texto que hace relacion al error producido durante el procesamiento del archivo
        /// </summary>
        /// <param name="cadena">String de notificacion</param>
        /// <param name="Log">Archivo de Log del procesamiento</param>
        public void AppendLog(string cadena, string Log)
        {
            try
            {
                // Each call opens the file in append mode, writes one line and closes it, so every
                // message is on disk before the next input line is handled.
                using (StreamWriter file = new StreamWriter(Log, true))
                {
                    file.WriteLine(cadena);
                    file.Close();
                }
            }
            catch (Exception e)
            {
                // Write errors, including an empty or invalid Log path, which StreamWriter rejects
                // with an exception, are printed to the console and swallowed. A failed log write
                // therefore never stops processing.
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Procesa el archivo que contiene los datos que se requieren alamacenar
        /// </summary>
        /// <param name="CodArchivo">Codigo del archivo cargado</param>
        /// <param name="sArchivo">archivo a procesar</param>
        /// <param name="sSeparador">Separador logico de los datos en una linea del archvio</param>
        /// <returns>Regresa la cadena de texto con los detalles del procesamiento del archvio indicado, separados por & cada campo informativo</returns>
        public string ProcesarArchivo(decimal CodArchivo, string sArchivo, string sSeparador)
        {
            string sLine, sMsg;
            string pResult;
            FileStream fs;
            StreamReader sr; 
            int _registros = 0;
            int _errores = 0;
            int _procesados = 0;


            // The input file is opened before the try block, so a missing or unreadable file
            // throws to the caller instead of being counted or logged.
            fs = File.OpenRead(sArchivo); 
            // Drops the last four characters, which cover a dot and a three-letter extension, and
            // appends Salida.txt, so datos.csv gives datosSalida.txt beside it. A path shorter
            // than four characters makes Substring throw here.
            string pathArchivoLog = sArchivo.Substring(0, sArchivo.Length - 4) + "Salida.txt";
            pathArchivoLog = this.CreateLog(pathArchivoLog);
            sr = new StreamReader(fs);

            try
            {
                // Peek returns -1 at end of stream, so the loop runs once per line, including a
                // last line with no newline.
                while (sr.Peek() > -1) // recorre el archivo
                {
                
                    // Increased before reading and for every line, blank ones included, so it is
                    // the 1-based line number shown in each log message.
                    _registros++;
                    sLine = sr.ReadLine();
                    // Only a truly empty line is logged as having no data. A line of spaces passes
                    // this test, Trim turns it into an empty row, ParsingRow returns four nulls,
                    // and the line is reported as incomplete.
                    if (sLine != "")
                    {
                        string[] Col = new string[4]; //Armo el vector con las columnas del archivo que se cargan la primera vez
                        Col = ParsingRow(sLine.Trim(),sSeparador); //obtengo las columnas del archivo

                       

                        //------------ VALIDACIONES ----
                        // Valido que en la fila en proceso tenga todas las columnas completas
                        if (Col[0] != null && Col[1] != null && Col[2] != null && Col[3] != null )
                        {
                                //valido que la columna 1 no este vacia y que el largo no sea mayor a 4 bytes
                                if (Col[0].ToString() != "")
                                {
                                    // Columns are checked in the order Ano, CodSecretaria, Cupo,
                                    // SubtipoNecesidad, each for non-empty text, a maximum length
                                    // of 4, 10, 10 and 2 characters, and a decimal value. The
                                    // first failure logs one message and counts one error, and
                                    // later columns are not checked. Length is measured on the raw
                                    // text, so 0007 passes but 00007 fails although both are 7.
                                    if (Col[0].ToString().Length <= 4)
                                    {
                                        // Getvalor reports a parse failure as -1, so a field whose
                                        // text is -1 is also reported as having the wrong format.
                                        decimal xAno = Getvalor(Col[0].ToString());
                                        if (xAno != -1)
                                        {
                                            //valido que la columna 2 no este vacia y que el largo no sea mayor a 10 bytes
                                            if (Col[1].ToString() != "")
                                            {
                                                if (Col[1].ToString().Length <= 10)
                                                {
                                                    decimal xCodSecretaria = Getvalor(Col[1].ToString());
                                                    if (xCodSecretaria != -1)
                                                    {
                                                        //valido que la columna 3 no este vacia y que el largo no sea mayor a 10 bytes
                                                        if (Col[2].ToString() != "")
                                                        {
                                                            if (Col[2].ToString().Length <= 10)
                                                            {
                                                                decimal xCupo = Getvalor(Col[2].ToString());
                                                                if (xCupo != -1)
                                                                {
                                                                    //valido que la columna 4 no este vacia y que el largo no sea mayor a 2 bytes
                                                                    if (Col[3].ToString() != "")
                                                                    {
                                
                                                                        if (Col[3].ToString().Length <= 2)
                                                                        {
                                    
                                                                            decimal xSubtipoNecesidad = Getvalor(Col[3].ToString());
                                                                            if (xSubtipoNecesidad != -1)
                                                                            {
                                                                                // Each valid line is inserted at once through
                                                                                // Insertar, so rows stored before a failing line
                                                                                // remain in the table.
                                                                                string rt = Insertar(CodArchivo,xAno, xCodSecretaria, xCupo, xSubtipoNecesidad);
                                                                                if(rt == "")
                                                                                {
                                                                                    _procesados++;
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Example log line for a zero-row insert: Linea 5:
                                                                                    // Error producido No se almaceno el registro.
                                                                                    sMsg = "Linea " + _registros.ToString() + ": Error producido " + rt;
                                                                                    this.AppendLog(sMsg, pathArchivoLog);
                                                                                    _errores++;

                                                                                }

                                                                            }
                                                                            else
                                                                            {
                                                                                sMsg = "Linea " + _registros.ToString() + ": Campo Subtipo Necesidad no tiene el formato correcto";
                                                                                this.AppendLog(sMsg, pathArchivoLog);
                                                                                _errores++;
                                                                            }

                                                                        }
                                                                        else
                                                                        {
                                                                            sMsg = "Linea " + _registros.ToString() + ": Campo Subtipo Necesidad  Tiene una mayor a 2 Bytes";
                                                                            this.AppendLog(sMsg, pathArchivoLog);
                                                                            _errores++;
                                                                        }

                                                                    }
                                                                    else
                                                                    {
                                                                        // Reached with an empty fourth field, for example
                                                                        // from a trailing separator: 7;15;30; gives an empty
                                                                        // Col[3].
                                                                        sMsg = "Linea " + _registros.ToString() + ": Campo Subtipo Necesidad  no se encontro";
                                                                        this.AppendLog(sMsg, pathArchivoLog);
                                                                        _errores++;
                                                                    }
                            
                                                                }
                                                                else
                                                                {
                                                                    sMsg = "Linea " + _registros.ToString() + ": Campo Cupo no tiene el formato correcto";
                                                                    this.AppendLog(sMsg, pathArchivoLog);
                                                                    _errores++;
                                                                }
                        
                                                            }
                                                            else
                                                            {
                                                                sMsg = "Linea " + _registros.ToString() + ": Campo Cupo Tiene una mayor a 10 Bytes";
                                                                this.AppendLog(sMsg, pathArchivoLog);
                                                                _errores++;
                                                            }

                                                        }
                                                        else
                                                        {
                                                            sMsg = "Linea " + _registros.ToString() + ": Campo Cupo no se encontro";
                                                            this.AppendLog(sMsg, pathArchivoLog);
                                                            _errores++;
                                                        }
     
                    
                                                    }
                                                    else
                                                    {
                                                        sMsg = "Linea " + _registros.ToString() + ": Campo Codigo Secretaria no tiene el formato correcto";
                                                        this.AppendLog(sMsg, pathArchivoLog);
                                                        _errores++;
                                                    }

                                                }
                                                else
                                                {
                                                    sMsg = "Linea " + _registros.ToString() + ": Campo Codigo Secretaria Tiene una mayor a 10 Bytes";
                                                    this.AppendLog(sMsg, pathArchivoLog);
                                                    _errores++;
                                                }

                                            }
                                            else
                                            {
                                                sMsg = "Linea " + _registros.ToString() + ": Campo Codigo Secretaria no se encontro";
                                                this.AppendLog(sMsg, pathArchivoLog);
                                                _errores++;
                                            }
     
                    
                                        }
                                        else
                                        {
                                            sMsg = "Linea " + _registros.ToString() + ": Campo Año no tiene el formato correcto";
                                            this.AppendLog(sMsg, pathArchivoLog);
                                            _errores++;
                                        }
   
                                    }
                                    else
                                    {
                                        sMsg = "Linea " + _registros.ToString() + ": Campo Año Tiene una mayor a 4 Bytes";
                                        this.AppendLog(sMsg, pathArchivoLog);
                                        _errores++;
                                    }

                                }
                                else
                                {
                                    sMsg = "Linea " + _registros.ToString() + ": Campo Año no se encontro";
                                    this.AppendLog(sMsg, pathArchivoLog);
                                    _errores++;
                                }

                        }
                        else
                        {
                            // Reached when the line has fewer than three separators, because
                            // ParsingRow leaves the missing fields null. For example, 7;15;30
                            // leaves Col[3] null.
                            sMsg = "Linea " + _registros.ToString() + ": no contiene los campos completos";
                            this.AppendLog(sMsg, pathArchivoLog);
                            _errores++;
                        }
       

                    }
                    else
                    {
                        sMsg = "Linea " + _registros.ToString() + ": no contiene datos";
                        this.AppendLog(sMsg, pathArchivoLog);
                        _errores++;
                    }

                }

            }
            catch (Exception e)
            {
                // An exception ends the loop, so the rest of the file is not read and the returned
                // counts cover only the lines handled up to then.
                Debug.WriteLine(e.ToString());
                this.AppendLog("Error en la linea " + _registros.ToString() + " falla procesamiento motivo:"+ e.ToString(), pathArchivoLog);

            }

            // Result format is registros&procesados&errores&log path, for example
            // 10&8&2&datosSalida.txt. Every completed line increases exactly one of procesados or
            // errores, so the first number equals the sum of the other two unless an exception
            // stopped the loop. The last part is empty when CreateLog failed.
            pResult = _registros.ToString() + "&" +  _procesados.ToString() + "&" + _errores.ToString() + "&" + pathArchivoLog ;
            // Closing the FileStream also releases the file the StreamReader was reading.
            fs.Close();
            fs = null;
            return pResult; 
        }

        /// <summary>
        /// Field 0 is read from position 0, and each separator found fills the next field with the
        /// text after it, read by GetCampo. Example: 7;;30;2 gives 7, empty, 30, 2, and ;15;30;2
        /// gives empty, 15, 30, 2. A fifth field makes the write to index 4 throw; the exception is
        /// caught below, so the first four fields are returned and the rest is ignored.
        /// </summary>
        protected string[] ParsingRow(string Row, string Separador)
        {
            //Separa por campos la cadena que llega en Row
            string[] Cadena = new string[4];
            try
            {
                int lon = Row.Length;
                int i = 0;

                // An empty Row skips the loop, and all four fields stay null.
                for (int j = 0; j < lon; j++)
                {
                    if (j == 0)
                    {
                        Cadena[i] = GetCampo(Row, Separador, j);
                        i++;
                    }

                    Debug.WriteLine(Row);
                    // Separador is compared with one character of Row at a time. A separator
                    // longer than one character never matches, so the whole row ends up in field
                    // 0.
                    if (Row.Substring(j, 1).ToString() == Separador)
                    {
                        Cadena[i] = GetCampo(Row, Separador, j + 1);

                        Debug.WriteLine("Valor vector pos " + i.ToString() + " " + Cadena[i].ToString()); 
                        i++;
                    }
                }

            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
            }

            return Cadena;
        }

        /// <summary>
        /// Collects characters from PosicionIni up to, but not including, the next separator or the
        /// end of Row. A PosicionIni equal to Row.Length, as after a trailing separator, returns
        /// the empty string.
        /// </summary>
        protected string GetCampo(string Row, string Separador, int PosicionIni)
        {
            string ret = "";
            try
            {
                int lon = Row.Length;

                for (int j = PosicionIni; j < lon; j++)
                {
                    Debug.WriteLine(Row.Substring(j, 1).ToString());
                    if (Row.Substring(j, 1).ToString() != Separador)
                    {
                        ret = ret + Row.Substring(j, 1).ToString();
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

            return ret;
        }

        /// <summary>
        /// Transforma  string a decimal
        /// </summary>
        /// <param name="campo">Cadena a convertir</param>
        /// <returns>Devuelve el valor de la conversion o -1 si no es valida</returns>
        public decimal Getvalor(string campo)
        {
            decimal ret;
            ret = 0;
            try
            {
                // decimal.Parse follows the current culture's number format, so the accepted
                // decimal and group separators depend on the machine. Null, empty, non-numeric or
                // out-of-range text lands in the catch and yields -1.
                ret = decimal.Parse(campo);

            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                ret = -1;
            }

            return ret;
        }
    }
}
