using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using CuotasPartesInfo = EvbeLio.PE.Modelo.CuotasPartesInfo;
using DatosEmpleadoInfo = FendaNo.Modelo.PE.DatosEmpleadoInfo;
using InformacionGeneralOT = FendaNo.Modelo.PE.TO.InformacionGeneralOT_TO;
using ObservacionReversarNomina = EvbeLio.PE.Modelo.ObservacionReversarNomina;
using PresOTActoItem_M = EvbeLio.PE.Modelo.PresOTActoItem_M;
using ReversarNomina_MPP = EvbeLio.PE.Modelo.ReversarNomina_MPP;

namespace EvbeLio.PE.BD
{
    /// <summary>Consultas de PrestacionOTBD que llaman las piezas de PrestacionOTPrc</summary>
    public partial class PrestacionOTBD
    {
        /// <summary>Encabezado de la solicitud OT (trámite, estado, radicado); null si la prestación no existe</summary>
        public InformacionGeneralOT CargarInformacionGeneral(decimal codPrestacion)
        {
            var lista = new List<object>();
            var sql = $@"
SELECT V.TIPOTRAMITE TipoTramite
, V.FECHASOLICITUD Fecha
, E.ESTADOPRESTACION Estado
, V.FECHARADICADO FechaRadicado
, V.NUMERORADICADO NumeroRadicado
, V.PRESTACION Prestacion
, V.TIPOPRESTACION TipoPrestacion
, V.CODESTADOPRESTACION CodEstado
, P.RADICADOPOROFICIO RadicadoPorOficio
FROM PRESTACIONOT_VPE V
INNER JOIN PRESTACION_TPE P ON P.CODPRESTACION = V.CODPRESTACION
LEFT JOIN ESTADOPRESTACIONOT_TPE E ON E.CODESTADOPRESTACION = V.CODESTADOPRESTACION
WHERE V.CODPRESTACION = {Motor.CrearParamEF(lista, codPrestacion)}";

            return _contexto.Database.SqlQuery<InformacionGeneralOT>(sql, lista.ToArray()).FirstOrDefault();
        }

        /// <summary>Actos de la prestación (PresOTActoBD.SeleccionarPresOTActoLista); soloPasoFinal = "S" deja solo los del paso final</summary>
        public List<PresOTActoItem_M> SeleccionarPresOTActoLista(decimal codPrestacion, string soloPasoFinal)
        {
            using (PresOTActoBD presOTActoBD = new PresOTActoBD(Motor))
            {
                return presOTActoBD.SeleccionarPresOTActoLista(codPrestacion, soloPasoFinal);
            }
        }

        /// <summary>
        /// true cuando a ningún documento obligatorio de la configuración del tipo de prestación y trámite le falta
        /// el adjunto; un tipo padre nulo no filtra. tramiteAntiguo no filtra: su único llamador pasa false y la
        /// configuración de documentos OT (PRESTACIONOTCONFIGDOC_TPE) no tiene columna que distinga trámites antiguos.
        /// </summary>
        public bool ValidarDocumentos(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite, bool tramiteAntiguo)
        {
            return !_contexto.PrestacionOTConfigDoc_MPE
                .Join(_contexto.TipoDocumentoPre_MPE, TT => TT.CODTIPODOCUMENTOPRE, TD => TD.CODTIPODOCUMENTOPRE, (TT, TD) => new { TT, TD })
                .Join(_contexto.PrestacionOT_VPE, x => codPrestacion, PP => PP.CODPRESTACION, (x, PP) => new { x.TT, x.TD, PP })
                .GroupJoin(_contexto.PrestacionDocOT_MPE, x => new { x.TT.CODTIPODOCUMENTOPRE, x.PP.CODPRESTACION }, PD => new { PD.CODTIPODOCUMENTOPRE, PD.CODPRESTACION },
                    (x, PD) => new { x.TT, x.TD, x.PP, PD })
                .SelectMany(x => x.PD.DefaultIfEmpty(), (x, PT) => new { x.TT, x.TD, x.PP, PT })
                .Where(x => (!codTipoPrestacionPadre.HasValue || x.TT.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre.Value)
                    && x.TT.CODTIPOPRESTACION == (codTipoPrestacion ?? x.PP.CODTIPOPRESTACION)
                    && x.TT.CODTIPOTRAMITE == (codTipoTramite ?? x.PP.CODTIPOTRAMITE)
                    && x.TT.ESOBLIGATORIO == "S")
                .Where(x => x.PT == null || x.PT.CODPRESTACION == 0)
                .Any();
        }

