/*
 * Holds one evolution entry of an absence's recovery case, with its documents and payments. The
 * two-argument constructor chains to the parameterless one, which creates empty Documentos and
 * RecobroPagos lists, so items can be added to objects built that way straight away. The copy
 * constructor takes its lists from another instance instead. RecobroEditarModelView extends this
 * type by inheritance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace EvbeLio.SS.Modelo
{
    public class RecobroEvolucionModelView
    {
        /// <summary>
        /// Sets the absence sequence and bond number after this() has created the two empty lists.
        /// Every other field keeps its default, such as 0 for decimals and null for nullable
        /// values.
        /// </summary>
        public RecobroEvolucionModelView(decimal secuenciaAusencia, decimal numVinculacion) : this()
        {
            SecuenciaAusencia = secuenciaAusencia;
            NumVinculacion = numVinculacion;
        } 
        public RecobroEvolucionModelView()
        {
            Documentos = new List<RecobroDocumentoModelView>();
            RecobroPagos = new List<RecobroPagoModelView>();
        }
        

        /// <summary>
        /// This copies field by field. Documentos and RecobroPagos are shared by reference, so adding
        /// to or removing from them through either object shows in both.
        /// </summary>
        public RecobroEvolucionModelView(RecobroEvolucionModelView model)
        {
            // This constructor does not call this(), so null lists in model stay null here, and a
            // null model throws NullReferenceException. Only the fields assigned below are copied,
            // so CodEmpleado, SecuenciaPago and every property from FechaDiagnostico down keep
            // their defaults.
            SecuenciaAusencia = model.SecuenciaAusencia;
            SecuenciaEvolucion = model.SecuenciaEvolucion;
            Documentos = model.Documentos;
            RecobroPagos = model.RecobroPagos;
            CodEstadoRecobro = model.CodEstadoRecobro;
            CodEstadoRecobroTipo = model.CodEstadoRecobroTipo;
            EstadoRecobro = model.EstadoRecobro;
            EstadoRecobroTipo = model.EstadoRecobroTipo;
            FechaEstado = model.FechaEstado;
            FechaCreacion = model.FechaCreacion;
            NumVinculacion = model.NumVinculacion;
            SecuenciaAusencia = model.SecuenciaAusencia;
            NumeroDocumentoRecobro = model.NumeroDocumentoRecobro;
            ValorLiquidadoEpsArl = model.ValorLiquidadoEpsArl;
            Obs = model.Obs;
            Usuario = model.Usuario;
        }
        public decimal CodEmpleado { get; set; }
        public decimal SecuenciaAusencia { get; set; }
        public decimal SecuenciaPago { get; set; }
        /// <summary>
        /// SecuenciaEvolucion is nullable while SecuenciaAusencia and NumVinculacion are not, so a
        /// record built with the two-argument constructor can exist without an evolution number.
        /// </summary>
        public decimal? SecuenciaEvolucion { get; set; }
        public decimal NumVinculacion { get; set; }
        [Display(Name = "Estado")]
        public decimal? CodEstadoRecobro { get; set; }
        public string EstadoRecobro { get; set; }
        [Display(Name = "Tipo Estado")]
        public decimal? CodEstadoRecobroTipo { get; set; }
        public string EstadoRecobroTipo { get; set; }
        [Display(Name = "Fecha Estado")]
        public DateTime? FechaEstado { get; set; }
        /// <summary>
        /// FechaCreacion is a non-nullable DateTime, so it reads DateTime.MinValue until it is set.
        /// </summary>
        public DateTime FechaCreacion { get; set; }
        [Display(Name = "Numero Documento")]
        public string NumeroDocumentoRecobro { get; set; }
        [Display(Name = "Valor Liquidado por EPS/ARL")]
        public decimal? ValorLiquidadoEpsArl { get; set; }
        [Display(Name = "Observaciones")]
        public string Obs { get; set; }
        public string Usuario { get; set; }
        public DateTime? FechaDiagnostico { get; set; }
        public DateTime? FechaInicio { get; set; }
        public DateTime? FechaFin { get; set; }
        public string ObservacionDiagnostico { get; set; }
        public decimal? CodEntidadSalud { get; set; }
        public decimal? CodTipoRecomendacionMedica { get; set; }
        /// <summary>
        /// Diferencia is a plain stored value here. RecobroEditarModelView hides it with a
        /// read-only computed version, and the static type of the reference decides which one is
        /// used.
        /// </summary>
        public decimal? Diferencia { get; set; }
        public decimal? DiasIncapacidadNomina { get; set; }
        public decimal? DiasReprogramadosIncapacidad { get; set; }
        public decimal? DiasReprogramadosPago { get; set; }
        public DateTime? FechaPagoDiferencia { get; set; }
        public DateTime? FechaPagoIncapacidadCubierta { get; set; }
        public string NoDocuemntoDiferencia { get; set; }
        public string NoOficioDescuento { get; set; }
        public string ObservacionDescuento { get; set; }
        public string ObservacionEvolucion { get; set; }
        public decimal? ValorIncapacidadCubiertaNomina { get; set; }
        public decimal? ValorIncapacidadDiferenciaPagada { get; set; }
        public decimal? ValorIncapacidadReconocidaNomina { get; set; }
        public List<RecobroDocumentoModelView> Documentos { get; set; }
        public List<RecobroPagoModelView> RecobroPagos { get; set; }
    }
}
