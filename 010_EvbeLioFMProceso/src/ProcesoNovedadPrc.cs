/*
 * Drives the step-based workflow of a novelty: it validates and creates novelties, lists the steps
 * a novelty has recorded and those still ahead, and works out the next step. Steps come from
 * SeleccionarProcesoPasos, which maps the novelty type to a process and throws when either is
 * missing, so callers never receive an empty step list. Membership checks may fall back to a
 * second motor built for the external GALBEDEX schema by ObtenerMotorGalbedexExterno. The API
 * variants either call the local methods or post the same model over HTTP, chosen by the
 * UsaBDFOMAG app setting.
 */
using EvbeLio.FM.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using System.Configuration;
using EvbeLio.PE.BD;
using EvbeLio.HG.Modelo;
using ProcesoAccion_MFM = FendaNo.Modelo.Particular.FM.ProcesoAccion_MFM;
using ProcesoNovedad_MFM = FendaNo.Modelo.Particular.FM.ProcesoNovedad_MFM;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ConexionBD = EvbeLio.FM.BD.ConexionBD;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Takes Motor and disposal from BasePrc; the constructor's motor is shared with every
    /// NovedadPrc and data helper this class creates.
    /// </summary>
    public class ProcesoNovedadPrc : BasePrc
    {
        /// <summary>
        /// Created in the constructor on the same motor, then disposed and cleared in Dispose.
        /// </summary>
        private ProcesoNovedadBD _procesoNovedadBD;
        private EvbeLio.PE.BD.ProcesoPrestacionBD _procesoPrestacionBD;

        public ProcesoNovedadPrc(Motor MotorBD) : base(MotorBD)
        {            
            _procesoNovedadBD = new ProcesoNovedadBD(MotorBD);
            _procesoPrestacionBD = new ProcesoPrestacionBD(MotorBD);
        }

        /// <summary>
        /// Disposes the novelty data helper only when called with disposing true, but clears the
        /// reference in both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) { _procesoNovedadBD.Dispose(); }
            _procesoNovedadBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills Procesos on the object that was passed in and returns that same object, filtered
        /// by document type, document number and novelty type.
        /// </summary>
        public ProcesoNovedadFiltroViewModel CargarProcesoNovedadFiltro(ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {


            procesoNovedadFiltro.Procesos = _procesoNovedadBD.CargarProcesoNovedadFiltro(
                procesoNovedadFiltro.CodTipoDocumento, 
                procesoNovedadFiltro.NumeroDocumento, 
                procesoNovedadFiltro.CodTipoNovedad);            

            return procesoNovedadFiltro;
        }

        public ProcesoNovedadFiltroViewModel CargarProcesoNovedadFiltroAPI(ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {
            // Only the exact value "S" selects the local database; any other value, including a
            // missing setting, sends the request to the remote API.
            var consultaBD = ConfigurationManager.AppSettings["UsaBDFOMAG"];
            // The API connection is fetched before the branch, so it is built even when the local
            // path is taken.
            var conexionApi = EVROLIN.HG.Proceso.ClienteHttp.ClienteApiGALBEDEX.ConexionApi(Motor);

            if (consultaBD == "S")
                return CargarProcesoNovedadFiltro(procesoNovedadFiltro);
            else
            {
                string url = ConfigurationManager.AppSettings["ApiFMUrl"];
                string uri = ConfigurationManager.AppSettings["ApiFMUriProcesoNovedadFiltro"];
                ProcesoNovedadFiltroViewModel modelo = null;
                // Blocks on the HTTP post; modelo stays null unless the call assigns a result.
                Task.Run(async () =>
                {
                    modelo = await EVROLIN.HG.Proceso.ClienteHttp.ClienteApiGALBEDEX.ConsumirApiFM<ProcesoNovedadFiltroViewModel, ProcesoNovedadFiltroViewModel>(Motor, conexionApi, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, procesoNovedadFiltro, url, uri, null, "");
                }).GetAwaiter().GetResult();
                return modelo;
            }
        }

        /// <summary>
        /// Types 21 and 24 skip the membership check. Every other type needs the document to be
        /// found in GALBEDEX. The method either throws or returns true.
        /// </summary>
        public bool ValidarCrearProcesoNovedad(CrearViewModel crearViewModel)
        {
            if (crearViewModel.CodTipoNovedad != 21 && crearViewModel.CodTipoNovedad != 24)
            {
                if (!EstaEnGalbedex(crearViewModel.NumeroDocumento))
                    if (crearViewModel.CodTipoNovedad != 21)
                        throw new ApplicationException("El funcionario debe estar activo para solicitar este tipo de Novedad");

            }

            return true;
        }

        /// <summary>
        /// Checks the local schema first. The external GALBEDEX schema is queried only when nothing
        /// is found locally and setting 6425 reads "S". A new external motor is built on each such
        /// call.
        /// </summary>
        public bool EstaEnGalbedex(string numeroDocumento)
        {
            
            // The local schema is always queried first; the external schema is only a fallback.
            bool _estaEnGalbedex = _procesoNovedadBD.EstaEnGALBEDEX(numeroDocumento);
            
            if (!_estaEnGalbedex)
            {
                // Setting 6425 is read with "S" as its second argument, and only an exact "S"
                // result enables the external query.
                if(Motor.LeerConfiguracion(6425,"S")=="S")
                {                
                    Motor motorGalbedexExterno = ObtenerMotorGalbedexExterno(Motor);
                    // This local variable hides the field of the same name, so the query runs on
                    // the external motor and the field is left untouched.
                    using (var _procesoNovedadBD = new ProcesoNovedadBD(motorGalbedexExterno))
                    {
                        _estaEnGalbedex = _procesoNovedadBD.EstaEnGALBEDEX(numeroDocumento);
                    }
                }
            }

            return _estaEnGalbedex;
        }

        /// <summary>
        /// ValidarCrearProcesoNovedad throws on failure and its bool is ignored; the new novelty
        /// then starts at the step with the lowest ORDEN.
        /// </summary>
        public object CrearProcesoNovedad(CrearViewModel crearViewModel)
        {
            ValidarCrearProcesoNovedad(crearViewModel);

            List<ProcesoPaso_MFM> procesoPasos = SeleccionarProcesoPasos(crearViewModel.CodTipoNovedad);
            ProcesoPaso_MFM procesoPasoInicial = procesoPasos
                .OrderBy(x => x.ORDEN)
                .FirstOrDefault();

            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                string documentoFunSolicitante = crearViewModel.NumeroDocumento;
                // The requesting employee's name is read from Empleado_VIPP by CodEmpleado, whose
                // Value throws if it is empty.
                string nombreFunSolicitante = Motor.LeerEscalar(string.Format("SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {0}", crearViewModel.CodEmpleado.Value), "ND").ToString();

                // The document number is passed twice, as text and parsed to decimal, so a
                // non-numeric document makes decimal.Parse throw before the novelty is created.
                decimal codNovedad = novedadPrc.CrearNovedad(
                    crearViewModel.CodTipoNovedad, 
                    crearViewModel.CodTipoDocumento, 
                    crearViewModel.NumeroDocumento,
                    crearViewModel.CodEntidad,
                    crearViewModel.CodEmpleado, 
                    procesoPasoInicial.CODPROCESOPASO,
                    decimal.Parse(crearViewModel.NumeroDocumento),
                    nombreFunSolicitante
                    );

                // The new novelty code is returned boxed as object, matching the object that the
                // API variant returns.
                return codNovedad;
            }
        }

        /// <summary>
        /// Follows the same switch as CargarProcesoNovedadFiltroAPI: "S" in UsaBDFOMAG creates the
        /// novelty locally; anything else posts the model to ApiFMUriProcesoNovedadCrear.
        /// </summary>
        public object CrearProcesoNovedadAPI(CrearViewModel crearViewModel)
        {
            var conexionApi = EVROLIN.HG.Proceso.ClienteHttp.ClienteApiGALBEDEX.ConexionApi(Motor);

            var consultaBD = ConfigurationManager.AppSettings["UsaBDFOMAG"];

            if (consultaBD == "S")
                return CrearProcesoNovedad(crearViewModel);
            else
            {
                string url = ConfigurationManager.AppSettings["ApiFMUrl"];
                string uri = ConfigurationManager.AppSettings["ApiFMUriProcesoNovedadCrear"];
                object codNovedad = null;
                Task.Run(async () =>
                {
                    codNovedad = await EVROLIN.HG.Proceso.ClienteHttp.ClienteApiGALBEDEX.ConsumirApiFM<object, CrearViewModel>(Motor, conexionApi, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, crearViewModel, url, uri, null, "");
                }).GetAwaiter().GetResult();
                return codNovedad;
            }
        }

        /// <summary>
        /// Builds one list for display: first the steps the novelty has recorded, marked Existe
        /// with their state and user, then the workflow steps still ahead, marked not existing.
        /// </summary>
        public ProcesoNovedadViewModel CargarProcesoNovedad(ProcesoNovedadViewModel procesoNovedad)
        {
            //[Novedad]
            Novedad_MFM novedad;
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                novedad = novedadPrc.Seleccionar(procesoNovedad.CodNovedad);
                procesoNovedad.InformacionGeneral = novedadPrc.CargarInformacionGeneral(procesoNovedad.CodNovedad);
            }

            List<ProcesoPaso_MFM> procesoPasos = SeleccionarProcesoPasos(novedad.CODTIPONOVEDAD);

            //[ProcesoNovedad]
            List<ProcesoNovedad_MFM> procesoNovedadPasosExistentes = SeleccionarProcesoNovedad(novedad.CODNOVEDAD);

            List<ProcesoPasoMD> procesoPasosMD = new List<ProcesoPasoMD>();

            foreach (ProcesoNovedad_MFM item in procesoNovedadPasosExistentes)
            {
                var procesoPaso = procesoPasos
                    .FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);

                // Recorded rows whose step is not in the type's workflow are left out of the list.
                if (procesoPaso != null)
                {
                    procesoPasosMD.Add(new ProcesoPasoMD
                    {
                        CodProcesoPaso = item.CODPROCESOPASO,
                        ProcesoPaso = procesoPaso.PROCESOPASO,
                        Descripcion = procesoPaso.DESCRIPCION,
                        CodResponsable = procesoPaso.CODRESPONSABLE,
                        Rol = procesoPaso.ROL,
                        Usuario = item.USUARIO,
                        CodTipoPaso = procesoPaso.CODTIPOPASO,
                        UrlPaso = procesoPaso.URLPASO,
                        Existe = true,
                        CodProcesoNovedad = item.CODPROCESONOVEDAD,
                        CodEstadoPaso = item.CODESTADOPASO
                    });
                }
            }

            // The last recorded row, in the order the query returned, is the cut-off for pending
            // steps; when nothing is recorded it is null and every step counts as pending.
            ProcesoNovedad_MFM ultimoPasoExistente = procesoNovedadPasosExistentes.LastOrDefault();

            //[PasosPendientes]
            if (procesoPasos.Any(x => ultimoPasoExistente == null || x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {
                // Pending steps are those whose code is greater than the cut-off code, listed by
                // ORDEN. Example: steps 10, 11 and 12 with rows recorded for 10 and 11 give one
                // pending step, 12.
                foreach (var item in procesoPasos
                    .Where(x => ultimoPasoExistente == null || x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO)
                    .OrderBy(x => x.ORDEN))
                {
                    procesoPasosMD.Add(new ProcesoPasoMD
                    {
                        CodProcesoPaso = item.CODPROCESOPASO,
                        ProcesoPaso = item.PROCESOPASO,
                        Descripcion = item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLE,
                        Rol = item.ROL,
                        Usuario = item.USUARIO,
                        CodTipoPaso = item.CODTIPOPASO,
                        UrlPaso = item.URLPASO,
                        Existe = false
                    });
                }
            }

            procesoNovedad.ProcesoPasos = procesoPasosMD;

            return procesoNovedad;
        }

        public ProcesoNovedad_MFM Seleccionar(decimal codProcesoNovedad)
        {
            return _procesoNovedadBD.Seleccionar(codProcesoNovedad);
        }
        
        /// <summary>
        /// CargarProcesoNovedad relies on the order these rows come back in, while
        /// ObtenerPasoSiguiente re-sorts them by FECHA.
        /// </summary>
        public List<ProcesoNovedad_MFM> SeleccionarProcesoNovedad(decimal codNovedad)
        {
            return _procesoNovedadBD.SeleccionarProcesoNovedad(codNovedad);
        }

        /// <summary>
        /// Returns the first step by ORDEN when nothing is recorded. Otherwise it returns the first
        /// step by ORDEN whose code is above the latest recorded step, or 0 when no step is above
        /// it.
        /// </summary>
        public decimal ObtenerPasoSiguiente(decimal codNovedad)
        {
            Novedad_MFM novedad;
            using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
            {
                novedad = novedadPrc.Seleccionar(codNovedad);
            }

            var procesoPasos = SeleccionarProcesoPasos(novedad.CODTIPONOVEDAD);
            if (procesoPasos == null || procesoPasos.Count == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");

            procesoPasos = procesoPasos
                .OrderBy(x => x.ORDEN)
                .ToList();

            //[ProcesoNovedad]
            var procesoPasosExistentes = SeleccionarProcesoNovedad(codNovedad);

            decimal resultado;
            if (procesoPasosExistentes == null || procesoPasosExistentes.Count == 0)
                resultado = procesoPasos
                    .FirstOrDefault().CODPROCESOPASO;
            else
            {
                // Here the latest row by FECHA is the cut-off. Example: rows for 10 and then 11,
                // against steps 10, 11 and 12, return 12; a latest row for 12 returns 0.
                procesoPasosExistentes = procesoPasosExistentes
                    .OrderBy(x => x.FECHA)
                    .ToList();

                ProcesoPaso_MFM pasoSiguiente = procesoPasos
                    .FirstOrDefault(x => x.CODPROCESOPASO > procesoPasosExistentes
                    .LastOrDefault()
                    .CODPROCESOPASO);

                if (pasoSiguiente != null)
                    resultado = pasoSiguiente.CODPROCESOPASO;
                else
                    resultado = 0;
            }

            return resultado;
        }

        public ProcesoAccion_MFM SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            return _procesoNovedadBD.SeleccionarProcesoAccion(codProcesoPaso, codEstadoPaso);
        }

        /// <summary>
        /// Makes two lookups, from type to process code and then from process code to its steps; a
        /// code of 0 or an empty step list throws the same message.
        /// </summary>
        public List<ProcesoPaso_MFM> SeleccionarProcesoPasos(decimal codTipoNovedad)
        {
            decimal codProceso = _procesoNovedadBD.SeleccionarProceso(codTipoNovedad);

            if (codProceso == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");

            var procesoPasos = _procesoNovedadBD.SeleccionarProcesoPasos(codProceso);
            if (procesoPasos == null || procesoPasos.Count == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");

            return procesoPasos;
        }


        /*[ObtenerMotorGalbedexExterno]*/
        public static Motor ObtenerMotorGalbedexExterno(Motor motor)
        {
            // Builds a Motor for the external GALBEDEX schema from the connection named by the
            // CONEXION_FMEXT setting. Any failure, including the two checks below, is rethrown as
            // ApplicationException prefixed with "Error estableciendo la conexión: ".
            try
            {                
                // A blank setting stops here, before any connection row is read.
                var codConexionGALBEDEX = motor.LeerConfiguracion2("CONEXION_FMEXT", "");
                if (string.IsNullOrWhiteSpace(codConexionGALBEDEX)) throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX");

                using (ConexionBD _consultasBD = new ConexionBD(motor))
                {
                    HG.Modelo.Conexion_MH _conexionGalbedex = _consultasBD.Seleccionar(codConexionGALBEDEX);
                    if (_conexionGalbedex == null) throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX");

                    string usuario = _conexionGalbedex.USUARIOBD;
                    string clave = _conexionGalbedex.CLAVEBD;
                    string cadenaConexion = _conexionGalbedex.CADENACONEXION;
                    int enumTipoBD = Convert.ToInt32(_conexionGalbedex.TIPOBD);
                    int enumProveedorBD = Convert.ToInt32(_conexionGalbedex.PROVEEDORBD);

                    clave = SeguridadBD.Desencriptar(clave, "<clave-desencriptado-bd>");

                    Certificado certificado = new Certificado(
                        usuario, clave, cadenaConexion
                        , (EnumProveedorBD)enumProveedorBD
                        , (EnumTipoBD)enumTipoBD, codConexionGALBEDEX, string.Empty, string.Empty, string.Empty, decimal.One
                        );

                    Motor motorGalbedexExterno = new Motor(certificado);
                    // The external motor keeps the caller's user. Only the ConexionBD is disposed
                    // on return; the new motor belongs to the caller.
                    motorGalbedexExterno.Certificado.Usuario = motor.Certificado.Usuario;

                    return motorGalbedexExterno;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
        }
    }
}
