/*
 * Builds and saves the cesantías request screens of an economic benefit process in three variants:
 * definitive, partial for education and partial for housing. Each Cargar method checks read
 * permission and follows the process record to its benefit record. It then fills a view model from
 * several collaborators and tags it with its variant. GuardarSolicitudPrestacionCesantias reads
 * that tag back to pick the matching save routine and, when not editing, moves the process to its
 * next step. Saves resolve the connection string from the employee's last entity, while loads use
 * the one passed in. Education beneficiaries are added, listed, read and removed one at a time,
 * and each addition passes a rule-driven validation first.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// The class keeps no state of its own beyond the collaborators below. The view model it
    /// returns is what carries data between a load and a later save.
    /// </summary>
    public class SolicitudPrestacionCesantiasPrc : BasePrc
    {
        /// <summary>
        /// Each collaborator is created once per instance from the constructor's Motor and shared
        /// by all methods. The save paths and GuardarBeneficiarioEducacion create a separate
        /// ProcesoPrestacionPrc on the same Motor instead of using this field.
        /// </summary>
        private readonly SolicitudPrestacionCesantiasBD_TO _solicitudPrestacionCesantiasBD;
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private readonly ValidacionInformacionPrc _validacionInformacionPrc;
        private readonly ClasesGeneralesPrc _clasesGeneralesPrc;
        private readonly ProcesoPrestacionBD_TO _procesoPrestacionBD;
        private readonly EmpleadoPrc _empleadoPrc;
        private readonly PrestacionPrc _prestacionPrc;

        /// <summary>
        /// The Motor goes to the base class, whose Motor property the methods later pass to
        /// permission checks. It also goes to each collaborator, so all of them work against the
        /// same context.
        /// </summary>
        public SolicitudPrestacionCesantiasPrc(Motor motor) : base(motor)
        {
            _solicitudPrestacionCesantiasBD = new SolicitudPrestacionCesantiasBD_TO(motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _validacionInformacionPrc = new ValidacionInformacionPrc(motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(motor);
            _procesoPrestacionBD = new ProcesoPrestacionBD_TO(motor);
            _empleadoPrc = new EmpleadoPrc(motor);
            _prestacionPrc = new PrestacionPrc(motor);
        }

        /// <summary>
        /// Builds the view model for a definitive request. Read permission ('S') is checked before
        /// anything is queried. The process record supplies the benefit code, and the benefit
        /// record supplies the employee, filing number and type. The optional connection string
        /// goes to every lookup that takes one; the benefit record itself is read without it.
        /// </summary>
        public async Task<SolicitudPrestacionCesantiasViewModel_TO> CargarSolicitudCesantiasDefinitivas(decimal codProcesoPrestacion, bool esHumanoEL = false, string cadenaConexion = "")
        {
            _prestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", "S");
            SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel_TO()
            {
                CODPROCESOPRESTACION = codProcesoPrestacion
            };
            ProcesoPrestacion_MPE procesoPrestacion = _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion, cadenaConexion);
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);
            solicitudPrestacionCesantiasViewModel.CODPRESTACIONECONOMICA = procesoPrestacion.CODPRESTACIONECONOMICA;
            solicitudPrestacionCesantiasViewModel.CODEMPLEADO = prestacionEconomica.CODEMPLEADO;
            solicitudPrestacionCesantiasViewModel.CODRADICADO = prestacionEconomica.NUMERONURF;
            solicitudPrestacionCesantiasViewModel.CODTIPOPRESTACION = prestacionEconomica.CODTIPOPRESTACION;
            solicitudPrestacionCesantiasViewModel.Empleado = _validacionInformacionPrc.SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO, cadenaConexion);
            solicitudPrestacionCesantiasViewModel.SituacionLaboral = _validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(prestacionEconomica.CODEMPLEADO, cadenaConexion);
            // Bank details already saved for this request win. Only when none exist does the code
            // fall back to the employee's general bank record, copying its account, bank and
            // account type into a new request-level object that is not stored yet. If both are
            // missing the property stays null, and the save routine needs it non-null, so the
            // screen must fill it before saving.
            solicitudPrestacionCesantiasViewModel.InformacionFinancieraAlternativa = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODEMPLEADO, cadenaConexion);
            if (solicitudPrestacionCesantiasViewModel.InformacionFinancieraAlternativa == null)
            {
                InformacionBancaria_MPP informacionFinanciera = ObtenerInformacionFinanciera(prestacionEconomica.CODEMPLEADO, cadenaConexion);
                if (informacionFinanciera != null)
                    solicitudPrestacionCesantiasViewModel.InformacionFinancieraAlternativa = new InformacionBancariaSolicitud_MPE()
                    {
                        CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA,
                        CODEMPLEADO = prestacionEconomica.CODEMPLEADO,
                        NUMCUENTA = informacionFinanciera.NUMCUENTA,
                        CODBANCO = informacionFinanciera.CODBANCO,
                        CODCUENTATIPO = informacionFinanciera.CODCUENTATIPO
                    };
            }

            // A type 40 discount on this benefit, when present, becomes the pledged cesantías
            // block. A null bank code becomes 0, so the view always gets a number. With no such
            // discount the block stays unset.
            DescuentoPrestacion_MPE descuento = _solicitudPrestacionCesantiasBD.ObtenerDescuentoPrestacion(prestacionEconomica.CODPRESTACIONECONOMICA, 40, cadenaConexion);
            if (descuento != null)
            {
                solicitudPrestacionCesantiasViewModel.InformacionCesantiasPignoradas = new InformacionCesantiasPignoradas_TO()
                {
                    CODBANCO = descuento.CODBANCO ?? 0,
                    MONTO = descuento.VALOR
                };
            }

            // The parent type is used for TIPOPRESTACION only when it is 5, 6 or 7; otherwise the
            // benefit's own type stands in. Wrapping both sides in commas makes this an
            // exact-token match. Parent 6 gives ",6," and is kept, while parent 16 gives ",16,",
            // which is not a substring, so CODTIPOPRESTACION is used.
            decimal codTipoPrestacionPadre = await _clasesGeneralesPrc.ObtenerTipoPrestacionPadre(prestacionEconomica.CODTIPOPRESTACION);
            if (!",5,6,7,".Contains($",{codTipoPrestacionPadre},"))
                codTipoPrestacionPadre = prestacionEconomica.CODTIPOPRESTACION;
            solicitudPrestacionCesantiasViewModel.TIPOPRESTACION = _clasesGeneralesPrc.ValidarTipoPrestacion(codTipoPrestacionPadre.ToString());
            solicitudPrestacionCesantiasViewModel.SUBTIPOPRESTACION = _clasesGeneralesPrc.ValidarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION.ToString());
            solicitudPrestacionCesantiasViewModel.TIPOTRAMITE = _clasesGeneralesPrc.ValidarTipoTramite(prestacionEconomica.CODTIPOTRAMITE.ToString());
            solicitudPrestacionCesantiasViewModel.CODTIPOTRAMITE = prestacionEconomica.CODTIPOTRAMITE;
            // EsOrdenValido comes from the document-ordering settings on CoordinarPrestacion_TO
            // together with the esHumanoEL flag. The certification and authorization texts are
            // read by message key through the same connection string.
            solicitudPrestacionCesantiasViewModel.EsOrdenValido = _prestacionEconomicaPrc.EsOrdenValido(procesoPrestacion.CODPRESTACIONECONOMICA, CoordinarPrestacion_TO.CoordinarDocumentosObjeto, CoordinarPrestacion_TO.AliasDocumentosOrden, esHumanoEL);
            solicitudPrestacionCesantiasViewModel.CERTIFICATEXTO = _prestacionPrc.ObtenerMensaje("SOCEPRCER", cadenaConexion, "Configurar mensaje");
            solicitudPrestacionCesantiasViewModel.AUTORIZATEXTO = _prestacionPrc.ObtenerMensaje("SOCEPRAUT", cadenaConexion, "Configurar mensaje");
            // GuardarSolicitudPrestacionCesantias switches on this tag, so a model loaded here is
            // saved through GuardarSolicitudPrestacionCesantiasDefinitivas.
            solicitudPrestacionCesantiasViewModel.TipoSolicitudCesantias = EnumTipoSolicitudCesantias_TO.Definitivas;
            return solicitudPrestacionCesantiasViewModel;
        }

        /// <summary>
        /// Returns the employee's general bank record, not the request-specific one. The Cargar
        /// methods use it only as a fallback when the request has no saved bank data.
        /// </summary>
        public InformacionBancaria_MPP ObtenerInformacionFinanciera(decimal codEmpleado, string cadenaConexion)
        {
            return _solicitudPrestacionCesantiasBD.ObtenerInformacionFinanciera(codEmpleado, cadenaConexion);
        }

        /// <summary>
        /// Refreshes an incoming view model before it is shown again. No connection string is
        /// passed in: it is resolved from the last entity of the employee, the only code in the
        /// list, and then used to reload employee and labor data. Null housing flags become empty
        /// strings, which needs InformacionVivienda to be non-null on the incoming model.
        /// </summary>
        public void CargarSolicitudCesantias(SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantias)
        {
            List<decimal> codEntidades = new List<decimal>();
            codEntidades.Add(solicitudPrestacionCesantias.CODEMPLEADO);
            decimal codUltimaEntidad = _procesoPrestacionPrc.ObtenerUltimaEntidad(codEntidades);
            string cadenaConexion = _procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);
            solicitudPrestacionCesantias.Empleado = _validacionInformacionPrc.SeleccionarEmpleado(solicitudPrestacionCesantias.CODEMPLEADO, cadenaConexion);
            solicitudPrestacionCesantias.SituacionLaboral = _validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(solicitudPrestacionCesantias.CODEMPLEADO, cadenaConexion);

            solicitudPrestacionCesantias.InformacionVivienda.ESLIBREEMBARGO = solicitudPrestacionCesantias.InformacionVivienda.ESLIBREEMBARGO ?? "";
            solicitudPrestacionCesantias.InformacionVivienda.ESPATRIMONIOFAMILIAR = solicitudPrestacionCesantias.InformacionVivienda.ESPATRIMONIOFAMILIAR ?? "";
            solicitudPrestacionCesantias.InformacionVivienda.ESRESGUARDO = solicitudPrestacionCesantias.InformacionVivienda.ESRESGUARDO ?? "";
            solicitudPrestacionCesantias.InformacionVivienda.ESVIVIENDAFAMILIAR = solicitudPrestacionCesantias.InformacionVivienda.ESVIVIENDAFAMILIAR ?? "";
        }

        /// <summary>
        /// Saves a request and, unless esEditar is true, advances its process. The connection
        /// string is resolved from the employee's last entity first, because ValidarSolicitud and
        /// the save routines both need it. Update permission ('U') and the request itself are
        /// validated next, so any exception they raise stops the method before anything is written.
        /// </summary>
        public void GuardarSolicitudPrestacionCesantias(SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantias, bool esEditar = false)
        {
            ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);

            List<decimal> codEntidades = new List<decimal>();
            codEntidades.Add(solicitudPrestacionCesantias.CODEMPLEADO);
            decimal codUltimaEntidad = procesoPrestacionPrc.ObtenerUltimaEntidad(codEntidades);
            string cadenaConexion = procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);
            _prestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", "U");
            _prestacionEconomicaPrc.ValidarSolicitud(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, cadenaConexion);

            // The variant tag set by the Cargar method picks the save routine. An unrecognised
            // value saves nothing here, yet the workflow step below still runs when esEditar is
            // false.
            switch (solicitudPrestacionCesantias.TipoSolicitudCesantias)
            {
                case EnumTipoSolicitudCesantias_TO.Definitivas:
                    GuardarSolicitudPrestacionCesantiasDefinitivas(solicitudPrestacionCesantias, cadenaConexion);
                    break;
                case EnumTipoSolicitudCesantias_TO.ParcialesEducacion:
                    GuardarSolicitudPrestacionCesantiasParcialesEducacion(solicitudPrestacionCesantias, cadenaConexion);
                    break;
                case EnumTipoSolicitudCesantias_TO.ParcialesVivienda:
                    GuardarSolicitudPrestacionCesantiasParcialesVivienda(solicitudPrestacionCesantias, cadenaConexion);
                    break;
                default:
                    break;
            }
            // On a first save, a minimal benefit record is passed to TransaccionSiguientePaso to
            // mark the step as Verificado. It carries only the benefit code, the current time as
            // request date and the documents user. Editing skips this, so saving again does not
            // move the process a second time.
            if (!esEditar)
            {
                PrestacionEconomica_MPE prestacionEconomica = new PrestacionEconomica_MPE()
                {
                    CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA
                };
                prestacionEconomica.FECHASOLICITUD = DateTime.Now;
                prestacionEconomica.USUARIODOCUMENTOS = _prestacionEconomicaPrc.BuscarUsuarioDocumentos(prestacionEconomica.CODPRESTACIONECONOMICA);
                _prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, solicitudPrestacionCesantias.CODPROCESOPRESTACION, EnumEstadoPaso_TO.Verificado, true, true, false, false, true);
            }
        }

        /// <summary>
        /// Upserts the request-level bank data and, when a pledge amount is given, the type 40
        /// discount. The bank object is rebuilt from the view model rather than reused. An existing
        /// row is found by the same benefit and employee pair used to load it. Both
        /// InformacionFinancieraAlternativa and InformacionCesantiasPignoradas must be non-null
        /// here.
        /// </summary>
        public void GuardarSolicitudPrestacionCesantiasDefinitivas(SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantias, string cadenaConexion)
        {
            InformacionBancariaSolicitud_MPE informacionBancariaSolicitud = new InformacionBancariaSolicitud_MPE()
            {
                CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA,
                CODEMPLEADO = solicitudPrestacionCesantias.CODEMPLEADO,
                NUMCUENTA = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.NUMCUENTA,
                CODBANCO = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.CODBANCO,
                CODCUENTATIPO = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.CODCUENTATIPO
            };

            InformacionBancariaSolicitud_MPE informacionBancariaSolicitudExistente = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, solicitudPrestacionCesantias.CODEMPLEADO, cadenaConexion);
            if (informacionBancariaSolicitudExistente == null)
            {
                _solicitudPrestacionCesantiasBD.InsertarInformacionBancariaSolicitud(informacionBancariaSolicitud, cadenaConexion);
            }
            else
            {
                _solicitudPrestacionCesantiasBD.ActualizarInformacionBancariaSolicitud(informacionBancariaSolicitud, cadenaConexion);
            }
            // Only a positive amount writes the discount, stored as a fixed value ('F'). An amount
            // of 0 writes nothing and leaves any discount stored earlier as it was, so clearing
            // the field on screen does not remove it.
            if (solicitudPrestacionCesantias.InformacionCesantiasPignoradas.MONTO > 0)
            {
                DescuentoPrestacion_MPE descuentoPrestacion = new DescuentoPrestacion_MPE()
                {
                    CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA,
                    CODTIPODESCUENTO = 40,
                    TIPOVALOR = "F",
                    VALOR = solicitudPrestacionCesantias.InformacionCesantiasPignoradas.MONTO,
                    CODBANCO = solicitudPrestacionCesantias.InformacionCesantiasPignoradas.CODBANCO
                };

                // Insert or update is chosen by looking up an existing discount under the same
                // benefit code and type 40.
                DescuentoPrestacion_MPE descuentoPrestacionExistente = _solicitudPrestacionCesantiasBD.ObtenerDescuentoPrestacion(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, 40, cadenaConexion);
                if (descuentoPrestacionExistente == null)
                {
                    _solicitudPrestacionCesantiasBD.InsertarDescuentoPrestacion(descuentoPrestacion, cadenaConexion);
                }
                else
                {
                    _solicitudPrestacionCesantiasBD.ActualizarDescuentoPrestacion(descuentoPrestacion, cadenaConexion);
                }
            }
        }
        /// <summary>
        /// Stamps the benefit code onto the housing and third-party bank objects before both go to
        /// a single editing call. This ties records that came from the screen to this benefit even
        /// when they were created blank. Both objects must be non-null.
        /// </summary>
        public void GuardarSolicitudPrestacionCesantiasParcialesVivienda(SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantias, string cadenaConexion)
        {
            solicitudPrestacionCesantias.InformacionVivienda.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;
            solicitudPrestacionCesantias.InformacionFinancieraTercero.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;

            _solicitudPrestacionCesantiasBD.EditarInformacionParcialesVivienda(solicitudPrestacionCesantias.InformacionVivienda, solicitudPrestacionCesantias.InformacionFinancieraTercero, cadenaConexion);
        }

        /// <summary>
        /// Builds the education variant. Unlike the other two loaders, it takes employee and labor
        /// situation from the benefit's stored information record through PrestacionEconomicaPrc,
        /// not from ValidacionInformacionPrc.
        /// </summary>
        public async Task<SolicitudPrestacionCesantiasViewModel_TO> CargarSolicitudCesantiasParcialesEducacion(decimal codProcesoPrestacion, bool esHumanoEL = false, string cadenaConexion = "")
        {
            _prestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", "S");
            SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel_TO()
            {
                CODPROCESOPRESTACION = codProcesoPrestacion
            };
            ProcesoPrestacion_MPE procesoPrestacion = _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion, cadenaConexion);
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);
            solicitudPrestacionCesantiasViewModel.CODPRESTACIONECONOMICA = procesoPrestacion.CODPRESTACIONECONOMICA;
            solicitudPrestacionCesantiasViewModel.CODEMPLEADO = prestacionEconomica.CODEMPLEADO;
            solicitudPrestacionCesantiasViewModel.CODRADICADO = prestacionEconomica.NUMERONURF;
            solicitudPrestacionCesantiasViewModel.CODTIPOPRESTACION = prestacionEconomica.CODTIPOPRESTACION;

            PrestacionInformacion_MPE prestacionInfo = _prestacionEconomicaPrc.ObtenerPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);
            solicitudPrestacionCesantiasViewModel.Empleado = _prestacionEconomicaPrc.ObtenerEmpleadoInfo(prestacionInfo);
            solicitudPrestacionCesantiasViewModel.SituacionLaboral = _prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(prestacionInfo);

            // Same fallback as the definitive loader: saved request bank data first, then the
            // employee's general account copied into an unsaved request object, else null.
            solicitudPrestacionCesantiasViewModel.InformacionFinancieraAlternativa = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODEMPLEADO, cadenaConexion);
            if (solicitudPrestacionCesantiasViewModel.InformacionFinancieraAlternativa == null)
            {
                InformacionBancaria_MPP informacionFinanciera = ObtenerInformacionFinanciera(prestacionEconomica.CODEMPLEADO, cadenaConexion);
                if (informacionFinanciera != null)
                    solicitudPrestacionCesantiasViewModel.InformacionFinancieraAlternativa = new InformacionBancariaSolicitud_MPE()
                    {
                        CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA,
                        CODEMPLEADO = prestacionEconomica.CODEMPLEADO,
                        NUMCUENTA = informacionFinanciera.NUMCUENTA,
                        CODBANCO = informacionFinanciera.CODBANCO,
                        CODCUENTATIPO = informacionFinanciera.CODCUENTATIPO
                    };
            }

            // BeneficiarioEducacion is left null here; stored beneficiaries are listed separately
            // through CargarBeneficiariosEducacion.
            solicitudPrestacionCesantiasViewModel.BeneficiarioEducacion = null;

            decimal codTipoPrestacionPadre = await _clasesGeneralesPrc.ObtenerTipoPrestacionPadre(prestacionEconomica.CODTIPOPRESTACION);
            if (!",5,6,7,".Contains($",{codTipoPrestacionPadre},"))
                codTipoPrestacionPadre = prestacionEconomica.CODTIPOPRESTACION;
            solicitudPrestacionCesantiasViewModel.TIPOPRESTACION = _clasesGeneralesPrc.ValidarTipoPrestacion(codTipoPrestacionPadre.ToString());
            solicitudPrestacionCesantiasViewModel.SUBTIPOPRESTACION = _clasesGeneralesPrc.ValidarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION.ToString());
            solicitudPrestacionCesantiasViewModel.TIPOTRAMITE = _clasesGeneralesPrc.ValidarTipoTramite(prestacionEconomica.CODTIPOTRAMITE.ToString());
            solicitudPrestacionCesantiasViewModel.CODTIPOTRAMITE = prestacionEconomica.CODTIPOTRAMITE;
            solicitudPrestacionCesantiasViewModel.EsOrdenValido = _prestacionEconomicaPrc.EsOrdenValido(procesoPrestacion.CODPRESTACIONECONOMICA, CoordinarPrestacion_TO.CoordinarDocumentosObjeto, CoordinarPrestacion_TO.AliasDocumentosOrden, esHumanoEL);
            solicitudPrestacionCesantiasViewModel.CERTIFICATEXTO = _prestacionPrc.ObtenerMensaje("SOCEPRCER", cadenaConexion, "Configurar mensaje");
            solicitudPrestacionCesantiasViewModel.AUTORIZATEXTO = _prestacionPrc.ObtenerMensaje("SOCEPRAUT", cadenaConexion, "Configurar mensaje");
            // This tag routes a later save to
            // GuardarSolicitudPrestacionCesantiasParcialesEducacion, which stores only the bank
            // data.
            solicitudPrestacionCesantiasViewModel.TipoSolicitudCesantias = EnumTipoSolicitudCesantias_TO.ParcialesEducacion;
            return solicitudPrestacionCesantiasViewModel;
        }

        /// <summary>
        /// Adds one education beneficiary. The benefit is read first to find its employee, whose
        /// last entity gives the connection string. Validation then throws ApplicationException
        /// with a user-facing message at the first broken rule. Only after it passes are insert
        /// permission ('I') checked and the row inserted.
        /// </summary>
        public void GuardarBeneficiarioEducacion(BeneficiarioEducacion_TO beneficiarioEducacion)
        {
            ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);

            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(beneficiarioEducacion.CODPRESTACIONECONOMICA);
            List<decimal> codEntidades = new List<decimal>();
            codEntidades.Add(prestacionEconomica.CODEMPLEADO);
            decimal codUltimaEntidad = procesoPrestacionPrc.ObtenerUltimaEntidad(codEntidades);
            string cadenaConexion = procesoPrestacionPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);
            ValidarBeneficiarioEducacion(beneficiarioEducacion, cadenaConexion);

            _prestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", "I");
            _solicitudPrestacionCesantiasBD.InsertarBeneficiarioEducacion(beneficiarioEducacion, cadenaConexion);
        }

        /// <summary>
        /// Applies the configured beneficiary rules, then fixed checks. The first rule flagged
        /// ESREGLAPARENTESCO = "S" with a matching relationship code applies. Independently, the
        /// first rule flagged ESREGLATIPODOCUMENTO = "S" with a matching document type applies. A
        /// missing age or birth date skips the checks that need it. With no rule list, only the
        /// fixed checks run.
        /// </summary>
        private void ValidarBeneficiarioEducacion(BeneficiarioEducacion_TO beneficiarioEducacion, string cadenaConexion)
        {
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(beneficiarioEducacion.CODPRESTACIONECONOMICA);
            PrestacionInformacion_MPE prestacionInfo = _prestacionEconomicaPrc.SeleccionarPrestacionInformacion(beneficiarioEducacion.CODPRESTACIONECONOMICA);
            List<BeneficiarioRegla_MPE> beneficiarioReglaLista = _prestacionEconomicaPrc.SeleccionarBeneficiarioReglaLista(cadenaConexion);
            if (beneficiarioReglaLista != null)
            {
                // The employee is loaded only when rules exist, and only the age-difference check
                // below reads it.
                Empleado_M empleado = _prestacionEconomicaPrc.ObtenerEmpleado(prestacionEconomica.CODEMPLEADO, cadenaConexion);

                if (beneficiarioReglaLista.Any(x => x.ESREGLAPARENTESCO == "S" && x.CODPARENTESCO.HasValue && x.CODPARENTESCO.Value == beneficiarioEducacion.CODPARENTESCO))
                {
                    BeneficiarioRegla_MPE beneficiarioRegla = beneficiarioReglaLista.FirstOrDefault(x => x.ESREGLAPARENTESCO == "S" && x.CODPARENTESCO.HasValue && x.CODPARENTESCO.Value == beneficiarioEducacion.CODPARENTESCO);
                    if (beneficiarioEducacion.EDAD.HasValue && beneficiarioRegla.EDADMINIMA.HasValue && beneficiarioEducacion.EDAD.Value < beneficiarioRegla.EDADMINIMA.Value)
                        throw new ApplicationException($"La edad mínima para el parentesco seleccionado es {beneficiarioRegla.EDADMINIMA.Value}");
                    if (beneficiarioEducacion.EDAD.HasValue && beneficiarioRegla.EDADMAXIMA.HasValue && beneficiarioEducacion.EDAD.Value > beneficiarioRegla.EDADMAXIMA.Value)
                        throw new ApplicationException($"La edad máxima para el parentesco seleccionado es {beneficiarioRegla.EDADMAXIMA.Value}");
                    // Both branches yield the beneficiary's birth year minus the employee's;
                    // months and days are ignored. An employee born 1970 and a beneficiary born
                    // 1995 give 25; an employee born 1980 and a beneficiary born 1955 give -25.
                    // The employee's birth date is read with Value, so it must be present whenever
                    // the rule sets DIFERENCIAEDAD.
                    if (beneficiarioEducacion.FECHANACIMIENTO.HasValue && beneficiarioRegla.DIFERENCIAEDAD.HasValue)
                    {
                        int diferenciaEdad;
                        if (beneficiarioEducacion.FECHANACIMIENTO.Value >= empleado.FECHANACIMIENTO.Value)
                            diferenciaEdad = beneficiarioEducacion.FECHANACIMIENTO.Value.Year - empleado.FECHANACIMIENTO.Value.Year;
                        else
                        {
                            diferenciaEdad = empleado.FECHANACIMIENTO.Value.Year - beneficiarioEducacion.FECHANACIMIENTO.Value.Year;
                            if (diferenciaEdad > 0)
                                diferenciaEdad *= -1;
                        }
                        // A negative rule value requires the employee to be older: with -20 and a
                        // difference of 15, 20 > 15 throws. A zero or positive value requires the
                        // beneficiary to be older: with 20 and a difference of -25, 20 > 25 is
                        // false and passes. A value of 0 rejects any beneficiary born in a later
                        // year than the employee.
                        if (beneficiarioRegla.DIFERENCIAEDAD.Value < 0 && Math.Abs(beneficiarioRegla.DIFERENCIAEDAD.Value) > diferenciaEdad)
                            throw new ApplicationException($"El docente debe ser por lo menos {Math.Abs(beneficiarioRegla.DIFERENCIAEDAD.Value)} años mayor que el beneficiario");
                        if (beneficiarioRegla.DIFERENCIAEDAD.Value >= 0 && beneficiarioRegla.DIFERENCIAEDAD.Value > -diferenciaEdad)
                            throw new ApplicationException($"El beneficiario debe ser por lo menos {Math.Abs(beneficiarioRegla.DIFERENCIAEDAD.Value)} años mayor que el docente");
                    }
                }
                if (beneficiarioReglaLista.Any(x => x.ESREGLATIPODOCUMENTO == "S" && x.CODTIPODOCUMENTO.HasValue && x.CODTIPODOCUMENTO.Value == beneficiarioEducacion.CODTIPODOCUMENTO))
                {
                    BeneficiarioRegla_MPE beneficiarioRegla = beneficiarioReglaLista.FirstOrDefault(x => x.ESREGLATIPODOCUMENTO == "S" && x.CODTIPODOCUMENTO.HasValue && x.CODTIPODOCUMENTO.Value == beneficiarioEducacion.CODTIPODOCUMENTO);
                    if (beneficiarioEducacion.EDAD.HasValue && beneficiarioRegla.EDADMINIMA.HasValue && beneficiarioEducacion.EDAD.Value < beneficiarioRegla.EDADMINIMA.Value)
                        throw new ApplicationException($"La edad mínima para el tipo de documento seleccionado es {beneficiarioRegla.EDADMINIMA.Value}");
                    if (beneficiarioEducacion.EDAD.HasValue && beneficiarioRegla.EDADMAXIMA.HasValue && beneficiarioEducacion.EDAD.Value > beneficiarioRegla.EDADMAXIMA.Value)
                        throw new ApplicationException($"La edad máxima para el tipo de documento seleccionado es {beneficiarioRegla.EDADMAXIMA.Value}");

                    // TIPOPRESTACIONLISTA is split on commas and each entry is compared exactly
                    // with the benefit type as a string, so spaces around commas would prevent a
                    // match. A blank list puts no limit on the type.
                    if (!string.IsNullOrWhiteSpace(beneficiarioRegla.TIPOPRESTACIONLISTA))
                    {
                        string[] reglaTipoPrestacionLista = beneficiarioRegla.TIPOPRESTACIONLISTA.Split(',');
                        if (!reglaTipoPrestacionLista.Contains(prestacionEconomica.CODTIPOPRESTACION.ToString()))
                            throw new ApplicationException("El tipo de documento seleccionado no aplica para este tipo de prestación");
                    }
                }
            }

            // A beneficiary under 18 is rejected for any benefit type other than 5 and 7; with no
            // age given this check is skipped.
            if (prestacionEconomica.CODTIPOPRESTACION != 5 && prestacionEconomica.CODTIPOPRESTACION != 7 && beneficiarioEducacion.EDAD.HasValue && beneficiarioEducacion.EDAD.Value < 18)
                throw new ApplicationException("No puede adicionar un beneficiario menor de edad a una prestación parcial");
            // For type 30 the beneficiary may not match the person on the benefit's information
            // record, judged by equal document type and number.
            if (prestacionEconomica.CODTIPOPRESTACION == 30 && beneficiarioEducacion.CODTIPODOCUMENTO == prestacionInfo.CODTIPODOCUMENTO && beneficiarioEducacion.NUMDOCUMENTO == prestacionInfo.NUMDOCUMENTO)
                throw new ApplicationException("No puede adicionar al docente como beneficiario de una prestación para compra de vivienda");
            // Duplicates are found by document number alone, without document type, among the
            // beneficiaries already stored for this benefit; a null list counts as none.
            List<BeneficiarioSolicitud_MPE> beneficiarioLista = _prestacionEconomicaPrc.SeleccionarBeneficiarioLista(prestacionEconomica.CODPRESTACIONECONOMICA, cadenaConexion);
            if (beneficiarioLista != null && beneficiarioLista.Any(x => x.NUMDOCUMENTO == beneficiarioEducacion.NUMDOCUMENTO))
                throw new ApplicationException("Ya agrego un beneficiario con el mismo número de documento");
            // For type 7, a beneficiary under 18 may not use TIPOPAGO "C".
            if (prestacionEconomica.CODTIPOPRESTACION == 7 && beneficiarioEducacion.EDAD.HasValue && beneficiarioEducacion.EDAD.Value < 18 && beneficiarioEducacion.TIPOPAGO == "C")
                throw new ApplicationException("Para un beneficiario menor de edad debe asociar la cuenta del representante");
            // Account length is checked against the bank only when both an account number and a
            // bank are given.
            if (!string.IsNullOrWhiteSpace(beneficiarioEducacion.NUMCUENTA) && beneficiarioEducacion.CODBANCO.HasValue)
            {
                bool esCantidadDigitosBancoValida = _prestacionEconomicaPrc.ValidarCantidadDigitosBanco(beneficiarioEducacion.NUMCUENTA, beneficiarioEducacion.CODBANCO.Value, cadenaConexion);
                if (!esCantidadDigitosBancoValida)
                    throw new ApplicationException("La cantidad de digitos de la cuenta no es permitida para el banco seleccionado");
            }
        }

        /// <summary>
        /// Builds the housing variant. It loads employee data as the definitive loader does, but
        /// uses third-party bank data instead of request bank data. Its housing object is never
        /// null, because ObtenerInformacionVivienda substitutes an empty one.
        /// </summary>
        public async Task<SolicitudPrestacionCesantiasViewModel_TO> CargarSolicitudCesantiasParcialesVivienda(decimal codProcesoPrestacion, bool esHumanoEL = false, string cadenaConexion = "")
        {
            _prestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", "S");
            SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel_TO()
            {
                CODPROCESOPRESTACION = codProcesoPrestacion
            };
            ProcesoPrestacion_MPE procesoPrestacion = _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion, cadenaConexion);
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);
            solicitudPrestacionCesantiasViewModel.CODPRESTACIONECONOMICA = procesoPrestacion.CODPRESTACIONECONOMICA;
            solicitudPrestacionCesantiasViewModel.CODEMPLEADO = prestacionEconomica.CODEMPLEADO;
            solicitudPrestacionCesantiasViewModel.CODRADICADO = prestacionEconomica.NUMERONURF;
            solicitudPrestacionCesantiasViewModel.CODTIPOPRESTACION = prestacionEconomica.CODTIPOPRESTACION;

            solicitudPrestacionCesantiasViewModel.Empleado = _validacionInformacionPrc.SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO, cadenaConexion);
            solicitudPrestacionCesantiasViewModel.SituacionLaboral = _validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(prestacionEconomica.CODEMPLEADO, cadenaConexion);

            // When no third-party account is saved, the employee's own general account is offered
            // with the employee as holder. The holder name joins NOMBRES and APELLIDOS with a
            // space, and the document number goes through Convert.ToDecimal. This path therefore
            // needs Empleado loaded and a numeric NUMDOCUMENTO.
            solicitudPrestacionCesantiasViewModel.InformacionFinancieraTercero = ObtenerInformacionFinancieraTercero(procesoPrestacion.CODPRESTACIONECONOMICA, cadenaConexion);
            if (solicitudPrestacionCesantiasViewModel.InformacionFinancieraTercero == null)
            {
                InformacionBancaria_MPP informacionFinanciera = ObtenerInformacionFinanciera(prestacionEconomica.CODEMPLEADO, cadenaConexion);
                if (informacionFinanciera != null)
                    solicitudPrestacionCesantiasViewModel.InformacionFinancieraTercero = new InfoBancariaTercero_MPE()
                    {
                        CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA,
                        NUMCUENTA = informacionFinanciera.NUMCUENTA,
                        CODBANCO = informacionFinanciera.CODBANCO,
                        CODCUENTATIPO = informacionFinanciera.CODCUENTATIPO,
                        NOMBRETITULAR = solicitudPrestacionCesantiasViewModel.Empleado.NOMBRES + " " + solicitudPrestacionCesantiasViewModel.Empleado.APELLIDOS,
                        CODTIPODOCUMENTO = solicitudPrestacionCesantiasViewModel.Empleado.CODTIPODOCUMENTO,
                        NUMERODOCUMENTO = Convert.ToDecimal(solicitudPrestacionCesantiasViewModel.Empleado.NUMDOCUMENTO)
                    };
            }
            // Null flags become empty strings so the view always gets a string; all four flags are
            // normalised again before returning.
            solicitudPrestacionCesantiasViewModel.InformacionVivienda = ObtenerInformacionVivienda(procesoPrestacion.CODPRESTACIONECONOMICA, cadenaConexion);
            solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESVIVIENDAFAMILIAR = solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESVIVIENDAFAMILIAR ?? "";
            solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESPATRIMONIOFAMILIAR = solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESPATRIMONIOFAMILIAR ?? "";

            decimal codTipoPrestacionPadre = await _clasesGeneralesPrc.ObtenerTipoPrestacionPadre(prestacionEconomica.CODTIPOPRESTACION);
            if (!",5,6,7,".Contains($",{codTipoPrestacionPadre},"))
                codTipoPrestacionPadre = prestacionEconomica.CODTIPOPRESTACION;
            solicitudPrestacionCesantiasViewModel.TIPOPRESTACION = _clasesGeneralesPrc.ValidarTipoPrestacion(codTipoPrestacionPadre.ToString());
            solicitudPrestacionCesantiasViewModel.SUBTIPOPRESTACION = _clasesGeneralesPrc.ValidarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION.ToString());
            solicitudPrestacionCesantiasViewModel.TIPOTRAMITE = _clasesGeneralesPrc.ValidarTipoTramite(prestacionEconomica.CODTIPOTRAMITE.ToString());
            solicitudPrestacionCesantiasViewModel.CODTIPOTRAMITE = prestacionEconomica.CODTIPOTRAMITE;
            solicitudPrestacionCesantiasViewModel.EsOrdenValido = _prestacionEconomicaPrc.EsOrdenValido(procesoPrestacion.CODPRESTACIONECONOMICA, CoordinarPrestacion_TO.CoordinarDocumentosObjeto, CoordinarPrestacion_TO.AliasDocumentosOrden, esHumanoEL);
            solicitudPrestacionCesantiasViewModel.CERTIFICATEXTO = _prestacionPrc.ObtenerMensaje("SOCEPRCER", cadenaConexion, "Configurar mensaje");
            solicitudPrestacionCesantiasViewModel.AUTORIZATEXTO = _prestacionPrc.ObtenerMensaje("SOCEPRAUT", cadenaConexion, "Configurar mensaje");
            // This tag sends a later save to GuardarSolicitudPrestacionCesantiasParcialesVivienda.
            solicitudPrestacionCesantiasViewModel.TipoSolicitudCesantias = EnumTipoSolicitudCesantias_TO.ParcialesVivienda;
            solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESLIBREEMBARGO = solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESLIBREEMBARGO ?? "";
            solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESPATRIMONIOFAMILIAR = solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESPATRIMONIOFAMILIAR ?? "";
            solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESRESGUARDO = solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESRESGUARDO ?? "";
            solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESVIVIENDAFAMILIAR = solicitudPrestacionCesantiasViewModel.InformacionVivienda.ESVIVIENDAFAMILIAR ?? "";
            return solicitudPrestacionCesantiasViewModel;
        }

        /// <summary>
        /// Returns the stored third-party bank data for the benefit as the data layer gives it;
        /// CargarSolicitudCesantiasParcialesVivienda treats null as none saved.
        /// </summary>
        public InfoBancariaTercero_MPE ObtenerInformacionFinancieraTercero(decimal codPrestacionEconomica, string cadenaConexion)
        {
            InfoBancariaTercero_MPE info = _solicitudPrestacionCesantiasBD.ObtenerInfoBancariaTercero(codPrestacionEconomica, cadenaConexion);
            return info;
        }
        /// <summary>
        /// Never returns null: a missing housing record becomes a new empty object, so callers can
        /// normalise its flags without a null check.
        /// </summary>
        public InformacionVivienda_MPE ObtenerInformacionVivienda(decimal codPrestacionEconomica, string cadenaConexion)
        {
            InformacionVivienda_MPE info = _solicitudPrestacionCesantiasBD.ObtenerInformacionVivienda(codPrestacionEconomica, cadenaConexion);
            if (info == null)
                info = new InformacionVivienda_MPE();
            return info;
        }

        /// <summary>
        /// Lists the beneficiaries stored for the benefit; no permission check is made here.
        /// </summary>
        public List<BeneficiarioPrestacion_M_TO> CargarBeneficiariosEducacion(decimal codPrestacionEconomica, string cadenaConexion)
        {
            List<BeneficiarioPrestacion_M_TO> beneficiarioLista = _solicitudPrestacionCesantiasBD.CargarBeneficiariosEducacion(codPrestacionEconomica, cadenaConexion);
            return beneficiarioLista;
        }

        /// <summary>
        /// Looks up a single beneficiary by its own code, not by the benefit code.
        /// </summary>
        public BeneficiarioSolicitud_MPE SeleccionarBeneficiarioEducacion(decimal codBeneficiarioSolicitud, string cadenaConexion)
        {
            return _solicitudPrestacionCesantiasBD.SeleccionarBeneficiarioEducacion(codBeneficiarioSolicitud, cadenaConexion);
        }

        /// <summary>
        /// Education requests store only request-level bank data, upserted the same way as in the
        /// definitive routine. Beneficiaries are saved separately through
        /// GuardarBeneficiarioEducacion. InformacionFinancieraAlternativa must be non-null.
        /// </summary>
        public void GuardarSolicitudPrestacionCesantiasParcialesEducacion(SolicitudPrestacionCesantiasViewModel_TO solicitudPrestacionCesantias, string cadenaConexion)
        {
            InformacionBancariaSolicitud_MPE informacionBancariaSolicitud = new InformacionBancariaSolicitud_MPE()
            {
                CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA,
                CODEMPLEADO = solicitudPrestacionCesantias.CODEMPLEADO,
                NUMCUENTA = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.NUMCUENTA,
                CODBANCO = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.CODBANCO,
                CODCUENTATIPO = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.CODCUENTATIPO
            };

            InformacionBancariaSolicitud_MPE informacionBancariaSolicitudExistente = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, solicitudPrestacionCesantias.CODEMPLEADO, cadenaConexion);
            if (informacionBancariaSolicitudExistente == null)
            {
                _solicitudPrestacionCesantiasBD.InsertarInformacionBancariaSolicitud(informacionBancariaSolicitud, cadenaConexion);
            }
            else
            {
                _solicitudPrestacionCesantiasBD.ActualizarInformacionBancariaSolicitud(informacionBancariaSolicitud, cadenaConexion);
            }
        }

        /// <summary>
        /// Removes one beneficiary after checking delete permission ('D'). Unlike the insert path,
        /// no connection string is resolved or passed.
        /// </summary>
        public void EliminarBeneficiarioEducacion(decimal codBeneficiarioSolicitud)
        {
            _prestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", "D");
            _solicitudPrestacionCesantiasBD.EliminarBeneficiarioEducacion(codBeneficiarioSolicitud);
        }
    }
}
