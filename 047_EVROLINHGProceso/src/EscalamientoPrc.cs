/*
 * Handles escalation requests: creating them, checking whether a reference or an employee already
 * has one in a blocking state, loading filter lists and edit views, and saving edits. Each
 * operation chooses between the local database, through the EscalamientoBD field, and a remote
 * API, through ClienteHttpEscalamiento, using the entity list, the UsaBDFOMAG app setting and
 * whether the target area is a Galbedex area. References travel as a JSON array of strings, built
 * and parsed by the per-origin IEscalamientoReferenciable types that CargarReferencias returns.
 * The _escalamientoBD field is shared state: ObtenerUsuarioAsignacion can replace it with one
 * bound to another entity's engine, and every later database call on the same instance then goes
 * to that database.
 */
using Polly;
using Polly.Retry;
using Polly.Timeout;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.HG.Modelo;
using EnumTipoOrigenEscalamiento = FendaNo.Modelo.PE.EnumTipoOrigenEscalamiento;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using Escalamiento_MTH = FendaNo.Modelo.PE.Escalamiento_MTH;
using NuevoEscalamientoViewModel = FendaNo.Modelo.PE.NuevoEscalamientoViewModel;
using EditarEscalamientoViewModel = FendaNo.Modelo.PE.EditarEscalamientoViewModel;
using FiltroEscalamientoViewModel = FendaNo.Modelo.PE.FiltroEscalamientoViewModel;
using FiltroItemEsc = FendaNo.Modelo.PE.FiltroItemEsc;
using EscalamientonDocumento = FendaNo.Modelo.PE.EscalamientonDocumento;
using IEscalamientoReferenciable = FendaNo.Modelo.PE.IEscalamientoReferenciable;
using ReferenciaCertificacion = FendaNo.Modelo.PE.ReferenciaCertificacion;
using ReferenciaVinculacion = FendaNo.Modelo.PE.ReferenciaVinculacion;
using ReferenciaVinculacionDet = FendaNo.Modelo.PE.ReferenciaVinculacionDet;
using ReferenciaPrestacion = FendaNo.Modelo.PE.ReferenciaPrestacion;
using ReferenciaDatosBasicos = FendaNo.Modelo.PE.ReferenciaDatosBasicos;
using ReferenciaAusencia = FendaNo.Modelo.PE.ReferenciaAusencia;
using ReferenciaFallos = FendaNo.Modelo.PE.ReferenciaFallos;
using ReferenciaConciliacion = FendaNo.Modelo.PE.ReferenciaConciliacion;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;

namespace EVROLIN.HG.Proceso
{
   /// <summary>
   /// Builds on BasePrc, whose Motor supplies configuration aliases and the current certificate's
   /// entity and user, and is handed to the HTTP client for remote calls.
   /// </summary>
   public class EscalamientoPrc : BasePrc
    {
        /// <summary>
        /// Created from the constructor's engine but reassigned by ObtenerUsuarioAsignacion, so it
        /// is not fixed for the lifetime of the instance.
        /// </summary>
        EscalamientoBD _escalamientoBD;

        public EscalamientoPrc(Motor MotorBD) : base(MotorBD)
        {
            _escalamientoBD = new EscalamientoBD(Motor);
        }

        /// <summary>
        /// Steps run in this order: optional duplicate check (only when alias HABVALEXIS is "S"),
        /// teaching-scheme check, entity resolution, model building, assignee lookup, then the
        /// insert. Every failed check throws ApplicationException before CrearEscalamiento is
        /// reached, and the returned decimal is whatever CrearEscalamiento returns.
        /// </summary>
        public Decimal CrearSolicitudEscalamiento(NuevoEscalamientoViewModel escalamientoViewModel)
        {
            var referencias = escalamientoViewModel.Referencias;
            if (Motor.LeerAliasNumero("ESCALAMIENTOCONF", "HABVALEXIS", "N") == "S"
                && TieneProcesoEscalamiento(referencias, escalamientoViewModel.CodTipoOrigen))
                throw new System.ApplicationException("La Prestación/Trámite ya tiene un proceso de escalamiento en tramite");

            // Referencias must be a JSON string array such as ["123","4"], the form
            // CargarVistaSolicitudEscalamiento produces; text that is not valid JSON makes the
            // deserializer throw.
            var referenciasArray = Newtonsoft.Json.JsonConvert.DeserializeObject<String[]>(referencias);
            if (!_escalamientoBD.DebeCrearEscalamientoPorEsquemaDocente((EnumTipoOrigenEscalamiento)escalamientoViewModel.CodTipoOrigen, referenciasArray))
                throw new System.ApplicationException("Solo se pueden realizar escalamientos para empleados con esquema docente. No es posible crear escalamientos para empleados con esquema administrativo.");

            // With no entity given, the certificate's entity name is matched against CODCONEXION
            // in the entity list to obtain its CODENTIDAD; no match leaves Entidad null and
            // throws.
            if (escalamientoViewModel.Entidad == null || string.IsNullOrEmpty(escalamientoViewModel.Entidad))
            {
                var entidad = this.SeleccionarEntidadLista();
                escalamientoViewModel.Entidad = entidad.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad)?.CODENTIDAD.ToString();

                if (escalamientoViewModel.Entidad == null)
                    throw new System.ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");
            }

