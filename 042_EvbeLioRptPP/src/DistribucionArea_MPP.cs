/*
 * Holds one distribution row, with upper-case property names in the style of database columns and
 * no logic. Compared with DistribucionAreaViewModel, it adds CODDISTRIBUCIONAREA and
 * SECUENCIADISTRIBUCION and has no Estado. It also types CODAREA as decimal and CODTERCERO as
 * object, so copying between the two needs conversions.
 */
using SpreadsheetLight;
using System;
using System.Security.Policy;


public class DistribucionArea_MPP
{
    public decimal NUMVINCULACION { get; set; }
    public string CODCONCEPTO { get; set; }
    public DateTime FECHA { get; set; }
    public decimal CODPROCEDENCIA { get; set; }
    public string CODNOMINA { get; set; }
    public decimal CODEMPLEADO { get; set; }
    public decimal VINCULACIONDET { get; set; }
    public string CLASECONCEPTO { get; set; }
    public string TIPOCONCEPTO { get; set; }
    public decimal CODPROCESO { get; set; }
    public decimal VALORDISTRIBUIDO { get; set; }
    public decimal VALORBASE { get; set; }
    public decimal PORCENTAJEDISTRIBUCION { get; set; }
    public DateTime FECHANOMINA { get; set; }
    public DateTime FECHAINI { get; set; }
    /// <summary>
    /// Typed as object, so it can hold a DBNull or any value without conversion.
    /// </summary>
    public object CODTERCERO { get; set; }
    public string CTADEBITO { get; set; }
    public string CTACREDITO { get; set; }
    public string CLAVELIQUIDACION { get; set; }
    public DateTime FECHALIQUIDACION { get; set; }
    public string USUARIO { get; set; }
    public decimal CODAREA { get; set; }
    public decimal CODESQUEMA { get; set; }
    public decimal CODDISTRIBUCIONAREA { get; set; }
    public decimal SECUENCIADISTRIBUCION { get; set; }

}
