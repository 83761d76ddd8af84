/*
 * Flat, method-free row describing one pensioner benefit request, holding codes, display texts,
 * state, filer and radicado data.
 */
using System;

namespace EvbeLio.PE.Modelo
{
  public class PrestacionPensionadoItem_M
  {
    public decimal CodPrestacion { get; set; }
    public string TipoPrestacion { get; set; }
    public string TipoTramite { get; set; }
    public string PasoActual { get; set; }
    public string Estado { get; set; }
    public string OP { get; set; }
    public DateTime? FechaSolicitud { get; set; }
    public string RadicadoPor { get; set; }

    public decimal CodProceso { get; set; }
    public decimal CodEmpleado { get; set; }
    public string Empleado { get; set; }
    public decimal CodEstadoPrestacion { get; set; }
    public decimal CodSolicitante { get; set; }
    public decimal CodTipoSolicitante { get; set; }
    public string TipoSolicitante { get; set; }
    public string Solicitante { get; set; }



    public string SubTipoPrestacion { get; set; }





    public DateTime? FechaRadicado { get; set; }

    public string NumeroRadicado { get; set; }








    public string UsuarioDocumentos { get; set; }
    public decimal CodTipoTramite { get; set; }


    /// <summary>
    /// Nullable, so a request with no referenced prestación keeps null here instead of 0.
    /// </summary>
    public decimal? CodPrestacionRef { get; set; }
    /// <summary>
    /// Non-nullable, unlike FechaSolicitud and FechaRadicado, so an unset value reads
    /// DateTime.MinValue.
    /// </summary>
    public DateTime FechaCreacion { get; set; }
    public decimal CodTipoPrestacion { get; set; }
    public decimal CodSubTipoPrestacion { get; set; }
    public decimal CodTerminos { get; set; }
  }
}