            // decimal.Parse throws if Entidad is not numeric. State 1 is the starting state;
            // ValidarUsuarioAsignacion only reassigns in state 1, and
            // CargarArchivoRespuestaGalbedex loads no response file in state 1.
            var escalamiento = new Escalamiento_MTH()
            {
                CODENTIDAD = decimal.Parse(escalamientoViewModel.Entidad),
                CODAREASOLICITUD = escalamientoViewModel.CodAreaSolicitud,
                CODAREAESCALADO = escalamientoViewModel.CodAreaEscalado,
                CODSUBAREAESC = escalamientoViewModel.CodSubAreaEsc,
                CODMOTIVOESC = escalamientoViewModel.CodMotivoEsc,
                OBSERVACIONES = escalamientoViewModel.Observaciones,
                CODTIPOESC = escalamientoViewModel.CodTipoEscalamiento,
                CODTIPOTRAMITEESC = this.CargarTipoTramite(escalamientoViewModel.CodMotivoEsc),
                CODESTADOESC = 1,
                ENTIDADCREACION = Motor.Certificado.Entidad,
                ESAUTOMATICO = "N"
            };

            var origen = new OrigenEscalamiento_MTH()
            {
                CODTIPOORIGEN = escalamientoViewModel.CodTipoOrigen,
                REFERENCIA = referencias
            };

            // No creation-entity name is passed, so ValidarApi decides from the entity code alone
            // whether the assignee comes from the remote API or the local database.
            var esApi = ValidarApi(escalamiento.CODENTIDAD, escalamiento.CODAREAESCALADO);
            // No escalation key exists yet, so null is passed as codEscalamiento.
            var usuarioAsignacion = this.ObtenerUsuarioAsignacionApi(escalamientoViewModel.CodAreaEscalado, escalamientoViewModel.CodSubAreaEsc, null, esApi, escalamiento.CODENTIDAD);
            return _escalamientoBD.CrearEscalamiento(escalamiento, origen, usuarioAsignacion);
        }

        /// <summary>
        /// Supplies CODTIPOTRAMITEESC for CrearSolicitudEscalamiento from the procedure type
        /// configured for the given reason.
        /// </summary>
        public Decimal CargarTipoTramite(Decimal codMotivoEsc)
        {
            return _escalamientoBD.CargarTipoTramite(codMotivoEsc).CODTIPOTRAMITEESC;
        }

        /// <summary>
        /// The same filter object is stamped with the current entity code, the certificate's entity
        /// and user, filled with local items first and remote items after, and returned. A null API
        /// result is treated as an empty list, so the local items are still returned.
        /// </summary>
        public FiltroEscalamientoViewModel CargarFiltro(FiltroEscalamientoViewModel filtro)
        {
            var codEntidadActual = _escalamientoBD.CargarEntidadActual();
            filtro.CodEntidadActual = codEntidadActual;
            filtro.EntidadConsulta = this.Motor.Certificado.Entidad;
            filtro.Usuario = this.Motor.Certificado.Usuario;
            var listaEntidadActual = CargarListaFiltro(filtro);

            var listaEntidadesAPI = ClienteHttpEscalamiento.ConexionApi<List<FiltroItemEsc>, FiltroEscalamientoViewModel>(Motor, filtro, EnumConfEscalamientoDorlenex.ESC_API_FILTRO) ?? new List<FiltroItemEsc>();
            listaEntidadActual.AddRange(listaEntidadesAPI);
            filtro.Lista = listaEntidadActual;
            return filtro;
        }

