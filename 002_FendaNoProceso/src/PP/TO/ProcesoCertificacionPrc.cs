/*
 * Validates and creates certifications for an employee, assembles the step list shown for a
 * certification, and otherwise passes queries through to ProcesoCertificacionBD_TO. Creation finds
 * the employee's last entity and its connection string through PrestacionOTPrc, rejects open
 * certifications and a configurable cesantías case, then starts at the configured step with the
 * lowest ORDEN. Step lookups go from motive to process to steps, and either gap raises
 * ApplicationException, so later code gets a non-empty step list. All helpers share the Motor
 * given to the constructor.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.BD.PP.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;
using FendaNo.Proceso.PE.TO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Proceso.PP.TO
{
    public class ProcesoCertificacionPrc : BasePrc
    {
        private readonly ProcesoCertificacionBD_TO _procesoCertificacionBD;
        private readonly CertificacionPrc _certificacionPrc;
        private readonly PrestacionBD_TO _prestacionBD;
        private readonly PrestacionPrc _prestacionPrc;

        public ProcesoCertificacionPrc(Motor motor) : base(motor)
        {
            _procesoCertificacionBD = new ProcesoCertificacionBD_TO(motor);
            _certificacionPrc = new CertificacionPrc(motor);

            _prestacionBD = new PrestacionBD_TO(motor);
            _prestacionPrc = new PrestacionPrc(motor);
        }

        public ProcesoCertificacion_MPP Seleccionar(decimal codProcesoCertificacion)
        {
            return _procesoCertificacionBD.Seleccionar(codProcesoCertificacion);
        }

        public ProcesoCertificacionFiltroViewModel_TO CargarProcesoCertificacionFiltro(ProcesoCertificacionFiltroViewModel_TO procesoCertFiltro)
        {
            procesoCertFiltro.Procesos = _procesoCertificacionBD.CargarProcesoCertificacionFiltro(procesoCertFiltro.CodMotivoCertificacion, procesoCertFiltro.NumeroDocumento);
            return procesoCertFiltro;
        }

        /// <summary>
        /// CodEmpleado must have a value, since .Value throws otherwise. The target entity and its
        /// connection string are resolved before validation, because the cesantías check and its
        /// message lookup run against that connection. The step list is non-empty here, because
        /// SeleccionarProcesoPasos throws when it would be empty.
        /// </summary>
        public object CrearProcesoCertificacion(CrearViewModel_TO crearViewModel)
        {
            var prestacionOT = new PrestacionOTPrc(this.Motor);
            List<decimal> listaEmpleados = new List<decimal>();
            listaEmpleados.Add(crearViewModel.CodEmpleado.Value);
            var codEntDestino = prestacionOT.ObtenerUltimaEntidad(listaEmpleados);

            var cadenaConexion = prestacionOT.ObtenerCadenaConexion(Motor, codEntDestino);

            ValidarCrearCertificacion(crearViewModel, cadenaConexion);

            var procesoPasos = SeleccionarProcesoPasos(crearViewModel.CodMotivoCertificacion);
            // The step with the smallest ORDEN becomes the starting step; with ORDEN values 3, 1
            // and 2, the one with ORDEN 1 is used.
            decimal codProcesoPasoCertificacion = procesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASOCERT;
            var CodCertificacion = _certificacionPrc.CrearCertificacion(crearViewModel.CodTipoDocumento, crearViewModel.CodMotivoCertificacion,
                crearViewModel.NumeroDocumento, codEntDestino, crearViewModel.CodEmpleado, codProcesoPasoCertificacion,
                crearViewModel.AplicaCetil, cadenaConexion);
            return CodCertificacion;
        }

        /// <summary>
        /// Creation is blocked in two cases. The first is any existing certification of the
        /// employee in an in-progress state. The second applies only when the CEVADOCE setting
        /// reads exactly "S" (default "N"): an existing cesantías process on the target connection,
        /// with the message text taken from key CEPROCUR.
        /// </summary>
        private void ValidarCrearCertificacion(CrearViewModel_TO crearViewModel, string cadenaConexion)
        {
            var certificaciones = _certificacionPrc.SeleccionarXEmpleado(crearViewModel.CodEmpleado.Value);
            if (certificaciones.Any(x => EsEstadoEnCurso(x.CODESTADOCERTIFICACION)))
            {
                throw new ApplicationException("No puede iniciar un nuevo trámite teniendo otro en curso");
            }

            bool configCEVADOCE = Motor.LeerConfiguracion2("CEVADOCE", "N") == "S";
            bool existeCesantias = _procesoCertificacionBD.ExisteProcesoCesantias(crearViewModel.CodEmpleado.Value, cadenaConexion);
            if (configCEVADOCE & existeCesantias)
            {
                throw new ApplicationException(_prestacionPrc.ObtenerMensaje("CEPROCUR", cadenaConexion));
            }


        }

        /// <summary>
        /// Codes 100, 1 and 102 count as in progress; every other code does not.
        /// </summary>
        public bool EsEstadoEnCurso(decimal codEstadoCertificacion)
        {
            return codEstadoCertificacion == 100 || codEstadoCertificacion == 1 || codEstadoCertificacion == 102;
        }

        /// <summary>
        /// Maps the motive to a process code, where zero means none is configured, then loads that
        /// process's steps. Both gaps raise ApplicationException, so a returned list is never null
        /// or empty.
        /// </summary>
        public List<ProcesoPasoCert_MPP> SeleccionarProcesoPasos(decimal codMotivoCertificacion, decimal proceso = 0)
        {
            decimal codProceso;
            codProceso = _procesoCertificacionBD.SeleccionarProceso(codMotivoCertificacion);

            if (codProceso == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente a este motivo de certificación. Consulte con su proveedor");

            var procesoPasos = _procesoCertificacionBD.SeleccionarProcesoPasos(codProceso);
            if (procesoPasos == null || procesoPasos.Count == 0) throw new ApplicationException("No se encontro un flujo correspondiente a este tipo de novedad. Consulte con su proveedor");

            return procesoPasos;
        }

        /// <summary>
        /// Lists the recorded steps in CODPROCESOCERTIFICACION order, each joined to its configured
        /// step for name, responsible and type, and marked Existe with its recorded state. It then
        /// appends, in ORDEN, the configured steps whose code is greater than the last recorded
        /// step's code, as pending rows with null record and state. For example, configured codes
        /// 10, 20 and 30 with records for 10 and 20 give rows 10 and 20 as existing and 30 as
        /// pending. This relies on step codes rising along the flow.
        /// </summary>
        public ProcesoCertificacionViewModel_TO CargarProcesoCertificacion(ProcesoCertificacionViewModel_TO procesoCertificacion)
        {
            var certificacion = _certificacionPrc.Seleccionar(procesoCertificacion.CodCertificacion);
            procesoCertificacion.InformacionGeneral = _certificacionPrc.CargarInformacionGeneral(procesoCertificacion.CodCertificacion);

            var procesoPasoCerts = this.SeleccionarProcesoPasos(certificacion.CODMOTIVOCERTIFICACION);
            var procesoCertificaciones = this.SeleccionarProcesoCertificacion(certificacion.CODCERTIFICACION);

            List<ProcesoPasoMD_TO> procesoPasos = new List<ProcesoPasoMD_TO>();
            foreach (var item in procesoCertificaciones.OrderBy(x => x.CODPROCESOCERTIFICACION))
            {
                var procesoPaso = procesoPasoCerts.FirstOrDefault(x => x.CODPROCESOPASOCERT == item.CODPROCESOPASOCERT);
                procesoPasos.Add(new ProcesoPasoMD_TO
                {
                    CodProcesoPaso = item.CODPROCESOPASOCERT,
                    ProcesoPaso = procesoPaso.PROCESOPASOCERT,
                    Descripcion = procesoPaso.DESCRIPCION,
                    CodResponsable = procesoPaso.CODRESPONSABLECERT,
                    CodTipoPaso = procesoPaso.CODTIPOPASOCERT,
                    Existe = true,
                    CodProcesoCertificacion = item.CODPROCESOCERTIFICACION,
                    CodEstadoPaso = item.CODESTADOPASOCERT
                });
            }

            // The cut-off for pending steps is the last record by CODPROCESOCERTIFICACION, not by
            // date.
            var ultimoPasoExistente = procesoCertificaciones.OrderBy(x => x.CODPROCESOCERTIFICACION).LastOrDefault();
            if (procesoPasoCerts.Any(x => x.CODPROCESOPASOCERT > ultimoPasoExistente.CODPROCESOPASOCERT))
            {

                foreach (var item in procesoPasoCerts.Where(x => x.CODPROCESOPASOCERT > ultimoPasoExistente.CODPROCESOPASOCERT).OrderBy(x => x.ORDEN))
                {
                    procesoPasos.Add(new ProcesoPasoMD_TO
                    {
                        CodProcesoPaso = item.CODPROCESOPASOCERT,
                        ProcesoPaso = item.PROCESOPASOCERT,
                        Descripcion = item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLECERT,
                        CodTipoPaso = item.CODTIPOPASOCERT,
                        Existe = false,
                        CodProcesoCertificacion = null,
                        CodEstadoPaso = null
                    });
                }
            }

            procesoCertificacion.ProcesoPasos = procesoPasos;

            return procesoCertificacion;
        }

        public List<ProcesoCertificacion_MPP> SeleccionarProcesoCertificacion(decimal codCertificacion)
        {
            // Sorted by FECHA here; CargarProcesoCertificacion re-sorts the records by code.
            return _procesoCertificacionBD.SeleccionarProcesoCertificacion(codCertificacion).OrderBy(x => x.FECHA).ToList();
        }

        public List<Entidad_MH> CargarEntidades()
        {
            return _procesoCertificacionBD.SeleccionarEntidades();
        }

        public List<Conexion_MH> CargarConexiones()
        {
            return _procesoCertificacionBD.SeleccionarConexiones();
        }

        public ProcesoAccionCert_MPP SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso)
        {
            return _procesoCertificacionBD.SeleccionarProcesoAccion(codProcesoPaso, codEstadoPaso);
        }

        /// <summary>
        /// Returns the alias's CODSALIDA when the alias exists and that value is not null;
        /// otherwise the given default comes back unchanged.
        /// </summary>
        public string SeleccionarAliasSalida(string codAliasNumero, string codEntrada, string valorDefecto)
        {
            var aliasNumero = this._procesoCertificacionBD.SeleccionarAlias(codAliasNumero, codEntrada);
            if (aliasNumero != null && aliasNumero.CODSALIDA != null)
                valorDefecto = aliasNumero.CODSALIDA;
            return valorDefecto;
        }

        /// <summary>
        /// Picks the first configured entity whose CODCONEXION matches the current settings'
        /// CodConexion and throws when none matches, so the result is never null.
        /// </summary>
        public Entidad_MH_TO ObtenerEntidad()
        {
            var entidades = _procesoCertificacionBD.SeleccionarEntidadLista();
            var entidad = entidades.FirstOrDefault(x => x.CODCONEXION == Motor.SettingsTO.CodConexion);

            if (entidad == null)
                throw new ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

            return entidad;
        }
    }
}
