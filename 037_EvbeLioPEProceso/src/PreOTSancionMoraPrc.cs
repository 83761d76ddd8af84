/*
 * Loads and manages the late-payment sanction stage of a prestación. CargarSancionMora gathers the
 * stage record, the current and previous liquidation with details filtered by configured factor
 * codes, and the attached files, then derives the flags that enable each action.
 * GestionSancionMora takes that model back and runs one action: generating the result report,
 * approving, reliquidating, or uploading a payment support. Files live in a NAS repository under
 * OtrosTramites/{codPrestacion}/SancionMora. The database row is written only after the upload
 * call returns. Report generation inserts a petition row and links its code to the sanction
 * record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;
using FendaNo.Modelo.PE;
using PrestacionOTSancionMora_M = EvbeLio.PE.Modelo.PrestacionOTSancionMora_M;
using EnumEstadoPrestacion = EvbeLio.PE.Modelo.EnumEstadoPrestacion;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Owns one PreOTSancionMoraBD and one PrestacionOTPrc, both built on the same Motor passed to
    /// the base class. Dispose releases them.
    /// </summary>
    public class PreOTSancionMoraPrc : BasePrc
    {
        #region Atributos y constructor
        private PreOTSancionMoraBD _preOtSancionMoraBD;
        private PrestacionOTPrc _prestacionOTPrc;

        public PreOTSancionMoraPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _preOtSancionMoraBD = new PreOTSancionMoraBD(Motor);
            _prestacionOTPrc = new PrestacionOTPrc(Motor);
        }

        /// <summary>
        /// The children are disposed only on an explicit dispose, but the fields are set to null on
        /// both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                _preOtSancionMoraBD.Dispose();
                _prestacionOTPrc.Dispose();
            }

            _preOtSancionMoraBD = null;
            _prestacionOTPrc = null;

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Builds the read model for the sanction screen. esHumanoEL chooses which alias set
        /// supplies the liquidation factor codes. Because TieneSancionMoraPagoSED is always called,
        /// the method throws when the PREOTSM_FACPAGSED configuration is blank, whatever the
        /// prestación's state.
        /// </summary>
        public PrestacionOTSancionMora_M CargarSancionMora(decimal codPrestacion, bool esHumanoEL = false)
        {
            var modelo = new PrestacionOTSancionMora_M
            {
                CodPrestacion = codPrestacion
            };

            var prestacionOt = _prestacionOTPrc.SeleccionarPrestacionOT(codPrestacion);

            modelo.PreOTSancionMora = _preOtSancionMoraBD.SeleccionarPreOTSancionMora(codPrestacion);

            var sancionMoraLiquidacionesEF = esHumanoEL ? "PENOTLIQ_SMHEL" :  "PENOTLIQ_SMSED";

            // Only the keys of the alias entries are used, as factor codes. When the lookup
            // returns null, an empty list is passed on to the detail queries.
            var codigosFactorLiquidacionSancionMora = (Motor.LeerAliasNumeroEF(sancionMoraLiquidacionesEF)?.Select(x => x.Key)?.ToList()) ?? new List<string>();

            // The current and previous liquidation are loaded with the same factor code list, so
            // both detail lists show the same factors.
            modelo.PrestacionLiquidacionActual = _preOtSancionMoraBD.SeleccionarLiquidacionItemActual(prestacionOt.CODPRESTACION);

            modelo.PrestacionLiquidacionDetListaActual = _preOtSancionMoraBD.SeleccionarLiquidacionDetActual(prestacionOt.CODPRESTACION, codigosFactorLiquidacionSancionMora);

            modelo.PrestacionLiquidacionAnterior = _preOtSancionMoraBD.SeleccionarLiquidacionItemAnterior(prestacionOt.CODPRESTACION);

            modelo.PrestacionLiquidacionDetListaAnterior = _preOtSancionMoraBD.SeleccionarLiquidacionDetAnterior(prestacionOt.CODPRESTACION, codigosFactorLiquidacionSancionMora);

            var sancionMoraArchivos = _preOtSancionMoraBD.SeleccionarPreOTSancionMoraArchivoLista(codPrestacion);

            // One ReportePrc is shared by all the file loads below. It is needed only when a file
            // has to be read back from a stored petition.
            using (var reportePrc = new ReportePrc(Motor)) {
                // Type 1 marks the single response file; only the first such row is taken.
                modelo.RespuestaSolicitudArchivo = sancionMoraArchivos?.FirstOrDefault(x => x.CODTIPOARCHIVO == 1);

                if (modelo.RespuestaSolicitudArchivo != null)
                    CargarArchivosSancionMora(reportePrc, modelo.RespuestaSolicitudArchivo);

                // Type 2 marks payment support files. There may be any number of them, and each
                // one gets its content loaded.
                modelo.SoportePagoArchivoLista = sancionMoraArchivos?.Where(x => x.CODTIPOARCHIVO == 2).ToList();

                foreach (var archivo in modelo.SoportePagoArchivoLista ?? new List<PreOTSancionMoraArchivo_MPE>())
                    CargarArchivosSancionMora(reportePrc, archivo);
            }

            modelo.PuedeGenerarYEnviarResultado = prestacionOt.CODESTADOPRESTACION == (int)EnumEstadoPrestacion.EnspreA4;

            // Reliquidation is offered only in state EnRevSancionMoraA3, and only when the
            // liquidation already has a row for the entity-payment factor.
            var tieneSancionMoraPagoSED = TieneSancionMoraPagoSED(codPrestacion);

            modelo.PuedeReliquidar = prestacionOt.CODESTADOPRESTACION == (int)EnumEstadoPrestacion.EnRevSancionMoraA3 && tieneSancionMoraPagoSED;

            // Finds the response catalogue row that matches the record's CODSANCIONMORARESPUESTA,
            // or code 0 when no record exists. Its FINALIZAPROCESO value ("S" or "N") later
            // decides the direction of the step move in GestionSancionMora. It is null when there
            // is no match.
            modelo.FinalizaProceso = _preOtSancionMoraBD.SeleccionarSancionMoraRespuestaLista()?.FirstOrDefault(x => x.CODSANCIONMORARESPUESTA == (modelo.PreOTSancionMora?.CODSANCIONMORARESPUESTA ?? 0))?.FINALIZAPROCESO;


            return modelo;
        }

        /// <summary>
        /// Fills archivo.PeticionArchivo in one of two ways. When the file is already in the
        /// repository, it is downloaded and wrapped in memory. Otherwise the generated petition is
        /// loaded by CODPETICION. Rows with neither are left without content.
        /// </summary>
        private void CargarArchivosSancionMora(ReportePrc reportePrc, PreOTSancionMoraArchivo_MPE archivo)
        {
            if(!string.IsNullOrWhiteSpace(archivo.NOMBREORIGINAL) && !string.IsNullOrWhiteSpace(archivo.NOMBRE) && !string.IsNullOrWhiteSpace(archivo.RUTA))
            {
                var file = DescargarDocumento(archivo.NOMBRE, archivo.RUTA);
                archivo.PeticionArchivo = new PeticionArchivo_M();
                archivo.PeticionArchivo.CODPETICION = archivo.CODPETICION.GetValueOrDefault();
                // The name is split on dots. The first part becomes the petition name and the last
                // part the format. For "acta.final.pdf" that gives "acta" and "pdf". A name with
                // no dot, such as "acta", gives "acta" for both.
                archivo.PeticionArchivo.PETICION = archivo.NOMBREORIGINAL.Split('.')[0];
                archivo.PeticionArchivo.FORMATO = archivo.NOMBREORIGINAL.Split('.')[archivo.NOMBREORIGINAL.Split('.').Length - 1];
                // "T" is the same state value that the petition branch below checks before copying
                // a file to the repository.
                archivo.PeticionArchivo.ESTADO = "T";

                using (var memoryStream = new MemoryStream())
                {
                    // The whole downloaded stream is buffered, so the model holds the file as a
                    // byte array.
                    file.CopyTo(memoryStream);
                    archivo.PeticionArchivo.ARCHIVOBYTE = memoryStream.ToArray();
                }
            }
            else if(archivo.CODPETICION != null)
            {
                // A missing petition is treated as an error, not as an empty file.
                archivo.PeticionArchivo = reportePrc.SeleccionarPeticionArchivo(archivo.CODPETICION.Value);

                if (archivo.PeticionArchivo == null)
                    throw new ApplicationException($"No fue posible cargar la petición con código {archivo.CODPETICION.Value}");

                // This branch is reached only when a repository field is blank. A petition in
                // state "T" has its bytes copied to the repository and the row updated, so later
                // loads take the download branch instead.
                if (archivo.PeticionArchivo.ESTADO == "T" && (string.IsNullOrWhiteSpace(archivo.NOMBREORIGINAL) || string.IsNullOrWhiteSpace(archivo.NOMBRE) || string.IsNullOrWhiteSpace(archivo.RUTA))) 
                    CargarRespuestaArchivo(archivo.PeticionArchivo, archivo.CODPRESTACION, archivo.CODARCHIVO);
            }
        }

        /// <summary>
        /// The arguments reach the repository in (ruta, nombre) order, the reverse of this method's
        /// own parameters.
        /// </summary>
        public Stream DescargarDocumento(string nombre, string ruta)
        {
            var repositorio = new RepositorioNASPrc();
            return repositorio.DescargarDocumento(ruta, nombre);
        }

        /// <summary>
        /// Guarda el documento documento en preot_sancionmoraarchivo
        /// </summary>
        private void CargarRespuestaArchivo(PeticionArchivo_M peticionArchivo, decimal codPrestacion, decimal codArchivo)
        {
            // The original exception is replaced by an ApplicationException that keeps only its
            // message.
            try
            {
                using (var reportePrc = new ReportePrc(Motor))
                {
                    // The petition's short file name is stored as the original name. Its extension
                    // becomes the extension of the repository name.
                    var nombreOriginal = peticionArchivo.NOMBREARCHIVOCORTO;

                    var file = new MemoryStream(peticionArchivo.ARCHIVOBYTE);

                    var nombreRepositorio = ConstruirNombreArchivoResultado(nombreOriginal, codPrestacion, codArchivo);

                    var repositorio = new RepositorioNASPrc();
                    var ruta = Path.Combine("OtrosTramites", codPrestacion.ToString("#0"), "SancionMora");
                    // The file is uploaded before the row update. If the upload throws, the row
                    // keeps its empty repository fields.
                    repositorio.CargarDocumento(ruta, file, nombreRepositorio);

                    _preOtSancionMoraBD.ActualizarRespuestaArchivo(codPrestacion, codArchivo, nombreOriginal, nombreRepositorio, ruta);
                }
            }
            catch (Exception exc)
            {
                throw new ApplicationException("Error guardando el documento en el repositorio: " + exc.Message);
            }
        }

        /// <summary>
        /// Guarda el archivo del soporte de pago de sancion mora
        /// </summary>
        private void CargarSoportePagoArchivo(decimal codPrestacion, string nombreOriginal, Stream file)
        {
            // Same upload-then-write order as CargarRespuestaArchivo, except that a new row is
            // inserted. Failures are rewrapped with only the message kept.
            try
            {
                using (var reportePrc = new ReportePrc(Motor))
                {
                    // The next file consecutive for the prestación becomes both the new row's key
                    // and part of the stored name.
                    var codArchivo = _preOtSancionMoraBD.ObtenerConsecutivoArchivo(codPrestacion);

                    var nombreRepositorio = ConstruirNombreSoportePago(nombreOriginal, codPrestacion, codArchivo);

                    var repositorio = new RepositorioNASPrc();
                    var ruta = Path.Combine("OtrosTramites", codPrestacion.ToString("#0"), "SancionMora");
                    repositorio.CargarDocumento(ruta, file, nombreRepositorio);

                    _preOtSancionMoraBD.InsertarSoportePagoArchivo(codPrestacion, codArchivo, nombreOriginal, nombreRepositorio, ruta);
                }
            }
            catch (Exception exc)
            {
                throw new ApplicationException("Error guardando el documento en el repositorio: " + exc.Message);
            }
        }

        /// <summary>
        /// Runs the first action whose flag field is not blank, checked in this order: generate
        /// report, approve for payment, reliquidate, upload payment support. If every flag is
        /// blank, nothing happens. nombreArchivo and file are used only by the upload action.
        /// </summary>
        public void GestionSancionMora(PrestacionOTSancionMora_M modelo, string nombreArchivo = null, Stream file = null)
        {
            if(!string.IsNullOrWhiteSpace(modelo.generarReporteResultado))
            {
                // The chosen response is saved first, so the report parameters and the later
                // FinalizaProceso lookup see the new response code.
                _preOtSancionMoraBD.ActualizarPreOTSancionMora(modelo.CodPrestacion, modelo.PreOTSancionMora);
                GenerarReporteResultadoSancionMora(modelo.CodPrestacion, modelo.PreOTSancionMora.CODSANCIONMORARESPUESTA);
            }
            else if (!string.IsNullOrWhiteSpace(modelo.aprobarParaPago))
            {
                // FinalizaProceso comes from the model posted back, as filled by
                // CargarSancionMora. Any value other than "S" or "N", including null, raises an
                // error.
                if (modelo.FinalizaProceso == "S")
                    _prestacionOTPrc.MoverASiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.PasoActual, false);
                else if (modelo.FinalizaProceso == "N")
                    _prestacionOTPrc.MoverASiguientePaso(modelo.CodPrestacion, EnumEstadoPaso.PasoAnterior, false);
                else
                    throw new ApplicationException("No fue posible identificar si finaliza o no el proceso de la respuesta seleccionada");
            }
            else if (!string.IsNullOrWhiteSpace(modelo.reliquidar))
            {
                if (modelo.NuevaFechaPagoSED == null)
                    throw new ApplicationException("Debe cargar la nueva fecha de pago");
                else
                { 
                    Reliquidar(modelo.CodPrestacion, modelo.NuevaFechaPagoSED.Value);
                }
            }
            else if (!string.IsNullOrWhiteSpace(modelo.cargarSoportePago))
            {
                CargarSoportePagoArchivo(modelo.CodPrestacion, nombreArchivo, file);
            }
        }
        /// <summary>
        /// Inserta con el tipo de reporte cargado en la respuesta de sanción mora
        /// </summary>
        private decimal GenerarReporteResultadoSancionMora(decimal codPrestacion, decimal codSancionMoraRespuesta)
        {
            using (var reportePrc = new ReportePrc(Motor))
            using (var peticionBD = new PensionRespuestaBD(Motor))
            {
                var codReporte = _preOtSancionMoraBD.SeleccionarSancionMoraRespuestaLista()?.FirstOrDefault(x => x.CODSANCIONMORARESPUESTA == codSancionMoraRespuesta)?.CODREPORTE;

                if (codReporte == null)
                    throw new ApplicationException($"No fue posible cargar el código de reporte asociado a la respuesta seleccionada");

                var reporte = reportePrc.Seleccionar(codReporte.Value);

                if (reporte == null)
                    throw new ApplicationException($"No existe el reporte con código {codReporte}");

                // Cargo datos de parámetros y valores si es el caso
                var parametrosCompletos = reportePrc.SeleccionarParametroConTipo(reporte.CODREPORTE);

                // Creación de ayuda para cada variable
                var ayudas = parametrosCompletos.Select(a => new
                {
                    CodParametro = a.Parametro.CODPARAMETRO,
                    TipoDato = a.ParametroTipo.TIPODATO,
                    Valor = a.Parametro.CODPARAMETRO == 1 ? codPrestacion.ToString() :
                            a.Parametro.CODPARAMETRO == 2 ? codSancionMoraRespuesta.ToString() : string.Empty
                });
                // Construimos el XML
                var paramXCli = new XDocument
                (
                    new XDeclaration("1.0", "utf-16", null),
                    new XElement("PeticionReporte",
                        new XElement("CodReporte", reporte.CODREPORTE),
                        new XElement("Formato", "PDF"),
                        new XElement("Params", ayudas.OrderBy(o => o.CodParametro).Select(o => new XElement("Param",
                            new XElement("Cod", o.CodParametro),
                            new XElement("Valor", o.Valor),
                            new XElement("TipoDato", o.TipoDato))))
                    )
                );

                StringWriter sw = new StringWriter();
                XmlTextWriter xw = new XmlTextWriter(sw);
                paramXCli.WriteTo(xw);

                // The serialized declaration says utf-16, so it is rewritten to ISO-8859-1. All
                // double quotes become single quotes. The values are numbers or empty strings, so
                // only the declaration and attributes are affected.
                var paramXml = sw.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                var valores = ayudas.OrderBy(a => a.CodParametro).Select(a => a.Valor);
                var valoresConcatenados = String.Join(",", valores.ToArray());
                // Values are joined in parameter order. For report "Resp" with prestación 1234 and
                // response 5, the name is "Resp (1234,5)". A third parameter would give "Resp
                // (1234,5,)".
                var peticionNombre = reporte.REPORTE + " (" + valoresConcatenados + ")";

                Peticion_MPE peticion = new Peticion_MPE
                {
                    PETICION = peticionNombre,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = paramXml,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND", // No Definido
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP,
                    FECHA = DateTime.Now,
                };

                var codPeticion = peticionBD.InsertarPeticion(peticion);
                _preOtSancionMoraBD.ActualizarSancionMoraPeticionRespuesta(codPrestacion, codPeticion);

                return codPeticion;
            }
            
        }

        /// <summary>
        /// Reads the entity-payment factor code from configuration and checks whether any current
        /// liquidation detail row uses that code. Blank configuration is an error, not a false
        /// result.
        /// </summary>
        private bool TieneSancionMoraPagoSED(decimal codPrestacion)
        {
            var codFactorPagoSED = Motor.LeerConfiguracion2EF("PREOTSM_FACPAGSED", "");

            if (string.IsNullOrWhiteSpace(codFactorPagoSED))
                throw new ApplicationException("No fue posible cargar el código de factor que corresponde a los pagos de la entidad");

            var prestacionLiquidacionDetListaActual = _prestacionOTPrc.SeleccionarLiquidacionDet(codPrestacion);

            return prestacionLiquidacionDetListaActual.Any(x => x.CODFACTOR == codFactorPagoSED);
        }

        /// <summary>
        /// Recalculates the liquidation using a new maximum entity payment date. Any failure,
        /// including a failed calculation, surfaces as "Error al reliquidar: " plus the message.
        /// </summary>
        public void Reliquidar(decimal codPrestacion, DateTime fechaMaximaPagoSED)
        {
            try
            {
                using (var liquidacionPrc = new LiquidacionPrestacionProcesoPrc(Motor))
                using (var liquidacionBD = new LiquidacionPrestacionProcesoBD(Motor))
                {
                    using (var prestacionBD = new PrestacionOTBD(Motor))
                    {
                        // The new date is saved before Calcular runs. It is not rolled back here
                        // if the calculation fails.
                        prestacionBD.ActualizarFechaMaximoPagoSED(codPrestacion, fechaMaximaPagoSED);
                    }

                    // The current liquidation and its details are read before Calcular, so the
                    // history keeps the values as they were before the recalculation.
                    var prestacionLiquidacionActual = liquidacionBD.SeleccionarLiquidacionActual(codPrestacion);

                    var prestacionLiquidacionDetListaActual = liquidacionBD.SeleccionarLiquidacionActualLista(codPrestacion);

                    liquidacionPrc.Calcular(codPrestacion);

                    if (liquidacionPrc.CalculoExitoso)
                    {
                        // History is saved only when the calculation reports success.
                        liquidacionBD.GuardarLiquidacionHistoria(codPrestacion, prestacionLiquidacionActual, prestacionLiquidacionDetListaActual, 1);
                    }
                    else
                        throw new ApplicationException(liquidacionPrc.ErrorCalculo);
                }
            }
            catch (Exception exc)
            {
                throw new ApplicationException("Error al reliquidar: " + exc.Message);
            }

        }

        /// <summary>
        /// The row is read before it is deleted, because its RUTA and NOMBRE are needed to remove
        /// the stored file afterwards.
        /// </summary>
        public void EliminarDocumentoSancionMora(decimal codPrestacion, decimal codArchivo)
        {
            var repositorio = new RepositorioNASPrc();
            var preOtSancionMoraArchivoModelo = _preOtSancionMoraBD.SeleccionarPreOTSancionMoraArchivo(codPrestacion, codArchivo);

            _preOtSancionMoraBD.EliminarDocumentoSancionMora(codPrestacion, codArchivo);
            repositorio.EliminarDocumento(preOtSancionMoraArchivoModelo.RUTA, preOtSancionMoraArchivoModelo.NOMBRE);
        }

        /// <summary>
        /// Arma el nombre que tendrá el archivo en el NAS
        /// </summary>
        private static string ConstruirNombreArchivoResultado(string nombreOriginal, decimal codPrestacion, decimal codArchivo)
        {
            // Keeps only the extension of the original name. For nombreOriginal "resp.pdf",
            // codPrestacion 1234 and codArchivo 3, the result is "PREOT-SM-1234-3.pdf".
            var partesNombre = nombreOriginal.Split('.');
            var lastPartName = partesNombre[partesNombre.Length - 1];

            return string.Format("PREOT-SM-{0:#0}-{1:#0}.{2}",
                codPrestacion, codArchivo, lastPartName);
        }

        private static string ConstruirNombreSoportePago(string nombreOriginal, decimal codPrestacion, decimal codArchivo)
        {
            // Builds names in the same "PREOT-SM-{prestación}-{archivo}.{extension}" pattern as
            // result files. Support files and response files therefore share one naming space
            // within the folder, and their codArchivo keeps them apart.
            var partesNombre = nombreOriginal.Split('.');
            var lastPartName = partesNombre[partesNombre.Length - 1];

            return string.Format("PREOT-SM-{0:#0}-{1:#0}.{2}",
                codPrestacion, codArchivo, lastPartName);
        }
    }
}