        public List<FiltroItemEsc> CargarListaFiltro(FiltroEscalamientoViewModel filtro)
        {
            List<decimal>  listaTipoEscalamiento = new List<decimal>();
            // "G" selects states 1 and 5, "C" selects 4 and 3; any other value leaves the list
            // empty, and it is passed to the database as is.
            if (filtro.TipoConsulta == "G")//Estados de Gestion de Escalamiento
            {
                listaTipoEscalamiento.Add(1);
                listaTipoEscalamiento.Add(5);
            }
            else if (filtro.TipoConsulta == "C")//Estados de Consulta de Escalamiento
            {
                listaTipoEscalamiento.Add(4);
                listaTipoEscalamiento.Add(3);
            }
           
            return _escalamientoBD.CargarFiltroEscalamiento(filtro, listaTipoEscalamiento);
        }
        /// <summary>
        /// Blocking states come from alias ESTBLOQPRES (default "4") split on commas, so "1,4"
        /// gives ["1","4"]. The employee check runs only for a non-blank codEmpleado; the reference
        /// check always runs, and either hit returns true.
        /// </summary>
        public bool TieneProcesoEscalamiento(String referencia, Decimal codTipoOrigen, string codEmpleado = "")
        {
            var estados = Motor.LeerAliasNumero("ESCALAMIENTOCONF", "ESTBLOQPRES", "4").Split(',');
            bool tieneEscalamientoEmpleado = false;
            if(!string.IsNullOrWhiteSpace(codEmpleado))
            {
                tieneEscalamientoEmpleado = _escalamientoBD.TieneProcesoEscalamiento(codEmpleado, estados);
            }
              
            var existe = _escalamientoBD.TieneProcesoEscalamiento(referencia, codTipoOrigen, estados);
            return existe != null || tieneEscalamientoEmpleado;
        }

        /// <summary>
        /// Walks the employee's records in a fixed order (the employee, each vinculación, each
        /// detail, each absence, each teaching record) and returns the first escalation found in a
        /// blocking state, or null. Null lists count as empty. Array order matters: a detail is
        /// looked up as [NUMVINCULACION, VINCULACIONDET].
        /// </summary>
        public EscalamientoExiste_M TieneProcesoEscalamientoEmpleado(decimal codEmpleado)
        {
            string[] estados = ObtenerEstadosBloqueo("ESTBLOQPRES");
            EscalamientoExiste_M existe = EvaluarEscalamiento(new decimal[] { codEmpleado }, EnumTipoOrigenEscalamiento.Certificacion_Laboral_Empleado, estados);
            if (existe != null) return existe;
            List<Vinculacion_MESC> listaVinculaciones = _escalamientoBD.ObtenerVinculacionesEmpleado(codEmpleado);
            foreach (Vinculacion_MESC vinculation in listaVinculaciones ?? new List<Vinculacion_MESC>())
            {
                existe = EvaluarEscalamiento(new decimal[] { vinculation.NUMVINCULACION }, EnumTipoOrigenEscalamiento.Certificacion_Laboral_Vinculacion, estados);
                if (existe != null) return existe;
            }
            List<VinculacionDet_MESC> listaVinculacionDet = _escalamientoBD.ObtenerVinculacionesDetalleEmpleado(codEmpleado);
            foreach (VinculacionDet_MESC vinculationDet in listaVinculacionDet ?? new List<VinculacionDet_MESC>())
            {
                existe = EvaluarEscalamiento(new decimal[] { vinculationDet.NUMVINCULACION, vinculationDet.VINCULACIONDET }, EnumTipoOrigenEscalamiento.Certificacion_Laboral_VinculacionDetalle, estados);
                if (existe != null) return existe;
            }
            List<Ausencia_MESC> listaAusencia = _escalamientoBD.ObtenerAusenciasEmpleado(codEmpleado);
            foreach (Ausencia_MESC ausencia in listaAusencia ?? new List<Ausencia_MESC>())
            {
                existe = EvaluarEscalamiento(new decimal[] { ausencia.NUMVINCULACION, ausencia.SECUENCIAAUSENCIA }, EnumTipoOrigenEscalamiento.Certificacion_Laboral_Ausencia, estados);
                if (existe != null) return existe;
            }
            List<Docente_MESC> listaDocente = _escalamientoBD.ObtenerDocenteEmpleado(codEmpleado);
            foreach (Docente_MESC docente in listaDocente ?? new List<Docente_MESC>())
            {
                existe = EvaluarEscalamiento(new decimal[] { docente.NUMVINCULACION }, EnumTipoOrigenEscalamiento.Certificacion_Laboral_DatosDocentes, estados);
                if (existe != null) return existe;
            }
            return null;
        }

