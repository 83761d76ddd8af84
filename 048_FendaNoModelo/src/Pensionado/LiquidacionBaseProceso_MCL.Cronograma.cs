using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Columns that 030 Pensionado/CronogramaBD.CargarFiltro (another version of the view) reads and the kept
    /// view LIQUIDACIONBASEPROCESO_TCL does not map: plain properties, not mapped, so the kept queries on the view
    /// stay as they are (CargarFiltro fails at run time when EF cannot translate them).
    /// </summary>
    public partial class LiquidacionBaseProceso_MCL
    {
        [NotMapped] public string ESTADO { get; set; }
        [NotMapped] public decimal? CODBANCO { get; set; }
        [NotMapped] public string NUMERODOCUMENTO { get; set; }
        [NotMapped] public string TIPOCUENTA { get; set; }
        [NotMapped] public string FORMAPAGO { get; set; }
        [NotMapped] public string DESPROCESO { get; set; }
        [NotMapped] public string NOMBRECOMPLETO { get; set; }
        [NotMapped] public string NOMBREBANCO { get; set; }
    }
}
