using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Entity type (Entidad_MH.TipoEntidad_M, loaded by PrestacionEconomicaBD.SeleccionarAsync).
    /// </summary>
    public class TipoEntidad_M
    {
        [Key]
        public decimal CODTIPOENTIDAD { get; set; }
    }
}