        /// <summary>
        /// The prestación's own reference is checked first; only if none is found does the check
        /// fall back to the linked employee, whose lookup reads ESTBLOQPRES itself.
        /// </summary>
        public EscalamientoExiste_M TieneProcesoEscalamientoPrestacion(decimal codPrestacion)
        {
            string[] estados = ObtenerEstadosBloqueo("ESTBLOQPRES");
            EscalamientoExiste_M existe = EvaluarEscalamiento(new decimal[] { codPrestacion }, EnumTipoOrigenEscalamiento.Prestaciones, estados);
            if (existe != null) return existe;
            decimal? codEmpleado = _escalamientoBD.SeleccionarEmpleadoPrestacion(codPrestacion);
            if (codEmpleado != null)
            {
                return TieneProcesoEscalamientoEmpleado(codEmpleado.Value);
            }
            return null;
        }
        /// <summary>
        /// ESTBLOQCERT applies only to the certification's own reference; the employee fallback
        /// uses ESTBLOQPRES, because TieneProcesoEscalamientoEmpleado loads its own states.
        /// </summary>
        public EscalamientoExiste_M TieneProcesoEscalamientoCertificacion(decimal codCertificacion)
        {
            string[] estados = ObtenerEstadosBloqueo("ESTBLOQCERT");
            EscalamientoExiste_M existe = EvaluarEscalamiento(new decimal[] { codCertificacion }, EnumTipoOrigenEscalamiento.Certificacion_Ordenes_Pago, estados);
            if (existe != null) return existe;
            decimal? codEmpleado = this._escalamientoBD.SeleccionarEmpleadoCertificacion(codCertificacion);
            if (codEmpleado != null)
            {
                return TieneProcesoEscalamientoEmpleado(codEmpleado.Value);
            }
            return null;
        }
        /// <summary>
        /// A missing alias yields "4", a single blocking state.
        /// </summary>
        private string[] ObtenerEstadosBloqueo(string alias)
        {
            return Motor.LeerAliasNumero("ESCALAMIENTOCONF", alias, "4").Split(',');
        }
        private EscalamientoExiste_M EvaluarEscalamiento(IEnumerable<decimal> valores, EnumTipoOrigenEscalamiento tipoOrigen, string[] estadosBloqueo)
        {
            // "#0" prints each decimal with no decimal places, so 15m and 15.00m both become "15";
            // {15, 2} then serializes to ["15","2"], which is passed as the reference text.
            var valoresString = valores.Select(v => v.ToString("#0")).ToArray();
            string referencia = Newtonsoft.Json.JsonConvert.SerializeObject(valoresString);
            return _escalamientoBD.TieneProcesoEscalamiento(referencia, (decimal)tipoOrigen, estadosBloqueo);
        }
        /// <summary>
        /// Unknown origins throw inside CargarReferencias. The reference model fixes how the given
        /// strings are stored, and its JSON becomes Referencias for the later create call.
        /// </summary>
        public NuevoEscalamientoViewModel CargarVistaSolicitudEscalamiento(Decimal codTipoOrigenEscalamiento, Decimal codAreaSolicitud, params String[] referencias)
        {
            var referenciaModel = CargarReferencias((EnumTipoOrigenEscalamiento)codTipoOrigenEscalamiento);
            referenciaModel.AsignarReferencias(referencias);

            var modeloEscalamiento = new NuevoEscalamientoViewModel()
            {
                CodTipoOrigen = codTipoOrigenEscalamiento,
                CodAreaSolicitud = codAreaSolicitud,
                Referencias = Newtonsoft.Json.JsonConvert.SerializeObject(referenciaModel.ObtenerReferencia()),
            };

            return modeloEscalamiento;
        }
        /// <summary>
        /// Observations are set only when non-blank, and a response stamps the certificate user and
        /// local DateTime.Now. The assignee is recomputed, then the save goes to the remote API
        /// when EsEntidadApi is set (CargarEditar sets it), otherwise to the local database through
        /// EditarApi. The API's decimal result is not used.
        /// </summary>
        public void Editar(EditarEscalamientoViewModel modelo, EnumEstadoEscalamiento nuevoEstado, Boolean esRespuesta)
        {
            var escalamientoModel = new Escalamiento_MTH()
            {
                CODESCALAMIENTO = modelo.CodEscalamiento,
                CODESTADOESC = (Decimal)nuevoEstado,
                CODAREAESCALADO = modelo.CodAreaEscalado,
                CODSUBAREAESC = modelo.CodSubAreaEscalado,
                CODENTIDAD = modelo.CodEntidad,
                ENTIDADCREACION = modelo.EntidadCreacion
            };

            if (!String.IsNullOrWhiteSpace(modelo.NuevasObervaciones))
                escalamientoModel.OBSERVACIONES = modelo.NuevasObervaciones;

            if (esRespuesta)
            {
                escalamientoModel.USUARIORESPUESTA = Motor.Certificado.Usuario;
                escalamientoModel.FECHARESPUESTA = DateTime.Now;
            }

            var usuarioAsignacion = this.ValidarUsuarioAsignacion(escalamientoModel);

            if (modelo.EsEntidadApi)
            {
                var objApi = new EscalamientoRespuestaRequest() { Escalamiento = escalamientoModel, Usuario = usuarioAsignacion };
                ClienteHttpEscalamiento.ConexionApi<decimal, EscalamientoRespuestaRequest>(Motor, objApi, EnumConfEscalamientoDorlenex.ESC_API_EDITARPOST);
            }
            else this.EditarApi(escalamientoModel, usuarioAsignacion);
        }
        /// <summary>
        /// Local update path; Editar uses it when the entity is not API-based.
        /// </summary>
        public void EditarApi(Escalamiento_MTH modelo, string usuarioAsignacion)
        {
            _escalamientoBD.ActulizarEscalamiento(modelo, usuarioAsignacion);
        }

