/*
 * Base prestación record holding the employee, entity and creation date, plus optional by-office
 * filing and withdrawal data.
 */
namespace FendaNo.Modelo.PE;

public class Prestacion_MPE
{
    public decimal CODPRESTACION { get; set; }
    public decimal CODEMPLEADO { get; set; }
    public decimal CODENTIDAD { get; set; }
    public DateTime FECHACREACION { get; set; }
    public string? RADICADOPOROFICIO { get; set; }
    public string? RADICADOPOROFICIONIT { get; set; }
    /// <summary>
    /// The withdrawing user and the withdrawal date are both nullable and stay null for active
    /// records.
    /// </summary>
    public string? USUARIODESISTE { get; set; }
    public DateTime? FECHADESISTE { get; set; }
}
