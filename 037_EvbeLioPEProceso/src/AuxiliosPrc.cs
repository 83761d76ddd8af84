/*
 * Lists, filters and creates auxilio benefit requests on top of an AuxiliosBD object that the
 * constructor builds from the shared Motor and Dispose releases. The internal work list runs
 * through AplicarFiltros: it keeps items whose state is in a configured state list, fills in
 * assigned users from the reparto assignments, sets a term status from per-state dates, narrows
 * the list to the current user unless they are a coordinator, and sorts tutela cases first. The
 * reparto, term, user and tutela steps are each skipped when their PREAUX_ENC_* configuration
 * value is "S". CrearAuxilio assembles the prestación, the auxilio, the info, the next process
 * step and an optional third-party requester, and passes them all to one database call.
 * MostrarcontrolAmparo compares a death-insurance event date with the retirement date plus a grace
 * period that depends on the cause of death.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.Routing;
using System.Web.Mvc;
using Microsoft.SharePoint.Client;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using System.Data;
using Humano = EvbeLio;
using EstadoPasoAuxilioEnum = FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum;
using EstadoPrestacionAuxilioEnum = FendaNo.Modelo.PE.EstadoPrestacionAuxilioEnum;
using AuxilioAsignacionEnum = FendaNo.Modelo.PE.AuxilioAsignacionEnum;
using TipoPrestacionAuxilioEnum = FendaNo.Modelo.PE.TipoPrestacionAuxilioEnum;
// using HG.Servicios; (no part holds this namespace and nothing here uses a type from it)

namespace EvbeLio.PE.Proceso
{
    public partial class AuxiliosPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Data access for auxilios, bound to the same Motor as this process object; every query
        /// and the creation call in this class go through it.
        /// </summary>
        private EvbeLio.PE.BD.AuxiliosBD _auxiliosBD;

        public AuxiliosPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _auxiliosBD = new EvbeLio.PE.BD.AuxiliosBD(Motor);
        }

        /// <summary>
        /// The data object is disposed only on the explicit path. The field is cleared on both
        /// paths so that it no longer holds a reference once the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _auxiliosBD.Dispose();
            }
            _auxiliosBD = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Loads requests for one requester. For an external user, the requester and employee come
        /// from the external account. Otherwise the requester comes from the certificate user and
        /// the employee from the filter itself.
        /// </summary>
        public void CargarFiltro(AuxilioFiltroViewModel filtro, UsuarioExterno_M usuarioExterno)
        {
            decimal? codEmpleado;
            if (usuarioExterno != null)
            {
                var usu = usuarioExterno.UsuarioExterno;
                // The document number becomes CodSolicitante only when it is numeric. A
                // non-numeric value leaves whatever CodSolicitante the filter already held.
                if (Validar.EsNumero(usu.NUMERODOCUMENTO))
                    filtro.CodSolicitante = Convert.ToDecimal(usu.NUMERODOCUMENTO);
                codEmpleado = usuarioExterno.UsuarioExternoEmpleado.CODEMPLEADO;
            }
            else
            {
                if (Validar.EsNumero(Motor.Certificado.Usuario))
                    filtro.CodSolicitante = Convert.ToDecimal(Motor.Certificado.Usuario);
                codEmpleado = filtro.CodEmpleado;
            }

            // Runs before the query, so a failed check stops the load before any data is read.
            ValidarAdministrativo(codEmpleado);

            // Sorted by FechaEstado, newest first.
            var lista = _auxiliosBD.CargarFiltro(filtro).OrderByDescending(x => x.FechaEstado).ToList();
            filtro.FiltroLista = lista;
        }

        /// <summary>
        /// Builds the internal management list. The caller must hold GestionarAuxilios, and
        /// coordinator status then decides whether the list is limited to the caller's own
        /// assignments.
        /// </summary>
        public void CargarFiltro(AuxilioFiltroViewModel filtro)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");
            bool usuarioCordinador;
            // Permiso signals a missing permission by throwing. Any exception here, not just a
            // denial, is treated as "not a coordinator".
            try
            {
                Motor.Seguridad.Permiso(AuxilioAsignacionEnum.CoordinarAuxilios.Nombre, "S");
                usuarioCordinador = true;
            }
            catch
            {
                usuarioCordinador = false;
            }
            var lista = _auxiliosBD.CargarFiltro(filtro);
            var vLista = AplicarFiltros(lista, usuarioCordinador, "PREAUXLIFIES");

            filtro.FiltroLista = vLista;
        }

        /// <summary>
        /// The reparto view needs both the manage and coordinate permissions. Its state options
        /// come from the PREAUXLIFIESRE filter list.
        /// </summary>
        public void CargarFiltroReparto(PEFiltroReparto filtro)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.GestionarAuxilios.Nombre, "S");
            PrestacionEconomicaPrc.ValidarPermiso(Motor, AuxilioAsignacionEnum.CoordinarAuxilios.Nombre, "S");
            filtro.ListaEstadoReparto = ListaFiltroEstados("PREAUXLIFIESRE");
            var lista = _auxiliosBD.CargarFiltroReparto(filtro);
            // REPAUX_EST_VALDOC holds a comma-separated list of state codes and defaults to "2".
            // Every entry must parse as a decimal, or decimal.Parse throws. For example, "2,5"
            // means items in state 2 or 5 show the document-validation user as their assigned
            // user.
            List<decimal> estadosValDoc = Motor.LeerConfiguracion2("REPAUX_EST_VALDOC", "2").Split(',').Select(x => decimal.Parse(x)).ToList();
            lista.ForEach((PEFiltroRepartoItem item) =>
            {
                if (estadosValDoc.Contains(item.CodEstadoPrestacion))
                {
                    item.UsuarioAsignado = item.UsuarioValDoc;
                    item.UsuarioAsignadoInactivo = item.UsuarioValDocInactivo;
                }
            }
            );
            filtro.FiltroLista = lista;
        }

        /// <summary>
        /// The order matters. The state filter runs first so that the later per-item lookups only
        /// see kept items. Reparto runs before the user filter because ListaFiltroUsuario compares
        /// UsuarioAsignado, which ListaFiltroReparto fills in. Tutela runs last because it produces
        /// the final order.
        /// </summary>
        private List<ProcesoAuxilioFiltroItem> AplicarFiltros(List<ProcesoAuxilioFiltroItem> lista, bool usuarioCordinador, string codFiltro)
        {
            var vLista = ListaFiltroGestion(lista, codFiltro);
            vLista = ListaFiltroReparto(vLista);
            vLista = ListaFiltroTerminos(vLista);
            vLista = ListaFiltroUsuario(vLista, usuarioCordinador);
            vLista = ListaFiltroTutela(vLista);
            return vLista;
        }

        /// <summary>
        /// Marks each item with Gestion 1 when a tutela exists for its prestación, and 2 otherwise.
        /// A tutela item also gets its TipoTramite replaced.
        /// </summary>
        private List<ProcesoAuxilioFiltroItem> ListaFiltroTutela(List<ProcesoAuxilioFiltroItem> lista)
        {
            var aplicarCriterioUsuario = Motor.LeerConfiguracion2("PREAUX_ENC_FILTUT", "N");
            if (aplicarCriterioUsuario == "S")
                return lista;
            var _prc = new PrestacionTutelaPrc(Motor);
            lista.ForEach(auxilio =>
            {
                auxilio.Gestion = _prc.BuscarTutelaXCodPrestacionSoliciud(auxilio.CodPrestacion, "Auxilio") ? 1 : 2;
                auxilio.TipoTramite = auxilio.Gestion == 1 ? "Trámite por Tutela" : auxilio.TipoTramite;
            });
            // The sort key is text such as "1-20xxMMddHHmmss". This puts all tutela items (1)
            // before the rest (2), and orders each group by FechaEstado ascending. Because
            // FechaEstado.Value is read, every item here must have a state date, or an
            // InvalidOperationException is thrown.
            return lista.OrderBy(x =>
            {
                var gestion = x.Gestion.ToString();
                var fecha = x.FechaEstado.Value.ToString("yyyyMMddHHmmss");
                return $"{gestion}-{fecha}";
            }).ToList();

        }

        private List<ProcesoAuxilioFiltroItem> ListaFiltroGestion(List<ProcesoAuxilioFiltroItem> lista, string codFiltro)
        {
            var filtroEstados = ListaFiltroEstados(codFiltro);
            // The nullable state code is cast to decimal, so an item with no state throws instead
            // of being dropped.
            return lista.Where(x => filtroEstados.Contains((decimal)x.CodEstadoPrestacion)).ToList();
        }
        private List<ProcesoAuxilioFiltroItem> ListaFiltroUsuario(List<ProcesoAuxilioFiltroItem> lista, bool usuarioCordinador)
        {
            var aplicarCriterioUsuario = Motor.LeerConfiguracion2("PREAUX_ENC_FILUSU", "N");
            if (aplicarCriterioUsuario == "S")
                return lista;
            if (usuarioCordinador)
                return lista;
            // A non-coordinator keeps only the items whose assigned user equals the certificate
            // user, using ordinal string equality.
            return lista.Where(x => x.UsuarioAsignado == Motor.Certificado.Usuario).ToList();

        }
        /// <summary>
        /// Fetches all assignments for the distinct prestaciones in one call, and the SED records
        /// of their users in one more. It then resolves each item against these in memory.
        /// </summary>
        private List<ProcesoAuxilioFiltroItem> ListaFiltroReparto(List<ProcesoAuxilioFiltroItem> lista)
        {

            var criterioReparto = Motor.LeerConfiguracion2("PREAUX_ENC_FILREP", "N");
            if (criterioReparto == "S")
                return lista;
            var listaPrestaciones = lista.Select(x => x.CodPrestacion).Distinct().ToList();
            var listaAsignaciones = _auxiliosBD.ObtenerListaAsignaciones(listaPrestaciones);
            var listaUsuarios = listaAsignaciones.Select(x => x.USUARIO).Distinct().ToList();
            var listaUsuariosSED = ListaUsuariosSED(listaUsuarios);

            foreach (var item in lista)
            {
                var listapreAsigna = listaAsignaciones.Where(x => x.CODPRESTACION == item.CodPrestacion).ToList();
                if (listapreAsigna.Count > 0)
                {
                    // If several assignments of the same kind exist for a prestación, the first
                    // one returned is used.
                    var validacionDocumento = listapreAsigna.FirstOrDefault(x => x.CODAUXILIOASIGNACION == (decimal)AuxilioAsignacionEnum.ValidacionDocumentos.Id);
                    var sustanciacion = listapreAsigna.FirstOrDefault(x => x.CODAUXILIOASIGNACION == (decimal)AuxilioAsignacionEnum.Sustanciacion.Id);
                    if (validacionDocumento != null)
                    {
                        item.UsuarioValidacionDocumentos = validacionDocumento.USUARIO;
                        // The document-validation user is always recorded, but becomes the
                        // assigned user only while the item is in the ValidacionDocumentos state.
                        if ((decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id == item.CodEstadoPrestacion)
                        {
                            item.FechaAsignado = validacionDocumento.FECHA;
                            item.UsuarioAsignado = validacionDocumento.USUARIO;
                            item.UsuarioAsignadoInactivo = listaUsuariosSED.FirstOrDefault(x => x.USUARIO == validacionDocumento.USUARIO)?.INACTIVO;
                        }
                    }
                    if (sustanciacion != null)
                    {
                        item.UsuarioSustanciacion = sustanciacion.USUARIO;
                        var listaEstadosAuxiliosEnProgreso = ListaFiltroEstados("PREAUXLIFIES");//lista de filtros
                        // The substantiation user is assigned only for states in the PREAUXLIFIES
                        // list. In other states only UsuarioSustanciacion is set.
                        if (listaEstadosAuxiliosEnProgreso.Contains(item.CodEstadoPrestacion.Value))
                        {
                            if ((decimal)EstadoPrestacionAuxilioEnum.ActoAdministrativo.Id == item.CodEstadoPrestacion)
                            {
                                using (var auxActoBD = new AuxilioActoBD(Motor))
                                {
                                    // In the ActoAdministrativo state, the user on the first
                                    // detail row of the act takes precedence. When there are no
                                    // rows, the substantiation user is kept.
                                    var act = auxActoBD.SeleccionarAuxilioActoDetLista(item.CodPrestacion, "I");
                                    item.FechaAsignado = sustanciacion.FECHA;
                                    item.UsuarioAsignado = act?.FirstOrDefault()?.USUARIOASIGNADO ?? sustanciacion.USUARIO;
                                }
                            }
                            else
                            {
                                item.FechaAsignado = sustanciacion.FECHA;
                                item.UsuarioAsignado = sustanciacion.USUARIO;
                            }
                            item.UsuarioAsignadoInactivo = listaUsuariosSED.FirstOrDefault(x => x.USUARIO == sustanciacion.USUARIO)?.INACTIVO;
                        }
                    }

                }
            }
            return lista;
        }
        /// <summary>
        /// Looks up the auxilio by code and throws when it is missing. Otherwise it applies the
        /// same rule as the overload that takes an auxilio, except that the event must fall
        /// strictly after the limit.
        /// </summary>
        public bool MostrarcontrolAmparo(decimal codPrestacion)
        {
            bool control = false;
            var auxilio = SeleccionarAuxilio(codPrestacion);
            if (auxilio == null) throw new ApplicationException("No se encontro auxilio para validar control amparo");
            if (TipoPrestacionAuxilioEnum.SeguroPorMuerte.Id != auxilio.CODSUBTIPOPRESTACION)
                return control;

            var vinclulacion = _auxiliosBD.SeleccionarVinculacion(codPrestacion);
            if (vinclulacion == null) throw new ApplicationException("No se encontro vinculación para validar Control amparo");
            int add = 0;
            // The grace period is 6 months for cause 2, 3 months for cause 1, and 0 for any other
            // cause. For example, with cause 1 and retirement on the 10th of a month, the limit is
            // the 10th three months later. An event on the 11th of that month gives true, and an
            // event on the 10th gives false.
            if (2 == auxilio.CODCAUSAFALLECIMIENTO) add = 6;
            if (1 == auxilio.CODCAUSAFALLECIMIENTO) add = 3;
            if (auxilio.FECHAOCURRENCIAEVENTO.Value > vinclulacion.RETIROFECHA.Value.AddMonths(add))
            {
                control = true;
            }
            else
            {
                control = false;
            }
            return control;
        }
        /// <summary>
        /// Uses the auxilio the caller passes in without reloading it. Here an event on the exact
        /// limit date already gives true, because the comparison is &gt;=.
        /// </summary>
        public bool MostrarcontrolAmparo(Auxilio_MPE auxilio)
        {
            bool control = false;

            if (TipoPrestacionAuxilioEnum.SeguroPorMuerte.Id != auxilio.CODSUBTIPOPRESTACION)
                return control;

            // Both FECHAOCURRENCIAEVENTO and RETIROFECHA are read through Value, so a record
            // without either date throws.
            var vinclulacion = _auxiliosBD.SeleccionarVinculacion(auxilio.CODPRESTACION);
            if (vinclulacion == null) throw new ApplicationException("No se encontro vinculación para validar Control amparo");
            int add = 0;
            if (2 == auxilio.CODCAUSAFALLECIMIENTO) add = 6;
            if (1 == auxilio.CODCAUSAFALLECIMIENTO) add = 3;
            if (auxilio.FECHAOCURRENCIAEVENTO.Value >= vinclulacion.RETIROFECHA.Value.AddMonths(add))
            {
                control = true;
            }
            else
            {
                control = false;
            }
            return control;
        }

        /// <summary>
        /// Sets Termino and CodTermino from per-state deadline dates for the item's prestación,
        /// subtype, procedure type and current state.
        /// </summary>
        private List<ProcesoAuxilioFiltroItem> ListaFiltroTerminos(List<ProcesoAuxilioFiltroItem> lista)
        {
            var aplicarTiempo = Motor.LeerConfiguracion2("PREAUX_ENC_FILTER", "N");
            if (aplicarTiempo == "S")
                return lista;
            foreach (var item in lista)
            {
                var tiempo = _auxiliosBD.ListaPrestacionTiempoAuxilio(item.CodPrestacion, item.CodSubTipoPrestacion, item.CodTipoTramite, item.CodEstadoPrestacion.Value);
                if (tiempo.Count() > 0)
                {
                    // Any earlier term status is cleared first. It stays empty unless all three
                    // deadline kinds are present with dates.
                    item.Termino = string.Empty;
                    item.CodTermino = null;
                    var enTerminos = tiempo.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoAuxilioEnum.EnTerminos.Id && x.FECHATIEMPOXESTADO != null);
                    var porVencer = tiempo.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoAuxilioEnum.PorVencer.Id && x.FECHATIEMPOXESTADO != null);
                    var vencida = tiempo.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoAuxilioEnum.Vencida.Id && x.FECHATIEMPOXESTADO != null);

                    if (enTerminos != null && porVencer != null && vencida != null)
                    {
                        // Only the date parts are compared. For example, with the in-terms date on
                        // day 10, the due-soon date on day 15 and the overdue date on day 20: day
                        // 10 gives en términos, days 11 to 20 give por vencer, and day 21 gives
                        // vencida.
                        var hoy = DateTime.Now.Date;
                        var eTermionos = enTerminos.FECHATIEMPOXESTADO.Value.Date;
                        var pVencer = porVencer.FECHATIEMPOXESTADO.Value.Date;
                        var venc = vencida.FECHATIEMPOXESTADO.Value.Date;

                        // Today up to the in-terms date is "en términos", then up to the due-soon
                        // date, or up to the overdue date when that is later, is "por vencer", and
                        // after the overdue date it is "vencida".
                        if (hoy <= eTermionos)
                        {
                            item.Termino = enTerminos.ESTADOTIEMPO;
                            item.CodTermino = enTerminos.CODESTADOTIEMPO;
                        }
                        else if (hoy > eTermionos && (hoy <= pVencer || hoy <= venc))
                        {
                            item.Termino = porVencer.ESTADOTIEMPO;
                            item.CodTermino = porVencer.CODESTADOTIEMPO;
                        }
                        else if (hoy > venc)
                        {

                            item.Termino = vencida.ESTADOTIEMPO;
                            item.CodTermino = vencida.CODESTADOTIEMPO;
                        }
                        else
                        {
                            item.Termino = string.Empty;
                            item.CodTermino = null;
                        }
                    }
                }
            }
            return lista;

        }

        /// <summary>
        /// Validation runs first and is told whether the caller is external. No database write
        /// happens until the final call.
        /// </summary>
        public decimal CrearAuxilio(CrearAuxilio modelo, UsuarioExterno_M usuarioExterno)
        {
            ValidarCrearAuxilio(modelo, usuarioExterno != null);

            var prestacion = CargarPrestacion(modelo);
            var auxilio = CargarAuxilio(modelo, usuarioExterno);
            var prestacionInfo = CargarPrestacionInfo(modelo);
            // The next step and state are derived from the step and state already loaded on the
            // new auxilio, with the step status EnProceso.
            var siguientePaso = SiguientePasoAuxilioEnum.Filtro(auxilio.CODPROCESOPASO, auxilio.CODESTADOPRESTACION,
                EstadoPasoAuxilioEnum.EnProceso.Id);
            var procesoPrestacion = CargarProcesoPrestacion(siguientePaso.CodProcesoPasoNuevo, siguientePaso.CodEstadoPrestacionNuevo, siguientePaso.CodEstadoPaso);
            // An empty requester object is passed unless an external user requests a subtype
            // listed in ListaParaTerceros. In that case the requester is filled from the external
            // account.
            var solicitanteExterno = new AuxilioSolicitanteExterno_MPE();
            if (usuarioExterno != null && TipoPrestacionAuxilioEnum.ListaParaTerceros().Contains(auxilio.CODSUBTIPOPRESTACION))
            {
                solicitanteExterno = CargarSolicitante(usuarioExterno);

            }

            // A request filed by official letter stores the letter reference. It also stores the
            // company NIT, but only when a company record is found.
            if (!string.IsNullOrEmpty(modelo.RadicadoPorOficio))
            {
                prestacion.RADICADOPOROFICIO = modelo.RadicadoPorOficio;
                var empresa = _auxiliosBD.cargarEmpresa();
                if (empresa!=null)
                {
                    prestacion.RADICADOPOROFICIONIT = empresa.NITEMPRESA;
                }
            }

            // Prestación, auxilio, info, process step and requester are persisted together in this
            // call, which returns the new prestación code.
            var codprestacion = _auxiliosBD.CrearPrestacionAuxilio(prestacion, auxilio, prestacionInfo, procesoPrestacion, solicitanteExterno);
            return codprestacion;
        }
        /// <summary>
        /// Checks the pension regime against a per-subtype allow-list. A person for whom the
        /// pensioners API returns a Basico value is checked against the VALREGPEN key, and anyone
        /// else against the VALREG key.
        /// </summary>
        private void ValidarRegimenAuxilio(FendaNo.Modelo.PE.Prestacion_MPE prestacion, EvbeLio.PE.Modelo.Auxilio_MPE auxilio, FendaNo.Modelo.PE.PrestacionInfo_MPE prestacionInfo)
        {
            using (var prestaPrc = new PrestacionPrc(Motor))
            {
                var r = prestaPrc.AccionEsquemaPensionadosApi((int)Humano.PE.Modelo.EnumAccionEsquemaPensionados.UltimaVinculacionDet,
                    new AccionEsquemaPensionados_M() { CodTipoDocumento = prestacionInfo.CODTIPODOCUMENTO, NumeroDocumento = prestacionInfo.NUMDOCUMENTO });
                if (r.Basico.HasValue)
                {
                    var valReg = Motor.LeerAliasNumero("PREAUXCONF", $"VALREGPEN-{auxilio.CODSUBTIPOPRESTACION}", "");
                    // An empty or missing configuration value means no regime restriction for this
                    // subtype.
                    if (!string.IsNullOrWhiteSpace(valReg))
                    {
                        var parReg = valReg.Split(',');
                        // The codes are compared as text with the decimal's ToString, so the
                        // entries must match that form exactly. With "1,3" configured, regime 3
                        // passes, while regime 2 or no regime throws.
                        if (!prestacionInfo.CODREGIMENPENSION.HasValue || !parReg.Contains(prestacionInfo.CODREGIMENPENSION.Value.ToString()))
                            throw new ApplicationException($"Su regimen de pensión no le permite solicitar este tipo de auxilio. Regimen actual: {prestacionInfo.REGIMENPENSION}");
                    }
                }
                else
                {
                    var valReg = Motor.LeerAliasNumero("PREAUXCONF", $"VALREG-{auxilio.CODSUBTIPOPRESTACION}", "");
                    if (!string.IsNullOrWhiteSpace(valReg))
                    {
                        var parReg = valReg.Split(',');
                        if (!prestacionInfo.CODREGIMENPENSION.HasValue || !parReg.Contains(prestacionInfo.CODREGIMENPENSION.Value.ToString()))
                            throw new ApplicationException($"Su regimen de pensión no le permite solicitar este tipo de auxilio. Regimen actual: {prestacionInfo.REGIMENPENSION}");
                    }
                }
            }
        }
    }
}