        /// <summary>
        /// Only state 1 can change the assignee; any other state returns "". Inactivity is checked
        /// where the creation entity says it lives. If the current assignee is still active, "" is
        /// returned; otherwise esApi is recomputed from the entity code alone and a new assignee is
        /// fetched.
        /// </summary>
        private string ValidarUsuarioAsignacion(Escalamiento_MTH escalamiento)
        {
            if (escalamiento.CODESTADOESC != 1) return "";

            bool esApi = ValidarApi(escalamiento.CODENTIDAD, escalamiento.CODAREAESCALADO, escalamiento.ENTIDADCREACION);
            bool usuarioInactivo = this.ValidarUsuarioInactivo(escalamiento.CODESCALAMIENTO, escalamiento.CODAREAESCALADO, esApi);
            
            if (!usuarioInactivo) return "";

            esApi = ValidarApi(escalamiento.CODENTIDAD, escalamiento.CODAREAESCALADO);
            return this.ObtenerUsuarioAsignacionApi(escalamiento.CODAREAESCALADO, escalamiento.CODSUBAREAESC, escalamiento.CODESCALAMIENTO, esApi, escalamiento.CODENTIDAD);
            
        }


        /// <summary>
        /// The API variant returns a decimal, and only 1 counts as inactive; any other value gives
        /// false.
        /// </summary>
        public bool ValidarUsuarioInactivo(decimal codEscalamiento, decimal codAreaEscalado,  bool usaApi = false)
        {
            if (!usaApi)
                return _escalamientoBD.ValidarUsuarioInactivo(codEscalamiento, codAreaEscalado);
            else
            {
                var escObj = new EscalamientoValUsuarioRequest() { CodEscalamiento = codEscalamiento,  CodAreaEscalado = codAreaEscalado};
                decimal result = ClienteHttpEscalamiento.ConexionApi<decimal, EscalamientoValUsuarioRequest>(Motor, escObj, EnumConfEscalamientoDorlenex.ESC_API_VALIDARUSURIO);
                return result == 1;
            }
        }

