using System;

namespace EvbeLio.PE.Modelo;

public class NovPeriodicas_MFM {                            // Tabla: NOVPERIODICA  PAGADURIA-PRMNICRI-FINANCIERA
    public decimal      CODNOVPERIODICA { get; set; }       // 0 - NOT NULL (Primary Key)
    public decimal      CODAFILIADO { get; set; }           // 1 - NOT NULL
    /// <summary>
    /// CODFACTOR is NOT NULL in the table, but nothing in this class enforces it. Set it before
    /// saving.
    /// </summary>
    public string       CODFACTOR { get; set; }             // 2 - NOT NULL
	public decimal?     CODTERCERO { get; set; }            // 3 - NULL
	public decimal?     VALOR { get; set; }                 // 4 - NULL
	public DateTime? FECHAINICIAL { get; set; }          // 5 - NULL
	public DateTime? FECHAFINAL { get; set; }            // 6 - NULL
    public decimal?     CODORIGEN { get; set; }             // 7 - NULL
    public decimal?     DETORIGEN { get; set; }             // 8 - NULL
    public string?      USUARIOCREACION { get; set; }       // 9 - NULL
    /// <summary>
    /// FECHACREACION and FECHAMODIFICACION are non-nullable. Left unset, they hold
    /// DateTime.MinValue, so fill both before an insert.
    /// </summary>
    public DateTime     FECHACREACION { get; set; }         // 10 - NOT NULL
    public string?      USUARIOMODIFICACION { get; set; }   // 11 - NULL
    public DateTime     FECHAMODIFICACION { get; set; }     // 12 - NOT NULL
    public string?      CODCONEXION { get; set; }           // 13 - NULL
    public string?      ESTADO { get; set; }                // 14 - NULL
    public string?      TIPOVALOR { get; set; }             // 15 - NULL
	/// <summary>
	/// VALOR, VALORTOTAL and VALORACUMULADO are each nullable and are not derived from one another
	/// here.
	/// </summary>
	public decimal?     VALORTOTAL { get; set; }            // 16 - NULL
    public decimal?     VALORACUMULADO { get; set; }        // 17 - NULL
    public string?      OBSERVACIONES { get; set; }         // 18 - NULL
}