        /// <summary>
        /// Lista del filtro de validación documental OT. Con validarUsuario solo las asignadas al usuario (documentos o
        /// sustanciación); una lista de estados vacía no filtra.
        /// </summary>
        public List<FiltroOTItem> CargarFiltro(PrestacionOTFiltroViewModel filtro, bool validarUsuario, List<decimal> estadosValidos)
        {
            var q = _contexto.PrestacionOTGest_VPE.Select(p => new FiltroOTItem
            {
                CodPrestacion = p.CODPRESTACION,
                CodEmpleado = p.CODEMPLEADO,
                Empleado = p.EMPLEADO,
                FechaSolicitud = p.FECHASOLICITUD,
                CodEstadoPrestacion = p.CODESTADOPRESTACION,
                Estado = p.ESTADO,
                CodSolicitante = p.CODSOLICITANTE,
                CodTipoSolicitante = p.CODTIPOSOLICITANTE,
                TipoSolicitante = p.TIPOSOLICITANTE,
                Solicitante = p.SOLICITANTE,
                CodTipoPrestacion = p.CODTIPOPRESTACIONPADRE,
                TipoPrestacion = p.PRESTACION,
                CodSubTipoPrestacion = p.CODTIPOPRESTACION,
                SubTipoPrestacion = p.TIPOPRESTACION,
                TipoTramite = p.TIPOTRAMITE,
                CodTerminos = p.CODTERMINOS,
                Terminos = p.TERMINOS,
                FechaRadicado = p.FECHARADICADO,
                NumeroRadicado = p.NUMERORADICADO,
                UsuarioDocumentos = p.USUARIODOCUMENTOS,
                UsuarioSustanciacion = p.USUARIOSUSTANCIACION,
                CodTipoTramite = p.CODTIPOTRAMITE,
                OrdenTramite = p.ORDENTRAMITE,
                CodPrestacionRef = p.CODPRESTACIONREF,
                EstadoNotificacion = p.ESTADONOTIFICACION,
                ActoFlujo = p.ACTOFLUJO
            });

            if (filtro.CodSolicitante.HasValue) q = q.Where(x => x.CodSolicitante == filtro.CodSolicitante);
            if (filtro.CodEmpleado.HasValue) q = q.Where(x => x.CodEmpleado == filtro.CodEmpleado);
            if (filtro.CodTipoPrestacionPadre.HasValue) q = q.Where(x => x.CodTipoPrestacion == filtro.CodTipoPrestacionPadre);
            if (filtro.CodTipoPrestacion.HasValue) q = q.Where(x => x.CodSubTipoPrestacion == filtro.CodTipoPrestacion);
            if (filtro.CodTipoTramite.HasValue) q = q.Where(x => x.CodTipoTramite == filtro.CodTipoTramite);
            if (filtro.CodEstadoPrestacion.HasValue) q = q.Where(x => x.CodEstadoPrestacion == filtro.CodEstadoPrestacion);
            if (filtro.CodTipoSolicitante.HasValue) q = q.Where(x => x.CodTipoSolicitante == filtro.CodTipoSolicitante);
            if (filtro.FechaRadicacion.HasValue) q = q.Where(x => x.FechaRadicado == filtro.FechaRadicacion);
            if (!string.IsNullOrEmpty(filtro.NumeroRadicacion)) q = q.Where(x => x.NumeroRadicado == filtro.NumeroRadicacion);
            if (!string.IsNullOrEmpty(filtro.UsuarioAsignado)) q = q.Where(x => x.UsuarioDocumentos == filtro.UsuarioAsignado || x.UsuarioSustanciacion == filtro.UsuarioAsignado);
            string usuario = Motor.Certificado.Usuario;
            if (validarUsuario) q = q.Where(x => x.UsuarioDocumentos == usuario || x.UsuarioSustanciacion == usuario);
            if (estadosValidos.Any()) q = q.Where(x => estadosValidos.Contains(x.CodEstadoPrestacion));

            return q.OrderBy(x => x.OrdenTramite).ThenBy(x => x.FechaSolicitud).ToList();
        }