        /// <summary>
        /// Permite determinar si un escalamiento es api o no, con información de la entidad y área, más el nombre de la entidad
        /// </summary>
        private bool ValidarApi(decimal codEntidad, decimal codAreaEscalado, string entidadCreacionNombre = "")
        {
            var entidades = _escalamientoBD.SeleccionarEntidadLista();
            Entidad_MH entidadApi = entidades.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
            Entidad_MH entidadCreacion = entidades.FirstOrDefault(x => x.ENTIDAD == entidadCreacionNombre);
            // Read on each call; a missing setting counts as not "S".
            string usaBd = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            var esAreaEnGalbedex = _escalamientoBD.ValidarAreaGalbedex(codAreaEscalado);

            // If UsaBDFOMAG is anything but "S" and the target area belongs to Galbedex, the
            // escalation always counts as remote, whatever the entity says.
            if ((string.IsNullOrWhiteSpace(usaBd) || usaBd != "S") & esAreaEnGalbedex)
                return true;


            // Without a creation name the entity code decides: true if that entity has USARAPI
            // "S", or if UsaBDFOMAG is not "S" and its CODCONEXION differs from the certificate
            // entity. An unknown code also gives true then, since null differs from a non-null
            // name. Example: setting unset, entity 7 with CODCONEXION "B", current "A" gives true.
            if (string.IsNullOrWhiteSpace(entidadCreacionNombre))
            {
               return ((entidadApi != null && entidadApi.USARAPI == "S") ||
                ((string.IsNullOrWhiteSpace(usaBd) || usaBd != "S") && entidadApi?.CODCONEXION != this.Motor.Certificado.Entidad));
            }
            else
                return ((entidadCreacion != null && entidadCreacion.USARAPI == "S") ||
                ((string.IsNullOrWhiteSpace(usaBd) || usaBd != "S") && entidadCreacionNombre != this.Motor.Certificado.Entidad));


        }
        /// <summary>
        /// Decides where the edit view is loaded from. When UsaBDFOMAG is "S", the matched entity's
        /// USARAPI flag decides; otherwise any entidadNombre other than the certificate entity
        /// loads remotely. Remote models get their references rebuilt locally and EsEntidadApi
        /// true, which Editar later uses to route the save.
        /// </summary>
        public EditarEscalamientoViewModel CargarEditar(decimal codEscalamiento,string entidadNombre)
        {


            string usaBd = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            if(usaBd == "S")
            {
                var entidades = _escalamientoBD.SeleccionarEntidadLista();
                // If no entity matches the name, the first entity with USARAPI "S" is used, so any
                // such entity sends the request to the API.
                var codEntidad = entidades.FirstOrDefault(x => x.CODCONEXION == entidadNombre) ?? entidades.FirstOrDefault(x => x.USARAPI == "S");
                if (codEntidad?.USARAPI == "S")
                {
                    var escObj = new EscalamientoEditarRequest() { CodEscalamiento = codEscalamiento, Usuario = Motor.Certificado.Usuario };
                    EditarEscalamientoViewModel modelo = ClienteHttpEscalamiento.ConexionApi<EditarEscalamientoViewModel, EscalamientoEditarRequest>(Motor, escObj, EnumConfEscalamientoDorlenex.ESC_API_EDITARGET);
                    modelo.ReferenciaObjeto = CargarModeloReferencias(modelo);
                    modelo.EsEntidadApi = true;
                    return modelo;
                }
                else
                {
                    var modelo = CargarEditarApi(codEscalamiento, Motor.Certificado.Usuario);
                    modelo.EsEntidadApi = false;
                    return modelo;
                }
            }
            else
            {   
                if(Motor.Certificado.Entidad != entidadNombre)
                {
                    var escObj = new EscalamientoEditarRequest() { CodEscalamiento = codEscalamiento, Usuario = Motor.Certificado.Usuario };
                    EditarEscalamientoViewModel modelo = ClienteHttpEscalamiento.ConexionApi<EditarEscalamientoViewModel, EscalamientoEditarRequest>(Motor, escObj, EnumConfEscalamientoDorlenex.ESC_API_EDITARGET);
                    modelo.ReferenciaObjeto = CargarModeloReferencias(modelo);
                    modelo.EsEntidadApi = true;
                    return modelo;
                }
                else
                {
                    var modelo = CargarEditarApi(codEscalamiento, Motor.Certificado.Usuario);
                    modelo.EsEntidadApi = false;
                    return modelo;
                }
                
            }           
        }

        /// <summary>
        /// esApi true skips building ReferenciaObjeto. EsGestion tells whether the given user is
        /// the assignee, the response file is loaded only outside state 1, and TieneDocumentos
        /// follows alias HABDOCESC.
        /// </summary>
        public EditarEscalamientoViewModel CargarEditarApi(decimal codEscalamiento,string usuario, bool esApi = false)
        {
            var modelo = _escalamientoBD.CargarModeloEditarEscalamiento(codEscalamiento);
            if(!esApi)
                modelo.ReferenciaObjeto = this.CargarModeloReferencias(modelo);
            modelo.EsGestion = this.ValidarUsuarioAsignacion(modelo.CodEscalamiento, usuario);
            modelo.ArchivoRespuesta = CargarArchivoRespuestaGalbedex(codEscalamiento, modelo.CodEstadoEscalamiento);
            modelo.TieneDocumentos = this.ValidarConfiguracion("HABDOCESC");
            return modelo;
        }

        /// <summary>
        /// State 1 returns null without creating the document process; otherwise the process shares
        /// this engine and is disposed by the using block.
        /// </summary>
        private EscalamientonDocumento CargarArchivoRespuestaGalbedex(decimal codEscalamiento, decimal codEstado)
        {
            EscalamientonDocumento archivo = null;
            if(codEstado != 1)
            {
                using (EscalamientoDocumentoPrc env = new EscalamientoDocumentoPrc(Motor))
                {
                    archivo = env.CargarDocumentoRespuesta(codEscalamiento);
                }
            }
            return archivo;
        }

