/*
 * Holds search criteria, result rows, detail and request data for monthly payment records keyed by
 * CodNovedad, CodEntidad and Consecutivo. PadreCotizanteFiltroPagoMensual carries the criteria and
 * its matches as PadreCotizanteFiltroPagoMensualItem rows. PadreCotizantePagoMensualDetalle
 * carries one record's full detail with a DocumentoNovMensPago_MFM. RequestPC bundles the keys,
 * Fase and user roles for a single request, and can also carry a detail and documents.
 */
using System;
using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace FendaNo.Modelo.FM
{
    public class PadreCotizanteFiltroPagoMensual
    {        
        public String NUMERODOCUMENTO { get; set; }
        public Decimal? CODEMPLEADO { get; set; }
        public Decimal? CODNOVEDAD { get; set; }
        public Decimal? CODENTIDAD { get; set; }
        public Decimal? CODTIPOSOLICITANTE { get; set; }
        public String NUMERODOCUMENTOPADRE { get; set; }        
        /// <summary>
        /// Starts as an empty list, so a filter with no matches can be returned without a null
        /// check.
        /// </summary>
        public List<PadreCotizanteFiltroPagoMensualItem> FiltroLista { get; set; } = new List<PadreCotizanteFiltroPagoMensualItem>();
    }

    public class PadreCotizanteFiltroPagoMensualItem
    {
        public Decimal CodNovedad { get; set; }
        public String NumeroDocumento { get; set; }
        public String NumeroDocumentoRef { get; set; }
        public Decimal CodTipoDocumento { get; set; }
        public Decimal? CodTipodocumentoCot { get; set; }
        public String TipoDocumentoCot { get; set; }
        public String TipoDocumento { get; set; }
        public String NombreDocente { get; set; }
        public String NombrePadre { get; set; }
        public Decimal? CodEstado { get; set; }
        public String Estado { get; set; }
        public String CodCuponPago { get; set; }
        public Decimal ValorPago { get; set; }
        /// <summary>
        /// Nullable here, while the detail's FechaPago is a plain DateTime that reads as
        /// DateTime.MinValue when never set.
        /// </summary>
        public DateTime? FechaPago { get; set; }
        public Decimal CodEntidad { get; set; }
        public String Entidad { get; set; }
        public bool EsTablaPrincipal { get; set; }
        public Decimal? CodEmpleado { get; set; }
        public Decimal Consecutivo { get; set; }
    }

    public class PadreCotizantePagoMensualDetalle
    {
        public Decimal CodNovedad { get; set; }
        public Decimal? CodMotivoDevolucion { get; set; }
        public String NumeroDocumento { get; set; }
        public String TipoDocumento { get; set; }
        
        public String NombreDocente { get; set; }
        public String NombrePadre { get; set; }
        public String Estado { get; set; }
        public Decimal Consecutivo { get; set; }
        public String PeriodoPago { get; set; }
        public String MedioPago { get; set; }
        public String CodCuponPago { get; set; }
        public Decimal ValorPago { get; set; }
        public String Entidad { get; set; }
        public DateTime FechaPago { get; set; }
        public String Observaciones { get; set; }
        public bool EsTablaPrincipal { get; set; }
        public Decimal? CodEstado { get; set; }
        public String NumeroDocumentoCot { get; set; }
        public String TipoDocumentoCot { get; set; }

        /// <summary>
        /// Not initialized, so it stays null until a caller fills it.
        /// </summary>
        public DocumentoNovMensPago_MFM Documentos { get; set; }
        public Decimal CodEntidad { get; set; }
    }

    public class RequestPC
    {
        public Decimal CodNovedad { get; set; }
        public Decimal CodEntidad { get; set; }
        public String NumDocumento { get; set; }
        public String PeriodoPago { get; set; }
        public Decimal Consecutivo { get; set; }
        public Decimal Fase { get; set; }
        public Decimal? CodEmpleado { get; set; }
        public Decimal? CodTipoDocumento { get; set; }
        /// <summary>
        /// RolUsuarioLista, DetallePagoMensual and Documentos start as null rather than empty, so
        /// code reading a RequestPC must check them before use.
        /// </summary>
        public List<String> RolUsuarioLista { get; set; } = null;

        public PadreCotizantePagoMensualDetalle DetallePagoMensual { get; set; } = null;

        public DocumentoNovMensPago_MFM Documentos { get; set; } = null;
    }
}
