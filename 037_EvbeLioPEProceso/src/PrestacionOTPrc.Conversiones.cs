/*
 * Turns an incoming benefit request, either an OTSolicitud_DTO or a SolicitudOTViewModel, into the
 * persistence models for cesantía, pensión, auxilio, the representative and the court ruling
 * (fallo). The three benefit converters share one path: they check that their reference block
 * exists, let MapearCamposOT copy the common fields from the request, then call ObtenerRadicadosHL
 * and overwrite many fields with the stored value, falling back to the request value when the
 * stored one is null. The pension converter also calls ObtenerFechasPensionOT on the partly built
 * result. The representative and fallo converters return null when there is nothing to store.
 */
using Microsoft.SharePoint.Client;
using Polly;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Web.Mvc;
using FendaNo.Modelo.PE;
using PrestacionOTRepresenta_MPE = EvbeLio.PE.Modelo.PrestacionOTRepresenta_MPE;
using IPrestacionOT = FendaNo.Modelo.PE.IPrestacionOT;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc:BasePrc
    {
        /// <summary>
        /// Builds the cesantía model from the request, taking the reference period and filing data
        /// from stored records where they exist and from the request otherwise.
        /// </summary>
        public PrestacionOTCes_MPE ConvertAPrestacionCes(OTSolicitud_DTO solicitud)
        {
            // Because of the null-conditional, a null request and a request without
            // CesantiaReferencia both reach the same exception.
            if (solicitud?.CesantiaReferencia == null)
                throw new ApplicationException("No hay datos de la pensión");

            // MapearCamposOT already fills the filing fields from the request, so the assignments
            // below replace them only where the stored reference has a value.
            var result = MapearCamposOT<PrestacionOTCes_MPE>(solicitud);
           
            // Nullable codes are passed as zero when absent, so a request with no CodTipoTramite
            // is looked up with 0 as that code.
            var prestacionRef = ObtenerRadicadosHL(
                solicitud.CodPrestacion,
                solicitud.CodTipoPrestacion ?? decimal.Zero,
                solicitud.CodSubTipoPrestacion ?? decimal.Zero,
                solicitud.CodTipoTramite ?? decimal.Zero,
                solicitud.PrestacionReferencia.CodPrestacionRef ?? decimal.Zero
            );

            // If the stored NumeroRadicado is null, the request's number set by MapearCamposOT is
            // written back, so the field ends up unchanged.
            result.NUMERORADICADOREF = prestacionRef.PrestacionReferencia.NumeroRadicado
                                          ?? solicitud.PrestacionReferencia.NumeroRadicado;

            result.FECHARADICADOREF = prestacionRef.PrestacionReferencia.FechaRadicado
                                          ?? solicitud.PrestacionReferencia.FechaRadicado;

            result.NUMEROACTOREF = prestacionRef.PrestacionReferencia.NumeroActo
                                        ?? solicitud.PrestacionReferencia.NumeroActo;

            result.FECHAACTOREF = prestacionRef.PrestacionReferencia.FechaActo
                                          ?? solicitud.PrestacionReferencia.FechaActo;

            result.FECHANOTIFICACIONREF = prestacionRef.PrestacionReferencia.FechaNotificacion
                                          ?? solicitud.PrestacionReferencia.FechaNotificacion;

            // The reference period dates come from the stored cesantía reference first, then from
            // the request's CesantiaReferencia.
            result.FECHAINICIALREF = prestacionRef.CesantiaReferencia.FechaInicial
                                          ?? solicitud.CesantiaReferencia.FechaInicial;

            result.FECHAFINALREF = prestacionRef.CesantiaReferencia.FechaFinal
                                          ?? solicitud.CesantiaReferencia.FechaFinal;

            // The current period takes the same expressions as the reference period, so
            // FECHAINICIAL always equals FECHAINICIALREF and FECHAFINAL equals FECHAFINALREF.
            result.FECHAINICIAL = prestacionRef.CesantiaReferencia.FechaInicial
                                          ?? solicitud.CesantiaReferencia.FechaInicial;

            result.FECHAFINAL = prestacionRef.CesantiaReferencia.FechaFinal
                                          ?? solicitud.CesantiaReferencia.FechaFinal;

            // Motive and type are read from solicitud.Cesantia, not from the CesantiaReferencia
            // checked at the top, and have no stored fallback.
            result.CODMOTIVOCES = solicitud.Cesantia.CodMotivoCesantia ?? default(decimal?);
            result.CODTIPOCES = solicitud.Cesantia.CodTipoCesantia ?? default(decimal?);

            return result;
        }
        /// <summary>
        /// Builds the pension model, layering three sources: the request, the stored reference from
        /// ObtenerRadicadosHL, and the values computed by ObtenerFechasPensionOT.
        /// </summary>
        public PrestacionOTPen_MPE ConvertAPrestacionPen(OTSolicitud_DTO solicitud)
        {
            if (solicitud?.PensionReferencia == null)
                throw new ApplicationException("No hay datos de la pensión");

            var result = MapearCamposOT<PrestacionOTPen_MPE>(solicitud);

            var prestacionRef = ObtenerRadicadosHL(
                solicitud.CodPrestacion,
                solicitud.CodTipoPrestacion ?? decimal.Zero,
                solicitud.CodSubTipoPrestacion ?? decimal.Zero,
                solicitud.CodTipoTramite ?? decimal.Zero,
                solicitud.PrestacionReferencia.CodPrestacionRef ?? decimal.Zero
            );

            // Unlike the cesantía and auxilio converters, this one also replaces CODPRESTACIONREF
            // with the stored reference code when it has one.
            result.CODPRESTACIONREF = prestacionRef.PrestacionReferencia.CodPrestacionRef
                                          ?? solicitud.PrestacionReferencia.CodPrestacionRef;

            result.NUMERORADICADOREF = prestacionRef.PrestacionReferencia.NumeroRadicado
                                        ?? solicitud.PrestacionReferencia.NumeroRadicado;

            result.FECHARADICADOREF = prestacionRef.PrestacionReferencia.FechaRadicado
                                          ?? solicitud.PrestacionReferencia.FechaRadicado;

            result.NUMEROACTOREF = prestacionRef.PrestacionReferencia.NumeroActo
                                          ?? solicitud.PrestacionReferencia.NumeroActo;

            result.FECHAACTOREF = prestacionRef.PrestacionReferencia.FechaActo
                                          ?? solicitud.PrestacionReferencia.FechaActo;

            result.FECHANOTIFICACIONREF = prestacionRef.PrestacionReferencia.FechaNotificacion
                                          ?? solicitud.PrestacionReferencia.FechaNotificacion;

            
            // ObtenerFechasPensionOT is given the result after its filing fields are set, so
            // anything it reads from the result already holds the stored-first values; in the
            // lines below its values win and the stored pension reference is only the fallback.
            var pensionRef = ObtenerFechasPensionOT(result);

            result.NUMVINCULACIONREF = pensionRef.NumVinculacionRef
                                          ?? prestacionRef.PensionReferencia.NumVinculacionRef;

            result.FECHASTATUSREF = pensionRef.FechaStatusRef
                                          ?? prestacionRef.PensionReferencia.FechaStatus;

            result.VALORMESADASTATUSREF = pensionRef.ValorMesadaStatusRef
                                          ?? prestacionRef.PensionReferencia.ValorMesadaStatus;

            result.FECHAEFECTIVIDADREF = pensionRef.FechaEfectividadRef
                                          ?? prestacionRef.PensionReferencia.FechaEfectividad;

            result.VALORMESADAREF = pensionRef.ValorMesadaEfectividadRef
                                          ?? prestacionRef.PensionReferencia.ValorMesadaEfectividad;

            // Prescription date, resolution date and resolution number have no fallback, so a null
            // from pensionRef stays null.
            result.FECHAPRESCRIPCIONREF = pensionRef.FechaPrescripcionRef;

            result.IDENTIFICADOREF = pensionRef.Identificador
                                          ?? prestacionRef.PensionReferencia.Identificador;

            result.FECHARESOLUCIONREF = pensionRef.FechaResolucion;

            result.NUMRESOLUCIONREF = pensionRef.NumResolucion ?? null;

            // A blank or whitespace percentage in the stored reference yields null instead of
            // being passed to ObtenerTexto2Decimal; there is no fallback to the request here.
            result.PORCENTAJECAPACIDADLABREF = !string.IsNullOrWhiteSpace(prestacionRef.PensionReferencia.PorcentajePerdidaCapacidadLaboral)
                ? UtilHG.ObtenerTexto2Decimal(prestacionRef.PensionReferencia.PorcentajePerdidaCapacidadLaboral)
                : default(decimal?);

            // The reference dictamen and estructuración dates come only from the stored reference,
            // with no request fallback.
            result.FECHADICTAMENREF = prestacionRef.PensionReferencia.FechaDictamen;

            result.FECHAESTRUCTURACIONREF = prestacionRef.PensionReferencia.FechaEstructuracion;

            // The current status, effectiveness and prescription values come only from pensionRef,
            // while their reference counterparts above may fall back to stored data.
            result.FECHASTATUS = pensionRef.FechaStatus;

            result.VALORMESADASTATUS = pensionRef.ValorMesadaStatus;

            result.FECHAEFECTIVIDAD = pensionRef.FechaEfectividad;

            result.VALORMESADA = pensionRef.ValorMesadaEfectividad;

            result.FECHAPRESCRIPCIONOT = pensionRef.FechaPrescripcion;

            // The request text goes to ObtenerTexto2Decimal without the blank check used for the
            // reference percentage, so that method's handling of empty text decides the value.
            result.PORCENTAJECAPACIDADLABORAL = UtilHG.ObtenerTexto2Decimal(solicitud.PensionReferencia.PorcentajePerdidaCapacidadLaboral);

            // The current dictamen, estructuración and death dates are taken straight from the
            // request's PensionReferencia.
            result.FECHADICTAMEN = solicitud.PensionReferencia.FechaDictamen;

            result.FECHAESTRUCTURACION = solicitud.PensionReferencia.FechaEstructuracion;

            result.FECHAFALLECIMIENTO = solicitud.PensionReferencia.FechaFallecimiento;

            // EsCuotaParte decides the cuota parte flag from the benefit code alone.
            result.ESCUOTAPARTE = EsCuotaParte(solicitud.CodPrestacion);

            return result;
        }
        /// <summary>
        /// Builds the auxilio model, resolving disability percentage, dictamen date, event date,
        /// funeral expenses and cause of death in stored-first, request-fallback order.
        /// </summary>
        public PrestacionOTAux_MPE ConvertAPrestacionAux(OTSolicitud_DTO solicitud)
        {
            if (solicitud?.AuxilioReferencia == null)
                throw new ApplicationException("No hay datos del auxilio");

            var result = MapearCamposOT<PrestacionOTAux_MPE>(solicitud);

            var prestacionRef = ObtenerRadicadosHL(
                solicitud.CodPrestacion,
                solicitud.CodTipoPrestacion ?? decimal.Zero,
                solicitud.CodSubTipoPrestacion ?? decimal.Zero,
                solicitud.CodTipoTramite ?? decimal.Zero,
                solicitud.PrestacionReferencia.CodPrestacionRef ?? decimal.Zero
            );

            // These five filing fields come from the stored reference first, with the request
            // values as the fallback when the stored value is null.
            result.NUMERORADICADOREF = prestacionRef.PrestacionReferencia.NumeroRadicado
                                          ?? solicitud.PrestacionReferencia.NumeroRadicado;

            result.FECHARADICADOREF = prestacionRef.PrestacionReferencia.FechaRadicado
                                          ?? solicitud.PrestacionReferencia.FechaRadicado;

            result.NUMEROACTOREF = prestacionRef.PrestacionReferencia.NumeroActo
                                          ?? solicitud.PrestacionReferencia.NumeroActo;

            result.FECHAACTOREF = prestacionRef.PrestacionReferencia.FechaActo
                                          ?? solicitud.PrestacionReferencia.FechaActo;

            result.FECHANOTIFICACIONREF = prestacionRef.PrestacionReferencia.FechaNotificacion
                                          ?? solicitud.PrestacionReferencia.FechaNotificacion;

            // The stored text is used only when it is not blank; otherwise the request's text is
            // parsed whether or not it is blank. For example, stored "  " with request "50" parses
            // "50".
            result.DISMINCAPLABREF = !string.IsNullOrWhiteSpace(prestacionRef.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral)
                ? UtilHG.ObtenerTexto2Decimal(prestacionRef.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral)
                : UtilHG.ObtenerTexto2Decimal(solicitud.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral);

            // The dates and the cause code use plain null-coalescing, so an empty but non-null
            // stored value would still win.
            result.FECHADICTAMENREF = prestacionRef.AuxilioReferencia.FechaDictamen
                ?? solicitud.AuxilioReferencia.FechaDictamen;

            result.FECHAOCEVENTOREF = prestacionRef.AuxilioReferencia.FechaOcurrenciaEvento
                ?? solicitud.AuxilioReferencia.FechaOcurrenciaEvento;

            result.VALORGASTOSREF = !string.IsNullOrWhiteSpace(prestacionRef.AuxilioReferencia.ValorGastosFunerarios)
                ? UtilHG.ObtenerTexto2Decimal(prestacionRef.AuxilioReferencia.ValorGastosFunerarios)
                : UtilHG.ObtenerTexto2Decimal(solicitud.AuxilioReferencia.ValorGastosFunerarios);

            result.CODCAUSAFALLREF = prestacionRef.AuxilioReferencia.CodCausalFallecimiento
                ?? solicitud.AuxilioReferencia.CodCausalFallecimiento;

            // The current fields repeat the exact expressions of the reference fields, so
            // DISMINCAPLAB, FECHADICTAMEN, FECHAOCEVENTO, VALORGASTOS and CODCAUSAFALL each equal
            // their REF counterpart.
            result.DISMINCAPLAB = !string.IsNullOrWhiteSpace(prestacionRef.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral)
                ? UtilHG.ObtenerTexto2Decimal(prestacionRef.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral)
                : UtilHG.ObtenerTexto2Decimal(solicitud.AuxilioReferencia.PorcentajePerdidaCapacidadLaboral);

            result.FECHADICTAMEN = prestacionRef.AuxilioReferencia.FechaDictamen
                ?? solicitud.AuxilioReferencia.FechaDictamen;

            result.FECHAOCEVENTO = prestacionRef.AuxilioReferencia.FechaOcurrenciaEvento
                ?? solicitud.AuxilioReferencia.FechaOcurrenciaEvento;

            result.VALORGASTOS = !string.IsNullOrWhiteSpace(prestacionRef.AuxilioReferencia.ValorGastosFunerarios)
                ? UtilHG.ObtenerTexto2Decimal(prestacionRef.AuxilioReferencia.ValorGastosFunerarios)
                : UtilHG.ObtenerTexto2Decimal(solicitud.AuxilioReferencia.ValorGastosFunerarios);

            result.CODCAUSAFALL = prestacionRef.AuxilioReferencia.CodCausalFallecimiento
                ?? solicitud.AuxilioReferencia.CodCausalFallecimiento;

            return result;
        }
        /// <summary>
        /// Creates any IPrestacionOT model through the new() constraint and copies the fields
        /// shared by every benefit type; callers overwrite part of it afterwards.
        /// </summary>
        private T MapearCamposOT<T>(OTSolicitud_DTO solicitud) where T : IPrestacionOT, new()
        {
            // The public converters reject a null request before calling this, so this check
            // matters only for other callers.
            if (solicitud == null)
                throw new ApplicationException("La solicitud no puede ser nula");

            // Filing data, motive, description, bank account and alternate email are copied as
            // they are, except for the account type code, which is converted to text with
            // ToString.
            var result = new T
            {
                CODPRESTACION = solicitud.CodPrestacion,

                CODPRESTACIONREF = solicitud.PrestacionReferencia.CodPrestacionRef,

                NUMERORADICADOREF = solicitud.PrestacionReferencia.NumeroRadicado,

                FECHARADICADOREF = solicitud.PrestacionReferencia.FechaRadicado,

                NUMEROACTOREF = solicitud.PrestacionReferencia.NumeroActo,

                FECHAACTOREF = solicitud.PrestacionReferencia.FechaActo,

                FECHANOTIFICACIONREF = solicitud.PrestacionReferencia.FechaNotificacion,

                CODMOTIVO = solicitud.CodMotivoSolicitud,

                DESCRIPCION = solicitud.DescripcionSolicitud,

                NUMCUENTA = solicitud.InformacionFinanciera.NumeroCuenta,

                CODBANCO = solicitud.InformacionFinanciera.CodBanco,

                CODCUENTATIPO = solicitud.InformacionFinanciera.CodTipoCuenta.ToString(),

                EMAILALTERNO = solicitud.EmailNotificacion,
            };

            return result;

        }
        /// <summary>
        /// Builds the representative from the view model and returns null when all eight
        /// identifying fields are empty or absent; email, phone, mobile and the apoderado flag do
        /// not count as data.
        /// </summary>
        public PrestacionOTRepresenta_MPE ConvertARepresenta(SolicitudOTViewModel solicitud)
        {
            // IsNullOrEmpty treats a whitespace-only name as data, while the DTO overload checks
            // with IsNullOrWhiteSpace.
            if (string.IsNullOrEmpty(solicitud.Nombre1Represent) &&
            string.IsNullOrEmpty(solicitud.Nombre2Represent) &&
            string.IsNullOrEmpty(solicitud.Apellido1Represent) &&
            string.IsNullOrEmpty(solicitud.Apellido2Represent) &&
            !solicitud.CodTipoDocumentoRepresent.HasValue &&
            string.IsNullOrEmpty(solicitud.NumDocumentoRepresent) &&
            string.IsNullOrEmpty(solicitud.NumeroTarjetaRepresent) &&
            !solicitud.CodParentescoRepresent.HasValue)
                return null;
            // ESAPODERADO is stored as "S" when the flag is set and as null otherwise, never as a
            // negative marker.
            return new PrestacionOTRepresenta_MPE
            {
                CODPRESTACION = solicitud.CodPrestacion,
                NOMBRE1 = solicitud.Nombre1Represent,
                NOMBRE2 = solicitud.Nombre2Represent,
                APELLIDO1 = solicitud.Apellido1Represent,
                APELLIDO2 = solicitud.Apellido2Represent,
                CODTIPODOCUMENTO = solicitud.CodTipoDocumentoRepresent,
                NUMDOCUMENTO = solicitud.NumDocumentoRepresent,
                NUMTARJETAPROFESIONAL = solicitud.NumeroTarjetaRepresent,
                CODPARENTESCO = solicitud.CodParentescoRepresent,
                EMAIL = solicitud.EmailRepresent,
                TELEFONO = solicitud.TelefonoRepresent,
                MOVIL = solicitud.MovilRepresent,
                ESAPODERADO = solicitud.EsApoderado ? "S" : null
            };
        }
        /// <summary>
        /// Builds the representative from the DTO and, unlike the view-model overload, also maps
        /// person type, business name, address and city.
        /// </summary>
        public PrestacionOTRepresenta_MPE ConvertARepresenta(OTSolicitud_DTO solicitud)
        {
            var representante = solicitud.RepresentanteLegal;
            // TieneDatosRepresentante also covers a null RepresentanteLegal, so a request without
            // one yields null.
            if (!TieneDatosRepresentante(representante)) return null;

            return new PrestacionOTRepresenta_MPE
            {
                CODPRESTACION = solicitud.CodPrestacion,
                NOMBRE1 = representante.PrimerNombre,
                NOMBRE2 = representante.SegundoNombre,
                APELLIDO1 = representante.PrimerApellido,
                APELLIDO2 = representante.SegundoApellido,
                NUMDOCUMENTO = representante.NumeroDocumento,
                CODTIPODOCUMENTO = representante.CodTipoDocumento,
                CODPARENTESCO = representante.CodParentesco,
                NUMTARJETAPROFESIONAL = representante.NumeroTarjetaProfesional,
                TELEFONO = representante.Telefono,
                MOVIL = representante.Movil,
                EMAIL = representante.Email,
                ESAPODERADO = representante.EsApoderado ? "S" : null,
                CODTIPOPERSONA= representante.CodTipoPersona,
                RAZONSOCIAL = representante.RazonSocial,
                DIRECCION = representante.Direccion,
                CODCIUDAD = representante.CodCiudad
            };
        }
        /// <summary>
        /// Returns true when at least one of first name, first surname, document type or document
        /// number is present. For example, a representative with only RazonSocial filled returns
        /// false, so ConvertARepresenta yields null.
        /// </summary>
        private bool TieneDatosRepresentante(OTRespresentanteLegal_DTO representante)
        {
            if (representante == null) return false;

            return !(string.IsNullOrWhiteSpace(representante.PrimerNombre) &&
                     string.IsNullOrWhiteSpace(representante.PrimerApellido) &&
                     !representante.CodTipoDocumento.HasValue &&
                     string.IsNullOrWhiteSpace(representante.NumeroDocumento));
        }
        /// <summary>
        /// Copies the ruling from the view model field by field, without null or required-field
        /// checks.
        /// </summary>
        public PrestacionOTFallo_MPE ConvertAFallo(SolicitudOTViewModel solicitud)
        {
            return new PrestacionOTFallo_MPE
            {
                CODPRESTACION = solicitud.CodPrestacion,
                CODTIPOFALLO = solicitud.Fallo.CodTipoFallo,
                JUZGADO = solicitud.Fallo.Juzgado,
                NUMPROCESO = solicitud.Fallo.NumProceso,
                FECHAEJECUTORIA = solicitud.Fallo.FechaEjecutoria,
                CODTIPODOCUMENTODEMTE = solicitud.Fallo.CodTipoDocumentoDemte,
                NOMBRE1DEMTE = solicitud.Fallo.Nombre1Demte,
                NOMBRE2DEMTE = solicitud.Fallo.Nombre2Demte,
                APELLIDO1DEMTE = solicitud.Fallo.Apellido1Demte,
                APELLIDO2DEMTE = solicitud.Fallo.Apellido2Demte,
                NUMDOCUMENTODEMTE = solicitud.Fallo.NumdocumentoDemte,
                FECHACUMPLIMIENTO = solicitud.Fallo.FechaCumplimiento,
                FECHAMANDAMIENTO = solicitud.Fallo.FechaMandamiento,
                CODINSTANCIA = solicitud.Fallo.CodInstancia,
                FECHAINSTANCIA = solicitud.Fallo.FechaInstancia
            };
        }
        /// <summary>
        /// Only a request with tramite type code 1 produces a ruling; a null CodTipoTramite
        /// compares unequal to 1 under lifted comparison, so it also returns null.
        /// </summary>
        public PrestacionOTFallo_MPE ConvertAFallo(OTSolicitud_DTO solicitud)
        {
            if (solicitud.CodTipoTramite != decimal.One) return null;

            var fallo = solicitud.Fallo;
            // A type-1 request with no Fallo block gives null rather than an error.
            if (fallo == null) return null;

            // A ruling that is present but has no CodTipoFallo is rejected, since CODTIPOFALLO
            // takes the non-nullable value.
            if(!fallo.CodTipoFallo.HasValue)
                throw new ApplicationException("El tipo de fallo es obligatorio.");

            // FECHAEJECUTORIA uses GetValueOrDefault, so a missing date becomes the default value
            // of its type instead of null, while the other dates are copied as they are.
            var result = new PrestacionOTFallo_MPE
            {
                CODPRESTACION = solicitud.CodPrestacion,
                CODTIPOFALLO = fallo.CodTipoFallo.Value,
                JUZGADO = fallo.Juzgado,
                NUMPROCESO = fallo.NumeroProceso,
                FECHAEJECUTORIA = fallo.FechaEjecutoria.GetValueOrDefault(),
                CODTIPODOCUMENTODEMTE = fallo.CodTipoDocumento,
                NOMBRE1DEMTE = fallo.PrimerNombre,
                NOMBRE2DEMTE = fallo.SegundoNombre,
                APELLIDO1DEMTE = fallo.PrimerApellido,
                APELLIDO2DEMTE = fallo.SegundoApellido,
                NUMDOCUMENTODEMTE = fallo.NumeroDocumento,
                FECHACUMPLIMIENTO = fallo.FechaCumplimiento,
                FECHAMANDAMIENTO = fallo.FechaMandamiento,
                CODINSTANCIA = fallo.CodInstancia,
                FECHAINSTANCIA = fallo.FechaInstancia
            };

            return result;
        }
    }
}