        /// <summary>Lista del reparto OT: las prestaciones en los estados del reparto, con el usuario de sustanciación y el de documentos (y si están inactivos)</summary>
        public List<PEFiltroRepartoItem> CargarFiltroReparto(PEFiltroReparto filtro)
        {
            var estados = filtro.ListaEstadoReparto ?? new List<decimal>();
            var q = _contexto.PrestacionOTGest_VPE.AsQueryable();

            if (estados.Any()) q = q.Where(x => estados.Contains(x.CODESTADOPRESTACION));
            if (filtro.CodEmpleado.HasValue) q = q.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);
            if (filtro.CodTipoPrestacion.HasValue) q = q.Where(x => x.CODTIPOPRESTACION == filtro.CodTipoPrestacion);
            if (filtro.CodTipoTramite.HasValue) q = q.Where(x => x.CODTIPOTRAMITE == filtro.CodTipoTramite);
            if (filtro.CodEstadoPrestacion.HasValue) q = q.Where(x => x.CODESTADOPRESTACION == filtro.CodEstadoPrestacion);
            if (filtro.CodTipoSolicitante.HasValue) q = q.Where(x => x.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante);
            if (!string.IsNullOrEmpty(filtro.UsuarioAsignado)) q = q.Where(x => x.USUARIOSUSTANCIACION == filtro.UsuarioAsignado || x.USUARIODOCUMENTOS == filtro.UsuarioAsignado);

            return q.OrderBy(x => x.FECHAESTADO).Select(p => new PEFiltroRepartoItem
            {
                CodPrestacion = p.CODPRESTACION,
                UsuarioAsignado = p.USUARIOSUSTANCIACION,
                UsuarioValDoc = p.USUARIODOCUMENTOS,
                CodEmpleado = p.CODEMPLEADO,
                Nombre = p.EMPLEADO,
                CodTipoSolicitante = p.CODTIPOSOLICITANTE,
                CodSolicitante = p.CODSOLICITANTE,
                Solicitante = p.SOLICITANTE,
                CodTipoPrestacion = p.CODTIPOPRESTACION,
                TipoPrestacion = p.TIPOPRESTACION,
                CodTipoTramite = p.CODTIPOTRAMITE,
                TipoTramite = p.TIPOTRAMITE,
                CodEstadoPrestacion = p.CODESTADOPRESTACION,
                EstadoPrestacion = p.ESTADO,
                FechaEstado = p.FECHAESTADO,
                UsuarioAsignadoInactivo = _contexto.Usuario_MH.Where(u => u.USUARIO == p.USUARIOSUSTANCIACION).Select(u => u.INACTIVO).FirstOrDefault(),
                UsuarioValDocInactivo = _contexto.Usuario_MH.Where(u => u.USUARIO == p.USUARIODOCUMENTOS).Select(u => u.INACTIVO).FirstOrDefault()
            }).ToList();
        }

