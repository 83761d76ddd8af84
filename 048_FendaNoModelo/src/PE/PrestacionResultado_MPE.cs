/*
 * Pairs a result code with its text label; the class has properties only.
 */
namespace FendaNo.Modelo.PE;

public class PrestacionResultado_MPE
{
    public decimal CODPRESTACIONRESULTADO { get; set; }
    public string PRESTACIONRESULTADO { get; set; }
}
