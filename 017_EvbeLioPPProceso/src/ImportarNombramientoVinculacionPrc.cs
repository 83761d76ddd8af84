/*
 * Imports a delimited flat file of appointment records and stores a text report of the result on a
 * petition. Inicializar must run first: it stores the parameters, sets the petition to in process
 * and downloads the file to disk. Ejecutar writes audit entries around EjecutarCargueMasivo, which
 * reads the file line by line and hands each line to ProcesarLinea. ProcesarLinea checks the field
 * count for action "I" and inserts through the shared VinculacionPrc. Each line's outcome and a
 * final summary go to an in-memory report, which is stored on the petition as a TXT file before
 * the petition is marked Terminado.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System;
using System.IO;
using System.Web;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Importar el archivo plano al proceso de nombramientos
    /// </summary>
    public class ImportarNombramientoVinculacionPrc
    {
        /// <summary>
        /// Data engine passed to the constructor; every BD and process object created here is built
        /// on it.
        /// </summary>
        private Motor motor;

        /// <summary>
        /// Rejection reason for the current line: cleared before each counted line, set by
        /// ProcesarLinea when it fails, and read back to build the rejected-line message.
        /// </summary>
        private string respuesta;
        /// <summary>
        /// Values stored by Inicializar. The characters of separador split each line, and accion
        /// chooses the branch in ProcesarLinea. peticion identifies the request whose status and
        /// result file are updated, and archivoDescargado is the local path that
        /// EjecutarCargueMasivo opens.
        /// </summary>
        private string separador;
        private string accion;
        private string archivoDescargado;
        private long codArchivo;
        private long peticion;
        /// <summary>
        /// Shared by EjecutarCargueMasivo and ProcesarLinea: created once before the read loop,
        /// used for every line, and disposed and cleared after it.
        /// </summary>
        private VinculacionPrc prcVinculacion;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Motor">Motor de datos</param>
        public ImportarNombramientoVinculacionPrc(Motor Motor)
        {
            motor = Motor;
        }

        /// <summary>
        /// Metodo que inicializa los atributos y el archivo fisico
        /// </summary>
        /// <param name="codArchivo"></param>
        /// <param name="separador"></param>
        /// <param name="peticion"></param>
        /// <param name="accion"></param>
        public void Inicializar(long codArchivo, string separador, long peticion, string accion)
        {
            string Destino = "";

            this.codArchivo = codArchivo;
            this.separador = separador;
            this.peticion = peticion;
            this.accion = accion;

            // Sets the petition to the in-process state with the text "Iniciando..." before any
            // file work.
            using (PeticionBD oPeticionBD = new PeticionBD(motor))
            {
                oPeticionBD.CambiarEstado(peticion, enumPeticionEstado.Proceso, "Iniciando...");
            }

            // Downloaded files go to an Archivos folder under the application's base directory.
            Destino = AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar + "Archivos" + Path.DirectorySeparatorChar;                       

            using (ArchivoBD archivo = new ArchivoBD(motor))
            {
                // The path returned by DescargarArchivoDisco is kept for EjecutarCargueMasivo, so
                // Inicializar must run before Ejecutar.
                archivoDescargado = archivo.DescargarArchivoDisco(codArchivo, Destino);
            }
        }

        /// <summary>
        /// Metodo que Ejecuta el proceso del cargue del archivo
        /// </summary>	
        public void Ejecutar()
        {
            // One audit entry is written before the import and one after it; if
            // EjecutarCargueMasivo throws, the closing entry is not written.
            string Descripcion = string.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}", peticion, "IMPARCHIVO", "Vinculacion Nombramiento");
            motor.Auditoria.Pista("IMP", "Importacion", "E", Descripcion);
            EjecutarCargueMasivo();

            Descripcion = string.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}", peticion, "IMPARCHIVO", "Vinculacion Nombramiento");
            motor.Auditoria.Pista("IMP", "Importacion", "E", Descripcion);
        }

        /// <summary>
        /// Metodo que ejecuta el cargue del archivo, llamado por Ejecutar()
        /// </summary>
        private void EjecutarCargueMasivo()
        {
            FileStream fStream;
            StreamReader sr;
            MemoryStream mStream = null;
         
            StreamWriter sw;

            string _registro;
            string sResultado;
            string sMensaje;

            int _numLineas=0;
            int _numRegInc=0;
            int _numRegAcp=0;

            //abrir el archivo
            fStream = System.IO.File.OpenRead(archivoDescargado); // Libreria de .net utilizada para abrir el archivo
            //leer el archivo
            mStream = new System.IO.MemoryStream();
            sw = new System.IO.StreamWriter(mStream);
            sr = new System.IO.StreamReader(fStream);

            //Instanciar el proceso de vinculacion
            prcVinculacion = new VinculacionPrc(motor);

            // Peek returns -1 at the end of the stream, so the loop reads every remaining line.
            while (sr.Peek() > -1)
            {
                _registro = sr.ReadLine();

                
                // Lines of zero or one character are skipped: they are neither counted nor
                // reported, so report numbers count only longer lines. Example: lines "x", data,
                // data are reported as Linea 1 and Linea 2.
                if (_registro.Length <= 1)
                {
                }
                else
                {
                    //limpiar la respuesta
                    respuesta = "";
                    //aumentar el numero de lineas
                    _numLineas = _numLineas + 1;

                    if (_registro != "")
                    {
                        // The petition status is updated for each counted line, e.g. "Procesando
                        // Linea:5".
                        using (PeticionBD poPeticionBD = new PeticionBD(motor))
                        {
                            poPeticionBD.CambiarEstado(peticion, enumPeticionEstado.Proceso, "Procesando Linea:" + _numLineas.ToString());
                        }

                        //procesar la linea
                        sResultado = "";

                        //se recibe el numero de vinculacion, y el numero de linea para la sección de escritura
                        if (ProcesarLinea(_registro, Convert.ToDecimal(_numLineas.ToString()), ref sResultado))
                        {
                            // Accepted lines are reported with that first field, e.g. "Linea 3 -
                            // 1045: Insertado".
                            sMensaje = "Linea " + _numLineas.ToString() + " - " + sResultado + ": Insertado";
                            //Escribir informacion de los registros
                            sw.WriteLine(sMensaje);
                            //aumentar el numero de registros insertados
                            _numRegAcp = _numRegAcp + 1;
                        }
                        else
                        {
                            // Rejected lines carry the reason left in respuesta, e.g. "Linea 4: La
                            // linea del archivo no tiene los campos requeridos".
                            sMensaje = "Linea " + _numLineas.ToString() + ": " + respuesta;
                            //Escribir informacion de los registros rechazados
                            sw.WriteLine(sMensaje);
                            _numRegInc = _numRegInc  + 1;
                        }
                    }
                    else
                    {
                        sMensaje = "Linea " + _numLineas.ToString() + ": no contiene datos";
                        //Escribir informacion de los registros rechazados
                        sw.WriteLine(sMensaje);
                        _numRegInc = _numRegInc + 1;
                    }
                }
            }
            //cerrar el StreamReader
            sr.Close();

            //eliminar la instancia del proceso de vinculacion
            prcVinculacion.Dispose();
            // The field is cleared after disposal so the disposed instance is not reused.
            prcVinculacion = null;

            //Información general
            sMensaje = "Registros Procesados: " + _numLineas.ToString() + " Aceptados: " + _numRegAcp.ToString() + " Rechazados: " + _numRegInc.ToString();
            // The summary line ends the report; e.g. 10 counted lines with 8 inserted gives
            // "Registros Procesados: 10 Aceptados: 8 Rechazados: 2". Flush moves the writer's
            // buffer into mStream before its length is checked and its content stored.
            sw.WriteLine(sMensaje);
            sw.Flush();

            //ESCRIBIR EL ARCHIVO DE TEXTO
            using (PeticionBD oPeticionBD = new PeticionBD(motor))
            {
                // When the memory stream holds text, it is stored against the petition as a TXT
                // file and the petition ends as Terminado; otherwise the petition ends as
                // Terminado with the no-data text.
                if (mStream.Length != 0)
                {
                   oPeticionBD.CambiarEstado(peticion, enumPeticionEstado.Proceso, "Insertando Archivo");

                    using (HerramientasReportes oHerramientasReportes = new HerramientasReportes(motor))
                    {
                        oHerramientasReportes.InsertarArchivo(peticion, mStream, "TXT");
                    }

                    //Actualizar información de la peticion
                    oPeticionBD.CambiarEstado(peticion, enumPeticionEstado.Terminado, "Archivo Procesado");
                }
                else
                    oPeticionBD.CambiarEstado(peticion, enumPeticionEstado.Terminado, "Archivo Procesado(Sin Datos)");
            }
            // Closing the writer also closes mStream, so this must stay after InsertarArchivo.
            sw.Close();
            //Cerrar el archivo original
            fStream.Close();
        }

        private bool ProcesarLinea(string linea, decimal dLinea, ref string codEmpleado)
        {            

            // GetUpperBound returns the last index, so 27 means exactly 28 fields (indices 0 to
            // 27); a line with 27 separators passes.
            const int iNumCampos = 27;

            //arreglo que almacena lo datos realizo el parse de el archivo
            string[] arrDatos;
            int iNumElementos;

            try
            {
                //cargar los valores de la linea en el array
                arrDatos = linea.Split(separador.ToCharArray());
                iNumElementos = arrDatos.GetUpperBound(0);
                
                //Verificar el parametro para saber si la aplicacion es de tipo adicionar o tipo modificar
                switch (accion)
                {
                    case "I":
                        if (iNumElementos != iNumCampos)
                        {
                            respuesta = "La linea del archivo no tiene los campos requeridos";
                            return false;
                        }
                        break;
                    case "U":
                        return false;
                    default:
                        respuesta = "El caso (I o U) no es válido, consulte a su proveedor";
                        return false;
                }

                //vacios
                string sNumvinculacion  = arrDatos[0].ToString().Trim();
                // The ref parameter receives the first field so the caller can name it in the
                // accepted message; it is set before the insert, so it is filled even when the
                // insert fails.
                codEmpleado =sNumvinculacion;
                string sCodVinculacion  = arrDatos[1].ToString().Trim();
                string sFecNombramiento = arrDatos[2].ToString().Trim();
                string sNumDocNombra    = arrDatos[3].ToString().Trim();
                string sFecDocNombra    = arrDatos[4].ToString().Trim();
                string sFecInicioNomi   = arrDatos[5].ToString().Trim();
                string sCodNomina       = arrDatos[6].ToString().Trim();
                string sCodUnidAdmi     = arrDatos[7].ToString().Trim();
                string sClaseNomi       = arrDatos[8].ToString().Trim();
                string sCodCargo        = arrDatos[9].ToString().Trim();
                string sTipLugarLab     = arrDatos[10].ToString().Trim();
                string sRefLugarLab     = arrDatos[11].ToString().Trim();
                string sMarca           = arrDatos[12].ToString().Trim();
                string sIndProvision    = arrDatos[13].ToString().Trim();
                string sCodCoberturaSer = arrDatos[14].ToString().Trim();
                string sSectorServ      = arrDatos[15].ToString().Trim();
                string sCodLugarLabRep  = arrDatos[16].ToString().Trim();
                string sPorTiempoSop    = arrDatos[17].ToString().Trim();
                string sCodModAutoServ  = arrDatos[18].ToString().Trim();
                string sIndRegimenLab   = arrDatos[19].ToString().Trim();
                string sTipGasto        = arrDatos[20].ToString().Trim();
                string sTipEscalafon    = arrDatos[21].ToString().Trim();

                //nullos
                object sIndCargo        = !string.IsNullOrEmpty(arrDatos[22].ToString()) ? (object)arrDatos[22] : DBNull.Value;
                object sCodUnidSal      = !string.IsNullOrEmpty(arrDatos[23].ToString()) ? (object)arrDatos[23] : DBNull.Value;
                object sFecValidSal     = !string.IsNullOrEmpty(arrDatos[24].ToString()) ? (object)arrDatos[24] : DBNull.Value;
                object sNumMesesSal     = !string.IsNullOrEmpty(arrDatos[25].ToString()) ? (object)arrDatos[25] : DBNull.Value;
                object sValIngBruto     = !string.IsNullOrEmpty(arrDatos[26].ToString()) ? (object)arrDatos[26] : DBNull.Value;
                object sIndLiquidar     = !string.IsNullOrEmpty(arrDatos[27].ToString()) ? (object)arrDatos[27] : DBNull.Value;

                //Llamar al proceso de la normalizacion del archivo
                try
                {
                    // Arguments are not in column order (e.g. field 4 is passed before field 3,
                    // and field 2 after field 20), so this call alone decides which column feeds
                    // which parameter.
                    prcVinculacion.InsertarNombramientoDesdeArchivo(
                          sNumvinculacion
                        , sCodVinculacion
                        , sFecDocNombra
                        , sNumDocNombra
                        , sCodUnidAdmi
                        , sCodNomina
                        , sRefLugarLab
                        , sMarca
                        , sIndProvision
                        , sCodLugarLabRep
                        , sCodCoberturaSer
                        , sCodModAutoServ
                        , sIndRegimenLab
                        , sTipLugarLab
                        , sFecInicioNomi
                        , sClaseNomi
                        , sSectorServ
                        , sCodCargo
                        , sPorTiempoSop
                        , sTipGasto
                        , sFecNombramiento
                        , sTipEscalafon
                        , sIndCargo
                        , sCodUnidSal
                        , sFecValidSal
                        , sNumMesesSal
                        , sValIngBruto
                        , sIndLiquidar
                        );
                    return true;
                }
                catch (ApplicationException ex)
                {
                    respuesta = ex.Message;
                    return false;
                }
            }
            catch (Exception ex)
            {
                respuesta = ex.Message;
                return false;
            }
        }
    }
}
