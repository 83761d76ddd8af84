using ConexionBD = EvbeLio.FM.BD.ConexionBD;
using System;
using System.Collections.Generic;
using System.Linq;

using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Modelo.Cetil.Entity;
using System.Data;
using EvbeLio.FM.Proceso;
using System.IO;
using Newtonsoft.Json;
using EvbeLio.HG.BD;
using System.Dynamic;
using FendaNo.Modelo.PE;
using ObservacionReversarNomina = EvbeLio.PE.Modelo.ObservacionReversarNomina;
using ReversoProcesoPensionViewModel = EvbeLio.PE.Modelo.ReversoProcesoPensionViewModel;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using ReversarNomina_MPP = EvbeLio.PE.Modelo.ReversarNomina_MPP;

namespace EvbeLio.PE.Proceso {
    public partial class PrestacionPensionPrc : BasePrc {

        /// <summary>
        /// Carga la historia salarial de cetil
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <param name="codFactor">Codigo del factor</param>
        /// <param name="fechaDesde">fecha dede</param>
        /// <param name="fechaHasta">fecha hasta</param>
        /// <returns>Resultado de guardar la historia salarial de cetil</returns>
        public List<CetilHistoriaSalarial_MPP> CargarHistoriaSalarialCetil(decimal codEmpleado, string codFactor = "", DateTime? fechaDesde = null, DateTime? fechaHasta = null) {
            using (ValidacionInformacionCertificacionPrc prc = new ValidacionInformacionCertificacionPrc(Motor)) {
                CetilHistorias_M result = prc.ConsultarHistoriaCetil(codEmpleado);
                // A blank codFactor matches every factor. Either date bound may be left out. A
                // period is kept when it overlaps the range. For example, with fechaDesde
                // 2020-01-01, a period from 2019-06-01 to 2020-03-31 is kept because FECHAFIN is
                // on or after the start. If HistorialSalarial is null, the result is null rather
                // than an empty list.
                return result.HistorialSalarial?.Where(x => (string.IsNullOrWhiteSpace(codFactor) || x.CODFACTOR == codFactor) &&
                    (!fechaDesde.HasValue || x.FECHAFIN >= fechaDesde) &&
                    (!fechaHasta.HasValue || x.FECHAINI <= fechaHasta)
                    ).ToList();
            }
        }

        /// <summary>
        /// Returns true only when the benefit has passed through EN_RECONOCIMIENTO and the employee
        /// has a certification created after the latest such step that is neither cancelled nor
        /// inactivated. If there are no process steps or no certifications, it returns false.
        /// </summary>
        private bool ExisteNuevaCertificacionEnCurso(decimal codPrestacion, decimal codEmpleado) {
            using (ProcesoPrestacionPensionPrc procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor)) 
            using (CertificacionPrc certificacionPrc = new CertificacionPrc(Motor)) {  
                List<ProcesoPrestacionPension_MPE> pasoValidacionDocumentos = procesoPrestacionPensionPrc.SeleccionarProcesoPrestacion(codPrestacion);
                if (pasoValidacionDocumentos == null || !pasoValidacionDocumentos.Any(x => x.CODESTADOPRESTACIONPENSION == (decimal)EnumEstadoPrestacionPension.EN_RECONOCIMIENTO)) return false;
                List<Certificacion_MPP> certificaciones = certificacionPrc.SeleccionarXEmpleado(codEmpleado);
                if (certificaciones == null) return false;
                var fechaValidacionDocumentos = pasoValidacionDocumentos.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault(x => x.CODESTADOPRESTACIONPENSION == (decimal)EnumEstadoPrestacionPension.EN_RECONOCIMIENTO);
                return certificaciones.Any(x => x.FECHACREACION > fechaValidacionDocumentos.FECHA 
                    && x.CODESTADOCERTIFICACION != (decimal)EnumEstadoCertificacion.CANCELADA && x.CODESTADOCERTIFICACION != (decimal)EnumEstadoCertificacion.INACTIVADA);
            }
        }


