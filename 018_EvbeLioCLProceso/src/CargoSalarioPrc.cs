/*
 * Imports salary-by-position rows from an uploaded delimited text file into the database and
 * reports the result for each line. Inicializar must run first: it records the file code,
 * separator, request and action, marks the request as in progress and downloads the file to disk,
 * keeping its path in ArchivoDescargado. Ejecutar then writes start and end audit entries around
 * EjecutarCargueMasivo, which reads the file, validates and inserts each line through
 * bProcesarLineaEDCargueMasivo, and stores a text report against the request. Per-line values and
 * the report message travel through instance fields rather than return values, so one instance
 * handles one file at a time.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.IO;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
namespace EvbeLio.CL.Proceso
{
    public class CargoSalarioPrc
    {
        private CargoSalarioBD bdCargoSalario;
        private Motor Motor;
        /// <summary>
        /// Message for the current line. bProcesarLineaEDCargueMasivo sets it on every exit path,
        /// and EjecutarCargueMasivo reads it to build the report line.
        /// </summary>
        private string sRespuesta;
        private string sCodCargo;
        private string sGrado;
        private string Separador;
        private string Accion;
        DateTime dtFechaIni;
        /// <summary>
        /// Despite its prefix this holds text: the end date as read from the file, or the literal
        /// "null" when the field is empty. It is passed as-is to Insertar.
        /// </summary>
        string dtFechaFinal;
        decimal dSalario;
        decimal dSalarioAnt;
        decimal dCodEsquema;
        long CodArchivo;
        long Peticion;
        string ArchivoDescargado;

        public CargoSalarioPrc(Motor Motor)
        {
            this.Motor = Motor;
            bdCargoSalario = new CargoSalarioBD(Motor);
        }
        /// <summary>
        /// Must precede Ejecutar, which reads ArchivoDescargado and the separator, request and
        /// action stored here.
        /// </summary>
        public void Inicializar(long CodArchivo, string Separador, long Peticion, string Accion)
        {
            this.CodArchivo = CodArchivo;
            this.Separador = Separador;
            this.Peticion = Peticion;
            this.Accion = Accion;
            using (PeticionBD dbPeticion = new PeticionBD(Motor))
            {
                dbPeticion.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Iniciando...");
            }
            //Descrga Archivos a Disco
            string sDirectorio = AppDomain.CurrentDomain.BaseDirectory + System.IO.Path.DirectorySeparatorChar + "Archivos" + System.IO.Path.DirectorySeparatorChar;
            // The download target is an Archivos folder under the application base directory. The
            // returned path is the file that EjecutarCargueMasivo later opens.
            using (ArchivoBD bdArchivo = new ArchivoBD(Motor))
            {
                ArchivoDescargado = bdArchivo.DescargarArchivoDisco(CodArchivo, sDirectorio);
            }
        }
        /// <summary>
        /// The action stored by Inicializar becomes the case code, which
        /// bProcesarLineaEDCargueMasivo accepts only as "I".
        /// </summary>
        public void Ejecutar()
        {
            //Informa Inicio del Proceso a Auditoria
            string sMensaje = string.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}", Peticion, "IMPARCHIVO", "Cargo Salario");
            Motor.Auditoria.Pista("IMP", "Importacion", "E", sMensaje);
            //Lee el Archivo e importa los salarios por cargo
            EjecutarCargueMasivo(ArchivoDescargado, Separador, Accion);
            //Informa el Fin de proceso a Auditoria
            sMensaje = string.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}", Peticion, "IMPARCHIVO", "Cargo Salario");
            Motor.Auditoria.Pista("IMP", "Importacion", "E", sMensaje);
        }
        /// <summary>
        /// Reads lines until Peek reports the end of the stream and numbers every line, including
        /// empty ones, so report numbers match file line numbers. Each line produces one report
        /// entry, and the final summary counts all lines. For example, three lines of which one is
        /// empty, one valid and one invalid give Procesados 3, Importados 1, Rechazados 2.
        /// </summary>
        public void EjecutarCargueMasivo(string sArchivo, string sSeparador, string sCaso)
        {
            FileStream fs;
            StreamReader sr;
            StreamWriter sw;
            MemoryStream ms = null;
            string sLinea;
            string sMensaje;
            string sMensajeTotal;
            int iTotalLinea = 0;
            int iTotalRechazado = 0;
            int iTotalAceptado = 0;
            fs = File.OpenRead(sArchivo);
            // The report is built in memory and attached to the request only after the whole file
            // has been read.
            ms = new MemoryStream();
            sw = new StreamWriter(ms);
            sr = new StreamReader(fs);
            while (sr.Peek() > -1)
            {
                // Cleared for each line so a message from the previous line cannot leak into this
                // line's report entry.
                sRespuesta = "";
                iTotalLinea++;
                sLinea = sr.ReadLine();
                // Empty lines are rejected without touching the database. Lines holding only
                // whitespace are not empty and go through validation.
                if (sLinea != "")
                {
                    using (PeticionBD dbPeticion = new PeticionBD(Motor))
                    {
                        // Progress is written to the request before each non-empty line, so anyone
                        // watching the request can see which line is being processed.
                        dbPeticion.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Procesando Linea:" + iTotalLinea.ToString());
                    }
                    if (bProcesarLineaEDCargueMasivo(sLinea, sSeparador, sCaso, decimal.Parse(iTotalLinea.ToString())) == true)
                    {
                        sMensaje = "Linea " + iTotalLinea.ToString() + ": " + sRespuesta;
                        sw.WriteLine(sMensaje);
                        iTotalAceptado++;
                    }
                    else
                    {
                        sMensaje = "Linea " + iTotalLinea.ToString() + ": " + sRespuesta;
                        sw.WriteLine(sMensaje);
                        iTotalRechazado++;
                    }
                }
                else
                {
                    sMensaje = "Linea " + iTotalLinea.ToString() + ": no contiene datos";
                    sw.WriteLine(sMensaje);
                    iTotalRechazado++;
                }
            }
            sr.Close();
            sMensajeTotal = "Numero registros Procesados:" + iTotalLinea.ToString() + " Numero registros Importados:" + iTotalAceptado.ToString() + " Numero registros Rechachazados:" + iTotalRechazado.ToString();
            sw.WriteLine(sMensajeTotal);
            // Flush pushes the buffered report text into the MemoryStream. Without it ms.Length
            // could read zero and the stored report would be incomplete.
            sw.Flush();
            using (PeticionBD bdPeticion = new PeticionBD(Motor))
            {
                if (ms.Length != 0)
                {
                    bdPeticion.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Insertando Archivo");
                    using (HerramientasReportes herramientaReporte = new HerramientasReportes(Motor))
                    {
                        // The report is stored as a TXT file attached to the request before the
                        // request is marked Terminado.
                        herramientaReporte.InsertarArchivo(Peticion, ms, "TXT");
                    }
                    bdPeticion.CambiarEstado(Peticion, enumPeticionEstado.Terminado, "Archivo Procesado");
                }
                else
                {
                    bdPeticion.CambiarEstado(Peticion, enumPeticionEstado.Terminado, "Archivo Procesado(Sin Datos)");
                }
            }
            sw.Close();
            fs.Close();
        }
        /// <summary>
        /// Returns true only when the line passes every check and the insert succeeds. Any
        /// exception, including parse errors, is caught and turned into sRespuesta with a false
        /// result, so one bad line never stops the import.
        /// </summary>
        public bool bProcesarLineaEDCargueMasivo(string sLinea, string sSeparador, string sCaso, decimal dLinea)
        {
            string[] Campos;
            int Total;
            string sObjeto;
            try
            {
                // Each character of sSeparador acts as a separate delimiter. GetUpperBound gives
                // the last index, so Total == 6 means exactly seven fields: cargo, start date, end
                // date, salary, previous salary, grado and esquema.
                Campos = sLinea.Split(sSeparador.ToCharArray());
                Total = Campos.GetUpperBound(0);
                // Only action "I" is accepted; any other value rejects every line.
                switch (sCaso)
                {
                    case "I":
                        if ((Total == 6) == false)
                        {
                            sRespuesta = "La línea del archivo no tiene los campos requeridos.";
                            return false;
                        }
                        break;
                    default:
                        sRespuesta = "El Caso (I o U) no es válido, Consulte a su Proveedor";
                        return false;
                }
                sObjeto = Campos[0].ToString();
                if (sObjeto == "" || Validar.EsNumero(sObjeto) == false)
                {
                    sRespuesta = "El Código del Cargo no es valido";
                    return false;
                }
                else
                    sCodCargo = sObjeto;
                sObjeto = Campos[1].ToString();
                if (sObjeto == "" || Validar.EsFecha(sObjeto) == false)
                {
                    sRespuesta = "La Fecha Inicial no es valida";
                    return false;
                }
                else
                    dtFechaIni = Fecha.ParseFecha(sObjeto);
                sObjeto = Campos[2].ToString();
                // The end date is optional. When present it must be strictly later than the start
                // date, so an end date equal to the start date is rejected.
                if (sObjeto != "")
                {
                    if (Validar.EsFecha(sObjeto) == false)
                    {
                        sRespuesta = "La Fecha Final no es valida";
                        return false;
                    }
                    if (DateTime.Compare(Fecha.ParseFecha(sObjeto), Fecha.ParseFecha(Campos[1].ToString())) <= 0)
                    {
                        sRespuesta = "La Fecha Final es menor a la Fecha Inicial";
                        return false;
                    }
                    else
                        dtFechaFinal = sObjeto;
                }
                else
                    dtFechaFinal = "null";
                sObjeto = Campos[3].ToString();
                if (sObjeto == "" || Validar.EsNumero(sObjeto) == false)
                {
                    sRespuesta = "El Salario Básico no es valido";
                    return false;
                }
                else
                    dSalario = decimal.Parse(sObjeto);
                sObjeto = Campos[4].ToString();
                if (sObjeto == "" || Validar.EsNumero(sObjeto) == false)
                {
                    sRespuesta = "El Básico Anterior no es valido";
                    return false;
                }
                // The previous salary must be strictly below the new one. A salary of 1500 with a
                // previous salary of 1200 passes, while a previous salary of 1500 or 1600 is
                // rejected.
                if (decimal.Parse(sObjeto) >= decimal.Parse(Campos[3].ToString()))
                {
                    sRespuesta = "El Básico Anterior es mayor o igual al Básico que está intentando importar";
                    return false;
                }
                else
                    dSalarioAnt = decimal.Parse(sObjeto);
                sObjeto = Campos[5].ToString();
                if (sObjeto == "")
                {
                    sRespuesta = "El Grado no es valido";
                    return false;
                }
                else
                    sGrado = sObjeto;
                sObjeto = Campos[6].ToString();
                //Validar que el motor lea la configuracion del proceso:6226, si tiene activo o no esquema
                string ActivarEsquema = Motor.LeerConfiguracion(6226, "N");
                if (ActivarEsquema.Equals("S", StringComparison.OrdinalIgnoreCase))
                {
                    //Validar sCodEsquema
                    if (sObjeto == "" || Validar.EsNumero(sObjeto) == false)
                    {
                        sRespuesta = "El código esquema no es valido";
                        return false;
                    }
                    else
                        dCodEsquema = decimal.Parse(sObjeto);
                }
                using (CargoSalarioBD bd = new CargoSalarioBD(Motor))
                {
                    // Database checks run in this order: duplicate record for cargo, start date,
                    // grado, salary and esquema; then existence of the cargo; then existence of
                    // the esquema when enabled. The first failure sets the message.
                    if (bd.ValidarCargo(sCodCargo, dtFechaIni, sGrado, dSalario, dCodEsquema) == false)
                    {
                        sRespuesta = "Ya existe este registro en la base de Datos";
                        return false;
                    }
                    if (bd.ValidarCargoExiste(sCodCargo) == false)
                    {
                        sRespuesta = "El Código de Cargo no existe en la Base de Datos";
                        return false;
                    }
                    if (ActivarEsquema.Equals("S", StringComparison.OrdinalIgnoreCase))
                    {
                        if (bd.ValidarEsquema(dCodEsquema) == false)
                        {
                            sRespuesta = "El Código del esquema no existe en la Base de Datos";
                            return false;
                        }
                    }
                    try
                    {
                        // Insert errors are caught here so the database message becomes the report
                        // text for this line.
                        Insertar(sCodCargo, dtFechaIni, dtFechaFinal, dSalario, dSalarioAnt, sGrado, dCodEsquema);
                        sRespuesta = "Registro Importado";
                        return true;
                    }
                    catch (Exception exIns)
                    {
                        sRespuesta = exIns.Message;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                sRespuesta = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Opens its own CargoSalarioBD for each call. bProcesarLineaEDCargueMasivo passes the
        /// grado in the sCargo position and the previous salary as oBasicoAnt.
        /// </summary>
        public void Insertar(string sCodCargo, DateTime dtFechaIni, string sFechaFin, decimal dBasico, object oBasicoAnt, string sCargo, decimal dCodEsquema)
        {
            using (CargoSalarioBD bd = new CargoSalarioBD(Motor))
            {
                bd.Insertar(sCodCargo, dtFechaIni, sFechaFin, dBasico, oBasicoAnt, sCargo, dCodEsquema);
            }
        }

    }
}
