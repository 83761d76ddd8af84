/*
 * Imports a delimited text file of absence cancellations for a request (petición). Inicializar
 * marks the request as in process and downloads the stored file to disk, and Ejecutar then wraps
 * EjecutarImportaraAnulacionAusencia between two audit entries. Each line is split and checked by
 * ValidarCampos, which leaves the parsed employee, absence type, subtype and date in instance
 * fields, and then goes to AusenciaPrc.AnulacionAusenciaProceso. The vinculación and date range
 * that come back are collected and, after the loop, merged per vinculación into retroactive
 * novelty records. A per-line result report is built in memory and attached to the request, which
 * is then marked finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EvbeLio.SS.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.Modelo;
using EvbeLio.SS.Proceso;

namespace EvbeLio.SS.Proceso
{
    /// <summary>
    /// Keeps per-run and per-line state in fields, so one instance handles one request and its
    /// lines one at a time.
    /// </summary>
    public class ImportarAnularAusenciaPrc
    {
        private Motor Motor;

        /// <summary>
        /// Set by Inicializar, which must run before Ejecutar so that the file path, separator and
        /// request number are filled.
        /// </summary>
        private Int64 lCodArchivo;
        private Int64 lPeticion;
        private String sRespuesta;
        private String sArchivoDescargado;
        private String sSeparador;
        private String sAccion;

        private DateTime dtFechaOcurrencia;
        private DateTime dtFechaFin;
        private DateTime dtFechaIni;

        private object oProrrogaSecuencia = DBNull.Value;
        private object oCodDiagnosticoTipo = DBNull.Value;
        private object oRegistroMedico = DBNull.Value;
        private object oFechaSolicitudPermiso = DBNull.Value;
        private object oMotivoPermiso = DBNull.Value;
        private object oCodActoAdministrativo = DBNull.Value;
        private object oFechaActoAdministrativo = DBNull.Value;
        private object oNumeroActoAdministrativo = DBNull.Value;
        private object oFechaliquidacion = DBNull.Value;
        private object oDiasCosto = DBNull.Value;
        private object oCostoDiario = DBNull.Value;
        private object oObs = DBNull.Value;
        private object oNumeroIncapacidad = DBNull.Value;
        private object oEstado = DBNull.Value;
        private object oEsProrroga = DBNull.Value;
        private object oUsuario = DBNull.Value;
        private object oFechaOcurrencia = DBNull.Value;
        private object oCodSituacionLaboral = DBNull.Value;

        /// <summary>
        /// Written by ValidarCampos for the current line and read by
        /// bProcesarLineaImportarAnulacionAusencia. dNumVinculacion, dtFechaIni and dtFechaFin are
        /// instead filled through out parameters of AnulacionAusenciaProceso.
        /// </summary>
        private decimal dCodEmpleado = 0;
        private decimal dDiasCalendario = 0;
        private decimal dDiasHabiles = 0;
        private decimal dCodAusenciaTipo = 0;
        private decimal dCodAusenciaSubTipo = 0;
        private decimal dCodAusenciaEstado = 0;
        private decimal dNumVinculacion = 0;
        private object oOtraEntidad = DBNull.Value;
        private object oCodTipoEntidadExpide = DBNull.Value;
        private object oCodExde = DBNull.Value;
        private object oCodCiudadEntidad = DBNull.Value;
        private object oCodEntidad = DBNull.Value;
        private object oTipoEntidad = DBNull.Value;
        /// <summary>
        /// Read from configuration 6020 at the start of each import ("S" gives true, anything else
        /// false) and passed to every AnulacionAusenciaProceso call.
        /// </summary>
        private bool EsPlantaviabilizadaActiva = false;


        /// <summary>
        /// Gathers one entry for each successfully cancelled line of the run and is consumed after
        /// the loop to build the grouped retroactive records.
        /// </summary>
        private List<NovRetroactivoA_MCL> ModeloNovedad = new List<NovRetroactivoA_MCL>();

        public ImportarAnularAusenciaPrc(Motor Motor)
        {
            this.Motor = Motor;
        }

        /// <summary>
        /// Moves the request to the in-process state with the message "Iniciando..." and writes the
        /// stored file (lCodArchivo) into an "Archivos" folder under the application base
        /// directory. The resulting path is kept in sArchivoDescargado for Ejecutar.
        /// </summary>
        public void Inicializar(Int64 CodArchivo, String Separador, Int64 Peticion, String Accion)
        {

            lCodArchivo = CodArchivo;
            sSeparador = Separador;
            lPeticion = Peticion;
            sAccion = Accion;

            String sRutaPaquete;

            sRutaPaquete = System.AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar + "Archivos" + Path.DirectorySeparatorChar;

            using (PeticionBD oPeticionBD = new PeticionBD(Motor))
            {
                oPeticionBD.CambiarEstado(Peticion, enumPeticionEstado.Proceso, "Iniciando...");
            }

            using (ArchivoBD oArchivoBD = new ArchivoBD(Motor))
            {
                sArchivoDescargado = oArchivoBD.DescargarArchivoDisco(lCodArchivo, sRutaPaquete);
            }

        }

        /// <summary>
        /// If the import throws, the closing audit entry is not written, because nothing here
        /// catches the exception.
        /// </summary>
        public void Ejecutar()
        {

            String sParams;

            sParams = String.Format("Inicio Peticion={0}, CodProcesoGrupo={1}, Item={2}", lPeticion, "IMPARCHIVO", "Anular Ausencias - Otros");
            Motor.Auditoria.Pista("IMP", "Importacion", "E", sParams);

            EjecutarImportaraAnulacionAusencia(sArchivoDescargado, sSeparador, sAccion);

            sParams = String.Format("Fin Peticion={0}, CodProcesoGrupo={1}, Item={2}", lPeticion, "IMPARCHIVO", "Anular Ausencias - Otros");
            Motor.Auditoria.Pista("IMP", "Importacion", "E", sParams);
        }

        /// <summary>
        /// Reads the file twice. The first pass only counts non-empty lines so that the second pass
        /// can recognise the last one. Results, rejections and a final summary go to an in-memory
        /// text report that is stored on the request at the end.
        /// </summary>
        public void EjecutarImportaraAnulacionAusencia(String sArchivo, String sSeparador, String sAccion)
        {

            FileStream FsSalida;
            StreamWriter SwSalida;
            StreamReader STRreader;
            MemoryStream MSSalida = null;

            String sLinea, sResultadoLinea, sResultadoFinal;

            Int32 iLineasProcesadas, iLineasFallidas, iLineasImportadas, iLineasTotal, iLineaActual;

            iLineasProcesadas = 0;
            iLineasFallidas = 0;
            iLineasImportadas = 0;
            iLineasTotal = 0;
            iLineaActual = 0;

            FsSalida = File.OpenRead(sArchivo);
            MSSalida = new MemoryStream();
            SwSalida = new StreamWriter(MSSalida);
            EsPlantaviabilizadaActiva = Motor.LeerConfiguracion(6020, "N").ToString().Equals("S") ? true : false;

            StreamReader SR = new StreamReader(FsSalida);
            // iLineasTotal counts every non-empty line, including one-character lines that the
            // second pass skips.
            while (SR.Peek() > -1)
            {
                sLinea = SR.ReadLine();
                if (sLinea != "")
                    iLineasTotal++;
            }


            FileStream FsEntrada = File.OpenRead(sArchivo);
            STRreader = new StreamReader(FsEntrada);
            while (STRreader.Peek() > -1)
            {
                sLinea = STRreader.ReadLine();
                // Lines of zero or one character are skipped completely: they do not advance
                // iLineasProcesadas, so report line numbers count only the lines that are handled.
                if (sLinea.Length <= 1)
                {
                    continue;
                }
                // Cleared for each line so that a message reported for a rejection comes only from
                // this line's validation or exception.
                sRespuesta = "";
                iLineasProcesadas++;

                if (sLinea != "")
                {
                    iLineaActual++;

                    // The last line counted in the first pass loses a trailing control character
                    // before it is split.
                    if (iLineasTotal == iLineaActual && char.IsControl(sLinea[sLinea.Length - 1]))
                    {
                        sLinea = sLinea.Remove(sLinea.Length - 1);
                    }

                    sLinea = sLinea.Replace("\n", "");

                    // Updates the request status for every line, so progress such as "Procesando
                    // Linea:3" can be seen while the import runs.
                    using (PeticionBD oPeticionBD = new PeticionBD(Motor))
                    {
                        oPeticionBD.CambiarEstado(lPeticion, enumPeticionEstado.Proceso, "Procesando Linea:" + iLineasProcesadas.ToString());
                    }

                    // Reset so that a line that fails before the employee code is parsed reports
                    // employee 0 instead of the previous line's code.
                    dCodEmpleado = 0;

                    // True only when validation passed and the cancellation call returned without
                    // an exception. Otherwise sRespuesta holds the reason written in the report.
                    if (bProcesarLineaImportarAnulacionAusencia(sLinea, sSeparador, sAccion, decimal.Parse(iLineasProcesadas.ToString())))
                    {
                        sResultadoLinea = "Linea " + iLineasProcesadas.ToString() + ": " + dCodEmpleado.ToString() + " ---> Anulada";
                        SwSalida.WriteLine(sResultadoLinea);
                        iLineasImportadas++;
                    }
                    else
                    {
                        sResultadoLinea = "Linea " + iLineasProcesadas.ToString() + ": " + dCodEmpleado.ToString() + " ---> " + sRespuesta;
                        SwSalida.WriteLine(sResultadoLinea);
                        iLineasFallidas++;
                    }
                }
                else
                {
                    sResultadoLinea = "Linea " + iLineasProcesadas.ToString() + ": " + "no contiene datos";
                    SwSalida.WriteLine(sResultadoLinea);
                    iLineasFallidas++;
                }
            }
            STRreader.Close();
            sResultadoFinal = "Numero registros Procesados:" + iLineasProcesadas.ToString() + " Numero registros Importados:" + iLineasImportadas.ToString() + " Numero registros Rechachazados:" + iLineasFallidas.ToString();
            SwSalida.WriteLine(sResultadoFinal);
            SwSalida.Flush();

            // Merges the collected entries per vinculación, taking the earliest start and latest
            // end. For example, two lines for the same vinculación with ranges from day 1 to day
            // 10 and from day 5 to day 20 give one record from day 1 to day 20 in state "R",
            // inserted once.
            if (ModeloNovedad.Any())
            {
                var agrupar = ModeloNovedad.GroupBy(x => x.NUMVINCULACION).Select(g => new NovRetroactivoA_MCL
                {
                    NUMVINCULACION = g.Key,
                    FECHAINI = g.Min(x => x.FECHAINI), 
                    FECHAFIN = g.Max(x => x.FECHAFIN),
                    ESTADO = "R",
                }).ToList();

                foreach (var item in agrupar)
                {
                    using (var objBD = new AusenciaPrc(Motor))
                    {
                        objBD.InsertarNovRetroActivo(item);
                    }
                }
            }

            // The report is stored only when the memory stream holds data. In both cases the
            // request ends in the Terminado state.
            using (PeticionBD oPeticionBD = new PeticionBD(Motor))
            {
                if (MSSalida.Length != 0)
                {
                    oPeticionBD.CambiarEstado(lPeticion, enumPeticionEstado.Proceso, "Insertando Archivo");
                    using (HerramientasReportes oHerramientasReportes = new HerramientasReportes(Motor))
                    {
                        oHerramientasReportes.InsertarArchivo(lPeticion, MSSalida, "TXT");
                    }
                    oPeticionBD.CambiarEstado(lPeticion, enumPeticionEstado.Terminado, "Archivo Procesado");//proceso finalizado

                }

                else
                    oPeticionBD.CambiarEstado(lPeticion, enumPeticionEstado.Terminado, "Archivo Procesado(Sin Datos)");//proceso finalizado

            }


            SwSalida.Close();
            FsSalida.Close();

        }

        /// <summary>
        /// Splits with every character of sSeparador treated as a separator. A line with fewer than
        /// four fields makes ValidarCampos index past the array; that exception is caught below and
        /// its message becomes the line's rejection reason.
        /// </summary>
        private bool bProcesarLineaImportarAnulacionAusencia(String sLinea, String sSeparador, String sAccion, decimal dNumLinea)
        {

            String[] xSplit;
            Int32 iNumCampos;

            try
            {
                xSplit = sLinea.Split(sSeparador.ToCharArray());
                iNumCampos = xSplit.GetUpperBound(0);

                if (iNumCampos < 4 && iNumCampos > 4)
                {
                    sRespuesta = "La linea del archivo no tiene los campos requeridos.";
                    return false;
                }

                if (ValidarCampos(xSplit))
                {
                    // Runs only after ValidarCampos has set dCodEmpleado, dCodAusenciaTipo,
                    // dCodAusenciaSubTipo and dtFechaOcurrencia. The returned vinculación and
                    // dates are recorded for the grouped insert after the loop.
                    using (var objBD = new AusenciaPrc(Motor))
                    {
                        objBD.AnulacionAusenciaProceso(dCodEmpleado, dCodAusenciaTipo, dCodAusenciaSubTipo, dtFechaOcurrencia, out dtFechaIni, out dtFechaFin, out dNumVinculacion, EsPlantaviabilizadaActiva);
                        var NovedadRetroActivo = new NovRetroactivoA_MCL
                        {
                            NUMVINCULACION = dNumVinculacion,
                            FECHAINI = dtFechaIni,
                            FECHAFIN = dtFechaFin,
                            ESTADO = "R",
                        };
                        ModeloNovedad.Add(NovedadRetroActivo);
                    }
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                sRespuesta = e.Message;
                return false;
            }
            return true;

        }

        /// <summary>
        /// Checks the columns in order and stops at the first failure, setting sRespuesta. Column 0
        /// must be a numeric employee code found exactly once in Empleado_TPP, with exactly one
        /// vinculación in state 1. Column 1 must be an existing absence type equal to 5. Column 2
        /// must be an active subtype of that type equal to 24. Column 3 must parse through
        /// ConvertirFecha.
        /// </summary>
        private bool ValidarCampos(String[] xSplit)
        {
            UtilHGBD UtilHG = new UtilHGBD(Motor);
            AusenciaPrc oAusenciaPrc = new AusenciaPrc(Motor);
            // The entity fields are reset on every call so that values from an earlier line do not
            // carry over.
            oOtraEntidad = DBNull.Value;
            oCodTipoEntidadExpide = DBNull.Value;
            oCodCiudadEntidad = DBNull.Value;
            oCodEntidad = DBNull.Value;
            oTipoEntidad = DBNull.Value;
            //Para todos los campos requeridos.
            decimal dNumeroSi;
            decimal dSi = 1;
            bool bLineaValida = false;
            String sDatoActual = "";


            // Empleado
            sDatoActual = xSplit[0].ToString();
            if ((sDatoActual == "") || (!Validar.EsNumero(sDatoActual)))
            {
                sRespuesta = "Codigo de Empleado NO valido, el codigo no existe en la base de datos";
                return false;
            }
            else
            {
                dCodEmpleado = decimal.Parse(sDatoActual);
            }
            if (decimal.Parse(Motor.LeerEscalar("Select Count(*) From Empleado_TPP Where CodEmpleado =" + dCodEmpleado.ToString(), 0).ToString()) != 1)
            {
                sRespuesta = "Codigo de Empleado NO valido";
                return false;
            }
            if (decimal.Parse(Motor.LeerEscalar("Select Count(*) From Vinculacion_TPP Where CodVinculacionEstado = 1 AND CodEmpleado =" + dCodEmpleado.ToString(), 0).ToString()) != 1)
            {
                sRespuesta = "El Empleado NO cuenta con una vinculacion activa";
                return false;
            }

            // Tipo de Ausencia
            sDatoActual = xSplit[1].ToString();

            if ((sDatoActual == "") || (!Validar.EsNumero(sDatoActual)))
            {
                sRespuesta = "Codigo del tipo de ausencia NO es valido";
                return false;
            }
            else
            {
                dCodAusenciaTipo = decimal.Parse(sDatoActual);
            }

            if (!oAusenciaPrc.ExisteAusenciaTipo(dCodAusenciaTipo))
            {
                sRespuesta = "Codigo del tipo de ausencia NO es valido, el codigo no existe en la base de datos";
                return false;
            }

            if (!dCodAusenciaTipo.Equals(5M))
            {
                sRespuesta = "Codigo del tipo de ausencia No esta soportado en el proceso";
                return false;
            }

            // Subtipo de Ausencia
            sDatoActual = xSplit[2].ToString();

            if ((sDatoActual == "") || (!Validar.EsNumero(sDatoActual)))
            {
                sRespuesta = "Codigo del subtipo de ausencia NO es valido";
                return false;
            }
            else
            {
                dCodAusenciaSubTipo = decimal.Parse(sDatoActual);
            }

            if (!oAusenciaPrc.ExisteAusenciaSubTipoActiva(dCodAusenciaTipo, dCodAusenciaSubTipo))
            {
                sRespuesta = "Codigo del subtipo de ausencia NO es valido, el codigo no existe en la base de datos";
                return false;
            }

            if (!dCodAusenciaSubTipo.Equals(24M))
            {
                sRespuesta = "Codigo del subtipo de ausencia No esta soportado en el proceso";
                return false;
            }

            // Fecha de Ocurrencia
            sDatoActual = xSplit[3].ToString();
            // ConvertirFecha returns DateTime.MinValue on failure, so a value that cannot be
            // parsed is rejected here with a generic message.
            if ((sDatoActual == "") || (ConvertirFecha(sDatoActual).Equals(DateTime.MinValue)))
            {
                sRespuesta = "Es necesario una Fecha de Ocurrencia valida";
                return false;
            }
            else
            {
                dtFechaOcurrencia = ConvertirFecha(sDatoActual, "Fecha Ocurrencia");
            }
            // The second ConvertirFecha call sets sRespuesta if it fails, and that message rejects
            // the line.
            if (sRespuesta != "")
                return false;

            return true;

        }


        /// <summary>
        /// Reads fixed positions: characters 0–1 are the day, 3–4 the month and 6–9 the year. The
        /// characters at 2 and 5 are not checked. A part that is not numeric stays 0, and a short
        /// string makes Substring throw. Either way the catch sets sRespuesta with the field name
        /// and returns DateTime.MinValue.
        /// </summary>
        public DateTime ConvertirFecha(String Dato, String Campo = "")
        {

            Int32 iDia = 0, iMes = 0, iAnio = 0;

            try
            {
                if (Validar.EsNumero(Dato.Substring(0, 2))) iDia = Int32.Parse(Dato.Substring(0, 2));
                if (Validar.EsNumero(Dato.Substring(3, 2))) iMes = Int32.Parse(Dato.Substring(3, 2));
                if (Validar.EsNumero(Dato.Substring(6, 4))) iAnio = Int32.Parse(Dato.Substring(6, 4));

                return new DateTime(iAnio, iMes, iDia);
            }
            catch (Exception)
            {
                sRespuesta = "La " + Campo + " no es valida";
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Needs dCodEmpleado to be set first. It fails with a message when the employee has no
        /// vinculación in state 1, and otherwise stores that vinculación's NumVinculacion in
        /// dNumVinculacion.
        /// </summary>
        public bool ValidarNumeroVinculacion()
        {

            using (var VinculacionDet = new EvbeLio.PP.BD.VinculacionDetBD(Motor))
            {
                if (decimal.Parse(Motor.LeerEscalar("Select count(*) From Vinculacion_TPP where CodVinculacionEstado=1 and CodEmpleado=" + dCodEmpleado.ToString(), 0).ToString()) < 1)
                {
                    sRespuesta = "No existe Vinculacion Activa " + dCodEmpleado.ToString();
                    return false;
                }

                dNumVinculacion = decimal.Parse(Motor.LeerEscalar("Select NumVinculacion From Vinculacion_TPP Where CodVinculacionEstado=1 and CodEmpleado=" + dCodEmpleado.ToString(), 0).ToString());
            }
            return true;
        }
    }
}