        /// <summary>
        /// Inserta el documento de cuota parte
        /// </summary>
        /// <param name="codPrestacion">Codigo de la prestacion</param>
        /// <exception cref="ApplicationException">retorna Error guardando el documento en el repositorio</exception>
        private void InsertarDocumentoCoutaParte(decimal codPrestacion) {
            try {
                PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);
                if (prestacionPension.CODPETICIONCP == null) throw new ApplicationException("El reporte de cuotas partes no se ha generado");
                // A recorded file name means the report was already uploaded, so calling this
                // again does nothing.
                if (!string.IsNullOrWhiteSpace(prestacionPension.CPNOMBREARCHIVO)) return; // Ya esta guardado
                using (ReportePrc peticionArchivoPrc = new ReportePrc(Motor)) {
                    PeticionArchivo_M peticionArchivo = peticionArchivoPrc.SeleccionarPeticionArchivo((decimal)prestacionPension.CODPETICIONCP);
                    // Only a petition in state "T" is accepted. A missing petition or any other
                    // state stops the upload.
                    if (peticionArchivo == null || peticionArchivo.ESTADO != "T") throw new ApplicationException("El reporte de cuotas partes no ha terminado satisfactoriamente su ejecución");
                    string nombreActual = peticionArchivo.NOMBREARCHIVOCORTO;
                    MemoryStream mStream = new MemoryStream(peticionArchivo.ARCHIVOBYTE);
                    string nuevoNombre = ObtenerNuevoNombreArchivo(nombreActual, prestacionPension.CODPRESTACION, "Reporte");
                    PensionDocumentoNasPrc repositorio = new PensionDocumentoNasPrc();
                    // "#0" writes the code without decimals. For example, 123 gives
                    // PensionCuotaParte/123/Reporte.
                    string rutaRepositorio = Path.Combine("PensionCuotaParte", codPrestacion.ToString("#0"), "Reporte");
                    repositorio.CargarDocumento(rutaRepositorio, mStream, nuevoNombre);
                    // The row is updated only after the upload succeeds. If the upload fails,
                    // CPNOMBREARCHIVO stays empty and the next call uploads again.
                    _prestacionPensionBD.ActualizarReporteCoutaParte(prestacionPension.CODPRESTACION, nombreActual, nuevoNombre, rutaRepositorio);
                }
            } catch (Exception ex) {
                // Every error, including the two messages above, is rewrapped with only its
                // message text. The inner exception is not kept.
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        public List<System.Tuple<string, string>> ObtenerCedulasPrestaciones(string[] prestaciones) {
            return _prestacionPensionBD.ObtenerCedulasPrestacion(prestaciones);
        }


        /// <summary>
        /// ‘Actualiza si el pensionado o beneficiario tiene hijos con Discapacidad
        /// </summary>
        /// <param name="codPrestacion">Codigo de la prestacion</param>
        /// <param name="tieneHijoConDiscapacidad">el hijo tiene capacidad o no S/N</param>
        public void ActualizarTieneHijoConDiscapacidad(decimal codPrestacion, string tieneHijoConDiscapacidad) {
            _prestacionPensionBD.ActualizarTieneHijoConDiscapacidad(codPrestacion, tieneHijoConDiscapacidad);
        }

        /// <summary>
        /// Obtiene la fecha efectiva de la última mesada
        /// </summary>
        /// <param name="codPrestacion">Codigo de la prestacion</param>
        /// <returns> Retorna la fecha efectiva</returns>
        public DateTime? ObtenerFechaEfectiva(decimal codPrestacion) {
            // The order matters. The stored date is used first. If there is none and the benefit
            // is in EN_LIQUIDACION, the date is fetched from the pensioners schema and saved. If
            // there is still none, the retirement date of the vinculación is used. The result can
            // still be null.
            DateTime? fechaEfectiva = _prestacionPensionBD.ObtenerFechaEfectiva(codPrestacion);
            if (fechaEfectiva == null && ValidarEstadoPasoNomina(codPrestacion))
                fechaEfectiva = ActualizarFechaEfectiva(codPrestacion);
            if (fechaEfectiva == null)
                fechaEfectiva = ObtenerFechaEfectivaRetiro(codPrestacion);
            return fechaEfectiva;
        }

        private bool ValidarEstadoPasoNomina(decimal codPrestacion) {
            PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);
            return prestacionPension.CODESTADOPRESTACIONPENSION == (decimal)EnumEstadoPrestacionPension.EN_LIQUIDACION;
        }

