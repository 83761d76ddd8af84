using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// What PadreCotizantePrc calls on PadreCotizanteBD and only the other-version piece PadreCotizanteBD.2.cs held
    /// (its Dapper queries read PADREPAGOMENSUAL_MFM columns no kept entity maps): written over the kept FM entities,
    /// following that piece's logic. Monthly payments are the rows of MENSUALIDADPAGO_TFM.
    /// </summary>
    public partial class PadreCotizanteBD : BaseBD
    {
        public decimal ObtenerValorUPC(decimal edad, decimal codZonaCiudad)
        {
            // The range is inclusive at both ends; 0 when no range of the zone covers the age.
            RangoUPC_MH rango = _fmContexto.RangoUPC_MH.Where(x => x.EDADDESDE <= edad && x.EDADHASTA >= edad && x.CODZONACIUDAD == codZonaCiudad).FirstOrDefault();
            return (rango?.VALORUPC ?? 0);
        }

        public PadreCotizanteViewModel TraerNovedadXNovedadPadreCotizante(string numDoc, decimal codTipoDoc)
        {
            // The first request of the document that has a parent-cotizante row, or null.
            return _fmContexto.Novedad_MFM.Join(_fmContexto.NovedadPadreCotizante_MFM,
                 n => n.CODNOVEDAD,
                 np => np.CODNOVEDAD,
                 (n, np) => new { n, np }).Where(x => x.n.NUMERODOCUMENTO == numDoc && x.n.CODTIPODOCUMENTO == codTipoDoc)
                 .Select(x => new PadreCotizanteViewModel() { Novedad = x.n, NovedadPadreCotizante = x.np }).FirstOrDefault();
        }

        /// <summary>
        /// The active user of the role PadreCotizanteAfiliaciones with the fewest requests in the given state; an
        /// empty string when no active user holds the role.
        /// </summary>
        public async Task<string> BuscarUsuarioAsignar(decimal codEstadoNovedad, decimal codTipoNoveadad = 0)
        {
            string rolUsuario = "PadreCotizanteAfiliaciones";
            List<string> usuarios = await _fmContexto.Database.SqlQuery<string>($@"
            SELECT T.USUARIO AS ""Value"" FROM (
                 SELECT RU.USUARIO, SUM(CASE WHEN NV.CODNOVEDAD IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                 FROM (
                  SELECT DISTINCT RU.USUARIO
                  FROM ROLUSUARIO_TH RU
                  WHERE RU.ROL = {rolUsuario}
                    AND RU.USUARIO IN (SELECT USUARIO FROM USUARIO_TH WHERE INACTIVO = 'N')
                 ) RU
                 LEFT JOIN NOVEDAD_TFM NV
                  ON NV.USUARIOASIGNADO = RU.USUARIO
                  AND NV.CODESTADONOVEDAD = {codEstadoNovedad}
                 GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD").ToListAsync();
            return usuarios.FirstOrDefault() ?? "";
        }

        /// <summary>
        /// Payments of the main FM database for the requests assigned to the user (all when no user is given),
        /// narrowed by the filter's set fields. The entity's own database (cadenaConexionParticular) is read by
        /// VinculacionBD.CargarFiltroPadreCotizantePagoMensualAlterno.
        /// </summary>
        public async Task<List<PadreCotizanteFiltroPagoMensualItem>> CargarFiltroPagoMensualPrincipal2(PadreCotizanteFiltroPagoMensual filtro, string usuarioAsignado, string cadenaConexionParticular)
        {
            var pagos = _fmContexto.MensualidadPago_MFM.AsQueryable();
            if (!string.IsNullOrWhiteSpace(usuarioAsignado))
                pagos = pagos.Where(p => _fmContexto.Novedad_MFM.Any(n => n.CODNOVEDAD == p.CODNOVEDAD && n.USUARIOASIGNADO == usuarioAsignado));

            List<MensualidadPago_MFM> lista = await FiltrarPagoMensual(pagos, filtro).ToListAsync();
            return lista.Select(x => ItemPagoMensual(x, true)).ToList();
        }

        /// <summary>
        /// Applies the filter's set fields: the cotizante's document, the parent's document, request, entity, employee.
        /// </summary>
        internal static IQueryable<MensualidadPago_MFM> FiltrarPagoMensual(IQueryable<MensualidadPago_MFM> pagos, PadreCotizanteFiltroPagoMensual filtro)
        {
            if (!string.IsNullOrWhiteSpace(filtro.NUMERODOCUMENTO))
                pagos = pagos.Where(x => x.NUMERODOCUMENTOCOT == filtro.NUMERODOCUMENTO);
            if (!string.IsNullOrWhiteSpace(filtro.NUMERODOCUMENTOPADRE))
                pagos = pagos.Where(x => x.NUMERODOCUMENTOPADRECOT == filtro.NUMERODOCUMENTOPADRE);
            if (filtro.CODNOVEDAD.HasValue && filtro.CODNOVEDAD != 0)
                pagos = pagos.Where(x => x.CODNOVEDAD == filtro.CODNOVEDAD);
            if (filtro.CODENTIDAD.HasValue && filtro.CODENTIDAD != 0)
                pagos = pagos.Where(x => x.CODENTIDAD == filtro.CODENTIDAD);
            if (filtro.CODEMPLEADO.HasValue && filtro.CODEMPLEADO != 0)
                pagos = pagos.Where(x => x.CODEMPLEADO == filtro.CODEMPLEADO);
            return pagos.OrderByDescending(x => x.FECHAPAGO);
        }

        internal static PadreCotizanteFiltroPagoMensualItem ItemPagoMensual(MensualidadPago_MFM x, bool esTablaPrincipal)
        {
            return new PadreCotizanteFiltroPagoMensualItem
            {
                CodNovedad = x.CODNOVEDAD,
                NumeroDocumento = x.NUMERODOCUMENTOPADRECOT,
                NumeroDocumentoRef = x.NUMERODOCUMENTOCOT,
                CodTipoDocumento = x.CODTIPODOCUMENTOPADRECOT,
                CodTipodocumentoCot = x.CODTIPODOCUMENTOCOT,
                NombrePadre = x.NOMBREPADRECOTIZANTE,
                CodEstado = x.CODESTADOPAGO,
                CodCuponPago = x.CODCUPONPAGO,
                ValorPago = x.VALORPAGADO,
                FechaPago = x.FECHAPAGO,
                CodEntidad = x.CODENTIDAD,
                EsTablaPrincipal = esTablaPrincipal,
                CodEmpleado = x.CODEMPLEADO,
                Consecutivo = x.CONSECUTIVO
            };
        }

        /// <summary>
        /// The payment of the request for the parent's document and consecutive; null when there is none.
        /// </summary>
        public async Task<PadreCotizantePagoMensualDetalle> CargarPagoMensualidadDetalle(decimal codNovedad, string numeroDocumento, decimal consecutivo)
        {
            MensualidadPago_MFM pago = await _fmContexto.MensualidadPago_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == codNovedad
                && x.NUMERODOCUMENTOPADRECOT == numeroDocumento && x.CONSECUTIVO == consecutivo);
            return pago == null ? null : DetallePagoMensual(pago, true);
        }

        internal static PadreCotizantePagoMensualDetalle DetallePagoMensual(MensualidadPago_MFM pago, bool esTablaPrincipal)
        {
            return new PadreCotizantePagoMensualDetalle
            {
                CodNovedad = pago.CODNOVEDAD,
                CodMotivoDevolucion = pago.CODMOTIVODEVOLUCION,
                NumeroDocumento = pago.NUMERODOCUMENTOPADRECOT,
                NombrePadre = pago.NOMBREPADRECOTIZANTE,
                Consecutivo = pago.CONSECUTIVO,
                PeriodoPago = pago.PERIODOPAGO,
                CodCuponPago = pago.CODCUPONPAGO,
                ValorPago = pago.VALORPAGADO,
                FechaPago = pago.FECHAPAGO,
                Observaciones = pago.OBSERVACIONDEVOLUCION,
                EsTablaPrincipal = esTablaPrincipal,
                CodEstado = pago.CODESTADOPAGO,
                NumeroDocumentoCot = pago.NUMERODOCUMENTOCOT,
                CodEntidad = pago.CODENTIDAD
            };
        }

        /// <summary>
        /// Saves the payment's new state, return reason and remark; a payment that no row holds is skipped.
        /// </summary>
        public async Task ActualizarEstadoPagoMensual(PadreCotizantePagoMensualDetalle modelo)
        {
            MensualidadPago_MFM pago = await _fmContexto.MensualidadPago_MFM.FirstOrDefaultAsync(x => x.CODNOVEDAD == modelo.CodNovedad
                && x.CONSECUTIVO == modelo.Consecutivo);
            if (pago != null)
            {
                pago.CODESTADOPAGO = modelo.CodEstado;
                pago.CODMOTIVODEVOLUCION = modelo.CodMotivoDevolucion;
                pago.OBSERVACIONDEVOLUCION = modelo.Observaciones;
                await _fmContexto.SaveChangesAsync();
            }
        }
    }
}
