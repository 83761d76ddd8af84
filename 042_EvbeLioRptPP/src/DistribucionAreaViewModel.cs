/*
 * Data holders for distribution by area: one row per distributed value, per-linkage lists of area
 * percentages, per-concept area percentages and area novelties. They have only auto-properties,
 * with no logic or validation.
 */
using System;
using System.Collections.Generic;
using System.Security.Policy;



/// <summary>
/// Flat record of one distributed value. CodArea is text here, while DistribucionArea_MPP stores it
/// as a decimal.
/// </summary>
public class DistribucionAreaViewModel
{
    public decimal NumVinculacion { get; set; }
    public string CodConcepto { get; set; }
    public DateTime Fecha { get; set; }
    public decimal CodProcedencia { get; set; }
    public string CodNomina { get; set; }
    public decimal CodEmpleado { get; set; }
    public decimal VinculacionDet { get; set; }
    public string ClaseConcepto { get; set; }
    public string TipoConcepto { get; set; }
    public decimal CodProceso { get; set; }
    public decimal ValorDistribuido { get; set; }
    public decimal ValorBase { get; set; }
    public decimal PorcentajeDistribucion { get; set; }
    public DateTime FechaNomina { get; set; }
    public DateTime FechaIni { get; set; }
    public string Estado { get; set; }
    public decimal CodTercero { get; set; }
    public string CtaDebito { get; set; }
    public string CtaCredito { get; set; }
    public string ClaveLiquidacion { get; set; }
    public DateTime FechaLiquidacion { get; set; }
    public string Usuario { get; set; }
    public string CodArea { get; set; }
    public decimal CodEsquema { get; set; }


}
/// <summary>
/// TotalPorcentajes is stored apart from the list, and nothing here keeps it equal to the sum of
/// the list's percentages. The list is null until assigned.
/// </summary>
public class VinculacionValorProcentajeDistribucionAreas
{
    public decimal NumVinculacion { get; set; }
    public decimal TotalPorcentajes { get; set; }
    public List<ValoresDistribucionAreas> ValoresDistribucionAreas { get; set; }
}
public class ValoresDistribucionAreas
{
    public string CodArea { get; set; }
    public decimal Porcentaje { get; set; }
}
/// <summary>
/// Percentage of one concept in one area.
/// </summary>
public class ValoresDistribucionPorcentajesConceptosAreas
{
    public string CodConcepto { get; set; }
    public decimal Porcentaje { get; set; }
    public string CodArea { get; set; }
}
/// <summary>
/// Valor is kept as text, unlike the decimal percentages in the other types.
/// </summary>
public class AreaNovedades
{
    public string CodConceptoNovedad { get; set; }
    public string CodArea { get; set; }
    public string EsSalarial { get; set; }
    public string Valor { get; set; }
}