        private DateTime? ObtenerFechaEfectivaRetiro(decimal codPrestacion) {
            PrestacionInfo_MPE prestacion = SeleccionarPrestacionInfo(codPrestacion);
            Vinculacion_MPP vinculacion = SeleccionarVinculacion((decimal)prestacion.NUMVINCULACION);
            return vinculacion?.RETIROFECHA;
        }

        public DateTime? ActualizarFechaEfectiva(decimal codPrestacion) {
            PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion);
            // The recognised identifier is sent as the numVinculacion reference. The date is saved
            // only when one comes back, so a null result leaves the stored value unchanged.
            decimal? idReconocida = prestacionPension.CODIDENTIFICADORRECONOCIDA;
            DateTime? fechaEfectiva = null;
            if (idReconocida != null)
                fechaEfectiva = ObtenerFechaEfectivaUltimaMesada((decimal)idReconocida);
            if (fechaEfectiva != null) _prestacionPensionBD.ActualizarFechaEfectiva(codPrestacion, (DateTime)fechaEfectiva);
            return fechaEfectiva;
        }


        public DateTime? ObtenerFechaEfectivaUltimaMesada(decimal numVinculacion) {
            try {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor)) {
                    AccionEsquemaPensionados_M solicitudDatos = new AccionEsquemaPensionados_M {
                        NumvinculacionRef = numVinculacion
                    };
                    // Any exception here, including a missing PensionadoOTDatos, returns null.
                    // Callers then treat this as "no date" and fall back, instead of failing.
                    var result = prestacionPrc.AccionEsquemaPensionadosApi((int)EvbeLio.PE.Modelo.EnumAccionEsquemaPensionados.PensionadoOTDatos, solicitudDatos);
                    return (DateTime?)result.PensionadoOTDatos.FechaEfectividad;
                }
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Busca el usuario del GALBEDEX
        /// </summary>
        /// <param name="usuario">Codigo del usuario</param>
        /// <returns>retorna el usuario del GALBEDEX</returns>
        public Usuario_MFM UsuariosGalbedex(string usuario) {
            using (var auxiliosPrc = new AuxiliosPrc(Motor)) {
                return auxiliosPrc.UsuariosGalbedex(usuario);
            }
        }

        public Usuario_MH UsuariosSED(string usuario) {
            using (var auxiliosPrc = new AuxiliosPrc(Motor)) {
                return auxiliosPrc.UsuariosSED(usuario);
            }
        }

        /// <summary>
        ///  reversar nomina de la prestacion pension
        /// </summary>
        /// <param name="codReversoNomina">Codigo del reverso nomina</param>
        /// <returns>ReversoProcesoPensionViewModel</returns>
        public ReversoProcesoPensionViewModel ReversoPension(decimal codReversoNomina) {
            // If the reversal is not found, an empty model is returned, not null.
            ReversoProcesoPensionViewModel modelo = new ReversoProcesoPensionViewModel();
            ReversarNomina_MPP reversoNomina = _prestacionPensionBD.ObtenerInfoRevesoNomina(codReversoNomina);
            if (reversoNomina != null) {
                PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(reversoNomina.CODPRESTACION);
                PrestacionInfo_MPE datosPrestacion = SeleccionarPrestacionInfo(reversoNomina.CODPRESTACION);
                PrestacionPension_MPE prestacion = SeleccionarPrestacionPension(reversoNomina.CODPRESTACION);


                modelo.CodPrestacion = prestacionPension.CODPRESTACION;
                modelo.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio((decimal)datosPrestacion.NUMVINCULACION);
                modelo.DatosEmpleadoInfo.TipoPrestacion = SeleccionarTipoPension(prestacionPension.CODTIPOPENSION).TIPOPENSION;
                modelo.DatosEmpleadoInfo.TipoTramite = SeleccionarTipoTramite(prestacionPension.CODTIPOTRAMITEPENSION).TIPOTRAMITEPENSION;
                modelo.Observacion = reversoNomina.OBSERVACION;
                modelo.CodReversoNomina = codReversoNomina;
            }
            return modelo;
        }

        /// <summary>
        /// Reversar la prestacion a sustanciación
        /// </summary>
        /// <param name="codPrestacion">codigo de la prestacion</param>
        /// <param name="codReversoNomina">codigo del reverso de la nomina</param>
        /// <param name="observacion">observacion</param>
        /// <param name="codEmpleado">codigo del empleado</param>
        public void ReversarASustanciacion(decimal codPrestacion, decimal codReversoNomina, string observacion, decimal codEmpleado) {
            // The setting is checked before the reversal is written. If the state code is missing,
            // nothing in the database changes. The value must be a numeric state code.
            string estPenEnSusNom = Motor.LeerConfiguracion2("ESTDEVSUSNOMINA", "");
            if (string.IsNullOrEmpty(estPenEnSusNom)) throw new ApplicationException("No ha configurado el estado que se agregará a la vinculación en nómina al revertir a sustanciación.");
            decimal codVinculacionPen = _prestacionPensionBD.ReversarASustanciacion(codPrestacion, codReversoNomina, observacion, codEmpleado);
            // The vinculación state is updated through a separate Motor connected to the
            // pensioners schema.
            using(PensionadoConsultaPrc penConsultaPrc = new PensionadoConsultaPrc(ObtenerMotorPensionados(Motor))) {
                penConsultaPrc.ActualizarEstadoVinculacionPen(codVinculacionPen, Convert.ToDecimal(estPenEnSusNom), codPrestacion);
            }
        }

        /// <summary>
        /// Obtiene mensaje de alerta cuando los días de incapacidad son menores al mínimo definido en la configuración
        /// </summary>
        /// <param name="porcentaje">Porcentaje de incapacidad</param>
        /// <returns> string con el mensaje de alerta o vacío si no aplica</returns>
        public string ValidarDiasIncapacidad(decimal porcentaje) {
            // The incapacity percentage is compared with setting 9102. The default of "0" counts
            // as not configured, and a non-numeric value throws while converting. Both settings
            // are checked on every call, so a missing one throws whatever the percentage.
            decimal diasIncapacidadMin = Convert.ToDecimal(Motor.LeerConfiguracion(9102, "0"));
            if (diasIncapacidadMin == 0) throw new ApplicationException("No ha configurado el valor minimo de días de incapacidad. Configuración: 9102");
            string alerta = Motor.LeerMensaje("ALEDIAINCA", string.Empty);
            if (string.IsNullOrEmpty(alerta)) throw new ApplicationException("No ha configurado el valor mensaje de alerta para días de incapacidad. Configuración: ALEDIAINCA");

            // The comparison is strict less-than. With a minimum of 50, a percentage of 45 returns
            // the alert and 50 returns empty.
            if (porcentaje < diasIncapacidadMin) {
                return alerta;
            }
            return string.Empty;
        }

        /// <summary>
        /// Cambiar el estado de la prestacion a Incompleta y actualiza el estado de reverso nomina a procesada
        /// </summary>
        /// <param name="codReversoNomina">codigo de reverso de nomina</param>
        /// <param name="observacion">observacion</param>
        /// <returns> retorna codigo de la prestacion</returns>
        public decimal DevolverNominaReverso(decimal codReversoNomina, string observacion) {
            try {
                (decimal CodPrestacion, decimal codEmpleado) resultadoReverso = _prestacionPensionBD.DevolverNominaReverso(codReversoNomina, observacion);
                // The vinculación code returned here is the one whose state becomes INCOMPLETO
                // below. The employee code from the reversal is passed as the third argument.
                decimal codVincPen = _prestacionPensionBD.ActualizarNominaPrestacion(codReversoNomina);
                using (PensionadoConsultaPrc penConsultaPrc = new PensionadoConsultaPrc(ObtenerMotorPensionados(Motor))) {
                    penConsultaPrc.ActualizarEstadoVinculacionPen(codVincPen, (decimal)EnumEstadoFlujoPensionarOT.INCOMPLETO, resultadoReverso.codEmpleado);
                }
                return resultadoReverso.CodPrestacion;
            } catch (Exception e) {
                // The original exception is kept as the inner exception.
                throw new ApplicationException($"Error al procesar el reverso nomina Metodo: DevolverNominaReverso", e);
            }
        }

        /// <summary>
        /// Listado observaciones de reverso nomina
        /// </summary>
        /// <param name="codPrestacion">codigo de la prestacion</param>
        /// <returns>Lista ObservacionReversarNomina</returns>
        public List<ObservacionReversarNomina> ConsultarListaObservacionesNomina(decimal codPrestacion) {
            return _prestacionPensionBD.CargarListaObservacionPrestacion(codPrestacion);
        }

        /// <summary>
        /// Retorna ReversarNominaDoc_MPP
        /// </summary>
        /// <param name="codReversoNomina">codigo de reverso de nomina</param>
        /// <returns>objeto ReversarNominaDoc_MPP</returns>

        public ReversarNominaDoc_MPP ObtenerDocReversoNomina(decimal codReversoNomina) {
            return _prestacionPensionBD.ObtenerDocReversoNomina(codReversoNomina);
        }

        /// <summary>
        /// Genera la conexion al esquema de pensionados desde la configuración general
        /// </summary>
        /// <returns> retorna la conexion al esquema general configurado</returns>
        /// <exception cref="ApplicationException"> No fue posible cargar la conexión del esquema de pensionados (config CONEXION_PEN) o Error estableciendo la conexión</exception>
        private Motor ObtenerMotorPensionados(Motor motor) {
            try {
                // The connection name comes from CONEXION_PEN. A blank name or an unknown
                // connection stops before any Motor is built.
                string nombreConexionPensionados = motor.LeerConfiguracion2("CONEXION_PEN", "");
                if (string.IsNullOrWhiteSpace(nombreConexionPensionados)) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");
                using (ConexionBD conexionesBLL = new ConexionBD(motor)) {
                    Conexion_MH conexion = conexionesBLL.Seleccionar(nombreConexionPensionados);
                    if (conexion == null) throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");
                    string llave = "<ENCRYPTION_KEY>";
                    string usuarioBD = conexion.USUARIOBD;
                    string claveBD = conexion.CLAVEBD;
                    // The stored password is encrypted and must be decrypted before the
                    // Certificado is built.
                    claveBD = SeguridadBD.Desencriptar(claveBD, llave);
                    string cadenaConexion = conexion.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are stored as numbers and cast to their enums.
                    int tipoDB = Convert.ToInt32(conexion.TIPOBD);
                    int proveedorDB = Convert.ToInt32(conexion.PROVEEDORBD);
                    Certificado certificado = new Certificado(usuarioBD, claveBD, cadenaConexion, (EnumProveedorBD)proveedorDB, (EnumTipoBD)tipoDB, nombreConexionPensionados, string.Empty, string.Empty, string.Empty, 1);
                    Motor motorPensionados = new Motor(certificado);
                    // The caller's user is copied so that actions on the pensioners schema run
                    // under the same user.
                    motorPensionados.Certificado.Usuario = motor.Certificado.Usuario;
                    return motorPensionados;
                }
            } catch (Exception e) {
                // Any failure is rewrapped with only its message text.
                throw new ApplicationException($"Error estableciendo la conexión: {e.Message}");
            }
        }

        /// <summary>
        /// Conbierte el nombre del documento cargado a una forma determA&iactuado
        /// </summary>
        /// <param name="nombreActual">Nombre original del documento cargado</param>
        /// <param name="codReversoNomina">codigo del reverco de la nomina</param>
        /// <returns> retorna el nombre del archivo con un codigo</returns>
        public string ObtenerNombreArchivoReverso(string nombreActual, decimal codReversoNomina) {
            // The extension is whatever follows the last dot. "acta.final.pdf" with code 15 gives
            // "NOM-REV15.pdf". A name with no dot uses the whole name as the extension, so "acta"
            // gives "NOM-REV15.acta".
            string[] nombreActualPartes = nombreActual.Split('.');
            string extension = nombreActualPartes[nombreActualPartes.Length - 1];
            return $"NOM-REV{codReversoNomina}.{extension}";
        }

        /// <summary>
        /// Guarda el doc de reverso de una nomina
        /// </summary>
        /// <param name="codReversoNomina">codigo de reverso de la nomina</param>
        /// <param name="nombre">nombre del archivo</param>
        /// <param name="nombreOriginal">nombre original del archivo</param>
        /// <param name="ruta">ruta donde se encuentra el archivo</param>
        public void GuardarDocReversoNom(decimal codReversoNomina, string nombre, string nombreOriginal, string ruta) {
            _prestacionPensionBD.GuardarDocReversoNom(codReversoNomina, nombre, nombreOriginal, ruta);
        }

    }
}