        /// <summary>
        /// Cuotas partes de la prestación OT: una fila por fondo de su historia de fondos (sin previos ni fondos
        /// privados), con los días del fondo, su porcentaje sobre el total y el estado de la cuota parte registrada.
        /// Ninguna tabla conocida da el valor de la cuota: queda en 0, como en PrestacionPensionBD.CargarCuotasPartes.
        /// </summary>
        public List<CuotasPartesInfo> CargarCuotasPartes(decimal codPrestacion, List<decimal> fondosPrivados)
        {
            var historia = CargarHistoriaFondosPrivados(codPrestacion)
                .Where(x => x.EsPrevio != "S" && !fondosPrivados.Contains(x.CodFondoPrivado)).ToList();
            decimal totalDias = historia.Sum(x => x.Dias);
            var cuotas = _contexto.CuotasPartesOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();

            return historia.GroupBy(x => x.CodFondoPrivado).Select(g =>
            {
                var cuota = cuotas.FirstOrDefault(c => c.CODFONDO == g.Key);
                decimal dias = g.Sum(x => x.Dias);
                return new CuotasPartesInfo
                {
                    CodFondo = g.Key,
                    Estado = cuota?.ESTADO,
                    FechaEntrega = cuota?.FECHAENTREGA,
                    Dias = dias,
                    Valor = 0,
                    Porcentaje = totalDias == 0 ? 0 : decimal.Round(dias * 100 / totalDias, 2)
                };
            }).ToList();
        }

        /// <summary>Fecha de afiliación del empleado al fondo privado en la vinculación; null si no la hay</summary>
        public DateTime? FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            var lista = new List<object>();
            var sql = $@"
SELECT TOP 1 CAST(FECHAAFILIACION AS DATETIME) FECHAAFILIACION
FROM INFOAFILIACIONEMPFONDOPRIVADO_VPE
WHERE CODFPPENSIONADO = {Motor.CrearParamEF(lista, codEntidad)}
AND CODEMPLEADO = {Motor.CrearParamEF(lista, codEmpleado)}
AND NUMVINCULACION = {Motor.CrearParamEF(lista, numVinculacion)}";

            return _contexto.Database.SqlQuery<DateTime?>(sql, lista.ToArray()).FirstOrDefault();
        }

        /// <summary>Datos del empleado de la vinculación para la vista de tiempos de servicio (los mismos que da PrestacionPensionBD)</summary>
        public DatosEmpleadoInfo CargarDatosEmpleadoInfoTiemposServicio(decimal numVinculacion)
        {
            using (PrestacionPensionBD prestacionPensionBD = new PrestacionPensionBD(Motor))
            {
                return prestacionPensionBD.CargarDatosEmpleadoInfoTiemposServicio(numVinculacion);
            }
        }

        /// <summary>Registro de la reversión de nómina; null si no existe</summary>
        public ReversarNomina_MPP ObtenerInfoRevesoNomina(decimal codReversoNomina)
        {
            return _contexto.ReversarNomina_MPP.FirstOrDefault(x => x.CODREVERSONOMINA == codReversoNomina);
        }

        /// <summary>Observaciones de las reversiones de nómina de la prestación, y si cada una tiene documento</summary>
        public List<ObservacionReversarNomina> CargarListaObservacionPrestacion(decimal codPrestacion)
        {
            return _contexto.ReversarNomina_MPP.Where(r => r.CODPRESTACION == codPrestacion).OrderBy(r => r.CODREVERSONOMINA)
                .Select(r => new { r.CODREVERSONOMINA, r.OBSERVACION, DOCUMENTO = _contexto.ReversarNominaDoc_MPP.Any(d => d.CODREVERSONOMINA == r.CODREVERSONOMINA) }).ToList()
                .Select(r => new ObservacionReversarNomina { CODREVERSONOMINA = r.CODREVERSONOMINA, CODPRESTACION = codPrestacion, OBSERVACION = r.OBSERVACION, DOCUMENTO = r.DOCUMENTO }).ToList();
        }
    }
}
