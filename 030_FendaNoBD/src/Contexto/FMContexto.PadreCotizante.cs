using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto
{
    /// <summary>
    /// Parent-cotizante requests (novelty types 101 to 107) as PadreCotizanteBD hands them on: the search over the
    /// view NOVEDADFILTRO_VFM, the request with its parent-cotizante row, and the documents its type asks for.
    /// </summary>
    public partial class FMContexto
    {
        /// <summary>
        /// Like NovedadBD.CargarFiltroAsync, only for the parent-cotizante types; a null or zero filter value leaves
        /// that field unfiltered and the dates bound FECHASOLICITUD (both ends inclusive). Highest priority first.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroItem>> CargarFiltroAsync(PadreCotizanteFiltro filtro, string usuarioAsignado)
        {
            var resultado = NovedadFiltro_MFM.Where(x => x.CODTIPONOVEDAD >= (decimal)EnumFMTipoNovedad.Afiliacion_PadreCotizante
                && x.CODTIPONOVEDAD <= (decimal)EnumFMTipoNovedad.CambioPadresCotizantes);

            if (filtro.CODTIPONOVEDAD.HasValue && filtro.CODTIPONOVEDAD != 0)
                resultado = resultado.Where(x => x.CODTIPONOVEDAD == filtro.CODTIPONOVEDAD);
            if (filtro.CODESTADONOVEDAD.HasValue && filtro.CODESTADONOVEDAD != 0)
                resultado = resultado.Where(x => x.CODESTADONOVEDAD == filtro.CODESTADONOVEDAD);
            if (filtro.CODSOLICITANTE.HasValue && filtro.CODSOLICITANTE != 0)
                resultado = resultado.Where(x => x.CODSOLICITANTE == filtro.CODSOLICITANTE);
            if (filtro.CODTIPOSOLICITANTE.HasValue && filtro.CODTIPOSOLICITANTE != 0)
                resultado = resultado.Where(x => x.CODTIPOSOLICITANTE == filtro.CODTIPOSOLICITANTE);
            if (!string.IsNullOrWhiteSpace(filtro.NUMERODOCUMENTO))
                resultado = resultado.Where(x => x.NUMERODOCUMENTO == filtro.NUMERODOCUMENTO);
            if (filtro.FECHASOLICITUD.HasValue)
                resultado = resultado.Where(x => x.FECHASOLICITUD >= filtro.FECHASOLICITUD);
            if (filtro.FECHAFINSOLICITUD.HasValue)
                resultado = resultado.Where(x => x.FECHASOLICITUD <= filtro.FECHAFINSOLICITUD);
            if (!string.IsNullOrWhiteSpace(usuarioAsignado))
                resultado = resultado.Where(x => x.USUARIOASIGNADO == usuarioAsignado);

            return await resultado.OrderByDescending(x => x.ORDENPRIORIDAD).Select(x => new PadreCotizanteFiltroItem
            {
                CodSolicitante = x.CODSOLICITANTE,
                Solicitante = x.SOLICITANTE,
                CodTipoNovedad = x.CODTIPONOVEDAD,
                CodNovedad = x.CODNOVEDAD,
                Nombre = x.NOMBREPERSONA,
                TipoSolicitante = x.TIPOSOLICITANTE,
                FechaSolicitud = x.FECHASOLICITUD,
                FechaRespuesta = x.FECHARESPUESTA,
                EstadoNovedad = x.ESTADONOVEDAD,
                TipoNovedad = x.TIPONOVEDAD,
                NumeroDocumento = x.NUMERODOCUMENTO,
                EstadoTramite = x.ESTADOTRAMITE,
                FalloJudicial = x.FALLOJUDICIAL,
                UsuarioAsignado = x.USUARIOASIGNADO,
                CodEstadoNovedad = x.CODESTADONOVEDAD,
                CodEntidad = x.CODENTIDAD,
                Entidad = x.ENTIDAD,
                OrdenPrioridad = x.ORDENPRIORIDAD
            }).ToListAsync();
        }

        /// <summary>
        /// The request and its parent-cotizante row (null when it has none yet); null when no request has the code.
        /// </summary>
        public async Task<PadreCotizanteViewModel> CargarNovedad(decimal codNovedad)
        {
            Novedad_MFM novedad = await Novedad_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == codNovedad);
            if (novedad == null)
                return null;

            return new PadreCotizanteViewModel
            {
                Novedad = novedad,
                NovedadPadreCotizante = await NovedadPadreCotizante_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == codNovedad)
            };
        }

        /// <summary>
        /// Same load as CargarNovedad, for the portal's lighter screen.
        /// </summary>
        public async Task<PadreCotizanteViewModel> CargarNovedadPC(decimal codNovedad)
        {
            return await CargarNovedad(codNovedad);
        }

        /// <summary>
        /// The documents the request's type asks for in the given phase (TDOCUMENTOXTNOVEDAD_TFM), each with the file
        /// already loaded for the request, if any; editable, since they belong to the phase at hand.
        /// </summary>
        public async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadPCAsync(decimal codNovedad, decimal fase, decimal codEntidad)
        {
            return await CargarDocumentosNovedadPC(codNovedad, fase, codEntidad, "S");
        }

        /// <summary>
        /// The documents of every phase of the request's type, read only.
        /// </summary>
        public async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadPCSinFaseAsync(decimal codNovedad, decimal codEntidad)
        {
            return await CargarDocumentosNovedadPC(codNovedad, null, codEntidad, "N");
        }

        private async Task<List<NovedadDocumentoPC>> CargarDocumentosNovedadPC(decimal codNovedad, decimal? fase, decimal codEntidad, string esEditable)
        {
            Novedad_MFM novedad = await Novedad_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == codNovedad);
            if (novedad == null)
                return new List<NovedadDocumentoPC>();

            var tiposDocumento = await TDocumentoXTNovedad_MFM
                .Where(x => x.CODTIPONOVEDAD == novedad.CODTIPONOVEDAD && (fase == null || x.FASE == fase))
                .Join(TipoDocumento_MFM, t => t.CODTIPODOCUMENTO, d => d.CODTIPODOCUMENTO, (t, d) => new { t.CODTIPODOCUMENTO, t.FASE, d.TIPODOCUMENTO })
                .OrderBy(x => x.FASE).ThenBy(x => x.CODTIPODOCUMENTO)
                .ToListAsync();
            List<NovedadDocumento_MFM> cargados = await NovedadDocumento_MFM.Where(x => x.CODNOVEDAD == codNovedad).ToListAsync();

            return tiposDocumento.Select(t =>
            {
                NovedadDocumento_MFM cargado = cargados.FirstOrDefault(x => x.CODTIPODOCUMENTO == t.CODTIPODOCUMENTO);
                return new NovedadDocumentoPC
                {
                    CODNOVEDAD = codNovedad,
                    CODTIPODOCUMENTO = t.CODTIPODOCUMENTO,
                    NOMBRE = cargado?.NOMBRE,
                    NOMBREORIGINAL = cargado?.NOMBREORIGINAL,
                    RUTA = cargado?.RUTA,
                    ESVALIDO = cargado?.ESVALIDO,
                    TIPODOCUMENTO = t.TIPODOCUMENTO,
                    ESEDITABLE = esEditable,
                    FASE = t.FASE,
                    CODENTIDAD = codEntidad
                };
            }).ToList();
        }
    }
}