        /// <summary>
        /// Only ActualizacionDatosBasicos has a concrete model, and null or empty JSON gives a
        /// fresh ModeloDatosBasicos; any other reason returns an empty base
        /// ModeloReferenciaAjustable.
        /// </summary>
        public ModeloReferenciaAjustable ObtenerModeloAjustes(EnumMotivoEscalamiento motivoEscalamiento, String modeloAjuste)
        {
            var modelo = new ModeloReferenciaAjustable();
            switch (motivoEscalamiento)
            {
                case EnumMotivoEscalamiento.ActualizacionDatosBasicos:
                    modelo = !string.IsNullOrEmpty(modeloAjuste) ? 
                        Newtonsoft.Json.JsonConvert.DeserializeObject<ModeloDatosBasicos>(modeloAjuste) :
                        new ModeloDatosBasicos(); 
                    break;
            }
            return modelo;
        }

        public void ActualizarAjustesGestionEscalamiento(decimal codEscalamiento, ModeloReferenciaAjustable modelo)
        {
            // Stored as JSON text, the same form ObtenerModeloAjustes accepts.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(modelo);
            _escalamientoBD.ActualizarAjustesGestionEscalamiento(codEscalamiento, json);
        }
        /// <summary>
        /// Referencias must hold a JSON string array; CargarReferencias throws for origins it does
        /// not list.
        /// </summary>
        public IEscalamientoReferenciable CargarModeloReferencias(EditarEscalamientoViewModel modelo)
        {
            var referenciaModel = CargarReferencias((EnumTipoOrigenEscalamiento)modelo.CodTipoOrigen);
            var referencias = Newtonsoft.Json.JsonConvert.DeserializeObject<String[]>(modelo.Referencias);
            referenciaModel.AsignarReferencias(referencias);
            return referenciaModel;
        }

        /// <summary>
        /// Vinculación and teaching-data origins share ReferenciaVinculacion. Any origin used for
        /// creation or editing must have a case here, or an ApplicationException is thrown.
        /// </summary>
        private IEscalamientoReferenciable CargarReferencias(EnumTipoOrigenEscalamiento codTipoOrigenEscalamiento)
        {
            switch (codTipoOrigenEscalamiento)
            {
                case EnumTipoOrigenEscalamiento.Certificacion_Ordenes_Pago:
                    return new ReferenciaCertificacion();
                case EnumTipoOrigenEscalamiento.Certificacion_Laboral_Vinculacion:
                case EnumTipoOrigenEscalamiento.Certificacion_Laboral_DatosDocentes:
                    return new ReferenciaVinculacion();
                case EnumTipoOrigenEscalamiento.Certificacion_Laboral_VinculacionDetalle:
                    return new ReferenciaVinculacionDet();
                case EnumTipoOrigenEscalamiento.Prestaciones:
                    return new ReferenciaPrestacion();
                case EnumTipoOrigenEscalamiento.Certificacion_Laboral_Empleado:
                    return new ReferenciaDatosBasicos();
                case EnumTipoOrigenEscalamiento.Certificacion_Laboral_Ausencia:
                    return new ReferenciaAusencia();
                case EnumTipoOrigenEscalamiento.Fallos:
                    return new ReferenciaFallos();
                case EnumTipoOrigenEscalamiento.Conciliaciones:
                    return new ReferenciaConciliacion();
                default:
                    throw new ApplicationException("Por favor implemente la interfaz referencia del modulo donde esta solicitando");
            }
        }

        public List<EstadoEscalamiento_MTH> CargarListaEstados()
        {
            return _escalamientoBD.CargarListaEstados();
        }

        public async Task<List<MotivoEscalamiento_MTH>> ObtenerMotivosEscalamiento(decimal codSubArea)
        {
            return await _escalamientoBD.ObtenerMotivos(codSubArea);
        }

        public List<AreaEscalamiento_MTH> CargarListaAreasAEscalar(decimal codAreaSolicitud)
        {
            return _escalamientoBD.CargarListaAreasAEscalar(codAreaSolicitud);
        }

        public async Task<List<SubAreaEscalamiento_MTH>> ObtenerSubAreasAEscalar(decimal codArea)
        {
            return await _escalamientoBD.ObtenerSubAreasAEscalar(codArea);
        }

        public async Task<List<AreaEscalamiento_MTH>> ObtenerAreasAEscalar(decimal codArea)
        {
            return await _escalamientoBD.ObtenerAreasAEscalar(codArea);
        }
        public async Task<TipoTramiteEscalamiento_MTH> ObtenerTipoTramite(decimal codMotivo)
        {
            return await _escalamientoBD.ObtenerTipoTramite(codMotivo);
        }

