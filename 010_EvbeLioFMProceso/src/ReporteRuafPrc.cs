/*
 * Builds RUAF novelty files for annex 1, 2 or 4 by comparing a comma-separated annex file,
 * downloaded from the NAS repository, with affiliate rows loaded from the database. Inicializar
 * must run first to store the process code, annex number, input file name and reporting period.
 * Ejecutar then picks the annex and records the running, finished or failed state through
 * ProcesoEstadoPrc. Each annex method parses the file into an instance list and classifies every
 * database row as absent from the file or as changed in state. It writes one text file per
 * non-empty category under a timestamped folder, compresses that folder and registers the zip
 * through ReporteRuafBD. Annex 4 first maps each row into a GlosarioAnexo4_MFM whose fields feed
 * its line builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.IO;
using System.IO.Compression;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// One instance holds the parameters and parsed file rows of a single run, so Inicializar and
    /// Ejecutar are meant to be called on the same object.
    /// </summary>
    public class ReporteRuafPrc : BasePrc, IProcesoFM
    {
        #region Variables

        /// <summary>
        /// Records state transitions "P", "T" and "E" for _codProceso; it is disposed and nulled in
        /// Dispose.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private ReporteRuafBD _reporteRuafBD;
        private long _codProceso;
        /// <summary>
        /// Selects the branch in Ejecutar; only 1, 2 and 4 have a report, and any other value ends
        /// the run in state "E".
        /// </summary>
        private decimal _anexo;        
        /// <summary>
        /// Name of the input annex file, looked up inside _rutaRUAF by CargarArchivoAnexo.
        /// </summary>
        private string _nombreArchivo;
        /// <summary>
        /// Used only in the header line written by CrearArchivoPlano, formatted as yyyy-MM-dd.
        /// </summary>
        private DateTime _fechaInicio;
        /// <summary>
        /// Used in the header line and in every output file name, formatted as yyyyMMdd.
        /// </summary>
        private DateTime _fechaFin;
        private readonly RepositorioNASPrc _repositorioNASPrc;
        /// <summary>
        /// Parsed rows of the annex 1 input file, searched once per database row by affiliate ID;
        /// the three lists are appended to on each run and are never cleared.
        /// </summary>
        List<ReporteRUAF_MFM> _listaRUAF = new();
        List<ReporteRUAFAnexo2_MFM> _listaRUAFAnexo2 = new();
        List<ReporteRUAFAnexo4_MFM> _listaRUAFAnexo4 = new();
        /// <summary>
        /// Repository folder used both to download the input file and as the parent of the
        /// timestamped output folder and its zip.
        /// </summary>
        string _rutaRUAF = "AnexoRUAF";

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Both database helpers are built on the same Motor handed to the base class, so they work
        /// through the same engine.
        /// </summary>
        public ReporteRuafPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _reporteRuafBD = new ReporteRuafBD(Motor);
            _repositorioNASPrc = new RepositorioNASPrc();
        }

        #endregion Constructor

        #region Finalize

        /// <summary>
        /// Realiza las tareas definidas como terminar, liberar, o restablecer recursos no administrados
        /// </summary>
        /// <param name="disposing">Sí es true libera los recursos administrados y no administrados.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed helpers are disposed only on explicit disposal, while the references are set
            // to null on both paths before the base class runs its own cleanup.
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _reporteRuafBD.Dispose();
            }
            _procesoEstadoPrc = null;
            _reporteRuafBD = null;

            base.Dispose(disposing);
        }

        #endregion Finalize

        #region Proceso

        #region Métodos Públicos 
        /// <summary>
        /// Reads the parameters by position: 0 is the annex number as decimal, 1 the file name, 2
        /// the period start and 3 the period end. The direct casts throw InvalidCastException if a
        /// value has another runtime type, and this happens outside the try block of Ejecutar, so
        /// nothing is logged to the process state.
        /// </summary>
        public void Inicializar(long codProceso, List<EvbeLio.FM.Modelo.ProcesoFMParametro> parametros)
        {
            this._codProceso = codProceso;
            this._anexo = (decimal)parametros.ValorParametro(0);            
            this._nombreArchivo = (string)parametros.ValorParametro(1);
            this._fechaInicio = (DateTime)parametros.ValorParametro(2);
            this._fechaFin = (DateTime)parametros.ValorParametro(3);
        }

        /// <summary>
        /// Ejecuta un proceso como una tarea
        /// </summary>
        /// <param name="obj">Información del proceso a ejecutar</param>
        public void Ejecutar(object obj)
        {
            // The argument is ignored; the run uses only the values stored by Inicializar.
            this.Ejecutar();
        }

        /// <summary>
        /// Never rethrows: every failure ends as state "E" with the exception message and progress
        /// 100, so callers learn the outcome only through the process state.
        /// </summary>
        public void Ejecutar()
        {
            try
            {
                // Prefix for every state message; annex 2, for example, gives "Proceso Reporte
                // RUAF = Anexo2".
                string mensajeLogProceso = "Proceso Reporte RUAF = Anexo" + _anexo;

                // State "P" is written before the input file is read, so a crash during download
                // or parsing still leaves a started process that the catch blocks move to "E".
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeLogProceso + ". Inicio Proceso");
                // The decimal is compared with the integer cases by value, so 4.0 selects annex 4;
                // a value such as 3 reaches the default and its ApplicationException is handled by
                // the first catch.
                switch (_anexo)
                {
                    case 1:
                        {
                            CrearReporteRUAFAnexo1();
                            break;
                        }
                    case 2:
                        {
                            CrearReporteRUAFAnexo2();
                            break;
                        }
                    case 4:
                        {
                            CrearReporteRUAFAnexo4();
                            break;
                        }
                    default:
                        throw new ApplicationException($"No se encuenta un anexo con codigo {_anexo}");
                }
                // Reached only when the annex method finishes without an exception; it marks the
                // process "T" with progress 100.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", $"{mensajeLogProceso}. Finaliza Creación reporte RUAF Anexo{_anexo}", 100);

            }
            catch (ApplicationException exep)
            {
                // Business errors, including an unknown annex, are recorded only in the process
                // state and are not sent to UtilHG.EventoCatch.
                string resultado = UtilHGPrc.ObtenerCadenaMensajeException(exep);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + resultado + ".", 100);
            }
            catch (Exception e)
            {
                string resultado = UtilHGPrc.ObtenerCadenaMensajeException(e);
                // Any other failure, such as a FormatException from Convert.ToDateTime or an
                // IndexOutOfRangeException from a short line, is also passed to UtilHG.EventoCatch
                // before the state is set.
                UtilHG.EventoCatch(e);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + resultado + ".", 100);
            }
        }        

        #endregion Métodos Públicos 

        #region Métodos Privados 

        #region RUAF Anexo 1

        private void CrearReporteRUAFAnexo1()
        {
            // The downloaded stream is wrapped by the using StreamReader below and is released
            // when the method ends.
            var streamAnexo1 = CargarArchivoAnexo(_nombreArchivo);
            string lineaArchivo = "";

            using StreamReader sr = new(streamAnexo1);
            // Peek returns -1 only at end of stream, so every line is read, including a last line
            // without a newline.
            while (sr.Peek() >= 0)
            {
                lineaArchivo = sr.ReadLine();
                // Plain comma split with no quoting, so a comma inside a name shifts every later
                // column. A line with fewer than 23 fields, including a blank one, throws and
                // aborts the whole report, and dates are parsed with the current culture.
                string[] dataRegistro = lineaArchivo.Split(','); 

                _listaRUAF.Add(new ReporteRUAF_MFM
                {
                    TipoIdentificacionAfiliado = dataRegistro[0],
                    NumeroIdentificacionAfiliado = dataRegistro[1],
                    CodigoSexo = dataRegistro[2],
                    FechaNacimientoAfiliado = Convert.ToDateTime(dataRegistro[3]),
                    PrimerApellidoAfiliado = dataRegistro[4],
                    SegundoApellidoAfiliado = dataRegistro[5],
                    PrimerNombreAfiliado = dataRegistro[6],
                    SegundoNombreAfiliado = dataRegistro[7],
                    CodigoDepartamentoResidencia = dataRegistro[8],
                    CodigoMunicipioResidencia = dataRegistro[9],
                    FechaAfiliacionEntidad = Convert.ToDateTime(dataRegistro[10]),
                    AfiliacionSubsidiada = dataRegistro[11],
                    CodigoEntidad = dataRegistro[12],
                    NombreEntidad = dataRegistro[13],
                    CodigoTipoCotizante = dataRegistro[14],
                    EstadoAfiliacion = dataRegistro[15],
                    TipoIdentificacionAportante = dataRegistro[16],
                    NumeroIdentificacionAportante = dataRegistro[17],
                    DigitoVerificacionAportante = dataRegistro[18],
                    FechaVinculacionAportante = Convert.ToDateTime(dataRegistro[19]),
                    AportanteActivo = dataRegistro[20],
                    DatosBasicosCertificados = dataRegistro[21],
                    AportanteSeEncuentraAlDia = dataRegistro[22]
                });

            }
            // PNPA collects rows active in the file but inactive in the database, PNPE the
            // reverse, and PMPP database rows whose document number is absent from the file.
            List<string> dataPNPA = new();
            List<string> dataPNPE = new();
            List<string> dataPMPP = new();

            List<ReporteRuaf_M> listaDataDB = _reporteRuafBD.CargarDetalleAfiliados(1);
            
            foreach (ReporteRuaf_M itemDB in listaDataDB)
            {
                // Linear search for each database row; when the file repeats a document number
                // only the first row is compared. File rows with no database match produce no
                // output.
                ReporteRUAF_MFM modeloAnexoCargue = _listaRUAF.FirstOrDefault(x => x.NumeroIdentificacionAfiliado == itemDB.NUMERODOCUMENTO);
                if (modeloAnexoCargue == null)
                {
                    dataPMPP.Add(CrearCadenaPMPP(itemDB));
                }
                else
                {
                    // Only the pairs file "1"/database "0" and file "0"/database "1" produce a
                    // line; equal flags or any other values are skipped. For example,
                    // AportanteActivo "1" with ACTIVO "0" adds a PNPA line.
                    if (modeloAnexoCargue.AportanteActivo == "1" && itemDB.ACTIVO == "0")
                    {
                        dataPNPA.Add(CrearCadenaPNPA(modeloAnexoCargue, itemDB));
                    }
                    else if (modeloAnexoCargue.AportanteActivo == "0" && itemDB.ACTIVO == "1")
                    {
                        dataPNPE.Add(CrearCadenaPNPE(modeloAnexoCargue, itemDB));
                    }
                }

            }

            // Gives a folder name of the form yyyyMMdd-HHmmss-Anexo1, placed under _rutaRUAF.
            string localDirectorio = CrearSubDirectorio("Anexo1");
            string localFisico = Path.Combine(_rutaRUAF, localDirectorio);

            // A file is written only for a non-empty category, and each name embeds _fechaFin. The
            // folder is still compressed and registered when all three lists are empty.
            if (dataPNPA.Count > 0) CrearArchivoPlano(dataPNPA, localFisico, $"RUA250PNPA{_fechaFin:yyyyMMdd}NI000860525148CORES004.txt");
            if (dataPNPE.Count > 0) CrearArchivoPlano(dataPNPE, localFisico, $"RUA250PNPE{_fechaFin:yyyyMMdd}NI000860525148CORES004.txt");
            if (dataPMPP.Count > 0) CrearArchivoPlano(dataPMPP, localFisico, $"RUA250PMPP{_fechaFin:yyyyMMdd}NI000860525148CORES004.txt");
            // Must run after all files are written; the zip name registered below is the folder
            // name plus ".zip".
            _repositorioNASPrc.ComprimirDocumentos(_rutaRUAF, localDirectorio);
            string localNombreZip = localDirectorio + ".zip";
            // Registers the zip against the process code together with the base folder and the
            // annex label.
            this._reporteRuafBD.GuardarArchivoAnexo((decimal)this._codProceso, _rutaRUAF, localNombreZip, "Anexo1");
        }

        #region Metodos Crear Cadenas Anexo 1

        /// <summary>
        /// Crear Estructura PNPA para Anexo 1
        /// </summary>
        /// <param name="modelo"></param>
        private string CrearCadenaPNPA(ReporteRUAF_MFM modeloRuaf, ReporteRuaf_M modelo)
        {            
            // Dots are removed from the document type, so "C.C." becomes "CC"; every field of this
            // line comes from the database row.
            var datos = $"2,RES004,{modelo.TIPODOCUMENTO.Replace(".", "")},{modelo.NUMERODOCUMENTO},"; //2,RES004,CC,
            datos += $"{modelo.APELLIDO1},{modelo.APELLIDO2},{modelo.NOMBRE1},{modelo.NOMBRE2},P04,"; //Cedula
            // RETIROFECHA appears before and after CAUSARETIRO using the default ToString, which
            // depends on culture, unlike the yyyy-MM-dd dates of PMPP; a run of empty trailing
            // fields follows.
            datos += $"{modelo.RETIROFECHA}," + modelo.CAUSARETIRO + $",{modelo.RETIROFECHA},,,,,,,,,,,,";             
            return datos;
        }

        private string CrearCadenaPNPE(ReporteRUAF_MFM modeloRuaf, ReporteRuaf_M modelo)
        {
            // Same identity prefix as PNPA: record type "2", "RES004", document type without dots,
            // then the number.
            var datos = $"2,RES004,{modelo.TIPODOCUMENTO.Replace(".", "")},{modelo.NUMERODOCUMENTO},"; //2,RES004,CC,
            datos += $"{modelo.APELLIDO1},{modelo.APELLIDO2},{modelo.NOMBRE1},{modelo.NOMBRE2},"; //Cedula, Apellido1PENSIONADO.APELLIDO1,Apellido2PENSIONADO.APELLIDO2,Nombre1PENSIONADO.NOMBRE1,Nombre2PENSIONADO.NOMBRE2,
            // Marker P05, the database ACTIVO flag, "NI" with the contributor NIT, an empty field
            // and then the company name; APORTANTE must be non-null or this line throws.
            datos += $"P05,{modelo.ACTIVO},NI,{modelo.APORTANTE.NITEMPRESA},,";
            datos += $"{modelo.APORTANTE.EMPRESA},";            
            return datos;
        }

        private string CrearCadenaPMPP(ReporteRuaf_M modelo)
        {
            // Unlike PNPA and PNPE, this record has no "RES004" after the record type; the
            // document type follows "2" directly.
            string datos = "2," + modelo.TIPODOCUMENTO.Replace(".","") + "," + modelo.NUMERODOCUMENTO +","; //2,RES004,CC,
            // The ?. operator turns a null birth date into an empty field instead of throwing.
            datos += modelo.CODSEXO + "," + modelo.FECHANACIMIENTO?.ToString("yyyy-MM-dd") + ","; //Cedula, Apellido1PENSIONADO.APELLIDO1,Apellido2PENSIONADO.APELLIDO2,Nombre1PENSIONADO.NOMBRE1,Nombre2PENSIONADO.NOMBRE2,
            // Department codes are padded to two digits, so 5 becomes "05". Municipality codes are
            // padded to five digits and the first two are dropped, so 5001 gives "05001" and then
            // "001", and a null code gives "000".
            datos += modelo.CODDEPARTAMENTONACIMIENTO.ToString("00") + "," + modelo.CODCIUDADNACIMIENTO.GetValueOrDefault().ToString("00000").Substring(2) + ",";
            datos += modelo.APELLIDO1 + "," + modelo.APELLIDO2 + "," + modelo.NOMBRE1 + "," + modelo.NOMBRE2 + ",";
            datos += modelo.CODDEPARTAMENTORESIDENCIA.ToString("00") + "," + modelo.CODCIUDADRESIDENCIA.GetValueOrDefault().ToString("00000").Substring(2) + "," + modelo.FECHAAFILIACION?.ToString("yyyy-MM-dd") + ",";
            // Fixed literals around the contributor NIT, followed by an empty field.
            datos += "N,RES004,1,N,NI," + modelo.APORTANTE.NITEMPRESA + ",,";
            // Residence department, municipality and affiliation date are written a second time
            // after the company name and the "A" marker.
            datos += modelo.APORTANTE.EMPRESA + ",A," + modelo.CODDEPARTAMENTORESIDENCIA.ToString("00") + "," + modelo.CODCIUDADRESIDENCIA.GetValueOrDefault().ToString("00000").Substring(2) + "," + modelo.FECHAAFILIACION?.ToString("yyyy-MM-dd") + ",1,1,,";
            return datos;
        }

        #endregion Metodos Crear Cadenas Anexo 1

        #endregion RUAF Anexo 1 

        #region RUAF Anexo 2

        private void CrearReporteRUAFAnexo2()
        {
            // Same reading rules as annex 1, but with 22 columns; column 11 holds the entity code
            // because this layout has no subsidy column.
            var streamAnexo2 = CargarArchivoAnexo(_nombreArchivo);
            string lineaArchivo = "";

            using StreamReader sr = new(streamAnexo2);
            while (sr.Peek() >= 0)
            {
                lineaArchivo = sr.ReadLine();
                string[] dataRegistro = lineaArchivo.Split(',');

                _listaRUAFAnexo2.Add(new ReporteRUAFAnexo2_MFM
                {
                    TipoIdentificacionAfiliado = dataRegistro[0],
                    NumeroIdentificacionAfiliado = dataRegistro[1],
                    CodigoSexo = dataRegistro[2],
                    FechaNacimientoAfiliado = Convert.ToDateTime(dataRegistro[3]),
                    PrimerApellidoAfiliado = dataRegistro[4],
                    SegundoApellidoAfiliado = dataRegistro[5],
                    PrimerNombreAfiliado = dataRegistro[6],
                    SegundoNombreAfiliado = dataRegistro[7],
                    CodigoDepartamentoResidencia = dataRegistro[8], 
                    CodigoMunicipioResidencia = dataRegistro[9],
                    FechaAfiliacionEntidad = Convert.ToDateTime(dataRegistro[10]),                    
                    CodigoEntidad = dataRegistro[11],
                    NombreEntidad = dataRegistro[12],
                    TipoAfiliado = dataRegistro[13],
                    CodigoDepartamentoUbicacionLaboral = dataRegistro[14],
                    CodigoMunicipioUbicacionLaboral = dataRegistro[15],
                    EstadoAfiliacion = dataRegistro[16],
                    TipoIdentificacionAportante = dataRegistro[17],
                    NumeroIdentificacionAportante = dataRegistro[18],
                    DigitoVerificacionAportante = dataRegistro[19],
                    FechaVinculacionAportante = Convert.ToDateTime(dataRegistro[20]),
                    DatosBasicosCertificados = dataRegistro[21]
                });

            }
            // ENCE collects state changes between file and database, and EMCP collects database
            // rows absent from the file.
            List<string> dataENCE = new List<string>();
            List<string> dataEMCP = new List<string>();

            List<ReporteRuaf_M> listaDataDB = _reporteRuafBD.CargarDetalleAfiliados(2);

            foreach (ReporteRuaf_M itemDB in listaDataDB)
            {
                // The deferred Where is evaluated by both Any and First; the first matching file
                // row is the one compared.
                var modeloAnexoCargue = _listaRUAFAnexo2.Where(x => x.NumeroIdentificacionAfiliado == itemDB.NUMERODOCUMENTO);

                if (modeloAnexoCargue.Any())
                {
                    var modeloAnexo = modeloAnexoCargue.First();
                    // File EstadoAfiliacion "1" with database "0" builds an E04 novelty with flag
                    // "0"; the reverse builds E05 with flag "1", and other combinations are
                    // skipped.
                    if (modeloAnexo.EstadoAfiliacion == "1" && itemDB.ACTIVO == "0")
                    {
                        string registro = CrearCadenaENCE(modeloAnexo, itemDB, NovedadesAnexo2.E04, "0");
                        dataENCE.Add(registro);
                    }
                    else if (modeloAnexo.EstadoAfiliacion == "0" && itemDB.ACTIVO == "1")
                    {
                        string registro = CrearCadenaENCE(modeloAnexo, itemDB, NovedadesAnexo2.E05, "1");
                        dataENCE.Add(registro);
                    }

                }
                else
                {
                    // Rows not found in the file are reported with their full data as EMCP.
                    string registro = CrearCadenaEMCP(itemDB);
                    dataEMCP.Add(registro);
                }
            }

            string localDirectorio = CrearSubDirectorio("Anexo2");
            string localFisico = Path.Combine(_rutaRUAF, localDirectorio);

            // Same naming and write rules as annex 1; compression and registration run even when
            // no file was written.
            if (dataENCE.Count > 0) CrearArchivoPlano(dataENCE, localFisico, $"RUA250ENCE{_fechaFin:yyyyMMdd}NI000860525148CORES004.txt");
            if (dataEMCP.Count > 0) CrearArchivoPlano(dataEMCP, localFisico, $"RUA250EMCP{_fechaFin:yyyyMMdd}NI000860525148CORES004.txt");
            _repositorioNASPrc.ComprimirDocumentos(_rutaRUAF, localDirectorio);
            string localNombreZip = localDirectorio + ".zip";
            this._reporteRuafBD.GuardarArchivoAnexo((decimal)this._codProceso, _rutaRUAF, localNombreZip,"Anexo2");
        }

        #region Metodos Crear Cadenas Anexo 2

        /// <summary>
        /// Crear Estructura ENCE para Anexo 2
        /// </summary>
        /// <param name="modelo"></param>
        private string CrearCadenaENCE(ReporteRUAFAnexo2_MFM modeloRuaf, ReporteRuaf_M modelo, NovedadesAnexo2 codNovedad, string usuarioRUAFActivo)
        {
            // Identity prefix is the same as PNPA; the novelty part comes from NovedadAnexo2,
            // which is driven only by usuarioRUAFActivo.
            var datos = $"2,RES004,{modelo.TIPODOCUMENTO.Replace(".", "")},{modelo.NUMERODOCUMENTO},"; //2,RES004,CC,
            datos += $"{modelo.APELLIDO1},{modelo.APELLIDO2},{modelo.NOMBRE1},{modelo.NOMBRE2},";
            datos += NovedadAnexo2(modeloRuaf, modelo, usuarioRUAFActivo);

            return datos;
        }

        private string NovedadAnexo2(ReporteRUAFAnexo2_MFM modeloRuaf, ReporteRuaf_M modelo, string usuarioRUAFActivo)
        {
            // There are sixteen slots, and unset slots stay null; ConvertirMatrizACadena turns
            // them into empty fields and trims the trailing commas.
            string[] datosAnexo2 = new string[16];
            // With flag "0", a death date gives E04 with cause "2" and the death date twice;
            // without one it gives cause "1" and the retirement date. Because each value already
            // ends in a comma, the join adds an empty field after it.
            if (usuarioRUAFActivo == "0")
            {
                if (modelo.PENSIONADO.FECHAFALLECIMIENTO != null)
                {
                    datosAnexo2[0] = "E04";
                    datosAnexo2[1] = "NIT,";
                    datosAnexo2[2] = modelo.APORTANTE.NITEMPRESA.ToString() + ",";
                    datosAnexo2[3] = "2,";
                    datosAnexo2[4] = modelo.PENSIONADO.FECHAFALLECIMIENTO.ToString() + ",";
                    datosAnexo2[5] = modelo.PENSIONADO.FECHAFALLECIMIENTO.ToString() + ",";
                }
                else
                {
                    datosAnexo2[0] = "E04";
                    datosAnexo2[1] = "NIT,";
                    datosAnexo2[2] = modelo.APORTANTE.NITEMPRESA.ToString() + ",";
                    datosAnexo2[3] = "1,";
                    datosAnexo2[4] = modelo.PENSIONADO.RETIROFECHA.ToString() + ",";
                }
            }
            // With flag "1" the line is E05 with the NIT, an empty slot and the retirement date
            // twice; any other flag leaves every slot null and the result is "".
            if (usuarioRUAFActivo == "1")
            {
                datosAnexo2[0] = "E05";
                datosAnexo2[1] = modelo.APORTANTE.NITEMPRESA.ToString() + ",";
                datosAnexo2[2] = ",";
                datosAnexo2[3] = modelo.PENSIONADO.RETIROFECHA.ToString() + ",";
                datosAnexo2[4] = modelo.PENSIONADO.RETIROFECHA.ToString() + ",";
            }
            return ConvertirMatrizACadena(datosAnexo2);
        }

        private string CrearCadenaEMCP(ReporteRuaf_M modelo)
        {
            // Begins like PMPP with record type, document type without dots and number, then sex
            // and birth date as yyyy-MM-dd or empty when null.
            string datos = "2," + modelo.TIPODOCUMENTO.Replace(".", "") + "," + modelo.NUMERODOCUMENTO + ","; //2,RES004,CC,
            datos += modelo.CODSEXO + "," + modelo.FECHANACIMIENTO?.ToString("yyyy-MM-dd") + ","; //Cedula, Apellido1PENSIONADO.APELLIDO1,Apellido2PENSIONADO.APELLIDO2,Nombre1PENSIONADO.NOMBRE1,Nombre2PENSIONADO.NOMBRE2,
            datos += modelo.CODDEPARTAMENTONACIMIENTO.ToString("00") + "," + modelo.CODCIUDADNACIMIENTO.GetValueOrDefault().ToString("00000").Substring(2) + ",";
            datos += modelo.APELLIDO1 + "," + modelo.APELLIDO2 + "," + modelo.NOMBRE1 + "," + modelo.NOMBRE2 + ",";
            datos += modelo.CODDEPARTAMENTORESIDENCIA.ToString("00") + "," + modelo.CODCIUDADRESIDENCIA.GetValueOrDefault().ToString("00000").Substring(2)  + "," + modelo.FECHAAFILIACION?.ToString("yyyy-MM-dd") + ",";
            // Here "RES004" follows the residence block, then "NIT" with the contributor number
            // and an empty field.
            datos += "RES004,1,NIT,"+ modelo.APORTANTE.NITEMPRESA + ",,";
            datos += modelo.APORTANTE.EMPRESA + "," + modelo.FECHAAFILIACION?.ToString("yyyy-MM-dd") + ",";
            // The affiliation date is repeated, and POSESIONFECHA is written as yyyy-MM-dd or left
            // empty when null, before the "A" marker.
            datos += modelo.FECHAAFILIACION?.ToString("yyyy-MM-dd") + "," + modelo.POSESIONFECHA?.ToString("yyyy-MM-dd") + ",A,";
            datos += modelo.CODDEPARTAMENTORESIDENCIA.ToString("00") + "," + modelo.CODCIUDADRESIDENCIA.GetValueOrDefault().ToString("00000").Substring(2) + ",1,,";
            return datos;
        }

        #endregion Metodos Crear Cadenas Anexo 2

        #endregion RUAF Anexo 2 

        #region RUAF Anexo 4

        private void CrearReporteRUAFAnexo4()
        {
            // Same reading rules, with 23 columns describing a pension instead of an affiliation.
            var streamAnexo4 = CargarArchivoAnexo(_nombreArchivo);
            string lineaArchivo = "";

            using StreamReader sr = new(streamAnexo4);
            while (sr.Peek() >= 0)
            {
                lineaArchivo = sr.ReadLine();
                string[] dataRegistro = lineaArchivo.Split(',');

                _listaRUAFAnexo4.Add(new ReporteRUAFAnexo4_MFM
                {
                    TipoIdentificacionCausantePension = dataRegistro[0],
                    NumeroIdentificacionCausantePension = dataRegistro[1],
                    TipoIdentificacionPersonaPensionada = dataRegistro[2],
                    NumeroIdentificacionPersonaPensionada = dataRegistro[3],
                    PrimerApellidoPersonaPensionada = dataRegistro[4],
                    SegundoApellidoPersonaPensionada = dataRegistro[5],
                    PrimerNombrePersonaPensionada = dataRegistro[6],
                    SegundoNombrePersonaPensionada = dataRegistro[7],
                    CodigoSexoPersonaPensionada = dataRegistro[8],
                    FechaNacimientoPersonaPensionada = Convert.ToDateTime(dataRegistro[9]),
                    CodigoDepartamentoPersonaPensionada = dataRegistro[10],
                    CodigoMunicipioPersonaPensionada = dataRegistro[11],
                    NumeroIdentificacionEntidadReconocioPension = dataRegistro[12],
                    CodigoTipoPension = dataRegistro[13],
                    TipoPensionado = dataRegistro[14],
                    ModalidadPension = dataRegistro[15],
                    PensionCompartida = dataRegistro[16],
                    NumeroResolucionActoReconocimientoPension = dataRegistro[17],
                    FechaResolucionActoReconocimientoPension = Convert.ToDateTime(dataRegistro[18]),
                    EstadoPension = dataRegistro[19],                                   
                    NumeroIdentificacionEntidadPagadoraPension = dataRegistro[20],
                    IdentificadorUnicoPension = dataRegistro[21],
                    FechaInicialPagoPension = Convert.ToDateTime(dataRegistro[22])
                });

            }
            // These names are shared with annex 2, but here dataENCE holds NNPP lines and dataEMCP
            // holds NMPP lines.
            List<string> dataENCE = new List<string>();
            List<string> dataEMCP = new List<string>();
            
            List<ReporteRuaf_M> listaDataDB = _reporteRuafBD.CargarDetalleAfiliados(4);

            foreach (ReporteRuaf_M itemDB in listaDataDB)
            {
                // Matched against the causante document number in the file, not against the
                // pensioner's number.
                var modeloAnexoCargue = _listaRUAFAnexo4.Where(x => x.NumeroIdentificacionCausantePension == itemDB.NUMERODOCUMENTO);
                // The glosario is built for every database row before matching, and it is null
                // when the row has no PENSIONADO.
                GlosarioAnexo4_MFM modeloGlosario = HomologarAnexo4(itemDB);
                if (modeloAnexoCargue.Any())
                {
                    var modeloAnexo = modeloAnexoCargue.First();
                    // File EstadoPension "1" with database "0" passes flag "1", and "0" with "1"
                    // passes flag "0"; other pension states produce no line.
                    if (modeloAnexo.EstadoPension == "1" && itemDB.ACTIVO == "0")
                    {
                        string registro = CrearCadenaNNPP(modeloAnexo, itemDB, modeloGlosario, "1" );
                        // NovedadesAnexo4 returns "" rather than null when no novelty applies, so
                        // this check does not filter those lines out.
                        if (registro != null) dataENCE.Add(registro);
                    }
                    else if (modeloAnexo.EstadoPension == "0" && itemDB.ACTIVO == "1")
                    {
                        string registro = CrearCadenaNNPP(modeloAnexo, itemDB, modeloGlosario, "0");
                        if (registro != null) dataENCE.Add(registro);
                    }

                }
                else
                {
                    // A null glosario makes CrearCadenaNMPP return null, and the row is skipped.
                    var registro = CrearCadenaNMPP(modeloGlosario);
                    if (registro != null) dataEMCP.Add(registro);
                }
            }

            string localDirectorio = CrearSubDirectorio("Anexo4");
            string localFisico = Path.Combine(_rutaRUAF, localDirectorio);

            // These file names lack the CORES004 suffix used by annexes 1 and 2.
            if (dataENCE.Count > 0) CrearArchivoPlano(dataENCE, localFisico, $"RUA250NNPP{_fechaFin:yyyyMMdd}NI000860525148.txt");
            if (dataEMCP.Count > 0) CrearArchivoPlano(dataEMCP, localFisico, $"RUA250NMPP{_fechaFin:yyyyMMdd}NI000860525148.txt");
            _repositorioNASPrc.ComprimirDocumentos(_rutaRUAF, localDirectorio);
            string localNombreZip = localDirectorio + ".zip";
            this._reporteRuafBD.GuardarArchivoAnexo((decimal)this._codProceso, _rutaRUAF, localNombreZip, "Anexo4");

        }

        #region Metodos Crear Cadenas Anexo 4 

        /// <summary>
        /// Joins glosario fields in output order rather than by their numeric suffix: C1 to C24, an
        /// empty C25, C26, C43, C44, C27 to C29, empty C30 and C31, C32 to C35, C45 to C51, a
        /// literal 0 and an empty field, then C54. Null string fields become empty text through
        /// concatenation.
        /// </summary>
        public string CrearCadenaNMPP(GlosarioAnexo4_MFM glosario)
        {
            // Lets the caller drop rows without pension data.
            if (glosario == null) return null;
            string datos =
                "2," +
                glosario.TipoIdCausanteC1 + "," + // TipoIdCausanteC1
                glosario.NumeroIdCausanteC2 + "," + // NumeroIdCausanteC2
                glosario.PrimerApellidoCausanteC3 + "," + // PrimerApellidoCausanteC3
                glosario.SegundoApellidoCausanteC4 + "," + // SegundoApellidoCausanteC4
                glosario.PrimerNombreCausanteC5 + "," + // PrimerNombreCausanteC5
                glosario.SegundoNombreCausanteC6 + "," + // SegundoNombreCausanteC6
                glosario.TipoIdPensBeneCasosPagoUnicoC7 + "," + // TipoIdPensBeneCasosPagoUnicoC7
                glosario.NumeroIdPensBeneCasosPagoUnicoC8 + "," + // NumeroIdPensBeneCasosPagoUnicoC8
                glosario.CodigoGeneroPensBeneficiarloCasosPagoUnicoC9 + "," + // CodigoGeneroPensBeneficiarloCasosPagoUnicoC9
                glosario.FechaNacimientoPensBeneCasosPagoUmcoC10 + "," + // FechaNacimientoPensBeneCasosPagoUmcoC10
                glosario.DepartamentoNacimientoPensBeneCasosPagoUmcoC11 + "," + // DepartamentoNacimientoPensBeneCasosPagoUmcoC11
                glosario.MunicipioNacimientoPensBeneCasosPagoUmcoC12 + "," + // MunicipioNacimientoPensBeneCasosPagoUmcoC12
                glosario.PrimerApellidoPensBeneCasosPagoUnicoC13 + "," + // PrimerApellidoPensBeneCasosPagoUnicoC13
                glosario.SegundoApellidoPensBeneAraCasosPagoUnicoC14 + "," + // SegundoApellidoPensBeneAraCasosPagoUnicoC14
                glosario.PrimerNombrePensBeneficianoCasosPagoUnicoC15 + "," + // PrimerNombrePensBeneficianoCasosPagoUnicoC15
                glosario.SegundoNombrePensBeneCasosPagoUnicoC16 + "," + // SegundoNombrePensBeneCasosPagoUnicoC16
                glosario.DepartamentoResidenciaPensBeneCasosPagoUnicoC17 + "," + // DepartamentoResidenciaPensBeneCasosPagoUnicoC17
                glosario.MunicipioResidenciaPensBeneficiarioC18 + "," + // MunicipioResidenciaPensBeneficiarioC18
                glosario.PensionadoResidenteExtranjeroC19 + "," + // PensionadoResidenteExtranjeroC19
                glosario.PensionadoCuyoPagoSituaExtranjeroC20 + "," + // PensionadoCuyoPagoSituaExtranjeroC20
                glosario.TipoIdEntidadReconocedoraAdmintdrDppeC21 + "," + // TipoIdEntidadReconocedoraAdmintdrDppeC21
                glosario.NumeroIdEntidadReconocedoraAdmintdrDppeC22 + "," + // NumeroIdEntidadReconocedoraAdmintdrDppeC22
                glosario.DigitoVerificacionEntidadReconocedoraAdmintdrDppeC23 + "," + // DigitoVerificacionEntidadReconocedoraAdmintdrDppeC23
                glosario.RazonSocialEntidadReconocedoraAdmintdrDppeC24 + "," + // RazonSocialEntidadReconocedoraAdmintdrDppeC24
                $","+ // CodigoTipoPensionOtraPrestacionPagoUnicoC25
                $"{glosario.TipoPensionadoC26}," + // TipoPensionadoC26
                $"{glosario.ModalidadPensionC43}," + // ModalidadPensionC43
                $"{glosario.PensionCompartidaC44}," + // PensionCompartidaC44
                glosario.NumeroResolucionActoReconocimientoPensionC27 + "," + // NumeroResolucionActoReconocimientoPensionC27
                glosario.FechaResolucionActoReconocimientoPensionC28 + "," + // FechaResolucionActoReconocimientoPensionC28
                glosario.FechaInicioPagoPensionalC29 + $",,," + // FechaInicioPagoPensionalC29, FechaSuspensionReactivacionPagoMesadaPensionalC30 y CausaSuspensionReactivacionPagoMesadaPensionalC31
                $"{glosario.MesadaPensionalC32}," + // MesadaPensionalC32
                $"{glosario.PorcentajeIngresoBaseLiquidacionC33}," + // PorcentajeIngresoBaseLiquidacionC33
                $"{glosario.PorcentajePerdidaCapacidadLaboralIncapacidadPermanenteParcialC34}," + // PorcentajePerdidaCapacidadLaboralIncapacidadPermanenteParcialC34
                $"{glosario.PorcentajePerdidaCapacidadLaboralInvalidezC35}," + // PorcentajePerdidaCapacidadLaboralInvalidezC35
                glosario.TipoIdEntidadEntidadAdmintdrReconoceAdminDppeC45 + "," + // TipoIdEntidadEntidadAdmintdrReconoceAdminDppeC45
                glosario.NumeroIdEntidadEntidadAdmintdrReconoceAdminDppeC46 + "," + // NumeroIdEntidadEntidadAdmintdrReconoceAdminDppeC46
                glosario.RazonSocialEntidadEntldadAdmintdrReconoceAdminDppeC47 + "," + // RazonSocialEntidadEntldadAdmintdrReconoceAdminDppeC47
                glosario.TipoIdPagadorPensionC48 + "," + // TipoIdPagadorPensionC48
                glosario.NumeroIdPagadorPensionC49 + "," + // NumeroIdPagadorPensionC49
                glosario.RazonSocialPagadorPensionC50 + "," + // RazonSocialPagadorPensionC50
                glosario.IdentificadorPensionRuafC51 + $",0,,"+ // IdentificadorPensionRuafC51, FlagFechaFallecimientoC38(CAUSANTE)C52 y FechaFallecimientoTitularPensionadoC53 
                $"{glosario.EstadoSupervivenciaTitularCausanteC54},"; // EstadoSupervivenciaTitularCausanteC54
            return datos;
        }

        /// <summary>
        /// The line starts with "2", the recognizing entity C21 to C23, the beneficiary
        /// identification C7 and C8 and the names C13 to C16. It then appends the novelty; when
        /// none applies, the line ends after the name fields.
        /// </summary>
        public string CrearCadenaNNPP(ReporteRUAFAnexo4_MFM modeloRuaf, ReporteRuaf_M modelo, GlosarioAnexo4_MFM glosario, string usuarioRUAFActivo)
        {
            var datos = $"2,{glosario.TipoIdEntidadReconocedoraAdmintdrDppeC21},{glosario.NumeroIdEntidadReconocedoraAdmintdrDppeC22},{glosario.DigitoVerificacionEntidadReconocedoraAdmintdrDppeC23},"; //2, tipoIDEntidadReconocedora, numeroIDEntidadReconocedora,dvERC
            datos += $"{glosario.TipoIdPensBeneCasosPagoUnicoC7}," + // TipoIdPensBene
                     $"{glosario.NumeroIdPensBeneCasosPagoUnicoC8},";// Num ID BENEF",
            datos += $"{glosario.PrimerApellidoPensBeneCasosPagoUnicoC13},{glosario.SegundoApellidoPensBeneAraCasosPagoUnicoC14},{glosario.PrimerNombrePensBeneficianoCasosPagoUnicoC15},{glosario.SegundoNombrePensBeneCasosPagoUnicoC16},"; //Cedula, APE1BEN,APE2BEN,NOM1BEN,NOM2BEN,
            datos += NovedadesAnexo4(glosario, modeloRuaf, modelo, usuarioRUAFActivo);
            return datos;
        }

        private string NovedadesAnexo4(GlosarioAnexo4_MFM glosario, ReporteRUAFAnexo4_MFM modeloRuaf, ReporteRuaf_M modelo, string usuarioRUAFActivo)
        {
            string[] datosAnexo4 = new string[16];
            // The labour situation code is compared as text in the N08 and N06 branches.
            var VentRet = modelo.PENSIONADO.CODSITUACIONLABORAL.ToString();
            // Comma-separated situation codes that are tested with string Contains in the N06
            // branch.
            var CodigosInactivos = "65,66,68,70,71,72,74";
            // N07 takes precedence: a death date together with flag "1". C36 and C37 are always
            // null from HomologarAnexo4, so those two fields come out empty.
            if (modelo.PENSIONADO.FECHAFALLECIMIENTO != null && usuarioRUAFActivo == "1")
            {
                datosAnexo4[0] = "N07";
                datosAnexo4[1] = glosario.FechaRetiroPensionC36 + ",";
                datosAnexo4[2] = glosario.CausaRetiroPensionMovimientosTipoPensionFamiliarC37 + ",";
                datosAnexo4[3] = glosario.NumeroResolucionActoReconocimientoPensionC27 + ",";
                datosAnexo4[4] = glosario.FechaResolucionActoReconocimientoPensionC28 + ",";
                datosAnexo4[5] = modeloRuaf.IdentificadorUnicoPension + ",";
                return ConvertirMatrizACadena(datosAnexo4);
            }
            else
            {
                // N08 needs situation "1", flag "0" and file EstadoPension "3"; its date and cause
                // come from C30 and C31, which HomologarAnexo4 leaves null.
                if (VentRet == "1" && usuarioRUAFActivo == "0" && modeloRuaf.EstadoPension == "3")
                {
                    datosAnexo4[0] = "N08";
                    datosAnexo4[1] = glosario.FechaSuspensionReactivacionPagoMesadaPensionalC30 + ",";
                    datosAnexo4[2] = glosario.CausaSuspensionReactivacionPagoMesadaPensionalC31 + ",";
                    datosAnexo4[3] = glosario.NumeroResolucionActoReconocimientoPensionC27 + ",";
                    datosAnexo4[4] = glosario.FechaResolucionActoReconocimientoPensionC28 + ",";
                    datosAnexo4[5] = modeloRuaf.IdentificadorUnicoPension + ",";
                    return ConvertirMatrizACadena(datosAnexo4);
                }
                else
                {
                    // N06 needs flag "1" and a situation code found in CodigosInactivos, and it
                    // uses the same fields as N08.
                    if (CodigosInactivos.Contains(VentRet) && usuarioRUAFActivo == "1")
                    {
                        datosAnexo4[0] = "N06";
                        datosAnexo4[1] = glosario.FechaSuspensionReactivacionPagoMesadaPensionalC30 + ",";
                        datosAnexo4[2] = glosario.CausaSuspensionReactivacionPagoMesadaPensionalC31 + ",";
                        datosAnexo4[3] = glosario.NumeroResolucionActoReconocimientoPensionC27 + ",";
                        datosAnexo4[4] = glosario.FechaResolucionActoReconocimientoPensionC28 + ",";
                        datosAnexo4[5] = modeloRuaf.IdentificadorUnicoPension + ",";
                        return ConvertirMatrizACadena(datosAnexo4);
                    }
                }
            }
            // No novelty matched, so the caller appends nothing after the name fields.
            return "";

        }

        /// <summary>
        /// Maps a database row into the numbered glosario fields used by both annex 4 line
        /// builders, and returns null when the row has no PENSIONADO.
        /// </summary>
        public GlosarioAnexo4_MFM HomologarAnexo4(ReporteRuaf_M modelo)
        {
            // The record type is 2, and code 1 serves as C25, as C43 and as the CODPENSIONADOTIPO
            // value that selects the causante branch; 10 becomes C26.
            var tipoDatoTitular = 2;
            var CodigoTipoPension = 1;
            var tipoPensionado = 10;
            GlosarioAnexo4_MFM glosario = new GlosarioAnexo4_MFM();
            if (modelo.PENSIONADO == null) return null;
            glosario.TipoRegistroC0 = tipoDatoTitular;

            // For pension type 1, C1 to C6 hold the causante's identity; otherwise they hold the
            // beneficiary's.
            if (modelo.PENSIONADO.CODPENSIONADOTIPO == CodigoTipoPension)
            {
                glosario.TipoIdCausanteC1 = modelo.PENSIONADO.TIPODOCUMENTO_CAUSANTE.Replace(".", "");
                glosario.NumeroIdCausanteC2 = modelo.PENSIONADO.DOCUMENTO_CAUSANTE;
                glosario.PrimerApellidoCausanteC3 = modelo.PENSIONADO.APELLIDO1_CAUSANTE;
                glosario.SegundoApellidoCausanteC4 = modelo.PENSIONADO.APELLIDO2_CAUSANTE;
                glosario.PrimerNombreCausanteC5 = modelo.PENSIONADO.NOMBRE1_CAUSANTE;
                glosario.SegundoNombreCausanteC6 = modelo.PENSIONADO.NOMBRE2_CAUSANTE;
            } else {
                glosario.TipoIdCausanteC1= modelo.PENSIONADO.TIPODOCUMENTO_BENEFICIARIO.Replace(".", "");
                glosario.NumeroIdCausanteC2 = modelo.PENSIONADO.DOCUMENTO_BENEFICIARIO;
                glosario.PrimerApellidoCausanteC3 = modelo.PENSIONADO.APELLIDO1_BENEFICIARIO;
                glosario.SegundoApellidoCausanteC4 = modelo.PENSIONADO.APELLIDO2_BENEFICIARIO;
                glosario.PrimerNombreCausanteC5 = modelo.PENSIONADO.NOMBRE1_BENEFICIARIO;
                glosario.SegundoNombreCausanteC6 = modelo.PENSIONADO.NOMBRE2_BENEFICIARIO;

            }
            // C7 to C18 default to the causante and are overwritten below when a beneficiary
            // document type exists. C9, C11 and C12 always come from the row itself.
            glosario.TipoIdPensBeneCasosPagoUnicoC7 = modelo.PENSIONADO.TIPODOCUMENTO_CAUSANTE.Replace(".", "");
            glosario.NumeroIdPensBeneCasosPagoUnicoC8 = modelo.PENSIONADO.DOCUMENTO_CAUSANTE;
            glosario.CodigoGeneroPensBeneficiarloCasosPagoUnicoC9 = modelo.CODSEXO;
            // A null date becomes DateTime.MinValue, written as "0001-01-01", rather than an empty
            // field.
            glosario.FechaNacimientoPensBeneCasosPagoUmcoC10 = modelo.PENSIONADO.FECHANACIMIENTO_CAUSANTE.GetValueOrDefault().ToString("yyyy-MM-dd");
            glosario.DepartamentoNacimientoPensBeneCasosPagoUmcoC11 = modelo.CODDEPARTAMENTONACIMIENTO.ToString("00");
            glosario.MunicipioNacimientoPensBeneCasosPagoUmcoC12 = modelo.CODCIUDADNACIMIENTO.GetValueOrDefault().ToString("00000").Substring(2);

            glosario.PrimerApellidoPensBeneCasosPagoUnicoC13 = modelo.PENSIONADO.APELLIDO1_CAUSANTE;
            glosario.SegundoApellidoPensBeneAraCasosPagoUnicoC14 = modelo.PENSIONADO.APELLIDO2_CAUSANTE;
            glosario.PrimerNombrePensBeneficianoCasosPagoUnicoC15 = modelo.PENSIONADO.NOMBRE1_CAUSANTE;
            glosario.SegundoNombrePensBeneCasosPagoUnicoC16 = modelo.PENSIONADO.NOMBRE2_CAUSANTE;
            // FormatoNumero returns "00" for a null or zero code and pads 5 to "05".
            glosario.DepartamentoResidenciaPensBeneCasosPagoUnicoC17 = FormatoNumero(modelo.PENSIONADO.CODDEPARESIDENCIA_CAUSANTE.ToString(), "00");
            glosario.MunicipioResidenciaPensBeneficiarioC18 = modelo.PENSIONADO.CODCIURESIDENCIA_CAUSANTE.GetValueOrDefault().ToString("00000").Substring(2);
            if (modelo.PENSIONADO.TIPODOCUMENTO_BENEFICIARIO != null)
            {
                glosario.TipoIdPensBeneCasosPagoUnicoC7 = modelo.PENSIONADO.TIPODOCUMENTO_BENEFICIARIO.Replace(".", "");
                glosario.NumeroIdPensBeneCasosPagoUnicoC8 = modelo.PENSIONADO.DOCUMENTO_BENEFICIARIO;
                glosario.CodigoGeneroPensBeneficiarloCasosPagoUnicoC9 = modelo.CODSEXO;
                glosario.FechaNacimientoPensBeneCasosPagoUmcoC10 = modelo.PENSIONADO.FECHANACIMIENTO_BENEFICIARIO.GetValueOrDefault().ToString("yyyy-MM-dd");
                glosario.DepartamentoNacimientoPensBeneCasosPagoUmcoC11 = modelo.CODDEPARTAMENTONACIMIENTO.ToString("00");
                glosario.MunicipioNacimientoPensBeneCasosPagoUmcoC12 = modelo.CODCIUDADNACIMIENTO.GetValueOrDefault().ToString("00000").Substring(2);

                glosario.PrimerApellidoPensBeneCasosPagoUnicoC13 = modelo.PENSIONADO.APELLIDO1_BENEFICIARIO;
                glosario.SegundoApellidoPensBeneAraCasosPagoUnicoC14 = modelo.PENSIONADO.APELLIDO2_BENEFICIARIO;
                glosario.PrimerNombrePensBeneficianoCasosPagoUnicoC15 = modelo.PENSIONADO.NOMBRE1_BENEFICIARIO;
                glosario.SegundoNombrePensBeneCasosPagoUnicoC16 = modelo.PENSIONADO.NOMBRE2_BENEFICIARIO;
                glosario.DepartamentoResidenciaPensBeneCasosPagoUnicoC17 = FormatoNumero(modelo.PENSIONADO.CODDEPARESIDENCIA_BENEFICIARIO.ToString(), "00");
                // Goes through FormatoNumero before Substring(2), so a null code gives "00000" and
                // then "000", and 5001 gives "001".
                glosario.MunicipioResidenciaPensBeneficiarioC18 = FormatoNumero(modelo.PENSIONADO.CODCIURESIDENCIA_BENEFICIARIO.ToString(), "00000").Substring(2);
            }
            
            glosario.PensionadoResidenteExtranjeroC19 = "N"; //extranjero
            glosario.PensionadoCuyoPagoSituaExtranjeroC20 = "N"; //extranjero
            // Fixed identification, "NI" type and name of the recognizing entity, repeated below
            // for C45 to C50.
            glosario.TipoIdEntidadReconocedoraAdmintdrDppeC21 = "NI";
            glosario.NumeroIdEntidadReconocedoraAdmintdrDppeC22 = "860525148";
            glosario.DigitoVerificacionEntidadReconocedoraAdmintdrDppeC23 = "";
            glosario.RazonSocialEntidadReconocedoraAdmintdrDppeC24 = "Entidad Ejemplo";
            glosario.CodigoTipoPensionOtraPrestacionPagoUnicoC25 = CodigoTipoPension;
            glosario.TipoPensionadoC26 = tipoPensionado;
            glosario.NumeroResolucionActoReconocimientoPensionC27 = modelo.PENSIONADO.NUMERORESOLUCION;
            glosario.FechaResolucionActoReconocimientoPensionC28 = modelo.PENSIONADO.FECHARESOLUCION.GetValueOrDefault().ToString("yyyy-MM-dd");
            glosario.FechaInicioPagoPensionalC29 = modelo.POSESIONFECHA.GetValueOrDefault().ToString("yyyy-MM-dd");
            // C30, C31, C36, C37 and C51 are always null, so every output field built from them is
            // empty.
            glosario.FechaSuspensionReactivacionPagoMesadaPensionalC30 = null;
            glosario.CausaSuspensionReactivacionPagoMesadaPensionalC31 = null;
            glosario.MesadaPensionalC32 = modelo.PENSIONADO.BASICO;
            // A null or zero participation is replaced by 100, so 100 / 100 = 1 is formatted as
            // "1.00000" with a dot separator.
            glosario.PorcentajeIngresoBaseLiquidacionC33 = FormatoNumero((((modelo.PENSIONADO.PORCENTAJEPARTICIPACION.GetValueOrDefault() != 0 ? modelo.PENSIONADO.PORCENTAJEPARTICIPACION.GetValueOrDefault() : 100) / 100)).ToString(), "0.00000");
            glosario.PorcentajePerdidaCapacidadLaboralIncapacidadPermanenteParcialC34 = modelo.PENSIONADO.PORCENTAJEINVALIDEZ;
            glosario.PorcentajePerdidaCapacidadLaboralInvalidezC35 = modelo.PENSIONADO.PORCENTAJEINVALIDEZ;
            glosario.FechaRetiroPensionC36 = null;
            glosario.CausaRetiroPensionMovimientosTipoPensionFamiliarC37 = null;
            // With no death date this is "0001-01-01" because of GetValueOrDefault.
            glosario.FechaFallecimientoC38 = modelo.PENSIONADO.FECHAFALLECIMIENTO.GetValueOrDefault().ToString("yyyy-MM-dd");
            glosario.FechaInicialPeriodoInformacionC39 = null;
            glosario.FechaFinalEriodoInformacionC40 = null;
            glosario.TotalRegistrosRelacionadosArchivoC41 = null;
            glosario.NombreArchivoC42 = null;
            glosario.ModalidadPensionC43 = CodigoTipoPension;
            glosario.PensionCompartidaC44 = "N";
            glosario.TipoIdEntidadEntidadAdmintdrReconoceAdminDppeC45 = "NI";
            glosario.NumeroIdEntidadEntidadAdmintdrReconoceAdminDppeC46 = "860525148";
            glosario.RazonSocialEntidadEntldadAdmintdrReconoceAdminDppeC47 = "Entidad Ejemplo";
            glosario.TipoIdPagadorPensionC48 = "NI";
            glosario.NumeroIdPagadorPensionC49 = "860525148";
            glosario.RazonSocialPagadorPensionC50 = "Entidad Ejemplo";
            glosario.IdentificadorPensionRuafC51 = null;
            // Survival flags are 1 when the corresponding death date exists and 0 otherwise; the
            // matching dates fall back to "0001-01-01".
            glosario.EstadoSupervivenciaTitularPensionadoC52 = modelo.PENSIONADO.FECHAFALLECIMIENT_BENEFICIARIO != null ? 1 : 0;
            glosario.FechaFallecimientoTitularPensionadoC53 = modelo.PENSIONADO.FECHAFALLECIMIENT_BENEFICIARIO.GetValueOrDefault().ToString("yyyy-MM-dd");
            glosario.EstadoSupervivenciaTitularCausanteC54 = modelo.PENSIONADO.FECHAFALLECIMIENT_CAUSANTE != null ? 1 : 0;
            glosario.FechaFallecimientoTitularCausanteC55 = modelo.PENSIONADO.FECHAFALLECIMIENT_CAUSANTE.GetValueOrDefault().ToString("yyyy-MM-dd");
            return glosario;
        }

        #endregion Metodos Crear Cadenas Anexo 4 

        #endregion RUAF Anexo 4

        private void CrearArchivoPlano(List<string> datos, string ruta, string nombreArchivo = "")
        {
            var numeroRegistros = datos.Count;
            // Header format is "1,RES004,start,end,count,NAME", with dates as yyyy-MM-dd and the
            // file name upper-cased; three detail lines give a count field of 3.
            var datosCabecera = $"1,RES004,{_fechaInicio:yyyy-MM-dd},{_fechaFin:yyyy-MM-dd},{numeroRegistros},{nombreArchivo.ToUpper()}";
            // The header, the detail lines and the file name are passed together to the
            // repository, which writes the file under the timestamped folder.
            _repositorioNASPrc.GuardarArchivoTexto(ruta, datos , datosCabecera, nombreArchivo);
        }

        private string CrearSubDirectorio(string tipoReporte)
        {
            // Resolution is one second, so two runs of the same annex within that second produce
            // the same folder name.
            return $"{DateTime.Now:yyyyMMdd-HHmmss}-{tipoReporte}" ;
        }

        private Stream CargarArchivoAnexo(string nombreArchivo)
        {
            // Reads from the same _rutaRUAF folder that receives the output; the caller's
            // StreamReader disposes the returned stream.
            return _repositorioNASPrc.DescargarDocumento(_rutaRUAF, nombreArchivo);
        }

        /// <summary>
        /// Appends a comma after every slot, with null slots as empty text, and then trims leading
        /// and trailing commas. For example, ["A", "B,", null] becomes "A,B,,," and then "A,B", so
        /// trailing empty fields are lost.
        /// </summary>
        private string ConvertirMatrizACadena(string[] matriz)
        {
            var linea = "";
            for (int i = 0; i < matriz.Length; i++)
            {
                linea += (matriz[i] == null ? "" : matriz[i]) + ",";
            }
            return linea.Trim(',');
        }
        public string FormatoNumero(string valor, string formato = "0.0")
        {
            // For null, "" or "0" the format string itself is returned, so "00" yields "00".
            if (valor == null || valor == "" || valor == "0") return formato;
            // Convert.ToDecimal follows the current culture and throws FormatException on
            // non-numeric text; the Replace forces a dot as decimal separator whatever the
            // culture.
            return Convert.ToDecimal(valor).ToString(formato).Replace(",", ".");
        }

        #endregion Métodos Privados

        #endregion Proceso
    }
}