        public List<TipoEscalamiento_MTH> CargarListaTipoEscalamiento()
        {
            return _escalamientoBD.CargarListaTipoEscalamiento();
        }
        /// <summary>
        /// CrearSolicitudEscalamiento uses this list to map the certificate entity name to its
        /// code.
        /// </summary>
        public List<Entidad_MH> SeleccionarEntidadLista()
        {
            return _escalamientoBD.SeleccionarEntidadLista();
        }
        /// <summary>
        /// True only when the alias is exactly "S"; a missing alias defaults to "N".
        /// </summary>
        public Boolean ValidarConfiguracion(String codEntrada)
        {
            return Motor.LeerAliasNumero("ESCALAMIENTOCONF", codEntrada, "N") == "S";
        }

        public async Task<List<Entidad_MH>> ObtenerEntidadesEscalamiento()
        {
            return await _escalamientoBD.ObtenerEntidadesAsync();
        }


        /// <summary>
        /// Without API, the local lookup gets neither codEntidad nor esApi, so neither engine
        /// switch in ObtenerUsuarioAsignacion runs and the current database answers. With API, the
        /// user comes from the response, or null if there is no response.
        /// </summary>
        private string ObtenerUsuarioAsignacionApi(decimal codAreaEscalamiento, decimal codSubAreaEscalamiento, decimal? codEscalamiento = 0, bool esApi = false, decimal? codEntidad = null)
        {
            if(!esApi) return this.ObtenerUsuarioAsignacion(codAreaEscalamiento, codSubAreaEscalamiento, codEscalamiento);
            var codEscalamientoRequest = new EscalamientoAsignacion_M() { CodEscalamiento = codEscalamiento, CodAreaEscalamiento = codAreaEscalamiento, CodSubAreaEscalamiento = codSubAreaEscalamiento, CodEntidad = codEntidad };
            var response = ClienteHttpEscalamiento.ConexionApi<EscalamientoAsigRespuesta_M, EscalamientoAsignacion_M>(Motor, codEscalamientoRequest, EnumConfEscalamientoDorlenex.ESC_API_ASIGUSUARIO);
            return response?.Usuario;
        }

        /// <summary>
        /// A non-Galbedex area with an entity code replaces _escalamientoBD with one on that
        /// entity's engine. A Galbedex area with esApi switches to a temporary entity instead.
        /// Either replacement stays on the instance for all later calls.
        /// </summary>
        public String ObtenerUsuarioAsignacion(decimal codAreaEscalamiento, decimal codSubAreaEscalamiento, decimal? codEscalamiento = null, decimal? codEntidad = null , bool esApi = false)
        {
            var esAreaEnGalbedex = _escalamientoBD.ValidarAreaGalbedex(codAreaEscalamiento);
            if (codEntidad != null && !esAreaEnGalbedex)
            {
                var motorBD = UtilHGPrc.ObtenerMotor(Motor, codEntidad.Value);
                _escalamientoBD = new EscalamientoBD(motorBD);
            }
   
               
            if (esAreaEnGalbedex && esApi)
            {         
                // CIR_CODENTTEMP takes precedence over the database value; a non-numeric value
                // makes decimal.Parse throw.
                var valorConfig = Motor.LeerConfiguracion2("CIR_CODENTTEMP", "");
                decimal entidadTempActiva;
                if (!string.IsNullOrWhiteSpace(valorConfig))
                    entidadTempActiva = decimal.Parse(valorConfig);
                else
                {
                    // Read through the current _escalamientoBD, so the database that answers
                    // depends on any switch made earlier in this call or by a previous one.
                    var entidadTemp = this.ObtenerEntidadActivaTemp();
                    if (!entidadTemp.HasValue)
                        throw new Exception("No existe entidad activa en la BD");
                    entidadTempActiva = entidadTemp.Value;
                }
                var valoresTemp = UtilHGPrc.ObtenerMotor(Motor, (decimal)entidadTempActiva);
                _escalamientoBD = new EscalamientoBD(valoresTemp);
            }
               
           // Runs against whichever database the steps above left in _escalamientoBD.
           return _escalamientoBD.ObtenerUsuarioAsignacion(codAreaEscalamiento, codSubAreaEscalamiento, codEscalamiento);
        }


        private decimal? ObtenerEntidadActivaTemp()
        {

            return _escalamientoBD.ObtenerEntidadActivaTemp();
        }
        /// <summary>
        /// Used by CargarEditarApi to set EsGestion; the overload taking an Escalamiento_MTH is a
        /// different method.
        /// </summary>
        private bool ValidarUsuarioAsignacion(decimal codEscalamiento, string usuario)
        {
            return _escalamientoBD.ValidarUsuarioAsignacion(codEscalamiento, usuario);
        }
    }
}
